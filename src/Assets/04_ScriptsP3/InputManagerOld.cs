using UnityEngine;

//----------------------------------------------------------------------
/// 入力 (Main と同じオブジェクトに置く)。Main.Update が毎フレーム UpdateInputManager を呼び、
/// 指のドラッグ量をそのフレームの dragSpeed にする (ActorPlayer が dragSpeed * 0.02 だけ自機を動かす)
//----------------------------------------------------------------------
public class InputManagerOld : MonoBehaviour
{
	// このフレームで指が動いた量 (画面のピクセル)。指が止まっている・離れているときは zero
	public static Vector2 dragSpeed = Vector2.zero;

	private void OnDisable()
	{
		dragSpeed = Vector2.zero;
	}

	public void UpdateInputManager()
	{
		dragSpeed = Vector2.zero;

		if (Input.touchCount <= 0)
		{
			return;
		}

		Touch touch = Input.GetTouch(0);
		if (touch.phase == TouchPhase.Moved)
		{
			dragSpeed = touch.deltaPosition;
		}
	}
}
