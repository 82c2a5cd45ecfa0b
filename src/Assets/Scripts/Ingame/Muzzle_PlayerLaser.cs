/*
 * Runs the player's laser beam as a group of child sprites. Awake finds the glow, body and nose
 * sprites and loads damage and lifetime from the in-game parameters, and Start picks the normal or
 * strong pair. Update then grows the beam, counts down its life, shrinks it and finally destroys
 * the object. A sine-driven flash value, computed each frame, is shared by the glow, body and nose
 * updates, so Update must compute it before calling them. Child particles are paused and resumed
 * together with the event pause.
 */
using UnityEngine;

public class Muzzle_PlayerLaser : MuzzleBase {

	[System.Serializable]
	public class PlayerLaserData{
		/// <summary>
		/// These are only fallbacks: Awake overwrites all four with the straight bomb parameters
		/// when those exist, and Start copies one pair into damage and aliveTime.
		/// </summary>
		public float damage = 10f;
		public float aliveTime = 5f;
		// 萌スイッチをONにした時の変位分
		public float strong_damage = 20f;
		public float strong_aliveTime = 10f;
	}

	[HideInInspector]
	public bool isStrong = false;
	public PlayerLaserData defaultLaserData;

	[HideInInspector]
	public float damage = 0f;
	[HideInInspector]
	public float aliveTime; // 消滅時間

	/// <summary>
	/// Vertical scale of the whole object. It starts at 0.01, rises to 1 at one unit per second
	/// while alive, then falls at four units per second once aliveTime reaches 0.
	/// </summary>
	private float beamHeight = 0.01f;
	/// <summary>
	/// Horizontal stretch factor for the body; it grows from 1 to 15 at 20 per second, so full
	/// length is reached after 0.7 seconds.
	/// </summary>
	private float beamLength = 1f;


	// glow用

	private float alphaCounter = 0f;
	/// <summary>
	/// Oscillates between 0.95 and 1.0 (0.975 plus or minus 0.025) and drives the glow scale, body
	/// height and sprite alpha.
	/// </summary>
	private float alphaFlash;

	const float ALPHA_POW_FRAME_SPEED = 40f; // ビームの点滅速度

	private SpriteRenderer glow_sprite = null;

	const float GLOW_POW_SIZE = 1.5f; // 点滅の振れ幅

	void InitGlow(){
		glow_sprite = this.transform.FindChild("pllazer_root1").GetComponent<SpriteRenderer>();
	}

	void UpdateGlow(){
		// Glow height is alphaFlash times 1.5, so it pulses between about 1.425 and 1.5.
		glow_sprite.transform.localScale = new Vector3( alphaFlash, alphaFlash*GLOW_POW_SIZE, 1f);
	}



	private float lineImageHalfLength = 0;
	private SpriteRenderer laser_line_sprite = null;

	void InitBeamLine(){
		laser_line_sprite = this.transform.FindChild("pllazer_root2").GetComponent<SpriteRenderer>();
		
		lineImageHalfLength = laser_line_sprite.sprite.rect.width;
		lineImageHalfLength = lineImageHalfLength / 100f / 2f; // (50p/50ppu) = 0.5unityUnit = 0.25

		beamStartPos = laser_line_sprite.transform.localPosition; // + (0.25 ,0 ,0 )
	}

	void UpdateBeamLine(){
		
		laser_line_sprite.transform.localPosition = new Vector3( beamLength * lineImageHalfLength , 0F, 0f );
		laser_line_sprite.transform.localScale = new Vector3( beamLength, 1f, 1f );
	}


	private float beamImageLength = 0;
	private float beamImageHalfLength = 0;
	
	const float BEAM_BODY_DIVIDE = 100f;

	private Vector3 beamStartPos;

	private SpriteRenderer laser_body_sprite = null;

	void InitBeamBody(){
		laser_body_sprite = this.transform.FindChild("pllazer_body").GetComponent<SpriteRenderer>();

		// Converts the sprite's pixel width to units by dividing by 100; a sprite 100 pixels wide
		// gives length 1 and half length 0.5.
		beamImageLength = laser_body_sprite.sprite.rect.width;
		beamImageLength /= BEAM_BODY_DIVIDE;
		beamImageHalfLength = beamImageLength / 2f;

		// A sprite scales around its centre, so this start position is the reference that
		// UpdateBeamBody adds its offset to.
		beamStartPos = laser_body_sprite.transform.localPosition; // + (0.25 ,0 ,0 )
	}

	void UpdateBeamBody(){
		// Shifts the centre by (beamLength - 1) half lengths so the stretched sprite keeps its
		// near edge in place. With half length 0.5 and beamLength 15, the centre moves 7 while the
		// half width becomes 7.5, which leaves the near edge at start minus 0.5, just as at length
		// 1.
		laser_body_sprite.transform.localPosition = beamStartPos + new Vector3( ( beamLength * beamImageHalfLength - beamImageHalfLength ) , 0F, 0f );
		laser_body_sprite.transform.localScale = new Vector3( beamLength, alphaFlash, 1f );
		
		// Alpha runs from 0.85 to 0.9, a little fainter than the flash value itself.
		laser_body_sprite.color = new Color( 1f, 1f, 1f, alphaFlash - 0.1f);
	}

	private Vector3 noseStartPos;

	private SpriteRenderer laser_nose_sprite = null;

