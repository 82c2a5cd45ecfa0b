using UnityEngine;

//----------------------------------------------------------------------
/// 入力 (Main と同じオブジェクトに置く)。Main.Update が毎フレーム UpdateInputManager を呼び、
/// 指のドラッグ量をそのフレームの dragSpeed にする (ActorPlayer が dragSpeed * 0.02 だけ自機を動かす)。
/// 指が触れていないときは端末の傾き (加速度の x, y) で動かす
//----------------------------------------------------------------------
public class InputManagerOld : MonoBehaviour
{
	// このフレームで自機を動かす量 (画面のピクセル): 指が動いた量、指が離れているときは傾き。指が止まっているときは zero
	public static Vector2 dragSpeed = Vector2.zero;

	// 傾き 1 (重力いっぱい) のときに 1 フレームで動かす量 (画面のピクセル)
	private const float TiltSpeed = 10f;

	private void OnDisable()
	{
		dragSpeed = Vector2.zero;
	}

	public void UpdateInputManager()
	{
		// Cleared every frame, so a finger resting on the screen without moving gives zero rather
		// than last frame's drag.
		dragSpeed = Vector2.zero;

		if (Input.touchCount <= 0)
		{
			// Tilt applies only when no finger is down: a full tilt of 1 moves TiltSpeed (10)
			// pixels per frame.
			dragSpeed = new Vector2(Input.acceleration.x, Input.acceleration.y) * TiltSpeed;
			return;
		}

		// Only the first touch steers; other fingers are ignored.
		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Moved)
		{
			dragSpeed = touch.deltaPosition;
		}
	}
}
