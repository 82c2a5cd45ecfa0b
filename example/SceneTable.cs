// シーン表: シーン名ごとに、ルートのオブジェクトとそこに載るプロジェクトのコンポーネント (シーンファイルの代わり)
using System;
using System.Linq;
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

		// 友だち、FaceHipBook、ランキング
		// FaceHipBook のデータ (シーンのデータ): 呼び手が引く長さの空の項目。プロフィールは [0] 主人公と [1～15] フレンド、
		// 主人公のコメントは囚人 6 人 (UserData.LastPowerUp) に 10 件、返信はフレンド 15 人 (id = FriendID) に UserData.friendComent の 3 件
		FHBManager FHB(Transform parent)
		{
			FHBManager fhb = Add(parent, "FHBManager", typeof(FHBManager)).GetComponent<FHBManager>();
			Set(fhb, "profile", Blank<FHBManager.Profile>(16, 0));
			Set(fhb, "coment", Blank<FHBManager.Coment>(6, 10));
			foreach (string field in new[] { "replay", "replayGood" }) {
				FHBManager.Replay[] replay = Blank<FHBManager.Replay>(15, 3);
				for (int i = 0; i < replay.Length; i++) replay[i].id = i;
				Set(fhb, field, replay);
			}
			return fhb;
		}
		// シリアライズされたクラスの空の項目 n 個: 文字列は "" (Unity の読み込みと同じ)、文字列の配列は len 個の ""
		T[] Blank<T>(int n, int len) where T : new()
		{
			var items = new T[n];
			for (int i = 0; i < n; i++) {
				items[i] = new T();
				foreach (var f in typeof(T).GetFields()) {
					if (f.FieldType == typeof(string)) f.SetValue(items[i], "");
					if (f.FieldType == typeof(string[])) f.SetValue(items[i], Enumerable.Repeat("", len).ToArray());
				}
			}
			return items;
		}
		EngineHost.Scenes["OSR_FaceHipBook"] = () => {
			Transform page = Add("Canvas/FaceHipBook", typeof(FaceHipBookController)).transform;
			Set(page.GetComponent<FaceHipBookController>(), "manager", FHB(page));
		};
		EngineHost.Scenes["OSR_FHBMyInfoMenu"] = () => {
			Transform page = Add("Canvas/FHBMyInfoMenu", typeof(FHBMyInfoMenuController)).transform;
			Set(page.GetComponent<FHBMyInfoMenuController>(), "manager", FHB(page));
		};
		EngineHost.Scenes["OSR_FHBSignUpListMenu"] = () => {
			Transform page = Add("Canvas/FHBSignUpListMenu", typeof(FHBSignUpListMenuController)).transform;
			Set(page.GetComponent<FHBSignUpListMenuController>(), "manager", FHB(page));
			// フレンド 1 人の行 (Instantiate の元)
			GameObject item = Add(page, "Item", typeof(FHBFriendContainer));
			item.SetActive(false);
			Set(page.GetComponent<FHBSignUpListMenuController>(), "Item", item);
		};
		EngineHost.Scenes["OSR_FHBFriendPageMenu"] = () => {
			Transform page = Add("Canvas/FHBFriendPageMenu", typeof(FHBFriendPageMenuController)).transform;
			Set(page.GetComponent<FHBFriendPageMenuController>(), "manager", FHB(page));
		};
		EngineHost.Scenes["OSR_FriendEvent"] = () => Add("Canvas/FriendEvent", typeof(FriendEventMenuController));
		EngineHost.Scenes["OSR_FriendMenu"] = () => {
			Transform menu = Add("Canvas/FriendMenu", typeof(FriendMenuController)).transform;
			// 交換できるときのしるし
			Label(menu, "Ok", "OK");
			Set(menu.GetComponent<FriendMenuController>(), "Ok", menu.Find("Ok").gameObject);
		};
		EngineHost.Scenes["OSR_TradeMenu"] = () => {
			Transform menu = Add("Canvas/TradeMenu", typeof(TradeMenuController)).transform;
			// レア度ごとの行 (コモン～ウルトラレア) の枚数
			var num = new UnityEngine.UI.Text[5];
			for (int i = 0; i < num.Length; i++) num[i] = Add(menu, "TradeList/Card" + i + "/Num", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			Set(menu.GetComponent<TradeMenuController>(), "CardNum", num);
			GameObject dialog = Add(menu, "TradeDialog", typeof(UIDialogTradeController));
			dialog.SetActive(false);
			Set(menu.GetComponent<TradeMenuController>(), "tradeDialog", dialog.GetComponent<UIDialogTradeController>());
		};
		EngineHost.Scenes["OSR_RankingMenu"] = () => {
			Transform menu = Add("Canvas/RankingMenu", typeof(RankingMenuController)).transform;
			// タブ (世界、友だち、イベント) ごとに、その中にランキングのスクロール
			foreach (string tab in new[] { "World", "Friend", "Event" }) {
				Set(menu.GetComponent<RankingMenuController>(), tab, Add(menu, tab));
				Set(menu.GetComponent<RankingMenuController>(), tab + "Scroll", Add(menu, tab + "/" + tab + "Scroll", typeof(UnityEngine.UI.ScrollRect)));
			}
			// Facebook にログインしていないときの案内
			Set(menu.GetComponent<RankingMenuController>(), "FriendText", Add(menu, "Friend/FriendText"));
		};

		// ステージ

		// ボス、エンディング
	}
}
