// UnityEngine スタンドイン: ParticleSystem (何も出さず、再生・一時停止の状態だけを持つ)
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		internal bool m_Playing, m_Paused;

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren)) {
				ps.m_Playing = true;
				ps.m_Paused = false;
			}
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Targets(withChildren)) {
				if (!ps.m_Playing) continue;
				ps.m_Playing = false;
				ps.m_Paused = true;
			}
		}

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
