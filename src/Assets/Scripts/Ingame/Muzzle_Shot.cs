/*
 * Fires bullets from a turret on a timer. Update counts down a cooldown, which can be gated by an
 * on/off cycle. On each shot it builds a direction from degreesAngle plus an accumulated turn,
 * rotates it by the chosen aim mode, and asks BulletManager for one bullet or an evenly spread
 * fan. Enemy bullets are created only while the muzzle lies inside the shot range and the
 * off-screen boundary. noOfRounds limits how many volleys fire before the object destroys itself,
 * SelfDestruct adds a timed destruction, and IsShootFrame is true only on a frame that fired.
 */
using UnityEngine;

// とりあえず 壁 砲台などの撃つ側を作る

public class Muzzle_Shot : MuzzleBase {
	
	public enum angleType {
		lockAngle,		// x y初期値から動かない
		turnWithActor,	// 親に追従し、その遍歴 ( isTurningが false の場合 と同じ)
		autoAim,		// 自動的にプレイヤーに向きを合わせる
	}
	
	public angleType MuzzleRotateType = 0;

	public bullet_assets.assetType bullet = bullet_assets.assetType.NONE;
	[HideInInspector]
	private bool isFire = false;
	[HideInInspector]
	public float shotSpeed = 1f;
	[HideInInspector]
	public float reloadSpeed = 1f;
	/// <summary>
	/// Position within one on/off cycle; it is used only when both gunOnTime and gunOffTime are
	/// non-zero.
	/// </summary>
	private float onOffTimer = 0;
	[HideInInspector]
	public int noOfWay = 1;
	public float gunOnTime = 0f;
	public float gunOffTime = 0f;
	[HideInInspector]
	public float degreesAngle;
	[HideInInspector]
	public float turnAfterShot = 0.0f;
	[HideInInspector]
	public float multiWayAngle;
	/// <summary>
	/// Sum of turnAfterShot values added to degreesAngle on every volley; with turnAfterShot 10,
	/// each volley aims 10 degrees further round.
	/// </summary>
	private float _currentTurnAngle = 0.0f;

	[HideInInspector]
	public int noOfRounds; // = -1 なら無制限
	
	[HideInInspector]
	private float coolDownTimer = 0.0f;

	public int bulletDamage {
		get;
		set;
	}

	[HideInInspector]
	public Vector3 vectorAngle {
		get;
		private set;
	}

	/// <summary>
	/// Awake runs inside Instantiate, so firing starts here with no delay; CreateGun then restarts
	/// it with firstDelay through SetParams.
	/// </summary>
	protected override void Awake () {

		_currentTurnAngle = 0.0f;
		noOfRounds = -1;

		bulletDamage = -1;

		// 発射開始
		TriggerWeapon( true, 0 );
	}

	/// <summary>
	/// 生成関数 シンプル
	/// </summary>
	/// <returns>The Create</returns>
	/// <param name="parent">Parent.</param>
	/// <param name="gun">Gun.</param>
	/// <param name="firstDelay">初回ディレイ</param>
	/// <param name="_noOfRounds">発射回数</param>
	public static Muzzle_Shot CreateGun( GameObject parent, Muzzle_Shot gun, float firstDelay = 0f, int _noOfRounds = -1 ) {
		Muzzle_Shot clone = Instantiate( gun ) as Muzzle_Shot;
		if ( clone ) {
			if ( parent ) {
				clone.transform.parent = parent.transform;
			}
			clone.transform.localScale = Vector3.one;
			clone.transform.localPosition = Vector3.zero;
			clone.SetParams( clone, firstDelay, _noOfRounds);
		}
		return clone;
	}

	// ここでパラメータを代入する
	public void SetParams( Muzzle_Shot clone, float firstDelay = 0f, int _noOfRounds = -1){
		
		// 発射開始
		clone.TriggerWeapon( true, firstDelay );
		
		// noOfRounds
		clone.noOfRounds = _noOfRounds;
	}
	// 撃つフレーム
	public bool IsShootFrame {
		get;
		private set;
	}
	
	bool isSelfDestruct = false;
	float selfDestructTimer = 0f;
	
