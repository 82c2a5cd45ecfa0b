using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//----------------------------------------------------------------------
/// サウンド管理クラス
/// BGM はこのオブジェクトの AudioSource、効果音とボイスは子の AudioSource で鳴らす。
/// 音量は UserData が設定する MasterBGMVolume / MasterSEVolume / MasterVoiceVolume
//----------------------------------------------------------------------
public class SoundManager : MonoBehaviour {

	public static float MasterBGMVolume = 1.0f;
	public static float MasterSEVolume = 1.0f;
	public static float MasterVoiceVolume = 1.0f;

	private static SoundManager _instance;
	public static SoundManager Instance {
		get { return _instance; }
	}

	private AudioSource bgmSource;
	private AudioSource seSource;
	private AudioSource voiceSource;
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake()
	{
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this.gameObject);

		// The BGM source sits on this object and loops. SE and voice get their own children, so
		// stopping one never cuts the others.
		bgmSource = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = new GameObject("SE").AddComponent<AudioSource>();
		seSource.transform.SetParent(transform);
		voiceSource = new GameObject("Voice").AddComponent<AudioSource>();
		voiceSource.transform.SetParent(transform);
	}

	void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	private AudioClip GetClip(string path)
	{
		AudioClip clip;
		if (!clips.TryGetValue(path, out clip))
		{
			clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
			// Failed loads are cached as null too, so a missing path is not searched again and
			// plays as a null clip.
			clips[path] = clip;
		}
		return clip;
	}

	// 全ての音を読み込んでおく (タイトルのリソース読み込み)
	public static Coroutine StartLoadResources()
	{
		return Instance.StartCoroutine(Instance.LoadResources());
	}

	private IEnumerator LoadResources()
	{
		// Paths come from enum member names. Each name must match a file under Resources/Sound/SE,
		// BGM or Voice.
		foreach (SeNo no in System.Enum.GetValues(typeof(SeNo))) GetClip("Sound/SE/" + no);
		// The yields spread the three groups over separate frames.
		yield return null;
		foreach (BgmNo no in System.Enum.GetValues(typeof(BgmNo))) GetClip("Sound/BGM/" + no);
		yield return null;
		foreach (VoiceNo no in System.Enum.GetValues(typeof(VoiceNo))) GetClip("Sound/Voice/" + no);
	}

	private IEnumerator Delay(float delay, System.Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}

	private static void Play(float delay, System.Action action)
	{
		// Calls made before an instance exists are dropped silently.
		if (Instance == null) return;
		// The delay runs on the instance. Destroying it cancels any sounds still waiting.
		if (delay > 0f) Instance.StartCoroutine(Instance.Delay(delay, action));
		else action();
	}

	// 鳴っている音を止めて、別の音を鳴らす (BGM とボイス)
	private static void Replace(AudioSource source, string path, float volume)
	{
		source.Stop();
		source.clip = Instance.GetClip(path);
		// Volume is read at play time. Changing a Master volume later does not affect a sound
		// already playing.
		source.volume = volume;
		source.Play();
	}

	public static void PlayBGM(BgmNo no, float delay = 0)
	{
		Play(delay, () => Replace(Instance.bgmSource, "Sound/BGM/" + no, MasterBGMVolume));
	}

	public static void StopBGM()
	{
		if (Instance != null) Instance.bgmSource.Stop();
	}

	// _volume: 音量の倍率、_loop: 繰り返す、_stop: 鳴っている効果音を止めてから鳴らす
	public static void PlaySEWithSeNo(SeNo no, float delay = 0, float _volume = 1.0f, bool _loop = false, bool _stop = false)
	{
		Play(delay, () => {
			AudioSource source = Instance.seSource;
			// Stop also ends a looping SE and any one-shots on this source.
			if (_stop) source.Stop();
			AudioClip clip = Instance.GetClip("Sound/SE/" + no);
			if (_loop)
			{
				source.clip = clip;
				source.loop = true;
				source.volume = MasterSEVolume * _volume;
				source.Play();
			}
			else
			{
				// One-shots are also scaled by source.volume, which an earlier looping call may
				// have lowered.
				source.PlayOneShot(clip, MasterSEVolume * _volume);
			}
		});
	}

	public static void PlayVoice(VoiceNo no, float delay = 0)
	{
		Play(delay, () => Replace(Instance.voiceSource, "Sound/Voice/" + no, MasterVoiceVolume));
	}

	public static void VoiceStop()
	{
		if (Instance != null) Instance.voiceSource.Stop();
	}
}
