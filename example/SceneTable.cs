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
		GameObject system = Add("SystemManager", typeof(SystemManager));
		// 出撃するフレンドの確認ダイアログ: 人数 (0〜2 人) ごとの箱に顔の絵
		SystemUIDialog dialog = Add(system.transform, "gSystemDialog", typeof(SystemUIDialog)).GetComponent<SystemUIDialog>();
		Set(system.GetComponent<SystemManager>(), "gSystemDialog", dialog);
		dialog.gDialogOption = Add(dialog.transform, "gDialogOption", typeof(UIDialogOptionController)).GetComponent<UIDialogOptionController>();
		for (int n = 0; n <= 2; n++) {
			Add(dialog.gDialogOption.transform, "gImageBox/Box" + n);
			for (int i = 0; i < n; i++) Add(dialog.gDialogOption.transform, "gImageBox/Box" + n + "/Icon" + i + "/Image", typeof(UnityEngine.UI.Image));
		}
		dialog.gDialogOption.gImageBox = dialog.gDialogOption.transform.Find("gImageBox").gameObject;
		Label(dialog.gDialogOption.transform, "Message", "このメンバーで出撃しますか？");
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
			StageScenes.Chartboost();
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
		EngineHost.Scenes["OSR_ClubMenu"] = () => {
			Transform club = Add("Canvas/ClubMenu", typeof(ClubMenuController)).transform;
			Add(club, "UserStausWindow", typeof(UserStatusWindowController));
			// 部屋の男 (ホームと同じアニメーションする画像)
			Image_Animation man = Add(club, "manObject", typeof(Image_Animation)).GetComponent<Image_Animation>();
			Set(man, "targetImage", man.GetComponent<UnityEngine.UI.Image>());
			Set(club.GetComponent<ClubMenuController>(), "manObject", man.GetComponent<UnityEngine.UI.Image>());
			// 動画広告のテレビ: 見られるときに光る
			Add(club, "TV", typeof(UnityEngine.UI.Button));
			Add(club, "TV/Shine", typeof(Image_FlashingEffect));
		};
		EngineHost.Scenes["OSR_AgeConfirmationMenu"] = () => Add("Canvas/AgeConfirmationMenu", typeof(AgeConfirmationMenuController));
		EngineHost.Scenes["OSR_JewelMEnu"] = () => {
			Transform menu = Add("JewelMenuCanvas", typeof(JewelMenuController)).transform;
			Add(menu, "UserStausWindow", typeof(UserStatusWindowController));
			// 商品の行 (Instantiate の元)
			GameObject item = Add(menu, "Item", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(JewelListContainer));
			item.SetActive(false);
			Set(menu.GetComponent<JewelMenuController>(), "Item", item);
		};
		EngineHost.Scenes["OSR_TicketMenu"] = () => {
			Transform menu = Add("Canvas/TicketMenu", typeof(TicketMenuController)).transform;
			Add(menu, "UserStausWindow", typeof(UserStatusWindowController));
			// チケットの行 (Instantiate の元)
			GameObject item = Add(menu, "Item", typeof(UnityEngine.UI.Button), typeof(TicketContainer));
			item.SetActive(false);
			Set(menu.GetComponent<TicketMenuController>(), "Item", item);
		};

		// 友だち、FaceHipBook、ランキング

		// ステージ
		EngineHost.Scenes["OSR_Ingame"] = StageScenes.Ingame;
		EngineHost.Scenes["OSR_ResultScreen"] = StageScenes.ResultScreen;
		EngineHost.Scenes["OSR_OptionSelect"] = StageScenes.OptionSelect;

		// ボス、エンディング
	}
}
