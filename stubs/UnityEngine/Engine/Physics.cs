// UnityEngine スタンドイン: コライダーと、毎フレームの重なり判定から送る OnTriggerEnter/Stay/Exit
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		internal virtual Vector3 WorldCenter { get { return transform.position; } }
		internal virtual Vector3 HalfExtents { get { return Vector3.zero; } }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal override Vector3 HalfExtents {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)) * 0.5f;
			}
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius {
			get {
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	internal static class Physics
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Step()
		{
			var all = new List<Collider>();
			foreach (GameObject go in EngineHost.AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_Components)
						if (c is Collider col && col.enabled && !c.m_Destroyed) all.Add(col);
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			// Any pair on different objects counts when at least one collider is a trigger, and no
			// Rigidbody is needed. Pairs of two non-triggers are skipped, so no OnCollision
			// message is ever sent. Unity needs a Rigidbody on one side for trigger messages and
			// sends collision messages for solid contacts.
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
						now.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
			foreach (var pair in now) Send(pair, s_Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in s_Touching)
				if (!now.Contains(pair) && pair.Key && pair.Value) Send(pair, "OnTriggerExit");
			s_Touching = now;
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			SendTo(pair.Key, pair.Value, message);
			SendTo(pair.Value, pair.Key, message);
		}

		static void SendTo(Collider self, Collider other, string message)
		{
			if (!self || !other || !self.gameObject.activeInHierarchy) return;
			foreach (Component c in self.gameObject.m_Components.ToArray())
				if (c is MonoBehaviour mb && !c.m_Destroyed) Messages.Send(mb, message, other);
		}

		static bool Overlap(Collider a, Collider b)
		{
			var sa = a as SphereCollider;
			var sb = b as SphereCollider;
			if (sa != null && sb != null) {
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
			}
			if (sa != null || sb != null) {
				SphereCollider s = sa ?? sb;
				Collider box = sa != null ? b : a;
				Vector3 c = s.WorldCenter, bc = box.WorldCenter, h = box.HalfExtents;
				var closest = new Vector3(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y), Mathf.Clamp(c.z, bc.z - h.z, bc.z + h.z));
				return (closest - c).sqrMagnitude <= s.WorldRadius * s.WorldRadius;
			}
			// Boxes are compared as axis-aligned boxes: rotation is ignored, and only lossyScale
			// and size give the half extents. Unity tests the rotated box.
			Vector3 ca = a.WorldCenter, cb = b.WorldCenter, ha = a.HalfExtents, hb = b.HalfExtents;
			return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
		}
	}
}
