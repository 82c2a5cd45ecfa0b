// UnityEngine スタンドイン: Texture、Texture2D、Sprite (中身の無い絵。大きさだけを持つ)
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int m_Width, m_Height;

		internal Texture() { }

		public int width {
			get { return m_Width; }
		}

		public int height {
			get { return m_Height; }
		}
	}

	public sealed class Texture2D : Texture
	{
		// 空のテクスチャ (0×0)。Resources・AssetBundle・WWW の空のアセット用
		internal Texture2D() { }

		internal Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public sealed class Sprite : Object
	{
		// テクスチャの中身は描かないので、覚えるのは切り出した矩形だけ。空のスプライトは 0×0
		Rect m_Rect;

		internal Sprite() { }

		internal static Sprite Blank(string name)
		{
			return new Sprite { name = name };
		}

		public Rect rect {
			get { return m_Rect; }
		}

		// アトラスに詰めないので rect と同じ
		public Rect textureRect {
			get { return m_Rect; }
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// The texture, pivot and pixelsPerUnit are dropped, so unlike in Unity the sprite
			// keeps only the rect.
			return new Sprite { m_Rect = rect };
		}
	}
}
