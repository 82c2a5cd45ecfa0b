// UnityEngine スタンドイン: Animation (絵は何も動かさず、再生中のクリップ名を覚え、既定のクリップのイベントをゲームの時間で呼ぶ)、
// AnimationState、AnimationClip、AnimationEvent
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		// 再生中のクリップ名 ("" は既定のクリップ、null は止まっている)
		internal string m_Playing;
		float m_Time;

		// イベントのある既定のクリップを再生中のもの (EngineHost.Frame が進める)
		internal static readonly List<Animation> s_Running = new List<Animation>();

		// 既定のクリップ (シーンのアニメーション。シーン表がイベントを付ける)
		public AnimationClip clip { get; set; }

		public bool Play()
		{
			m_Playing = "";
			m_Time = 0f;
			if (clip != null && clip.m_Events.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
			return true;
		}

		// 既定のクリップの時間を進め、過ぎたイベントの関数をこのオブジェクトのスクリプトで呼ぶ (IEnumerator ならコルーチン)
		internal static void Step()
		{
			foreach (Animation a in s_Running.ToArray()) {
				if (!a || a.m_Playing != "" || !a.gameObject.activeInHierarchy) {
					s_Running.Remove(a);
					continue;
				}
				float from = a.m_Time;
				a.m_Time += Time.deltaTime;
				foreach (AnimationEvent e in a.clip.m_Events)
					if (e.time > from && e.time <= a.m_Time)
						foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) {
							IEnumerator routine = Messages.Call(mb, e.functionName, null) as IEnumerator;
							if (routine != null) mb.StartCoroutine(routine);
						}
				if (a.m_Time >= a.clip.m_Events[a.clip.m_Events.Count - 1].time) s_Running.Remove(a);
			}
		}

		// 前のクリップが終わるのを待たずに (時間の進む中身が無いので) すぐ再生中にする
		public AnimationState PlayQueued(string animation)
		{
			m_Playing = animation;
			return new AnimationState(animation);
		}

		public void Stop(string name)
		{
			if (m_Playing == name) m_Playing = null;
		}
	}

	public sealed class AnimationState
	{
		internal readonly string m_Name;

		internal AnimationState(string name)
		{
			m_Name = name;
		}
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public void AddEvent(AnimationEvent evt)
		{
			m_Events.Add(evt);
			m_Events.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}
}
