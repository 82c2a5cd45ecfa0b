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

	// フィールドが指す部品を parent の下にフィールドの名前で作って入れる (GameObject、Transform、エンジンの部品)
	public static void SetChild(Component c, Transform parent, params string[] fields)
	{
		foreach (string field in fields) {
			Type type = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).FieldType;
			GameObject go = Add(parent, field);
			Set(c, field, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.GetComponent(type));
		}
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
			HomeMenuController menu = home.GetComponent<HomeMenuController>();
			// 回復までの時間 (分と秒) は TimeRoot の下: スタミナが満タンなら隠れる
			UserStatusWindowController status = Add(home, "UserStausWindow", typeof(UserStatusWindowController)).GetComponent<UserStatusWindowController>();
			SetChild(status, status.transform, "TimeRoot");
			SetChild(status, status.transform.Find("TimeRoot"), "StaminaMinute", "StaminaSec");
			// ボタン (ButtonSet): スタートとメニュー。お知らせのボタンに未読の印
			Set(menu, "ButtonSet", Add(home, "Menu"));
			SetChild(menu, home.Find("Menu"), "StartButton");
			SetChild(menu, Add(home, "Menu/NoticeButton").transform, "NoticeIcon");
			Label(home, "Menu/NoticeButton/NoticeIcon", "NEW");
			// Tips の窓、イベントのステージ選択、イベントのバナーははじめ隠れている
			Set(menu, "TipsWindow", Add(home, "TipsWindow", typeof(TipsController)).GetComponent<TipsController>());
			Set(menu, "StageSelect", Add(home, "StageSelect", typeof(StageSelectController)).GetComponent<StageSelectController>());
			SetChild(menu, home, "EventBanner");
			foreach (string hidden in new[] { "TipsWindow", "StageSelect", "EventBanner" }) home.Find(hidden).gameObject.SetActive(false);
			Add("CommunityBridge", typeof(CommunityBridge));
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

		// 友だち、FaceHipBook、ランキング

		// ステージ

		// ボス、エンディング
	}
}
