/*
 * Runs the ending scene in one of two modes chosen by Stage_Result_Data.IsEvent. In event mode it
 * keeps the event character images, shows an extra character that depends on the selected options,
 * and plays a timed iTween slide and scale with sounds. In that mode Update does nothing, and a
 * touch fades to black and loads either the home menu or the result screen. Otherwise it destroys
 * those images and uses a state machine to play the "ed_movie" movie through MovieBase. On the
 * first clear the movie plays directly; after that a dialog asks first. The scene then goes to
 * OSR_EndingImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndingMenuController : MovieBase
{
	[SerializeField]
	private GameObject _ObjEventCharaImages;

	[SerializeField]
	public Image BlackBG;

	private enum State
	{
		Start,
		Confirm,
		LoadMovie,
		Movie,
		End,
	}

	/// <summary>
	/// Stays 0 when there is no user data, which is handled as the first clear.
	/// </summary>
	private int clearCnt;
	private State nowState;

	private bool _isFade = false;
	private bool _isExclusive = false;

	void Awake()
	{
		if (Stage_Result_Data.IsEvent)
		{
			_ObjEventCharaImages.SetActive(true);

			CheckOptionChara();

			SoundManager.StopBGM();
		}
		else
		{
			// In the other mode the image root is removed, so Start reaches it only in event mode.
			Destroy(_ObjEventCharaImages);
		}
	}
	
	// Use this for initialization
	void Start()
	{
		if (Stage_Result_Data.IsEvent)
		{
			GameObject objLeftChara = _ObjEventCharaImages.transform.FindChild("LeftChara").gameObject;
			GameObject objRightChara = _ObjEventCharaImages.transform.FindChild("RightChara").gameObject;
			GameObject objTextImage = _ObjEventCharaImages.transform.FindChild("TextImage").gameObject;

			// The characters start 400 units off to each side and slide to x = 0. The left one
			// moves over 0.5 s, and the right one moves after a 0.5 s delay, with sounds at 0.2 s
			// and 0.8 s.
			objLeftChara.transform.localPosition = new Vector3(-400f, objLeftChara.transform.localPosition.y, objLeftChara.transform.localPosition.z);

			objRightChara.transform.localPosition = new Vector3(400f, objRightChara.transform.localPosition.y, objRightChara.transform.localPosition.z);
			
			objTextImage.transform.localScale = new Vector3(0f, 0f, objTextImage.transform.localScale.z);
			
			iTween.MoveTo(objLeftChara, iTween.Hash("x", 0f, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.5f));
			Invoke("CharaSound", 0.2f);
			
			iTween.MoveTo(objRightChara, iTween.Hash("x", 0f,"islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.5f, "delay", 0.5f));
			Invoke("CharaSound", 0.8f);
			
			iTween.ScaleTo(objTextImage, iTween.Hash(
				"x", 1.4f,
				"y", 1.4f,
				"islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.6f, "delay", 1.5f));
			
			// Starts at 2.1 s, right as the 0.6 s grow that began at 1.5 s ends, and settles the
			// text from 1.4 back to 1.0.
			iTween.ScaleTo(objTextImage, iTween.Hash(
				"x", 1.0f,
				"y", 1.0f,
				"islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "time", 0.2f, "delay", 2.1f));

			Invoke("TextSound", 1.7f);
		}
		else
		{
            Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();
			// null回避
			if (userData != null)
			{
				clearCnt = userData.battleEndingCount;
			}
		}
	}

	void TextSound()
	{
		SoundManager.PlaySEWithSeNo(SeNo._43_TEXTUP);
	}
	
	void CharaSound()
	{
		SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP);
	}

	void Update()
	{
		// イベントクリアの時は以降スルー
		if (Stage_Result_Data.IsEvent) return;

		switch (nowState)
		{
			case State.Start:
				if (clearCnt <= 0)
				{
					LoadMovie("ed_movie");
					nowState = State.LoadMovie;
				}
				else
				{
					// Confirm does nothing in Update, which keeps the dialog from opening again on
					// every frame while it waits.
					nowState = State.Confirm;

				    SystemManager.Instance.gSystemDialog.OpenDialog("Window03",
						SystemUIDialog.TYPE.YESNO,
						SystemUIDialog.POSITION.NONE,
						"エンディングムービーを再生しますか？",
						string.Empty,
						(button) =>
						{
							if (button == SystemUIDialog.BUTTON.YES)
							{
								LoadMovie("ed_movie");
								nowState = State.LoadMovie;
							}
							else
							{
								nowState = State.End;
							}
						},
						true);
				}
				break;
			
			case State.Confirm:
				break;
			
			case State.LoadMovie:
				// _movieLoadEnd comes from MovieBase, so the state stays here until the load
				// reports done.
				if (_movieLoadEnd)
				{
					// 初回時は再生
					if (clearCnt <= 0)
					{
						PlayMovie(false);
					}
					else
					{
						PlayMovie(true);
					}
					
					nowState = State.Movie;
				}
				break;
			
			case State.Movie:
				// Moves on one frame after PlayMovie is called.
				nowState = State.End;
				break;

			case State.End:
				// Called on every frame while in End.
				SceneManager.NextScene("OSR_EndingImage");
				break;
			
			default:
				break;
		}
	}

	private void CheckOptionChara()
	{
		List<ActorOption.option_character> characters = new List<ActorOption.option_character>();

		// Both selected option characters are checked, so a match in either slot counts.
		characters.Add(OptionSelectController.selectOption1);
		characters.Add(OptionSelectController.selectOption2);
		
		foreach (var data in Defines.EventIdList)
		{
			// Only event groups that contain the current event ID are handled, and only the
			// "bakabon" key has an effect.
			if (data.Value.Contains(Stage_Result_Data.EventID))
			{
				switch (data.Key)
				{
					case "bakabon":
						if (characters.Contains(ActorOption.option_character.option_14_papa))
						{
							_ObjEventCharaImages.transform.FindChild("LeftChara/ed_chr_02").gameObject.SetActive(true);
						}
						break;

					default:

						break;
				}
			}
		}
	}

		private void AddBgAlpha(float addAlpha)
	{
		Color c = BlackBG.color;

		//α値を上げる
		c.a += addAlpha;

		BlackBG.color = c;
	}

	private void SetBgAlpha(float setAlpha)
	{
		Color c = BlackBG.color;
		
		//α値を設定する
		c.a = setAlpha;
		
		BlackBG.color = c;
	}

	private void FadeOutScene()
	{
		if (!_isFade)
		{	//フェードイン開かせる
			// Awake does not enable the overlay in this class, so it is turned on here before its
			// alpha is set.
			BlackBG.gameObject.SetActive(true);
			_isFade = true;
			
			SetBgAlpha(0f);
		}
		
		AddBgAlpha(0.05f);
		
		//α値が1.0f以上になったら
		if (BlackBG.color.a >= 1.0f)
		{
			_isFade = false;
			
			if (IsInvoking("FadeOutScene"))
			{
				CancelInvoke("FadeOutScene");
			}

			// Same rule as EndingImage: a stored value of 1 goes to the home menu once and is
			// deleted; anything else goes to the result screen.
			int sceneChange = PlayerPrefs.GetInt("DebugSceneChange");

			if (sceneChange == 1)
			{
				PlayerPrefs.DeleteKey("DebugSceneChange");
				
				SceneManager.NextScene("OSR_HomeMenu");
			}
			else
			{
				SceneManager.NextScene("OSR_ResultScreen");
			}
		}
	}

	//--------------------------------------
	// 以下、ボタン挙動
	//--------------------------------------
	public void OnTouchAllWindow()
	{
		Debug.Log("==OSR _isExclusive=" + _isExclusive);
		Debug.Log("==OSR _isFade=" + _isFade);

		// _isExclusive is never cleared, so only one fade-out can start per scene.
		if (_isExclusive || _isFade) return;
		
		_isExclusive = true;
		
		//フェードアウトする
		InvokeRepeating("FadeOutScene", 0f, 0.1f);
	}
}
