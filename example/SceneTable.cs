// シーン表: シーン名ごとに、ルートのオブジェクトとそこに載るプロジェクトのコンポーネント (シーンファイルの代わり)
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code: every scene name maps to a delegate that creates its
/// hierarchy and fills controller fields, often private ones.
/// </summary>
public static class SceneTable
{
	static GameObject Add(string path, params Type[] components)
	{
		return Add(null, path, components);
	}

	// "a/b/c" のパスでオブジェクトを作り (途中は空のオブジェクト)、末端にコンポーネントを載せる
	public static GameObject Add(Transform root, string path, params Type[] components)
	{
		// Each path segment reuses an existing child found with Find, and only missing ones are
		// created. With a null root the first segment is always created anew.
		Transform t = root;
		string[] parts = path.Split('/');
		for (int i = 0; i < parts.Length; i++) {
			Transform next = t == null ? null : t.Find(parts[i]);
			if (next == null) next = EngineHost.Create(parts[i], t).transform;
			t = next;
		}
		// Components go only on the last object; intermediate objects stay bare, and adding to an
		// existing leaf adds the components again.
		foreach (Type c in components) t.gameObject.AddComponent(c);
		return t.gameObject;
	}

	// シーンファイルが設定するフィールド (private も)
	public static void Set(Component c, string field, object value)
	{
		// Private fields declared in a base class are not returned by GetField; a missing field
		// then throws NullReferenceException, and a value of the wrong type throws
		// ArgumentException.
		c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).SetValue(c, value);
	}

	// フィールドが指す部品を parent の下にフィールドの名前で作って入れる (GameObject、Transform、エンジンの部品)
	public static void SetChild(Component c, Transform parent, params string[] fields)
	{
		foreach (string field in fields) {
			// The field's declared type decides what gets stored.
			Type type = c.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).FieldType;
			GameObject go = Add(parent, field);
			// A GameObject field gets the new object, a Transform-derived field gets its
			// transform, and any other type gets that object's existing component of the type,
			// which is null if it has none.
			Set(c, field, type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? go.transform : (object)go.GetComponent(type));
		}
	}

	// ボタンの文字 (シーンファイルにある表示)
	static void Label(Transform root, string path, string text)
	{
		// The label lives in a child named "Text" under the given path, and any missing parents
		// are created.
		Add(root, path + "/Text", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = text;
	}

	// 部屋の背景 (ホームとパワーアップ): 男と女はアニメーションする画像
	static HomeBGController HomeBG(Transform root)
	{
		HomeBGController bg = Add(root, "BG", typeof(HomeBGController)).GetComponent<HomeBGController>();
		foreach (string field in new[] { "ManObj", "womanObj" }) {
			// ManObj and womanObj are separate objects, each with its own Image_Animation.
			Image_Animation anim = Add(bg.transform, field, typeof(Image_Animation)).GetComponent<Image_Animation>();
			// The animation and the controller field both get the Image on that same object.
			Set(anim, "targetImage", anim.GetComponent<UnityEngine.UI.Image>());
			Set(bg, field, anim.GetComponent<UnityEngine.UI.Image>());
		}
		return bg;
	}

	// 「?」ボタン: 画面ごとの説明 (_mode) の見出しを出し、押すと説明を開く
	public static void HelpButton(Transform root, HelpButtonController.HelpMode mode)
	{
		Set(Add(root, "HelpButton", typeof(HelpButtonController)).GetComponent<HelpButtonController>(), "_mode", mode);
	}

	// 左右のドラッグでページをめくる (Swap): root の functionLeft / functionRight のメソッドを呼ぶ
	static void Swap(Transform root, string functionLeft, string functionRight)
	{
		// The Swap component goes on root itself, and root is the object whose methods it names.
		Swap swap = root.gameObject.AddComponent<Swap>();
		swap.script = root.gameObject;
		swap.functionLeft = functionLeft;
		swap.functionRight = functionRight;
	}

	// 名前付きのアニメーション (シーンのアニメーション): どのクリップも length 秒の終わりのイベントで AnimationEnd を呼ぶ
	static void Clips(Transform root, float length, params string[] names)
	{
		Animation anim = root.gameObject.AddComponent<Animation>();
		foreach (string name in names) {
			AnimationClip clip = new AnimationClip { name = name };
			// Every clip gets one event at time length that calls AnimationEnd.
			clip.AddEvent(new AnimationEvent { time = length, functionName = "AnimationEnd" });
			anim.AddClip(clip, name);
		}
	}

	// FaceHipBook のデータ (シーンのデータ。FaceHipBook の画面と応援キャラの選択): 呼び手が引く長さの空の項目。プロフィールは [0] 主人公と [1～15] フレンド、
	// 主人公のコメントは囚人 6 人 (UserData.LastPowerUp) に 10 件、返信はフレンド 15 人 (id = FriendID) に UserData.friendComent の 3 件
	public static FHBManager FHB(Transform parent)
	{
		FHBManager fhb = Add(parent, "FHBManager", typeof(FHBManager)).GetComponent<FHBManager>();
		// 16 profiles, whose string arrays (if any) are empty because len is 0.
		Set(fhb, "profile", Blank<FHBManager.Profile>(16, 0));
		// Six comment entries, each with string arrays of 10 empty strings.
		Set(fhb, "coment", Blank<FHBManager.Coment>(6, 10));
		foreach (string field in new[] { "replay", "replayGood" }) {
			FHBManager.Replay[] replay = Blank<FHBManager.Replay>(15, 3);
			// Reply ids are 0 to 14, matching the index.
			for (int i = 0; i < replay.Length; i++) replay[i].id = i;
			Set(fhb, field, replay);
		}
		return fhb;
	}
	// シリアライズされたクラスの空の項目 n 個: 文字列は "" (Unity の読み込みと同じ)、文字列の配列は len 個の ""
	static T[] Blank<T>(int n, int len) where T : new()
	{
		var items = new T[n];
		for (int i = 0; i < n; i++) {
			items[i] = new T();
			// GetFields without flags sees only public instance fields; fields that are not
			// strings keep their defaults.
			foreach (var f in typeof(T).GetFields()) {
				if (f.FieldType == typeof(string)) f.SetValue(items[i], "");
				if (f.FieldType == typeof(string[])) f.SetValue(items[i], Enumerable.Repeat("", len).ToArray());
			}
		}
		return items;
	}

	// 最初のシーンが持ち、DontDestroyOnLoad で残り続けるシステムのオブジェクト
	public static void BuildSystem()
	{
		// One object carries MainSystem, the push registerer and UserData together.
		Add("MainSystem", typeof(MainSystem), typeof(PushNotificationRegisterer), typeof(UserData));
		GameObject system = Add("SystemManager", typeof(SystemManager));
		// 出撃するフレンドの確認ダイアログ: 人数 (0〜2 人) ごとの箱に顔の絵
		SystemUIDialog dialog = Add(system.transform, "gSystemDialog", typeof(SystemUIDialog)).GetComponent<SystemUIDialog>();
		Set(system.GetComponent<SystemManager>(), "gSystemDialog", dialog);
		// gDialogOption is a public field and is assigned directly, not through Set.
		dialog.gDialogOption = Add(dialog.transform, "gDialogOption", typeof(UIDialogOptionController)).GetComponent<UIDialogOptionController>();
		for (int n = 0; n <= 2; n++) {
			// Box0 has no icons, Box1 has Icon0, and Box2 has Icon0 and Icon1, each with an Image
			// child.
			Add(dialog.gDialogOption.transform, "gImageBox/Box" + n);
			for (int i = 0; i < n; i++) Add(dialog.gDialogOption.transform, "gImageBox/Box" + n + "/Icon" + i + "/Image", typeof(UnityEngine.UI.Image));
		}
		// gImageBox already exists from the loop, so Find returns it.
		dialog.gDialogOption.gImageBox = dialog.gDialogOption.transform.Find("gImageBox").gameObject;
		Label(dialog.gDialogOption.transform, "Message", "このメンバーで出撃しますか？");
		Add("SoundManager", typeof(SoundManager));
		Add("SceneManager", typeof(SceneManager));
		Add("AssetBundleManager", typeof(AssetBundleManager));
	}

	public static void Register()
	{
		EngineHost.Scenes["OSR_MenuTitle"] = () => {
			// adcropsObserver sits on the same object as the title controller.
			Transform title = Add("Canvas/MenuTitle", typeof(MenuTitleController), typeof(adcropsObserver)).transform;
			// All thunder sprites in the folder feed the animation's spriteArray.
			Set(Add(title, "Intro/Part1/thunder", typeof(Image_Animation)).GetComponent<Image_Animation>(), "spriteArray", Resources.LoadAll<Sprite>("Menu/Title/thunder"));
			Add(title, "Intro/Part4/Container/TitleBG", typeof(Image_MotionBlur));
			// Add reuses Intro/Part4 from the line above, so hiding it also hides TitleBG.
			foreach (string part in new[] { "Intro/Part2", "Intro/Part3", "Intro/Part4", "Buttons" }) Add(title, part).SetActive(false);
			Label(title, "SkipButton", "SKIP");
			// Labels under Buttons go into the already hidden Buttons object.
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
			HomeMenuController menu = home.GetComponent<HomeMenuController>();
			// 回復までの時間 (分と秒) は TimeRoot の下: スタミナが満タンなら隠れる
			UserStatusWindowController status = Add(home, "UserStausWindow", typeof(UserStatusWindowController)).GetComponent<UserStatusWindowController>();
			// TimeRoot must exist before the next line looks it up by name.
			SetChild(status, status.transform, "TimeRoot");
			SetChild(status, status.transform.Find("TimeRoot"), "StaminaMinute", "StaminaSec");
			// ボタン (ButtonSet): スタートとメニュー。お知らせのボタンに未読の印
			Set(menu, "ButtonSet", Add(home, "Menu"));
			SetChild(menu, home.Find("Menu"), "StartButton");
			// NoticeButton is created and then used as the parent for NoticeIcon, which receives
			// the NEW label next.
			SetChild(menu, Add(home, "Menu/NoticeButton").transform, "NoticeIcon");
			Label(home, "Menu/NoticeButton/NoticeIcon", "NEW");
			// Tips の窓、イベントのステージ選択、イベントのバナーははじめ隠れている
			Set(menu, "TipsWindow", Add(home, "TipsWindow", typeof(TipsController)).GetComponent<TipsController>());
			Set(menu, "StageSelect", Add(home, "StageSelect", typeof(StageSelectController)).GetComponent<StageSelectController>());
			SetChild(menu, home, "EventBanner");
			// Hidden only after their fields are assigned, so the controller still holds
			// references to inactive objects.
			foreach (string hidden in new[] { "TipsWindow", "StageSelect", "EventBanner" }) home.Find(hidden).gameObject.SetActive(false);
			// CommunityBridge is a top-level object, outside the Canvas.
			Add("CommunityBridge", typeof(CommunityBridge));
			Set(home.GetComponent<HomeMenuController>(), "BGController", HomeBG(home));
		};
		EngineHost.Scenes["OSR_OpeningStory"] = () => OpeningStory("OSR_HomeMenu");

		// その他のメニュー
		EngineHost.Scenes["OSR_OtherMenu"] = () => {
			OtherMenuController menu = Add("Canvas/OtherMenu", typeof(OtherMenuController)).GetComponent<OtherMenuController>();
			// ボタンの一覧。審査用 (AppCheck) の一覧には友だち招待とシリアルコードが無い
			string[] buttons = { "InfoButton=お知らせ", "HelpButton=ヘルプ", "SettingButton=設定", "InhertingButton=機種変更", "HistoryButton=購入履歴",
				"IntroduceButton=友だち招待", "SerialButton=シリアルコード", "AgreementButton=利用規約", "FundButton=資金決済法に基づく表示",
				"TradeButton=特定商取引法に基づく表記", "StaffRollButton=スタッフクレジット", "TitleBackButton=タイトルへ戻る" };
			foreach (string list in new[] { "ListNormal", "ListApl" }) {
				// The field is set to the list's GameObject before its buttons are added.
				Set(menu, list, Add(menu.transform, list));
				foreach (string b in buttons) {
					string[] p = b.Split('=');
					// ListNormal gets all 12 buttons; ListApl gets 10, without IntroduceButton and
					// SerialButton.
					if (list == "ListNormal" || !(p[0] == "IntroduceButton" || p[0] == "SerialButton")) Label(menu.transform, list + "/" + p[0], p[1]);
				}
			}
			Label(menu.transform, "BackButton", "戻る");
		};
		EngineHost.Scenes["OSR_HelpMenu"] = () => {
			HelpMenuController help = Add("Canvas/HelpMenu", typeof(HelpMenuController)).GetComponent<HelpMenuController>();
			// 一覧 4 つ (メイン、ハグクラブ、ゲームの遊び方、その他)。はじめはメイン。友だち招待とシリアルコードの項目は「その他」にある
			string[] names = { "MainList", "HipClubList", "HowToPlayList", "OtherList" };
			var lists = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++) {
				lists[i] = Add(help.transform, names[i], typeof(UnityEngine.UI.ScrollRect));
				// Only MainList starts active.
				lists[i].SetActive(i == 0);
			}
			Set(help, "ListArray", lists);
			// Both buttons are children of the fourth list, OtherList.
			Set(help, "InvButton", Add(lists[3].transform, "FriendInviteButton"));
			Set(help, "SCodeButton", Add(lists[3].transform, "SerialCodeButton"));
			// 説明文の窓 (項目を選ぶまで隠れている)
			GameObject text = Add(help.transform, "HelpText", typeof(UnityEngine.UI.ScrollRect));
			Set(help, "helpTextObj", text);
			Set(help, "_helpText", Add(text.transform, "Text", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
			// Hidden after its fields are assigned.
			text.SetActive(false);
		};
		EngineHost.Scenes["OSR_NoticeMenu"] = () => {
			NoticeMenuController notice = Add("Canvas/NoticeMenu", typeof(NoticeMenuController)).GetComponent<NoticeMenuController>();
			UnityEngine.UI.Text title = Add(notice.transform, "Title", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			title.text = "お知らせ一覧";
			Set(notice, "_titleText", title);
			// 一覧: ListContent はお知らせ 1 行の元 (複製が同じ親に並ぶ)。お知らせが無ければ _noneText が出る
			GameObject list = Add(notice.transform, "TextWindowList", typeof(UnityEngine.UI.ScrollRect));
			Set(notice, "TextWindowList", list);
			// The row template is deactivated.
			GameObject content = Add(list.transform, "ListContent", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Text));
			content.SetActive(false);
			Set(notice, "ListContent", content);
			UnityEngine.UI.Text none = Add(list.transform, "NoneText", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			none.text = "お知らせはありません";
			// The empty-list message exists from the start but is hidden.
			none.gameObject.SetActive(false);
			Set(notice, "_noneText", none);
			// 本文
			GameObject detail = Add(notice.transform, "TextWindowDetail", typeof(UnityEngine.UI.ScrollRect));
			Set(notice, "TextWindowDetail", detail);
			Set(notice, "_fullText", Add(detail.transform, "FullText", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
		};
		EngineHost.Scenes["OSR_SettingMenu"] = () => Add("Canvas/SettingMenu", typeof(SettingMenuController));
		EngineHost.Scenes["OSR_PasswordIssue"] = () => {
			PasswordIssueController issue = Add("Canvas/PasswordIssue", typeof(PasswordIssueController)).GetComponent<PasswordIssueController>();
			Label(issue.transform, "LoginButton", "Facebookログイン");
			Label(issue.transform, "InheritButton", "データ引き継ぎ");
			// Label has already created LoginButton, so Find returns it here.
			Set(issue, "LoginButton", issue.transform.Find("LoginButton").gameObject);
			Set(issue, "InheritButton", issue.transform.Find("InheritButton").gameObject);
		};
		EngineHost.Scenes["OSR_HistoryMenu"] = () => Add("Canvas/HistoryMenu", typeof(HistoryMenuController));
		EngineHost.Scenes["OSR_OtherList"] = () => {
			OtherListController texts = Add("Canvas/OtherList", typeof(OtherListController)).GetComponent<OtherListController>();
			// 利用規約、資金決済法、特商法の窓。選ばれた 1 つが出る
			foreach (string w in new[] { "Agreement", "Fund", "Trade" }) {
				GameObject go = Add(texts.transform, w);
				// All three text windows start hidden.
				go.SetActive(false);
				Set(texts, w, go);
			}
		};
		EngineHost.Scenes["OSR_IntroduceMenu"] = () => {
			IntroduceMenuController intro = Add("Canvas/IntroduceMenu", typeof(IntroduceMenuController)).GetComponent<IntroduceMenuController>();
			// はじめの画面 (自分の招待ID と招待のボタン)、招待IDの入力、入力できたときの画面
			GameObject top = Add(intro.transform, "TopMenu"), input = Add(intro.transform, "InputMenu"), ok = Add(intro.transform, "OKMenu");
			Set(intro, "TopMenu", top);
			Set(intro, "InputMenu", input);
			Set(intro, "OKMenu", ok);
			Set(intro, "MyID", Add(top.transform, "MyID", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
			Label(top.transform, "InputButton", "招待IDを入力する");
			Label(top.transform, "FbButton", "Facebookで招待");
			Label(top.transform, "TwitterButton", "Twitterで招待");
			Set(intro, "InputText", Add(input.transform, "InputText", typeof(UnityEngine.UI.InputField)).GetComponent<UnityEngine.UI.InputField>());
			Set(intro, "EndInputButton", Add(input.transform, "EndInputButton", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>());
			Label(input.transform, "EndInputButton", "決定");
			Label(ok.transform, "Message", "招待IDの入力が完了しました。");
			// Only TopMenu stays active at start.
			input.SetActive(false);
			ok.SetActive(false);
		};
		EngineHost.Scenes["OSR_SerialMenu"] = () => {
			SerialMenuController serial = Add("Canvas/SerialMenu", typeof(SerialMenuController)).GetComponent<SerialMenuController>();
			// 入力の画面と、特典 (アイコンと数) を見せる画面
			GameObject input = Add(serial.transform, "InputMenu"), ok = Add(serial.transform, "OKMenu");
			Set(serial, "InputMenu", input);
			Set(serial, "OKMenu", ok);
			Set(serial, "InputText", Add(input.transform, "InputText", typeof(UnityEngine.UI.InputField)).GetComponent<UnityEngine.UI.InputField>());
			Set(serial, "EndInputButton", Add(input.transform, "EndInputButton", typeof(UnityEngine.UI.Button)).GetComponent<UnityEngine.UI.Button>());
			Label(input.transform, "EndInputButton", "決定");
			// All four reward icons are children of OKMenu; only DenIcon and JewelIcon get a label
			// below.
			foreach (string icon in new[] { "DenIcon", "JewelIcon", "CardIcon", "MileageIcon" }) Set(serial, icon, Add(ok.transform, icon));
			Label(ok.transform, "DenIcon", "デン");
			Label(ok.transform, "JewelIcon", "オシリダス");
			Set(serial, "RewardText", Add(ok.transform, "RewardText", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
			Set(serial, "SuccessText", Add(ok.transform, "SuccessText", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>());
			// The result screen starts hidden while the input screen stays visible.
			ok.SetActive(false);
		};
		EngineHost.Scenes["OSR_CreditMenu"] = () => {
			CreditMenuController credit = Add("Canvas/CreditMenu", typeof(CreditMenuController)).GetComponent<CreditMenuController>();
			// スタッフの名前の行の元 (複製が同じ親に並ぶ)
			GameObject content = Add(credit.transform, "Content");
			// The RectTransform is read from the Content object itself.
			Set(credit, "ContentRectTransform", content.GetComponent<RectTransform>());
			// TextBaseObj receives the GameObject, not its Text component.
			Set(credit, "TextBaseObj", Add(content.transform, "TextBase", typeof(UnityEngine.UI.Text)));
		};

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
			// The shine is a child of the TV button.
			Add(club, "TV/Shine", typeof(Image_FlashingEffect));
		};
		EngineHost.Scenes["OSR_AgeConfirmationMenu"] = () => Add("Canvas/AgeConfirmationMenu", typeof(AgeConfirmationMenuController));
		// The scene key is spelled as the game loads it, and this root is not placed under Canvas.
		EngineHost.Scenes["OSR_JewelMEnu"] = () => {
			Transform menu = Add("JewelMenuCanvas", typeof(JewelMenuController)).transform;
			Add(menu, "UserStausWindow", typeof(UserStatusWindowController));
			// 商品の行 (Instantiate の元)
			GameObject item = Add(menu, "Item", typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button), typeof(JewelListContainer));
			// The product row template is created inactive.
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
			HelpButton(menu, HelpButtonController.HelpMode.BuyMileage);
		};

		// カードパック: ガシャの演出はプレハブ、カードの表示の順番は CardManager (Start で一覧を作る)
		EngineHost.Scenes["OSR_PackMenu"] = () => {
			Transform pack = Add("Canvas/PackMenu", typeof(PackMenuController), typeof(CardManager)).transform;
			Add(pack, "UserStausWindow", typeof(UserStatusWindowController));
			// The GashaAnim prefab is loaded when the scene is built, so PrefabTable.Register must
			// have run first, as Host.Start does.
			Set(pack.GetComponent<PackMenuController>(), "GashaAnim", Resources.Load<GameObject>("Menu/Prefab/GashaAnim"));
			// CardManager sits on the same object as the pack controller.
			Set(pack.GetComponent<PackMenuController>(), "manager", pack.GetComponent<CardManager>());
			Label(pack, "NormalRateButton", "封入率");
			Label(pack, "RareRateButton", "封入率");
			HelpButton(pack, HelpButtonController.HelpMode.BuyCard);
		};
		EngineHost.Scenes["OSR_PowerUp"] = () => {
			Transform powerUp = Add("Canvas/PowerUp", typeof(PowerUpController)).transform;
			Add(powerUp, "UserStausWindow", typeof(UserStatusWindowController));
			PowerUpController controller = powerUp.GetComponent<PowerUpController>();
			// 並びは SHOT, GAUGE, RECOVER, MGAUGE, DEN
			string[] items = { "Shot", "LifeGauge", "LifeRecovery", "DMGauge", "GetDen" };
			var list = new GameObject[items.Length];
			// Rows are created under Menu/Scroll/Content in this order, which must match the Icon
			// names on the next line, shot first and den_bonus last.
			for (int i = 0; i < items.Length; i++) list[i] = Add(powerUp, "Menu/Scroll/Content/" + items[i], typeof(PowerUpContainer), typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Image));
			Set(controller, "ListItem", list);
			Set(controller, "Icon", new[] { "shot", "life_gauge_max", "life_recover", "m_gauge_recover", "den_bonus" });
			// Menu already exists from the rows' paths.
			Set(controller, "Menu", powerUp.Find("Menu").gameObject);
			Set(controller, "BGController", HomeBG(powerUp));
			// パワーアップの演出 (LevelUp が流し、AnimationSkip が止める)
			Clips(powerUp, 3f, "PowerUpAnimation");
		};
		EngineHost.Scenes["OSR_PresentBoxMenu"] = () => {
			Transform box = Add("Canvas/PresentBoxMenu", typeof(PresentBoxMenuController)).transform;
			Add(box, "UserStausWindow", typeof(UserStatusWindowController));
			// 一覧の 1 行 (Instantiate の元)
			GameObject item = Add(box, "Item", typeof(PresentBoxListContainer));
			item.SetActive(false);
			Set(box.GetComponent<PresentBoxMenuController>(), "Item", item);
			Label(box, "LumpSunButton", "一括受け取り");
			// Label creates LumpSunButton first, so Find can hand it to the field.
			Set(box.GetComponent<PresentBoxMenuController>(), "LumpSunButton", box.Find("LumpSunButton").gameObject);
		};
		EngineHost.Scenes["OSR_MissionMenu"] = () => {
			Transform mission = Add("Canvas/MissionMenu", typeof(MissionMenuController)).transform;
			Add(mission, "UserStausWindow", typeof(UserStatusWindowController));
			// 一覧の 1 行 (Instantiate の元)。Settled は報酬を受け取れる印
			GameObject item = Add(mission, "Item", typeof(MissionListContainer), typeof(UnityEngine.UI.Button));
			Label(item.transform, "Settled", "達成");
			// Settled was created by the Label call, so Find returns it.
			Set(item.GetComponent<MissionListContainer>(), "Settled", item.transform.Find("Settled").gameObject);
			item.SetActive(false);
			Set(mission.GetComponent<MissionMenuController>(), "Item", item);
			HelpButton(mission, HelpButtonController.HelpMode.Mission);
		};
		EngineHost.Scenes["OSR_CardHolderMenu"] = () => {
			Transform holder = Add("Canvas/CardHolderMenu", typeof(CardHolderController)).transform;
			CardHolderController controller = holder.GetComponent<CardHolderController>();
			// カード 1 枚 (Instantiate の元): 子の 0 番目が枚数
			GameObject card = Add(holder, "CardBase", typeof(UnityEngine.UI.Button), typeof(UnityEngine.UI.Image));
			// Num is the first and only child of CardBase.
			Add(card.transform, "Num", typeof(UnityEngine.UI.Text));
			card.SetActive(false);
			Set(controller, "CardBase", card);
			// 前、今、次のページ
			Set(controller, "CardListArray", new[] { Add(holder, "MoveObject/Prev").transform, Add(holder, "MoveObject/Current").transform, Add(holder, "MoveObject/Next").transform });
			Set(controller, "MoveObject", holder.Find("MoveObject").gameObject);
			// Left and right drags call AnimationLeft and AnimationRight on the holder.
			Swap(holder, "AnimationLeft", "AnimationRight");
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
			Swap(detail, "MoveLeft", "MoveRight");
			// キャラクターの顔 (char_no 1..48)
			var faces = new Sprite[48];
			// Loads face_01 to face_48; the "00" format pads single digits.
			for (int i = 0; i < faces.Length; i++) faces[i] = Resources.Load<Sprite>("Menu/Face/face_" + (i + 1).ToString("00"));
			Set(controller, "FaceSpriteArray", faces);
			Label(detail, "FacebookButton", "Facebook");
			Set(controller, "FacebookButton", detail.Find("FacebookButton").gameObject);
			// The Twitter button gets a label only and is not assigned to a field.
			Label(detail, "TwitterButton", "Twitter");
		};

		// 友だち、FaceHipBook、ランキング
		EngineHost.Scenes["OSR_FaceHipBook"] = () => {
			Transform page = Add("Canvas/FaceHipBook", typeof(FaceHipBookController)).transform;
			// Each FaceHipBook page builds its own FHBManager under its own root.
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
			// The friend row template is passed to the controller while inactive.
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
			Swap(menu, "AnimationLeft", "AnimationRight");
			// 立ち絵が入れ替わるアニメーション
			Clips(menu, 1f, "StandUpRight", "StandUpLeft");
		};
		EngineHost.Scenes["OSR_TradeMenu"] = () => {
			Transform menu = Add("Canvas/TradeMenu", typeof(TradeMenuController)).transform;
			// レア度ごとの行 (コモン～ウルトラレア) の枚数
			var num = new UnityEngine.UI.Text[5];
			// Five rarity rows, Card0 to Card4, each with a Num text.
			for (int i = 0; i < num.Length; i++) num[i] = Add(menu, "TradeList/Card" + i + "/Num", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			Set(menu.GetComponent<TradeMenuController>(), "CardNum", num);
			GameObject dialog = Add(menu, "TradeDialog", typeof(UIDialogTradeController));
			// The trade dialog is created hidden.
			dialog.SetActive(false);
			Set(menu.GetComponent<TradeMenuController>(), "tradeDialog", dialog.GetComponent<UIDialogTradeController>());
		};
		EngineHost.Scenes["OSR_RankingMenu"] = () => {
			Transform menu = Add("Canvas/RankingMenu", typeof(RankingMenuController)).transform;
			// タブ (世界、友だち、イベント) ごとに、その中にランキングのスクロール
			foreach (string tab in new[] { "World", "Friend", "Event" }) {
				Set(menu.GetComponent<RankingMenuController>(), tab, Add(menu, tab));
				// Each tab's scroll lives under its tab, so hiding a tab hides its scroll too.
				Set(menu.GetComponent<RankingMenuController>(), tab + "Scroll", Add(menu, tab + "/" + tab + "Scroll", typeof(UnityEngine.UI.ScrollRect)));
			}
			// Facebook にログインしていないときの案内
			Set(menu.GetComponent<RankingMenuController>(), "FriendText", Add(menu, "Friend/FriendText"));
		};

		// ステージ
		EngineHost.Scenes["OSR_Ingame"] = StageScenes.Ingame;
		// The stage scenes are built in StageScenes.
		EngineHost.Scenes["OSR_ResultScreen"] = StageScenes.ResultScreen;
		EngineHost.Scenes["OSR_OptionSelect"] = StageScenes.OptionSelect;

		// ボス、エンディング
		EngineHost.Scenes["OSR_OptionSelectOpeningStory"] = () => OpeningStory("OSR_OptionSelect");
		// These two scenes differ only in the scene that follows the opening.
		EngineHost.Scenes["OSR_IngameOpeningStory"] = () => OpeningStory("OSR_Ingame");
		EngineHost.Scenes["OSR_Ending"] = () => {
			Transform ending = Add("Canvas/Ending", typeof(EndingMenuController)).transform;
			// イベントのクリアの時だけ出るキャラの絵 (パパが仲間の時は ed_chr_02 も)
			GameObject chara = Add(ending, "EventCharaImages");
			// ed_chr_02 starts inactive inside the hidden character container.
			Add(chara.transform, "LeftChara/ed_chr_02").SetActive(false);
			chara.SetActive(false);
			Set(ending.GetComponent<EndingMenuController>(), "_ObjEventCharaImages", chara);
			Add(ending, "BlackBG", typeof(UnityEngine.UI.Image)).SetActive(false);
			// BlackBG is created inactive and then found by name for the field.
			Set(ending.GetComponent<EndingMenuController>(), "BlackBG", ending.Find("BlackBG").GetComponent<UnityEngine.UI.Image>());
		};
		EngineHost.Scenes["OSR_EndingImage"] = () => {
			Transform image = Add("Canvas/EndingImage", typeof(EndingImage)).transform;
			// エンディングの絵: クリアの回数だけ増えていく
			var pictures = new System.Collections.Generic.List<GameObject>();
			// Five ending pictures, ending_1 to ending_5, all hidden at start.
			for (int i = 1; i <= 5; i++) {
				pictures.Add(Add(image, "EndingChara" + i, typeof(UnityEngine.UI.Image)));
				pictures[i - 1].GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Ending/ending_" + i);
				pictures[i - 1].SetActive(false);
			}
			image.GetComponent<EndingImage>().endingCharaImages = pictures;
		};
		// The ending demo has only its controller.
		EngineHost.Scenes["OSR_EndingDemo"] = () => Add("Canvas/EndingDemo", typeof(EndingDemo));
		// ステージの場面に置かれているボスの絵の入れ物
		Action ingame;
		// This wraps the Ingame builder assigned above, so the boss sprite holders are added after
		// the stage objects; if the key were missing, nothing would be wrapped.
		if (EngineHost.Scenes.TryGetValue("OSR_Ingame", out ingame)) EngineHost.Scenes["OSR_Ingame"] = () => { ingame(); BossPrefabs.IngameObjects(); };
	}

	// イベントのオープニング: シーンごとに次のシーン (_nextScene) が決まっている
	static void OpeningStory(string nextScene)
	{
		OpeningStoryController story = Add("Canvas/OpeningStory", typeof(OpeningStoryController)).GetComponent<OpeningStoryController>();
		// Only a non-public instance field named _nextScene is found.
		System.Reflection.FieldInfo field = typeof(OpeningStoryController).GetField("_nextScene", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		// The scene name is parsed into that field's enum type, and a name that is not a member
		// throws ArgumentException.
		field.SetValue(story, Enum.Parse(field.FieldType, nextScene));
	}
}