	/// <summary>
	/// 指定した時間後かならず破壊する
	/// </summary>
	/// <param name="time">Time.</param>
	public void SelfDestruct( float time ){
		isSelfDestruct = true;
		selfDestructTimer = time;
	}
	void UpdateSelfDestruct(){
		if( !isSelfDestruct ) {
			return;
		}
		selfDestructTimer -= Time.deltaTime;
		if( selfDestructTimer <= 0f ) {
			Destroy( this.gameObject );
		}
	}

	/// <summary>
	/// Zeroes only the cooldown, so the next unpaused firing frame shoots at once.
	/// </summary>
	public void ResetBulletCounters(){
		coolDownTimer = 0f;
	}

	/// <summary>
	/// Triggers the weapon. 射出⇔ストップ　コントロール　ディレイ
	/// </summary>
	/// <param name="_isFire">If set to <c>true</c> is fire.</param>
	/// <param name="firstDelay">初回ディレイ</param>
	public void TriggerWeapon( bool _isFire, float firstDelay = 0f ){
		isFire = _isFire;
		coolDownTimer = firstDelay;
	}

	protected override void Update () {
		// Cleared before any early return, so it is true only on the frame a volley fires.
		IsShootFrame = false;
		
		if( EventManager.IsEventPause ) {
			return;
		}


		// The self-destruct timer runs even while the weapon is not firing, but not during an
		// event pause.
		UpdateSelfDestruct();

		if( !isFire ) {
			return;
		}
		if( !EventManager.IsCanFire ) {
			return;
		}

		// 稼働時間を回っている場合は処理しない
		if ( gunOnTime != 0 && gunOffTime != 0 ) {
			onOffTimer += Time.deltaTime;
			// Example: 2 seconds on and 1 second off gives a 3-second cycle that fires while the
			// timer is below 2.
			if ( onOffTimer >= gunOnTime + gunOffTime ) {				
				onOffTimer -= gunOnTime + gunOffTime;
			}
			
			if ( onOffTimer >= gunOnTime ) {
				return;
			}
		}


		coolDownTimer -= Time.deltaTime;
		if( coolDownTimer <= 0 ) {
			IsShootFrame = true;
			// Adding reloadSpeed instead of resetting keeps the overshoot; with reloadSpeed 0.5
			// and the timer at -0.02, the next shot is 0.48 seconds away.
			coolDownTimer += reloadSpeed;
			
			
			// ベクトル
			vectorAngle = new Vector2( ( float )( System.Math.Cos( ( degreesAngle + _currentTurnAngle ) * Mathf.Deg2Rad ) ), ( float )( System.Math.Sin( ( degreesAngle + _currentTurnAngle ) * Mathf.Deg2Rad ) ) );
			
			// 親に追従する場合
			float targetRotateDefine = this.transform.eulerAngles.z;
			
			// angle type
			switch ( MuzzleRotateType ) {
			// Ignores the muzzle's own rotation, so bullets travel along degreesAngle plus the
			// accumulated turn only.
			case angleType.lockAngle:
				targetRotateDefine = 0; // 更新
				break;
			case angleType.turnWithActor:
				// これで親に追従する
				break;
			case angleType.autoAim:
				
				ActorBase target = null;

				// 自分がプレイヤーの弾なら、敵に対して問い合わせる//自分が敵の弾なら、プレイヤーを照射する
				if ( bullet_assets.IsPlayerBullet ( bullet ) ) 
				{
					// Player bullets aim at the nearest enemy and enemy bullets at the player,
					// both measured from the grandparent's local position, so autoAim needs a
					// parent and a grandparent. With no target, the muzzle's own z rotation is
					// kept.
					target = ActorManager.Instance.GetNearestEnemy( transform.parent.parent.localPosition);
				} else {
					target = ActorManager.Instance.player;
				}

				if ( target ) {
					// ターゲットに向かって撃つ
					// ベクトルも再計算する
					targetRotateDefine = Bullet_Homing.GetDegreeAngle( this.transform.parent.parent.localPosition, target.transform.localPosition );
				} else {
					// もしいなかったらそのまま！ ( ActorManager上で敵が見つからない)
				}
				
				break;
			}
			
			Vector3 shotDirection = vectorAngle; // ターゲットの方向に対して、ベクトルを修正して突っ込む
			// The base vector is rotated about z by the aim angle; for example, degreesAngle 90
			// gives (0,1), and an aim angle of 90 turns it into (-1,0).
			Quaternion rot = Quaternion.AngleAxis( targetRotateDefine, new Vector3( 0, 0, 1f ) );
			Vector3 offsetDirection = rot * shotDirection;			
			
			if( noOfWay == 1 ) {
				
				
				// single
				if ( bullet_assets.IsPlayerBullet( bullet ) || RangeCheck() ) {
					BulletManager.Instance.Create( bullet, transform.position, offsetDirection, ( _currentTurnAngle + degreesAngle + targetRotateDefine), shotSpeed, gameObject.name, bulletDamage );
					EffectManager.Instance.Create( EFFECT_ASSET_TYPE.muzzleLauncherBang, transform.position, offsetDirection, base.name );
				}
				_currentTurnAngle += turnAfterShot; // 回転量の記録
				
				if( noOfRounds > 0 ) {
					noOfRounds--;
				}
				
			} else {
				// multi
				bool isCreateBullet = ( bullet_assets.IsPlayerBullet( bullet ) || RangeCheck() );
				
				for ( int wayIndex = 0; wayIndex < noOfWay; wayIndex++ ) {
					// Spreads the fan evenly across multiWayAngle, centred on the aim; 3 ways over
					// 60 degrees give offsets of -30, 0 and +30.
					float angleOffset = ( multiWayAngle / ( noOfWay -1 ) ) * wayIndex - ( multiWayAngle / 2 ) + targetRotateDefine;
					
					// ベクトルを切り替えてから
					shotDirection = vectorAngle;
					
					if ( noOfWay > 0 ) {
						Quaternion rotMulti = Quaternion.AngleAxis( angleOffset, new Vector3( 0, 0, 1f ) );
						shotDirection = rotMulti * shotDirection;
					}
					
					if ( isCreateBullet ) {
						BulletManager.Instance.Create( bullet, transform.position, shotDirection, ( angleOffset + _currentTurnAngle + degreesAngle ), shotSpeed, gameObject.name, bulletDamage );
					}
					
					// １ルーチンに１エフェクト
					if( wayIndex == 0 && isCreateBullet ) {
						// One muzzle flash per volley, pointed along the unspread aim direction.
						EffectManager.Instance.Create( EFFECT_ASSET_TYPE.muzzleLauncherBang, transform.position, offsetDirection, base.name );
					}
					
				}
				_currentTurnAngle += turnAfterShot; // 方向修正
				
				if( noOfRounds > 0 ) {
					noOfRounds--;
				}
			}
			
			// 全部撃ち終わったら この砲台を破壊する
			if( noOfRounds == 0 ) {
				Destroy( this.gameObject );
			}
		}
	}

	/// <summary>
	/// True only when the muzzle's world position is inside both the BulletManager shot range and
	/// the symmetric off-screen boundary around the origin; failing any side returns false.
	/// </summary>
	bool RangeCheck(){
		var tr = gameObject.transform;
		var rt = BulletManager.Instance.ShotEnableRange;
		// 画面外にいるかどうか
		if( tr.position.x < rt.left ) {
			return false;
		}
		if( tr.position.x > rt.right ) {
			return false;
		}
		if( tr.position.y > rt.top ) {
			return false;
		}
		if( tr.position.y < rt.bottom) {
			return false;
		}


		//画面内の可能性がある。
		Vector3 pos = transform.position;
		// 画面外にいるかどうか
		if (pos.x < -Main.OFFSCREEN_BOUNDARY.x) {
			// マイナスの値が小さいほど、左側	
			return false;
		}
		if (pos.x > Main.OFFSCREEN_BOUNDARY.x) {
			return false;
		}
		if (pos.y > Main.OFFSCREEN_BOUNDARY.y) {
			return false;
		}
		if (pos.y < -Main.OFFSCREEN_BOUNDARY.y) {
			return false;
		}
		return true;
	}
}
