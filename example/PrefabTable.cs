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
		Add("Menu/Prefab/TutorialWindow", typeof(TutorialWindowController));
	}
}
