/*
 * Drives the game through scripted host steps from the home menu into a stage, then through play,
 * pause, death and continue, to the result screen and back home. Each test checks game statics,
 * the text dump of the screen and the player record stored on the server. Every test starts with
 * Home, which clears static buddy picks and logs in a new player. Drag and MoveTo turn a world
 * offset into touch pixels with a factor of 0.02, and RunUntil and TakeHits poll a condition every
 * 30 frames. Every test ends by asserting that the engine logged no errors.
 */
using System;
using System.Linq;
using Net;
using UnityEngine;
using Xunit;

// ステージ: ホームの出撃から、インゲーム、結果、ホームへ (サーバーのスタンドインと本物の通信)
public class StageTests
{
	// 新しいプレイヤーでホームへ (チュートリアルとログインボーナスを閉じる)
	static void Home()
	{
		FreshProcess();
		LoginTests.FirstLogin("おしり太郎");
		// The first call closes the tutorial window and the OK answers the list dialog; the 30
		// frames after each give the window time to close before the next step.
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:30", "call:UIDialogListController.OnPressedButtonOK", "frames:30");
	}

	// テストは 1 つのプロセスで続けて走るので、アプリを立ち上げ直したときに空になる静的な値を空にする
	// (前のテストで選んだ応援キャラ)
	static void FreshProcess()
	{
		// NONE means no buddy is picked, so each test's stage starts without buddies unless the
		// option select scene sets these again.
		OptionSelectController.selectOption1 = ActorOption.option_character.NONE;
		OptionSelectController.selectOption2 = ActorOption.option_character.NONE;
	}

	// ホームの出撃ボタンからインゲームへ (はじめてなので遊び方が出る)
	static void StartStage()
	{
		// The 120 frames give the scene load time to finish; without stamina the press leaves the
		// player home and this assert fails.
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:120");
		Assert.Equal("OSR_Ingame", EngineHost.LoadedScene);
	}

	// 遊び方を閉じて、難易度のカウントダウンが終わるまで (自機は normal の的に重なっている)
	static void CloseTutorialAndChoose(params string[] moves)
	{
		// The 90 frames let the window close. The moves then run while the difficulty countdown is
		// still going, and the 400 frames outlast that countdown, which reads 5 right after
		// closing.
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:90");
		TestEnv.Steps(moves);
		TestEnv.Steps("frames:400");
	}

	// 指でドラッグする: 1 フレームに dy ピクセル動かす (自機は 0.02 倍動く)
	static string[] Drag(int dx, int dy)
	{
		// The touch goes down at (100,100), moves one frame later and is released. At 0.02 units
		// per pixel, dy 75 lifts the player 1.5 units onto the enemy lane, and dx 600 moves the
		// player 12 units right.
		return new[] { "touch:100,100", "frames:1", "move:" + (100 + dx) + "," + (100 + dy), "frames:1", "release", "frames:1" };
	}

	static Vector3 PlayerPos {
		// This is read again on each access, so after steps it gives the position from the latest
		// frame.
		get { return GameObject.Find("Player").transform.localPosition; }
	}

