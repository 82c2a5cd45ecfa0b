// シーン表: シーン名ごとに、ルートのオブジェクトとそこに載るプロジェクトのコンポーネント (シーンファイルの代わり)
using System;
using UnityEngine;

public static class SceneTable
{
	static GameObject Add(string path, params Type[] components)
	{
		return Add(null, path, components);
	}

	// "a/b/c" のパスでオブジェクトを作り (途中は空のオブジェクト)、末端にコンポーネントを載せる
	public static GameObject Add(Transform root, string path, params Type[] components)
	{
		Transform t = root;
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++) {
			Transform next = t == null ? null : t.Find(parts[i]);
			if (next == null) next = EngineHost.Create(parts[i], t).transform;
			t = next;
		}
		foreach (Type c in components) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	// シーンファイルが設定するフィールド (private も)
	public static void Set(Component c, string field, object value)
	{
		c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
	}

	// ボタンの文字 (シーンファイルにある表示)
	static void Label(Transform root, string path, string text)
	{
		Add(root, path + "/Text", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = text;
	}

	// 最初のシーンが持ち、DontDestroyOnLoad で残り続けるシステムのオブジェクト
	public static void BuildSystem()
	{
		Add("MainSystem", typeof(MainSystem), typeof(PushNotificationRegisterer), typeof(UserData));
		Add("SystemManager", typeof(SystemManager));
		Add("SoundManager", typeof(SoundManager));
		Add("SceneManager", typeof(SceneManager));
		Add("AssetBundleManager", typeof(AssetBundleManager));
	}

	public static void Register()
	{
		EngineHost.Scenes["OSR_MenuTitle"] = () => {
			Transform title = Add("Canvas/MenuTitle", typeof(MenuTitleController), typeof(adcropsObserver)).transform;
			Set(Add(title, "Intro/Part1/thunder", typeof(Image_Animation)).GetComponent<Image_Animation>(), "spriteArray", Resources.LoadAll<Sprite>("Menu/Title/thunder"));
			Add(title, "Intro/Part4/Container/TitleBG", typeof(Image_MotionBlur));
			foreach (string part in new[] { "Intro/Part2", "Intro/Part3", "Intro/Part4", "Buttons" }) Add(title, part).SetActive(false);
			Label(title, "SkipButton", "SKIP");
			Label(title, "Buttons/Title", "タップしてスタート");
			Label(title, "Buttons/FacebookLoginButton", "Facebookログイン");
			Label(title, "Buttons/FacebookLogoutButton", "Facebookログアウト");
			Label(title, "Buttons/InheritingButton", "データ引き継ぎ");
			Label(title, "Buttons/AdcropsButton", "おすすめアプリ");
			Label(title, "Buttons/Version", "キャッシュクリア");
			Add("Chartboost", typeof(SetChartBoost));
		};
		EngineHost.Scenes["OSR_HomeMenu"] = () => {
			Transform home = Add("Canvas/HomeMenu", typeof(HomeMenuController)).transform;
			Add(home, "UserStausWindow", typeof(UserStatusWindowController));
			// 部屋の背景: 男と女はアニメーションする画像
			HomeBGController bg = Add(home, "BG", typeof(HomeBGController)).GetComponent<HomeBGController>();
			Set(home.GetComponent<HomeMenuController>(), "BGController", bg);
			foreach (string field in new[] { "ManObj", "womanObj" }) {
				Image_Animation anim = Add(bg.transform, field, typeof(Image_Animation)).GetComponent<Image_Animation>();
				Set(anim, "targetImage", anim.GetComponent<UnityEngine.UI.Image>());
				Set(bg, field, anim.GetComponent<UnityEngine.UI.Image>());
			}
		};
		EngineHost.Scenes["OSR_OpeningStory"] = () => Add("Canvas/OpeningStory", typeof(OpeningStoryController));

		// その他のメニュー

		// クラブとショップ

		// カードパック: ガシャの演出はプレハブ、カードの表示の順番は CardManager (Start で一覧を作る)
		EngineHost.Scenes["OSR_PackMenu"] = () => {
			Transform pack = Add("Canvas/PackMenu", typeof(PackMenuController), typeof(CardManager)).transform;
			Add(pack, "UserStausWindow", typeof(UserStatusWindowController));
			Set(pack.GetComponent<PackMenuController>(), "GashaAnim", Resources.Load<GameObject>("Menu/Prefab/GashaAnim"));
			Set(pack.GetComponent<PackMenuController>(), "manager", pack.GetComponent<CardManager>());
			Label(pack, "NormalRateButton", "封入率");
			Label(pack, "RareRateButton", "封入率");
		};
		EngineHost.Scenes["OSR_PowerUp"] = () => {
			Transform powerUp = Add("Canvas/PowerUp", typeof(PowerUpController)).transform;
			Add(powerUp, "UserStausWindow", typeof(UserStatusWindowController));
			PowerUpController controller = powerUp.GetComponent<PowerUpController>();
			// 並びは SHOT, GAUGE, RECOVER, MGAUGE, DEN
			string[] items = { "Shot", "LifeGauge", "LifeRecovery", "DMGauge", "GetDen" };
			var list = new GameObject[items.Length];
			for (int i = 0; i < items.Length; i++) list[i] = Add(powerUp, "Menu/Scroll/Content/" + items[i], typeof(PowerUpContainer), typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Image));
			Set(controller, "ListItem", list);
			Set(controller, "Icon", new[] { "shot", "life_gauge_max", "life_recover", "m_gauge_recover", "den_bonus" });
			Set(controller, "Menu", powerUp.Find("Menu").gameObject);
			HomeBGController bg = Add(powerUp, "BG", typeof(HomeBGController)).GetComponent<HomeBGController>();
			Set(controller, "BGController", bg);
			foreach (string field in new[] { "ManObj", "womanObj" }) {
				Image_Animation anim = Add(bg.transform, field, typeof(Image_Animation)).GetComponent<Image_Animation>();
				Set(anim, "targetImage", anim.GetComponent<UnityEngine.UI.Image>());
				Set(bg, field, anim.GetComponent<UnityEngine.UI.Image>());
			}
		};
		EngineHost.Scenes["OSR_PresentBoxMenu"] = () => {
			Transform box = Add("Canvas/PresentBoxMenu", typeof(PresentBoxMenuController)).transform;
			Add(box, "UserStausWindow", typeof(UserStatusWindowController));
			// 一覧の 1 行 (Instantiate の元)
			GameObject item = Add(box, "Item", typeof(PresentBoxListContainer));
			item.SetActive(false);
			Set(box.GetComponent<PresentBoxMenuController>(), "Item", item);
			Label(box, "LumpSunButton", "一括受け取り");
			Set(box.GetComponent<PresentBoxMenuController>(), "LumpSunButton", box.Find("LumpSunButton").gameObject);
		};
		EngineHost.Scenes["OSR_MissionMenu"] = () => {
			Transform mission = Add("Canvas/MissionMenu", typeof(MissionMenuController)).transform;
			Add(mission, "UserStausWindow", typeof(UserStatusWindowController));
			// 一覧の 1 行 (Instantiate の元)。Settled は報酬を受け取れる印
			GameObject item = Add(mission, "Item", typeof(MissionListContainer), typeof(UnityEngine.UI.Button));
			Label(item.transform, "Settled", "達成");
			Set(item.GetComponent<MissionListContainer>(), "Settled", item.transform.Find("Settled").gameObject);
			item.SetActive(false);
			Set(mission.GetComponent<MissionMenuController>(), "Item", item);
		};
		EngineHost.Scenes["OSR_CardHolderMenu"] = () => {
			Transform holder = Add("Canvas/CardHolderMenu", typeof(CardHolderController)).transform;
			CardHolderController controller = holder.GetComponent<CardHolderController>();
			// カード 1 枚 (Instantiate の元): 子の 0 番目が枚数
			GameObject card = Add(holder, "CardBase", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Image));
			Add(card.transform, "Num", typeof(UnityEngine.UI.Text));
			card.SetActive(false);
			Set(controller, "CardBase", card);
			// 前、今、次のページ
			Set(controller, "CardListArray", new[] { Add(holder, "MoveObject/Prev").transform, Add(holder, "MoveObject/Current").transform, Add(holder, "MoveObject/Next").transform });
			Set(controller, "MoveObject", holder.Find("MoveObject").gameObject);
		};
		EngineHost.Scenes["OSR_CardDetailMenu"] = () => {
			Transform detail = Add("Canvas/CardDetailMenu", typeof(CardDetailMenuController)).transform;
			CardDetailMenuController controller = detail.GetComponent<CardDetailMenuController>();
			// 前、今、次のカードの表
			string[] fronts = { "Prev", "Current", "Next" };
			var images = new UnityEngine.UI.Image[fronts.Length];
			for (int i = 0; i < fronts.Length; i++) images[i] = Add(detail, "Animation/" + fronts[i], typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
			Set(controller, "CardFrontImage", images);
			Set(controller, "Animation", detail.Find("Animation").gameObject);
			// キャラクターの顔 (char_no 1..48)
			var faces = new Sprite[48];
			for (int i = 0; i < faces.Length; i++) faces[i] = Resources.Load<Sprite>("Menu/Face/face_" + (i + 1).ToString("00"));
			Set(controller, "FaceSpriteArray", faces);
			Label(detail, "FacebookButton", "Facebook");
			Set(controller, "FacebookButton", detail.Find("FacebookButton").gameObject);
			Label(detail, "TwitterButton", "Twitter");
		};

		// 友だち、FaceHipBook、ランキング

		// ステージ

		// ボス、エンディング
	}
}