	void InitBeamNose(){

		laser_nose_sprite = this.transform.FindChild("pllazer_top").GetComponent<SpriteRenderer>();
		noseStartPos = laser_nose_sprite.transform.localPosition; // + (0.25 ,0 ,0 )
	}
	
	void UpdateBeamNose(){
		
		// Moves the nose by (beamLength - 1) full image lengths, which is how far the body's far
		// edge travels; with length 1 and beamLength 15 that is 14 units.
		laser_nose_sprite.transform.localPosition = noseStartPos + new Vector3( beamLength * beamImageLength - beamImageLength , 0F, 0f );
		laser_nose_sprite.transform.localScale = new Vector3( 1f, alphaFlash, 1f );
		
		laser_nose_sprite.color = new Color( 1f, 1f, 1f, alphaFlash - 0.1f);
	}

	/// <summary>
	/// Clones the prefab, parents it, resets its scale and copies the prefab's local position, then
	/// sets isStrong. Awake has already run inside Instantiate by then, so Start is the first
	/// method to see the flag. Returns null if the cast of the clone fails.
	/// </summary>
	public static Muzzle_PlayerLaser CreateLaserGun( GameObject parent, Muzzle_PlayerLaser gun, bool isStrong ) {

		Muzzle_PlayerLaser clone = Instantiate( gun ) as Muzzle_PlayerLaser;
		if ( clone ) {
			if ( parent ) {
				clone.transform.parent = parent.transform;
			}
			clone.transform.localScale = Vector3.one;
			clone.transform.localPosition = gun.transform.localPosition;

			// 萌か通常かを判断する
			clone.isStrong = isStrong;
		}
		return clone;
	}

	protected override void Awake() {

		// スケールやポジション操作
		this.transform.localScale = new Vector3( 1f, beamHeight, 1f );

		// エフェクト表示
		this.transform.FindChild("particlesBlue").gameObject.SetActive( true );

		// init
		InitGlow();
		InitBeamBody();
		InitBeamNose();

		// When server-side parameters exist, they replace the inspector values before Start reads
		// them.
		IngameParameter.PlayerBombParam playerBombParam = IngameParamManager.GetStraightBombParam();
		if( playerBombParam != null ){
			defaultLaserData.damage = playerBombParam.Damage;
			defaultLaserData.aliveTime = playerBombParam.AliveTime;
			defaultLaserData.strong_damage	= playerBombParam.DamageStrong;
			defaultLaserData.strong_aliveTime	= playerBombParam.AliveTimeStrong;
		}
	}

	/// <summary>
	/// Runs after CreateLaserGun has set isStrong, so the chosen damage and lifetime follow that
	/// flag.
	/// </summary>
	void Start(){

		if( isStrong ){
			damage = defaultLaserData.strong_damage;
			aliveTime = defaultLaserData.strong_aliveTime;
		}else{
			damage = defaultLaserData.damage;
			aliveTime = defaultLaserData.aliveTime;
		}

		Debug.Log("Beam Damage = "+damage);
	}

	private bool isPause = false;

	protected override void Update() {

		// イベントポーズ
		if( EventManager.IsEventPause ) {
			// The isPause flag makes the pause and the resume happen once per transition instead
			// of on every frame.
			if ( !isPause ) {
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
				foreach ( ParticleSystem p in particles ) {
					p.Pause( false );
				}
				isPause = true;
			}
			return;
		} else {
			if ( isPause ) {
				ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
				foreach ( ParticleSystem p in particles ) {
					p.Play( false );
				}
				isPause = false;
			}
		}

		// ビームの高さ
		if ( aliveTime == 0f ) {
			if ( beamHeight > 0f ) {
				beamHeight -= Time.deltaTime * 4;
				if ( beamHeight <= 0 ) {
					beamHeight = 0;
				}
				this.transform.localScale = new Vector3( 1f, beamHeight, 1f );
			} else {
				ActorManager.Instance.player.mainGun.TriggerWeapon( true, 0 );
				Destroy( this.gameObject );
			}
		} else {

			const float BEAM_LENGTH_MAX = 15f;

			// ビームの長さ
			if (beamLength < BEAM_LENGTH_MAX ) {
				beamLength += Time.deltaTime * 20f;
				
				if (beamLength >= BEAM_LENGTH_MAX ){
					beamLength = BEAM_LENGTH_MAX;
				}
			}

			// ビームの高さ
			if ( beamHeight < 1 ) {
				beamHeight += Time.deltaTime;
				if ( beamHeight >= 1 ) {
					beamHeight = 1;
				}
				this.transform.localScale = new Vector3( 1f, beamHeight, 1f );
			}

			// 経験時間
			aliveTime -= Time.deltaTime;
			if ( aliveTime <= 0 ) {
				aliveTime = 0;
			}
		}

		alphaCounter += ALPHA_POW_FRAME_SPEED * Time.deltaTime;
		// Wrapping keeps the angle within one period; at 40 radians per second, a full flash cycle
		// takes about 0.157 seconds.
		if( alphaCounter > Mathf.PI * 2 ){
			alphaCounter -= Mathf.PI * 2;
		}
		alphaFlash = 0.975f + ( Mathf.Sin( alphaCounter )*0.05f );


		UpdateGlow();
		UpdateBeamBody();
		UpdateBeamNose();
	}
}
