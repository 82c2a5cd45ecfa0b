/*
 * Drives the friend-related screens end to end against the local game server: FaceHipBook pages, a
 * friend joining at the club, the friend menu and card trade, the ranking boards and the SNS post
 * window. Each test logs in with LoginTests.FirstLogin and rewrites the player's server record
 * through ChangePlayer or TestEnv.EditPlayer. It then presses buttons by calling controller
 * methods through TestEnv.Steps and checks the dumped screen text, the loaded scene and the
 * server-side player JSON. TestEnv.StepsOffline runs steps while the server is unreachable, to
 * show that a failed request returns to the title and is retried after logging in again. Each test
 * ends by asserting that the engine recorded no errors.
 */
using System;
using System.Text.Json.Nodes;
using Net;
using UnityEngine;
using Xunit;

// 友だち (フレンドの加入、フレンドメニュー、交換)、FaceHipBook、ランキング、SNS の投稿
public class FriendTests
{
	// ログインしたプレイヤーの記録をサーバーで書き換えてから、もう一度ログインしてホームへ
	static void ChangePlayer(Action<JsonObject> change)
	{
		TestEnv.EditPlayer(change);
		// Logging in again is what makes the client read the edited record; without it the screens
		// would show the state from the earlier login.
		LoginTests.LoginAgain();
	}

	// おしり前ビリジアン (FriendID 0、キャラ 2) がフレンドで、そのコモンのカード (002) を cards 枚持つ
	static void ViridianFriend(JsonObject user, int cards)
	{
		// Both tables are keyed by the zero-padded character number, so "002" addresses the friend
		// with FriendID 0.
		user["hipfriend"]["002"] = 1;
		user["card"]["002"] = cards;
	}

	[Fact]
	public void FaceHipBookShowsMyPageMyStatsTheFriendListAndAFriendsPage()
	{
		LoginTests.FirstLogin("おしり太郎");
		ChangePlayer(u => {
			ViridianFriend(u, 0);
			u["hipfriend"]["003"] = 1;
			// ビリジアンとの交換 2 回 (交換所の行 1)
			u["trade"]["tn001"] = 2;
		});
		// 起動したばかりのアプリには交換回数が無い (DBManager はプロセスに 1 つなので、前のテストの分を消す)
		DBManager.Instance.SetDD(DBManager.DDDef.UserTrade, null);
		TestEnv.Steps("call:HomeMenuController.OnClickFaceHipBookButton", "frames:60");
		Assert.Equal("OSR_FaceHipBook", EngineHost.LoadedScene);

		// 交換回数を取りに行けず、リトライしないとタイトルへ。ログインし直すともう一度取りに行く
		Assert.Contains("gDialogList/gTitle: 通信エラー", TestEnv.StepsOffline("call:FaceHipBookController.OnClickMyInfoButton", "frames:60"));
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
		// Skipping the intro, pressing start and waiting 600 frames logs in again and reaches
		// home, and FaceHipBook is then opened once more.
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:600",
			"call:HomeMenuController.OnClickFaceHipBookButton", "frames:60");
		TestEnv.Steps("call:FaceHipBookController.OnClickMyInfoButton", "frames:60");
		string screen = Host.Dump();
		Assert.Contains("Canvas/FHBMyInfoMenu/PlayerName: おしり太郎", screen);
		// A total of one day reflects the single first login.
		Assert.Contains("Canvas/FHBMyInfoMenu/TotalLogin: 1日", screen);
		// いちばんの友だちがいる (名前はシーンのデータで空)
		Assert.DoesNotContain("BestFriendName: なし", screen);
		// The trade counts cleared earlier are present again, so opening my page after the relogin
		// fetched them.
		Assert.NotNull(DBManager.Instance.GetDD(DBManager.DDDef.UserTrade));

		TestEnv.Steps("call:FHBMyInfoMenuController.OnClickHomeButton", "frames:60", "call:FaceHipBookController.OnClickSignUpButton", "frames:60");
		Assert.Equal("OSR_FHBSignUpListMenu", EngineHost.LoadedScene);
		var items = UnityEngine.Object.FindObjectsOfType<FHBFriendContainer>();
		// Two friends were added, so the sign-up list shows containers with IDs 0 and 1.
		Assert.Equal(new[] { 0, 1 }, Array.ConvertAll(items, i => i.ID));

