// ボスのプレハブ表: enemyGenerator/gen_boss_* (EnemySpecialGenerator がボスのプレハブを持つ)、ボスの銃 enemyGun/Boss_*、
// ボスを出す場面に置かれているスプライトの入れ物 (boss_b/c/e_sprites)。
// ボスの本体 (ルート) は Unity のプレハブと同じ普通のオブジェクト: 無い子は見つからず、エンジンのコンポーネントも勝手には付かない
// (ActorBase.Awake は本体にコライダーが無ければ、子のコライダーごとに Image_FlashEffect を付ける)。部品の中身は空のプレースホルダー
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each entry this class registers is a factory delegate, so a fresh boss, gun or generator
/// hierarchy is built every time a registered key is invoked, not once at registration.
/// </summary>
public static class BossPrefabs
{
	/// <summary>
	/// Shared by Make and the field lookups so that private serialized fields can be reached;
	/// static fields are excluded, so a static or misspelled name makes GetField return null and
	/// the following SetValue throws NullReferenceException.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// Creates the boss root with no parent and adds the listed components in order; an empty list
	/// leaves a bare object.
	/// </summary>
	static GameObject Root(string name, params Type[] components)
	{
		var go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// SceneTable.Add reuses any child already at each path segment, so two calls with overlapping
	/// paths share the same intermediate objects instead of duplicating them.
	/// </summary>
	static GameObject Part(GameObject root, string path, params Type[] components)
	{
		return SceneTable.Add(root.transform, path, components);
	}

	/// <summary>
	/// The size vector is read per collider kind: a BoxCollider takes it as its full size, and a
	/// SphereCollider takes half of size.x as its radius, so (1.2, 1.2, 1.2) gives radius 0.6. Any
	/// other collider type keeps its default shape.
	/// </summary>
	static T Trigger<T>(GameObject go, Vector3 size, bool enabled = true) where T : Collider
	{
		T c = go.AddComponent<T>();
		c.isTrigger = true;
		// Passing enabled = false builds a collider that stays off until some other code enables
		// it.
		c.enabled = enabled;
		if (c is BoxCollider box) box.size = size;
		if (c is SphereCollider sphere) sphere.radius = size.x * 0.5f;
		return c;
	}

	/// <summary>
	/// Position is local to the parent and z is always forced to 0; the same object is returned so
	/// calls can be chained around Part.
	/// </summary>
	static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// インスペクターの値: シリアライズされるクラス (private の入れ子も) を名前と値の組で作る
	static object Make(Type type, params object[] nameValues)
	{
		// The second argument allows non-public constructors, so private nested serialized classes
		// can be instantiated.
		object o = Activator.CreateInstance(type, true);
		// nameValues alternates field name and value, so it must have an even length (an odd one
		// throws IndexOutOfRangeException at the last name). Each value must match the field's
		// type exactly; 10f + 15f * j is a float, so the field must be a float.
		for (int i = 0; i < nameValues.Length; i += 2) type.GetField((string)nameValues[i], Fields).SetValue(o, nameValues[i + 1]);
		return o;
	}

	static Array MakeArray(Type element, params object[] items)
	{
		// The element type is only known at runtime here, so the array is built through
		// reflection; every item must be assignable to that element type or SetValue throws.
		Array a = Array.CreateInstance(element, items.Length);
		for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
		return a;
	}

	// ジェネレーターのプレハブ: ボスのプレハブ (Resources の外のアセット。ここでは enemySpecial/ の下に置く) を参照する
	static void Generator(enemy_generator.enemyGenerator_Type type, string bossName, Func<GameObject> boss, Vector3 startPos)
	{
		// The boss factory is stored under exactly the key the generator later passes to
		// Resources.Load, so bossName must match letter for letter (Boss_a versus boss_d).
		EngineHost.Prefabs["enemySpecial/" + bossName] = boss;
		// Keyed by the enum name, for example enemyGenerator/gen_boss_a.
		EngineHost.Prefabs["enemyGenerator/" + type] = () => {
			GameObject gen = EngineHost.Create(type.ToString(), null, typeof(EnemySpecialGenerator));
			var data = new EnemySpecialGenerator.EnemySpecialGeneratorData();
			data.delay = 1f;
			// The boss is only loaded when this generator factory runs, not at registration, so
			// Register's call order does not matter. The boss root must carry a component derived
			// from ActorEnemySpecial, or enemy is null.
			data.enemy = Resources.Load<GameObject>("enemySpecial/" + bossName).GetComponent<ActorEnemySpecial>();
			// Every generator except gen_boss_f passes (8, 0, 0).
			data.startPos = startPos;
			// The whole data object is replaced rather than edited field by field.
			gen.GetComponent<EnemySpecialGenerator>().generatorData = data;
			return gen;
		};
	}

	public static void Register()
	{
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_a, "Boss_a", BossA, new Vector3(8f, 0f, 0f));
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_b, "Boss_b", BossB, new Vector3(8f, 0f, 0f));
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_c, "Boss_c", BossC, new Vector3(8f, 0f, 0f));
		// The three boss_d variants share one builder; gen_boss_d and gen_boss_d_df differ only in
		// root name and both use the plain gun set.
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_d, "boss_d", () => BossD("boss_d", ""), new Vector3(8f, 0f, 0f));
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_d_df, "boss_d_df", () => BossD("boss_d_df", ""), new Vector3(8f, 0f, 0f));
		// The "_bakabon" suffix makes BossD parse gun names such as Boss_D_Easy_Burst_bakabon, so
		// the enum must contain every suffixed name.
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_d_bakabon, "boss_d_bakabon", () => BossD("boss_d_bakabon", "_bakabon"), new Vector3(8f, 0f, 0f));
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_e, "boss_e", BossE, new Vector3(8f, 0f, 0f));
		// boss_f は Awake で本体を原点に置き、風船 (container) を動かす
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_f, "boss_f", BossF, Vector3.zero);
		Generator(enemy_generator.enemyGenerator_Type.gen_boss_g, "boss_g", BossG, new Vector3(8f, 0f, 0f));

		// Boss_c の前を横切る影 (boss_c_sprites.foreGroundBossC)
		EngineHost.Prefabs["enemySpecial/boss_c_foreground"] = () => {
			// The foreground is a separate enemySpecial entry; IngameObjects later loads it by
			// this same key into boss_c_sprites.
			GameObject fg = EngineHost.Create("boss_c_foreground", null, typeof(SpriteRenderer), typeof(boss_c_foreground));
			// It starts 13 units to the left of its parent's origin and is offset to z -1, apart
			// from the boss parts, which At keeps at z 0.
			fg.transform.localPosition = new Vector3(-13f, 0f, -1f);
			return fg;
		};
		// 目や口から出るレーザー (Muzzle_EnemyLaser)。光の帯の当たりは自機の弾を消す
		EngineHost.Prefabs["enemyGun/enemy_gun_laser"] = () => {
			GameObject laser = EngineHost.Create("enemy_gun_laser", null, typeof(Muzzle_EnemyLaser));
			// The root sprite sits directly under the laser object, while the beam parts share one
			// intermediate "beam" object.
			SceneTable.Add(laser.transform, "enlazer_root", typeof(SpriteRenderer));
			// SceneTable.Add creates the empty "beam" parent on first use; the later beam/ paths
			// find it and reuse it.
			GameObject body = SceneTable.Add(laser.transform, "beam/enlazer_body", typeof(SpriteRenderer), typeof(Muzzle_EnemyLaser_collider));
			// A thin 1 x 0.3 box trigger on the beam body, next to Muzzle_EnemyLaser_collider.
			Trigger<BoxCollider>(body, new Vector3(1f, 0.3f, 1f));
			SceneTable.Add(laser.transform, "beam/enlazer_top", typeof(SpriteRenderer));
			SceneTable.Add(laser.transform, "beam/particlesPink", typeof(ParticleSystem));
			return laser;
		};
		// Every value of enemyGun_Type is visited, but only names starting with "Boss_" are
		// registered here.
		foreach (enemy_guns.enemyGun_Type type in Enum.GetValues(typeof(enemy_guns.enemyGun_Type)))
			if (type.ToString().StartsWith("Boss_")) {
				// Each lambda captures its own copy, so every key builds the gun named by its own
				// enum value.
				enemy_guns.enemyGun_Type t = type;
				EngineHost.Prefabs["enemyGun/" + t] = () => Gun(t.ToString());
			}
	}

	// ボスの銃 (ステージの銃と同じ作り): 名前の Easy / Normal / Hard で間隔が詰まる。Multiway・Spread は扇、RotateWay は回りながら、Death は全方向
	static GameObject Gun(string name)
	{
		// The difficulty comes only from the name: "_Hard_" gives 2, "_Normal_" gives 1, and
		// anything else (Easy included) gives 0.
		int level = name.Contains("_Hard_") ? 2 : name.Contains("_Normal_") ? 1 : 0;
		// The test is by substring, so Boss_D_Easy_RotateWay, ...CircleMultiWay and ...16Spread_Up
		// all count as spread guns, while ...Rockets and ...Burst do not.
		bool spread = name.Contains("way") || name.Contains("Way") || name.Contains("Spread");
		// Death always fires 8 ways; spread guns fire 3 + level (3 on Easy, 5 on Hard); every
		// other gun fires 1.
		int ways = name.Contains("Death") ? 8 : spread ? 3 + level : 1;
		float wayAngle = name.Contains("Death") ? 315f : spread ? 40f : 0f;
		// The fifth argument drops 0.5 per level: 2.5 on Easy, 2.0 on Normal, 1.5 on Hard. For
		// Boss_D_Easy_16Spread_Up this traces to 3 ways over 40 degrees with 2.5.
		GameObject g = StagePrefabs.Gun(name, bullet_assets.assetType.enbullet1_s, 180f, 4f, 2.5f - 0.5f * level, ways, wayAngle);
		// turnAfterShot is set only for names containing "Rotate"; the gun built by
		// StagePrefabs.Gun must already carry a Muzzle_Shot.
		if (name.Contains("Rotate")) g.GetComponent<Muzzle_Shot>().turnAfterShot = 12f;
		return g;
	}

	// 目のレーザーの設定 (メガネが割れるたびに 1 組): Easy は片目 1 本、Hard ほど本数が増える
	static Array EyeLasers(Type arrayType, int perEye)
	{
		// arrayType is the field's array type; its element type is the per-glasses setting class.
		Type settingArray = arrayType.GetElementType();
		// The per-laser setting type is read from the LeftEye field, which must be a public array
		// field, since GetField without flags only finds public instance fields.
		Type setting = settingArray.GetField("LeftEye").FieldType.GetElementType();
		// Four entries, one for each of the four glasses built in BossA.
		var list = new object[4];
		for (int i = 0; i < 4; i++) {
			var left = new object[perEye];
			var right = new object[perEye];
			for (int j = 0; j < perEye; j++) {
				// The left eye fans upward from 10 degrees in 15-degree steps, each 0.3 later:
				// with perEye 3 the angles are 10, 25, 40 and the delays 0, 0.3, 0.6.
				left[j] = Make(setting, "angle", 10f + 15f * j, "delay", 0.3f * j);
				// The right eye mirrors the left with negative angles (-10, -25, -40) and the same
				// delays.
				right[j] = Make(setting, "angle", -10f - 15f * j, "delay", 0.3f * j);
			}
			list[i] = Make(settingArray, "LeftEye", MakeArray(setting, left), "RightEye", MakeArray(setting, right));
		}
		return MakeArray(settingArray, list);
	}

	// Boss_a: メガネ社長。4 枚のメガネ (最後の子から掛ける) と頭の当たり、目のレーザー、口の銃、ホーミングの銃
	static GameObject BossA()
	{
		// EnemyLowHealthFlash sits on the root itself here, unlike Boss_b, which builds one flash
		// per window.
		GameObject boss = Root("Boss_a", typeof(SpriteRenderer), typeof(Boss_a), typeof(boss_a_wobble), typeof(boss_a_tempHover), typeof(EnemyLowHealthFlash));
		Part(boss, "boss_a_gun_homing", typeof(Muzzle_Shot));
		// Part already returns this object; the Find reaches the same child by name.
		Muzzle_Shot homing = boss.transform.Find("boss_a_gun_homing").GetComponent<Muzzle_Shot>();
		homing.bullet = bullet_assets.assetType.enbullet2_s;
		// autoAim makes this muzzle track a target instead of a fixed angle.
		homing.MuzzleRotateType = Muzzle_Shot.angleType.autoAim;
		homing.shotSpeed = 3f;
		homing.reloadSpeed = 3.5f;
		// boss_a_05 is created hidden.
		Part(boss, "boss_a_05", typeof(SpriteRenderer)).SetActive(false);
		At(Part(boss, "eye_left"), -1.5f, 0.35f);
		At(Part(boss, "eye_right"), -0.8f, 0.35f);
		At(Part(boss, "hand"), -1.2f, -0.8f);
		// All four nosebleed sprites are created inactive.
		foreach (string nose in new[] { "noseBleed_l", "noseBleed_l2", "noseBleed_r", "noseBleed_r2" }) Part(boss, nose, typeof(SpriteRenderer)).SetActive(false);
		for (int i = 1; i <= 4; i++) {
			// All four glasses sit at the same spot (-1.2, 0.35) and are created in order 01 to
			// 04, so glasses_04 is the last sibling.
			GameObject glasses = At(Part(boss, "glasses_0" + i, typeof(SpriteRenderer), typeof(Boss_a_glasses)), -1.2f, 0.35f);
			// Each pair of glasses gets its own enabled 2 x 1 box trigger.
			Trigger<BoxCollider>(glasses, new Vector3(2f, 1f, 1f));
		}
		// The head trigger (2.5 x 3) is larger than the glasses and carries its own
		// Boss_a_head_collider.
		Trigger<BoxCollider>(Part(boss, "head_collider", typeof(Boss_a_head_collider)), new Vector3(2.5f, 3f, 1f));
		Boss_a a = boss.GetComponent<Boss_a>();
		// Easy, Normal and Hard get 1, 2 and 3 lasers per eye on each of the four glasses entries.
		foreach (var kv in new[] { ("EasyLaserSetting", 1), ("NormalLaserSetting", 2), ("HardLaserSetting", 3) }) {
			FieldInfo f = typeof(Boss_a).GetField(kv.Item1, Fields);
			// The field's declared array type drives EyeLasers, so the setting classes never need
			// to be named here.
			f.SetValue(a, EyeLasers(f.FieldType, kv.Item2));
		}
		// Each boss gets a freshly constructed EnemyBossData with default values.
		a.defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	// Boss_b: 社長のビル。3 つの窓の社長だけが撃たれる。社員が窓から飛び出す。プロペラと窓はぶつかると痛い
	static GameObject BossB()
	{
		GameObject boss = Root("Boss_b", typeof(SpriteRenderer), typeof(Boss_b), typeof(boss_b_xSway));
		// The sway component is added but left disabled.
		boss.GetComponent<boss_b_xSway>().enabled = false;
		// Windows and rotor blades hang off a container carrying the hover effect, not off the
		// root.
		GameObject container = Part(boss, "container", typeof(boss_b_hoverEffect));
		var flashes = new EnemyLowHealthFlash[3];
		for (int i = 1; i <= 3; i++) {
			// Windows are stacked 1.6 apart: y = 2 for window 1, 0.4 for window 2 and -1.2 for
			// window 3, all at x -0.5.
			GameObject window = At(Part(container, "window_" + i + "_pos"), -0.5f, 2f - 1.6f * (i - 1));
			GameObject shachou = Part(window, "shachou", typeof(SpriteRenderer), typeof(boss_b_shachou));
			// The president's sphere trigger (radius 0.6) is created disabled, and the object
			// itself is then deactivated.
			Trigger<SphereCollider>(shachou, new Vector3(1.2f, 1.2f, 1.2f), false);
			shachou.SetActive(false);
			// The window's 1 x 1 box trigger is enabled from the start, unlike the president's.
			Trigger<BoxCollider>(Part(window, "window", typeof(SpriteRenderer), typeof(boss_b_window)), new Vector3(1f, 1f, 1f));
			// flashes is zero-based while windows are numbered from 1, so window_1 fills
			// flashes[0].
			flashes[i - 1] = Part(window, "lowHealth", typeof(SpriteRenderer), typeof(EnemyLowHealthFlash)).GetComponent<EnemyLowHealthFlash>();
		}
		foreach (var (name, x) in new[] { ("rotarblade_l", -1f), ("rotarblade_r", 1f) })
			Trigger<BoxCollider>(At(Part(container, name, typeof(SpriteRenderer), typeof(boss_b_rotarblade)), x, 3.2f), new Vector3(1.5f, 0.3f, 1f));

		// 社員 (窓から飛び出す)
		GameObject employee = EngineHost.Create("employee", null, typeof(SpriteRenderer), typeof(boss_b_employee));
		// The employee is an unparented object of its own, not a child of the boss, and its 0.6
		// sphere (radius 0.3) starts disabled.
		Trigger<SphereCollider>(employee, new Vector3(0.6f, 0.6f, 0.6f), false);
		// health_lvUp is a possibly private field, so it is written through SceneTable.Set.
		SceneTable.Set(employee.GetComponent<boss_b_employee>(), "health_lvUp", 1f);

		Boss_b b = boss.GetComponent<Boss_b>();
		// Boss_b gets the single employee object through a field rather than finding it in its
		// hierarchy.
		SceneTable.Set(b, "employee", employee);
		// The element type of the employeeRespawnTime array is looked up at runtime so its min/max
		// class can be built with Make.
		Type respawn = typeof(Boss_b).GetField("employeeRespawnTime", Fields).FieldType.GetElementType();
		// Three ranges whose bounds shrink in turn: 2.5 to 4, then 2 to 3, then 1.5 to 2.5.
		SceneTable.Set(b, "employeeRespawnTime", MakeArray(respawn, Make(respawn, "min", 2.5f, "max", 4f), Make(respawn, "min", 2f, "max", 3f), Make(respawn, "min", 1.5f, "max", 2.5f)));
		// The array order matches window_1 to window_3.
		SceneTable.Set(b, "lowHealthFlash", flashes);
		b.defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	// Boss_c: 回る 4 つの頭。前を横切る大きな影が通り過ぎてから動き出す
	static GameObject BossC()
	{
		// Boss_c's root holds only the renderer and controller; all parts hang off "body".
		GameObject boss = Root("Boss_c", typeof(SpriteRenderer), typeof(Boss_c));
		// boss_c_hover sits on body, so the heads and hands move with it.
		GameObject body = Part(boss, "body", typeof(SpriteRenderer), typeof(boss_c_hover));
		// With these angles head_01 sits at the top (0, 1.6), head_02 on the right (1.6, 0),
		// head_03 at the bottom and head_04 on the left.
		float[] angle = { 90f, 0f, 270f, 180f };
		for (int i = 1; i <= 4; i++) {
			// Converts to radians for Mathf.Cos and Mathf.Sin; cos 90 degrees comes out as a tiny
			// float, not exactly 0.
			float rad = angle[i - 1] * Mathf.Deg2Rad;
			Vector2 dir = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
			// Each head carries its own low-health flash and exploder, so every head has its own
			// state.
			GameObject head = At(Part(body, "head_0" + i, typeof(SpriteRenderer), typeof(Boss_c_head), typeof(EnemyLowHealthFlash), typeof(boss_c_head_exploder)), dir.x * 1.6f, dir.y * 1.6f);
			// The exploder is added disabled.
			head.GetComponent<boss_c_head_exploder>().enabled = false;
			// The head's 1.6 x 1.6 box trigger is enabled.
			Trigger<BoxCollider>(head, new Vector3(1.6f, 1.6f, 1f));
			// Each hand lies on the same direction as its head, at radius 2.4 instead of 1.6.
			At(Part(body, "hand_head_0" + i), dir.x * 2.4f, dir.y * 2.4f);
			// Two nosebleed sprites per head, both created inactive.
			Part(body, "head_0" + i + "_nosebleed_l", typeof(SpriteRenderer)).SetActive(false);
			Part(body, "head_0" + i + "_nosebleed_r", typeof(SpriteRenderer)).SetActive(false);
		}
		// The controller on the root takes the shared boss data.
		boss.GetComponent<Boss_c>().defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	// boss_d: パスをたどって動き、止まるたびに手の銃を替える。当たりは手に付いている
	static GameObject BossD(string name, string gunSuffix)
	{
		// 当たりは手に付くが、その当たりを本体の OnTriggerEnter が受ける (Unity では本体の Rigidbody がまとめる)。
		// エンジンのスタンドインは当たったオブジェクトにだけ知らせるので、同じ大きさの当たりを本体に置く
		GameObject boss = Root(name, typeof(SpriteRenderer), typeof(boss_d), typeof(EnemyLowHealthFlash), typeof(ActorPath));
		Trigger<BoxCollider>(boss, new Vector3(3f, 3f, 1f));
		// The hand is an empty positioned object; it carries no collider here.
		At(Part(boss, "hand"), -1.2f, 0f);
		ActorPath path = boss.GetComponent<ActorPath>();
		// guns[i] and moves[i] form one path step, so both arrays must have the same length, since
		// the loop indexes moves by guns.Length.
		string[] guns = { "RotateWay", "CircleMultiWay", "Rockets", "Burst", "16Spread_Up", "16Spread_Down" };
		Vector3[] moves = { new Vector3(-4.5f, 0f, 0f), new Vector3(0f, 2f, 0f), new Vector3(0f, -4f, 0f), new Vector3(0f, 2f, 0f), new Vector3(1f, 1f, 0f), new Vector3(0f, -2f, 0f) };
		// The array is sized to the number of steps, so adding a gun name without a move throws
		// IndexOutOfRangeException.
		path.pathData = new ActorPath.PathData[guns.Length];
		for (int i = 0; i < guns.Length; i++) {
			var p = new ActorPath.PathData();
			p.path = moves[i];
			// Each step waits 3 after its move.
			p.moveEvent = ActorPath.MoveEvent.WAIT;
			p.eventTime = 3f;
			// Only Easy gun names are built, for example Boss_D_Easy_RotateWay or
			// Boss_D_Easy_RotateWay_bakabon; Enum.Parse throws ArgumentException if the enum has
			// no such member.
			p.enemyGun = (enemy_guns.enemyGun_Type)Enum.Parse(typeof(enemy_guns.enemyGun_Type), "Boss_D_Easy_" + guns[i] + gunSuffix);
			path.pathData[i] = p;
		}
		// REPEAT makes the six steps loop.
		path.finalEvent = ActorPath.MoveFinalEvent.REPEAT;
		boss_d d = boss.GetComponent<boss_d>();
		// boss_d reaches its path through this field; the ActorPath is on the same root.
		d.movePath = path;
		d.defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	/// <summary>
	/// Builds the three mouth-laser patterns for one difficulty, given the nested settings type and
	/// the laser count of the first pattern.
	/// </summary>
	static object MouthLasers(Type type, int perPattern)
	{
		// The per-laser setting type comes from the public Pattern1 array field.
		Type setting = type.GetField("Pattern1").FieldType.GetElementType();
		// Created with non-public constructors allowed, in case the settings class has none
		// public.
		object o = Activator.CreateInstance(type, true);
		for (int p = 1; p <= 3; p++) {
			// Pattern p holds perPattern + p - 1 lasers, so perPattern 2 gives 2, 3 and 4.
			var list = new object[perPattern + p - 1];
			// Angles are centred on 0 in 25-degree steps: 3 lasers give -25, 0, 25 and 2 lasers
			// give -12.5, 12.5; each fires 0.2 after the previous one.
			for (int j = 0; j < list.Length; j++) list[j] = Make(setting, "angle", 25f * (j - (list.Length - 1) * 0.5f), "delay", 0.2f * j);
			// Pattern1 to Pattern3 must be public fields, because GetField is called without
			// binding flags.
			type.GetField("Pattern" + p).SetValue(o, MakeArray(setting, list));
		}
		return o;
	}

	// boss_e: 太った玉。跳ね回り、4 回痩せる (痩せるたびに口からレーザー)
	static GameObject BossE()
	{
		// The root has no SpriteRenderer; every visible part is under "container".
		GameObject boss = Root("boss_e", typeof(boss_e));
		GameObject container = Part(boss, "container");
		// The head wobbles on its own, and the nosebleeds are its children, so they move with it.
		GameObject head = Part(container, "head", typeof(SpriteRenderer), typeof(Image_WobbleEffect));
		Part(head, "noseBleed_l", typeof(SpriteRenderer)).SetActive(false);
		Part(head, "noseBleed_r", typeof(SpriteRenderer)).SetActive(false);
		Part(container, "head_shadow", typeof(SpriteRenderer));
		GameObject body = Part(container, "body", typeof(SpriteRenderer), typeof(boss_e_collider));
		// The body trigger is a sphere of radius 1.15.
		Trigger<SphereCollider>(body, new Vector3(2.3f, 2.3f, 2.3f));
		// The same boss_e_collider type serves both hit areas; partType tells them apart.
		body.GetComponent<boss_e_collider>().partType = boss_e.boss_e_parts.BODY;
		// The head hit area is an empty object apart from its collider script, at (-0.1, 1.5).
		GameObject headHit = At(Part(container, "head_collider", typeof(boss_e_collider)), -0.1f, 1.5f);
		// The head sphere has radius 0.5.
		Trigger<SphereCollider>(headHit, new Vector3(1f, 1f, 1f));
		headHit.GetComponent<boss_e_collider>().partType = boss_e.boss_e_parts.HEAD;
		Part(container, "body_morph", typeof(SpriteRenderer));
		At(Part(container, "hand"), -0.2f, 1.3f);
		boss_e e = boss.GetComponent<boss_e>();
		// Easy, Normal and Hard start their first pattern with 1, 2 and 3 lasers.
		foreach (var kv in new[] { ("EasyLaserSetting", 1), ("NormalLaserSetting", 2), ("HardLaserSetting", 3) }) {
			FieldInfo f = typeof(boss_e).GetField(kv.Item1, Fields);
			// MouthLasers builds a new settings object for each difficulty field.
			f.SetValue(e, MouthLasers(f.FieldType, kv.Item2));
		}
		e.defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	// boss_f: 風船のおばあちゃん。風船 (頭と体の当たり) と、横から飛んでくる 3 人のおばあちゃん
	static GameObject BossF()
	{
		// Like boss_e, the root has no renderer; the balloon lives under "container".
		GameObject boss = Root("boss_f", typeof(boss_f));
		GameObject container = Part(boss, "container");
		// The balloon head carries the sprite swapper and the collider script together, 1 above
		// the container origin.
		GameObject head = At(Part(container, "boss_f_00", typeof(SpriteRenderer), typeof(boss_f_balloon), typeof(boss_f_balloon_collider)), 0f, 1f);
		// Sphere of radius 1.25.
		Trigger<SphereCollider>(head, new Vector3(2.5f, 2.5f, 2.5f));
		// Three balloon sprites are handed to the private field.
		SceneTable.Set(head.GetComponent<boss_f_balloon>(), "balloon_sprites", StageScenes.Sprites("Boss/boss_f_balloon", 3));
		// Only the head sets isHead; the body collider keeps the field's default.
		SceneTable.Set(head.GetComponent<boss_f_balloon_collider>(), "isHead", true);
		Part(container, "boss_f_01", typeof(SpriteRenderer));
		// The body hit area has no renderer, only the collider script and a 1.2 x 1.5 box.
		GameObject bodyHit = At(Part(container, "body_collider", typeof(boss_f_balloon_collider)), 0f, -1f);
		Trigger<BoxCollider>(bodyHit, new Vector3(1.2f, 1.5f, 1f));
		At(Part(container, "hand"), -0.6f, -1.2f);
		string[] grannies = { "boss_f_05", "boss_f_06", "boss_f_07" };
		for (int i = 0; i < 3; i++) {
			// The three grannies are children of the root, not of the container, and start 13 to
			// the right at heights 1.5, 0 and -1.5.
			GameObject granny = At(Part(boss, grannies[i], typeof(SpriteRenderer), typeof(boss_f_grandma)), 13f, 1.5f - 1.5f * i);
			// The loop index is cast to GrandmaType, so grannies 0 to 2 take the enum values 0, 1
			// and 2.
			granny.GetComponent<boss_f_grandma>().grandmaType = (boss_f_grandma.GrandmaType)i;
			// collider1 is an empty child with no components.
			Part(granny, "collider1");
			// Each granny has both a box and a sphere trigger on separate children with the same
			// collider script.
			Trigger<BoxCollider>(Part(granny, "collider_box", typeof(boss_f_grandma_collider)), new Vector3(0.8f, 1f, 1f));
			Trigger<SphereCollider>(Part(granny, "collider_sphere", typeof(boss_f_grandma_collider)), new Vector3(0.8f, 0.8f, 0.8f));
		}
		boss_f f = boss.GetComponent<boss_f>();
		// Every difficulty gets its own default-constructed BossFSetting through the possibly
		// private field.
		foreach (string level in new[] { "EasySetting", "NormalSetting", "HardSetting" }) SceneTable.Set(f, level, new boss_f.BossFSetting());
		f.defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	// boss_g: 手足のある巨人。両腕と両脚 (各 20%) を落としてから、胴 (頭・肩・胸) を撃つ
	static GameObject BossG()
	{
		// boss_g_armLeg sits on the root next to boss_g.
		GameObject boss = Root("boss_g", typeof(boss_g), typeof(boss_g_armLeg));
		GameObject container = Part(boss, "container", typeof(boss_g_hoverEffect));
		// The four limbs get distinct part ids g_01 to g_04; the torso parts below all share g_00.
		Limb(container, "arm_l_container/arm_l", boss_g.boss_g_parts.g_01, -1.5f, 0.8f);
		Limb(container, "arm_r_container/arm_r", boss_g.boss_g_parts.g_02, 1.5f, 0.8f);
		// The legs add an extra left_leg or right_leg level; SceneTable.Add creates each missing
		// level as an empty object.
		Limb(container, "left_leg/leg_l_container/leg_l", boss_g.boss_g_parts.g_03, -0.7f, -1.8f);
		Limb(container, "right_leg/leg_r_container/leg_r", boss_g.boss_g_parts.g_04, 0.7f, -1.8f);
		foreach (var (path, x, y) in new[] { ("head_container/head", 0f, 1.8f), ("shoulder_l_container/shoulder_l", -0.9f, 1f), ("shoulder_r_container/shoulder_r", 0.9f, 1f), ("breast_l_container/breast_l", -0.5f, 0.2f), ("breast_r_container/breast_r", 0.5f, 0.2f) }) {
			// Each torso part has its own wobble and collider script.
			GameObject core = At(Part(container, path, typeof(SpriteRenderer), typeof(boss_g_collider), typeof(boss_g_bodyWobble)), x, y);
			core.GetComponent<boss_g_collider>().partType = boss_g.boss_g_parts.g_00;
			// supportPart is set to true on every torso part.
			SceneTable.Set(core.GetComponent<boss_g_collider>(), "supportPart", true);
			// Torso triggers are 1 x 1 and start disabled, unlike the limb triggers.
			Trigger<BoxCollider>(core, new Vector3(1f, 1f, 1f), false);
			// Only the two breast parts get a hand with a pump action.
			if (path.StartsWith("breast")) Part(core, "hand", typeof(boss_g_pumpAction));
		}
		boss.GetComponent<boss_g>().defaultEnemyData = new ActorEnemySpecial.EnemyBossData();
		return boss;
	}

	/// <summary>
	/// Builds one limb: the collider script with its part id, an enabled 1.2 x 1.4 trigger, and a
	/// "hand" child with a pump action.
	/// </summary>
	static void Limb(GameObject container, string path, boss_g.boss_g_parts part, float x, float y)
	{
		GameObject limb = At(Part(container, path, typeof(SpriteRenderer), typeof(boss_g_collider)), x, y);
		limb.GetComponent<boss_g_collider>().partType = part;
		Trigger<BoxCollider>(limb, new Vector3(1.2f, 1.4f, 1f));
		Part(limb, "hand", typeof(boss_g_pumpAction));
	}

	// OSR_Ingame に置かれているボスの絵の入れ物
	public static void IngameObjects()
	{
		// With a null root, SceneTable.Add never looks up the first segment, so each of these
		// three calls creates its own top-level BossSprites object.
		boss_b_sprites b = SceneTable.Add(null, "BossSprites/boss_b_sprites", typeof(boss_b_sprites)).GetComponent<boss_b_sprites>();
		// Four rotor-blade frames and four window frames.
		b.rotarblade = StageScenes.Sprites("Boss/boss_b_rotarblade", 4);
		b.glassWindow = StageScenes.Sprites("Boss/boss_b_glassWindow", 4);
		boss_c_sprites c = SceneTable.Add(null, "BossSprites/boss_c_sprites", typeof(boss_c_sprites)).GetComponent<boss_c_sprites>();
		// The foreground is loaded through the enemySpecial key that Register adds, so Register
		// must run before this scene is built.
		c.foreGroundBossC = Resources.Load<GameObject>("enemySpecial/boss_c_foreground");
		// Two sprites per Boss_c head, one field per head.
		c.head_01 = StageScenes.Sprites("Boss/boss_c_head_01", 2);
		c.head_02 = StageScenes.Sprites("Boss/boss_c_head_02", 2);
		c.head_03 = StageScenes.Sprites("Boss/boss_c_head_03", 2);
		c.head_04 = StageScenes.Sprites("Boss/boss_c_head_04", 2);
		boss_e_sprites e = SceneTable.Add(null, "BossSprites/boss_e_sprites", typeof(boss_e_sprites)).GetComponent<boss_e_sprites>();
		// boss_e uses 2 head, 4 body and 6 shadow sprites.
		e.head = StageScenes.Sprites("Boss/boss_e_head", 2);
		e.body = StageScenes.Sprites("Boss/boss_e_body", 4);
		e.shadow = StageScenes.Sprites("Boss/boss_e_shadow", 6);
	}
}
