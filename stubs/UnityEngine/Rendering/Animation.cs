// UnityEngine スタンドイン: Animation (絵は何も動かさず、再生中のクリップ名を覚え、そのクリップのイベントをゲームの時間で呼ぶ)、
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
		// 名前付きのクリップ (シーンのアニメーション。シーン表が AddClip で付ける)
		readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

		// イベントのあるクリップを再生中のもの (EngineHost.Frame が進める)
		internal static readonly List<Animation> s_Running = new List<Animation>();

		// 既定のクリップ (シーンのアニメーション。シーン表がイベントを付ける)
		public AnimationClip clip { get; set; }

		// 再生中のクリップ (止まっているか、その名前のクリップが無ければ null)
		AnimationClip Playing {
			get {
				if (m_Playing == "") return clip;
				AnimationClip c;
				return m_Playing != null && m_Clips.TryGetValue(m_Playing, out c) ? c : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_Clips[newName] = clip;
		}

		/// <summary>
		/// Reports true even when there is no default clip, whereas Unity returns false when there
		/// is nothing to play.
		/// </summary>
		public bool Play()
		{
			Run("");
			return true;
		}

		void Run(string name)
		{
			m_Playing = name;
			m_Time = 0f;
			if (Playing != null && Playing.m_Events.Count > 0 && !s_Running.Contains(this)) s_Running.Add(this);
		}

		// 再生中のクリップの時間を進め、過ぎたイベントの関数をこのオブジェクトのスクリプトで呼ぶ (IEnumerator ならコルーチン)
		internal static void Step()
		{
			foreach (Animation a in s_Running.ToArray()) {
				AnimationClip clip = a ? a.Playing : null;
				if (clip == null || !a.gameObject.activeInHierarchy) {
					s_Running.Remove(a);
					continue;
				}
				float from = a.m_Time;
				a.m_Time += Time.deltaTime;
				foreach (AnimationEvent e in clip.m_Events)
					if (e.time > from && e.time <= a.m_Time)
						foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>()) {
							IEnumerator routine = Messages.Call(mb, e.functionName, null) as IEnumerator;
							if (routine != null) mb.StartCoroutine(routine);
						}
				// The animation drops out of the list once the clip's last event has passed, so
				// events never repeat as they would on a looping clip in Unity.
				if (a.m_Time >= clip.m_Events[clip.m_Events.Count - 1].time) s_Running.Remove(a);
			}
		}

		// 前のクリップが終わるのを待たずに (時間の進む中身が無いので) すぐ初めから再生する
		public AnimationState PlayQueued(string animation)
		{
			Run(animation);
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
