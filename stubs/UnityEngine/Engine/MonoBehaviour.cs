// UnityEngine スタンドイン: MonoBehaviour (コルーチン、Invoke)、yield 命令、Time
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started, m_OnEnableSent, m_Filled;
		internal List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal List<Invocation> m_Invokes = new List<Invocation>();

		// Instantiate の複製: 動いた跡を消す
		internal void ResetState(bool enabled)
		{
			m_Awoken = m_Started = m_OnEnableSent = m_Filled = false;
			m_Coroutines = new List<Coroutine>();
			m_Invokes = new List<Invocation>();
			m_Enabled = enabled;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine, null);
			m_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = (IEnumerator)Messages.Call(this, methodName, value);
			var co = new Coroutine(this, routine, methodName);
			m_Coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine co)
		{
			if (co != null) co.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.m_Routine == routine) co.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in m_Coroutines.ToArray())
				if (co.m_MethodName == methodName) co.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			m_Invokes.Add(new Invocation { method = methodName, due = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			m_Invokes.Add(new Invocation { method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke()
		{
			m_Invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_Invokes.RemoveAll(i => i.method == methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return m_Invokes.Exists(i => i.method == methodName);
		}

		internal void RunInvokes()
		{
			foreach (Invocation inv in m_Invokes.ToArray()) {
				if (inv.due > Time.time + 1e-5f || !m_Invokes.Contains(inv)) continue;
				if (inv.repeat < 0f) m_Invokes.Remove(inv);
				else inv.due += inv.repeat;
				Messages.Call(this, inv.method, null);
				if (m_Destroyed || !isActiveAndEnabled && inv.repeat < 0f) return;
			}
		}

		internal class Invocation
		{
			public string method;
			public float due, repeat;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// 実行中のコルーチン。入れ子の IEnumerator、Coroutine、WaitForSeconds、WaitForEndOfFrame、WWW を待つ
	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		Coroutine m_WaitCoroutine;
		float m_WaitUntil = -1f;
		internal bool m_EndOfFrame;
		WWW m_WaitWWW;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Done = routine == null;
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		// 待ちが明けていれば次の yield まで進める
		internal bool Ready(bool endOfFrame)
		{
			if (m_Done || m_EndOfFrame != endOfFrame) return false;
			if (m_WaitCoroutine != null && !m_WaitCoroutine.m_Done) return false;
			if (m_WaitWWW != null && !m_WaitWWW.isDone) return false;
			// A coroutine that yielded null, or anything else this check does not wait on, counts
			// as ready at once. So one started in Start or Update resumes again in the same
			// frame's coroutine pass, while Unity resumes it on the next frame.
			return m_WaitUntil < 0f || Time.time + 1e-5f >= m_WaitUntil;
		}

		internal void Step()
		{
			m_WaitCoroutine = null;
			m_WaitWWW = null;
			m_WaitUntil = -1f;
			m_EndOfFrame = false;
			if (m_Done) return;
			bool more;
			try {
				more = m_Routine.MoveNext();
			} catch (System.Exception e) {
				Stop();
				EngineHost.LogException(e);
				return;
			}
			if (!more || m_Owner.m_Destroyed) {
				Stop();
				return;
			}
			object cur = m_Routine.Current;
			if (cur is WaitForSeconds w) m_WaitUntil = Time.time + w.m_Seconds;
			else if (cur is WaitForEndOfFrame) m_EndOfFrame = true;
			else if (cur is Coroutine c) m_WaitCoroutine = c;
			else if (cur is IEnumerator e) m_WaitCoroutine = m_Owner.StartCoroutine(e);
			else if (cur is WWW www) m_WaitWWW = www;
		}
	}

	// 時間は固定: 1 フレーム = 1/60 秒 × timeScale
	public static class Time
	{
		public const float FrameSeconds = 1f / 60f;

		public static float timeScale = 1f;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		internal static float s_LevelLoadTime;

		/// <summary>
		/// deltaTime is always 1/60 s times timeScale (timeScale 0.5 gives about 0.00833).
		/// unscaledTime and realtimeSinceStartup also step by a fixed 1/60 s per frame, where Unity
		/// measures all of these from the real clock.
		/// </summary>
		public static float deltaTime {
			get { return FrameSeconds * timeScale; }
		}

		public static float unscaledDeltaTime {
			get { return FrameSeconds; }
		}

		public static float timeSinceLevelLoad {
			get { return time - s_LevelLoadTime; }
		}
	}
}
