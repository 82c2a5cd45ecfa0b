using UnityEngine;

//----------------------------------------------------------------------
/// 敵の移動エフェクトの基底 (enemy_07_situp・enemy_move_curve が Awake / Update を差し替える)。
/// そのまま付けると、敵を元の角度から swingAngle 度まで z 軸まわりに揺らし続ける。
/// isReverseMoveEffect (パスの ActorPath.isReverseMoveEffect を ActorEnemy.Init が入れる) なら逆向きに揺らす
//----------------------------------------------------------------------
public class enemy_move_effect : MonoBehaviour
{
	[HideInInspector]
	public bool isReverseMoveEffect;	// 移動エフェクトを逆に表示する

	public float swingAngle = 10;		// 揺れ幅 (度)
	public float swingSpeed = 5;		// 揺れの速さ

	protected float startAngle;
	private float swing;

	protected virtual void Awake()
	{
		startAngle = transform.localEulerAngles.z;
	}

	protected virtual void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		swing += Time.deltaTime * swingSpeed;
		// Wrapping by 2π does not change the cosine, so there is no visible jump.
		if (swing > Mathf.PI * 2)
		{
			swing -= Mathf.PI * 2;
		}

		// The factor (1 - cos) / 2 runs from 0 to 1, so the angle swings between 0 and swingAngle
		// and never crosses the start angle. With swingSpeed 5, one full swing takes 2π / 5 ≈ 1.26
		// s.
		float angle = swingAngle * (1 - Mathf.Cos(swing)) * 0.5f;
		if (isReverseMoveEffect)
		{
			angle = -angle;
		}

		transform.localEulerAngles = new Vector3(0, 0, startAngle + angle);
	}
}
