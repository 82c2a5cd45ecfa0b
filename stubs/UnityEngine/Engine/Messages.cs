// UnityEngine スタンドイン: メッセージ (Awake, Update, SendMessage, Invoke...) をリフレクションで探して呼ぶ。private も含む。
// 例外は Unity と同じく記録して次へ進む
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo m;
			if (s_Cache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) {
						m = mi;
						break;
					}
			s_Cache[key] = m;
			return m;
		}

		// エンジンからのメッセージ。受け手が無ければ何もしない
		internal static object Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			return Invoke(mb, m, args.Length > 0 ? args[0] : null);
		}

		// SendMessage / Invoke / StartCoroutine(string): 引数が 1 つのメソッドには value を渡す
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name);
			return m == null ? null : Invoke(mb, m, value);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object value)
		{
			try {
				return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null);
			} catch (TargetInvocationException e) {
				EngineHost.LogException(e.InnerException);
				return null;
			}
		}
	}
}