		// The suffix after the method name picks the clicked item, here the clone at index 1,
		// which selIndex then reports.
		TestEnv.Steps("call:FHBSignUpListMenuController.OnClickFriendItem:Canvas/FHBSignUpListMenu/Scroll/Content/Item(Clone)[1]", "frames:60");
		Assert.Equal("OSR_FHBFriendPageMenu", EngineHost.LoadedScene);
		Assert.Equal(1, FHBFriendPageMenuController.selIndex);
		TestEnv.Steps("call:FHBFriendPageMenuController.OnClickCloseButton", "frames:60");
		// Closing the friend page goes straight back to home rather than to the list.
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void NewFriendJoinsAtTheClubWhenThePlayerHoldsFiveOfItsCards()
	{
		LoginTests.FirstLogin("おしり太郎");
		ChangePlayer(u => {
			// The two card counts add up to five, the number named in the test.
			u["card"]["002"] = 3;
			u["card"]["050"] = 2;
		});
		TestEnv.Steps("call:HomeMenuController.OnClickClubButton", "frames:60");
		Assert.Equal("OSR_FriendEvent", EngineHost.LoadedScene);
		Assert.Equal(0, FriendEventMenuController.FriendID);
		// Waits until the event intro shows the friend's name.
		TestEnv.Steps("frames:120");
		Assert.Contains("Canvas/FriendEvent/Name: おしり前ビリジアン", Host.Dump());
		// The Next presses walk the event dialogue up to the message that the friend has joined.
		TestEnv.Steps("call:FriendEventMenuController.OnClickNextButton", "call:FriendEventMenuController.OnClickNextButton", "frames:10",
			"call:FriendEventMenuController.OnClickNextButton");
		Assert.Contains("Canvas/FriendEvent/Message: おしり前ビリジアンがおしり前フレンドになった！", Host.Dump());
		// サーバーにつながらず、リトライしないとタイトルへ。フレンドにはならず、次にクラブへ来た時にもう一度
		Assert.Contains("gDialogList/gTitle: 通信エラー", TestEnv.StepsOffline("call:FriendEventMenuController.OnClickNextButton", "frames:10"));
		Assert.Equal("OSR_MenuTitle", EngineHost.LoadedScene);
		// The flag for FriendID 0 stays false because the server never confirmed the join.
		Assert.False(UserData.Instance.friendGood[0]);
		// Logging in again and returning to the club replays the same join event up to the same
		// message.
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:600",
			"call:HomeMenuController.OnClickClubButton", "frames:180", "call:FriendEventMenuController.OnClickNextButton", "call:FriendEventMenuController.OnClickNextButton",
			"frames:10", "call:FriendEventMenuController.OnClickNextButton");
		Assert.Equal("OSR_FriendEvent", EngineHost.LoadedScene);
		// The last Next press sends the join to the server and returns to the club menu.
		TestEnv.Steps("call:FriendEventMenuController.OnClickNextButton", "frames:120");

