// プレハブ表: Resources のパス (末尾 * で前方一致) ごとに、プレハブが持つコンポーネントとコードが読むデータ
using UnityEngine;

public static class PrefabTable
{
	static void Add(string path, params System.Type[] components)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		EngineHost.Prefabs[path] = () => EngineHost.Create(name, null, components);
	}

	public static void Register()
	{
		Add("Menu/Prefab/UserPolicyWindow", typeof(UserPolicyWindowController));
		Add("Menu/Prefab/NameInputWindow", typeof(NameInputWindowController));
		EngineHost.Prefabs["Menu/Prefab/TutorialWindow"] = () => {
			GameObject window = EngineHost.Create("TutorialWindow", null, typeof(TutorialWindowController));
			EngineHost.Create("Text", window.transform, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = "チュートリアル";
			return window;
		};
		EngineHost.Prefabs["Menu/Prefab/NoticeWindow"] = () => {
			GameObject window = EngineHost.Create("NoticeWindow", null, typeof(NoticeWindowController));
			// お知らせ一覧の 1 行 (Instantiate の元)
			GameObject content = EngineHost.Create("ListContent", window.transform, typeof(NoticeListContent));
			content.SetActive(false);
			SceneTable.Set(window.GetComponent<NoticeWindowController>(), "ListContent", content);
			return window;
		};

		// その他のメニュー

		// クラブとショップ

		// 友だち、FaceHipBook、ランキング
		EngineHost.Prefabs["Menu/Prefab/SnsContributionWindow"] = () => {
			GameObject window = EngineHost.Create("SnsContributionWindow", null, typeof(SnsContributionWindowController));
			// 投稿する文は入力欄の文字の Text
			GameObject field = EngineHost.Create("ContributionField", window.transform, typeof(UnityEngine.UI.InputField));
			GameObject text = EngineHost.Create("Text", field.transform, typeof(UnityEngine.UI.Text));
			SceneTable.Set(window.GetComponent<SnsContributionWindowController>(), "ContributionField", field.GetComponent<UnityEngine.UI.InputField>());
			SceneTable.Set(window.GetComponent<SnsContributionWindowController>(), "ContributionText", text.GetComponent<UnityEngine.UI.Text>());
			return window;
		};

		// ステージ

		// ボス、エンディング
	}
}
