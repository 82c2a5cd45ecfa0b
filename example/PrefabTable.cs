// プレハブ表: Resources のパス (末尾 * で前方一致) ごとに、プレハブが持つコンポーネントとコードが読むデータ
using UnityEngine;

/// <summary>
/// Maps prefab paths to factory delegates that build a new hierarchy on every load.
/// </summary>
public static class PrefabTable
{
	static void Add(string path, params System.Type[] components)
	{
		// The object takes the last path segment as its name: Menu/Prefab/UserPolicyWindow gives
		// "UserPolicyWindow".
		string name = path.Substring(path.LastIndexOf('/') + 1);
		EngineHost.Prefabs[path] = () => EngineHost.Create(name, null, components);
	}

	public static void Register()
	{
		Add("Menu/Prefab/UserPolicyWindow", typeof(UserPolicyWindowController));
		Add("Menu/Prefab/NameInputWindow", typeof(NameInputWindowController));
		EngineHost.Prefabs["Menu/Prefab/TutorialWindow"] = () => {
			GameObject window = EngineHost.Create("TutorialWindow", null, typeof(TutorialWindowController));
			// The tutorial window gets a single Text child with a fixed caption.
			EngineHost.Create("Text", window.transform, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = "チュートリアル";
			return window;
		};
		EngineHost.Prefabs["Menu/Prefab/NoticeWindow"] = () => {
			GameObject window = EngineHost.Create("NoticeWindow", null, typeof(NoticeWindowController));
			NoticeWindowController notice = window.GetComponent<NoticeWindowController>();
			// 窓はプレハブそのもの (開くとホームの下に付き、閉じると壊れる)。一覧と詳細の部品はそれぞれの窓の下
			SceneTable.Set(notice, "WindowTransform", window.transform);
			// SetChild creates SelectWindow and DetailWindow under the window, which the Find
			// calls on the next lines rely on.
			SceneTable.SetChild(notice, window.transform, "SelectWindow", "DetailWindow");
			SceneTable.SetChild(notice, window.transform.Find("SelectWindow"), "SelectScrollbar", "SelectScrollRect", "SelectScrollRoot", "NoneText");
			// DetailTextBox must be created here before the next line looks it up by path.
			SceneTable.SetChild(notice, window.transform.Find("DetailWindow"), "DetailScrollbar", "DetailScrollRect", "DetailScrollRoot", "DetailDate", "DetailBannerImage", "DetailTextBox");
			SceneTable.SetChild(notice, window.transform.Find("DetailWindow/DetailTextBox"), "DetailTitle", "DetailMainText");
			// お知らせ一覧の 1 行 (Instantiate の元)
			GameObject content = SceneTable.Add(window.transform, "SelectWindow/SelectScrollRoot/ListContent", typeof(NoticeListContent));
			// The row is kept inactive, and the controller receives it through ListContent.
			content.SetActive(false);
			SceneTable.Set(notice, "ListContent", content);
			return window;
		};

		// クラブとショップ
		// ガシャの演出 (PackMenuController.GashaAnim): 腕の絵は期待度 0..2 と振る左右 3..4、パックはノーマルとレア
		EngineHost.Prefabs["Menu/Prefab/GashaAnim"] = () => {
			GameObject anim = EngineHost.Create("GashaAnim", null, typeof(GashaAnimController));
			GashaAnimController controller = anim.GetComponent<GashaAnimController>();
			var arms = new Sprite[5];
			// Five arm sprites, arm0 to arm4.
			for (int i = 0; i < arms.Length; i++) arms[i] = Resources.Load<Sprite>("Menu/Gasha/arm" + i);
			SceneTable.Set(controller, "ArmSprite", arms);
			// The pack array holds normal first and rare second.
			SceneTable.Set(controller, "Pack", new[] { Resources.Load<GameObject>("Menu/Prefab/PackNormal"), Resources.Load<GameObject>("Menu/Prefab/PackRare") });
			SceneTable.Set(controller, "PackAnimStartPos", new[] { 400, 500, 600 });
			// GashaCard is registered further down, but this load only runs when the lambda is
			// invoked, so the order inside Register does not matter.
			SceneTable.Set(controller, "Card", Resources.Load<GameObject>("Menu/Prefab/GashaCard"));
			return anim;
		};
		// 出てくるカード 1 枚: 表 (Card) と NEW の印
		EngineHost.Prefabs["Menu/Prefab/GashaCard"] = () => {
			GameObject card = EngineHost.Create("GashaCard", null, typeof(GashaAnimCard));
			// The card face and the NEW mark are Image children named "Card" and "New".
			EngineHost.Create("Card", card.transform, typeof(UnityEngine.UI.Image));
			EngineHost.Create("New", card.transform, typeof(UnityEngine.UI.Image));
			return card;
		};

		// 友だち、FaceHipBook、ランキング
		// SNS の投稿の窓 (カード詳細、招待、リザルトの SnsContributionWindowController.Open)。投稿する文は入力欄の文字の Text
		EngineHost.Prefabs["Menu/Prefab/SnsContributionWindow"] = () => {
			GameObject window = EngineHost.Create("SnsContributionWindow", null, typeof(SnsContributionWindowController));
			GameObject field = EngineHost.Create("ContributionField", window.transform, typeof(UnityEngine.UI.InputField));
			// The Text is a child of the input field, and both are handed to the controller.
			GameObject text = EngineHost.Create("Text", field.transform, typeof(UnityEngine.UI.Text));
			SceneTable.Set(window.GetComponent<SnsContributionWindowController>(), "ContributionField", field.GetComponent<UnityEngine.UI.InputField>());
			SceneTable.Set(window.GetComponent<SnsContributionWindowController>(), "ContributionText", text.GetComponent<UnityEngine.UI.Text>());
			return window;
		};

		// ステージ
		StagePrefabs.Register();

		// ボス、エンディング
		BossPrefabs.Register();
	}
}
