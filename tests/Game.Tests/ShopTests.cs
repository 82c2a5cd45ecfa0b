/*
 * Covers the club menu and the shops behind it: stamina healing, the rewarded video, jewel
 * purchases through the age check, and mileage tickets. ToClub builds the common start: a new
 * player in the club with both tutorials closed and no leftover paid store orders.
 * ChangePlayerAndLogIn reloads the player after editing the server's usr record.
 * AppStore.TestPayNext marks the next order as paid; without it the store cancels. Expected
 * numbers start from the new player's 30 jewels and are checked both on screen and in the server
 * record read through TestEnv.Player.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Net;
using UnityEngine;
using Xunit;

// クラブとショップ: スタミナ回復、動画広告、ジュエルの購入 (年齢と月の上限)、マイレージチケット
public class ShopTests
{
	// はじめてのログインからホームのチュートリアルを閉じてクラブへ (クラブのチュートリアルも閉じる)
	static void ToClub()
	{
		// ストアに前のテストの払われた購入が残っていない (残っていればホームが新しいプレイヤーに送ってしまう)
		foreach (AppStore.Order order in AppStore.Owned()) AppStore.Consume(order.OrderId);
		LoginTests.FirstLogin("おしり太郎");
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:30", "call:HomeMenuController.OnClickClubButton", "frames:60");
		Assert.Equal("OSR_ClubMenu", EngineHost.LoadedScene);
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:10");
	}

	// サーバーにあるプレイヤーの記録を書き換えて、もう一度ログインしてクラブへ
	static void ChangePlayerAndLogIn(Action<JsonObject> change)
	{
		// Only the usr object is passed to the change, so callers edit fields such as stamina_now
		// or jewel_free by name.
		TestEnv.EditPlayer(user => change(user["usr"].AsObject()));
		LoginTests.LoginAgain();
		TestEnv.Steps("call:HomeMenuController.OnClickClubButton", "frames:60");
		Assert.Equal("OSR_ClubMenu", EngineHost.LoadedScene);
	}

	// 年齢の選択からジュエルの画面へ
	static void ToJewelMenu(string ageButton)
	{
		TestEnv.Steps("call:ClubMenuController.OnClickJewelButton", "frames:10");
		Assert.Equal("OSR_AgeConfirmationMenu", EngineHost.LoadedScene);
		TestEnv.Steps("call:AgeConfirmationMenuController." + ageButton, "frames:10");
		// Any button but the adult one brings up the minors' notice, which must be accepted with
		// Yes to reach the jewel menu.
		if (ageButton != "OnClickAdultButton") {
			Assert.Contains("gDialogList/gTitle: 未成年の方へ", Host.Dump());
			TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		}
		Assert.Equal("OSR_JewelMEnu", EngineHost.LoadedScene);
	}

	static string JewelItem(int i)
	{
		// Builds a step calling OnClickJewelItem on the i-th listed item; index 1 is the second
		// row.
		return "call:JewelMenuController.OnClickJewelItem:Content/Item(Clone)[" + i + "]";
	}

	//-----------------------------------------------------------------
	// クラブ
	//-----------------------------------------------------------------
	[Fact]
	public void ClubHealsStaminaForOneJewel()
	{
		ToClub();
		// Stamina 2 leaves room to heal.
		ChangePlayerAndLogIn(usr => usr["stamina_now"] = 2);
		Assert.Contains("UserStausWindow/StaminaText: 2", Host.Dump());
		TestEnv.Steps("call:ClubMenuController.OnClickStaminaButton", "frames:10");
		// One jewel is spent, 30 → 29, and stamina goes from 2 to 5.
		Assert.Contains("gText(Clone): 30個→29個", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 回復しました。", screen);
		Assert.Contains("gText(Clone): スタミナ：2→5", screen);
		Assert.Contains("UserStausWindow/StaminaText: 5", screen);
		Assert.Contains("UserStausWindow/JewelText: 29", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ClubRefusesToHealFullStamina()
	{
		ToClub();
		TestEnv.Steps("call:ClubMenuController.OnClickStaminaButton", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 回復できません", screen);
		Assert.Contains("gText(Clone): スタミナは最大です", screen);
		// The refusal leaves the client's jewels at the starting 30.
		Assert.Equal(30, DD_UserData.GetUserData().jewel);
	}

	[Fact]
	public void ClubRefusesToHealWithoutJewels()
	{
		ToClub();
		// ほかの端末でジュエルを使い切っていた: サーバーが断り、回復したとは出ない
		ChangePlayerAndLogIn(usr => usr["stamina_now"] = 2);
		// Jewels are zeroed after the client loaded 30, so the client sends the request and the
		// server refuses it.
		TestEnv.EditPlayer(user => user["usr"]["jewel_free"] = 0);
		TestEnv.Steps("call:ClubMenuController.OnClickStaminaButton", "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Contains("gDialogList/gTitle: 原因不明のエラー", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.DoesNotContain("回復しました。", Host.Dump());

		// This time the client loads 0 jewels and refuses by itself, leaving stamina at 2.
		ChangePlayerAndLogIn(usr => { usr["stamina_now"] = 2; usr["jewel_free"] = 0; });
		TestEnv.Steps("call:ClubMenuController.OnClickStaminaButton", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gText(Clone): ジュエルがありません", screen);
		Assert.Contains("UserStausWindow/StaminaText: 2", screen);
	}

	[Fact]
	public void ClubRewardedVideoSendsAdAndPutsTheRewardInThePresentBox()
	{
		ToClub();
		// Counts presents in the server record before the video, so the new entry can be told
		// apart.
		int presents = TestEnv.Player()["presents"].AsArray().Count;
		TestEnv.Steps("frames:60");
		// After 60 frames the TV's shine marker shows that a video is available.
		Assert.True(GameObject.Find("TV/Shine").activeSelf);
		TestEnv.Steps("call:ClubMenuController.OnTVButton", "frames:10");
		Assert.Contains("gText(Clone): 広告動画を表示しますか？", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Contains("gText(Clone): 報酬をもらいました。", Host.Dump());
		JsonArray box = TestEnv.Player()["presents"].AsArray();
		Assert.Equal(presents + 1, box.Count);
		// The newest present is the video reward, and the client's count matches the server's.
		Assert.Equal("動画広告を見た報酬", (string)box[box.Count - 1]["desc"]);
		Assert.Equal(presents + 1, ((DD_UserPresentBox)DBManager.Instance.GetDD(DBManager.DDDef.UserPresentBox)).GetPresentCount());
		Assert.Empty(EngineHost.Errors);

		// 報酬を送れずに「いいえ」: 報酬をもらったとは出ない
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:70", "call:ClubMenuController.OnTVButton", "frames:10");
		// Sending the reward offline fails, and the game returns to the title scene.
		TestEnv.StepsOffline("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.DoesNotContain("報酬をもらいました。", Host.Dump());
	}

	[Fact]
	public void ClubLeadsToTheShopsFriendsAndPacksAndBackHome()
	{
		ToClub();
		// 友だちとパックの画面はほかの表にある (無ければ空のシーン)
		foreach (string scene in new[] { "OSR_FriendMenu", "OSR_PackMenu" })
			EngineHost.Scenes.TryAdd(scene, () => SceneTable.Add(null, "TestScreen"));
		TestEnv.Steps("call:ClubMenuController.OnClickTicketButton", "frames:10");
		Assert.Equal("OSR_TicketMenu", EngineHost.LoadedScene);
		TestEnv.Steps("call:TicketMenuController.OnClickBackButton", "frames:10", "call:ClubMenuController.OnClickJewelButton", "frames:10");
		Assert.Equal("OSR_AgeConfirmationMenu", EngineHost.LoadedScene);
		TestEnv.Steps("call:AgeConfirmationMenuController.OnClickBackButton", "frames:10", "call:ClubMenuController.OnClickFriendButton", "frames:3");
		Assert.Equal("OSR_FriendMenu", EngineHost.LoadedScene);
		// Host.Start reloads the club between buttons so each transition starts from the same
		// scene.
		Host.Start("OSR_ClubMenu");
		TestEnv.Steps("call:ClubMenuController.OnClickCardButton", "frames:3");
		Assert.Equal("OSR_PackMenu", EngineHost.LoadedScene);
		Host.Start("OSR_ClubMenu");
		TestEnv.Steps("call:ClubMenuController.OnClickBackButton", "frames:10");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
	}

	//-----------------------------------------------------------------
	// ジュエル
	//-----------------------------------------------------------------
	[Fact]
	public void JewelPurchaseIsCancelledByTheStoreAndAddsNothing()
	{
		ToClub();
		ToJewelMenu("OnClickAdultButton");
		Assert.Contains("Item(Clone)/Name: オシリダス6個", Host.Dump());
		TestEnv.Steps(JewelItem(1), "frames:10");
		Assert.Contains("gDialogList/gTitle: ジュエル6個購入しますか？", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Contains("gText(Clone): 購入をキャンセルしました。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("UserStausWindow/JewelText: 30", screen);
		// Seven jewel items are listed; the cancelled purchase leaves jewels at 30 and the
		// server's monthly total at 0.
		Assert.Equal(7, screen.Split('\n').Count(l => l.Contains("Item(Clone)/Name:")));
		Assert.Equal(0L, GameServer.Api.Int(TestEnv.Player()["usr"]["monthbuy_jewel"]));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PaidPurchaseSendsPayAndAddsTheJewels()
	{
		ToClub();
		ToJewelMenu("OnClickJuniorButton");
		// Marks the next store order as paid.
		AppStore.TestPayNext = true;
		TestEnv.Steps(JewelItem(1), "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 購入完了しました。", screen);
		Assert.Contains("gText(Clone): 30→36", screen);
		Assert.Contains("UserStausWindow/JewelText: 36", screen);
		// Item 1 gives six jewels, 30 → 36, and adds 600 to the server's monthly total; the order
		// is consumed, so none stay owned.
		Assert.Equal(600L, GameServer.Api.Int(TestEnv.Player()["usr"]["monthbuy_jewel"]));
		Assert.Empty(AppStore.Owned());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10");
		// After the dialog closes, the client's monthly billing amount matches the server at 600.
		Assert.Equal(600, DD_UserData.GetUserData().storeMonthBillingAmount);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PaymentThatNeverReachedTheServerIsSentAgainFromHome()
	{
		ToClub();
		ToJewelMenu("OnClickAdultButton");
		// ストアは払ったが、サーバーはメンテナンス中で pay を受けない
		Host.Server.Master.Rules["maintenance"] = true;
		AppStore.TestPayNext = true;
		TestEnv.Steps(JewelItem(2), "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Contains("gDialogList/gTitle: サーバーメンテナンス中", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10");
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		// The paid order stays unconsumed in the store, and the server's free plus charged jewels
		// are still 30.
		Assert.Single(AppStore.Owned());
		Assert.Equal(30L, GameServer.Api.Int(TestEnv.Player()["usr"]["jewel_free"]) + GameServer.Api.Int(TestEnv.Player()["usr"]["jewel_charge"]));

		Host.Server.Master.Rules["maintenance"] = false;
		LoginTests.Restart();
		// With maintenance over, reaching home sends the owned order again: jewels 30 + 13 = 43,
		// the order is consumed, and the monthly total is 1200.
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Contains("UserStausWindow/JewelText: 43", Host.Dump());
		Assert.Empty(AppStore.Owned());
		Assert.Equal(1200L, GameServer.Api.Int(TestEnv.Player()["usr"]["monthbuy_jewel"]));
	}

	[Fact]
	public void ChildCannotBuyPastTheMonthlyLimit()
	{
		ToClub();
		ToJewelMenu("OnClickChildButton");
		// 子どもは月 5000 円まで: 7200 円のパックは買えない
		TestEnv.Steps(JewelItem(5), "frames:10");
		Assert.Contains("gText(Clone): 課金額の上限を上回るため、購入できません。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10");
		// 今月 4800 円買っていれば 600 円のパックも買えない
		ChangePlayerAndLogIn(usr => usr["monthbuy_jewel"] = 4800);
		ToJewelMenu("OnClickChildButton");
		TestEnv.Steps(JewelItem(1), "frames:10");
		Assert.Contains("gText(Clone): 課金額の上限を上回るため、購入できません。", Host.Dump());
	}

	[Fact]
	public void JewelsCannotBeBoughtPastTheCap()
	{
		ToClub();
		// 9990 plus item 2's 13 jewels would pass the 9999 cap.
		ChangePlayerAndLogIn(usr => usr["jewel_free"] = 9990);
		ToJewelMenu("OnClickAdultButton");
		TestEnv.Steps(JewelItem(2), "frames:10");
		Assert.Contains("gText(Clone): ジュエル所持数の上限を上回るため、購入できません。", Host.Dump());
	}

	//-----------------------------------------------------------------
	// マイレージチケット
	//-----------------------------------------------------------------
	[Fact]
	public void TicketIsBoughtWithJewelsAndExtendsTheMileage()
	{
		ToClub();
		TestEnv.Steps("call:ClubMenuController.OnClickTicketButton", "frames:10");
		// A new player has no mileage, shown as expired.
		Assert.Contains("TicketMenu/Limit: 期限切れ", Host.Dump());
		TestEnv.Steps("call:TicketMenuController.OnClickTicketItem:Content/Item(Clone)[1]", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: マイレージチケットを3日購入しますか？", screen);
		// The 3-day ticket costs 8 jewels, 30 → 22.
		Assert.Contains("gText(Clone): 30個→22個", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:10");
		screen = Host.Dump();
		Assert.Contains("gDialogList/gTitle: 購入完了しました。", screen);
		Assert.Contains("gText(Clone): 有効期限：期限切れ→3日", screen);
		Assert.Contains("TicketMenu/Limit: あと3日", screen);
		Assert.Contains("UserStausWindow/JewelText: 22", screen);
		// Four ticket rows are listed.
		Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("Item(Clone)/Name:")));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TicketDearerThanTheJewelsHeldCannotBePressed()
	{
		ToClub();
		TestEnv.Steps("call:ClubMenuController.OnClickTicketButton", "frames:10");
		// Reads each row's button under the list content in order; with 30 jewels only the fourth
		// row costs too much.
		UnityEngine.UI.Button[] rows = GameObject.Find("Scroll/Content").transform.Cast<Transform>().Select(t => t.GetComponent<UnityEngine.UI.Button>()).ToArray();
		Assert.Equal(new[] { true, true, true, false }, rows.Select(b => b.interactable).ToArray());
		// ほかの端末でジュエルを使い切っていた: サーバーが断り、購入完了とは出ない
		TestEnv.EditPlayer(user => user["usr"]["jewel_free"] = 0);
		TestEnv.Steps("call:TicketMenuController.OnClickTicketItem:Content/Item(Clone)[1]", "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:10");
		Assert.Contains("gDialogList/gTitle: 原因不明のエラー", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.DoesNotContain("購入完了しました。", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}
}
