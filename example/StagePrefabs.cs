// プレハブ表のステージの部分: ステージの並び、敵の出現 (ジェネレーター)、敵、経路、銃、弾、拾うもの、ウィンドウ。
// 絵は空。値はステージが遊べるだけの最も素直なもの (敵の速さ・体力・点数はサーバーのマスターデータが上書きする)
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register fills EngineHost.Prefabs with factory lambdas keyed by folder-style paths such as
/// "enemy/" or "Bullet/" plus a name. Each lambda builds a new GameObject only when it is invoked,
/// using the private builders below, so nothing is created at registration time.
/// </summary>
public static class StagePrefabs
{
	/// <summary>
	/// Builds an object with no parent by passing null as the parent transform to
	/// EngineHost.Create.
	/// </summary>
	static GameObject Create(string name, params Type[] components)
	{
		return EngineHost.Create(name, null, components);
	}

	/// <summary>
	/// Does the same as Create, but attaches the new object under the given parent's transform.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		return EngineHost.Create(name, parent.transform, components);
	}

	/// <summary>
	/// Every collider made here is a trigger sphere. The caller gets the collider back so it can
	/// adjust it further if needed.
	/// </summary>
	static SphereCollider Trigger(GameObject go, float radius)
	{
		SphereCollider c = go.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = radius;
		return c;
	}

	/// <summary>
	/// Loads sprites named "0" through "9" from the folder, so index i holds digit i.
	/// Resources.Load gives null for a missing sprite, so a slot can be null.
	/// </summary>
	static Sprite[] Numbers(string folder)
	{
		return Enumerable.Range(0, 10).Select(i => Resources.Load<Sprite>(folder + "/" + i)).ToArray();
	}

	// 各月のステージ: 雑魚のジェネレーターを 4 秒おきに。最後の 2 つはボスのもの (ボスの前の一群とボス)
	static readonly enemy_generator.enemyGenerator_Type[] s_Bosses = {
		enemy_generator.enemyGenerator_Type.gen_boss_a, enemy_generator.enemyGenerator_Type.gen_boss_b, enemy_generator.enemyGenerator_Type.gen_boss_c,
		enemy_generator.enemyGenerator_Type.gen_boss_d, enemy_generator.enemyGenerator_Type.gen_boss_e, enemy_generator.enemyGenerator_Type.gen_boss_f,
		enemy_generator.enemyGenerator_Type.gen_boss_g,
	};

	/// <summary>
	/// The month comes from the first "_digits_" run in the name, so "x_03_y" gives 3. With no
	/// match it stays 1. The result holds 8 entries: six small-enemy groups, one bonus group after
	/// the third, and one boss.
	/// </summary>
	static GameObject StagePrefab(string name)
	{
		GameObject go = Create(name, typeof(Stage));
		int month = 1;
		var m = System.Text.RegularExpressions.Regex.Match(name, @"_(\d+)_");
		if (m.Success) month = int.Parse(m.Groups[1].Value);
		// Enumerates the generator types in declaration order. The small and bonus lists split
		// them by the "gen_enemy_24" prefix. The modulo below needs each list to be non-empty, or
		// it divides by zero.
		enemy_generator.enemyGenerator_Type[] all = Enum.GetValues(typeof(enemy_generator.enemyGenerator_Type)).Cast<enemy_generator.enemyGenerator_Type>().ToArray();
		enemy_generator.enemyGenerator_Type[] small = all.Where(g => g.ToString().StartsWith("gen_enemy_") && !g.ToString().StartsWith("gen_enemy_24")).ToArray();
		enemy_generator.enemyGenerator_Type[] bonus = all.Where(g => g.ToString().StartsWith("gen_enemy_24")).ToArray();
		var list = new System.Collections.Generic.List<Stage.StageData>();
		// 月ごとに 3 種類ずつずらした雑魚の 6 群、その間にボーナスの敵
		for (int i = 0; i < 6; i++) {
			// Each month's start moves three types along the small list. For example, month 2 with
			// i = 0 reads index (3+0) % small.Length. The first group waits 1 second and the later
			// groups wait 4.
			list.Add(new Stage.StageData { startDelay = i == 0 ? 1f : 4f, generator = small[((month - 1) * 3 + i) % small.Length] });
			// The bonus group goes in right after the third small group, with a shorter 2-second
			// delay.
			if (i == 2) list.Add(new Stage.StageData { startDelay = 2f, generator = bonus[(month - 1) % bonus.Length] });
		}
		// The boss index wraps over the seven entries, so month 8 gets gen_boss_a again.
		list.Add(new Stage.StageData { startDelay = 4f, generator = s_Bosses[(month - 1) % s_Bosses.Length] });
		go.GetComponent<Stage>().stageData = list.ToArray();
		return go;
	}

	// 3 種に 1 種の敵がアイテムを運ぶ (倒すと落とす)
	static bool Drops(ActorManager.enemyAsset kind)
	{
		// Uses the enum's underlying value: values 2, 5, 8 and so on drop an item. The generator
		// and the enemy both use this rule, so a dropping kind is spawned alone and carries the
		// item.
		return (int)kind % 3 == 2;
	}

	// 雑魚のジェネレーター: 名前の敵を 4 体、0.6 秒おきに (アイテムを運ぶ敵は 1 体だけ)。名前の下側 (Low, Down, Bottom) は低い経路
	static GameObject GeneratorPrefab(string name)
	{
		// The name is expected to look like gen_enemy_NN_suffix. Enum.Parse throws if "enemy_"
		// plus the third segment is not an enemyAsset member.
		GameObject go = Create(name, typeof(EnemyGenerator));
		EnemyGenerator gen = go.GetComponent<EnemyGenerator>();
		string[] parts = name.Split('_');	// gen_enemy_NN_...
		string kind = "enemy_" + parts[2];
		// Segment 23 has two assets: a name ending in Bottom uses enemy_23b, and any other ending
		// uses enemy_23a.
		if (parts[2] == "23") kind = name.EndsWith("Bottom") ? "enemy_23b" : "enemy_23a";
		gen.selectedEnemy = (ActorManager.enemyAsset)Enum.Parse(typeof(ActorManager.enemyAsset), kind);
		gen.equippedEnemyGun = enemy_guns.enemyGun_Type.Fwd_1Way;
		// The suffixes Low, Down and Bottom all select the low straight path; every other suffix
		// selects the high one.
		bool low = name.EndsWith("Low") || name.EndsWith("Down") || name.EndsWith("Bottom");
		enemy_paths.enemyPath_Type path = low ? enemy_paths.enemyPath_Type.path_enemy_02_straight_Low : enemy_paths.enemyPath_Type.path_enemy_02_straight_High;
		// Creates 1 entry for a dropping kind and 4 entries otherwise. The first entry has delay
		// 0, each later one 0.6, and all share the same path.
		gen.generatorData = Enumerable.Range(0, Drops(gen.selectedEnemy) ? 1 : 4).Select(i => new EnemyGenerator.EnemyGeneratorData { delay = i == 0 ? 0f : 0.6f, selectedPath = path }).ToArray();
		return go;
	}

	// 敵: 根に当たり判定 (トリガー)、銃を持つ手、絵。enemy_24 はボーナスの敵
	static GameObject EnemyPrefab(string name)
	{
		// The name must be an enemyAsset member. enemy_24 gets the bonus actor component instead
		// of the plain one.
		ActorManager.enemyAsset kind = (ActorManager.enemyAsset)Enum.Parse(typeof(ActorManager.enemyAsset), name);
		GameObject go = Create(name, kind == ActorManager.enemyAsset.enemy_24 ? typeof(ActorEnemyBonus) : typeof(ActorEnemy));
		Trigger(go, 0.6f);
		// The hand sits 0.6 to the left, which is the trigger radius set just above.
		Child(go, "hand").transform.localPosition = new Vector3(-0.6f, 0f, 0f);
		Child(go, "body", typeof(SpriteRenderer));
		ActorEnemy enemy = go.GetComponent<ActorEnemy>();
		enemy.defaultEnemyData = new ActorEnemy.EnemyData { isDropItem = Drops(kind) };
		return go;
	}

	// 経路: 画面の右の外から左へまっすぐ、画面の外で消える
	static GameObject PathPrefab(string name)
	{
		GameObject go = Create(name, typeof(ActorPath));
		ActorPath path = go.GetComponent<ActorPath>();
		// Only a name ending exactly in "Low" gets y = -1.5. Every other path name, including Down
		// or Bottom endings, gets 1.5.
		float y = name.EndsWith("Low") ? -1.5f : 1.5f;
		path.startPos = new Vector3(9f, y, 0f);
		// A single segment of (-19, 0, 0) with event time 0, after which the final event DIE
		// removes the actor.
		path.pathData = new[] { new ActorPath.PathData { path = new Vector3(-19f, 0f, 0f), eventTime = 0f } };
		path.finalEvent = ActorPath.MoveFinalEvent.DIE;
		return go;
	}

	/// <summary>
	/// A shared gun builder that other tables can reach because it is internal. The defaults ways =
	/// 1 and wayAngle = 0 give a single shot, and lockAngle keeps the muzzle at the given angle.
	/// </summary>
	internal static GameObject Gun(string name, bullet_assets.assetType bullet, float angle, float speed, float reload, int ways = 1, float wayAngle = 0f)
	{
		GameObject go = Create(name, typeof(Muzzle_Shot));
		Muzzle_Shot gun = go.GetComponent<Muzzle_Shot>();
		gun.bullet = bullet;
		gun.degreesAngle = angle;
		gun.shotSpeed = speed;
		gun.reloadSpeed = reload;
		gun.noOfWay = ways;
		gun.multiWayAngle = wayAngle;
		gun.MuzzleRotateType = Muzzle_Shot.angleType.lockAngle;
		return go;
	}

	// 自機の銃 (速さ・間隔・威力はサーバーの player_shot を player_guns が入れる)。ワイドは 3〜5 方向
	static GameObject PlayerGunPrefab(string name)
	{
		if (name.Contains("wide")) {
			// The last character is read as a digit level. The bullet offset is capped at 2, so
			// "..._wide3" uses plbullet2_s + 2 with 5 ways, while levels 1 and 2 use 3 ways. This
			// relies on the bullet enum members being consecutive.
			int level = name.Last() - '0';
			return Gun(name, bullet_assets.assetType.plbullet2_s + Math.Min(level - 1, 2), 0f, 12f, 0.15f, level < 3 ? 3 : 5, 30f);
		}
		// The continue-power gun fires the large bullet five ways across 40 degrees, faster and
		// with a shorter reload.
		if (name.EndsWith("continue_power")) return Gun(name, bullet_assets.assetType.plbullet1_l, 0f, 14f, 0.1f, 5, 40f);
		// Offset is the last digit minus 1, capped at 2: "...1" uses plbullet1_s and "...3" or
		// higher uses plbullet1_s + 2.
		return Gun(name, bullet_assets.assetType.plbullet1_s + Math.Min(name.Last() - '1', 2), 0f, 12f, 0.15f);
	}

	// 弾: Bullet と当たり判定と絵
	static GameObject BulletPrefab(string name)
	{
		// The name must be an assetType member. Only enbullet4 gets the extra animation component.
		// Player bullets deal 5 damage and all others deal 10, and every bullet starts with health
		// 5.
		bullet_assets.assetType type = (bullet_assets.assetType)Enum.Parse(typeof(bullet_assets.assetType), name);
		GameObject go = Create(name, typeof(SpriteRenderer), typeof(Bullet));
		if (type == bullet_assets.assetType.enbullet4) go.AddComponent<enbullet4_animation>();
		Bullet bullet = go.GetComponent<Bullet>();
		bullet.bulletAsset = type;
		bullet.defaultBulletData = new Bullet.BulletData { damage = bullet_assets.IsPlayerBullet(type) ? 5 : 10, health = 5f };
		Trigger(go, 0.2f);
		return go;
	}

	static GameObject PickupPrefab(string name)
	{
		// The coin has a 0.3 trigger and popUpMessage has no collider. Every other name is parsed
		// as a PickupItem_Type, so each name passed in from Register must be a member of that
		// enum.
		if (name == "coin") {
			GameObject coin = Create(name, typeof(SpriteRenderer), typeof(PickupCoin));
			Trigger(coin, 0.3f);
			return coin;
		}
		if (name == "popUpMessage") return Create(name, typeof(SpriteRenderer), typeof(ItemPopUpMessage));
		GameObject go = Create(name, typeof(SpriteRenderer), typeof(PickupItem));
		go.GetComponent<PickupItem>().itemType = (PickupManager.PickupItem_Type)Enum.Parse(typeof(PickupManager.PickupItem_Type), name);
		Trigger(go, 0.5f);
		return go;
	}

	// ウィンドウの文字 (プレハブにある表示)
	static void Label(GameObject window, string path, string text)
	{
		// Creates or looks up the child at path + "/Text" under the window and sets the label on
		// its Text component.
		SceneTable.Add(window.transform, path + "/Text", typeof(Text)).GetComponent<Text>().text = text;
	}

	public static void Register()
	{
		// Each loop copies the value into a local name so that each lambda captures its own value.
		foreach (string n in Enum.GetNames(typeof(Stage_Data))) {
			string name = n;
			EngineHost.Prefabs["Stage_Data/" + name] = () => StagePrefab(name);
		}
		foreach (string n in Enum.GetNames(typeof(enemy_generator.enemyGenerator_Type)).Where(g => g.StartsWith("gen_enemy_"))) {
			string name = n;
			EngineHost.Prefabs["enemyGenerator/" + name] = () => GeneratorPrefab(name);
		}
		// Registers only enemy kinds whose value is below boss_Start.
		foreach (ActorManager.enemyAsset k in Enum.GetValues(typeof(ActorManager.enemyAsset)).Cast<ActorManager.enemyAsset>().Where(e => e < ActorManager.enemyAsset.boss_Start)) {
			string name = k.ToString();
			EngineHost.Prefabs["enemy/" + name] = () => EnemyPrefab(name);
		}
		foreach (string n in Enum.GetNames(typeof(enemy_paths.enemyPath_Type))) {
			string name = n;
			EngineHost.Prefabs["enemyPath/" + name] = () => PathPrefab(name);
		}
		// The single enemy gun fires enbullet1_s at 180 degrees, facing the opposite way from the
		// player guns' 0.
		EngineHost.Prefabs["enemyGun/Fwd_1Way"] = () => Gun("Fwd_1Way", bullet_assets.assetType.enbullet1_s, 180f, 4f, 1.5f);
		foreach (string n in Enum.GetNames(typeof(player_guns.playerGun_Type))) {
			string name = n;
			EngineHost.Prefabs["playerGun/" + name] = () => PlayerGunPrefab(name);
		}
		// 必殺技のレーザー (ストレートのとき): 光、胴、先の絵と、ビームの当たり判定 (敵の弾を消す)
		EngineHost.Prefabs["playerGun/player_gun_laser"] = () => {
			GameObject go = Create("player_gun_laser", typeof(Muzzle_PlayerLaser));
			go.transform.localPosition = new Vector3(0.8f, 0f, 0f);
			go.GetComponent<Muzzle_PlayerLaser>().defaultLaserData = new Muzzle_PlayerLaser.PlayerLaserData();
			Child(go, "particlesBlue").SetActive(false);
			foreach (string part in new[] { "pllazer_root1", "pllazer_body", "pllazer_top" }) Child(go, part, typeof(SpriteRenderer));
			GameObject beam = Child(go, "collider", typeof(BoxCollider), typeof(Muzzle_PlayerLaser_collider));
			beam.GetComponent<BoxCollider>().isTrigger = true;
			beam.GetComponent<BoxCollider>().center = new Vector3(7.5f, 0f, 0f);
			beam.GetComponent<BoxCollider>().size = new Vector3(15f, 1f, 1f);
			return go;
		};
		// 応援キャラ: 自機の後を付いて飛び、弾の種類 (マスターデータの shot_type) の銃で撃つ
		foreach (ActorOption.option_character o in Enum.GetValues(typeof(ActorOption.option_character)).Cast<ActorOption.option_character>().Where(o => o != ActorOption.option_character.NONE)) {
			ActorOption.option_character option = o;
			EngineHost.Prefabs["option/" + option] = () => {
				GameObject go = Create(option.ToString(), typeof(SpriteRenderer), typeof(ActorOption));
				Trigger(go, 0.4f);
				var sd = Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.OptionChara) as Net.SD_OptionChara;
				Net.SD_OptionChara.OptionStatus status = sd != null ? sd.GetStatus((Defines.FriendID)option) : null;
				go.GetComponent<ActorOption>().optionData = new ActorOption.OptionData {
					characterName = option.ToString(),
					weaponName = status != null ? (ActorOption.option_Weapon)status.shot_type : ActorOption.option_Weapon.NORMAL,
					supportType = status != null ? (ActorOption.OptionSkill)status.support_type : ActorOption.OptionSkill.ShotAtk_PercentUp,
					supportAdd = status != null ? status.support_val : 0f };
				return go;
			};
		}
		// The four option guns share op_bullet and differ only in speed, reload time and spread:
		// 1, 2 or 3 ways.
		EngineHost.Prefabs["optionGun/NORMAL"] = () => Gun("NORMAL", bullet_assets.assetType.op_bullet, 0f, 10f, 0.4f);
		EngineHost.Prefabs["optionGun/VSHOT"] = () => Gun("VSHOT", bullet_assets.assetType.op_bullet, 0f, 10f, 0.5f, 2, 20f);
		EngineHost.Prefabs["optionGun/THREE_WAY"] = () => Gun("THREE_WAY", bullet_assets.assetType.op_bullet, 0f, 10f, 0.6f, 3, 30f);
		EngineHost.Prefabs["optionGun/DORAN_GUN"] = () => Gun("DORAN_GUN", bullet_assets.assetType.op_bullet, 0f, 14f, 0.2f);
		// Every bullet type except NONE gets a factory.
		foreach (string n in Enum.GetNames(typeof(bullet_assets.assetType)).Where(b => b != "NONE")) {
			string name = n;
			EngineHost.Prefabs["Bullet/" + name] = () => BulletPrefab(name);
		}
		// This fixed list must match the names PickupPrefab understands.
		foreach (string n in new[] { "coin", "trunks", "healthUp", "brief", "bombUp", "bonus", "popUpMessage" }) {
			string name = n;
			EngineHost.Prefabs["Pickup/" + name] = () => PickupPrefab(name);
		}
		// ポーズ: 続ける・帰宅する、確かめる「はい・いいえ」
		EngineHost.Prefabs["Menu/Prefab/PauseWindow"] = () => {
			GameObject go = Create("PauseWindow", typeof(PauseWindowController));
			PauseWindowController c = go.GetComponent<PauseWindowController>();
			GameObject window = Child(go, "_windowTransform");
			SceneTable.Set(c, "_windowTransform", window.transform);
			SceneTable.Set(c, "_messageText", Child(window, "_messageText", typeof(Text)).GetComponent<Text>());
			// This finds _messageText because it is still the only Text child at this point. If
			// the button labels were created before this line, one of them would be found instead.
			c.GetComponentInChildren<Text>().text = "ポーズ中";
			GameObject buttons1 = Child(window, "_buttonRoot1");
			Label(buttons1, "ContinueButton", "続ける");
			Label(buttons1, "RetireButton", "帰宅する");
			GameObject buttons2 = Child(window, "_buttonRoot2");
			Label(buttons2, "YesButton", "はい");
			Label(buttons2, "NoButton", "いいえ");
			// Only the first button row (continue or retire) shows at first. The yes/no
			// confirmation row starts hidden.
			buttons2.SetActive(false);
			SceneTable.Set(c, "_buttonRoot1", buttons1);
			SceneTable.Set(c, "_buttonRoot2", buttons2);
			return go;
		};
		// コンティニュー: ジュエルを 1 つ使う前と後の数
		EngineHost.Prefabs["Menu/Prefab/ContinueWindow"] = () => {
			GameObject go = Create("ContinueWindow", typeof(ContinueWindowController));
			ContinueWindowController c = go.GetComponent<ContinueWindowController>();
			GameObject window = Child(go, "_windowTransform");
			SceneTable.Set(c, "_windowTransform", window.transform);
			Label(window, "Message", "ジュエルを1個使ってコンティニューしますか？");
			SceneTable.Set(c, "_jewelBeforeText", Child(window, "_jewelBeforeText", typeof(Text)).GetComponent<Text>());
			SceneTable.Set(c, "_jewelAfterText", Child(window, "_jewelAfterText", typeof(Text)).GetComponent<Text>());
			Label(window, "YesButton", "はい");
			Label(window, "NoButton", "いいえ");
			return go;
		};
		// Creates 4 score digit renderers and 3 multiplier digit renderers, all sharing the ten
		// digit sprites.
		EngineHost.Prefabs["Ingame/ScorePopUp"] = () => {
			GameObject go = Create("ScorePopUp", typeof(ScorePopUp));
			ScorePopUp p = go.GetComponent<ScorePopUp>();
			SceneTable.Set(p, "NumberSprite", Numbers("Ingame/ScoreNum"));
			SceneTable.Set(p, "ScoreRenderer", Enumerable.Range(0, 4).Select(i => Child(go, "score" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray());
			SceneTable.Set(p, "MulRenderer", Enumerable.Range(0, 3).Select(i => Child(go, "mul" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray());
			return go;
		};
		// The bonus popup holds 6 score digits under a single root transform, which is also stored
		// on the component.
		EngineHost.Prefabs["Ingame/ScorePopUpBonus"] = () => {
			GameObject go = Create("ScorePopUpBonus", typeof(ScorePopUpBonus));
			ScorePopUpBonus p = go.GetComponent<ScorePopUpBonus>();
			GameObject root = Child(go, "root");
			SceneTable.Set(p, "NumberSprite", Numbers("Ingame/ScoreNum"));
			SceneTable.Set(p, "ScoreRenderer", Enumerable.Range(0, 6).Select(i => Child(root, "score" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>()).ToArray());
			SceneTable.Set(p, "ScoreRoot", root.transform);
			return go;
		};
	}
}
