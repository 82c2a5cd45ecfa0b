/*
 * Drives the game headlessly through Host and TestEnv steps (method calls, frame counts, touches,
 * text entry) and checks the loaded scene, the screen dump, engine errors and recorded game events
 * for boss fights, stage clears, endings and the event opening. RunUntil is the shared wait: it
 * steps one frame at a time until a condition holds, then asserts with the events, dump and errors
 * as context. Boss fights go StartStage, which logs in, subscribes Record to
 * EventManager.OnGameEvent and rewrites the stage list, then FightBoss, then EndStage inside a
 * finally so the handler is always removed. The static fields are shared by every test, so each
 * fight clears or sets the ones it reads before using them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Net;
using UnityEngine;
using Xunit;

// ボス、ステージクリア、エンディング、イベントのオープニング
public class BossTests
{
	// イベント「バカボンのパパ襲来！」の期間に新しいプレイヤーでログインする (オープニングに着く)
	static void FirstLoginDuringEvent()
	{
		// Every step below starts from the title scene on a fresh player.
		TestEnv.Start("OSR_MenuTitle");
		// Pins the server clock inside the event period so the login sees the event as running;
		// nothing in this helper puts it back.
		Host.Server.Clock = () => new DateTime(2016, 3, 5, 12, 0, 0);
		// Skips the intro, starts, accepts the policy, types the name into the cloned name
		// window's input field and confirms it, waiting the given frames between screens.
		TestEnv.Steps("call:MenuTitleController.OnSkipIntroButton", "frames:10", "call:MenuTitleController.OnPressedButtonStart", "frames:200",
			"call:UserPolicyWindowController.OnClickYes", "frames:60",
			"text:NameInputWindow(Clone)/_inputField=おしり太郎", "call:NameInputWindowController.OnClickEndInput");
		// A new player during the event goes straight to the opening story; 900 frames is the
		// limit for the whole login.
		RunUntil(() => EngineHost.LoadedScene == "OSR_OpeningStory", 900);
	}

	// ログインでオープニングを見た後、ホームのイベントのステージへ: もう一度見るか聞かれ、見てからそのステージへ
	[Fact]
	public void EventStageOpeningStoryPlaysAndGoesOnToTheEventStage()
	{
		FirstLoginDuringEvent();
		// After the opening story the game moves on to the home menu by itself.
		RunUntil(() => EngineHost.LoadedScene == "OSR_HomeMenu", 120);
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:10", "call:HomeMenuController.OnClickSpecialStage");
		RunUntil(() => EngineHost.LoadedScene == "OSR_IngameOpeningStory", 300);
		// Gives the question dialog a few frames to appear before the dump is read.
		Host.Step("frames:5");
		Assert.Contains("オープニングムービーを再生しますか？", Host.Dump());
		TestEnv.Steps("call:UIDialogListController.OnPressedButtonYes");
		RunUntil(() => EngineHost.LoadedScene == "OSR_Ingame", 60);
		Host.Step("frames:10");
		// Answering yes plays the movie and then starts the event stage, so the result data must
		// already mark it as event 10 on its first stage.
		Assert.True(Stage_Result_Data.IsEvent);
		Assert.Equal(10, Stage_Result_Data.EventID);
		Assert.Equal(Stage_Data.EventStage_1_April, StageManager.Instance.CurrentStage);
		// Any error the engine logged during the whole flow fails the test.
		Assert.Empty(EngineHost.Errors);
	}

	// 応援キャラ (ヒップフレンド) がいれば、イベントのステージは選択画面の前のオープニングから。
	// まだ見ていないので聞かずにムービーを流し (見た印を残し)、応援キャラの選択へ
	[Fact]
	public void OptionSelectOpeningStoryPlaysUnseenAndGoesOnToOptionSelect()
	{
		LoginTests.FirstLogin("おしり太郎");
		// Gives the player a support character by setting the hipfriend entry keyed by friend 0's
		// character number as three digits, which sends the event stage through the option-select
		// opening instead.
		TestEnv.EditPlayer(user => user["hipfriend"][((int)Defines.FriendId2CharaNo(0)).ToString("D3")] = 1);
		// Restarts so the edited save is what the game loads.
		LoginTests.Restart();
		TestEnv.Steps("call:MenuTitleController.OnPressedButtonStart", "frames:600");
		// The clocks are pinned only after the normal login, so the event shows up on the home
		// menu but the login itself is ordinary.
		Host.Server.Clock = () => new DateTime(2016, 3, 5, 12, 0, 0);
		// Client-side time works from this offset, so it is set to the gap between the pinned
		// moment and now; it is static, hence the reset in the finally.
		NetLib.Util.LocalServerTimeDiff = new DateTime(2016, 3, 5, 12, 0, 0) - DateTime.Now;
		try {
			TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:10", "call:HomeMenuController.OnClickSpecialStage", "frames:1");
			// One frame is enough because the scene request is served at the end of that frame.
			Assert.Equal("OSR_OptionSelectOpeningStory", EngineHost.LoadedScene);
			// The seen marker is not stored before the movie plays.
			Assert.False(Cryptosystem.ExistData("p_e_sbakabon"));
			RunUntil(() => EngineHost.LoadedScene == "OSR_OptionSelect", 60);
			// An unseen movie plays without the "play it again?" question.
			Assert.DoesNotContain("オープニングムービーを再生しますか？", Host.Dump());
			// Playing the movie stores the seen marker.
			Assert.True(Cryptosystem.ExistData("p_e_sbakabon"));
			Assert.Empty(EngineHost.Errors);
		} finally {
			NetLib.Util.LocalServerTimeDiff = TimeSpan.Zero;
		}
	}

	// イベントのクリア: ムービーは無く、キャラの絵が左右から入り、タップで結果の画面へ
	[Fact]
	public void EventEndingShowsTheCharactersAndGoesToTheResultOnTap()
	{
		LoginTests.FirstLogin("おしり太郎");
		// The ending reads these statics to choose the event version; the finally puts them back
		// so later tests see a normal stage.
		Stage_Result_Data.IsEvent = true;
		Stage_Result_Data.EventID = 10;
		try {
			SceneManager.NextScene("OSR_Ending", true, false);
			Host.Step("frames:10");
			Assert.Equal("OSR_Ending", EngineHost.LoadedScene);
			Transform chara = GameObject.Find("Canvas/Ending/EventCharaImages").transform;
			// The left character starts off screen to the left.
			Assert.True(chara.Find("LeftChara").localPosition.x < -300f);
			Host.Step("frames:180");
			// After 180 frames both characters have slid to the centre; the last argument compares
			// to two decimal places.
			Assert.Equal(0f, chara.Find("LeftChara").localPosition.x, 2);
			Assert.Equal(0f, chara.Find("RightChara").localPosition.x, 2);
			// The text image has finished growing to full size.
			Assert.Equal(1f, chara.Find("TextImage").localScale.x, 2);
			// This test only checks that the ed_chr_02 child under LeftChara stays inactive for
			// this event.
			Assert.False(chara.Find("LeftChara/ed_chr_02").gameObject.activeSelf);
			Host.Step("call:EndingMenuController.OnTouchAllWindow");
			// A tap leads to the result screen within three seconds of frames.
			RunUntil(() => EngineHost.LoadedScene == "OSR_ResultScreen", 60 * 3);
			Assert.Empty(EngineHost.Errors);
		} finally {
			Stage_Result_Data.IsEvent = false;
			Stage_Result_Data.EventID = 0;
		}
	}

	// 体験版: 結果の画面を閉じるとデモのエンディング。フェードインの後、タップでタイトルへ
	[Fact]
	public void DemoEndingFollowsTheResultAndReturnsToTheTitle()
	{
		LoginTests.FirstLogin("おしり太郎");
		// With the demo flag on, leaving the result screen goes to the demo ending instead of
		// home.
		MainSystem.Instance.IS_DEMO = true;
		SceneManager.NextScene("OSR_ResultScreen", true);
		// 300 frames let the result screen finish its animations before the exit button is
		// pressed.
		TestEnv.Steps("frames:300", "call:ResultScreenController.OnPressedButtonExit");
		RunUntil(() => EngineHost.LoadedScene == "OSR_EndingDemo", 60);
		Host.Step("frames:200");
		EndingDemo demo = UnityEngine.Object.FindObjectOfType<EndingDemo>();
		// After 200 frames the black cover has fully faded out.
		Assert.True(demo.BlackBG.color.a <= 0f);
		Host.Step("call:EndingDemo.OnTouchAllWindow");
		RunUntil(() => EngineHost.LoadedScene == "OSR_MenuTitle", 60 * 3);
		Assert.Empty(EngineHost.Errors);
	}

	// 起きたゲームのイベント (EventManager.OnGameEvent)
	static readonly List<EventManager.GameEvent> s_Events = new List<EventManager.GameEvent>();
	/// <summary>
	/// Kill count read at the moment Boss_Death fires, so FightBoss can check that the vanished
	/// boss adds exactly one kill afterwards.
	/// </summary>
	static int s_KillsAtBossDeath;
	/// <summary>
	/// Handler hooked to EventManager.OnGameEvent by StartStage and by the event final-stage test;
	/// it only appends, so callers clear s_Events first.
	/// </summary>
	static void Record(EventManager.GameEvent e)
	{
		s_Events.Add(e);
		if (e == EventManager.GameEvent.Boss_Death) s_KillsAtBossDeath = Stage_Result_Data.noOfEnemiesKilled;
	}

	/// <summary>
	/// Checks done before each frame, so a condition already true steps nothing; otherwise it steps
	/// at most maxFrames frames, each 1/60 s. The final assert shows the recorded events, the
	/// screen dump and engine errors, and CallerLineNumber puts the position of the waiting call in
	/// the message.
	/// </summary>
	static void RunUntil(Func<bool> done, int maxFrames, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
	{
		for (int i = 0; i < maxFrames && !done(); i++) Host.Step("frames:1");
		Assert.True(done(), "待ちきれなかった (" + line + "行): " + string.Join(",", s_Events) + "\n" + Host.Dump() + string.Join("\n", EngineHost.Errors));
	}

	// ボスの体力の数字 (Gauge_Boss_Health/ingame_num の数字の絵) を "100%" のように読む
	static string BossGauge()
	{
		// Joins the last space-separated word of each dump line under the gauge's number node, so
		// digit images 1, 0, 0 and % give "100%"; with no gauge on screen the result is empty.
		string s = "";
		foreach (string line in Host.Dump().Split('\n'))
			if (line.StartsWith("image: Game Canvas/Gauge_Boss_Health/ingame_num/")) s += line.Substring(line.LastIndexOf(' ') + 1);
		return s;
	}

	// ホームから出撃し、その月のステージから始める (ステージの並びをその月からにする)
	static void StartStage(int month, int stages)
	{
		LoginTests.FirstLogin("おしり太郎");
		// Clears before subscribing so only this stage's events are recorded.
		s_Events.Clear();
		// EndStage must remove this again, or later tests would keep adding to s_Events.
		EventManager.OnGameEvent += Record;
		Host.Step("call:HomeMenuController.OnClickStartButton");
		// Start on the home menu leads to the in-game scene; the stage list is replaced only once
		// that scene exists.
		RunUntil(() => EngineHost.LoadedScene == "OSR_Ingame", 600);
		var list = new Stage_Data[stages];
		// Relies on the stage enum running month after month from Stage_1_April, which is month 1:
		// month 2 with two stages gives Stage_1_April + 1 and Stage_1_April + 2; month 12 is
		// March.
		for (int i = 0; i < stages; i++) list[i] = Stage_Data.Stage_1_April + (month - 1 + i);
		// Replaces the StageManager's stageList field with this list before the first stage
		// starts.
		SceneTable.Set(StageManager.Instance, "stageList", list);
		// はじめてのゲームのチュートリアルを閉じると、難易度を選んでステージが始まる
		TestEnv.Steps("frames:300", "call:TutorialWindowController.OnPressedCloseButton");
	}

	/// <summary>
	/// Called from finally blocks so the handler is removed even when an assertion fails.
	/// </summary>
	static void EndStage()
	{
		EventManager.OnGameEvent -= Record;
	}

	// その月のステージのボスまで進み、撃ち続けて倒す。体力のゲージが 0% まで減り、クリアのカットイン、次の月へ
	// 指のドラッグで自機の高さを的 (ボスの撃たれる部分) に合わせる。的が無ければ指を離す
	static float s_FingerY;
	/// <summary>
	/// Whether a finger is down on the host; FightBoss and the escape test set it to false before
	/// aiming.
	/// </summary>
	static bool s_Touching;
	/// <summary>
	/// Called once per frame: the first call with a target puts the finger down at (300, 300) and
	/// does nothing more, later calls drag it toward the target.
	/// </summary>
	static void Aim(Transform target)
	{
		// A null target lifts the finger if it was down.
		if (target == null) {
			if (s_Touching) Host.Step("release");
			s_Touching = false;
			return;
		}
		if (!s_Touching) {
			s_Touching = true;
			s_FingerY = 300f;
			Host.Step("touch:300," + s_FingerY);
			return;
		}
		// Vertical gap from the player to the target in world units, capped at 0.1 either way.
		float dy = Mathf.Clamp(target.position.y - ActorManager.Instance.player.transform.position.y, -0.1f, 0.1f);
		// Moves the finger 50 units per world unit of gap, so at most 5 units per frame; a target
		// 0.5 above the player is capped to 0.1 and raises the finger by 5.
		s_FingerY += dy / 0.02f;
		// Invariant culture keeps the decimal point a dot in the step text.
		Host.Step("move:300," + s_FingerY.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	// ボスが出るまで進み、撃ち続けて倒す。体力のゲージが満タンから 0% まで減り、Boss_Death は 1 度、ボスは消える
	static void FightBoss(string bossName, Func<ActorEnemySpecial, Transform> target)
	{
		// A fight always starts with a fresh touch-down.
		s_Touching = false;
		// Waits up to 60 seconds of frames for any special enemy to exist.
		RunUntil(() => UnityEngine.Object.FindObjectOfType<ActorEnemySpecial>() != null, 60 * 60);
		ActorEnemySpecial boss = UnityEngine.Object.FindObjectOfType<ActorEnemySpecial>();
		// The boss is a clone of the named object.
		Assert.Equal(bossName + "(Clone)", boss.name);
		// Boss_Start has already been recorded by the time the boss exists.
		Assert.Contains(EventManager.GameEvent.Boss_Start, s_Events);
		// 自機は撃ち続けるが、よけないので、ボスとの戦いの間は自機の当たりを止めておく (Main の isGodMode と同じ。
		// 本体の当たりはプレースホルダーの自機に ActorBase.Awake が足すもの、難易度の当たりもボスに触れると痛い)
		foreach (Collider c in ActorManager.Instance.player.GetComponentsInChildren<Collider>()) c.enabled = false;
		// 出てきた時は満タン。撃たれるたびに減っていく
		Host.Step("frames:1");
		// One frame after appearing, the gauge reads at least 95%.
		Assert.True(int.Parse(BossGauge().TrimEnd('%')) >= 95, BossGauge());
		var gauges = new List<int>();
		// Each frame: aim, read the gauge, and stop once Boss_Death is recorded, within 65 seconds
		// of frames.
		RunUntil(() => {
			// Once boss no longer tests true, Aim gets null and lifts the finger; without a target
			// function the player never moves.
			if (target != null) Aim(boss ? target(boss) : null);
			string g = BossGauge();
			// Skips readings shorter than two characters, such as the empty string while the gauge
			// is not shown.
			if (g.Length > 1) gauges.Add(int.Parse(g.TrimEnd('%')));
			return s_Events.Contains(EventManager.GameEvent.Boss_Death);
		}, 60 * 65);
		// 倒れている間は Boss_Death のまま (自機は撃たず、撃たれない)。ボスのいた所にコインと得点
		Assert.Equal(EventManager.GameEvent.Boss_Death, EventManager.lastEvent);
		// One frame lets the coins and score popups appear where the boss was.
		Host.Step("frames:1");
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PickupCoin>());
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ScorePopUp>());
		// More than 60 readings, none above 100 and more than five distinct values show the gauge
		// stepping down rather than jumping; the message lists the distinct values.
		Assert.True(gauges.Count > 60 && gauges.TrueForAll(g => g <= 100) && gauges.Distinct().Count() > 5, string.Join(",", gauges.Distinct()));
		Assert.Equal("0%", BossGauge());
		// Waits up to 10 seconds of frames for the boss object to be destroyed.
		RunUntil(() => !boss, 600);
		if (s_Touching) Host.Step("release");
		// Turns the player's colliders back on so the next stage plays with normal hits.
		foreach (Collider c in ActorManager.Instance.player.GetComponentsInChildren<Collider>()) c.enabled = true;
		// Boss_Death fired exactly once over the whole fight.
		Assert.Equal(1, s_Events.FindAll(e => e == EventManager.GameEvent.Boss_Death).Count);
		// 消えたボスは撃破数に 1 度だけ数える
		Assert.Equal(s_KillsAtBossDeath + 1, Stage_Result_Data.noOfEnemiesKilled);
		Assert.DoesNotContain(EventManager.GameEvent.Boss_Escape, s_Events);
		// 2 秒後にステージクリアのカットイン (ジングル)
		RunUntil(() => Cutin_StageClear.Instance.currentState == Cutin_StageClear.Cutin_State.Stay, 60 * 5);
		Assert.Contains("Cutin_StageClear/cutinRoot/Text: STAGE CLEAR", Host.Dump());
		Assert.Contains("audio: SoundManager: OSRM_BGM_9_JINGLE_2", Host.Dump());
	}

	// その月のステージのボスを倒し、クリアのカットインの後は次の月のステージ
	static void DefeatBoss(int month, string bossName, Func<ActorEnemySpecial, Transform> target = null)
	{
		// Two stages, so clearing the first leads on to a next month.
		StartStage(month, 2);
		try {
			FightBoss(bossName, target);
			// 次の月のステージ (月の絵は 1 月が 0)
			RunUntil(() => Host.Dump().Contains("Ingame_Stage_Info/monthImage: " + (month + 3) % 12 + "\n"), 60 * 10);
			Assert.Empty(EngineHost.Errors);
		} finally {
			EndStage();
		}
	}

	// 倒せないまま 60 秒たつと、ボスは右へ去る (Boss_Escape: コインも撃破数も無し)。それでもステージはクリア
	[Fact]
	public void BossEscapesAfterItsTimeAndTheStageStillClears()
	{
		// Month 1 is the first stage, whose boss is Boss_a.
		StartStage(1, 2);
		s_Touching = false;
		try {
			RunUntil(() => UnityEngine.Object.FindObjectOfType<Boss_a>() != null, 60 * 60);
			Boss_a boss = UnityEngine.Object.FindObjectOfType<Boss_a>();
			// Kill count before the boss leaves, to show the escape adds none.
			int kills = Stage_Result_Data.noOfEnemiesKilled;
			foreach (Collider c in ActorManager.Instance.player.GetComponentsInChildren<Collider>()) c.enabled = false;
			// 自機は画面の下の端へ (弾はボスの下を抜ける)
			var bottom = new GameObject("bottom").transform;
			bottom.position = new Vector3(-5f, -3f, 0f);
			// The boss leaves after 60 seconds, so 80 seconds of frames is the limit.
			RunUntil(() => {
				Aim(bottom);
				return s_Events.Contains(EventManager.GameEvent.Boss_Escape);
			}, 60 * 80);
			Host.Step("frames:1");
			// The escaped boss object has been destroyed.
			Assert.False(boss);
			Assert.False(ActorManager.Instance.isBossAlive);
			Assert.DoesNotContain(EventManager.GameEvent.Boss_Death, s_Events);
			Assert.Equal(kills, Stage_Result_Data.noOfEnemiesKilled);
			// The stage still clears within 3 seconds of frames.
			RunUntil(() => s_Events.Contains(EventManager.GameEvent.Stage_Clear), 60 * 3);
			Assert.Empty(EngineHost.Errors);
		} finally {
			EndStage();
		}
	}

	// イベントの最後のステージ (3 月) でボスが出ると、ボスのストーリーのページ (Story/StoryBossEncount/Event<id>/Option0) を
	// 1 枚ずつめくり、閉じるとボスとの戦いが始まる
	[Fact]
	public void EventFinalStageShowsTheBossStoryPagesBeforeTheFight()
	{
		FirstLoginDuringEvent();
		RunUntil(() => EngineHost.LoadedScene == "OSR_HomeMenu", 120);
		TestEnv.Steps("call:HomeMenuController.OnClickStartButton", "frames:10", "call:HomeMenuController.OnClickSpecialStage");
		RunUntil(() => EngineHost.LoadedScene == "OSR_IngameOpeningStory", 300);
		// Answering no skips the movie and goes straight to the event stage.
		TestEnv.Steps("frames:5", "call:UIDialogListController.OnPressedButtonNo");
		RunUntil(() => EngineHost.LoadedScene == "OSR_Ingame", 60);
		// Leaves only the final event stage, so the first stage played is the one whose boss shows
		// the story.
		SceneTable.Set(StageManager.Instance, "eventStageList", new[] { Stage_Data.EventStage_12_March });
		s_Events.Clear();
		// Subscribed only after the in-game scene has loaded, so events from the login and opening
		// are not recorded.
		EventManager.OnGameEvent += Record;
		try {
			// Closing the tutorial starts the stage.
			TestEnv.Steps("frames:300", "call:TutorialWindowController.OnPressedCloseButton");
			RunUntil(() => s_Events.Contains(EventManager.GameEvent.Story_BossEncount), 60 * 60);
			// While the story is shown, the last event stays Story_BossEncount.
			Assert.Equal(EventManager.GameEvent.Story_BossEncount, EventManager.lastEvent);
			Assert.Contains("audio: SoundManager: OSRM_BGM_8_BOSS", Host.Dump());
			// Each page needs 30 frames to show its number before a touch turns it.
			foreach (string page in new[] { "1", "2", "3" }) {
				Host.Step("frames:30");
				Assert.Contains("StoryBossEncount/Story/StoryObjects/Pages/page" + page + ": " + page, Host.Dump());
				Host.Step("call:Story.OnTouch");
			}
			// 最後のページの「閉じる」はストーリーを閉じ、止まっていたゲームを戻す
			Host.Step("call:StageManager.OnCloseStory");
			Host.Step("frames:30");
			Assert.DoesNotContain("StoryObjects/Pages/page", Host.Dump());
			// Closing the story clears the last event back to NONE.
			Assert.Equal(EventManager.GameEvent.NONE, EventManager.lastEvent);
			Assert.False(StageManager.Instance.IsPlayingStory);
			// The fight starts with the boss_e boss present.
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<boss_e>());
			Assert.Empty(EngineHost.Errors);
		} finally {
			EndStage();
		}
	}

	// 最後のステージ (3 月) のボスを倒すと、カットインの後はエンディング: はじめてなのでムービー、エンディングの絵が 1 枚、
	// タップで結果の画面へ
	[Fact]
	public void LastStageLeadsThroughTheEndingsToTheResult()
	{
		// Month 12 is March, and a single stage means clearing it ends the game.
		StartStage(12, 1);
		try {
			// The final boss is boss_e; aiming at its body keeps the shots on target.
			FightBoss("boss_e", boss => boss.transform.Find("container/body"));
			RunUntil(() => EngineHost.LoadedScene == "OSR_Ending", 60 * 5);
			// The last clear records Ingame_Clear before the ending scene.
			Assert.Contains(EventManager.GameEvent.Ingame_Clear, s_Events);
		} finally {
			EndStage();
		}
		// The game moves from the ending movie to the ending image by itself.
		RunUntil(() => EngineHost.LoadedScene == "OSR_EndingImage", 60);
		Host.Step("frames:200");
		// Only the first ending image appears for a first clear.
		Assert.Contains("image: Canvas/EndingImage/EndingChara1: ending_1", Host.Dump());
		Assert.DoesNotContain("ending_2", Host.Dump());
		Assert.True(UnityEngine.Object.FindObjectOfType<EndingImage>().BlackBG.color.a <= 0f);
		Host.Step("call:EndingImage.OnTouchAllWindow");
		RunUntil(() => EngineHost.LoadedScene == "OSR_ResultScreen", 60 * 3);
		// 120 frames on the result screen so any errors it logs are caught by the assert below.
		Host.Step("frames:120");
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>
	/// No target function: the player stays at its start height and still hits the boss.
	/// </summary>
	[Fact]
	public void BossAIsDefeatedThroughItsGlasses()
	{
		DefeatBoss(1, "Boss_a");
	}

	/// <summary>
	/// The target is the first president part whose sphere collider is enabled; with none enabled,
	/// Array.Find gives null and the finger lifts.
	/// </summary>
	[Fact]
	public void BossBIsDefeatedThroughItsPresident()
	{
		// 窓から顔を出した社長を狙う
		DefeatBoss(2, "Boss_b", boss => Array.Find(boss.GetComponentsInChildren<boss_b_shachou>(), s => s.GetComponent<SphereCollider>().enabled)?.transform);
	}

	/// <summary>
	/// No target function, as for Boss_a.
	/// </summary>
	[Fact]
	public void BossCIsDefeatedThroughItsFourHeads()
	{
		DefeatBoss(3, "Boss_c");
	}

	[Fact]
	public void BossDIsDefeatedAlongItsPath()
	{
		// パスの点では、その点の待ち時間 (3 秒) だけ止まる
		int still = 0, longest = 0;
		Vector3 last = Vector3.zero;
		// The function only watches the boss and returns null, so Aim never puts a finger down.
		DefeatBoss(4, "boss_d", boss => {
			// The == here treats positions within the tiny distance of Vector3 equality as
			// unchanged.
			still = boss.transform.localPosition == last ? still + 1 : 0;
			longest = Math.Max(longest, still);
			last = boss.transform.localPosition;
			return null;
		});
		// 170 to 180 frames of standing still is about the 3 seconds the boss waits at a path
		// point.
		Assert.InRange(longest, 170, 180);
	}

	[Fact]
	public void BossEIsDefeatedOverItsFourWaves()
	{
		// 跳ね回る体を追う
		DefeatBoss(5, "boss_e", boss => boss.transform.Find("container/body"));
	}

	[Fact]
	public void BossFIsDefeatedThroughItsBalloon()
	{
		// 上下する風船の頭を狙う
		DefeatBoss(6, "boss_f", boss => boss.transform.Find("container/boss_f_00"));
	}

	[Fact]
	public void BossGIsDefeatedLimbByLimb()
	{
		// 残っている手足 (最後は胴) を狙う。動き出したら必殺技 (ストレートなのでレーザー) を撃つ: 当てている間も手足が削れる
		var laser = new List<float>();
		DefeatBoss(7, "boss_g", boss => {
			boss_g g = (boss_g)boss;
			// Fires the special once, the first frame the boss is no longer invincible, after
			// filling the bomb gauge to 100%.
			if (laser.Count == 0 && !g.isInvincible) {
				ActorManager.Instance.player.AddBombGaugePercent(100f);
				Host.Step("call:Ingame_PlayerUI.OnPressedButtonSpecial");
				laser.Add(0f);
			}
			// Records the four limbs' summed health on each frame the laser is shooting.
			if (ActorManager.Instance.IsShootingPlayerLaser()) laser.Add(g.g_01_health + g.g_02_health + g.g_03_health + g.g_04_health);
			// Aims at the first limb whose box collider is still enabled; with none left this is
			// null and the finger lifts.
			return Array.Find(boss.GetComponentsInChildren<boss_g_collider>(), c => c.GetComponent<BoxCollider>().enabled)?.transform;
		});
		// 弾は止まり、レーザーだけが当たる (飛んでいた弾が抜けた 1 秒後から)
		Assert.True(laser.Count > 120 && laser[60] - laser[laser.Count - 1] > 10f, string.Join(",", laser));
	}
}

