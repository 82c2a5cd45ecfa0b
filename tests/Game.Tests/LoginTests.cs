/*
 * Drives the title screen through scripted steps and checks the loaded scene, the screen dump and
 * which local records and server files exist, covering first login, re-login, name refusal,
 * refused requests, account takeover and cache clearing. The static helpers build on one another:
 * FirstLogin starts a fresh TestEnv and chains StartAndConsent and EnterName. Restart calls
 * Host.Start instead of TestEnv.Start, so the files an earlier login wrote stay for LoginAgain and
 * the later facts. Each frames step gives the scene time to react before the next call or
 * assertion.
 */
using System;
using System.IO;
using Net;
using UnityEngine;
using Xunit;

// タイトルからのログイン (サーバーのスタンドインと本物の通信)
public class LoginTests
{
	// タイトル → スタート → 規約に同意 → 名前の入力まで
	static void StartAndConsent()
	{
		// The intro is skipped before start is pressed, and the 200 frames give the policy window
		// time to appear so its text can be checked before agreeing.
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:200");
		Assert.Contains("UserPolicyWindow(Clone)/_policyText: 利用規約", Host.Dump());
		TestEnv.Steps("call:UserPolicyWindowController.OnClickYes", "frames:60");
	}

	static void EnterName(string name)
	{
		// The text step fills the field before OnClickEndInput submits it; the 900 frames cover
		// the round trip, after which callers check whether the scene is home or still the title.
		TestEnv.Steps("text:NameInputWindow(Clone)/_inputField=" + name, "call:NameInputWindowController.OnClickEndInput", "frames:900");
	}

	/// <summary>
	/// Expects a fresh first login to end on home; OtherMenuTests also uses this as its starting
	/// point.
	/// </summary>
	public static void FirstLogin(string name)
	{
		TestEnv.Start("OSR_MenuTitle");
		StartAndConsent();
		EnterName(name);
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
	}

	// 同じ端末でアプリを立ち上げ直す (データフォルダとサーバーはそのまま)
	// 立ち上げ直してログインし、ホームへ
	public static void LoginAgain()
	{
		Restart();
		// With saved data there is no policy or name step, and 600 frames let the login reach
		// home.
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
	}

	/// <summary>
	/// Only restarts the host and skips the intro, leaving the title ready for the start button or
	/// another title action.
	/// </summary>
	public static void Restart()
	{
		Host.Start("OSR_MenuTitle");
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10");
	}

