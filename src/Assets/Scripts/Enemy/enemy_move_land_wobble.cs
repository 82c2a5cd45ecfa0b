/*
 * Squashes and stretches the object briefly after it is enabled. OnEnable captures the base scale
 * and resets the timer, and Update scales x up and y down by a decaying sine. The last frame
 * restores the base scale and disables the component.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// 敵の着地のエフェクト: 有効になると (パスの LAND_EFFECT_ON、ActorEnemy)、
/// 縦横につぶれるように wobble_time 秒だけ揺れて、元の大きさに戻って自分を無効にする
//----------------------------------------------------------------------
public class enemy_move_land_wobble : MonoBehaviour
{
	public float wobble_size = 0.15f;	// つぶれる割合
	public float wobble_speed = 30.0f;	// 揺れの速さ
	public float wobble_time = 0.5f;	// 揺れる時間 (秒)

	private Vector3 startSize;
	private float timer;

	private void OnEnable()
	{
		startSize = transform.localScale;
		timer = 0;
	}

	private void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		timer += Time.deltaTime;
		if (timer >= wobble_time)
		{
			transform.localScale = startSize;
			enabled = false;
			return;
		}

		// 時間とともに小さくなる揺れ
		float wobble = Mathf.Sin(timer * wobble_speed) * wobble_size * (1 - timer / wobble_time);
		transform.localScale = new Vector3(startSize.x * (1 + wobble), startSize.y * (1 - wobble), startSize.z);
	}
}
