/*
 * Runs the club menu scene. Start plays the music, looks for a friend event, checks ad
 * availability after one second, and greys out the trade and stamina buttons when there are no
 * friends or stamina is already full. Update shows the club tutorial once, keeps watching stamina
 * until it is full, and changes scene when a friend event was found. The TV button shows a Unity
 * Ads video after a yes/no dialog, and a finished video starts a coroutine that requests the
 * reward from the server. The stamina button checks jewels and stamina, then
 * ToStaminaDialogCallBack checks them again and calls the heal API.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClubMenuController : MonoBehaviour
{
	[SerializeField]
	private CardManager manager;

	[SerializeField]
	private Button trade;
	[SerializeField]
	private Button staminaButton;

	[SerializeField]
	private Image manObject;

	/// <summary>
	/// Set by CheckFriendEvent; while it is true, Update requests the friend event scene on every
	/// frame.
	/// </summary>
	private bool isEvent;

	/// <summary>
	/// Once true it is never cleared here, so the per-frame stamina check stops.
	/// </summary>
	private bool staminaMax;

    private Net.DD_UserHipFriend userHipFriend;

	/// <summary>
	/// Found by the name "TV"; CheckAdvertising expects it to hold a Button and a child named
	/// "Shine".
	/// </summary>
	private GameObject tv;

	private bool tutorialCheck = false;

	void Awake()
	{
		tv = GameObject.Find("TV");
	}

	// Use this for initialization
	void Start()
	{
		SoundManager.PlayBGM(BgmNo.OSRM_BGM_2_CLUB);
		// This must run before the friend count below because it assigns userHipFriend.
		CheckFriendEvent();

		// Invoked by method name as a string, so renaming CheckAdvertising breaks this call
		// without a compile error.
		Invoke("CheckAdvertising", 1f);

		if (userHipFriend.CountFriend() <= 0)
		{
			trade.image.color = Color.gray;
			trade.enabled = false;
		}

        Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();
        // Stamina counts as full when the current value reaches or passes stamina_max.
        if (userData.stamina_max <= UserStatusWindowController.CalcNowStamina())
		{
			staminaButton.image.color = Color.gray;
			staminaMax = true;
		}

		Sprite[] sprites = HomeBGController.GetManSprite();
		// With no sprites, the man image keeps the colour set in the scene.
		if (sprites != null)
		{
			Image_Animation imgAni = manObject.GetComponent<Image_Animation>();
			imgAni.SetSprite(sprites);
			imgAni.Play();

			manObject.color = Color.white;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!tutorialCheck)
		{
			// The tutorial opens only while its flag is unset, and the flag is saved only when the
			// tutorial closes.
			if (!TutorialWindowController.GetTutorialFlag(TutorialWindowController.TutorialKind.HipClub))
			{
				TutorialWindowController.Open(TutorialWindowController.TutorialKind.HipClub, () =>
				{
					TutorialWindowController.SetTutorialFlag(TutorialWindowController.TutorialKind.HipClub);
				});
			}

			// Set whether or not the tutorial opened, so the check runs on the first frame only.
			tutorialCheck = true;
		}

		if (!staminaMax)
		{
            Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();
            if (userData.stamina_max <= UserStatusWindowController.CalcNowStamina())
			{
				staminaButton.image.color = Color.gray;
				staminaMax = true;
			}
		}

		if (isEvent)
		{
			SceneManager.NextScene("OSR_FriendEvent");
		}
	}

	private void CheckFriendEvent()
	{
        Net.DD_UserCard userCard = (Net.DD_UserCard)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserCard);

        userHipFriend = (Net.DD_UserHipFriend)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserHipFriend);

		// 15は固定の数値。キャラクターが増えたらここも増やす必要がある

        for (int i = 0; i < Defines.OsmFriendNum; i++)
		{
            int charaNo = (int)Defines.FriendId2CharaNo(i);
            // 既に友達になっていたらスルー
            if (userHipFriend.IsFriend(charaNo)) continue;

			// Sums this character's bromides over indexes 0 to 4; for example 2 + 1 + 0 + 2 + 0 =
			// 5 reaches the threshold.
			int count = 0;
			
			count += userCard.GetBromideNum(0,charaNo);
            count += userCard.GetBromideNum(1,charaNo);
            count += userCard.GetBromideNum(2, charaNo);
            count += userCard.GetBromideNum(3, charaNo);
            count += userCard.GetBromideNum(4, charaNo);
			
			// The first character in loop order that qualifies wins, and the loop stops there.
			if (count >= 5)
			{
				isEvent = true;
				
				// Stores the loop index i, not the character number.
				FriendEventMenuController.FriendID = i;
				
				break;
			}
		}
	}

	private void CheckAdvertising()
	{
		bool isReady = UnityEngine.Advertisements.Advertisement.IsReady();
		Debug.Log("==OSR CheckAdvertising() UnityAds isReady=" + isReady);

		// Ad readiness both enables the TV button and shows its flashing Shine child.
		tv.GetComponent<Button>().interactable = isReady;

		tv.transform.FindChild("Shine").gameObject.SetActive(isReady);
		tv.transform.FindChild("Shine").GetComponent<Image_FlashingEffect>().enabled = isReady;
	}

	//--------------------------------------
	// 以下、ボタン挙動
	//--------------------------------------
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		SceneManager.NextScene("OSR_HomeMenu");
	}

	public void OnClickJewelButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SceneManager.NextScene("OSR_AgeConfirmationMenu");
	}

	public void OnClickFriendButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SceneManager.NextScene("OSR_FriendMenu");
	}

	public void OnClickCardButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SceneManager.NextScene("OSR_PackMenu");
	}

	public void OnTVButton()
	{
        // Choosing NO does nothing; only YES shows the ad.
        DialogCallBack dialogCallBack = (SystemUIDialog.BUTTON button) =>
        {
            Net.DD_UserData userData = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);

            if (button == SystemUIDialog.BUTTON.YES)
            {
                UnityEngine.Advertisements.ShowOptions opt = new UnityEngine.Advertisements.ShowOptions();
                opt.pause = true;
                // Passes the user id as the gamer SID in the ad options.
                opt.gamerSid = userData.GetParam().user_id;
                
                opt.resultCallback = (UnityEngine.Advertisements.ShowResult result) =>
                {
                    Debug.Log("==OSR OnTVButton() result=" + result);
                    // Only a Finished result requests the reward; skipped or failed views do
                    // nothing.
                    if (result == UnityEngine.Advertisements.ShowResult.Finished)
                    {
                        // Started by name, which works because RequestAdCallBack is an IEnumerator
                        // on this component.
                        this.StartCoroutine("RequestAdCallBack");
                    }
                };
                
                UnityEngine.Advertisements.Advertisement.Show(null, opt);
            }
        };

        SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.YESNO,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"広告動画を表示しますか？",
				string.Empty,
				dialogCallBack,
				true);
	}

	private IEnumerator RequestAdCallBack()
	{
		Debug.Log("==OSR RequestAdCallBack() START");
		// The coroutine keeps yielding until the request callback sets this flag, on success or
		// failure.
		bool end = false;

		Net.ApiAd api = new Net.ApiAd();
		api.RequestAdType = 0; // UnityAds

		// The connecting indicator is hidden again at the start of the callback on both paths.
		SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        api.RequestAsync(new NetLib.ReqBase.DelegateRequest((NetLib.Enum.ResponseCode res, NetLib.ReqBase dbBase, System.Object userData) =>
		{
			SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
			Debug.Log("==OSR RequestAdCallBack() serverDetailCode=" + dbBase.ReturnResponse.serverDetailCode);

            // A reward needs both a Success response and a server detail code of 0.
            if (res == NetLib.Enum.ResponseCode.Success && dbBase.ReturnResponse.serverDetailCode == 0)
			{
				Debug.Log("==OSR RequestAdCallBack() SUCCESS");
				SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
					SystemUIDialog.TYPE.OK,
					SystemUIDialog.POSITION.MIDDLE_CENTER,
					"報酬をもらいました。\nプレゼントBOXを確認してください。",
					string.Empty,
					(button1) => 
					{
						// After OK is pressed, ad availability is checked again one second later,
						// so the TV button reflects whether another ad is ready.
						Invoke("CheckAdvertising", 1f);
					},
					true);
			}
			else
			{
				Debug.LogError("==OSR RequestAdCallBack() serverDetailCode=" + dbBase.ReturnResponse.serverDetailCode);
			}

			end = true;
		}), null);
	
		Debug.Log("==OSR RequestAdCallBack() RequestAsync AFTER end=" + end);

		while (!end)
		{
			yield return null;
		}

		Debug.Log("==OSR RequestAdCallBack() END");
	}

	public void OnClickStaminaButton()
	{
        Net.DD_UserData ddp = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);
        Net.DD_UserData.Param userData = ddp.GetParam();

        // A jewel count of zero or less goes straight to the "no jewels" dialog.
        if (userData.jewel > 0)
		{
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

            int nowStamina = UserStatusWindowController.CalcNowStamina();
            if (nowStamina < userData.stamina_max)
			{
				SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO,
                    userData.jewel + "個→" + (userData.jewel - 1) + "個",
					"スタミナを回復しますか？",
					"ui_generic_icon_juwel", 
					string.Empty, 
					ToStaminaDialogCallBack,
					true,
					string.Empty);
			}
			else
			{
				SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
					SystemUIDialog.TYPE.OK,
					SystemUIDialog.POSITION.MIDDLE_CENTER,
					"スタミナは最大です",
					"回復できません",
					CloseDialogCallback,
					true);
			}
		}
		else
		{
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.MIDDLE_CENTER,
				"ジュエルがありません",
				"回復できません",
				CloseDialogCallback,
				true);
		}
	}
	
	//--------------------------------------
	void ToStaminaDialogCallBack(SystemUIDialog.BUTTON _button)
	{
		switch (_button)
		{
			case SystemUIDialog.BUTTON.YES:
                Net.DD_UserData ddp = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);
                Net.DD_UserData.Param up = ddp.GetParam();
                // Stamina is read again when the answer arrives, not reused from when the dialog
                // opened.
                int now = UserStatusWindowController.CalcNowStamina();
                if (now < up.stamina_max)
                {
                    Net.ApiHealStamina req = new Net.ApiHealStamina();
                    SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
                    req.RequestAsync(new NetLib.ReqBase.DelegateRequest((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, System.Object userData) =>
                    {
                        SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                        if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0) return;	// 回復できなかった
                        SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
                            SystemUIDialog.TYPE.OK,
                            SystemUIDialog.POSITION.MIDDLE_CENTER,
                            "スタミナ：" + now + "→" + up.stamina_max,
                            "回復しました。",
                            (button) =>
                            {
                                SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

                                // Only the button colour changes here; staminaMax is left for the
                                // check in Update to set.
                                staminaButton.image.color = Color.gray;
                            },
                            true);
                    }), null);
				}
				else
				{
					SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
                        SystemUIDialog.TYPE.OK,
                        SystemUIDialog.POSITION.MIDDLE_CENTER,
                        "スタミナは最大です",
                        "回復できません",
                        CloseDialogCallback,
                        true);
                }

                // Plays for YES on both branches, right away, before any heal response arrives.
                SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
				break;
			
			case SystemUIDialog.BUTTON.NO:
				SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
				break;
			
			default:
				break;
		}
	}

	public void OnClickTicketButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SceneManager.NextScene("OSR_TicketMenu");
	}

	// ポップアップウィンドウのボタンのコールバック メニューに戻る
	private void CloseDialogCallback(SystemUIDialog.BUTTON button)
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
	}
}
