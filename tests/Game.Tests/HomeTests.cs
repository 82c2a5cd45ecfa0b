/*
 * Exercises the home screen after login: the windows that follow the first login, the daily,
 * invite and unsent-score dialogs on later logins, notice read state, the event banner, tips, the
 * community link, stamina refill and the menu buttons that leave home. SetClock moves the server
 * clock and the client's offset together, so time checks agree on both sides. BlankIfMissing
 * registers empty scenes for screens the scene table lacks, so navigation can still be asserted.
 * NewProcess resets UserData's static read-notice cache through reflection to act like a new app
 * start. Most tests build on FirstHome, which logs in and closes every window that opens.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// ホーム (OSR_HomeMenu): ログインの後の窓、お知らせ、イベントのバナー、Tips、コミュニティ、スタミナ、ホームを出るボタン
public class HomeTests
{
	// イベント「バカボンのパパ襲来！」(3/1～3/15) の最中と、終わった後
	static readonly DateTime DuringEvent = new DateTime(2016, 3, 5, 12, 0, 0);
	/// <summary>
	/// DuringEvent is used to offer the special stage, and AfterEvent to have it refused.
	/// </summary>
	static readonly DateTime AfterEvent = new DateTime(2016, 3, 16, 12, 0, 0);

	// はじめてのログインでホームへ出て、出てくる窓をすべて閉じる
	static void FirstHome()
	{
		LoginTests.FirstLogin("おしり太郎");
		CloseWindows();
	}

	// チュートリアル、お知らせ、ダイアログを順に閉じる
	static void CloseWindows()
	{
		// Closes at most twenty windows, so a window that keeps reopening cannot loop forever, and
		// returns as soon as none of the three kinds is present.
		for (int i = 0; i < 20; i++) {
			if (UnityEngine.Object.FindObjectOfType<TutorialWindowController>() != null) Host.Step("call:TutorialWindowController.OnPressedCloseButton");
			else if (UnityEngine.Object.FindObjectOfType<NoticeWindowController>() != null) Host.Step("call:NoticeWindowController.OnClickBack");
			else if (UnityEngine.Object.FindObjectOfType<UIDialogListController>() != null) Host.Step("call:UIDialogListController.OnPressedButtonOK");
			else return;
			// Waits so that a window opened after the closed one can appear before the next check.
			Host.Step("frames:30");
		}
	}

	// アプリを立ち上げ直してログインし、ホームへ
	// 端末とサーバーの時計を合わせて進める
	static void SetClock(DateTime now)
	{
		Host.Server.Clock = () => now;
		// LocalServerTimeDiff is the client's offset from the device clock, so setting it to now
		// minus DateTime.Now makes the client's server time read as now too.
		NetLib.Util.LocalServerTimeDiff = now - DateTime.Now;
	}

	// まだ表にないシーン (後の課題で来る画面) は空のシーンとして読み込む
	static void BlankIfMissing(string scene)
	{
		// TryAdd leaves any scene already in the table untouched.
		EngineHost.Scenes.TryAdd(scene, () => SceneTable.Add(null, "Blank"));
	}

	// 新しいプロセスで立ち上げる: メモリにある既読の印はまだ読み込んでいない
	static void NewProcess()
	{
		// Clearing the loaded flag and the cache forces UserData to read the read marks from
		// storage again, as a new process would.
		typeof(UserData).GetField("noticeCheckLoaded", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		typeof(UserData).GetField("noticeCheckData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new System.Collections.Generic.Dictionary<string, object>());
	}

	static Button StartButton()
	{
		return GameObject.Find("Canvas/HomeMenu/Menu/StartButton").GetComponent<Button>();
	}

	[Fact]
	public void AfterTheFirstLoginTutorialLoginBonusNoticesAndPresentsComeInTurn()
	{
		LoginTests.FirstLogin("おしり太郎");
		string screen = Host.Dump();
		// The expected order is the tutorial, a login bonus of 500, the notice list and then three
		// presents, and no dialog shows while the tutorial or a notice is open.
		Assert.Contains("TutorialWindow(Clone)/Text: チュートリアル", screen);
		Assert.DoesNotContain("gTitle:", screen);
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:60");
		screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: ログインボーナス", screen);
		// The bonus amount is right-aligned in twelve characters.
		Assert.Contains("gText(Clone): " + "500".PadLeft(12), screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		screen = Host.Dump();
		Assert.Contains("Canvas/HomeMenu/NoticeWindow(Clone)/SelectWindow/SelectScrollRoot/ListContent(Clone)/TextWindowTitle: ログインボーナスについて", screen);
		Assert.DoesNotContain("gTitle:", screen);
		TestEnv.Steps("call:NoticeWindowController.OnClickBack", "frames:60");
		screen = Host.Dump();
		Assert.DoesNotContain("NoticeWindow", screen);
		Assert.Contains("gDialogList/gTitle: プレゼント", screen);
		Assert.Contains("gText(Clone): 配信記念プレゼント", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.Contains("gText(Clone): はじめましてプレゼント！オシリダスをどうぞ", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.Contains("gText(Clone): はじめましてプレゼント！おこづかいのデン", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.DoesNotContain("gTitle:", Host.Dump());
		// Closing the tutorial records the home tutorial flag.
		Assert.True(TutorialWindowController.GetTutorialFlag(TutorialWindowController.TutorialKind.Home));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BackAtHomeOnANewDayTheDailyLoginGivesThatDaysBonus()
	{
		FirstHome();
		// 日付が変わってから、ほかの画面からホームへ戻る
		SetClock(DateTime.Now.AddDays(1));
		SceneManager.NextScene("OSR_HomeMenu");
		TestEnv.Steps("frames:120");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: ログインボーナス", screen);
		// The second day's bonus is 1000, which brings 3500 to 4500.
		Assert.Contains("gText(Clone): " + "1000".PadLeft(12), screen);
		Assert.Contains("UserStausWindow/DenText: 4500", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.DoesNotContain("gTitle:", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void InviteBonusIsShownAtTheNextLogin()
	{
		FirstHome();
		// ほかのプレイヤーがこのプレイヤーの招待コードを入力した
		TestEnv.EditPlayer(u => u["invite_jewel"] = 2);
		LoginTests.LoginAgain();
		// The notice window opens first after login and must be closed before the invite dialog
		// appears.
		TestEnv.Steps("frames:60", "call:NoticeWindowController.OnClickBack", "frames:60");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 招待ボーナス", screen);
		Assert.Contains("gText(Clone): 2人から招待コードを入力されました。", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.DoesNotContain("gTitle:", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void UnsentPlayDataIsSentAgainAfterLogin()
	{
		FirstHome();
		// 前のプレイの結果が送れずに残っている
		UserData.SaveScore(1200, 1, 0, -1, -1, 3, 5);
		LoginTests.LoginAgain();
		TestEnv.Steps("frames:60", "call:NoticeWindowController.OnClickBack", "frames:60");
		Assert.Contains("gText(Clone): 未送信のプレイデータがあります。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:60");
		string screen = Host.Dump();
		Assert.Contains("gText(Clone): プレイデータの送信が完了しました。", screen);
		// 3500 デン + スコア 1200 (ボム 1 回で 1% のボーナス)
		Assert.Contains("UserStausWindow/DenText: 4712", screen);
		Assert.Equal(5, DD_UserData.GetUserData().dyingComboMax);
		// Once sent, the local score is removed.
		Assert.False(UserData.IsExistScoreData());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		Assert.DoesNotContain("gTitle:", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void UnsentPlayDataIsSentOnRetryAfterACommunicationError()
	{
		FirstHome();
		// The same score with no bomb adds exactly 1200, so 3500 becomes 4700.
		UserData.SaveScore(1200, 0, 0, -1, -1, 3, 5);
		LoginTests.LoginAgain();
		TestEnv.Steps("frames:60", "call:NoticeWindowController.OnClickBack", "frames:60");
		// Stopping the server makes the Yes press fail with a communication error while the score
		// stays stored for the retry.
		Host.Server.Stop();
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:60");
		Assert.Contains("gDialogList/gTitle: 通信エラー", Host.Dump());
		Assert.True(UserData.IsExistScoreData());
		Host.Server.Start();
		// Yes on the error dialog retries the send once the server is back.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:60");
		string screen = Host.Dump();
		Assert.Contains("gText(Clone): プレイデータの送信が完了しました。", screen);
		Assert.Contains("UserStausWindow/DenText: 4700", screen);
		Assert.False(UserData.IsExistScoreData());
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ReadNoticesLoseTheNewMarkAndStayReadAtTheNextStart()
	{
		// Resets the read-mark cache so the NEW mark reflects only what is stored.
		NewProcess();
		FirstHome();
		Assert.Contains("Menu/NoticeButton/NoticeIcon/Text: NEW", Host.Dump());
		// 一覧の一つ目 (新しいもの) を読む
		TestEnv.Steps("call:HomeMenuController.OnClickNoticeButton", "frames:30", "call:NoticeListContent.OnClick", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("DetailWindow/DetailTextBox/DetailTitle: ログインボーナスについて", screen);
		Assert.Contains("DetailWindow/DetailTextBox/DetailMainText: 毎日ログインすると、連続ログイン日数に応じてデンやオシリダスがもらえます。7日目はオシリダス5個！", screen);
		Assert.DoesNotContain("ListContent(Clone)", screen);
		TestEnv.Steps("call:NoticeWindowController.OnClickBackDetail", "frames:10");
		Assert.Contains("ListContent(Clone)/TextWindowTitle: ログインボーナスについて", Host.Dump());
		TestEnv.Steps("call:NoticeWindowController.OnClickBack", "frames:10");
		// One notice is still unread, so the mark stays.
		Assert.Contains("Menu/NoticeButton/NoticeIcon/Text: NEW", Host.Dump());

		// 次の起動 (新しいプロセス): 自動で開くお知らせで残りの一つを読むと、未読は無くなる
		NewProcess();
		LoginTests.LoginAgain();
		TestEnv.Steps("frames:60");
		// The second list item is the remaining unread notice, clicked directly in the window that
		// opens after login.
		UnityEngine.Object.FindObjectsOfType<NoticeListContent>()[1].OnClick();
		TestEnv.Steps("frames:10");
		Assert.Contains("DetailTitle: 配信開始のお知らせ", Host.Dump());
		TestEnv.Steps("call:NoticeWindowController.OnClickBackDetail", "frames:10", "call:NoticeWindowController.OnClickBack", "frames:10");
		screen = Host.Dump();
		Assert.DoesNotContain("NoticeWindow", screen);
		// With both notices read, no NEW mark remains anywhere, which shows that the read marks
		// survived the new process.
		Assert.DoesNotContain("NEW", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EventBannerOpensItsNoticeInDetail()
	{
		FirstHome();
		Assert.True(GameObject.Find("Canvas/HomeMenu/EventBanner").activeSelf);
		// アセットバンドルの一覧に無い名前の絵は、null を受け取る
		int calls = 0;
		// The callback runs at once, a single time, with null for an unlisted name.
		AssetBundleManager.LoadAssetStart("banner_s_none", ab => { Assert.Null(ab); calls++; });
		Assert.Equal(1, calls);
		TestEnv.Steps("call:HomeMenuController.OnClickBanner", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("Canvas/HomeMenu/NoticeWindow(Clone)/DetailWindow/DetailDate: 2016/01/01", screen);
		Assert.Contains("DetailTitle: 配信開始のお知らせ", screen);
		Assert.Contains("DetailMainText: 「おしり前マン～OSIRIUS～」の配信を開始しました！", screen);
		// The detail view hides the home menu while it is open.
		Assert.DoesNotContain("Canvas/HomeMenu/Menu", screen);
		// 詳細から開いた窓は、戻ると閉じる
		TestEnv.Steps("call:NoticeWindowController.OnClickBackDetail", "frames:10");
		screen = Host.Dump();
		Assert.DoesNotContain("NoticeWindow", screen);
		Assert.True(GameObject.Find("Canvas/HomeMenu/Menu").activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TipsButtonShowsATipFromTheMasterData()
	{
		FirstHome();
		Assert.True(GameObject.Find("Canvas/HomeMenu/TipsButton").activeSelf);
		TestEnv.Steps("call:HomeMenuController.OnClickTipsButton", "frames:60");
		string screen = Host.Dump();
		SD_TipsText tips = (SD_TipsText)DBManager.Instance.GetSD(DBManager.SDDef.TipsText);
		// The tip is drawn from the table, so the check accepts any index whose woman and man
		// lines both appear.
		Assert.Contains(Enumerable.Range(0, tips.GetTipsNum()), i =>
			screen.Contains("Canvas/HomeMenu/TipsWindow/WomanText: " + tips.GetWomanText(i) + "\n") &&
			screen.Contains("Canvas/HomeMenu/TipsWindow/ManText: " + tips.GetManText(i) + "\n"));
		// ボタンは消えて、次にホームへ来ても出ない
		Assert.Null(GameObject.Find("Canvas/HomeMenu/TipsButton"));
		// DispTips is static, so the button stays hidden on later visits to home.
		Assert.False(HomeMenuController.DispTips);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CommunityButtonOpensTheLobiPageWithoutTheApp()
	{
		FirstHome();
		TestEnv.Steps("call:HomeMenuController.OnClickLobiButton", "frames:1");
		// Without the app installed, the community button opens the web page with a back scheme.
		Assert.Contains("OpenURL: https://web.lobi.co/game/osirius?backScheme=ilcaapps.osr:", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void StaminaRefillsWithTimeAndTheStartButtonComesBack()
	{
		FirstHome();
		// スタミナを使い切った
		TestEnv.EditPlayer(u => {
			// Stamina is empty, and the last heal is stamped at the current server time in the
			// format the server API expects.
			u["usr"]["stamina_now"] = 0;
			u["usr"]["stamina_lastheal_time"] = Host.Server.Clock().ToString(GameServer.Api.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
		});
		LoginTests.LoginAgain();
		CloseWindows();
		string screen = Host.Dump();
		Assert.Contains("UserStausWindow/StaminaText: 0\n", screen);
		Assert.Contains("UserStausWindow/TimeRoot/StaminaMinute: ", screen);
		Assert.False(StartButton().interactable);
		// 30 分たつと 1 回復する
		SetClock(DateTime.Now.AddMinutes(30).AddSeconds(1));
		TestEnv.Steps("frames:1");
		screen = Host.Dump();
		Assert.Contains("UserStausWindow/StaminaText: 1\n", screen);
		Assert.Contains("UserStausWindow/TimeRoot/StaminaMinute: 29", screen);
		Assert.True(StartButton().interactable);
		// 満タンになると回復までの時間は消える
		SetClock(DateTime.Now.AddHours(3));
		TestEnv.Steps("frames:1");
		screen = Host.Dump();
		Assert.Contains("UserStausWindow/StaminaText: 5\n", screen);
		Assert.DoesNotContain("StaminaMinute", screen);
		// ほかの端末でスタミナを使い切っていた: サーバーが断り、ステージへは進まない
		TestEnv.EditPlayer(u => {
			u["usr"]["stamina_now"] = 0;
			u["usr"]["stamina_lastheal_time"] = Host.Server.Clock().ToString(GameServer.Api.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
		});
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:30");
		// The refusal shows as an unknown-cause error whose OK returns to the title.
		Assert.Contains("gDialogList/gTitle: 原因不明のエラー", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MenuButtonsLeaveHomeForTheirScreens()
	{
		FirstHome();
		// Each pair is a home button method and the scene that it must load.
		var buttons = new[] {
			("OnClickFaceHipBookButton", "OSR_FaceHipBook"),
			("OnClickClubButton", "OSR_ClubMenu"),
			("OnClickPowerUpButton", "OSR_PowerUp"),
			("OnClickCardHolderButton", "OSR_CardHolderMenu"),
			("OnClickRankingButton", "OSR_RankingMenu"),
			("OnClickMissionButton", "OSR_MissionMenu"),
			("OnClickOtherButton", "OSR_OtherMenu"),
			("OnClickPresentBoxButton", "OSR_PresentBoxMenu"),
		};
		foreach (var (method, scene) in buttons) {
			// Missing screens are registered blank so that the scene change itself can be
			// asserted.
			BlankIfMissing(scene);
			TestEnv.Steps("call:HomeMenuController." + method, "frames:5");
			Assert.Equal(scene, EngineHost.LoadedScene);
			// Returns home and closes any windows before trying the next button.
			SceneManager.NextScene("OSR_HomeMenu");
			TestEnv.Steps("frames:60");
			CloseWindows();
			Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		}
	}

	[Fact]
	public void StartWithAHipFriendGoesToTheOptionSelect()
	{
		FirstHome();
		// Makes FriendID 0 a hip friend, keyed by its zero-padded character number.
		TestEnv.EditPlayer(u => u["hipfriend"][((int)Defines.FriendId2CharaNo(0)).ToString("D3")] = 1);
		LoginTests.LoginAgain();
		CloseWindows();
		BlankIfMissing("OSR_OptionSelect");
		// With a hip friend and no event running, start goes straight to option select as a normal
		// stage.
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:5");
		Assert.Equal("OSR_OptionSelect", EngineHost.LoadedScene);
		Assert.False(Stage_Result_Data.IsEvent);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void StartDuringAnEventOffersTheEventStage()
	{
		FirstHome();
		TestEnv.EditPlayer(u => u["hipfriend"][((int)Defines.FriendId2CharaNo(0)).ToString("D3")] = 1);
		LoginTests.LoginAgain();
		CloseWindows();
		// During the event, start opens the stage select inside home instead of leaving it.
		SetClock(DuringEvent);
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:5");
		string screen = Host.Dump();
		Assert.Contains("Canvas/HomeMenu/StageSelect/DateText: 3/1～3/15", screen);
		Assert.Contains("Canvas/HomeMenu/StageSelect/StaminaText: 消費スタミナ:2", screen);
		Assert.False(GameObject.Find("Canvas/HomeMenu").transform.Find("Menu").gameObject.activeSelf);
		// 戻ると閉じる
		TestEnv.Steps("call:HomeMenuController.OnClickBackButton", "frames:5");
		Assert.DoesNotContain("StageSelect", Host.Dump());
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:5");
		BlankIfMissing("OSR_OptionSelectOpeningStory");
		TestEnv.Steps("call:HomeMenuController.OnClickSpecialStage", "frames:1");
		Assert.Equal("OSR_OptionSelectOpeningStory", EngineHost.LoadedScene);
		Assert.True(Stage_Result_Data.IsEvent);
		// The special stage sets event mode with event ID 10.
		Assert.Equal(10, Stage_Result_Data.EventID);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EventStageAfterTheEventEndedIsRefused()
	{
		FirstHome();
		SetClock(DuringEvent);
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:5");
		// The clock passes the end of the event after the stage select has opened, so the refusal
		// comes from a check made when the stage is chosen.
		SetClock(AfterEvent);
		TestEnv.Steps("call:HomeMenuController.OnClickSpecialStage", "frames:5");
		Assert.Contains("gText(Clone): このイベントは既に終了しています。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:5");
		// After OK the stage select closes and the main menu shows again.
		Assert.DoesNotContain("StageSelect", Host.Dump());
		Assert.True(GameObject.Find("Canvas/HomeMenu/Menu").activeSelf);
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}
}
