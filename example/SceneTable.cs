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

	// 最初のシーンが持ち、DontDestroyOnLoad で残り続けるシステムのオブジェクト
	public static void BuildSystem()
	{
		Add("MainSystem", typeof(MainSystem), typeof(PushNotificationRegisterer));
		Add("SystemManager", typeof(SystemManager));
		Add("SoundManager", typeof(SoundManager));
		Add("SceneManager", typeof(SceneManager));
	}

	public static void Register()
	{
		EngineHost.Scenes["OSR_MenuTitle"] = () => {
			GameObject title = Add("Canvas/MenuTitle");
			Add(title.transform, "Intro/Part1/thunder", typeof(Image_Animation));
			Add(title.transform, "Intro/Part4/Container/TitleBG", typeof(Image_MotionBlur));
		};
	}
}
