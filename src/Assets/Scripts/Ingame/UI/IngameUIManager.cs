/*
 * Holds references to the in-game HUD and switches them on and off. Awake caches the gauge image
 * and countdown text, looks up the optional difficulty collider and hides everything. The static
 * helpers reach the scene instance through Instance, so they throw if none exists. Update refills
 * the stage gauge every frame, but only while the gauge type is STAGE.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//----------------------------------------------------------------------
/// インゲームの画面 (Game Canvas) のボタンとゲージ、数字とコインの絵。
/// ・ポーズボタン、必殺技ボタン: Main がイベントごとに出し入れする (static)。
///   必殺技ボタンはゲージ 50% 未満で押せない (Off)、50% 以上で On、満タンで OnFull (Ingame_PlayerUI が切り替える)
/// ・ゲージ: ステージ中は進行度 (ボス出現まで)、ボス戦はボスの体力 (Ingame_BossUI が値を入れる)、デモは無し
/// ・難易度選択: Difficulty_Select で難易度の的 (normal/hard/veryhard) とカウントダウンを出し、
///   決まったらカウントダウンを消し (HideButtonDifficultyUI)、決定の演出の後に的を消してゲームを再開する (HideButtonDifficulty)
/// ・数字の絵 (0〜9、10 は %) とコインのアニメーションの絵
//----------------------------------------------------------------------
public class IngameUIManager : MonoBehaviour
{
	public enum GaugeType
	{
		OFF,	// ゲージなし
		STAGE,	// ステージの進行度
		BOSS,	// ボスの体力
	}

	[SerializeField]
	Button buttonPause;				// ポーズボタン
	[SerializeField]
	Button buttonSpecial;			// 必殺技ボタン
	[SerializeField]
	GameObject buttonSpecialFull;	// 必殺技ボタンの満タン表示

	[SerializeField]
	GameObject gaugeStage;			// ステージ進行度のゲージ (子 health の Image)
	[SerializeField]
	GameObject gaugeBoss;			// ボスの体力のゲージ (Game Canvas/Gauge_Boss_Health)

	[SerializeField]
	GameObject buttonDifficulty;	// 難易度の的 (normal/hard/veryhard) の親
	[SerializeField]
	GameObject buttonDifficultyUI;	// 難易度選択の表示 (子 countDown の Text がカウントダウンの数字)

	[SerializeField]
	Sprite[] ingameNum;				// 数字の絵 0〜9、10 は %
	public Sprite[] coinFrames;		// コインのアニメーションの絵

	Image gaugeStageImage;
	Text difficultyCountDownText;
	GaugeType gaugeType = GaugeType.OFF;
	DifficultyCollider difficultyCollider;

	static IngameUIManager _instance = null;

	public static IngameUIManager Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType<IngameUIManager>();
				if(_instance == null)
				{
					throw new Exception("IngameUIManagerオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		// FindChild returns null for a missing child, and the GetComponent call on that null then
		// throws, so gaugeStage and buttonDifficultyUI must keep children named health and
		// countDown.
		gaugeStageImage = gaugeStage.transform.FindChild("health").GetComponent<Image>();
		difficultyCountDownText = buttonDifficultyUI.transform.FindChild("countDown").GetComponent<Text>();

		// GameObject.Find only sees active objects, so an inactive or absent collider leaves
		// difficultyCollider null, and ShowButtonDifficulty then skips its reset.
		GameObject hDifficulty = GameObject.Find("difficultyCollider");
		if(hDifficulty)
		{
			difficultyCollider = hDifficulty.GetComponent<DifficultyCollider>();
		}

		// ステージが始まるまでは何も出さない
		buttonPause.gameObject.SetActive(false);
		buttonSpecial.gameObject.SetActive(false);
		SetButtonSpecial(false, false);
		buttonDifficulty.SetActive(false);
		buttonDifficultyUI.SetActive(false);
		SetGaugeType(GaugeType.OFF);
	}

	void Update()
	{
		if(gaugeType == GaugeType.STAGE)
		{
			// Progress comes as 0 to 100 while fillAmount runs from 0 to 1; for example, 37
			// percent fills 0.37 of the bar.
			gaugeStageImage.fillAmount = StageManager.Instance.CalcProgressPercentage() / 100f;
		}
	}

	#region ポーズボタン

	public static void ShowButtonPause()
	{
		Instance.buttonPause.gameObject.SetActive(true);
	}

	public static void HideButtonPause()
	{
		Instance.buttonPause.gameObject.SetActive(false);
	}

	// ポーズ中 (ポーズウィンドウが開いている)
	public static void ButtonPauseOn()
	{
		// A non-interactable button does not fire its click, so a second press cannot open another
		// window while this one is open.
		Instance.buttonPause.interactable = false;
	}

	public static void ButtonPauseOff()
	{
		Instance.buttonPause.interactable = true;
	}

	// ポーズボタンを押した: ポーズウィンドウを開く。続ける→再開、帰宅→ゲームオーバー (リザルトへ)
	public void OnPressedButtonPause()
	{
		if(EventManager.IsEventPause)
		{
			return;
		}

		if(EventManager.IsEventDisableButtons || !EventManager.IsCanPause)
		{
			return;
		}

		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// Menu_Opened is raised before the window opens. Every answer other than YES counts as
		// continuing and raises Menu_Closed.
		EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Menu_Opened);

		PauseWindowController.Open(delegate(SystemUIDialog.BUTTON button)
		{
			if(button == SystemUIDialog.BUTTON.YES)
			{
				// Both buttons are hidden before Game_Over, so neither can be pressed while the
				// game ends.
				HideButtonPause();
				HideButtonSpecial();
				EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Game_Over);
			}
			else
			{
				EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Menu_Closed);
			}
		});
	}

	#endregion

	#region 必殺技ボタン

	public static void ShowButtonSpecial()
	{
		Instance.buttonSpecial.gameObject.SetActive(true);
	}

	public static void HideButtonSpecial()
	{
		Instance.buttonSpecial.gameObject.SetActive(false);
	}

	// ゲージ 50% 以上: 押せる
	public static void ButtonSpecialOn()
	{
		Instance.SetButtonSpecial(true, false);
	}

	// ゲージ満タン: 押せる、満タン表示
	public static void ButtonSpecialOnFull()
	{
		Instance.SetButtonSpecial(true, true);
	}

	// ゲージ 50% 未満: 押せない
	public static void ButtonSpecialOff()
	{
		Instance.SetButtonSpecial(false, false);
	}

	void SetButtonSpecial(bool isOn, bool isFull)
	{
		buttonSpecial.interactable = isOn;
		// The tint is applied only when an image exists, while interactable and the full indicator
		// are always updated.
		if(buttonSpecial.image)
		{
			buttonSpecial.image.color = isOn ? Color.white : Color.gray;
		}
		buttonSpecialFull.SetActive(isFull);
	}

	#endregion

	#region ゲージ

	public void SetGaugeType(GaugeType type)
	{
		gaugeType = type;

		// One gauge is shown for STAGE or BOSS and neither for OFF. The stage bar is filled here
		// too, so it is correct before the next Update.
		gaugeStage.SetActive(type == GaugeType.STAGE);
		gaugeBoss.SetActive(type == GaugeType.BOSS);

		if(type == GaugeType.STAGE)
		{
			gaugeStageImage.fillAmount = StageManager.Instance.CalcProgressPercentage() / 100f;
		}
	}

	#endregion

	#region 難易度選択

	public void ShowButtonDifficulty()
	{
		buttonDifficulty.SetActive(true);
		buttonDifficultyUI.SetActive(true);

		if(difficultyCollider)
		{
			// Resets the collider's selection each time the difficulty targets appear.
			difficultyCollider.InitSelectedObject();
		}
	}

	// 難易度が決まった (カウントダウン終了): カウントダウンの表示を消す
	public void HideButtonDifficultyUI()
	{
		buttonDifficultyUI.SetActive(false);
	}

	// 決定の演出が終わった: 的を消して、ゲームを再開する
	public void HideButtonDifficulty()
	{
		buttonDifficulty.SetActive(false);

		// NONE is raised only when the selection event is still the latest, so a different event
		// that arrived in the meantime is not replaced.
		if(EventManager.lastEvent == EventManager.GameEvent.Difficulty_Select)
		{
			EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.NONE);
		}
	}

	public void SetDifficultyCountDownText(int num)
	{
		difficultyCountDownText.text = num.ToString();
	}

	#endregion

	#region 絵

	public Sprite GetIngameNum(int num)
	{
		// Out-of-range numbers, including negatives, return null instead of throwing, so callers
		// must handle a missing sprite.
		if(num < 0 || num >= ingameNum.Length)
		{
			return null;
		}
		return ingameNum[num];
	}

	public Sprite GetCoinFrame(int frame)
	{
		if(frame < 0 || frame >= coinFrames.Length)
		{
			return null;
		}
		return coinFrames[frame];
	}

	#endregion
}
