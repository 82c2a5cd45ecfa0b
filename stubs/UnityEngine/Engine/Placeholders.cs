// UnityEngine スタンドイン: シーンファイルの代わりの空の中身 (DESIGN.md「プレースホルダー」)
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		internal static GameObject Create(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.m_Placeholder = true;
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		internal static bool IsEngineType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(t);
		}

		// 直接は付けられない基底の型に付ける具体的な型
		internal static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(SpriteRenderer);
			if (t == typeof(UI.Graphic)) return typeof(UI.Image);
			if (t == typeof(UI.Selectable)) return typeof(UI.Button);
			return t;
		}

		// シリアライズされるフィールドか (public か [SerializeField]、static・readonly・[NonSerialized] でない)
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Element types are checked one level at a time, so int[][] and List<List<int>> count
			// as serialized here. Unity does not serialize nested arrays or nested lists.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
				return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
			// Any struct passes here even without [Serializable]. Unity serializes a custom struct
			// only when it carries that attribute.
			return t.IsValueType || t.IsSerializable;
		}

		internal static System.Collections.Generic.IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// Awake の前: null の Object 型フィールドに、フィールド名の空の子 (その型のコンポーネント付き) か空のアセットを入れる。
		// null の配列・List は空にする (Unity のデシリアライズと同じ)
		internal static void FillFields(MonoBehaviour mb)
		{
			if (mb.m_Filled || !mb.gameObject.m_Placeholder) return;
			mb.m_Filled = true;
			int depth = 0;
			for (Transform t = mb.transform; t != null; t = t.parent) if (t.gameObject.m_FromField) depth++;
			foreach (FieldInfo f in Fields(mb.GetType())) {
				if (!IsSerialized(f)) continue;
				Type ft = f.FieldType;
				object value = f.GetValue(mb);
				if (ft.IsArray) {
					if (value == null) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
					continue;
				}
				if (!ft.IsValueType && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft)) {
					if (value == null && (ft.IsGenericType || ft.GetConstructor(Type.EmptyTypes) != null)) f.SetValue(mb, Activator.CreateInstance(ft));
					continue;
				}
				if (!typeof(Object).IsAssignableFrom(ft) || (Object)value) continue;
				f.SetValue(mb, Blank(ft, f.Name, mb.transform, depth));
			}
		}

		// シーン・プレハブを組み立てた後: 非アクティブなものも含め、階層のすべてのフィールドを埋める (シリアライズされた値は最初からある)
		internal static void FillAll(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) FillFields(mb);
			foreach (Transform t in go.transform.m_Children.ToArray()) FillAll(t.gameObject);
		}

		static Object Blank(Type ft, string name, Transform parent, int depth)
		{
			if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) {
				if (depth >= 2 && ft != typeof(GameObject) && !IsEngineType(ft)) return null;
				GameObject child = Create(name, parent);
				child.m_FromField = true;
				if (ft == typeof(GameObject)) return child;
				if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
				return child.AddComponent(Concrete(ft));
			}
			if (ft.IsAbstract) return null;
			var asset = (Object)Activator.CreateInstance(ft, true);
			asset.name = name;
			return asset;
		}
	}
}