	[Fact]
	public void FirstStartCreatesThePlayerAndReachesHomeWithItsBalances()
	{
		FirstLogin("おしり太郎");
		string screen = Host.Dump();
		// A new player starts with 3500 den, 30 jewels and 5 stamina, and exactly one server
		// record file is written.
		Assert.Contains("UserStausWindow/DenText: 3500", screen);
		Assert.Contains("UserStausWindow/JewelText: 30", screen);
		Assert.Contains("UserStausWindow/StaminaText: 5", screen);
		Assert.Equal("おしり太郎", DD_UserData.GetUserData().name);
		Assert.True(Cryptosystem.ExistData("uinf"));
		Assert.Single(Directory.GetFiles(Path.Combine(TestEnv.DataPath, "server"), "*.json"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FirstStartWhileAnEventRunsGoesToTheOpeningStory()
	{
		TestEnv.Start("OSR_MenuTitle");
		// サーバーの時計をイベント「バカボンのパパ襲来！」の期間にする
		Host.Server.Clock = () => new DateTime(2016, 3, 5, 12, 0, 0);
		StartAndConsent();
		TestEnv.Steps("text:NameInputWindow(Clone)/_inputField=おしり太郎", "call:NameInputWindowController.OnClickEndInput");
		// Polls one frame at a time, up to 900, so waiting stops as soon as the opening story
		// loads instead of running a fixed count past it.
		for (int i = 0; i < 900 && EngineHost.LoadedScene != "OSR_OpeningStory"; i++) Host.Step("frames:1");
		Assert.Equal("OSR_OpeningStory", EngineHost.LoadedScene);
		// ムービーを見た印を残し、ホームへ
		Host.Step("frames:60");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.True(Cryptosystem.ExistData("p_e_sbakabon"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LaterStartLogsTheSamePlayerInAndShowsTheLoginBonusNextDay()
	{
		FirstLogin("おしり太郎");
		string uid = DD_UserData.GetUserData().user_id;
		// Moving the server clock a day ahead makes the restart count as a new day, which the
		// login bonus check below needs.
		Host.Server.Clock = () => DateTime.Now.AddDays(1);
		Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Equal(uid, DD_UserData.GetUserData().user_id);
		// Still one server file: the second login reuses the record instead of creating another
		// player.
		Assert.Single(Directory.GetFiles(Path.Combine(TestEnv.DataPath, "server"), "*.json"));
		// The tutorial window is closed first; only then is the bonus dialog title expected in the
		// dump.
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:60");
		Assert.Contains("gDialogList/gTitle: ログインボーナス", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void NgNameIsRefusedByTheServerAndTheNameIsAskedAgain()
	{
		TestEnv.Start("OSR_MenuTitle");
		StartAndConsent();
		EnterName("NGさん");
		// A refused name keeps the title scene and writes no uinf; after OK the name window takes
		// a second, permitted name.
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.Contains("使用できない名前が入力されたため", Host.Dump());
		Assert.False(Cryptosystem.ExistData("uinf"));
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:60");
		EnterName("おしり次郎");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Equal("おしり次郎", DD_UserData.GetUserData().name);
	}

	[Fact]
	public void RefusedRequestShowsItsDialogAndReturnsToTheTitle()
	{
		// はじめてのログインも、断られれば通信中の表示を消してタイトルへ (通信エラーで「いいえ」でも)
		TestEnv.Start("OSR_MenuTitle");
		StartAndConsent();
		// Maintenance is switched on only after consent, so the refusal comes from the name
		// submission.
		Host.Server.Master.Rules["maintenance"] = true;
		EnterName("おしり太郎");
		Assert.Contains("gDialogList/gTitle: サーバーメンテナンス中", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.False(SystemManager.Instance.gSystemConnecting.gameObject.activeSelf);
		Host.Server.Master.Rules["maintenance"] = false;
		StartAndConsent();
		// Stopping the server around EnterName makes the request fail as a connection error; it is
		// started again before No is answered.
		Host.Server.Stop();
		EnterName("おしり太郎");
		Host.Server.Start();
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonNo", "frames:120");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.False(SystemManager.Instance.gSystemConnecting.gameObject.activeSelf);

		// The same maintenance refusal is checked for a returning player, whose start press shows
		// the dialog and whose OK leaves the title with no dialog.
		FirstLogin("おしり太郎");
		Host.Server.Master.Rules["maintenance"] = true;
		Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:120");
		Assert.Contains("gDialogList/gTitle: サーバーメンテナンス中", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.DoesNotContain("サーバーメンテナンス中", Host.Dump());
	}

	[Fact]
	public void FacebookTakeoverBringsThePlayerToANewDeviceAndLogoutEndsTheSession()
	{
		FirstLogin("おしり太郎");
		string uid = DD_UserData.GetUserData().user_id;
		// Facebook につないでからログインすると、その ID がこのユーザーに結ばれる
		FacebookAndroid.loginWithReadPermissions(new[] { "public_profile" });
		Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);

		// 新しい端末: 端末のデータは空
		foreach (string f in Directory.GetFiles(TestEnv.DataPath, "*", SearchOption.AllDirectories))
			if (!f.Contains(Path.DirectorySeparatorChar + "server" + Path.DirectorySeparatorChar)) File.Delete(f);
		// With every device file deleted but the server folder kept, and the Facebook session
		// ended, the restarted title acts as a new device.
		FacebookAndroid.logout();
		Restart();
		// Yes on the confirm dialog starts the takeover; uinf exists again and the user_id must
		// later match the first device's.
		TestEnv.Steps("call:MenuTitleController.OnClickFacebookLoginButton", "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:300");
		Assert.Contains("データの引き継ぎを行いました。", Host.Dump());
		Assert.True(Cryptosystem.ExistData("uinf"));
		// 端末には規約に同意した記録が無いので、もう一度同意する
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:200");
		TestEnv.Steps("call:UserPolicyWindowController.OnClickYes", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Equal(uid, DD_UserData.GetUserData().user_id);

		Restart();
		// After another restart, the logout button is expected to leave no valid session.
		TestEnv.Steps("call:MenuTitleController.OnClickFacebookLogoutButton", "frames:10");
		Assert.Contains("Facebookからログアウトしました。", Host.Dump());
		Assert.False(FacebookAndroid.isSessionValid());
	}

	[Fact]
	public void VersionButtonClearsTheCachedMasterData()
	{
		FirstLogin("おしり太郎");
		Restart();
		Assert.True(Cryptosystem.ExistData("s_v"));
		// Yes on the version dialog must remove s_v and s_000 while uinf survives, so the player's
		// identity is kept.
		TestEnv.Steps("call:MenuTitleController.OnClickVersionButton", "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.False(Cryptosystem.ExistData("s_v"));
		Assert.False(Cryptosystem.ExistData("s_000"));
		Assert.True(Cryptosystem.ExistData("uinf"));
	}
}