	// 画面のスコア (数字の絵を並べたもの)
	static string ScreenScore()
	{
		// This keeps the dump lines for the score's digit images, takes the text after each line's
		// last space and joins them in dump order. It matches the coin count only if the digits
		// are dumped left to right.
		return string.Concat(Host.Dump().Split('\n').Where(l => l.StartsWith("image: Game Canvas/Ingame_Stage_Info/ingame_num/num")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)));
	}

	// cond が成り立つまでフレームを進める (max フレームまで)
	static bool RunUntil(Func<bool> cond, int max)
	{
		// The condition is checked before each 30-frame step and once more at the end. Frames
		// therefore advance in whole steps of 30: for example, max 6000 gives 200 steps and 201
		// checks.
		for (int i = 0; i < max; i += 30) {
			if (cond()) return true;
			Host.Step("frames:30");
		}
		return cond();
	}

	static bool ContinueWindowOpen()
	{
		return UnityEngine.Object.FindObjectOfType<ContinueWindowController>() != null;
	}

	// veryhard の帯 (右端) を選び、敵の通り道 (y = 1.5) で撃たれ続ける
	static void StandInTheEnemiesWay()
	{
		// The drag moves the player 12 right and 1.5 up, onto the right-hand band and into the
		// lane where enemy bullets fly.
		CloseTutorialAndChoose(Drag(600, 75));
		Assert.Equal("veryhard", ActorManager.Instance.selectedDifficulty);
	}

	// 敵の弾に当たりに行きながら cond まで進める (当たると 1 秒は無敵なので、その間に次の弾を探す)
	static bool TakeHits(Func<bool> cond, int max)
	{
		// On each poll, the player jumps onto the enemy bullet nearest to it inside |x| < 6.5 and
		// |y| < 3, and then the condition is checked again. Each MoveTo spends 3 frames on top of
		// RunUntil's 30-frame steps.
		return RunUntil(() => {
			if (cond()) return true;
			// No touches are sent while an event pause holds, such as when a window is open.
			if (!EventManager.IsEventPause) {
				Bullet shot = UnityEngine.Object.FindObjectsOfType<Bullet>()
					.Where(b => b.currentBulletData.bulletType == Bullet.BULLET_TYPE.ENEMY && Mathf.Abs(b.transform.localPosition.x) < 6.5f && Mathf.Abs(b.transform.localPosition.y) < 3f)
					.OrderBy(b => (b.transform.localPosition - PlayerPos).sqrMagnitude).FirstOrDefault();
				if (shot != null) MoveTo(shot.transform.localPosition);
			}
			return cond();
		}, max);
	}

	// サーバーのユーザーの記録を書き換える (テストの前提)
	static void SetServerUser(string key, long value)
	{
		// Only the server record changes here; the tests call LoginTests.Restart before they rely
		// on the new value.
		TestEnv.EditPlayer(user => user["usr"][key] = value);
	}

	[Fact]
	public void StartFromHomeSpendsStaminaAndShowsTheTutorialOnce()
	{
		Home();
		StartStage();
		// Each start costs one stamina, so the count is 4 here and 3 after the second start.
		Assert.Equal(4, DD_UserData.GetUserData().stamina_now);
		Assert.Contains("TutorialWindow(Clone)/Text: チュートリアル", Host.Dump());
		TestEnv.Steps("call:TutorialWindowController.OnPressedCloseButton", "frames:90");
		// Closing the window is what records the game tutorial as seen.
		Assert.True(TutorialWindowController.GetTutorialFlag(TutorialWindowController.TutorialKind.Game));
		Assert.Contains("Game Canvas/IngameUI/DifficultyUI/countDown: 5", Host.Dump());
		// 帰宅してもう一度出撃: 遊び方はもう出ず、すぐに難易度を選ぶ
		TestEnv.Steps("frames:400", "call:IngameUIManager.OnPressedButtonPause", "frames:30", "call:PauseWindowController.OnClickRetire", "frames:5", "call:PauseWindowController.OnClickYes", "frames:300",
			"call:ResultScreenController.CountSkip", "frames:10", "call:ResultScreenController.OnPressedButtonExit", "frames:30", "call:ResultScreenController.OnPressedButtonExit", "frames:300",
			"call:TutorialWindowController.OnPressedCloseButton", "frames:30");
		// After retiring through the pause window and pressing exit twice on the result screen,
		// the home scene is back.
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		StartStage();
		Assert.Equal(3, DD_UserData.GetUserData().stamina_now);
		string screen = Host.Dump();
		Assert.DoesNotContain("TutorialWindow", screen);
		// The countdown shows at once, without any tutorial window to close first.
		Assert.Contains("Game Canvas/IngameUI/DifficultyUI/countDown: ", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TiltingIntoATargetChoosesTheDifficultyAndThePlayResumes()
	{
		Home();
		StartStage();
		// 端末を右へ傾けて (1 フレームに 5 ピクセル) 40 フレーム: 右へ 4 飛んで hard の帯へ
		CloseTutorialAndChoose("tilt:0.5,0", "frames:40", "tilt:0,0");
		// A tilt of 0.5 moves 5 pixels a frame, so 40 frames give 200 pixels, which is 4 units at
		// 0.02.
		Assert.Equal("hard", ActorManager.Instance.selectedDifficulty);
		Assert.Equal(EventManager.GameEvent.NONE, EventManager.lastEvent);
		// Ending at x = -1 after a 4-unit move means the player started at x = -5.
		Assert.Equal(-1f, PlayerPos.x, 2);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ShootingEnemiesDropsCoinsThatRaiseTheScore()
	{
		Home();
		StartStage();
		CloseTutorialAndChoose();
		// 敵の通り道 (y = 1.5) へ上がる
		TestEnv.Steps(Drag(0, 75));
		// 75 pixels times 0.02 is 1.5 units.
		Assert.Equal(1.5f, PlayerPos.y, 2);
		TestEnv.Steps("frames:600");
		// The score is the coin count, held in static result data.
		int score = Stage_Result_Data.noOfCoinsCollected;
		Assert.True(score > 0);
		Assert.True(Stage_Result_Data.noOfEnemiesKilled > 0);
		Assert.Equal(score.ToString(), ScreenScore());
		TestEnv.Steps("frames:600");
		// Another 600 frames on the lane must bring in more coins.
		Assert.True(Stage_Result_Data.noOfCoinsCollected > score);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void RetireEndsOnTheResultWithTheServersRewardAndHomeShowsTheBalance()
	{
		Home();
		// マイレージチケットが効いている (ボーナス +50%)
		TestEnv.EditPlayer(user => user["usr"]["mileage_ticket_time"] = DateTime.Now.AddDays(1).ToString(GameServer.Api.DateFormat, System.Globalization.CultureInfo.InvariantCulture));
		StartStage();
		CloseTutorialAndChoose(Drag(0, 75));
		TestEnv.Steps("frames:600", "call:IngameUIManager.OnPressedButtonPause", "frames:30");
		Assert.Contains("PauseWindow(Clone)/_windowTransform/_buttonRoot1/RetireButton/Text: 帰宅する", Host.Dump());
		Assert.True(EventManager.IsEventPause);
		// 続ける: ゲームに戻る
		TestEnv.Steps("call:PauseWindowController.OnClickContinue", "frames:30");
		Assert.False(EventManager.IsEventPause);
		TestEnv.Steps("call:IngameUIManager.OnPressedButtonPause", "frames:30", "call:PauseWindowController.OnClickRetire", "frames:5", "call:PauseWindowController.OnClickYes", "frames:300");
		Assert.Equal("OSR_ResultScreen", EngineHost.LoadedScene);
		// The coin count survives the scene change because Stage_Result_Data is static.
		int score = Stage_Result_Data.noOfCoinsCollected;
		Assert.True(score > 0);
		// 領収書のアニメーションのあと、金額が 1 文字ずつ打ち出される
		TestEnv.Steps("frames:900");
		string screen = Host.Dump();
		Assert.Contains("Canvas/ResultScreen/Receipt/Coins: " + score, screen);
		// デン = スコア × (1 + ボーナス率 50%)。所持デンは 3500 から
		int money = score * 15000 / 10000;
		Assert.Contains("Canvas/ResultScreen/Receipt/Rate: 50.00", screen);
		Assert.NotNull(GameObject.Find("Canvas/ResultScreen/Receipt/MileageIcon"));
		Assert.Contains("Canvas/ResultScreen/Receipt/Num: " + money, screen);
		Assert.Contains("Canvas/ResultScreen/Receipt/Money: " + (3500 + money), screen);
		// 閉じる: 1 回目は広告、2 回目でホームへ
		TestEnv.Steps("call:ResultScreenController.OnPressedButtonExit", "frames:30", "call:ResultScreenController.OnPressedButtonExit", "frames:300");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		screen = Host.Dump();
		Assert.Contains("UserStausWindow/DenText: " + (3500 + money), screen);
		// A single start means stamina 4 once the player is back home.
		Assert.Contains("UserStausWindow/StaminaText: 4", screen);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void DeathOffersOneContinueForAJewelThenTheGameEndsOnTheResult()
	{
		Home();
		StartStage();
		StandInTheEnemiesWay();
		// This waits up to 6000 frames for the first death to open the continue window.
		Assert.True(TakeHits(ContinueWindowOpen, 6000));
		TestEnv.Steps("frames:30");
		string screen = Host.Dump();
		Assert.Contains("ContinueWindow(Clone)/_windowTransform/_jewelBeforeText: 30", screen);
		// One continue costs one jewel: 30 before and 29 after.
		Assert.Contains("ContinueWindow(Clone)/_windowTransform/_jewelAfterText: 29", screen);
		// 閉じていく間にもう一度押しても、コンティニューは 1 回だけ
		TestEnv.Steps("call:ContinueWindowController.OnClickYes", "frames:5", "call:ContinueWindowController.OnClickYes", "frames:60");
		Assert.Equal(29, DD_UserData.GetUserData().jewel);
		Assert.DoesNotContain("gSystemDialog", Host.Dump());
		Assert.Equal(EventManager.GameEvent.Player_Respawn, EventManager.lastEvent);
		Assert.False(ActorManager.Instance.player.IsDead());
		Assert.False(ContinueWindowOpen());
		// 2 回目の死: コンティニューは無く、ゲームオーバーから結果へ
		Assert.True(TakeHits(() => ContinueWindowOpen() || EngineHost.LoadedScene == "OSR_ResultScreen", 9000));
		Assert.Equal("OSR_ResultScreen", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void NoStaminaKeepsThePlayerHomeAndNoJewelMeansNoContinue()
	{
		Home();
		SetServerUser("stamina_now", 0);
		// Both the stamina and the free jewels are set to zero on the server before the client
		// reloads them.
		SetServerUser("jewel_free", 0);
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickStartButton", "frames:120");
		// With no stamina, the start press leaves the home scene in place.
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Contains("UserStausWindow/StaminaText: 0", Host.Dump());

		SetServerUser("stamina_now", 1);
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		StartStage();
		// Starting spends the last point of stamina.
		Assert.Equal(0, DD_UserData.GetUserData().stamina_now);
		StandInTheEnemiesWay();
		// Without jewels, death must go straight to the result without a continue offer.
		Assert.True(TakeHits(() => ContinueWindowOpen() || EngineHost.LoadedScene == "OSR_ResultScreen", 6000));
		Assert.Equal("OSR_ResultScreen", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}

	static float Gauge(string path)
	{
		// This reads the fill amount of the Image on the health child under the named gauge; a
		// value of 1 is full.
		return GameObject.Find("Game Canvas/" + path + "/health").GetComponent<UnityEngine.UI.Image>().fillAmount;
	}

	// 指で自機を pos へ (1 フレームで動く)
	static void MoveTo(Vector3 pos)
	{
		// The offset is divided by 0.02 to get pixels and rounded; for example, a target 1.5 units
		// above the player gives a 75-pixel move.
		Vector3 d = (pos - PlayerPos) / 0.02f;
		TestEnv.Steps("touch:100,100", "frames:1", "move:" + (100 + (int)Math.Round(d.x)) + "," + (100 + (int)Math.Round(d.y)), "frames:1", "release", "frames:1");
	}

	// 落ちたアイテム type が自機の動ける所へ流れてくるまで待ち (ブリーフとトランクスは 5 秒で入れ替わる)、取りに行って元の場所へ戻る
	static void PickUp(PickupManager.PickupItem_Type type)
	{
		// The starting position is kept so that the player can go back onto its lane after the
		// pickup.
		Vector3 home = PlayerPos;
		int before = Stage_Result_Data.noOfItemsCollected;
		PickupItem item = null;
		// The lambda assigns item as it checks, so after the wait item holds the first matching
		// pickup with x below 6.5.
		Assert.True(RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<PickupItem>().FirstOrDefault(p => p.itemType == type && p.transform.localPosition.x < 6.5f)) != null, 6000));
		MoveTo(item.transform.localPosition);
		// The three frames of MoveTo must be enough to collect exactly one item.
		Assert.Equal(before + 1, Stage_Result_Data.noOfItemsCollected);
		MoveTo(home);
	}

	[Fact]
	public void PickedUpItemsChangeAndLevelUpTheGunHealAndFillTheSpecialGaugeThenTheBombFires()
	{
		Home();
		StartStage();
		// The player sits on the y = 1.5 lane for every pickup, and PickUp returns it there each
		// time.
		CloseTutorialAndChoose(Drag(0, 75));
		ActorPlayer player = ActorManager.Instance.player;
		// トランクス: ストレートからワイドへ
		PickUp(PickupManager.PickupItem_Type.trunks);
		// Trunks turn the straight gun into the wide gun at level 1.
		Assert.Equal(player_guns.playerGun_Type.player_gun_wide_level1, player.equippedGun);
		Assert.Equal("player_gun_wide_level1(Clone)", player.mainGun.name);
		// 体力: 回復のお知らせが出る
		PickUp(PickupManager.PickupItem_Type.healthUp);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<ItemPopUpMessage>(), m => m.GetComponent<SpriteRenderer>().sprite.name == "healthUp");
		// ワイドのままトランクス (ブリーフが入れ替わったもの): 銃のレベルが上がる
		PickUp(PickupManager.PickupItem_Type.trunks);
		// One more frame passes before the gun level is read.
		TestEnv.Steps("frames:1");
		Assert.Equal(player_guns.playerGun_Type.player_gun_wide_level2, player.equippedGun);
		// 必殺技ゲージ +50%: 必殺技のボタンが押せる
		PickUp(PickupManager.PickupItem_Type.bombUp);
		Assert.True(Gauge("Gauge_Special_Health") >= 0.5f);
		Assert.True(GameObject.Find("Game Canvas/IngameUI/ButtonSpecial").GetComponent<UnityEngine.UI.Button>().interactable);
		// 必殺技: ワイドなのでボム (画面の敵すべてに当たる)。ステージの切り替わりの間は押せないので、敵が出ているときに
		Assert.True(RunUntil(() => !EventManager.IsEventPause && !EventManager.IsEventDisableButtons && UnityEngine.Object.FindObjectsOfType<ActorEnemy>().Length > 0, 3000));
		int kills = Stage_Result_Data.noOfEnemiesKilled;
		TestEnv.Steps("call:Ingame_PlayerUI.OnPressedButtonSpecial", "frames:120");
		// ゲージが満タンなら全力のボム
		Assert.Equal(1, Stage_Result_Data.noOfUseBomb + Stage_Result_Data.noOfUseMaxBomb);
		Assert.False(ActorManager.Instance.IsShootingPlayerLaser());
		Assert.True(Stage_Result_Data.noOfEnemiesKilled > kills);
		// Firing spends the gauge, so it drops below half.
		Assert.True(Gauge("Gauge_Special_Health") < 0.5f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LowHealthStartsClimaxModeWhereKillsComboAndTheGaugeFills()
	{
		Home();
		StartStage();
		StandInTheEnemiesWay();
		ActorPlayer player = ActorManager.Instance.player;
		// Hits continue until low health switches on climax mode.
		Assert.True(TakeHits(() => player.IsClimaxMode, 6000));
		Assert.Contains("image: Game Canvas/Player_UI/face: CLIMAX", Host.Dump());
		// 画面の下で弾を避けている間に必殺技ゲージがたまる
		MoveTo(new Vector3(7f, -3.25f, 0f));
		// This stops when the gauge is nearly full or when the player dies; the next assert rules
		// out the death.
		Assert.True(RunUntil(() => Gauge("Gauge_Special_Health") >= 0.99f || player.IsDead(), 1500));
		Assert.True(player.IsClimaxMode);
		// 満タンで敵の通り道へ出て全力の必殺技。ストレートなのでレーザー (敵の弾も消える)
		MoveTo(new Vector3(7f, 1.5f, 0f));
		TestEnv.Steps("call:Ingame_PlayerUI.OnPressedButtonSpecial", "frames:120");
		Assert.Equal(1, Stage_Result_Data.noOfUseMaxBomb);
		// With the straight gun, the full special is the laser rather than the bomb.
		Assert.False(player.IsWideShot());
		Assert.True(ActorManager.Instance.IsShootingPlayerLaser());
		// クライマックス中に倒すとコンボになる
		Assert.True(RunUntil(() => Stage_Result_Data.noOfMaxClimaxCombo > 0, 1500));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void WithBuddiesHomeGoesToOptionSelectAndTheTwoPickedFlyAndShootBesideThePlayer()
	{
		Home();
		// フレンドが 2 人いるプレイヤー (サーバーの記録)
		TestEnv.EditPlayer(user => {
			// Friend indexes 0 and 1 become character numbers padded to three digits; for example,
			// 7 becomes "007".
			foreach (int f in new[] { 0, 1 }) user["hipfriend"][((int)Defines.FriendId2CharaNo(f)).ToString("D3")] = 1;
		});
		LoginTests.Restart();
		// With friends, the start button leads to option select after 60 frames instead of going
		// into the stage.
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600", "call:HomeMenuController.OnClickStartButton", "frames:60");
		Assert.Equal("OSR_OptionSelect", EngineHost.LoadedScene);
		TestEnv.Steps("call:OptionSelectController.OnPressedSignUpListButton", "frames:10");
		FriendListContainer[] rows = UnityEngine.Object.FindObjectsOfType<FriendListContainer>();
		Assert.Equal(2, rows.Length);
		// 2 人目を押すと確認のダイアログ
		OptionSelectController select = UnityEngine.Object.FindObjectOfType<OptionSelectController>();
		// Each row is clicked in turn, and the second click opens the confirm dialog.
		foreach (FriendListContainer row in rows) select.OnClickFriend(row.gameObject);
		Assert.Contains("gDialogOption/Message/Text: このメンバーで出撃しますか？", Host.Dump());
		TestEnv.Steps("call:UIDialogOptionController.OnPressedButtonYes", "frames:120");
		Assert.Equal("OSR_Ingame", EngineHost.LoadedScene);
		// Stamina is spent when the stage starts from option select.
		Assert.Equal(4, DD_UserData.GetUserData().stamina_now);
		Assert.Equal(ActorOption.option_character.option_0, OptionSelectController.selectOption1);
		Assert.Equal(ActorOption.option_character.option_1, OptionSelectController.selectOption2);
		CloseTutorialAndChoose();
		ActorOption[] options = UnityEngine.Object.FindObjectsOfType<ActorOption>();
		Assert.Equal(2, options.Length);
		// ゆっくり上へ (25 フレームで 1.5): 応援キャラは自機の通った跡を遅れて付いてくる
		TestEnv.Steps("touch:100,100", "frames:1");
		// Each frame moves 3 more pixels, so 25 frames give 75 pixels, which is 1.5 units.
		for (int i = 1; i <= 25; i++) TestEnv.Steps("move:100," + (100 + 3 * i), "frames:1");
		TestEnv.Steps("release", "frames:60");
		Assert.Equal(1.5f, PlayerPos.y, 2);
		// At least one buddy sits between the start height and the player's height, following
		// behind.
		Assert.Contains(options, o => o.transform.localPosition.y > 0.1f && o.transform.localPosition.y < 1.5f);
		// Buddy shots use the op_bullet asset.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Bullet>(), b => b.bulletAsset == bullet_assets.assetType.op_bullet);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ResultVideoGivesAPresentAndLeavingShowsTheInterstitialFirst()
	{
		Home();
		// タイトルの Chartboost のオブジェクトは消え、結果の画面が新しく置く
		UnityEngine.Object.Destroy(GameObject.Find("Chartboost"));
		StartStage();
		CloseTutorialAndChoose();
		TestEnv.Steps("call:IngameUIManager.OnPressedButtonPause", "frames:30", "call:PauseWindowController.OnClickRetire", "frames:5", "call:PauseWindowController.OnClickYes", "frames:300");
		Assert.Equal("OSR_ResultScreen", EngineHost.LoadedScene);
		Assert.Contains("Canvas/ResultScreen/RewardVideoButton/Text: 動画を見て報酬をもらう", Host.Dump());
		// The present count is taken before the video so that one new present can be checked
		// afterwards.
		int presents = TestEnv.Player()["presents"].AsArray().Count;
		// 報酬動画 (Chartboost): 見る前に adreq、見終わって ad。報酬はプレゼントボックスへ
		TestEnv.Steps("call:ResultScreenController.OnClickChartBoost", "frames:120");
		Assert.Contains("報酬をもらいました。", Host.Dump());
		Assert.DoesNotContain("RewardVideoButton", Host.Dump());
		var user = TestEnv.Player();
		Assert.Equal(presents + 1, user["presents"].AsArray().Count);
		// The server record holds a non-empty ad_req after the video.
		Assert.False(string.IsNullOrEmpty((string)user["ad_req"]));
		// 閉じる: 1 回目はインタースティシャル広告 (nend) だけ
		int shown = 0;
		EventHandler<NendUnityPlugin.AD.NendAdInterstitialShowEventArgs> count = (o, e) => shown++;
		// The handler counts shown events only around the first exit press, and it is removed
		// afterwards so that later steps add nothing.
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdShown += count;
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonOK", "frames:10", "call:ResultScreenController.OnPressedButtonExit", "frames:30");
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdShown -= count;
		// One interstitial is shown, and the scene stays on the result.
		Assert.Equal(1, shown);
		Assert.Equal("OSR_ResultScreen", EngineHost.LoadedScene);
		TestEnv.Steps("call:ResultScreenController.OnPressedButtonExit", "frames:300");
		Assert.Equal("OSR_HomeMenu", EngineHost.LoadedScene);
		Assert.Empty(EngineHost.Errors);
	}
}
