// UnityEngine スタンドイン: Renderer、SpriteRenderer、MeshRenderer、Material、Shader (描画はしない)
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		public Material material {
			get {
				// Unlike Unity, the material made on first read has no " (Instance)" suffix in its
				// name.
				if (m_Material == null) m_Material = new Material { name = this is SpriteRenderer ? "Sprites-Default" : "Default-Material" };
				return m_Material;
			}
			set { m_Material = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite m_Sprite;
		bool m_SpriteSet;

		// シーンの中身の代わりのオブジェクトでは、絵は空のスプライト (DESIGN.md「足りない絵は空」)
		public Sprite sprite {
			get {
				if (!m_SpriteSet && gameObject != null && gameObject.m_Placeholder) sprite = Sprite.Blank(name);
				return m_Sprite;
			}
			set {
				m_Sprite = value;
				m_SpriteSet = true;
			}
		}

		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class Material : Object
	{
		internal Material() { }
	}

	public sealed class Shader : Object
	{
		Shader() { }

		public static void WarmupAllShaders()
		{
		}
	}
}
