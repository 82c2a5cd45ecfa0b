/*
 * Plays a timed blink when Boss_Start arrives. The handler subscribed in OnEnable calls Play.
 * Update advances the timer only while playing and not paused, and it blinks the root; at PlayTime
 * it hides the root and clears IsPlaying.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// ボス出現前の「WARNING」カットイン。Boss_Start で始まり、PlayTime 秒の間 cutinRoot を点滅させる。
/// 再生中 (IsPlaying) はボスが出ない (ActorManager.CreateEnemySpecial が待つ)、ステージクリアにならない、必殺技を使えない。
/// 終わったら Boss_Start で隠したポーズ・必殺技ボタンを戻す
//----------------------------------------------------------------------
public class Cutin_Warning : MonoBehaviour
{
	private const float PlayTime = 2.0f;	// 再生時間
	private const float BlinkTime = 0.25f;	// 点滅の間隔

	[SerializeField]
	private GameObject cutinRoot;	// カットイン本体

	private float timer;

	private static Cutin_Warning _instance = null;
	public static Cutin_Warning Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<Cutin_Warning>();

				if (_instance == null)
				{
					throw new System.Exception("Cutin_Warningオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	public bool IsPlaying { get; private set; }

	private void OnEnable()
	{
		EventManager.OnGameEvent += OnGameEvent;
	}

	private void OnDisable()
	{
		// Unsubscribing here pairs with OnEnable, so a disabled or destroyed object receives no
		// further events.
		EventManager.OnGameEvent -= OnGameEvent;
	}

	private void Awake()
	{
		IsPlaying = false;
		cutinRoot.SetActive(false);
	}

	private void OnGameEvent(EventManager.GameEvent e)
	{
		if (e == EventManager.GameEvent.Boss_Start)
		{
			Play();
		}
	}

	private void Play()
	{
		IsPlaying = true;
		timer = 0f;
		cutinRoot.SetActive(true);
	}

	private void Update()
	{
		if (!IsPlaying)
		{
			return;
		}

		if (EventManager.IsEventPause)
		{
			return;
		}

		timer += Time.deltaTime;
		if (timer >= PlayTime)
		{
			IsPlaying = false;
			cutinRoot.SetActive(false);

			// If the player died during the cut-in, both buttons stay hidden.
			if (!ActorManager.Instance.player.IsDead())
			{
				IngameUIManager.ShowButtonPause();
				IngameUIManager.ShowButtonSpecial();
			}
			return;
		}

		// 点滅
		cutinRoot.SetActive(((int)(timer / BlinkTime)) % 2 == 0);
	}
}