		Assert.Equal("OSR_ClubMenu", EngineHost.LoadedScene);
		// The join now shows in three places: the cached hip-friend table, the in-memory flag and
		// the server record.
		Assert.True(((DD_UserHipFriend)DBManager.Instance.GetDD(DBManager.DDDef.UserHipFriend)).IsFriend(2));
		Assert.True(UserData.Instance.friendGood[0]);
		Assert.Equal(1, (int)TestEnv.Player()["hipfriend"]["002"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void FriendMenuShowsTheTradeBadgeAndTheTradeGivesCardsForAHigherLevelCap()
	{
		LoginTests.FirstLogin("おしり太郎");
		ChangePlayer(u => {
			// Twelve cards of this friend, enough for the ten that the first trade row needs.
			ViridianFriend(u, 12);
			u["hipfriend"]["003"] = 1;
		});
		TestEnv.Steps("call:HomeMenuController.OnClickClubButton", "frames:60", "call:ClubMenuController.OnClickFriendButton", "frames:300");
		Assert.Equal("OSR_FriendMenu", EngineHost.LoadedScene);
		string screen = Host.Dump();
		Assert.Contains("Canvas/FriendMenu/Name: おしり前ビリジアン", screen);
		Assert.Contains("Canvas/FriendMenu/Text: おまえ、カードおしりダス、オレに、くれる。", screen);
		// The OK label is the trade badge, shown here because the friend's cards are enough for a
		// trade.
		Assert.Contains("Canvas/FriendMenu/Ok/Text: OK", screen);
		// 右へのドラッグで次のフレンド (カードが無いので交換のしるしは出ない)、左で戻る (立ち絵のアニメーションの終わりのイベントが AnimationEnd)
		TestEnv.Steps("drag:Canvas/FriendMenu=300,0", "frames:300");
		screen = Host.Dump();
		Assert.Contains("Canvas/FriendMenu/Name: おしり前オーシャンブルー", screen);
		Assert.DoesNotContain("Ok/Text: OK", screen);
		TestEnv.Steps("drag:Canvas/FriendMenu=-300,0", "frames:300");
		Assert.Contains("Canvas/FriendMenu/Name: おしり前ビリジアン", Host.Dump());

		TestEnv.Steps("call:FriendMenuController.OnClickPresentButton", "frames:60");
		Assert.Equal("OSR_TradeMenu", EngineHost.LoadedScene);
		// The row shows held over required: 12 of 10.
		Assert.Contains("Canvas/TradeMenu/TradeList/Card0/Num: 12/10", Host.Dump());
		// Argument 0 selects the first trade row, and one frame is enough for the confirmation
		// dialog to appear.
		TestEnv.Steps("call:TradeMenuController.OnClickTradeButton:0", "frames:1");
		screen = Host.Dump();
		Assert.Contains("Canvas/TradeMenu/TradeDialog/PresentName: ビリジアン", screen);
		Assert.Contains("Canvas/TradeMenu/TradeDialog/PresentNum: ×10", screen);
		Assert.Contains("Canvas/TradeMenu/TradeDialog/TradeName: ショット攻撃力のレベル上限1アップ", screen);

		// Confirming spends ten cards, so the row drops from 12 to 2 and the shot attack level cap
		// rises from 10 to 11.
		TestEnv.Steps("call:UIDialogTradeController.OnPressedButtonYes", "frames:10");
		screen = Host.Dump();
		Assert.DoesNotContain("TradeDialog", screen);
		Assert.Contains("Canvas/TradeMenu/TradeList/Card0/Num: 2/10", screen);
		Assert.Contains("gDialogList/gTitle: プレゼントしました。", screen);
		Assert.Contains(": ショット攻撃力のレベル上限:\n", screen);
		Assert.Contains(": 10 → 11\n", screen);
		JsonObject user = TestEnv.Player();
		Assert.Equal(2, (int)user["card"]["002"]);
		Assert.Equal(11, (int)user["usr"]["lv_shot_max"]);
		// The server's trade counter for this row is 1 after the trade.
		Assert.Equal(1, (int)user["trade"]["tn001"]);

		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "call:TradeMenuController.OnClickBackButton", "frames:300");
		Assert.Equal("OSR_FriendMenu", EngineHost.LoadedScene);
		// With only two cards left, the friend menu no longer shows the trade badge.
		Assert.DoesNotContain("Ok/Text: OK", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TradeWithTooFewCardsIsRefusedBeforeAskingTheServer()
	{
		LoginTests.FirstLogin("おしり太郎");
		ChangePlayer(u => ViridianFriend(u, 12));
		TestEnv.Steps("call:HomeMenuController.OnClickClubButton", "frames:60", "call:ClubMenuController.OnClickFriendButton", "frames:300",
			"call:FriendMenuController.OnClickPresentButton", "frames:60");
		Assert.Equal("OSR_TradeMenu", EngineHost.LoadedScene);
		// The second row needs 8 cards, and the player holds none.
		Assert.Contains("Canvas/TradeMenu/TradeList/Card1/Num: 0/8", Host.Dump());
		// The refusal appears without opening the confirmation dialog.
		TestEnv.Steps("call:TradeMenuController.OnClickTradeButton:1", "frames:10");
		string screen = Host.Dump();
		Assert.Contains("カードおしりダスが足りません。", screen);
		Assert.DoesNotContain("TradeDialog", screen);
		JsonObject user = TestEnv.Player();
		// An empty trade object and an unchanged cap of 10 show that no trade request reached the
		// server.
		Assert.Equal(0, (int)user["trade"].AsObject().Count);
		Assert.Equal(10, (int)user["usr"]["lv_shot_max"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RankingShowsWorldEventAndFriendBoardsWithThePlayerInThem()
	{
		LoginTests.FirstLogin("おしり太郎");
		// もう 1 人のプレイヤーと、イベント「バカボンのパパ襲来！」の期間に遊んだ記録
		JsonObject other = TestEnv.Player().DeepClone().AsObject();
		other["uid"] = "200001";
		other["usr"]["name"] = "おしり花子";
		other["usr"]["play_cnt"] = 3;
		other["usr"]["hscore_money"] = 5000;
		other["board"] = new JsonObject { ["1"] = 800 };
		Host.Server.Users.Save(other);
		// Logs the local social account in, so the friend tab has a user to list.
		FacebookAndroid.loginWithReadPermissions(new[] { "public_profile" });
		ChangePlayer(u => {
			u["usr"]["play_cnt"] = 1;
			u["usr"]["hscore_money"] = 1200;
			u["board"] = new JsonObject { ["1"] = 1200 };
		});
		// イベントの期間 (時刻はサーバーの答えで合わせる)
		Host.Server.Clock = () => new DateTime(2016, 3, 5, 12, 0, 0);

		TestEnv.Steps("call:HomeMenuController.OnClickRankingButton", "frames:60");
		Assert.Equal("OSR_RankingMenu", EngineHost.LoadedScene);
		string screen = Host.Dump();
		Assert.Contains("Canvas/RankingMenu/Serif: 約1時間ごとに更新！", screen);
		// The world board orders by hscore_money: 5000 ranks first and 1200 second.
		Assert.Contains("Canvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Name: おしり花子\nCanvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Rank: 1\nCanvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Den: 5000デン\n", screen);
		Assert.Contains("Canvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Name: おしり太郎\nCanvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Rank: 2\nCanvas/RankingMenu/World/WorldScroll/Content/Item(Clone)/Den: 1200デン\n", screen);
		Assert.Equal(2, DD_UserData.GetUserData().world_rank_max);

		TestEnv.Steps("call:RankingMenuController.OnClickEventTab", "frames:1");
		screen = Host.Dump();
		// On the event board the order flips, because the player's board score of 1200 beats the
		// other player's 800.
		Assert.Contains("Canvas/RankingMenu/Event/EventScroll/Content/Item(Clone)/Name: おしり太郎\nCanvas/RankingMenu/Event/EventScroll/Content/Item(Clone)/Rank: 1\nCanvas/RankingMenu/Event/EventScroll/Content/Item(Clone)/Den: 1200デン\n", screen);
		Assert.Contains("Canvas/RankingMenu/Event/EventScroll/Content/Item(Clone)/Name: おしり花子", screen);
		// Switching tabs removes the world list from the dump.
		Assert.DoesNotContain("World/WorldScroll", screen);

		// 友だちのランキングは Facebook の自分だけ (スタンドインに友だちはいない)
		TestEnv.Steps("call:RankingMenuController.OnClickFriendTab", "frames:1");
		screen = Host.Dump();
		Assert.Contains("Canvas/RankingMenu/Serif: リアルタイムで更新！", screen);
		// The friend board holds only the local social account, listed under its display name with
		// the player's score.
		Assert.Contains("Canvas/RankingMenu/Friend/FriendScroll/Content/Item(Clone)/Name: " + UserData.Instance.FacebookName + "\nCanvas/RankingMenu/Friend/FriendScroll/Content/Item(Clone)/Rank: 1\nCanvas/RankingMenu/Friend/FriendScroll/Content/Item(Clone)/Den: 1200デン\n", screen);
		Assert.Equal(FacebookAndroid.LocalUserName, UserData.Instance.FacebookName);

		// My-rank moves the world list to the player's own row.
		TestEnv.Steps("call:RankingMenuController.OnClickWorldTab", "call:RankingMenuController.OnClickMyRankButton", "frames:10");
		Assert.Contains("WorldScroll/Content/Item(Clone)/Name: おしり太郎", Host.Dump());
		TestEnv.Steps("call:RankingMenuController.OnClickBackButton", "frames:60");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MyRankWithoutAScoreShowsThatItIsNotCountedYet()
	{
		LoginTests.FirstLogin("おしり太郎");
		// A new player has no score, so my-rank shows a not-yet-counted dialog that OK dismisses.
		TestEnv.Steps("call:HomeMenuController.OnClickRankingButton", "frames:60", "call:RankingMenuController.OnClickMyRankButton", "frames:10");
		Assert.Contains("スコアが未集計です。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10");
		Assert.DoesNotContain("スコアが未集計です。", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	// Facebook への投稿はカード詳細のテスト (PackTests) が通る。ここでは書き直した文が投稿に届くこと (Twitter の窓)
	[Fact]
	public void SnsWindowPostsTheEditedTextToTheTweetUrl()
	{
		LoginTests.FirstLogin("おしり太郎");
		SnsContributionWindowController.Open(SnsContributionWindowController.TYPE.TWITTER, "おしり前マン", true, null);
		Host.Step("frames:30");
		Assert.Contains("SnsContributionWindow(Clone)/TitleText: Twitterに投稿", Host.Dump());
		Assert.Contains("SnsContributionWindow(Clone)/ContributionField/Text: おしり前マン", Host.Dump());
		// The text step replaces the input field's content before the post button is pressed.
		TestEnv.Steps("text:SnsContributionWindow(Clone)/ContributionField=ハイスコア！ #osirius", "call:SnsContributionWindowController.OnClickContributionButton", "frames:30");
		// The edited text reaches the tweet URL percent-encoded as UTF-8, with the space as '+'
		// and '#' as %23.
		Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=%E3%83%8F%E3%82%A4%E3%82%B9%E3%82%B3%E3%82%A2%EF%BC%81+%23osirius", Host.Dump());
		// Posting closes the window.
		Assert.Null(UnityEngine.Object.FindObjectOfType<SnsContributionWindowController>());
		Assert.Empty(EngineHost.Errors);
	}
}
