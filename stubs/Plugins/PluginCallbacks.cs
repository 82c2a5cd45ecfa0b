// スタンドイン共通: SDK からの知らせを後のフレームで届ける (本物は端末側の処理が終わってから届く)。
// Facebook の再認可と Chartboost の動画の終わりが使う。フレーム数で数えるので timeScale に左右されない
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginCallbacks : MonoBehaviour
{
	static PluginCallbacks s_Instance;

	readonly List<KeyValuePair<int, Action>> m_Queue = new List<KeyValuePair<int, Action>>();

	// frames フレーム後の Update で action を呼ぶ (1 なら次のフレーム)
	internal static void After(int frames, Action action)
	{
		if (!s_Instance) {
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<PluginCallbacks>();
		}
		s_Instance.m_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
	}

	void Update()
	{
		foreach (var item in m_Queue.ToArray()) {
			if (item.Key > Time.frameCount) continue;
			m_Queue.Remove(item);
			item.Value();
		}
	}
}
