/*
 * Runs the home menu: it gates the start button on stamina, shows a current event banner, and
 * plays a fixed chain of pop-ups (daily login, tutorial, login bonus, notices, invite reward,
 * presents, unsent play data) one after another. Login results are stored in static properties by
 * SetBonus, which outlive the scene; each pop-up coroutine reads its value, shows dialogs and
 * clears it so it is not shown again. Start first waits for the background to finish initialising,
 * then either locks menu buttons in demo mode or launches the pop-up chain. Button handlers switch
 * scenes, open notice windows or, through GoToWork, start a battle.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using Net;
using NetLib;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector-wired controller for the home scene; the static properties below are shared with the
/// login flow and persist across visits to this scene.
/// </summary>
public class HomeMenuController : MonoBehaviour {

	//BG
	[SerializeField] private Button StartButton;
	[SerializeField] private HomeBGController BGController;
	[SerializeField] private TipsButtonController TipsButton;
	[SerializeField] private TipsController TipsWindow;
	[SerializeField] private GameObject LobiButton;
	[SerializeField] private StageSelectController StageSelect;
	[SerializeField] private GameObject ButtonSet;
	[SerializeField] private GameObject NoticeIcon;
	[SerializeField] private Image EventBanner;
	//スタミナが足りなくて始められなくなった場合にスタミナが回復するまでスキップさせる為のフラグ
	private bool startButtonOff = false;

	/// <summary>
	/// Index into the notice list of the notice whose banner SetBanner loaded; it stays -1 when no
	/// notice with a banner is currently running, and OnClickBanner passes it on as is.
	/// </summary>
	private int EventBannerNoticeIndex = -1;
// =================================================================
//		プロパティ
// -----------------------------------------------------------------
	private static int RewardJewelNum {
		get;
		set;
	}
	/// <summary>
	/// Notice-list indices of login bonuses to show, copied from the login response; null means
	/// nothing pending.
	/// </summary>
	private static int[] LoginBonusIndex {
		get;
		set;
	}
	/// <summary>
	/// Presents granted at login, copied so later changes to the response list do not affect it;
	/// Present shows one dialog per entry, then sets it to null.
	/// </summary>
	private static List<ApiLogin.Present> PresentList {
		get;
		set;
	}
	/// <summary>
	/// When true, Start shows the tips button; it is set when a battle starts and cleared when the
	/// tips button is clicked.
	/// </summary>
	public static bool DispTips
	{
		get;
		set;
	}

	/// <summary>
	/// When true, Notice opens the notice window if any notice is running, then resets this flag so
	/// it happens once per setting.
	/// </summary>
	public static bool OpenNotice {
		get;
		set;
	}

// =================================================================
//		デリゲート
// -----------------------------------------------------------------
	void Awake() {
		SceneManager.IsContinueLoading = true;
	}

	/// <summary>
	/// Coroutine entry point; the stamina check runs before the background wait so the button is
	/// already disabled on the first frame.
	/// </summary>
	IEnumerator Start() {
		// タイトルBGM再生
		SoundManager.PlayBGM (BgmNo.OSRM_BGM_1_OshiriJITAKU);

		//スタミナが足りなければ始めるボタンを押せないようにする
		DD_UserData.Param userData = DD_UserData.GetUserData();
		// The button is locked only when both the stored stamina and the freshly calculated
		// stamina are zero or less, so stamina that has recovered since the data was saved still
		// allows a start.
		if(userData.stamina_now <= 0 && UserStatusWindowController.CalcNowStamina() <= 0)
		{
			StartButton.interactable = false;
			StartButton.image.color = Color.gray;
			startButtonOff = true;
		}

		// Everything below, including hiding the loading and mask overlays at the end, waits until
		// the background reports it is initialised, so the loading screen covers that time.
		while (!BGController.IsInitialized) {
			yield return null;
		}

		
		TipsButton.gameObject.SetActive(DispTips);
		
		// In demo mode all menu buttons except start are disabled and the whole pop-up chain,
		// banner and inventory query are skipped.
		if (MainSystem.Instance.IS_DEMO) {
			transform.FindChild("Menu/ClubButton").GetComponent<Button>().interactable = false;
			transform.FindChild("Menu/LobiButton").GetComponent<Button>().interactable = false;
			transform.FindChild("Menu/NoticeButton").GetComponent<Button>().interactable = false;
			transform.FindChild ("Menu/CardButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/RankingButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/MissionButton").GetComponent<Button> ().interactable = false;
			transform.FindChild("Menu/OtherButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/PowerUpButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/FaceHipBookButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/PresentBoxButton").GetComponent<Button> ().interactable = false;
			transform.FindChild ("Menu/PresentBoxButton/PresentExclam").gameObject.SetActive (false);
			transform.FindChild ("UserStausWindow").gameObject.SetActive(false);
		} else {
			StartCoroutine(SetBanner());
			StartCoroutine (DispPopUpWindow ());
			//アイテム情報取得
			PurchaseManager.startQueryInventory ();
			//プレゼント確認
			DD_UserPresentBox presentBox = (DD_UserPresentBox)DBManager.Instance.GetDD (DBManager.DDDef.UserPresentBox);
			// The exclamation mark on the present box appears when the stored present count is
			// nonzero.
			bool isExistPresent = (presentBox.GetPresentCount () != 0);
			gameObject.transform.FindChild ("Menu/PresentBoxButton/PresentExclam").gameObject.SetActive (isExistPresent);
		}


		SystemManager.Instance.gSystemNowLoading.EnableDisplay(false);
		SystemManager.Instance.gSystemMask.EnableDisplay(false);
	}

	/// <summary>
	/// Polls the calculated stamina every frame while the button is locked and unlocks it as soon
	/// as it rises above zero; the flag keeps this from running once the button is back.
	/// </summary>
	void Update() {
		//スタミナが足りなくて始められなくなった場合にスタミナが回復するまでスキップさせる
		if(startButtonOff && UserStatusWindowController.CalcNowStamina() > 0)
		{
			StartButton.interactable = true;
			StartButton.image.color = Color.white;
			startButtonOff = false;
		}
	}

// =================================================================
//		メソッド
// -----------------------------------------------------------------
	public static void SetBonus(object _apiLogin) {
		//招待報酬
		ApiLogin apiLogin = _apiLogin as ApiLogin;
		// Fills the static pop-up state from a login response; a missing or empty bonus list and a
		// missing present list both become null, which the pop-up coroutines treat as nothing to
		// show.
		RewardJewelNum = apiLogin.returnDataInviteRewardJewel;
		//ログインボーナス
		List<int> loginBonusNo = apiLogin.returnDataLoginBonusListNo;
		if( loginBonusNo != null && loginBonusNo.Count>0) {
			LoginBonusIndex = new int[loginBonusNo.Count];
			for( int i = 0; i < loginBonusNo.Count; ++i) {
				LoginBonusIndex[i] = loginBonusNo[i];
			}
		} else {
			LoginBonusIndex = null;
		}
		//プレゼント
		if( apiLogin.returnPresents != null) {
			PresentList = new List<ApiLogin.Present>(apiLogin.returnPresents);
		} else {
			PresentList = null;
		}
	}

	/// <summary>
	/// Picks the first notice with a nonempty small-banner name whose time window contains now
	/// (start inclusive, end exclusive) and loads its image asynchronously; the coroutine itself
	/// never waits and finishes in its first step.
	/// </summary>
	IEnumerator SetBanner() {
		var nl = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
		DateTime now = Util.NowTime;
		for (var i = 0; i < nl.NoticeNum; i++) {
			var nd = nl.GetNotice (i);
			if (string.IsNullOrEmpty (nd.banner_s)) continue;
			if (nd.startDate <= now && now < nd.endDate) {
				EventBannerNoticeIndex = i;
				AssetBundleManager.LoadAssetStart (nd.banner_s, (ab) => {
					var tex = ab.mainAsset as Texture2D;
					// The sprite covers the whole texture with a centred pivot, e.g. a 512x128
					// texture gives Rect(0,0,512,128).
					var sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector3(0.5f, 0.5f));
					EventBanner.sprite = sprite;
					EventBanner.gameObject.SetActive(true);
				}, true);
				break;
			}
		}
		yield break;
	}


	/// <summary>
	/// Only the date parts are compared, so the login request is sent at most once per calendar day
	/// as recorded in LastLoginTime, e.g. last login 23:50 and now 00:05 the next day triggers it.
	/// </summary>
	IEnumerator Login() {
		//ログイン処理（1日1回）
		if (Util.NowTime.Date != UserData.Instance.LastLoginTime.Date) {
			SystemManager.Instance.gSystemConnecting.EnableDisplay(true);

			//SD_LoginBonusだけ必ず取得しておく
			bool loading = true;
			// Static data is loaded and awaited before the request so that SD_LoginBonus is
			// available when LoginBonus later looks up the indices set by SetBonus.
			DBManager.Instance.LoadSD (delegate() {
				loading = false;
			});
			while (loading) {
				yield return null;
			}

			ApiLogin apiLogin = new ApiLogin ();
			apiLogin.RequestSetting_Login(false, "NoName");
			bool end = false;
			apiLogin.RequestAsync (
				delegate(NetLib.Enum.ResponseCode result, ReqBase dbBase, object userData) {
					// The login time and bonus state are stored in the callback whatever the
					// response code is.
					UserData.Instance.LastLoginTime = Util.NowTime;
					SetBonus(apiLogin);
					end = true;
				}
				, null
			);
			while (!end) {
				yield return null;
			}
		}
		// Runs on both paths, so the connecting indicator is hidden even when no login was needed.
		SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
	}

	/// <summary>
	/// Shows at most one tutorial: the home tutorial if not yet seen, otherwise the power-up
	/// tutorial once the game-end tutorial is seen; the flag is set only when the window closes.
	/// </summary>
	IEnumerator Tutorial() {
		// Starting at true means the wait loop below exits at once when no tutorial is due.
		bool end = true;
		//チュートリアル表示
		if (!TutorialWindowController.GetTutorialFlag (TutorialWindowController.TutorialKind.Home)) {
			end = false;
			TutorialWindowController.Open (TutorialWindowController.TutorialKind.Home, delegate() {
				TutorialWindowController.SetTutorialFlag (TutorialWindowController.TutorialKind.Home);
				end = true;
			});
		} else if (TutorialWindowController.GetTutorialFlag (TutorialWindowController.TutorialKind.GameEnd) && 
				   !TutorialWindowController.GetTutorialFlag(TutorialWindowController.TutorialKind.PowerUp)) {
			end = false;
			TutorialWindowController.Open (TutorialWindowController.TutorialKind.PowerUp, delegate() {
				TutorialWindowController.SetTutorialFlag (TutorialWindowController.TutorialKind.PowerUp);
				end = true;
			} );
		}
		while (!end) {
			yield return null;
		}
	}

	/// <summary>
	/// One modal dialog per bonus, each awaited before the next; indices with no matching entry are
	/// skipped silently.
	/// </summary>
	IEnumerator LoginBonus() {
		//ログインボーナス
		if( LoginBonusIndex != null && LoginBonusIndex.Length>0) {
			SD_LoginBonus lb = (SD_LoginBonus)DBManager.Instance.GetSD( DBManager.SDDef.LoginBonus);
			for( int i = 0; i < LoginBonusIndex.Length; ++i) {
				SD_LoginBonus.Param lbp = lb.GetParam( LoginBonusIndex[i]);
				if( lbp!=null) {
					// The amount is right-aligned in a 12-character field, e.g. 500 becomes nine
					// spaces followed by "500".
					string bonusText = lbp.num.ToString().PadLeft(12);
					string spriteName;
					// Type 1 selects one icon and every other type falls back to the second icon.
					if( lbp.type==1) {
						spriteName = "ui_generic_icon_den";
					} else {
						spriteName = "ui_generic_icon_juwel";
					}
					bool end = false;
					SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, 
						bonusText,
						"ログインボーナス", 
						spriteName,
						"",
						delegate(SystemUIDialog.BUTTON button) {
							SoundManager.PlaySEWithSeNo( SeNo._01_NEXT);
							end = true;
						},
						true);
					while (!end) {
						yield return null;
					}
				}
			}
			// Cleared only after all dialogs close, so the bonuses are not shown again on the next
			// visit to this scene.
			LoginBonusIndex = null;
		}
	}

	IEnumerator Notice() {
		if (OpenNotice) {
			var nl = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
			DateTime now = Util.NowTime;
			bool openNotice = false;
			for (var i = 0; i < nl.NoticeNum; i++) {
				var nd = nl.GetNotice (i);
				// Notices count as running when start <= now < end; the first such notice is
				// enough to open the window.
				if (nd.startDate <= now && now < nd.endDate) {
					openNotice = true;
					break;
				}
			}
			if (openNotice) {
				bool end = false;
				ButtonSet.SetActive (false);
				NoticeWindowController.Open (transform, delegate() {
					ButtonSet.SetActive (true);
					end = true;
				});
				while (!end) {
					yield return null;
				}
			}
			// The icon is refreshed whether or not the window opened, but only when OpenNotice was
			// set.
			NoticeIconCheck ();
			OpenNotice = false;
		}
	}

	/// <summary>
	/// Shows the notice icon when at least one running notice has an id not yet marked as checked
	/// in the saved check data, which is reloaded first.
	/// </summary>
	void NoticeIconCheck() {
		var nl = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
		DateTime now = Util.NowTime;
		UserData.LoadNoticeCheckData ();
		bool unCheck = false;
		for (var i = 0; i < nl.NoticeNum; i++) {
			var nd = nl.GetNotice (i);
			if (nd.startDate <= now && now < nd.endDate) {
				if (!UserData.IsCheckedNotice (nd.id)) {
					unCheck = true;
				}
			}
		}
		NoticeIcon.SetActive (unCheck);
	}

	/// <summary>
	/// The count appears both in the message text and, padded to 12 characters, as the dialog
	/// value.
	/// </summary>
	IEnumerator Reward() {
		//報酬
		if( RewardJewelNum > 0) {
			string rewardText = RewardJewelNum.ToString()+"人から招待コードを入力されました。\n以下のボーナスを受け取りました。";
			string numString = RewardJewelNum.ToString().PadLeft(12);
			bool end = false;
			SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, 
				numString, 
				"招待ボーナス", 
				"ui_generic_icon_juwel",
				"",
				delegate(SystemUIDialog.BUTTON button) {
					SoundManager.PlaySEWithSeNo( SeNo._01_NEXT);
					end = true;
				},
				true,
				rewardText);
			while (!end) {
				yield return null;
			}
			RewardJewelNum = 0;
		}
	}

	/// <summary>
	/// Same icon rule as the login bonus: type 1 gets the first icon, any other the second; the
	/// present description is passed as the extra dialog text.
	/// </summary>
	IEnumerator Present() {
		if( PresentList != null && PresentList.Count>0) {
			for( int i = 0; i < PresentList.Count; ++i) {
				ApiLogin.Present pd = PresentList[i];
				string bonusText = pd.num.ToString().PadLeft(12);
				string spriteName;
				if( pd.typeId==1) {
					spriteName = "ui_generic_icon_den";
				} else {
					spriteName = "ui_generic_icon_juwel";
				}
				bool end = false;
				SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, 
					bonusText, 
					"プレゼント", 
					spriteName,
					"",
					delegate(SystemUIDialog.BUTTON button) {
						SoundManager.PlaySEWithSeNo( SeNo._01_NEXT);
						end = true;
					},
					true,
					pd.desc);
				while (!end) {
					yield return null;
				}
			}
			PresentList = null;
		}
	}

	/// <summary>
	/// Handles a saved score that was never sent: the player may send it or discard it. Data that
	/// fails to load is deleted without asking.
	/// </summary>
	IEnumerator SendPlayData() {
		if (UserData.IsExistScoreData()) {
			UserData.SendGameData sendData = new UserData.SendGameData ();
			if (UserData.LoadScore (ref sendData)) {
				bool send = false;
				bool end = false;
				SystemManager.Instance.gSystemDialog.OpenDialog ("Window01",
				SystemUIDialog.TYPE.YESNO,
				SystemUIDialog.POSITION.TOP_CENTER,
					"未送信のプレイデータがあります。\n送信しますか？\n送信しない場合データは消去されます。", 
				"プレイデータ送信確認",
				delegate(SystemUIDialog.BUTTON button) {
					if (button == SystemUIDialog.BUTTON.YES) {
						SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
						send = true;
					} else {
						SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);
						UserData.DeleteScoreData ();
					}
					end = true;
				},
				true
			);
				while (!end) {
					yield return null;
				}
				if (send) {
					ApiBattleClear apiClear = new ApiBattleClear ();
					apiClear.RequestScore = sendData.score;
					apiClear.RequestUseBomHalf = sendData.bomb;
					apiClear.RequestUseBomMax = sendData.bombMax;
					// A value of -1 means no option character; any other value is sent plus 2,
					// e.g. op1 = 0 and op2 = -1 produce the list [2].
					if (sendData.op1 != -1 || sendData.op2 != -1) {
						List<int> op_list = new List<int> ();
						if (sendData.op1 != -1) {
							op_list.Add (sendData.op1 + 2);
						}
						if (sendData.op2 != -1) {
							op_list.Add (sendData.op2 + 2);
						}
						apiClear.RequestOptionChara = op_list;
					}
					apiClear.RequestClearStage = sendData.stage;
					apiClear.RequestDyingComboMax = sendData.combo;
					apiClear.RequestBN = 0;
					end = false;
					apiClear.RequestAsync (
						delegate(NetLib.Enum.ResponseCode result, ReqBase dbBase, object userData) {
							if (result == NetLib.Enum.ResponseCode.Success) {
								// Only a successful response deletes the saved score; the
								// existence check after the wait therefore tells success from
								// failure.
								UserData.DeleteScoreData ();
							}
							end = true;
						}
						, null
					);
					while (!end) {
						yield return null;
					}
					if (UserData.IsExistScoreData ()) {
						yield break;	// 送れなかった: データは残し、次のホームでまた確かめる
					}
					end = false;
					SystemManager.Instance.gSystemDialog.OpenDialog ("Window01",
					SystemUIDialog.TYPE.OK,
					SystemUIDialog.POSITION.TOP_CENTER,
						"プレイデータの送信が完了しました。", 
					"プレイデータ送信完了",
					delegate(SystemUIDialog.BUTTON button) {
						SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
						end = true;
					},
					true
				);
					while (!end) {
						yield return null;
					}
				}
			} else {
				UserData.DeleteScoreData ();
			}
		}
	}

	/// <summary>
	/// Each step is awaited before the next, so dialogs from different steps never overlap and
	/// Login always finishes before LoginBonus reads its result.
	/// </summary>
	IEnumerator DispPopUpWindow() {
		//ログイン
		yield return StartCoroutine (Login ());
		//チュートリアル
		yield return StartCoroutine (Tutorial ());
		//ログインボーナス
		yield return StartCoroutine(LoginBonus());
		//お知らせ
		yield return StartCoroutine(Notice());
		//報酬
		yield return StartCoroutine(Reward());
		//プレゼント
		yield return StartCoroutine(Present());
		//プレイデータ送信の確認
		yield return StartCoroutine (SendPlayData ());
	}

	/// <summary>
	/// The loop does not stop at the first match, so with several events running the one with the
	/// highest index is used, e.g. events 0 and 2 both running gives eventIndex = 2.
	/// </summary>
	public void OnClickStartButton() {
		//イベントかどうか
		int eventIndex = -1;
		var el = DBManager.Instance.GetSD (DBManager.SDDef.EventList) as SD_EventList;
		DateTime now = Util.NowTime;
		for (var i = 0; i < el.EventNum; i++) {
			var ed = el.GetEvent (i);
			if (ed.startDate <= now && now < ed.endDate) {
				eventIndex = i;
			}
		}

		Debug.Log ("OnClickStartButton() eventIndex=" + eventIndex);
		// With an event running the stage select panel opens instead of starting a normal game
		// directly.
		if (eventIndex >= 0) {
			SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
			StageSelect.SetEventDate (eventIndex);
			StageSelect.gameObject.SetActive (true);
			ButtonSet.SetActive (false);
		} else {
			SoundManager.PlaySEWithSeNo (SeNo._00_START);
			GoToWork();
		}
	}
	
	/// <summary>
	/// Returns without feedback when the stamina cost (1 by default, the event's cost for special
	/// stages) exceeds current stamina.
	/// </summary>
	private void GoToWork(int use_stamina = 1, bool specialStage = false) {
		if (use_stamina > UserStatusWindowController.CalcNowStamina ()) {
			return;
		}
		
		// The result data always takes the end date and event id from StageSelect, even for a
		// normal stage; IsEvent decides whether they are used.
		Stage_Result_Data.IsEvent = specialStage;
		Stage_Result_Data.EventEndDate = StageSelect.EndDate;
		Stage_Result_Data.EventID = StageSelect.EventID;
		//バディ設定されているか
		DD_UserHipFriend userHipFriend = (DD_UserHipFriend)DBManager.Instance.GetDD (DBManager.DDDef.UserHipFriend);
		bool isSetFriend = (userHipFriend.CountFriend () > 0);

		// With at least one buddy set the option select scene comes next, otherwise the battle
		// start request is sent from here and the game scene loads directly.
		if (isSetFriend) {
			//バディ設定されていたら編成画面に
			if (specialStage && Stage_Result_Data.EventID > 0) {
				SceneManager.NextScene ("OSR_OptionSelectOpeningStory", true, false);
			} else {
				SceneManager.NextScene ("OSR_OptionSelect", true, false);
			}
		} else {
			//バディ未設定なら直接ゲームに
			SystemManager.Instance.gSystemMask.EnableDisplay (true);
			SystemManager.Instance.gSystemNowLoading.EnableDisplay (true);
			//BattleStart API
			ApiBattleStart battleStart = new ApiBattleStart ();
			if (Stage_Result_Data.IsEvent) {
				// Quest number 0 is sent for normal stages and the event id for event stages.
				battleStart.RequestQuestNo = Stage_Result_Data.EventID;
			} else {
				battleStart.RequestQuestNo = 0;
			}
			battleStart.RequestAsync (delegate(NetLib.Enum.ResponseCode result, ReqBase dbBase, object userData) {
				// A failed call or a nonzero server detail code leaves the player on the home
				// screen with the loading display turned off.
				if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0) {
					SystemManager.DispNowLoading (false);	// 始められなかった
					return;
				}
				// Set before the scene change so the tips button is shown on the next return to
				// this menu.
				DispTips = true;
				// Event stages with a positive event id go through the opening story scene first,
				// both here and in the option select branch above.
				if (specialStage && Stage_Result_Data.EventID > 0) {
					SceneManager.NextScene ("OSR_IngameOpeningStory", true, false);
				} else {
					SceneManager.NextScene ("OSR_Ingame", true, false);
				}
			}, null);
		}
	}
	
	public void OnClickFaceHipBookButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);	
		SceneManager.NextScene ("OSR_FaceHipBook");
	}
	
	public void OnClickClubButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_ClubMenu");
	}
	
	public void OnClickPowerUpButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_PowerUp");
	}
	
	public void OnClickCardHolderButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_CardHolderMenu");
	}

	public void OnClickRankingButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_RankingMenu");
	}

	public void OnClickMissionButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_MissionMenu");
	}
	
	public void OnClickOtherButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_OtherMenu");
	}

	/// <summary>
	/// Clears the static flag so the tips button stays hidden on later visits until another battle
	/// starts.
	/// </summary>
	public void OnClickTipsButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		DispTips = false;
		TipsButton.Clicked();
		TipsWindow.gameObject.SetActive(true);
		TipsWindow.FadeCR();
	}

	public void OnClickLobiButton() {
		CommunityBridge.officialCommunityHandler ();
	}

	/// <summary>
	/// The button set is hidden while the notice window is open and restored, with the notice icon
	/// refreshed, when it closes.
	/// </summary>
	public void OnClickNoticeButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		ButtonSet.SetActive(false);
		NoticeWindowController.Open (transform, delegate() {
			NoticeIconCheck ();
			ButtonSet.SetActive(true);
		});
	}

	public void OnClickNormalStage() {
		SoundManager.PlaySEWithSeNo (SeNo._00_START);
		GoToWork();
	}

	public void OnClickSpecialStage() {
		SoundManager.PlaySEWithSeNo (SeNo._00_START);

		DateTime now = NetLib.Util.NowTime;
		// The end date is checked at click time, since the panel may have stayed open past the
		// event's end; on expiry the panel closes and no stamina check or battle start runs.
		if (now >= StageSelect.EndDate) {
			SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
				SystemUIDialog.TYPE.OK,
				SystemUIDialog.POSITION.TOP_CENTER,
				"このイベントは既に終了しています。", 
				"イベント終了",
				delegate(SystemUIDialog.BUTTON button) {
					SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
					StageSelect.gameObject.SetActive(false);
					ButtonSet.SetActive(true);
				},
				true
				);
			return;
		}
		GoToWork(StageSelect.Stamina, true);
	}

	public void OnClickBackButton() {
		SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL);
		StageSelect.gameObject.SetActive(false);
		ButtonSet.SetActive (true);
	}

	public void OnClickPresentBoxButton() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		SceneManager.NextScene ("OSR_PresentBoxMenu");
	}

	/// <summary>
	/// Opens the detail of the notice chosen by SetBanner, using the same hide-and-restore pattern
	/// as the notice button.
	/// </summary>
	public void OnClickBanner() {
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT);
		ButtonSet.SetActive(false);
		NoticeWindowController.OpenDetail(transform, EventBannerNoticeIndex, delegate() {
			NoticeIconCheck ();
			ButtonSet.SetActive(true);
		} );
	}
//-----------------------------------------------------------------
//	デバッグ用
//-----------------------------------------------------------------
	public void DebugRoomUp() {
	}
	public void DebugMoneyUp(int num) {
	}
	public void DebugJewelUp(int num) {
	}
	public void DebugPlayCntUp(int num) {
	}
	public void DebugPowerUpLimitUp(int num) {
	}
	public void DebugSceneChange(string scene) {
	}
	public void DebugQuickEnd() {
	}

	public void DebugTips() {
	}
}
