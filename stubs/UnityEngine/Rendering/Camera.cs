// UnityEngine スタンドイン: Camera、Screen、Gizmos (描画はしない。画面はゲームの基準の 960×640)
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		// "MainCamera" タグの付いたカメラ、無ければ最初の有効なカメラ
		public static Camera main {
			// Unity gives null when no camera has the tag, so falling back to the first enabled
			// camera is only this stub's behaviour.
			get {
				Camera[] cameras = EngineHost.AllObjects().Where(go => go.activeInHierarchy)
					.SelectMany(go => go.GetComponents<Camera>()).Where(c => c.enabled).ToArray();
				return cameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cameras.FirstOrDefault();
			}
		}
	}

	public static class Screen
	{
		public static int width {
			get { return 960; }
		}

		public static int height {
			get { return 640; }
		}

		// Android の基準の密度
		public static float dpi {
			get { return 160f; }
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}
	}
}
