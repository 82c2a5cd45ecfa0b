// UnityEngine スタンドイン: Slider (値は既定の範囲 0～1 に収める)
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float m_Value;

		public float value {
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, 0f, 1f); }
		}
	}
}
