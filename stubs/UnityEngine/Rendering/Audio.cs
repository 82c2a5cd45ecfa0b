// UnityEngine スタンドイン: AudioSource (音は出さず、鳴らしたクリップ名を Played に記録する)、AudioClip、AudioListener
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		// 鳴らしたクリップの名前、鳴らした順 (ホストが表示する)
		public static readonly List<string> Played = new List<string>();

		bool m_Playing;

		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public bool loop { get; set; }

		// 長さのある中身が無いので、Stop するまで鳴り続ける扱い
		public bool isPlaying {
			get { return m_Playing && clip != null && isActiveAndEnabled; }
		}

		// 無効な AudioSource は Unity と同じく鳴らない
		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			m_Playing = true;
			Played.Add(clip.name);
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		/// <summary>
		/// volumeScale is ignored, and isPlaying is not set, whereas Unity plays the clip at the
		/// scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled) return;
			Played.Add(clip.name);
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip() { }
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
