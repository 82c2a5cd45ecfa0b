// UnityEngine スタンドイン: Animation (何も動かさず、再生中のクリップ名だけを覚える)、AnimationState、AnimationClip
namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		// 再生中のクリップ名 ("" は既定のクリップ、null は止まっている)
		internal string m_Playing;

		public bool Play()
		{
			m_Playing = "";
			return true;
		}

		// 前のクリップが終わるのを待たずに (時間の進む中身が無いので) すぐ再生中にする
		public AnimationState PlayQueued(string animation)
		{
			m_Playing = animation;
			return new AnimationState(animation);
		}

		public void Stop(string name)
		{
			if (m_Playing == name) m_Playing = null;
		}
	}

	public sealed class AnimationState
	{
		internal readonly string m_Name;

		internal AnimationState(string name)
		{
			m_Name = name;
		}
	}

	public sealed class AnimationClip : Object
	{
	}
}
