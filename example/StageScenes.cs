// シーン表のステージの部分: 応援キャラの選択、インゲーム、結果 (シーンファイルの代わり)
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class StageScenes
{
	/// <summary>
	/// Thin wrapper over SceneTable.Add so calls here read shorter. The code below treats the
	/// returned object as the last segment of a slash path, whose parent is the segment before it.
	/// </summary>
	static GameObject Add(Transform root, string path, params Type[] components)
	{
		return SceneTable.Add(root, path, components);
	}

	/// <summary>
	/// Loads folder/0 up to folder/(count-1) in index order. For example, count 3 on
	/// Ingame/enbullet4 gives Ingame/enbullet4/0, /1 and /2. Resources.Load yields null for a
	/// missing asset, so the array keeps its length with a null in that slot.
	/// </summary>
	internal static Sprite[] Sprites(string folder, int count)
	{
		return Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>(folder + "/" + i)).ToArray();
	}

	/// <summary>
	/// Keeps the order of names, so when the names come from Enum.GetNames the sprite at index i
	/// belongs to the enum's i-th name in value order.
	/// </summary>
	static Sprite[] Sprites(string folder, params string[] names)
	{
		return names.Select(n => Resources.Load<Sprite>(folder + "/" + n)).ToArray();
	}

	/// <summary>
	/// Gives null when nothing exists at the path under Resources, rather than throwing.
	/// </summary>
	static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>(path);
	}

	//-----------------------------------------------------------------
	// OSR_Ingame: jobs-ingame.md §1.2 のマネージャーと自機、画面 (Game Canvas)
	//-----------------------------------------------------------------
	public static void Ingame()
	{
		// The MainCamera tag is what Camera.main looks for.
		GameObject camera = Add(null, "Main Camera", typeof(Camera), typeof(AudioListener), typeof(CameraPlayerTilt));
		camera.tag = "MainCamera";
		Add(null, "Main", typeof(Main), typeof(InputManagerOld));
		Add(null, "EventManager", typeof(EventManager));

		EffectManager effects = Add(null, "EffectManager", typeof(EffectManager)).GetComponent<EffectManager>();
		// Loads one prefab per EFFECT_ASSET_TYPE name from Effect/<name>, in the enum's value
		// order, so array position follows that order.
		effects.effectAssets = Enum.GetNames(typeof(EFFECT_ASSET_TYPE)).Select(n => Prefab("Effect/" + n)).ToArray();

		StageManager stage = Add(null, "StageManager", typeof(StageManager)).GetComponent<StageManager>();
		// Sorts Stage_Data values into three lists by name prefix. A value such as Stage_1 goes
		// only to stageList. EventStage_1 goes only to eventStageList, because it does not start
		// with Stage_. Stage_0_Editing is left out of all three.
		Stage_Data[] all = (Stage_Data[])Enum.GetValues(typeof(Stage_Data));
		SceneTable.Set(stage, "stageList", all.Where(s => s.ToString().StartsWith("Stage_") && s != Stage_Data.Stage_0_Editing).ToArray());
		SceneTable.Set(stage, "eventStageList", all.Where(s => s.ToString().StartsWith("EventStage_")).ToArray());
		SceneTable.Set(stage, "demoStageList", all.Where(s => s.ToString().StartsWith("DemoStage_")).ToArray());

		Add(null, "ActorManager", typeof(ActorManager));
		BulletManager bullets = Add(null, "BulletManager", typeof(BulletManager)).GetComponent<BulletManager>();
		// Takes every assetType except NONE, sorted by integer value, and loads each from
		// Bullet/<name>. The array index is the position among those values, not the value itself.
		bullets.bulletAssets = Enum.GetValues(typeof(bullet_assets.assetType)).Cast<bullet_assets.assetType>()
			.Where(t => t != bullet_assets.assetType.NONE).OrderBy(t => (int)t).Select(t => Prefab("Bullet/" + t)).ToArray();
		// 敵が撃てる範囲 (画面の少し外まで)
		SceneTable.Set(bullets, "_shotEnableRange", new BulletManager.RectRange { left = -9f, right = 9f, top = 5.5f, bottom = -5.5f });

		PickupManager pickups = Add(null, "PickupManager", typeof(PickupManager)).GetComponent<PickupManager>();
		pickups.coinAsset = Prefab("Pickup/coin");
		// pickUpAssets here and pickUpinfo_Assets below list the same five names in the same
		// order, so index i of each refers to the same pickup.
		pickups.pickUpAssets = new[] { "trunks", "healthUp", "brief", "bombUp", "bonus" }.Select(n => Prefab("Pickup/" + n)).ToArray();
		pickups.popUpMessageAsset = Prefab("Pickup/popUpMessage");
		pickups.pickUpinfo_Assets = Sprites("Ingame/PickupInfo", "trunks", "healthUp", "brief", "bombUp", "bonus");

		ScorePopUpManager popUps = Add(null, "ScorePopUpManager", typeof(ScorePopUpManager)).GetComponent<ScorePopUpManager>();
		SceneTable.Set(popUps, "_popUpScorePrefab", Prefab("Ingame/ScorePopUp"));
		SceneTable.Set(popUps, "_popUpBonusScorePrefab", Prefab("Ingame/ScorePopUpBonus"));

		// These four objects carry only their component; nothing on them is configured here.
		Add(null, "enemy_generator", typeof(enemy_generator));
		Add(null, "enemy_guns", typeof(enemy_guns));
		Add(null, "enemy_paths", typeof(enemy_paths));
		Add(null, "player_guns", typeof(player_guns));
		Add(null, "player_sprites", typeof(player_sprites)).GetComponent<player_sprites>().head = Sprites("Ingame/Player", Enum.GetNames(typeof(player_sprites.Head_Sprite)));
		option_assets options = Add(null, "option_assets", typeof(option_assets)).GetComponent<option_assets>();
		// optionAsset drops NONE, so its indices are shifted against the enum's, while
		// optionGunAsset keeps every option_Weapon name.
		options.optionAsset = Enum.GetNames(typeof(ActorOption.option_character)).Where(n => n != "NONE").Select(n => Prefab("option/" + n)).ToArray();
		options.optionGunAsset = Enum.GetNames(typeof(ActorOption.option_Weapon)).Select(n => Prefab("optionGun/" + n)).ToArray();
		// Loads three sprites, Ingame/enbullet4/0 to /2.
		Add(null, "bullet_assets", typeof(bullet_assets)).GetComponent<bullet_assets>().enbullet4 = Sprites("Ingame/enbullet4", 3);

		// 背景: 4 つの層。はじめは空の子を 1 つずつ持ち、季節の絵はアセットバンドルから読む
		Transform bg = Add(null, "BackgroundBase").transform;
		// For each of layer1 to layer4, the SpriteRenderer sits on the child empty, and
		// BackgroundScroller goes on its parent, the layer itself.
		for (int i = 1; i <= 4; i++) Add(bg, "layer" + i + "/empty", typeof(SpriteRenderer)).transform.parent.gameObject.AddComponent<BackgroundScroller>();
		// BackgroundBase is added only after all four layers exist under the root.
		bg.gameObject.AddComponent<BackgroundBase>();

		// 自機: 銃を持つ手、当たり判定 (子の collider)、難易度の的に触れる判定
		Transform player = Add(null, "Player").transform;
		// x = -5 puts the player inside the normal band set up below, which spans -7.0 to -2.4.
		player.localPosition = new Vector3(-5f, 0f, 0f);
		Add(player, "hand").transform.localPosition = new Vector3(0.6f, 0f, 0f);
		Add(player, "body", typeof(SpriteRenderer), typeof(MoveXTilt));
		// A trigger of radius 0.4 is the player's hit area; the difficultyCollider sphere below
		// keeps its default radius.
		SphereCollider body = Add(player, "collider", typeof(SphereCollider), typeof(ActorPlayer_collider)).GetComponent<SphereCollider>();
		body.isTrigger = true;
		body.radius = 0.4f;
		Add(player, "difficultyCollider", typeof(SphereCollider), typeof(DifficultyCollider)).GetComponent<SphereCollider>().isTrigger = true;
		ActorPlayer actor = player.gameObject.AddComponent<ActorPlayer>();
		// The player starts with the gun enabled and the level 1 straight gun.
		actor.isDisableGun = false;
		actor.equippedGun = player_guns.playerGun_Type.player_gun_straight_level1;
		Add(null, "EnemyManager");

		// 難易度の的 (名前が難易度になる): 画面を縦に 3 つに分けた帯。自機ははじめ normal の帯にいて、右へ飛んで hard、veryhard に入る
		Transform targets = Add(null, "Difficulty").transform;
		string[] names = { "normal", "hard", "veryhard" };
		var renderers = new System.Collections.Generic.List<SpriteRenderer>();
		for (int i = 0; i < names.Length; i++) {
			GameObject target = Add(targets, names[i], typeof(SpriteRenderer), typeof(BoxCollider));
			target.tag = "Difficulty";
			// Bands sit at x = -4.7, 0 and 4.7 relative to Difficulty. At width 4.6 they span
			// normal -7.0 to -2.4, hard -2.3 to 2.3 and veryhard 2.4 to 7.0, with a 0.1 gap
			// between bands. Height 7.4 around y 0.4 covers -3.3 to 4.1.
			target.transform.localPosition = new Vector3(-4.7f + 4.7f * i, 0.4f, 0f);
			target.GetComponent<BoxCollider>().size = new Vector3(4.6f, 7.4f, 1f);
			target.GetComponent<BoxCollider>().isTrigger = true;
			Add(target.transform, "courseText");
			renderers.Add(target.GetComponent<SpriteRenderer>());
		}
		// Renderers are added in the order of names, so spriteList index 0 is normal, 1 is hard
		// and 2 is veryhard. The component is fetched back from the difficultyCollider child made
		// for the player above.
		SceneTable.Set(player.Find("difficultyCollider").GetComponent<DifficultyCollider>(), "spriteList", renderers);

		// 画面
		Transform canvas = Add(null, "Game Canvas").transform;
		// The canvas is the only entry in canvasArray; the cast throws InvalidCastException unless
		// SceneTable.Add gave it a RectTransform.
		Add(null, "Canvas Manager", typeof(CanvasManager)).GetComponent<CanvasManager>().canvasArray = new[] { (RectTransform)canvas };
		Add(canvas, "Gauge_Player_Health/health", typeof(Image));
		Add(canvas, "Gauge_Player_Health/health_lower", typeof(Image));
		Add(canvas, "Gauge_Special_Health/health", typeof(Image));
		Add(canvas, "Player_UI/special_ok");
		Transform boss = Add(canvas, "Gauge_Boss_Health", typeof(Ingame_BossUI)).transform;
		Add(boss, "health", typeof(Image));
		// Four digit images, num0 to num3, are created under ingame_num before Ingame_PercentNum
		// is added to that parent.
		for (int i = 0; i < 4; i++) Add(boss, "ingame_num/num" + i, typeof(Image));
		boss.Find("ingame_num").gameObject.AddComponent<Ingame_PercentNum>();
		Add(canvas, "Gauge_Stage/health", typeof(Image));

		GameObject playerUI = Add(canvas, "Player_UI", typeof(Ingame_PlayerUI));
		Add(playerUI.transform, "face", typeof(Image));
		playerUI.AddComponent<Ingame_PlayerUI_Face>().faceSprites = Sprites("Ingame/Face", Enum.GetNames(typeof(Ingame_PlayerUI_Face.faceState)));

		// スコア (ingame_num の数字の絵) と月
		Transform info = Add(canvas, "Ingame_Stage_Info").transform;
		Add(info, "info", typeof(Text));
		// Eight digit images, num0 to num7, hold the score and are created before Ingame_Num and
		// Image_PopInY are added to their parent.
		for (int i = 0; i < 8; i++) Add(info, "ingame_num/num" + i, typeof(Image));
		info.Find("ingame_num").gameObject.AddComponent<Ingame_Num>();
		info.Find("ingame_num").gameObject.AddComponent<Image_PopInY>();
		Ingame_Stage_Info stageInfo = info.gameObject.AddComponent<Ingame_Stage_Info>();
		// Loads the month sprites Ingame/Month/0 to /23.
		SceneTable.Set(stageInfo, "monthSprite", Sprites("Ingame/Month", 24));

		// ボタン、ゲージ、難易度のカウントダウン
		Transform ui = Add(canvas, "IngameUI").transform;
		IngameUIManager uiManager = ui.gameObject.AddComponent<IngameUIManager>();
		SceneTable.Set(uiManager, "buttonPause", Add(ui, "ButtonPause", typeof(Image), typeof(Button)).GetComponent<Button>());
		SceneTable.Set(uiManager, "buttonSpecial", Add(ui, "ButtonSpecial", typeof(Image), typeof(Button)).GetComponent<Button>());
		SceneTable.Set(uiManager, "buttonSpecialFull", Add(ui, "ButtonSpecial/Full"));
		// Gauge_Stage was made as the parent of Gauge_Stage/health above, so Find gets it by name.
		SceneTable.Set(uiManager, "gaugeStage", canvas.Find("Gauge_Stage").gameObject);
		SceneTable.Set(uiManager, "gaugeBoss", boss.gameObject);
		// buttonDifficulty gets the world-space Difficulty root holding the three bands, not a
		// canvas object.
		SceneTable.Set(uiManager, "buttonDifficulty", targets.gameObject);
		SceneTable.Set(uiManager, "buttonDifficultyUI", Add(ui, "DifficultyUI"));
		Add(ui, "DifficultyUI/countDown", typeof(Text));
		// Eleven sprites: index d is the digit d for 0 to 9, and index 10 is %.
		SceneTable.Set(uiManager, "ingameNum", Sprites("Ingame/Num", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "%"));
		// Loads coin frames Ingame/Coin/0 to /7.
		uiManager.coinFrames = Sprites("Ingame/Coin", 8);

		ComboCounterController combo = Add(canvas, "ComboCounter", typeof(ComboCounterController)).GetComponent<ComboCounterController>();
		SceneTable.Set(combo, "numSprite", Sprites("Ingame/ComboNum", 10));
		// numSprite index equals the digit; numImage holds num0, num1 and num2 in that order.
		SceneTable.Set(combo, "numImage", Enumerable.Range(0, 3).Select(i => Add(combo.transform, "num/num" + i, typeof(Image)).GetComponent<Image>()).ToArray());
		// カットイン (本体の文字は出ている間だけダンプに出る)
		Cutin_Warning warning = Add(canvas, "Cutin_Warning", typeof(Cutin_Warning)).GetComponent<Cutin_Warning>();
		// Cutin_Warning's cutinRoot is passed as a GameObject, while Cutin_StageClear's below is
		// passed as a Transform.
		SceneTable.Set(warning, "cutinRoot", Add(warning.transform, "cutinRoot"));
		Add(warning.transform, "cutinRoot/Text", typeof(Text)).GetComponent<Text>().text = "WARNING";
		Cutin_StageClear clear = Add(canvas, "Cutin_StageClear", typeof(Cutin_StageClear)).GetComponent<Cutin_StageClear>();
		SceneTable.Set(clear, "cutinRoot", Add(clear.transform, "cutinRoot").transform);
		Add(clear.transform, "cutinRoot/Text", typeof(Text)).GetComponent<Text>().text = "STAGE CLEAR";
		Add(canvas, "IngamePopUp", typeof(IngamePopUp));

		ClimaxBgController climax = Add(null, "ClimaxBg", typeof(ClimaxBgController)).GetComponent<ClimaxBgController>();
		// bgRender holds bg0, then bg1.
		SceneTable.Set(climax, "bgRender", new[] { Add(climax.transform, "bg0", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Add(climax.transform, "bg1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() });
		Add(null, "StoryBossEncount/Story", typeof(Story));
	}

	//-----------------------------------------------------------------
	// OSR_ResultScreen: 領収書 (スコア、ボーナス率、デン、所持デン)、報酬動画のボタン、閉じる
	//-----------------------------------------------------------------
	public static void ResultScreen()
	{
		Transform result = Add(null, "Canvas/ResultScreen", typeof(ResultScreenController)).transform;
		ResultScreenController c = result.GetComponent<ResultScreenController>();
		SceneTable.HelpButton(result, HelpButtonController.HelpMode.Result);
		// Each of the five names is both the child under Receipt and the controller field it is
		// stored in; for example, Receipt/Money goes to Money.
		foreach (string field in new[] { "Coins", "Rate", "Num", "Text", "Money" })
			SceneTable.Set(c, field, Add(result, "Receipt/" + field, typeof(Text)).GetComponent<Text>());
		SceneTable.Set(c, "Receipt", Add(result, "Receipt", typeof(CanvasGroup)).GetComponent<CanvasGroup>());
		// 領収書が出るアニメーション (AlphaAnimation): 終わりのイベントで testTypeWrite が金額を打ち出していく
		Animation anim = result.gameObject.AddComponent<Animation>();
		anim.clip = new AnimationClip { name = "AlphaAnimation" };
		// Animation events call methods on components of the object that plays the clip, so
		// testTypeWrite is looked for on the ResultScreen object, one second in.
		anim.clip.AddEvent(new AnimationEvent { time = 1f, functionName = "testTypeWrite" });
		SceneTable.Set(c, "anim", anim);
		GameObject best = Add(result, "Receipt/Best");
		Add(best.transform, "Text", typeof(Text)).GetComponent<Text>().text = "BEST";
		// Best, MileageIcon and RankUp all start inactive.
		best.SetActive(false);
		SceneTable.Set(c, "Best", best);
		GameObject mileage = Add(result, "Receipt/MileageIcon");
		mileage.SetActive(false);
		SceneTable.Set(c, "MileageIcon", mileage);
		GameObject video = Add(result, "RewardVideoButton", typeof(Button));
		Add(video.transform, "Text", typeof(Text)).GetComponent<Text>().text = "動画を見て報酬をもらう";
		SceneTable.Set(c, "RewardVideoButton", video);
		GameObject rankUp = Add(result, "RankUp", typeof(RankUpController));
		rankUp.SetActive(false);
		// RankUp is stored as its RankUpController component rather than as the GameObject.
		SceneTable.Set(c, "RankUp", rankUp.GetComponent<RankUpController>());
		Add(result, "ExitButton/Text", typeof(Text)).GetComponent<Text>().text = "閉じる";
		// The result screen also makes sure the Chartboost object exists.
		Chartboost();
	}

	// Chartboost SDK のオブジェクト "Chartboost" (ゲームの SetChartBoost が載る): SDK と同じく 1 つだけで、シーンを越えて残る
	public static void Chartboost()
	{
		// GameObject.Find sees only active objects named Chartboost. DontDestroyOnLoad keeps the
		// first one through scene loads, so later calls find it and add nothing.
		if (GameObject.Find("Chartboost") == null) UnityEngine.Object.DontDestroyOnLoad(Add(null, "Chartboost", typeof(SetChartBoost)));
	}

	//-----------------------------------------------------------------
	// OSR_OptionSelect: 出撃に連れていくフレンド (応援キャラ) を 2 人まで選ぶ。
	// マイページ (主人公のプロフィールとコメント) と、フレンドの一覧 (Content に Item を並べる)
	//-----------------------------------------------------------------
	public static void OptionSelect()
	{
		Transform root = Add(null, "Canvas/OptionSelect", typeof(OptionSelectController)).transform;
		OptionSelectController c = root.GetComponent<OptionSelectController>();

		// フェイスヒップブックの文章 (シーンにあるデータ): FaceHipBook の画面と同じ空のデータ
		SceneTable.Set(c, "manager", SceneTable.FHB(root));

		// Each of the eight names is both the Text child under MyPage and the controller field.
		// The loop also creates MyPage itself, which the Find after it depends on.
		foreach (string field in new[] { "Name", "Age", "Mater", "Favorite", "Hip", "SelfIntroduction", "Title", "Coment" })
			SceneTable.Set(c, field, Add(root, "MyPage/" + field, typeof(Text)).GetComponent<Text>());
		SceneTable.Set(c, "MyPage", root.Find("MyPage").gameObject);
		GameObject signUp = Add(root, "SignUpList");
		// The friend list starts hidden, and List and Content are made under it.
		signUp.SetActive(false);
		SceneTable.Set(c, "SignUpList", signUp);
		SceneTable.Set(c, "List", Add(signUp.transform, "List"));
		SceneTable.Set(c, "Content", Add(signUp.transform, "List/Content"));

		// 一覧の 1 行 (Instantiate の元): 名前、返信、能力と弾のアイコン
		GameObject item = Add(root, "Item", typeof(Image), typeof(Button));
		// The row template is inactive so it never shows itself. ShotIconSprite index follows the
		// option_Weapon names in value order.
		item.SetActive(false);
		FriendListContainer row = item.AddComponent<FriendListContainer>();
		SceneTable.Set(row, "ShotIconSprite", Sprites("Menu/FHB/ShotIcon", Enum.GetNames(typeof(ActorOption.option_Weapon))));
		SceneTable.Set(c, "Item", item);

		// Button labels are set through SceneTable.Add directly, the same call the Add wrapper
		// makes.
		SceneTable.Add(root, "MyPage/SignUpListButton/Text", typeof(Text)).GetComponent<Text>().text = "フレンドを選ぶ";
		SceneTable.Add(root, "StartButton/Text", typeof(Text)).GetComponent<Text>().text = "出撃";
		SceneTable.Add(root, "CloseButton/Text", typeof(Text)).GetComponent<Text>().text = "×";
	}
}
