/*
 * Tilts an enemy toward the direction it moved since the previous frame. OnEnable records the
 * starting position, and Update eases the current tilt toward a clamped climb angle each frame.
 * OnDisable restores the angle saved in Awake.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// 敵の移動エフェクト: 有効な間、進む向きに合わせて敵を傾ける (上り・下りのカーブで前が上・下を向く)。
/// パスの MOVE_EFFECT_ON で有効、MOVE_EFFECT_OFF で無効になり (ActorEnemy)、無効になると元の角度に戻る。
/// 敵は左向きの絵。isReverseMoveEffect なら右向きとして逆に傾ける
//----------------------------------------------------------------------
public class enemy_move_curve : enemy_move_effect
{
	public float maxAngle = 30;		// 最大の傾き (度)
	public float turnSpeed = 10;	// 傾きが追いつく速さ

	private float currentAngle;
	private Vector3 lastPos;

	protected override void Awake()
	{
		startAngle = transform.localEulerAngles.z;
	}

	private void OnEnable()
	{
		currentAngle = 0;
		// Resetting lastPos here keeps the first frame after enabling from treating the whole
		// distance travelled while disabled as one step.
		lastPos = transform.localPosition;
	}

	private void OnDisable()
	{
		transform.localEulerAngles = new Vector3(0, 0, startAngle);
	}

	protected override void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		Vector3 move = transform.localPosition - lastPos;
		lastPos = transform.localPosition;

		float targetAngle = 0;
		if (move.x != 0 || move.y != 0)
		{
			// 前 (左向きなら -x) に対して上り下りの角度
			targetAngle = Mathf.Clamp(Mathf.Atan2(move.y, Mathf.Abs(move.x)) * Mathf.Rad2Deg, -maxAngle, maxAngle);
			if (!isReverseMoveEffect)
			{
				targetAngle = -targetAngle;
			}
		}

		// With turnSpeed 10 at 60 fps the factor is about 0.17, so each frame closes about a sixth
		// of the gap; with no movement the tilt eases back to level.
		currentAngle = Mathf.Lerp(currentAngle, targetAngle, Mathf.Clamp(Time.deltaTime * turnSpeed, 0, 1));

		transform.localEulerAngles = new Vector3(0, 0, startAngle + currentAngle);
	}
}
