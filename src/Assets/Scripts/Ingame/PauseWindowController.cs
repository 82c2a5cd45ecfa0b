/*
 * Shows a pause window that scales open, waits for a choice, then scales shut and destroys itself.
 * Open loads the prefab, starts it at zero scale and stores the caller's callback before Start
 * resets the state to In. Update drives the In/Wait/Out sequence from a timer. The continue, yes
 * and no buttons report a result through the callback, then switch to Out. The retire button only
 * swaps the first button group for the confirmation group.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ポーズウィンドウ
/// </summary>
public class PauseWindowController : MonoBehaviour {

	/// <summary>
	/// Seconds each open or close animation lasts; it is the divisor that turns the timer into a
	/// 0..1 progress value.
	/// </summary>
	private const float InOutTime = 0.25f; // 開閉する時間

	private enum State // シーケンス
	{
		In,
		Wait,
		Out,
	}

	[SerializeField]
	private Transform _windowTransform;		// ウィンドウ本体
	private Transform WindowTransform { get { return _windowTransform; } }
	[SerializeField]
	private GameObject _buttonRoot1;		// ボタン
	private GameObject ButtonRoot1 { get { return _buttonRoot1; } }
	[SerializeField]
	private GameObject _buttonRoot2;		// ボタン
	private GameObject ButtonRoot2 { get { return _buttonRoot2; } }
	[SerializeField]
	private Text _messageText;				// メッセージテキスト
	private Text MessageText { get { return _messageText; } }

	[SerializeField]
	private GameObject 	_invincibleButton;

	private GameObject	InvincibleButton		{ get { return _invincibleButton; } }


	private System.Action<SystemUIDialog.BUTTON> callback;

	State nowState;
	float timer;

	void Start () {
		nowState = State.In;
		timer = 0f;

		InvincibleButton.SetActive(false);
	}
	
	void Update () {
		switch ( nowState ) {
		case State.In:	// 開くとき
			timer += Time.deltaTime;
			// Each frame slerps from the current scale, not from zero, so growth is front-loaded:
			// with 60 fps, one frame adds about 0.0167 s, so param1 is about 0.067 and the scale
			// covers about 6.7% of its remaining gap. Clamping to 1 at 0.25 s makes the final
			// slerp land exactly on one.
			float param1 = timer / InOutTime;
			if( param1 >= 1f ){
				param1 = 1f;
				nowState = State.Wait;
			}
			WindowTransform.localScale = Vector3.Slerp( _windowTransform.localScale, Vector3.one, param1 );
			break;
		case State.Wait:	// 開ききった
			break;
		case State.Out:	// 閉じるとき
			timer += Time.deltaTime;
			float param2 = timer / InOutTime;
			if( param2 >= 1f ){
				param2 = 1f;
				nowState = State.Wait;

				// Destroy takes effect at the end of the frame, so the scale assignment below
				// still runs on this object.
				Destroy( this.gameObject );
			}
			_windowTransform.localScale = Vector3.Slerp( _windowTransform.localScale, Vector3.zero, param2 );
			break;
		}
	}

	//===================================================================

	/// <summary>
	/// 続けるボタン
	/// </summary>
	public void OnClickContinue()
	{
		if( nowState == State.Out ) return;	// 閉じている間は押しても何もしない
		// The callback runs before the close animation starts; continuing reports NO, the same
		// result as the confirmation's No. Presses during the opening animation are accepted,
		// since only Out is refused.
		if( callback != null ) callback( SystemUIDialog.BUTTON.NO );	// 帰らないボタンを押した扱いで呼ぶ

		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL );		// SE再生

		// 閉じる
		nowState = State.Out;
		timer = 0f;
	}
	/// <summary>
	/// 中断するボタン
	/// </summary>
	public void OnClickRetire()
	{
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );		// SE再生

		ButtonRoot1.SetActive( false );
		ButtonRoot2.SetActive( true );
		// This changes only the buttons and text; the window stays in its current state until Yes
		// or No is pressed.
		MessageText.text = "本当に帰宅してよろしいですか？";
	}

	//-------------------------------------------------------------------

	/// <summary>
	/// Yes
	/// </summary>
	public void OnClickYes()
	{
		if( nowState == State.Out ) return;	// 閉じている間は押しても何もしない
		// YES is the only result that means leaving the game; the Out guard above stops a second
		// press from calling the callback twice.
		if( callback != null ) callback( SystemUIDialog.BUTTON.YES );	// 帰るボタンを押した扱いで呼ぶ

		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );		// SE再生

		// 処理終了
		nowState = State.Out;
		timer = 0f;
	}

	/// <summary>
	/// No
	/// </summary>
	public void OnClickNo()
	{
		if( nowState == State.Out ) return;	// 閉じている間は押しても何もしない
		if( callback != null ) callback( SystemUIDialog.BUTTON.NO );	// 帰らないボタンを押した扱いで呼ぶ

		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL );		// SE再生

		// 処理終了
		nowState = State.Out;
		timer = 0f;
	}


	/// <summary>
	/// 無敵ボタン
	/// </summary>
	public void OnClickInvincibleButton()
	{

	}

	//===================================================================

	/// <summary>
	/// 開く
	/// </summary>
	public static void Open( System.Action<SystemUIDialog.BUTTON> _callback )
	{
		GameObject prefab = Resources.Load( "Menu/Prefab/PauseWindow" ) as GameObject;
		GameObject obj = GameObject.Instantiate( prefab ) as GameObject;
		PauseWindowController controller = obj.GetComponent<PauseWindowController>();
		// Zero scale here is the starting point that the In animation grows from.
		controller.WindowTransform.localScale = Vector3.zero;
		// The callback is set right after instantiation, so it is in place before any button can
		// be pressed.
		controller.callback = _callback;
	}

}
