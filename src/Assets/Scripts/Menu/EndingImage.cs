/*
 * Shows the ending character images behind a black overlay and fades between scenes. Start shows
 * as many images from endingCharaImages as battleEndingCount + 1, or 1 without user data, and then
 * fades in. In debug mode it instead redraws DebugEndingNum images every 0.5 s with no fade-in, so
 * the overlay set opaque in Awake stays until a touch. An accepted touch fades to black and loads
 * the home menu if the "DebugSceneChange" preference is 1, deleting it, or otherwise the result
 * screen. The _isFade and _isExclusive flags block touches during a fade and after the first one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EndingImage : MonoBehaviour
{
	[SerializeField]
	public bool isDebug;
	[SerializeField]
	public int DebugEndingNum;

	[SerializeField]
	public Image BlackBG;

	private bool _isFade = false;
	private bool _isExclusive = false;

	[SerializeField]
	public List<GameObject> endingCharaImages = new List<GameObject>();

	void Awake()
	{
		if (!BlackBG.gameObject.activeSelf) BlackBG.gameObject.SetActive(true);
		
		SetBgAlpha(1.0f);

		SoundManager.StopBGM();
	}

	void Start()
	{
		// Touches are blocked while Start sets up the images, then allowed again at the end of
		// Start.
		_isExclusive = true;

		Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();

		// デバッグ用のクリア数
		if (isDebug)
		{
			InvokeRepeating("DebugCheckEndingNum", 0f, 0.5f);
		}
		else
		{
			int endingNum = 1;
			if (userData != null)
			{
				// For example, a count of 2 shows the first 3 images.
				endingNum = userData.battleEndingCount + 1;
			}
			
			CheckEndingNum(endingNum);
			InvokeRepeating("FadeInScene", 0.5f, 0.1f);
		}

		_isExclusive = false;
	}

	private void FadeInScene()
	{
		//フェードアウトが始まっていたら終了させる
		if (IsInvoking("FadeOutScene"))
		{
			CancelInvoke("FadeOutScene");
		}

		if (!_isFade)
		{	//フェードイン開いたさせる
			_isFade = true;
		}

		AddBgAlpha(-0.05f);

		//α値が0.0f以下になったら
		if (BlackBG.color.a <= 0.0f)
		{
			_isFade = false;

			if (IsInvoking("FadeInScene"))
			{
				CancelInvoke("FadeInScene");
			}
		}
	}

	private void FadeOutScene()
	{
		//フェードインが始まっていたら終了させる
		if (IsInvoking("FadeInScene"))
		{
			CancelInvoke("FadeInScene");
		}

		if (!_isFade)
		{	//フェードイン開かせる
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

			// GetInt returns 0 for a missing key, so the result screen is the default.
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

	private void CheckEndingNum(int endingNum)
	{
		// Zero or negative counts show no images.
		if (endingNum <= 0) return;

		int count = 0;

		foreach (var data in endingCharaImages)
		{
			// The list order decides which images appear; a count larger than the list shows all
			// of them.
			if (count >= endingNum)
			{
				break;
			}

			data.SetActive(true);

			count++;
		}
	}

	//--------------------------------------
	// 以下、ボタン挙動
	//--------------------------------------
	public void OnTouchAllWindow()
	{
		if (_isExclusive || _isFade) return;
		
		_isExclusive = true;
		
		//フェードアウトする
		InvokeRepeating("FadeOutScene", 0f, 0.1f);
	}


	//--------------------------------------
	// デバッグ用
	//--------------------------------------
	private void DebugCheckEndingNum()
	{
		// Turning isDebug off at runtime leaves the repeating call running but doing nothing.
		if (!isDebug) return;
		
		foreach (var data in endingCharaImages)
		{
			// Every image is hidden first so a smaller DebugEndingNum takes effect.
			data.SetActive(false);
		}
		
		CheckEndingNum(DebugEndingNum);
	}
}
