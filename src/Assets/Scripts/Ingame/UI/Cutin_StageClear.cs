/*
 * Runs the stage clear cut-in as a timed state machine driven from Update, without checking event
 * pause. Play resets it into In, where the root scales from 0 to 1 over 0.25 seconds. Stay then
 * holds it for at least 2 seconds and until StageManager finishes changing stages. Out scales it
 * back to 0 and then calls NextStage.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// ステージクリアのカットイン。Main が Stage_Clear で Play を呼ぶ。
/// 開く (In) → 出したまま待つ (Stay: この間に次のステージの背景を読む) → 閉じる (Out) → 次のステージを出す。
/// 最後のステージのときは背景を読まずに、閉じたらクリア数を数えて Ingame_Clear (エンディングへ)。
/// 再生していないときは Wait (Particle_FadeOut はそのとき消える)
//----------------------------------------------------------------------
public class Cutin_StageClear : MonoBehaviour
{
	private const float InOutTime = 0.25f;	// 開閉する時間
	private const float StayTime = 2.0f;	// 出したままの時間

	public enum Cutin_State
	{
		Wait,	// 再生していない
		In,		// 開くとき
		Stay,	// 開ききった
		Out,	// 閉じるとき
	}

	[SerializeField]
	private Transform cutinRoot;	// カットイン本体

	private float timer;
	private bool isLastStage;

	private static Cutin_StageClear _instance = null;
	public static Cutin_StageClear Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<Cutin_StageClear>();

				if (_instance == null)
				{
					throw new System.Exception("Cutin_StageClearオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	public Cutin_State currentState { get; private set; }

	private void Awake()
	{
		currentState = Cutin_State.Wait;
		cutinRoot.gameObject.SetActive(false);
	}

	public void Play()
	{
		// DebugQuickEnd は最初のステージで終わる (StageManager.NextStage と同じ)
		isLastStage = StageManager.Instance.IsLastStage() || PlayerPrefs.GetInt("DebugQuickEnd") == 1;

		cutinRoot.gameObject.SetActive(true);
		cutinRoot.localScale = Vector3.zero;
		timer = 0f;
		currentState = Cutin_State.In;
	}

	private void Update()
	{
		switch (currentState)
		{
		case Cutin_State.Wait:
			break;
		case Cutin_State.In:
			timer += Time.deltaTime;
			float param1 = timer / InOutTime;
			// Example: after 0.1 seconds param1 is 0.4, so the scale is 0.4; once it reaches 1,
			// the scale is set to exactly one on that same frame.
			if (param1 >= 1f)
			{
				param1 = 1f;
				timer = 0f;
				currentState = Cutin_State.Stay;

				if (!isLastStage)
				{
					StageManager.Instance.NextStageBG();
				}
			}
			cutinRoot.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, param1);
			break;
		case Cutin_State.Stay:
			timer += Time.deltaTime;
			// Stay can last longer than StayTime, because it also waits for the background load
			// started on entry to finish.
			if (timer >= StayTime && !StageManager.Instance.IsStageChanging)
			{
				timer = 0f;
				currentState = Cutin_State.Out;
			}
			break;
		case Cutin_State.Out:
			timer += Time.deltaTime;
			float param2 = timer / InOutTime;
			if (param2 >= 1f)
			{
				cutinRoot.localScale = Vector3.zero;
				cutinRoot.gameObject.SetActive(false);
				// The state is back to Wait before NextStage and the event run, so a Play started
				// from either call is not overwritten.
				currentState = Cutin_State.Wait;

				// 最後のステージなら NextStage はクリア数を数えるだけで、次のステージは出さない
				StageManager.Instance.NextStage();
				if (isLastStage)
				{
					EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Ingame_Clear);
				}
				break;
			}
			cutinRoot.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, param2);
			break;
		}
	}
}
