// UnityEngine スタンドイン: Instantiate。階層を深く複製し、中を指す参照を複製の側へ付け替える。
// プロジェクトのコンポーネントは新しく作り (フィールド初期化子が走る)、シリアライズされるフィールドだけを写す
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Instantiator
	{
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject || original is Component) {
				GameObject src = original as GameObject ?? ((Component)original).gameObject;
				var map = new Dictionary<Object, Object>();
				GameObject copy = CopyObject(src, map);
				copy.name = src.name + "(Clone)";
				foreach (var kv in map) if (kv.Key is Component c) Remap(c, (Component)kv.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
				// Awake and OnEnable run here, before Object.Instantiate(original, position,
				// rotation) moves the copy, so they see the original's position. In Unity the copy
				// already has the given position when Awake runs.
				if (copy.activeInHierarchy) EngineHost.AwakenObject(copy);
				return original is GameObject ? copy : map[original];
			}
			// Assets that are neither a GameObject nor a Component are shallow-copied, so a list
			// or serializable object held in a field stays shared with the original. Unity's
			// Instantiate gives the copy its own serialized data.
			var asset = (Object)s_MemberwiseClone.Invoke(original, null);
			asset.name = original.name + "(Clone)";
			return asset;
		}

		static GameObject CopyObject(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf;
			go.m_Placeholder = src.m_Placeholder;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			foreach (Component c in src.m_Components) {
				if (c.m_Destroyed) continue;
				Component n;
				if (c is Transform t) {
					var nt = new RectTransform();
					nt.m_LocalPosition = t.m_LocalPosition;
					nt.m_LocalRotation = t.m_LocalRotation;
					nt.m_LocalScale = t.m_LocalScale;
					nt.sizeDelta = ((RectTransform)t).sizeDelta;
					n = nt;
				} else if (c.GetType().Assembly == typeof(Object).Assembly) {
					n = (Component)s_MemberwiseClone.Invoke(c, null);
				} else {
					n = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				if (n is MonoBehaviour mb) mb.ResetState(((MonoBehaviour)c).enabled);
				n.m_GameObject = go;
				go.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_Children) {
				GameObject cc = CopyObject(child.gameObject, map);
				cc.transform.m_Parent = go.transform;
				go.transform.m_Children.Add(cc.transform);
			}
			return go;
		}

		// エンジンの型はすべてのフィールド、プロジェクトの型はシリアライズされるフィールドを写して付け替える
		static void Remap(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (dst is Transform) return;
			bool engine = src.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (engine ? f.IsStatic : !Placeholders.IsSerialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, !engine));
				}
		}

		static object Copy(object value, Dictionary<Object, Object> map, bool deep)
		{
			if (value == null) return null;
			if (value is Object o) {
				Object n;
				return map.TryGetValue(o, out n) ? n : o;
			}
			Type t = value.GetType();
			if (value is Array a) {
				if (!deep && !typeof(Object).IsAssignableFrom(t.GetElementType())) return value;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, deep), i);
				return na;
			}
			if (!deep || t.IsPrimitive || t.IsEnum || value is string) return value;
			if (value is IList list && t.IsGenericType) {
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in list) nl.Add(Copy(e, map, deep));
				return nl;
			}
			if (t.IsSerializable && !t.IsValueType) {
				object n = s_MemberwiseClone.Invoke(value, null);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(n, Copy(f.GetValue(value), map, deep));
				return n;
			}
			return value;
		}
	}
}
