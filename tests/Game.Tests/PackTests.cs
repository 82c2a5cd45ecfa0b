/*
 * Drives the game through its pack, power-up, present box, mission and card album screens by
 * sending calls, frame counts and drags through TestEnv.Steps. It then reads the outcome from the
 * text dump returned by Host.Dump and from the client's tables in Net.DBManager. Each test starts
 * from LoginTests.FirstLogin, so a new player with 3500 Den and 30 jewels is the baseline for
 * every expected number. A TestEnv.EditPlayer edit is followed either by a restart, so the client
 * loads it, or directly by a request, so the server refuses something the client still allows. The
 * private helpers hold the shared navigation steps and assume a logged-in player.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// カードパック、パワーアップ、プレゼントボックス、ミッション、カードホルダーとカード詳細 (ログインしてから)
public class PackTests
{
	/// <summary>
	/// Path prefix of the system dialog in the dump; every dialog title or text assertion appends
	/// gTitle or gContent/gText(Clone) to it.
	/// </summary>
	const string Dialog = "SystemManager/gSystemDialog/gDialogList/";
	/// <summary>
	/// The shot row of the power-up list, used both as the OnClickItem call argument and as a dump
	/// prefix for that row's price.
	/// </summary>
	const string PowerUpShot = "Canvas/PowerUp/Menu/Scroll/Content/Shot";
	/// <summary>
	/// First present row in the dump; appending [1] addresses the second row.
	/// </summary>
	const string PresentItem = "Canvas/PresentBoxMenu/Scroll/Content/Item(Clone)";

	// クラブの「カード」ボタン (ClubMenuController.OnClickCardButton) と同じ移り方
	static void OpenPackMenu()
	{
		// Loads the scene directly and waits 60 frames; the scene check stops the test here if the
		// load did not happen, rather than in a later assertion.
		SceneManager.NextScene("OSR_PackMenu");
		TestEnv.Steps("frames:60");
		Assert.Equal("OSR_PackMenu", EngineHost.LoadedScene);
	}

	// 購入を確かめてから演出を最後まで: シェイカーを飛ばし、カップを開け、カードを見終わって閉じる
	static void BuyPack(string button)
	{
		// Presses the buy button, confirms the purchase dialog, and waits 200 frames for the reply
		// and the start of the draw animation.
		TestEnv.Steps("call:PackMenuController." + button, "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:200");
		// Skips the shaker stage, then one tap opens the cup.
		TestEnv.Steps("call:GashaAnimController.OnClickSkip1", "frames:60", "call:GashaAnimController.OnTouchArea", "frames:300");
		// Each further tap moves through the cards; up to 40 taps of 60 frames each are tried,
		// stopping as soon as the animation object is gone, which leaves room for the 30 cards of
		// a ten-pack.
		for (int i = 0; i < 40 && Object.FindObjectOfType<GashaAnimController>() != null; i++) TestEnv.Steps("call:GashaAnimController.OnTouchArea", "frames:60");
		// Holds only if the taps were enough to close the animation.
		Assert.Null(Object.FindObjectOfType<GashaAnimController>());
	}

	// 引いたカードの名前 (結果のダイアログの 2 行目から)
	static string[] DrawnNames()
	{
		// Each dialog text line is one dump line; the first is the heading sentence, so Skip(1)
		// leaves one entry per drawn card, and the prefix is cut off to keep only the name.
		// Example: a single normal pack gives the heading plus three names, an array of length 3.
		return Host.Dump().Split('\n').Where(l => l.StartsWith(Dialog + "gContent/gText(Clone): ")).Skip(1)
			.Select(l => l.Substring((Dialog + "gContent/gText(Clone): ").Length)).ToArray();
	}

	/// <summary>
	/// Opens the present box from home, claims everything with the bulk button, closes the result
	/// and returns home; for a new player this raises jewels from 30 to 90.
	/// </summary>
	static void ClaimAllPresents()
	{
		TestEnv.Steps("call:HomeMenuController.OnClickPresentBoxButton", "frames:120", "call:PresentBoxMenuController.OnClickLumpSunButton", "frames:30");
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30", "call:PresentBoxMenuController.OnClickBackButton", "frames:120");
	}

	[Fact]
	public void NormalPackIsPaidInDenAndItsThreeCardsAreShownAndOwned()
	{
		LoginTests.FirstLogin("おしり太郎");
		OpenPackMenu();
		// Price shown before buying; the balance checked after the draw is 3500 - 1000 = 2500.
		Assert.Contains("Canvas/PackMenu/NormalOne/Den: 1000", Host.Dump());
		BuyPack("OnClickNormalOneButton");
		string screen = Host.Dump();
		Assert.Contains(Dialog + "gContent/gText(Clone): 以下のカードおしりダスを入手しました。", screen);
		Assert.Contains("Canvas/PackMenu/UserStausWindow/DenText: 2500", screen);
		string[] names = DrawnNames();
		Assert.Equal(3, names.Length);
		// 引いたカードを持っている
		Net.DD_UserCard cards = (Net.DD_UserCard)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserCard);
		Net.SD_BromideList list = (Net.SD_BromideList)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.BromideList);
		// The new player's owned counts summed over all 240 numbers must equal the three drawn
		// cards.
		Assert.Equal(3, Enumerable.Range(1, 240).Sum(n => cards.GetBromideNum(n)));
		// Each shown name must match an owned number; names are compared, so two draws of one card
		// both match the same number.
		foreach (string name in names) Assert.Contains(Enumerable.Range(1, 240), n => cards.GetBromideNum(n) > 0 && list.GetBromideData(n).name == name);
		// Closing the result dialog must remove its heading from the dump.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		Assert.DoesNotContain("入手しました", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RareTenPacksArePaidInJewelsAndDrawThirtyRareCards()
	{
		LoginTests.FirstLogin("おしり太郎");
		// The claimed presents raise jewels from 30 to 90, enough for the 45-jewel ten-pack, which
		// leaves 45.
		ClaimAllPresents();
		OpenPackMenu();
		Assert.Contains("Canvas/PackMenu/UserStausWindow/JewelText: 90", Host.Dump());
		BuyPack("OnClickRareTenButton");
		Assert.Contains("Canvas/PackMenu/UserStausWindow/JewelText: 45", Host.Dump());
		string[] names = DrawnNames();
		// Ten packs of three cards give 30 names.
		Assert.Equal(30, names.Length);
		// レアパックはレア以上だけ
		Net.DD_UserCard cards = (Net.DD_UserCard)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserCard);
		Net.SD_BromideList list = (Net.SD_BromideList)Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.BromideList);
		Assert.Equal(30, Enumerable.Range(1, 240).Sum(n => cards.GetBromideNum(n)));
		// Every owned number must have rarity 2 or higher; since the total owned equals the 30
		// draws, this covers every drawn card.
		Assert.All(Enumerable.Range(1, 240).Where(n => cards.GetBromideNum(n) > 0), n => Assert.True(list.GetBromideData(n).rare >= 2));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CardsOverTheCapAreSoldAfterTheResults()
	{
		LoginTests.FirstLogin("おしり太郎");
		// どのカードも持てる上限 (10 枚) まで持っている
		TestEnv.EditPlayer(user => {
			JsonObject card = user["card"].AsObject();
			// Keys use D3 formatting, so card 7 becomes 007; with every card at its cap, any draw
			// goes over it.
			for (int n = 1; n <= 240; n++) card[n.ToString("D3")] = 10;
		});
		OpenPackMenu();
		BuyPack("OnClickNormalOneButton");
		// The trade-in dialog appears only after the draw result is closed, so OK is pressed
		// first.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		string screen = Host.Dump();
		Assert.Contains(Dialog + "gContent/gText(Clone): カードおしりダス3枚を下取りして、", screen);
		// 下取りのデンは残高に入っている
		int gain = int.Parse(System.Text.RegularExpressions.Regex.Match(screen, @"gText\(Clone\): (\d+)デン入手しました。").Groups[1].Value);
		Assert.Contains("Canvas/PackMenu/UserStausWindow/DenText: " + (2500 + gain), screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PacksThatCostMoreThanTheBalanceCannotBeBought()
	{
		LoginTests.FirstLogin("おしり太郎");
		OpenPackMenu();
		// 3500 デン、30 ジュエル: 10 パック (9000 デン、45 ジュエル) は押せない
		var pack = Object.FindObjectOfType<PackMenuController>().transform;
		Assert.True(pack.Find("NormalOne").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(pack.Find("NormalTen").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.True(pack.Find("RareOne").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.False(pack.Find("RareTen").GetComponent<UnityEngine.UI.Button>().interactable);
		// ほかの端末でデンを使っていた: サーバーが断り、演出は始まらない
		TestEnv.EditPlayer(user => user["usr"]["money"] = 0);
		TestEnv.Steps("call:PackMenuController.OnClickNormalOneButton", "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:30");
		Assert.Contains(Dialog + "gTitle: 原因不明のエラー", Host.Dump());
		// Closing the error dialog must raise no engine errors during the next 120 frames.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DropRatesOfBothPacksAreShown()
	{
		LoginTests.FirstLogin("おしり太郎");
		OpenPackMenu();
		// The normal pack's dialog is checked by two rows, the commonest and the rarest tier.
		TestEnv.Steps("call:PackMenuController.OnClickNormalRateButton", "frames:10");
		string screen = Host.Dump();
		Assert.Contains(Dialog + "gTitle: ノーマルパックの封入率", screen);
		Assert.Contains("コモン 60%", screen);
		Assert.Contains("ウルトラレア 1%", screen);
		// The first dialog is closed before the rare pack's rates open, so the second dump holds
		// only the rare dialog.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:PackMenuController.OnClickRareRateButton", "frames:10");
		screen = Host.Dump();
		Assert.Contains(Dialog + "gTitle: レアパックの封入率", screen);
		Assert.Contains("レア 72%", screen);
		Assert.Contains("ウルトラレア 7%", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PowerUpSpendsDenAndRaisesTheLevel()
	{
		LoginTests.FirstLogin("おしり太郎");
		TestEnv.Steps("call:HomeMenuController.OnClickPowerUpButton", "frames:120");
		// A new player has 5 power-ups for the day.
		Assert.Contains("Canvas/PowerUp/Status/Times/Num: 5", Host.Dump());
		// The row path tells OnClickItem which item to raise; a confirmation must appear before
		// anything is spent.
		TestEnv.Steps("call:PowerUpController.OnClickItem:" + PowerUpShot, "frames:10");
		Assert.Contains(Dialog + "gTitle: パワーアップしますか？", Host.Dump());
		// 演出 (PowerUpAnimation) の終わりのイベントで結果が出る
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:240");
		string screen = Host.Dump();
		Assert.Contains(Dialog + "gTitle: パワーアップしました。", screen);
		// Worked numbers: shot 10 → 11, Den 3500 - 750 = 2750, daily count 5 → 4, and the next
		// shot power-up costs 1500.
		Assert.Contains(Dialog + "gContent/gText(Clone): 10 → 11", screen);
		Assert.Contains("Canvas/PowerUp/UserStausWindow/DenText: 2750", screen);
		Assert.Contains("Canvas/PowerUp/Status/Times/Num: 4", screen);
		Assert.Contains("Canvas/PowerUp/Status/ShotAtk/Num: 11", screen);
		Assert.Contains(PowerUpShot + "/DenText: 1500", screen);
		// The client stores levelShot as 1 after one power-up while the screen shows 11, and
		// records SHOT as the last kind raised.
		Assert.Equal(1, Net.DD_UserData.GetUserData().levelShot);
		Assert.Equal((int)PowerUpController.PowerUpKind.SHOT, UserData.Instance.LastPowerUp);
		// 演出を飛ばすと結果はすぐ出て、止めた演出の終わりでもう一度は出ない
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:PowerUpController.OnClickItem:" + PowerUpShot, "frames:10");
		// The skip comes 60 frames in, before the animation's end event; the 11 → 12 result must
		// show at once.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:60", "call:PowerUpController.AnimationSkip", "frames:10");
		Assert.Contains(Dialog + "gContent/gText(Clone): 11 → 12", Host.Dump());
		// The 240 frames after closing cover the time the stopped animation would have ended.
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:240");
		Assert.DoesNotContain("パワーアップしました。", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PowerUpIsRefusedWithoutEnoughDenWhenTheDailyCountIsUsedOrTheLevelCapIsReached()
	{
		LoginTests.FirstLogin("おしり太郎");
		TestEnv.EditPlayer(user => {
			// Zeroing powerup_cnt uses up today's power-ups; the restart and Start press, 600
			// frames to reach home, make the client load both edits.
			user["usr"]["powerup_cnt"] = 0;
			user["usr"]["money"] = 700;
		});
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickPowerUpButton", "frames:120");
		// 700 デンでは 750 デンのショットは押せず、600 デンのドＭゲージは押せる
		Assert.False(GameObject.Find(PowerUpShot).GetComponent<UnityEngine.UI.Button>().enabled);
		Assert.True(GameObject.Find("Canvas/PowerUp/Menu/Scroll/Content/DMGauge").GetComponent<UnityEngine.UI.Button>().enabled);
		// The call reaches OnClickItem although the button is disabled; the used-up count message
		// stops it before any confirmation.
		TestEnv.Steps("call:PowerUpController.OnClickItem:" + PowerUpShot, "frames:10");
		Assert.Contains("本日のパワーアップ回数がなくなりました。", Host.Dump());
		Assert.DoesNotContain("パワーアップしますか？", Host.Dump());

		// 次の日: 回数は戻るが、ショットのレベルは上限 (lv_shot_max) に達している
		TestEnv.EditPlayer(user => user["usr"]["lv_shot"] = user["usr"]["lv_shot_max"].GetValue<long>());
		// Moving the server clock a day ahead makes the next login a new day, restoring the count
		// to 5.
		Host.Server.Clock = () => System.DateTime.Now.AddDays(1);
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickPowerUpButton", "frames:120");
		Assert.Contains("Canvas/PowerUp/Status/Times/Num: 5", Host.Dump());
		TestEnv.Steps("call:PowerUpController.OnClickItem:" + PowerUpShot, "frames:10");
		Assert.Contains("レベル上限に達しているためパワーアップできません。", Host.Dump());
		Assert.DoesNotContain("パワーアップしますか？", Host.Dump());

		// ほかの端末でデンを使っていた: サーバーが断り、レベルアップの演出も記録もしない
		int comments = UserData.Instance.MyComentIndex[(int)PowerUpController.PowerUpKind.MGAUGE];
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:PowerUpController.OnClickItem:Canvas/PowerUp/Menu/Scroll/Content/DMGauge", "frames:10");
		// Money is zeroed after the confirmation opened and before Yes, so the client's own check
		// has passed and only the server refuses.
		TestEnv.EditPlayer(user => user["usr"]["money"] = 0);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes", "frames:30");
		Assert.Contains("gDialogList/gTitle: 原因不明のエラー", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:120");
		Assert.Equal(comments, UserData.Instance.MyComentIndex[(int)PowerUpController.PowerUpKind.MGAUGE]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PresentBoxClaimsOnePresent()
	{
		LoginTests.FirstLogin("おしり太郎");
		TestEnv.Steps("call:HomeMenuController.OnClickPresentBoxButton", "frames:120");
		string screen = Host.Dump();
		// The first row is the 5000 Den welcome present.
		Assert.Contains(PresentItem + "/Name: はじめましてプレゼント！オシリダスをどうぞ", screen);
		Assert.Contains(PresentItem + "/Price/Den/Price: 5000", screen);
		// 2 番目の行 (50 ジュエル)
		TestEnv.Steps("call:PresentBoxMenuController.OnClickPresentItem:" + PresentItem + "[1]", "frames:30");
		screen = Host.Dump();
		Assert.Contains(Dialog + "gContent/gText(Clone): プレゼントを受け取りました", screen);
		// Claiming the 50-jewel row takes jewels from 30 to 80.
		Assert.Contains("Canvas/PresentBoxMenu/UserStausWindow/JewelText: 80", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		Assert.DoesNotContain("オシリダスをどうぞ", Host.Dump());
		// Three presents minus the one claimed leaves 2 in the client's present table.
		Assert.Equal(2, ((Net.DD_UserPresentBox)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserPresentBox)).GetPresentCount());
		Assert.Empty(EngineHost.Errors);
		// 通信エラーで「いいえ」: 受け取ったとは出ない
		TestEnv.StepsOffline("call:PresentBoxMenuController.OnClickPresentItem:" + PresentItem, "frames:30");
		Assert.DoesNotContain("受け取りました", Host.Dump());
	}

	[Fact]
	public void PresentBoxClaimsAllPresentsAtOnce()
	{
		LoginTests.FirstLogin("おしり太郎");
		// 通信エラーで「いいえ」: 受け取ったとは出ない
		TestEnv.Steps("call:HomeMenuController.OnClickPresentBoxButton", "frames:120");
		// The bulk claim is tried offline first; LoginAgain then reconnects, and all three
		// presents are still there to claim.
		TestEnv.StepsOffline("call:PresentBoxMenuController.OnClickLumpSunButton", "frames:30");
		Assert.DoesNotContain("受け取りました", Host.Dump());

		LoginTests.LoginAgain();
		TestEnv.Steps("call:HomeMenuController.OnClickPresentBoxButton", "frames:120", "call:PresentBoxMenuController.OnClickLumpSunButton", "frames:30");
		string screen = Host.Dump();
		Assert.Contains("プレゼントを3件受け取りました。", screen);
		// All three presents: Den 3500 + 5000 = 8500 and jewels 30 + 50 + 10 = 90.
		Assert.Contains("Canvas/PresentBoxMenu/UserStausWindow/DenText: 8500", screen);
		Assert.Contains("Canvas/PresentBoxMenu/UserStausWindow/JewelText: 90", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		Assert.DoesNotContain(PresentItem, Host.Dump());
		// Nothing is left in the client table after a full claim.
		Assert.Equal(0, ((Net.DD_UserPresentBox)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserPresentBox)).GetPresentCount());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PresentsOverTheCapStayInTheBox()
	{
		LoginTests.FirstLogin("おしり太郎");
		// ジュエルが上限 (9999) の近く: 50 と 10 のジュエルは受け取れない
		TestEnv.EditPlayer(user => user["usr"]["jewel_free"] = 9995);
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickPresentBoxButton", "frames:120");
		TestEnv.Steps("call:PresentBoxMenuController.OnClickPresentItem:" + PresentItem + "[1]", "frames:30");
		Assert.Contains("所持上限を超えるためプレゼントを受け取れませんでした。", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30", "call:PresentBoxMenuController.OnClickLumpSunButton", "frames:30");
		string screen = Host.Dump();
		// The bulk claim takes only the Den present: Den rises to 8500, jewels stay at 9995, and
		// the two jewel presents remain, counted below.
		Assert.Contains("プレゼントを1件受け取りました。", screen);
		Assert.Contains("2件のプレゼントは所持上限を超えるため、受け取れませんでした。", screen);
		Assert.Contains("Canvas/PresentBoxMenu/UserStausWindow/DenText: 8500", screen);
		Assert.Contains("Canvas/PresentBoxMenu/UserStausWindow/JewelText: 9995", screen);
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		Assert.Equal(2, ((Net.DD_UserPresentBox)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserPresentBox)).GetPresentCount());
	}

	[Fact]
	public void MissionRewardIsClaimedOnceItsConditionIsMet()
	{
		LoginTests.FirstLogin("おしり太郎");
		TestEnv.Steps("call:HomeMenuController.OnClickMissionButton", "frames:120");
		string screen = Host.Dump();
		// Before any power-up the first mission is listed and no row carries the Settled marker.
		Assert.Contains("Item(Clone)/Name: パワーアップ1回", screen);
		Assert.DoesNotContain("Settled", screen);

		// パワーアップを 1 回すると「パワーアップ1回」(ジュエル 1 個) を受け取れる
		TestEnv.Steps("call:MissionMenuController.OnClickBackButton", "frames:120", "call:HomeMenuController.OnClickPowerUpButton", "frames:120");
		// One power-up with the animation skipped meets the mission; the remaining steps close the
		// result and go back to missions.
		TestEnv.Steps("call:PowerUpController.OnClickItem:" + PowerUpShot, "frames:10", "call:UIDialogListController.OnPressedButtonYes", "frames:60", "call:PowerUpController.AnimationSkip", "frames:10");
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:PowerUpController.OnClickBackButton", "frames:120", "call:HomeMenuController.OnClickMissionButton", "frames:120");
		screen = Host.Dump();
		// Exactly one line carries the achieved text, so only the one-power-up mission is
		// complete.
		Assert.Single(screen.Split('\n'), l => l.EndsWith("Settled/Text: 達成"));
		Assert.Contains("Canvas/MissionMenu/UserStausWindow/JewelText: 30", screen);
		// The completed row is found by its Flag; its mission number must be 41.
		MissionListContainer row = Object.FindObjectsOfType<MissionListContainer>().Single(c => c.Flag);
		Assert.Equal(41, row.Number);
		// The reward handler is called directly with the row's GameObject instead of through
		// TestEnv.Steps; the 10 frames after it let the reply arrive.
		Object.FindObjectOfType<MissionMenuController>().OnClickRewardItem(row.gameObject);
		TestEnv.Steps("frames:10");
		screen = Host.Dump();
		Assert.Contains(Dialog + "gTitle: 報酬を獲得しました。", screen);
		Assert.Contains(Dialog + "gContent/gText(Clone): 1個", screen);
		// The 1-jewel reward takes jewels from 30 to 31.
		Assert.Contains("Canvas/MissionMenu/UserStausWindow/JewelText: 31", screen);
		// 通信は終わっている (「通信中」は消えている)
		Assert.False(SystemManager.Instance.gSystemConnecting.gameObject.activeSelf);
		// 次は「パワーアップ5回」で、まだ受け取れない
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:30");
		screen = Host.Dump();
		// After the claim, the next mission in the chain is listed and nothing is settled yet.
		Assert.Contains("Item(Clone)/Name: パワーアップ5回", screen);
		Assert.DoesNotContain("Settled", screen);
		Assert.Empty(EngineHost.Errors);
	}

	// カード (番号と枚数) を持つプレイヤーでログインし直し、アルバムを開く
	static void OpenAlbumWith(params (string no, int num)[] cards)
	{
		// Both the held count and the lifetime total are written for each card, keyed by its
		// three-digit number string.
		TestEnv.EditPlayer(user => {
			foreach (var card in cards) {
				user["card"][card.no] = card.num;
				user["card_total"][card.no] = card.num;
			}
		});
		// Restarting and pressing Start makes the client reload the edited player before the card
		// holder opens.
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickCardHolderButton", "frames:120");
	}

	[Fact]
	public void CardHolderShowsOwnedCardsAndTheDetailSharesThem()
	{
		LoginTests.FirstLogin("おしり太郎");
		// おしり前マン (コモン、No.1) を 2 枚とパパ (ウルトラレア、No.240) を 1 枚持っている
		OpenAlbumWith(("001", 2), ("240", 1));
		string screen = Host.Dump();
		// Two distinct cards owned out of 240, which fill 14 pages.
		Assert.Contains("Canvas/CardHolderMenu/Collection: 獲得種類数:002/240", screen);
		Assert.Contains("Canvas/CardHolderMenu/Page: ページ:01/14", screen);
		// The first slot on page 1 is No.1, held twice.
		Assert.Contains("Canvas/CardHolderMenu/MoveObject/Current/CardBase(Clone)/Num: 2", screen);

		// Argument 0 opens the first card on page 1, No.1.
		TestEnv.Steps("call:CardHolderController.OnClickCard:0", "frames:120");
		Assert.Equal("OSR_CardDetailMenu", EngineHost.LoadedScene);
		screen = Host.Dump();
		Assert.Contains("Canvas/CardDetailMenu/CardBackNo: No.1", screen);
		Assert.Contains("Canvas/CardDetailMenu/CardBackName: おしり前マン", screen);
		// Facebook にログインしていないので Facebook のボタンは押せない
		Assert.False(GameObject.Find("Canvas/CardDetailMenu/FacebookButton").GetComponent<UnityEngine.UI.Button>().enabled);

		// ツイートの URL
		TestEnv.Steps("call:CardDetailMenuController.OnClickTwitterButton", "frames:10");
		string url = EngineHost.OpenedUrls.Last();
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", url);
		// The tweet text is everything after the fixed prefix; '+' becomes a space first because
		// Uri.UnescapeDataString decodes only percent escapes.
		string text = System.Uri.UnescapeDataString(url.Substring("http://twitter.com/intent/tweet?text=".Length).Replace('+', ' '));
		// The text must carry the card's large image path, its padded number and name, and end
		// with the name as a hashtag.
		Assert.Contains("html/card_l/card_osr_l_01_c.png", text);
		Assert.Contains("カードNo.001『おしり前マン』", text);
		Assert.EndsWith("#おしり前マン", text);

		TestEnv.Steps("call:CardDetailMenuController.OnClickBackButton", "frames:120");
		Assert.Equal("OSR_CardHolderMenu", EngineHost.LoadedScene);
		// 右へのドラッグで前のページ: 1 ページ目の前は最後のページ (No.240)
		TestEnv.Steps("drag:Canvas/CardHolderMenu=300,0", "frames:60");
		screen = Host.Dump();
		Assert.Contains("Canvas/CardHolderMenu/Page: ページ:14/14", screen);
		Assert.Contains("Canvas/CardHolderMenu/MoveObject/Current/CardBase(Clone)/Num: 1", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CardDetailTurnsToTheNextOwnedCardWithADragAndGoesBackToItsPage()
	{
		LoginTests.FirstLogin("おしり太郎");
		OpenAlbumWith(("007", 1), ("030", 1));
		// Argument 6 opens the seventh card on page 1, No.7.
		TestEnv.Steps("call:CardHolderController.OnClickCard:6", "frames:120");
		Assert.Contains("Canvas/CardDetailMenu/CardBackNo: No.7", Host.Dump());
		// 左へのドラッグで次に持っているカード。戻るとそのカードのページ
		TestEnv.Steps("drag:Canvas/CardDetailMenu=-300,0", "frames:60");
		Assert.Contains("Canvas/CardDetailMenu/CardBackNo: No.30", Host.Dump());
		TestEnv.Steps("call:CardDetailMenuController.OnClickBackButton", "frames:120");
		// Cards sit in number order, so No.30 is on page 2; going back opens the page of the card
		// last shown, not the one the detail was entered from.
		Assert.Contains("Canvas/CardHolderMenu/Page: ページ:02/14", Host.Dump());
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void CardDetailPostsToFacebookWhenSignedIn()
	{
		LoginTests.FirstLogin("おしり太郎");
		// Signs in before the album opens, so the detail screen's share button is enabled.
		FacebookAndroid.loginWithReadPermissions(new[] { "public_profile" });
		OpenAlbumWith(("001", 1));
		TestEnv.Steps("call:CardHolderController.OnClickCard:0", "frames:120");
		Assert.Contains("Canvas/CardDetailMenu/CardBackName: おしり前マン", Host.Dump());
		// The post window shows the same card text as the tweet.
		TestEnv.Steps("call:CardDetailMenuController.OnClickFacebookButton", "frames:30");
		string screen = Host.Dump();
		Assert.Contains("Facebookに投稿", screen);
		Assert.Contains("カードNo.001『おしり前マン』", screen);
		// Pressing the contribution button completes the post and destroys the window object.
		TestEnv.Steps("call:SnsContributionWindowController.OnClickContributionButton", "frames:60");
		Assert.Contains("投稿が完了しました。", Host.Dump());
		Assert.Null(Object.FindObjectOfType<SnsContributionWindowController>());
		Assert.Empty(EngineHost.Errors);
	}
}
