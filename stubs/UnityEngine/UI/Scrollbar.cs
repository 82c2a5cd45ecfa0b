// UnityEngine スタンドイン: Scrollbar (つまみの位置 0～1)
namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		float m_Value;

		public float value {
			get { return m_Value; }
			set { m_Value = Mathf.Clamp(value, 0f, 1f); }
		}
	}
}
