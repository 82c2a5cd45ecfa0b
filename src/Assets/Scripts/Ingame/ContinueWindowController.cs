/*
 * Shows a yes/no continue popup that grows from zero scale, waits for an answer, then shrinks and
 * destroys itself. Open loads the prefab from Resources, zeroes its scale, writes the jewel counts
 * before and after, and stores the callback. Update drives the In, Wait and Out states from a
 * shared timer. Each button handler passes its answer to the callback, plays a sound, and switches
 * to Out with the timer reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueWindowController : MonoBehaviour
{
	private enum State
	{
		In,
		Wait,
		Out,
	}
	
	/// <summary>
	/// Seconds for both the grow and the shrink animation.
	/// </summary>
	private const float InOutTime = 0.25f;
	
	[SerializeField]
	private Transform _windowTransform;

	[SerializeField]
	private Text _jewelBeforeText;
	[SerializeField]
	private Text _jewelAfterText;

	/// <summary>
	/// Set only by Open; when it is null the buttons still close the window.
	/// </summary>
	private System.Action<SystemUIDialog.BUTTON> callback = null;

	private State nowState;
	private float timer;

	private Transform WindowTransform
	{
		get { return _windowTransform; }
	}

	private Text JewelBeforeText
	{
		get { return _jewelBeforeText; }
	}
	private Text JewelAfterText
	{
		get { return _jewelAfterText; }
	}

	// Use this for initialization
	private void Start()
	{
		nowState = State.In;
		timer = 0.0f;
	}
	
	// Update is called once per frame
	private void Update()
	{
		switch (nowState)
		{
			case State.In:
				timer += Time.deltaTime;
				// For example, 0.1 s into the animation gives a rate of 0.1 / 0.25 = 0.4.
				float rateIn = timer / InOutTime;
				
				if (rateIn >= 1.0f)
				{
					rateIn = 1.0f;
					nowState = State.Wait;
				}
				
				// The start point is the current scale on every frame, so the motion eases toward
				// full size and reaches it exactly once the rate is clamped to 1.
				WindowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.one, rateIn);
				break;
			
			case State.Wait:
				break;
			
			case State.Out:
				timer += Time.deltaTime;
				float rateOut = timer / InOutTime;
				
				if (rateOut >= 1.0f)
				{
					rateOut = 1.0f;
					// Moving to Wait stops any more shrink steps, since Destroy takes effect only
					// at the end of the frame and the line below still runs once.
					nowState = State.Wait;
					
					Destroy(this.gameObject);
				}
				
				_windowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.zero, rateOut);
				break;
			
			default:
				break;
		}
	}



	//--------------------------------------
	// ボタン挙動
	//--------------------------------------
	public void OnClickYes()
	{
		if (nowState == State.Out) return;	// 閉じている間は押しても何もしない
		// The callback runs before the state changes, so it sees the window still open.
		if (callback != null)
		{
			callback(SystemUIDialog.BUTTON.YES);
		}

		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		nowState = State.Out;
		timer = 0.0f;
	}
	
	public void OnClickNo()
	{
		if (nowState == State.Out) return;	// 閉じている間は押しても何もしない
		if (callback != null)
		{
			callback(SystemUIDialog.BUTTON.NO);
		}
		
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		
		nowState = State.Out;
		timer = 0.0f;
	}



	//--------------------------------------
	// このデータを使ったウィンドウを開く
	//--------------------------------------
	public static void Open(int nowJewel, int useJewel, System.Action<SystemUIDialog.BUTTON> _callback)
	{
		// プレハブをロード
		GameObject prefab = Resources.Load("Menu/Prefab/ContinueWindow") as GameObject;
		// ゲームオブジェクトをハイエラルキー上に生成
		GameObject window = Instantiate(prefab) as GameObject;
		// コンポーネントを取得
		ContinueWindowController controller = window.GetComponent<ContinueWindowController>();
		
		// アニメーションをリセット
		controller.WindowTransform.localScale = Vector3.zero;

        // ジュエルの値を書き換え
        int nowJewelData = nowJewel;
		// Counts above JewelMax are shown as JewelMax.
		if (nowJewelData >= Defines.JewelMax) nowJewelData = Defines.JewelMax;
        int afterJewelData = nowJewel - 1; // 必ず1個使われるので-1で良いはず
        // This clamps the raw count minus one, so a count of JewelMax + 5 shows JewelMax in both
        // texts.
        if (afterJewelData >= Defines.JewelMax) afterJewelData = Defines.JewelMax;
        controller.callback = _callback;
        controller._jewelBeforeText.text = nowJewelData.ToString();
        controller._jewelAfterText.text = afterJewelData.ToString();
	}
}
