// iTween のスタンドイン: MoveTo / MoveBy / ScaleTo を、対象に付けるコンポーネントがゲームの時間 (Time.deltaTime) で本当に動かす。
// 読むキー (大文字小文字を問わない): x, y, z, position, amount, scale, time (既定 1 秒), delay, easetype, looptype, islocal,
// oncomplete, oncompletetarget, oncompleteparams
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad,
		easeOutCirc,
		easeInOutExpo,
	}

	public enum LoopType
	{
		none,
		pingPong,
	}

	enum Kind
	{
		None,
		MoveTo,
		MoveBy,
		ScaleTo,
	}

	// 完了とみなす進み具合の誤差 (1/60 秒の足し算の丸め)
	const float Epsilon = 1e-4f;

	Kind m_Kind;
	Dictionary<string, object> m_Args;
	float m_Time, m_Delay;
	EaseType m_Ease;
	LoopType m_Loop;
	bool m_IsLocal;

	float m_Clock;
	bool m_Running, m_Done, m_Paused;
	Vector3 m_From, m_To;

	public static Hashtable Hash(params object[] args)
	{
		// An odd argument count throws here; the real iTween.Hash logs an error and returns null
		// instead.
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash: 名前と値が組になっていない");
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	// 位置を x, y, z (または position) へ。islocal なら localPosition
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveTo, args);
	}

	// 位置を x, y, z (または amount) だけ動かす。islocal なら localPosition
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, Kind.MoveBy, args);
	}

	// localScale を x, y, z (または scale) へ
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.ScaleTo, args);
	}

	// 対象のトゥイーンをすべて止めて外す (oncomplete は送らない)
	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Remove();
	}

	public static void Pause(GameObject target)
	{
		if (!target) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.m_Paused = true;
	}

	public static void Resume(GameObject target)
	{
		if (!target) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.m_Paused = false;
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		if (!target) return;
		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Args = new Dictionary<string, object>();
		if (args != null)
			foreach (DictionaryEntry kv in args)
				if (kv.Key != null) tween.m_Args[kv.Key.ToString().ToLowerInvariant()] = kv.Value;
		tween.m_Time = tween.Float("time", 1f);
		tween.m_Delay = tween.Float("delay", 0f);
		// With no easetype this stub eases linearly, while the real iTween defaults to
		// easeOutExpo. Any name other than the four listed also falls back to linear.
		tween.m_Ease = ToEnum(tween.Arg("easetype"), EaseType.linear);
		// Only none and pingPong exist here, so a "loop" string, which the real iTween repeats
		// from the start, parses to nothing and the tween runs once.
		tween.m_Loop = ToEnum(tween.Arg("looptype"), LoopType.none);
		tween.m_IsLocal = tween.Arg("islocal") != null && Convert.ToBoolean(tween.Arg("islocal"), CultureInfo.InvariantCulture);
	}

	void Update()
	{
		// Instantiate で写されたもの (設定を持たない) は外す
		if (m_Kind == Kind.None) {
			Remove();
			return;
		}
		if (m_Done || m_Paused) return;
		m_Clock += Time.deltaTime;
		if (m_Clock + 1e-5f < m_Delay) return;
		if (!m_Running) Begin();

		float progress = m_Time > 0f ? (m_Clock - m_Delay) / m_Time : 1f;
		if (m_Loop == LoopType.pingPong) {
			// 行って戻るをくり返す
			if (m_Time <= 0f) return;
			progress %= 2f;
			Apply(progress <= 1f ? progress : 2f - progress);
			return;
		}
		if (progress + Epsilon < 1f) {
			Apply(progress);
			return;
		}
		Apply(1f);
		Complete();
	}

	// 待ちが明けたときの値から動かす。同じもの (位置か大きさ) を動かしている他のトゥイーンは外す
	void Begin()
	{
		m_Running = true;
		Transform t = transform;
		switch (m_Kind) {
		case Kind.MoveTo:
			m_From = m_IsLocal ? t.localPosition : t.position;
			m_To = Axes(Vector("position", m_From));
			break;
		case Kind.MoveBy:
			m_From = m_IsLocal ? t.localPosition : t.position;
			m_To = m_From + Axes(Vector("amount", Vector3.zero));
			break;
		case Kind.ScaleTo:
			m_From = t.localScale;
			m_To = Axes(Vector("scale", m_From));
			break;
		}
		foreach (iTween other in gameObject.GetComponents<iTween>())
			if (other != this && other.m_Running && !other.m_Done && other.MovesScale == MovesScale) other.Remove();
	}

	bool MovesScale {
		get { return m_Kind == Kind.ScaleTo; }
	}

	void Apply(float progress)
	{
		Vector3 value = progress >= 1f ? m_To : progress <= 0f ? m_From : m_From + (m_To - m_From) * Ease(m_Ease, progress);
		if (m_Kind == Kind.ScaleTo) transform.localScale = value;
		else if (m_IsLocal) transform.localPosition = value;
		else transform.position = value;
	}

	// 終わったら外し、oncomplete を oncompletetarget (無ければ対象) へ oncompleteparams と送る
	void Complete()
	{
		Remove();
		string method = Arg("oncomplete") as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = Arg("oncompletetarget") as GameObject ?? gameObject;
		if (receiver) receiver.SendMessage(method, Arg("oncompleteparams"));
	}

	void Remove()
	{
		m_Done = true;
		Destroy(this);
	}

	object Arg(string key)
	{
		object value;
		return m_Args != null && m_Args.TryGetValue(key, out value) ? value : null;
	}

	float Float(string key, float defaultValue)
	{
		object value = Arg(key);
		return value != null ? Convert.ToSingle(value, CultureInfo.InvariantCulture) : defaultValue;
	}

	Vector3 Vector(string key, Vector3 defaultValue)
	{
		object value = Arg(key);
		return value is Vector3 ? (Vector3)value : defaultValue;
	}

	// x, y, z のうち与えられたものだけを置き換える
	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Float("x", v.x), Float("y", v.y), Float("z", v.z));
	}

	static T ToEnum<T>(object value, T defaultValue) where T : struct
	{
		if (value is T) return (T)value;
		T parsed;
		if (value is string && Enum.TryParse((string)value, true, out parsed)) return parsed;
		return defaultValue;
	}

	// 進み具合 0..1 → 動いた割合 0..1
	static float Ease(EaseType type, float t)
	{
		switch (type) {
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
		case EaseType.easeOutCirc:
			return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
		case EaseType.easeInOutExpo:
			return t < 0.5f ? (float)Math.Pow(2, 20f * t - 10f) / 2f : (2f - (float)Math.Pow(2, 10f - 20f * t)) / 2f;
		default:
			return t;
		}
	}
}
