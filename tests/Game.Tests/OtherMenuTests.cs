/*
 * Reaches the home screen's other menu through a first login, or through a restart on the same
 * data, and checks each screen opened from it with scripted steps, screen dumps and the server's
 * per-user JSON file. The helpers build on LoginTests: ToOtherMenu uses FirstLogin and
 * RestartToOtherMenu uses Restart, so saved settings carry over. FriendOnANewDevice wipes every
 * file outside the server folder to play a second player against the same server records.
 * EnterInviteCode and EnterSerialCode type a code, call the change and end-edit handlers, then
 * press enter, so each fact only chooses codes and reads results. Balances start from a first
 * login's 3500 den and 30 free jewels.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Net;
using UnityEngine;
using Xunit;

// ホームの「その他」と、そこから開く画面 (ヘルプ、お知らせ、設定、機種変更、購入履歴、規約、友だち招待、シリアルコード、クレジット)
public class OtherMenuTests
{
	// はじめての起動でホームへ、ホームの「その他」ボタンで OSR_OtherMenu へ
	static void ToOtherMenu(string name = "おしり太郎")
	{
		LoginTests.FirstLogin(name);
		TestEnv.Steps("call:HomeMenuController.OnClickOtherButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
	}

	// 同じ端末で立ち上げ直してログインし、ホームから「その他」へ
	static void RestartToOtherMenu()
	{
		LoginTests.Restart();
		// Login on the known device gets 600 frames, then the other menu gets 30 to load.
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickOtherButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
	}

	static JsonObject ServerRecord(string uid)
	{
		// Reads a user's stored record from DataPath/server/<uid>.json so tests check what the
		// server persisted rather than the client's copy; File.ReadAllText throws if that user has
		// no file.
		return JsonNode.Parse(File.ReadAllText(Path.Combine(TestEnv.DataPath, "server", uid + ".json"))).AsObject();
	}

	[Fact]
	public void NoticeMenuListsTheNoticesAndShowsTheChosenText()
	{
		ToOtherMenu();
		Assert.Contains("ListNormal/InfoButton/Text: お知らせ", Host.Dump());
		TestEnv.Steps("call:OtherMenuController.OnClickInfoButton", "frames:30");
		string list = Host.Dump();
		Assert.Contains("TextWindowList/ListContent(Clone): 配信開始のお知らせ", list);
		Assert.Contains("TextWindowList/ListContent(Clone): ログインボーナスについて", list);
		// 一覧の 2 行目を押す (行のボタンの onClick は OnClickNotice(1))
		TestEnv.Steps("call:NoticeMenuController.OnClickNotice:1", "frames:10");
		string detail = Host.Dump();
		Assert.Contains("NoticeMenu/Title: ログインボーナスについて", detail);
		Assert.Contains("TextWindowDetail/FullText: 毎日ログインすると", detail);
		// The detail view replaces the list, so no list row may remain in the dump.
		Assert.DoesNotContain("ListContent(Clone)", detail);
		// 戻る: 本文 → 一覧 → その他
		TestEnv.Steps("call:NoticeMenuController.OnClickBackButton", "frames:10");
		Assert.Contains("NoticeMenu/Title: お知らせ一覧", Host.Dump());
		// This second back leaves the scene, hence the longer frame count.
		TestEnv.Steps("call:NoticeMenuController.OnClickBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void HelpMenuShowsATopicFromASubListAndGoesBackListByList()
	{
		ToOtherMenu();
		// Opens the main help list, then its other section; back later steps up one list at a
		// time: topic, sub list, main list, other menu.
		TestEnv.Steps("call:OtherMenuController.OnClickHelpButton", "frames:30", "call:HelpMenuController.OnClickMainOtherButton", "frames:5");
		Assert.Contains("HelpMenu/_titleText: その他", Host.Dump());
		TestEnv.Steps("call:HelpMenuController.OnClickSubSerialCodeButton", "frames:5");
		string topic = Host.Dump();
		Assert.Contains("HelpMenu/_titleText: シリアルコード", topic);
		Assert.Contains("HelpMenu/HelpText/Text: シリアルコードを入力すると、特典がもらえます。", topic);
		TestEnv.Steps("call:HelpMenuController.OnClickBackButton", "frames:5");
		Assert.Contains("HelpMenu/_titleText: その他", Host.Dump());
		// After the first back the topic text must be gone while the sub list title returns.
		Assert.DoesNotContain("HelpText/Text", Host.Dump());
		TestEnv.Steps("call:HelpMenuController.OnClickBackButton", "frames:5", "call:HelpMenuController.OnClickBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	// 「?」ボタン (ミッションやパックの画面に置かれる): 見出しと、押すと開く説明
	[Fact]
	public void HelpButtonShowsItsTitleAndOpensItsExplanation()
	{
		LoginTests.FirstLogin("おしり太郎");
		// The mission scene is loaded directly rather than through a button, then given 120 frames
		// to show its help button title.
		SceneManager.NextScene("OSR_MissionMenu");
		TestEnv.Steps("frames:120");
		Assert.Contains("MissionMenu/HelpButton/_titleText: ミッションとは", Host.Dump());
		TestEnv.Steps("call:HelpButtonController.OnClickHelpButton", "frames:5");
		Assert.Contains("gText(Clone): 条件を満たすと報酬がもらえます。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:5");
		Assert.DoesNotContain("条件を満たすと報酬がもらえます。", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SettingsChangeTheNameOnTheServer()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30");
		Assert.Contains("SettingMenu/InputText/Text: おしり太郎", Host.Dump());
		// The field is set, then TextChange and EndEdit are called in that order before back; the
		// new name must then be in the client data, in the server file and in the reopened
		// settings field.
		TestEnv.Steps("text:Canvas/SettingMenu/InputText=おしり花子", "call:SettingMenuController.TextChange", "call:SettingMenuController.EndEdit",
			"call:SettingMenuController.OnClickBackButton", "frames:60");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		Assert.Equal("おしり花子", DD_UserData.GetUserData().name);
		Assert.Equal("おしり花子", (string)ServerRecord(DD_UserData.GetUserData().user_id)["usr"]["name"]);
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30");
		Assert.Contains("SettingMenu/InputText/Text: おしり花子", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SettingsVolumesAreKeptAfterARestart()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30",
			"slider:Canvas/SettingMenu/BGM=0.3", "call:SettingMenuController.ChangeBGMValue",
			"slider:Canvas/SettingMenu/SE=0.6", "call:SettingMenuController.ChangeSEValue",
			"call:SettingMenuController.OnClickBackButton", "frames:60");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		// Volumes are forced back to 1 before the restart, so the 0.3 and 0.6 read afterwards must
		// come from saved settings, not from memory.
		SoundManager.MasterBGMVolume = SoundManager.MasterSEVolume = 1f;

		RestartToOtherMenu();
		Assert.Equal(0.3f, SoundManager.MasterBGMVolume);
		Assert.Equal(0.6f, SoundManager.MasterSEVolume);
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30");
		string screen = Host.Dump();
		Assert.Contains("slider: Canvas/SettingMenu/BGM: 0.3", screen);
		Assert.Contains("slider: Canvas/SettingMenu/SE: 0.6", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SettingsNgNameIsRefusedAndLeavingKeepsTheOldName()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30",
			"text:Canvas/SettingMenu/InputText=NGさん", "call:SettingMenuController.EndEdit", "call:SettingMenuController.OnClickBackButton", "frames:60");
		Assert.Equal("OSR_SettingMenu", EngineHost.LoadedScene);
		Assert.Contains("gText(Clone): 使用できない名前が設定されているため", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:60");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		Assert.Equal("おしり太郎", (string)ServerRecord(DD_UserData.GetUserData().user_id)["usr"]["name"]);
		TestEnv.Steps("call:OtherMenuController.OnClickSettingButton", "frames:30");
		Assert.Contains("SettingMenu/InputText/Text: おしり太郎", Host.Dump());
	}

	// 機種変更: Facebook にログインすると、次の起動でその ID がこのユーザーに結ばれ、新しい端末で引き継げる
	[Fact]
	public void DeviceChangeLogsInToFacebookAndTheNextStartBindsTheAccount()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickInhertingButton", "frames:30");
		Assert.Contains("PasswordIssue/LoginButton/Text: Facebookログイン", Host.Dump());
		TestEnv.Steps("call:PasswordIssueController.OnClickLoginButton", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gText(Clone): Facebookにログインしました。", screen);
		Assert.Contains("PasswordIssue/InheritButton/Text: データ引き継ぎ", screen);
		Assert.DoesNotContain("LoginButton", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:PasswordIssueController.OnClickiBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);

		RestartToOtherMenu();
		// The record's facebook_id is compared with FacebookAndroid.LocalUserId after the restart.
		Assert.Equal(FacebookAndroid.LocalUserId, (string)ServerRecord(DD_UserData.GetUserData().user_id)["facebook_id"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void HistoryShowsTheJewelsAndTheTicket()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickHistoryButton", "frames:30");
		string screen = Host.Dump();
		// A first player has 0 paid and 30 free jewels, and the ticket shows as expired.
		Assert.Contains("HistoryMenu/Pay: 0個", screen);
		Assert.Contains("HistoryMenu/Free: 30個", screen);
		Assert.Contains("HistoryMenu/ticket: 期限切れ", screen);
		TestEnv.Steps("call:HistoryMenuController.OnClickBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
	}

	// 利用規約、資金決済法、特商法の表示はマスターデータの文
	[Fact]
	public void LegalTextsComeFromTheMasterData()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickAgreementButton", "frames:30");
		Assert.Contains("OtherList/Agreement/ListView/Text: 利用規約 (第2版)", Host.Dump());
		TestEnv.Steps("call:OtherListController.OnClickBackButton", "frames:30", "call:OtherMenuController.OnClickFundButton", "frames:30");
		Assert.Contains("OtherList/Fund/ListView/Text: 資金決済法に基づく表示", Host.Dump());
		TestEnv.Steps("call:OtherListController.OnClickBackButton", "frames:30", "call:OtherMenuController.OnClickTradeButton", "frames:30");
		string screen = Host.Dump();
		Assert.Contains("OtherList/Trade/ListView/Text: 特定商取引法に基づく表記", screen);
		// Only the chosen text's panel stays in the dump; the agreement panel is gone after its
		// back.
		Assert.DoesNotContain("Agreement", screen);
		TestEnv.Steps("call:OtherListController.OnClickBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	// 友だち (別の端末の新しいプレイヤー) が招待コードを入力する。招待した人は次のログインで宝石を受け取っている
	static string FriendOnANewDevice(string name)
	{
		// Deletes every file under the data folder except those in the server subfolder, so the
		// restart acts as a new device while the server still holds the inviter.
		foreach (string f in Directory.GetFiles(TestEnv.DataPath, "*", SearchOption.AllDirectories))
			if (!f.Contains(Path.DirectorySeparatorChar + "server" + Path.DirectorySeparatorChar)) File.Delete(f);
		LoginTests.Restart();
		// With no local data, start leads through policy and name again, as in a first login, and
		// on to the invite menu.
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:200", "call:UserPolicyWindowController.OnClickYes", "frames:60",
			"text:NameInputWindow(Clone)/_inputField=" + name, "call:NameInputWindowController.OnClickEndInput", "frames:900",
			"call:HomeMenuController.OnClickOtherButton", "frames:30", "call:OtherMenuController.OnClickIntroduceButton", "frames:30");
		Assert.Equal("OSR_IntroduceMenu", EngineHost.LoadedScene);
		// Returns the new friend's user_id, not the inviter's.
		return DD_UserData.GetUserData().user_id;
	}

	static void EnterInviteCode(string code)
	{
		TestEnv.Steps("call:IntroduceMenuController.OnClickInputBtton", "frames:5", "text:Canvas/IntroduceMenu/InputMenu/InputText=" + code,
			"call:IntroduceMenuController.TextChange", "call:IntroduceMenuController.EndEdit", "frames:5");
		// Checks that enter is interactable before pressing it, so the test fails here if the
		// typed code did not enable the button.
		Assert.True(GameObject.Find("Canvas/IntroduceMenu/InputMenu/EndInputButton").GetComponent<UnityEngine.UI.Button>().interactable);
		TestEnv.Steps("call:IntroduceMenuController.OnClickEnterButton", "frames:30");
	}

	[Fact]
	public void InviteCodeOfAFriendIsAcceptedAndRewardsBoth()
	{
		ToOtherMenu();
		string inviter = DD_UserData.GetUserData().user_id;
		TestEnv.Steps("call:OtherMenuController.OnClickIntroduceButton", "frames:30");
		Assert.Contains("IntroduceMenu/TopMenu/MyID: " + inviter, Host.Dump());
		// URL で知らせる (Twitter の投稿画面)
		TestEnv.Steps("call:IntroduceMenuController.OnClickTwitterButton");
		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=", Host.Dump());
		// The tweet text must carry the invite line with the user id, matched in its escaped form.
		Assert.Contains(Uri.EscapeDataString("招待ID:" + inviter), Host.Dump());

		FriendOnANewDevice("おしり次郎");
		EnterInviteCode(inviter);
		Assert.Contains("IntroduceMenu/OKMenu/Message/Text: 招待IDの入力が完了しました。", Host.Dump());
		// Rewards: the friend goes from 30 to 35 free jewels, and the inviter's server record from
		// 30 to 31, with invite_jewel at 1.
		Assert.Equal(35, DD_UserData.GetUserData().jewel_free);
		Assert.Equal(31L, (long)ServerRecord(inviter)["usr"]["jewel_free"]);
		Assert.Equal(1L, (long)ServerRecord(inviter)["invite_jewel"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void InviteCodeCanBeEnteredOnlyOnce()
	{
		ToOtherMenu();
		string inviter = DD_UserData.GetUserData().user_id;
		FriendOnANewDevice("おしり次郎");
		EnterInviteCode(inviter);
		TestEnv.Steps("call:IntroduceMenuController.OnClickOKButton", "frames:5");
		// A second entry by the same friend is refused and the inviter stays at 31, so the reward
		// is granted once.
		EnterInviteCode(inviter);
		Assert.Contains("gText(Clone): ユーザーＩＤを入力済みです", Host.Dump());
		Assert.Equal(31L, (long)ServerRecord(inviter)["usr"]["jewel_free"]);
	}

	// 無いユーザーのコードも自分のコードも「正しくありません」
	[Fact]
	public void WrongInviteCodesAreRefused()
	{
		ToOtherMenu();
		string own = DD_UserData.GetUserData().user_id;
		TestEnv.Steps("call:OtherMenuController.OnClickIntroduceButton", "frames:30");
		// An unknown id and the player's own id go through the same loop; after each refusal the
		// dialog is closed and the input menu left, so the next code starts fresh.
		foreach (string code in new[] { "999999999", own }) {
			EnterInviteCode(code);
			Assert.Contains("gText(Clone): 入力されたユーザーＩＤは", Host.Dump());
			Assert.DoesNotContain("OKMenu", Host.Dump());
			TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:5", "call:IntroduceMenuController.OnClickInputBackButton", "frames:5");
		}
		// Nothing was granted: still 30 jewels, and the server record has no invited_by.
		Assert.Equal(30, DD_UserData.GetUserData().jewel_free);
		Assert.Null(ServerRecord(own)["invited_by"]);
	}

	static void EnterSerialCode(string code)
	{
		TestEnv.Steps("text:Canvas/SerialMenu/InputMenu/InputText=" + code, "call:SerialMenuController.TextChange", "call:SerialMenuController.EndEdit",
			"call:SerialMenuController.OnClickEnterButton", "frames:30");
	}

	// デン、宝石、プレゼントボックスへの特典。デンはホームの残高に出る
	[Fact]
	public void SerialCodesGiveDenJewelsOrAPresent()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSerialButton", "frames:30");
		EnterSerialCode("OSIRIDEN");
		string screen = Host.Dump();
		Assert.Contains("SerialMenu/OKMenu/DenIcon/Text: デン", screen);
		Assert.Contains("SerialMenu/OKMenu/RewardText: 10000", screen);
		TestEnv.Steps("call:SerialMenuController.OnClickOKButton", "frames:5");
		// This code is typed in lower case and is still expected to grant 20 jewels.
		EnterSerialCode("osirijewel");
		screen = Host.Dump();
		Assert.Contains("SerialMenu/OKMenu/JewelIcon/Text: オシリダス", screen);
		Assert.Contains("SerialMenu/OKMenu/RewardText: 20", screen);
		TestEnv.Steps("call:SerialMenuController.OnClickOKButton", "frames:5");
		EnterSerialCode("OSIRIPRESENT");
		Assert.Contains("プレゼントボックスをご確認ください。", Host.Dump());
		var box = (DD_UserPresentBox)DBManager.Instance.GetDD(DBManager.DDDef.UserPresentBox);
		// The present is found by scanning every entry in the present box for that description
		// with type_num 10.
		Assert.Contains(Enumerable.Range(0, box.GetPresentCount()), i => box.GetPresent(i).desc == "シリアルコードの特典 オシリダス" && box.GetPresent(i).type_num == 10);

		TestEnv.Steps("call:SerialMenuController.OnClickOKButton", "frames:5", "call:SerialMenuController.OnClickBackButton", "frames:30",
			"call:OtherMenuController.OnClickBackButton", "frames:60");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		screen = Host.Dump();
		// Home balances add up as 3500 + 10000 = 13500 den and 30 + 20 = 50 jewels; the present is
		// not in them.
		Assert.Contains("UserStausWindow/DenText: 13500", screen);
		Assert.Contains("UserStausWindow/JewelText: 50", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SerialCodeIsRefusedTheSecondTime()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSerialButton", "frames:30");
		EnterSerialCode("OSIRIDEN");
		TestEnv.Steps("call:SerialMenuController.OnClickOKButton", "frames:5");
		EnterSerialCode("OSIRIDEN");
		Assert.Contains("gText(Clone): このシリアルコードは入力済みです", Host.Dump());
		// 13500 is the balance after one 10000 grant, so the second entry added nothing.
		Assert.Equal(13500, DD_UserData.GetUserData().money);
	}

	[Fact]
	public void ExpiredSerialCodeIsRefused()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSerialButton", "frames:30");
		EnterSerialCode("OSIRI2015");
		Assert.Contains("gText(Clone): 有効期限が切れています。", Host.Dump());
		// Still the starting 3500 den.
		Assert.Equal(3500, DD_UserData.GetUserData().money);
	}

	[Fact]
	public void UnknownSerialCodeIsRefused()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickSerialButton", "frames:30");
		EnterSerialCode("OSIRI0000");
		Assert.Contains("gText(Clone): 正しくありません。", Host.Dump());
		// No OK panel means no reward screen was shown.
		Assert.DoesNotContain("OKMenu", Host.Dump());
	}

	[Fact]
	public void CreditsListTheStaff()
	{
		ToOtherMenu();
		TestEnv.Steps("call:OtherMenuController.OnClickStaffRollButton", "frames:30");
		string screen = Host.Dump();
		Assert.Contains("CreditMenu/Content/TextBase(Clone): ●プロデューサー・企画・監督", screen);
		Assert.Contains("CreditMenu/Content/TextBase(Clone): 森田実", screen);
		TestEnv.Steps("call:CreditMenuController.OnClickBackButton", "frames:30");
		Assert.Equal("OSR_OtherMenu", EngineHost.LoadedScene);
	}

	[Fact]
	public void BackToTheTitleAndStartAgainAsTheSamePlayer()
	{
		ToOtherMenu();
		string uid = DD_UserData.GetUserData().user_id;
		// The title is reached from the other menu without restarting the host, and the same
		// player logs in again after skipping the intro.
		TestEnv.Steps("call:OtherMenuController.OnClickTitleBackButton", "frames:60");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Equal(uid, DD_UserData.GetUserData().user_id);
		Assert.Empty(EngineHost.Errors);
	}
}
