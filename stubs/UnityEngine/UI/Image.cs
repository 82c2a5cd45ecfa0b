// UnityEngine スタンドイン: Image (スプライト、塗りの割合、元の大きさへの合わせ)
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		Sprite m_Sprite;
		bool m_SpriteSet;
		float m_FillAmount = 1f;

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

		public float fillAmount {
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
		}

		// スプライトの大きさ (ピクセル) を sizeDelta にする
		public void SetNativeSize()
		{
			Sprite s = sprite;
			// Unlike Unity, no pixels-per-unit scaling is applied here.
			if (s != null) rectTransform.sizeDelta = s.rect.size;
		}
	}
}
