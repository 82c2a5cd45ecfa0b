// UnityEngine スタンドイン: UnityAction と UnityEvent (コードから足したリスナーを呼ぶ)
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_Calls.Add(call);
		}

		// 呼んでいる間に足し引きされても、呼び始めたときのリスナーを呼ぶ
		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray()) call();
		}
	}
}
