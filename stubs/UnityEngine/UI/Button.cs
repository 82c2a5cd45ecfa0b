// UnityEngine スタンドイン: Button (onClick はコードから足したリスナーを持つ)
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
			internal Button m_Owner;
		}

		ButtonClickedEvent m_OnClick;

		// Instantiate の複製は元のイベントを共有しないで空のイベントから始める
		// (コードから足したリスナーは Unity でも複製に写らない)
		public ButtonClickedEvent onClick {
			get {
				if (m_OnClick == null || !ReferenceEquals(m_OnClick.m_Owner, this))
					m_OnClick = new ButtonClickedEvent { m_Owner = this };
				return m_OnClick;
			}
		}
	}
}
