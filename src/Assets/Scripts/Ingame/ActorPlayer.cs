/*
 * Controls the player ship in a Unity scene: it builds the equipped gun on the hand, sets health
 * and special gauge from parameter tables and option bonuses, moves by drag input inside the
 * screen bounds, and records a trail of recent positions. Bullets, enemy contact and lasers reach
 * it through OnTrigger and OnTriggerStay, which a child collider feeds. Both lead to AddDamage,
 * which fills the bomb gauge, starts a short invincibility window and delays regeneration. Update
 * runs hit flashing, the base update, regeneration and the low-health climax mode in that order.
 * SetDeath switches it to a falling, fading death animation until ResetDeath.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorPlayer:ActorBase
{
		/// <summary>
		/// Number of positions kept in trail; Start fills it to this count, and Update keeps the
		/// count fixed by inserting at the front and dropping the last entry.
		/// </summary>
		const int TRAIL_LENGTH=60;
		/// <summary>
		/// Option bonuses are read once in Start: the bomb gauge bonus joins the gauge gain
		/// multiplier in AddDamage, the life bonus is added to starting health, and the regen speed
		/// bonus shortens the regeneration interval.
		/// </summary>
		float bombGauge_PercentUp;
		float lifeMax_ValueUp;
		float regenPower_PercentUp;
		float regenSpeed_PercentUp;
		SpriteRenderer playerBody;
		/// <summary>
		/// Seconds of continuous movement in one x direction; a face change needs 0.06 s, and
		/// moving the other way resets the opposite timer.
		/// </summary>
		float moveLeftTimer=0;
		float moveRightTimer=0;
		public player_guns.playerGun_Type equippedGun;   
		SpriteRenderer face;
		player_sprites.Head_Sprite currentFace;
		/// <summary>
		/// Remaining invincibility after a hit; while above zero, AddDamage, bullets, enemy contact
		/// and lasers are ignored and Update flashes the body.
		/// </summary>
		float wasHitTimer;
		/// <summary>
		/// When true, Awake, SwitchGun, NextGunLevel and SetGunLevel create no gun object.
		/// </summary>
		public bool isDisableGun=true;
		public float playerStartHealth=100f;
		public float playerStartSpecial=100f;
		public float playerRegenDelay=3f;
		public ActorOption.option_character option1=ActorOption.option_character.NONE;
		public ActorOption.option_character option2=ActorOption.option_character.NONE;
		public float invincibleTime=1f;
		public bool IsClimaxMode{get;private set;}
		public float shotAtk_PercentUp{get;private set;}
		/// <summary>
		/// True only for the four wide gun levels.
		/// </summary>
		public bool IsWideShot()
		{
				switch(equippedGun){
				case player_guns.playerGun_Type.player_gun_wide_level1:
				case player_guns.playerGun_Type.player_gun_wide_level2:
				case player_guns.playerGun_Type.player_gun_wide_level3:
				case player_guns.playerGun_Type.player_gun_wide_level4:
						return true;
				}
				return false;
		}   
		/// <summary>
		/// Swaps between straight and wide at the same level, e.g. straight level 3 becomes wide
		/// level 3; the current gun object is destroyed first so two guns are not left on the hand.
		/// </summary>
		public void SwitchGun()
		{
				if(mainGun)
				{
						GameObject.Destroy(mainGun.gameObject);
						mainGun=null;
				}
				switch(equippedGun)
				{
				case player_guns.playerGun_Type.player_gun_straight_level1:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level1;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level2:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level2;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level3:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level3;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level4:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level4;
						break;
         
				case player_guns.playerGun_Type.player_gun_wide_level1:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level1;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level2:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level2;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level3:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level3;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level4:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level4;
						break;           
				}      

				// The new gun is built and started only when guns are enabled; otherwise
				// equippedGun changes but mainGun stays null.
				if(!isDisableGun){
						mainGun=player_guns.Instance.GetPlayerGun(hand.gameObject,equippedGun).GetComponent<Muzzle_Shot>();
						mainGun.TriggerWeapon(true,0f);
				}
		}   
		/// <summary>
		/// Steps the level within the current family and wraps 4 back to 1, so wide level 4 becomes
		/// wide level 1.
		/// </summary>
		public void NextGunLevel()
		{
				if(mainGun)
				{
						GameObject.Destroy(mainGun.gameObject);
						mainGun=null;
				}
				switch(equippedGun)
				{
				case player_guns.playerGun_Type.player_gun_straight_level1:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level2;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level2:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level3;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level3:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level4;
						break;
				case player_guns.playerGun_Type.player_gun_straight_level4:
						equippedGun=player_guns.playerGun_Type.player_gun_straight_level1;
						break;
        
				case player_guns.playerGun_Type.player_gun_wide_level1:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level2;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level2:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level3;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level3:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level4;
						break;
				case player_guns.playerGun_Type.player_gun_wide_level4:
						equippedGun=player_guns.playerGun_Type.player_gun_wide_level1;
						break;           
				}
				if(!isDisableGun){
				mainGun=player_guns.Instance.GetPlayerGun(hand.gameObject,equippedGun).GetComponent<Muzzle_Shot>();
				mainGun.TriggerWeapon(true,0f);
						}
		}       
		/// <summary>
		/// Sets level 1 to 4 while keeping the straight or wide family; any other level leaves
		/// equippedGun unchanged, but the gun is still destroyed and rebuilt.
		/// </summary>
		public void SetGunLevel(int level)
		{
				// Returns before touching mainGun, so with guns disabled nothing is destroyed or
				// changed.
				if(isDisableGun)return;
				if(mainGun)
				{
						GameObject.Destroy(mainGun.gameObject);
						mainGun=null;
				}
				switch(equippedGun)
				{
				case player_guns.playerGun_Type.player_gun_straight_level1:
				case player_guns.playerGun_Type.player_gun_straight_level2:
				case player_guns.playerGun_Type.player_gun_straight_level3:
				case player_guns.playerGun_Type.player_gun_straight_level4:		
					switch(level){
					case 1:
						equippedGun = player_guns.playerGun_Type.player_gun_straight_level1;
						break;
					case 2:
						equippedGun = player_guns.playerGun_Type.player_gun_straight_level2;
						break;
					case 3:
						equippedGun = player_guns.playerGun_Type.player_gun_straight_level3;
						break;
					case 4:
						equippedGun = player_guns.playerGun_Type.player_gun_straight_level4;
						break;

					}
					break;
				case player_guns.playerGun_Type.player_gun_wide_level1:
				case player_guns.playerGun_Type.player_gun_wide_level2:
				case player_guns.playerGun_Type.player_gun_wide_level3:
				case player_guns.playerGun_Type.player_gun_wide_level4:		
					switch(level){
					case 1:
						equippedGun = player_guns.playerGun_Type.player_gun_wide_level1;
						break;
					case 2:
						equippedGun = player_guns.playerGun_Type.player_gun_wide_level2;
						break;
					case 3:
						equippedGun = player_guns.playerGun_Type.player_gun_wide_level3;
						break;
					case 4:
						equippedGun = player_guns.playerGun_Type.player_gun_wide_level4;
						break;
					}
					break;
				}
				mainGun=player_guns.Instance.GetPlayerGun(hand.gameObject,equippedGun).GetComponent<Muzzle_Shot>();
				mainGun.TriggerWeapon(true,0f);
		}
		public override void Awake ()
		{
				base.Awake ();
				// Logs an error naming the object when no collider exists among its children,
				// since all hit detection depends on trigger callbacks.
				if (GetComponentInChildren<Collider>() == null)   {
					Debug.LogError("'" + gameObject.name + "'というUnityのプレーヤーObjectはSphereColliderはないので、Component/PhysicsでColliderを追加してください！");
				}				

				if(!isDisableGun){
				mainGun=player_guns.Instance.GetPlayerGun(hand.gameObject,equippedGun).GetComponent<Muzzle_Shot>();
				mainGun.TriggerWeapon(true,0f);
						}
				playerBody=GetComponentInChildren<SpriteRenderer>();
				currentFace=player_sprites.Head_Sprite.NORMAL;
				face=GetComponentInChildren<SpriteRenderer>();
				
				//プレイヤー基礎パラメーター補正
				IngameParameter.PlayerParam playerP = IngameParamManager.GetPlayerParam();
				// Table values replace the inspector defaults only when the manager returns a
				// parameter set; a null result keeps the serialized values.
				if(playerP != null) {
						playerStartHealth = playerP.HealthBase;
						playerStartSpecial = playerP.SpecialMax;
						playerRegenDelay = playerP.HealDelay;
				}
				
				//プレイヤーボム補正
				IngameParameter.PlayerBombParam bombP = IngameParamManager.GetWideBombParam();
				// Normal and strong bomb damage likewise come from the wide bomb table only when
				// it is present.
				if(bombP != null) {
						bombDamage = bombP.Damage;
						bombDamage_Max = bombP.DamageStrong;
				}
		}
		public override void Start ()
		{
				base.Start ();
				if (trail == null)trail=new List<Vector3>();
				// Fill the trail with the starting position so readers find TRAIL_LENGTH entries
				// from the first frame.
				for (int i=0; i<TRAIL_LENGTH; i++) {
						trail.Add (MyTransform.localPosition);
				}

				// Selections from the option screen replace the inspector choices only when they
				// are not NONE; each option that is not NONE is then created in slot 0 or 1.
				if(OptionSelectController.selectOption1!=ActorOption.option_character.NONE)
				{
						option1=OptionSelectController.selectOption1;
				}
				if(OptionSelectController.selectOption2!=ActorOption.option_character.NONE)
				{
						option2=OptionSelectController.selectOption2;
				}
				if(option1!=ActorOption.option_character.NONE)
				{
						ActorManager.Instance.CreateOption(option1,0);
				}
				if(option2!=ActorOption.option_character.NONE)
				{
						ActorManager.Instance.CreateOption(option2,1);
				}
			shotAtk_PercentUp=ActorOption.Get_ShotAtk_PercentUp();
			bombGauge_PercentUp=ActorOption.Get_BombGauge_PercentUp();
			lifeMax_ValueUp=ActorOption.Get_LifeMax_ValueUp();
			regenSpeed_PercentUp=ActorOption.Get_RegenSpeed_PercentUp();
    
			Image_FlashEffect flash=GetComponentInChildren<Image_FlashEffect>();
			if(flash)flash.enabled=false;
				// The special gauge starts empty, with playerStartSpecial as its maximum.
				bombHealth=0;
				maxBombHealth=playerStartSpecial;
			// Starting health scales with the health level, then adds the flat option bonus, e.g.
			// base 100, increment 0.1, level 2 and bonus 20 give 100*(1+0.2)+20 = 140; maxHealth
			// is set to match so the bar starts full.
			health= playerStartHealth*(1+ActorManager.Instance.player_health_inc* ActorManager.Instance.PlayerLevel_Health)+ lifeMax_ValueUp;
				maxHealth=health;
		}
		public List<Vector3> trail{get;private set;}
		/// <summary>
		/// Refills health and the special gauge, updates the UI, clears all enemy bullets, plays a
		/// blast with slow motion, and fires a continue power gun that removes itself after 3
		/// seconds.
		/// </summary>
		public override  void Respawn ()   {
				bombHealth=maxBombHealth;health=maxHealth;
				Ingame_PlayerUI.face.Set(Ingame_PlayerUI_Face.faceState.NORMAL,0.5f);
				Ingame_PlayerUI.UpdatePlayerHealth(health, maxHealth);
				Ingame_PlayerUI.UpdateSpecialHealth(bombHealth,maxBombHealth);
				BulletManager.DestroyAllEnemyBullets();
				EffectManager.Instance.Create(EFFECT_ASSET_TYPE.mediumBang,MyTransform.localPosition, MyTransform.localEulerAngles, string.Empty);
				EventManager.Instance.SlowMotion(0.5f);
				Muzzle_Shot m =player_guns.Instance.GetPlayerGun(hand.gameObject,player_guns.playerGun_Type.player_gun_continue_power).GetComponent<Muzzle_Shot>();
				if(m)m.SelfDestruct(3f);
				playerBody.sprite=player_sprites.Instance.GetPlayerSprite(player_sprites.Head_Sprite.NORMAL);
		}
		/// <summary>
		/// Heals a percentage of maxHealth, capped at maxHealth, e.g. percent 1 with maxHealth 140
		/// adds 1.4.
		/// </summary>
		public void AddHealthPercent(float percent)   {
				health+=(this.maxHealth/100f)* percent;
				if(health>=this.maxHealth)health=maxHealth;
				Ingame_PlayerUI.UpdatePlayerHealth(this.health, this.maxHealth);

		}   
		public override void AddDamage(float damage)   {
				// Ignored at zero health, during the invincibility window after a hit, and after
				// the boss death event.
				if(health<=0f || wasHitTimer>0f  || EventManager.lastEvent==EventManager.GameEvent.Boss_Death)return;

				// Invincibility protects health, but the special gauge still grows from the
				// incoming damage.
				if(!isInvincible)health-=damage;
				// Gauge gain multiplier is 1 plus the option bonus plus the special level
				// increment, e.g. damage 10 with bonus 0.2 and increment 0.05 at level 2 adds
				// 10*1.3 = 13.
				bombHealth+=damage * (1 + bombGauge_PercentUp +ActorManager.Instance.player_special_inc* ActorManager.Instance.PlayerLevel_Special);
				Ingame_PlayerUI.UpdatePlayerHealth(health, maxHealth);
				Ingame_PlayerUI.UpdateSpecialHealth(bombHealth,maxBombHealth);
				if (IsDead()) {
						TriggerWeapons (false);
						EffectManager.Instance.Create (EFFECT_ASSET_TYPE.flashRingFlame01, MyTransform.localPosition, MyTransform.localEulerAngles, string.Empty);
						EventManager.Instance.ExecOnGameEvent (EventManager.GameEvent.Player_Death);
						// Picks one of three death voices, each with about a third of the random
						// range.
						float rnd=UnityEngine.Random.Range(0f,1f);
						if(rnd<0.33f)SoundManager.PlayVoice(VoiceNo.V06_DEAD01_REVERB, 0.0f);
						else if(rnd<0.66f)SoundManager.PlayVoice(VoiceNo.V06_DEAD02_REVERB, 0.0f);
						else SoundManager.PlayVoice(VoiceNo.V06_DEAD03_REVERB , 0.0f);
						
				} else {
						// Picks one of five hurt voices, each with a 0.2 share of the random
						// range.
						float rnd=UnityEngine.Random.Range(0f,1f);
						if(rnd<0.2f)SoundManager.PlayVoice(VoiceNo.V02_DAMAGE01, 0.0f);
						else if(rnd<0.4f)SoundManager.PlayVoice(VoiceNo.V02_DAMAGE02, 0.0f);
						else if(rnd<0.6f)SoundManager.PlayVoice(VoiceNo.V02_DAMAGE03, 0.0f);
						else if(rnd<0.8f)SoundManager.PlayVoice(VoiceNo.V02_DAMAGE04, 0.0f);
						else SoundManager.PlayVoice(VoiceNo.V02_DAMAGE05, 0.0f);

			}
			
			// The hurt face stays up for the regeneration delay.
			Ingame_PlayerUI.face.Set(Ingame_PlayerUI_Face.faceState.HURT,playerRegenDelay);
		foreach(Image_FlashEffect p in orangeFlash){
			p.StartFlash();
		}
				// Starts invincibility and adds playerRegenDelay to any delay still left, so
				// repeated hits stack the wait before healing.
				wasHitTimer = invincibleTime;
				regenTimer +=playerRegenDelay;

		}
	/// <summary>
	/// Frame-driven death animation: shows the death sprite, moves the body down by a fall speed
	/// that grows 0.2 per second, and lowers alpha by 2 per second so it is transparent after about
	/// half a second.
	/// </summary>
	public override void UpdateDying(){
		dyingCounter+=Time.deltaTime*1f;

		
		playerBody.sprite=player_sprites.Instance.GetPlayerSprite(player_sprites.Head_Sprite.DEATH);
		Vector3 pos=playerBody.transform.localPosition;
		fallSpeed+=Time.deltaTime*0.2f;
		pos.y-=fallSpeed;
		playerBody.transform.localPosition=pos;      
		Color old=playerBody.color;
		old.a-=Time.deltaTime*2f;
		playerBody.color=old;
	}
	float fallSpeed;
	bool dyingEffect;
	/// <summary>
	/// Starts the death animation; Update then runs only UpdateDying until ResetDeath.
	/// </summary>
	public void SetDeath()
	{
		dyingEffect=true;
		fallSpeed=0;
	}
	/// <summary>
	/// Restores the body's local position and rotation, restarts the weapons and grants a fresh
	/// invincibility window.
	/// </summary>
	public void ResetDeath()
	{
		playerBody.transform.localPosition=Vector3.zero;
		playerBody.transform.localEulerAngles=Vector3.zero;
		TriggerWeapons(true);
		wasHitTimer = invincibleTime;		
		dyingEffect=false;
	}
	/// <summary>
	/// Seconds until the next regeneration tick; AddDamage adds to it.
	/// </summary>
	float regenTimer=0;
	/// <summary>
	/// Heals in ticks: while the timer is positive it only counts down, and once it is zero a tick
	/// heals 1 percent plus the regen level increment and restarts the timer at 1 -
	/// regenSpeed_PercentUp seconds, e.g. 0.75 s with a 0.25 bonus; a bonus of 1 or more leaves the
	/// timer at or below zero, so a tick runs each frame.
	/// </summary>
	void UpdateRegen()
	{
		// No healing after the boss dies or while invincible.
		if(EventManager.lastEvent==EventManager.GameEvent.Boss_Death)return;
			if(isInvincible)return;

				if (regenTimer >0)   {
						regenTimer -=Time.deltaTime;
			if(regenTimer<=0)regenTimer=0;
						return;
				}
			
				AddHealthPercent(1+ActorManager.Instance.player_regen_inc*ActorManager.Instance.PlayerLevel_Regen);
				regenTimer = 1* (1f-regenSpeed_PercentUp) ;

	}

	/// <summary>
	/// Climax mode uses hysteresis: it starts when health falls below 20% of max and ends only at
	/// 30% or more, so health in between keeps the current state.
	/// </summary>
	void UpdateClimax()
	{
		if(IsClimaxMode)
        {
			// During climax the gauge refills at maxBombHealth/20 per second, empty to full in 20
			// s, unless the player laser is firing, and is capped at the maximum.
			if(!ActorManager.Instance.IsShootingPlayerLaser())bombHealth += maxBombHealth / 20f * Time.deltaTime;

				if(bombHealth>maxBombHealth)bombHealth=maxBombHealth;
            Ingame_PlayerUI.UpdateSpecialHealth(bombHealth,maxBombHealth);
            if ((health / maxHealth) >= 0.3f){
					ClimaxBgController.Instance.SetClimax(false);
					Ingame_PlayerUI.Instance.SetClimax(false);
                   Ingame_PlayerUI.face.Set(Ingame_PlayerUI_Face.faceState.NORMAL,0.5f);
				    Ingame_Stage_Info.Instance.ClimaxBg.SetClimax(false);
				    ActorManager.Instance.ClearClimaxComboCnt();
                IsClimaxMode = false;
            }
        }
        else {
            if ((health / maxHealth) < 0.2f){
					ClimaxBgController.Instance.SetClimax(true);
					Ingame_PlayerUI.Instance.SetClimax(true);
                Ingame_PlayerUI.face.Set(Ingame_PlayerUI_Face.faceState.CLIMAX,0.5f);
				Ingame_Stage_Info.Instance.ClimaxStart();
                IsClimaxMode = true;
            }
        }
    }
    public override void Update() {
		
			// The death animation replaces all other per-frame work.
			if(dyingEffect){
				UpdateDying();
				return;
			}
				// The event pause is ignored while the last event is difficulty select, so the
				// player keeps updating then.
				if(EventManager.lastEvent!=EventManager.GameEvent.Difficulty_Select){
				if(EventManager.IsEventPause)return;
					}

		if(coinPickupDelay>0){
			coinPickupDelay-=Time.deltaTime;
		}
				// At zero health the hurt face and orange flash are renewed every frame.
				if (health<=0){
						Ingame_PlayerUI.face.Set(Ingame_PlayerUI_Face.faceState.HURT,0.5f);

			foreach(Image_FlashEffect p in orangeFlash){
				p.StartFlash();
			}
				}else if (wasHitTimer > 0) {
						

						wasHitTimer -= Time.deltaTime;
			if(wasHitTimer<=0)wasHitTimer=0;
			// For the first 20% of the invincibility window the body is orange; after that its
			// alpha follows 0.5+cos(t*75)*0.5 and blinks between 0 and 1.
			if(wasHitTimer>invincibleTime*0.8f)playerBody.color=Image_FlashEffect.OrangeFlashColor;
			else	playerBody.color=new Color(1,1,1,0.5f+ Mathf.Cos(wasHitTimer*75)*0.5f);
				}else {
			
			playerBody.color=Color.white;
			}
				base.Update ();
				// Regeneration runs only while alive, after the base update and before the climax
				// check.
				if (health>0)UpdateRegen();
				UpdateClimax();

		// Moves by the drag delta scaled by Main.dragScale, then clamps each axis on its own to
		// the screen boundary, keeping z.
		if(InputManagerOld.dragSpeed!= Vector2.zero){
			MyTransform.localPosition += (Vector3)InputManagerOld.dragSpeed* Main.dragScale;
						Vector3 posNow=MyTransform.localPosition;
			bool doSet=false;
						float tempX=MyTransform.localPosition.x,tempY=MyTransform.localPosition.y;
						if(posNow.x<Main.SCREEN_BOUNDARY_MIN.x){tempX=Main.SCREEN_BOUNDARY_MIN.x;doSet=true;}
						if(posNow.x>Main.SCREEN_BOUNDARY_MAX.x){tempX=Main.SCREEN_BOUNDARY_MAX.x;doSet=true;}
						if(posNow.y>Main.SCREEN_BOUNDARY_MAX.y){tempY=Main.SCREEN_BOUNDARY_MAX.y;doSet=true;}
						if(posNow.y<Main.SCREEN_BOUNDARY_MIN.y){tempY=Main.SCREEN_BOUNDARY_MIN.y;doSet=true;}
						if(doSet)MyTransform.localPosition=new Vector3(tempX,tempY,posNow.z);

						// A larger x than last frame counts toward the LEFT face and a smaller one
						// toward RIGHT; either needs 0.06 s of steady movement, and an unchanged x
						// leaves both timers as they are.
						if (lastPos.x < MyTransform.localPosition.x) {
								moveLeftTimer += Time.deltaTime;
								moveRightTimer = 0;
								if (moveLeftTimer >= 0.06) {
										CheckFaceMoveChange (player_sprites.Head_Sprite.LEFT);
								}
						} else if (lastPos.x > MyTransform.localPosition.x) {
								moveLeftTimer = 0;


								moveRightTimer += Time.deltaTime;
								if (moveRightTimer >= 0.06f) {
										CheckFaceMoveChange (player_sprites.Head_Sprite.RIGHT);
								}
						}


						// lastPos is a Vector2, so only x and y are kept.
						lastPos = MyTransform.localPosition;
				
				// Records a new trail head only when the position moved more than 0.02 from the
				// newest entry; the oldest entry is dropped so the count stays fixed, and the
				// early return skips only this last step.
				if (trail.Count == 0) {
						trail.Add (transform.localPosition);
				} else {
						if (Main.IsNearlyVector (MyTransform.localPosition, trail [0], 0.02f)) {
								return;
						}
						trail.Insert (0, MyTransform.localPosition);
						trail.RemoveAt (trail.Count - 1);

				}

		} else {

				 // Without drag the movement timers reset and the face returns to NORMAL.
				 moveLeftTimer=moveRightTimer=0;
			CheckFaceMoveChange (player_sprites.Head_Sprite.NORMAL);

		}
		}

	/// <summary>
	/// Reassigns the sprite only when the face state changes, so calls made every frame with the
	/// same state leave it alone.
	/// </summary>
	void CheckFaceMoveChange(player_sprites.Head_Sprite newState)
	{
		if(currentFace!=newState){
			currentFace=newState;
			face.sprite=player_sprites.Instance.GetPlayerSprite(newState);
		}
	}
	Vector2 lastPos;
	protected float bombHealth{get;private set;}
	protected float maxBombHealth{get;private set;}
	/// <summary>
	/// Adds a percentage of the gauge maximum, capped at the maximum, e.g. 25 on a gauge of 100
	/// adds 25.
	/// </summary>
	public void AddBombGaugePercent(float percent)   {
		bombHealth+=(this.maxBombHealth/100f)*percent;
				if(bombHealth>=this.maxBombHealth)bombHealth=maxBombHealth;
		Ingame_PlayerUI.UpdateSpecialHealth(bombHealth,maxBombHealth);
		Debug.Log(percent +"% bomb gauge UP!");
		}

    public float bombDamage = 300f;
    public float bombDamage_Max = 600;
    /// <summary>
    /// Empties the special gauge and refreshes its UI.
    /// </summary>
    public void UseSpecialAttack()
    {
        bombHealth=0;
       Ingame_PlayerUI.UpdateSpecialHealth(bombHealth,maxBombHealth);
    }

		float coinPickupDelay;
		/// <summary>
		/// Coins are collected even at zero health; items, bullets and enemy contact need health
		/// above zero, and bullets and enemies are ignored during invincibility.
		/// </summary>
		public void OnTrigger(Collider other) {
				
				PickupCoin coin=other.GetComponent<PickupCoin>();
				if(coin){
						Stage_Result_Data.CoinCollected(coin.value);
						Ingame_Stage_Info.Instance.Refresh();
						
						// The coin sound plays at most once per 0.05 s, so a burst of coins gives
						// one sound while every coin is still counted and destroyed.
						if(coinPickupDelay<=0){
								coinPickupDelay=0.05f;
						SoundManager.PlaySEWithSeNo(SeNo._12_PICKUP_COIN, 0.0f, 1.0f, false, true);	
						}
								PickupManager.Instance.DestroyCoin(coin);
								
					return;
				}
		
				if (health <= 0)
						return;

				PickupItem p = other.GetComponent<PickupItem> ();
				 if (p) {
						PickupManager.Instance.ExecutePickUpItem (p.itemType, p.transform.localPosition);

						PickupManager.Instance.DestroyItem (p);
				} else {
						if (wasHitTimer > 0)return;
						Bullet bullet = other.GetComponent<Bullet> ();
						if (bullet) {
								// Only enemy bullets hurt; damage grows with the stage loop count,
								// capped at 5, using integer division, e.g. damage 12 on loop 3:
								// 12/5 = 2, 2*3 = 6, total 18, rising to 22 at loop 5.
								if (bullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.ENEMY) {
										int damage= bullet.currentBulletData.damage;
										int count = StageManager.Instance.StageLoopCnt;
										if (count > 5)
												count = 5;
				
										damage += (damage / 5) * count;
										AddDamage (damage
						);
										// Taking damage raises the enemy level unless level
										// settings are disabled.
										if(!StageManager.Instance.levelSetting_Disable)ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_tookDamage);
										BulletManager.DestroySelf (bullet, true);
								}
						} else {
								ActorEnemy enemy = other.GetComponent<ActorEnemy> ();
								if (enemy) {

										// Contact with enemy_24 does nothing.
										if (enemy.MyEnemyKind == ActorManager.enemyAsset.enemy_24) {
												return;
										}

										int damage = (int)enemy.defaultEnemyData.collideDamage;
										int count = StageManager.Instance.StageLoopCnt;
										if (count > 5)
												count = 5;
				
										damage += (damage / 5) * count;
										AddDamage (damage);
										if(!StageManager.Instance.levelSetting_Disable)ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_tookDamage);

										// After the player takes contact damage, the enemy is
										// destroyed by a 99999 damage hit.
										enemy.AddDamage (99999f); 

								}
						}
				}
		}   
    /// <summary>
    /// Lasers are checked on every physics step while overlapping; the laser component is searched
    /// on the parents of the touched collider, and the invincibility set by AddDamage allows one
    /// hit per window.
    /// </summary>
    public override void OnTriggerStay(Collider other)
    {
		if(EventManager.IsEventPause)return;
		if(health<=0)return;
		if(wasHitTimer>0)return;
		Muzzle_EnemyLaser enemyLaser=other.GetComponentInParent<Muzzle_EnemyLaser>();
		if(enemyLaser)
		{
			int damage=(int)enemyLaser.damage;
			int count = StageManager.Instance.StageLoopCnt;
			if (count > 5)count = 5;
			// Same loop scaling as bullets, capped at loop 5.
			damage += (damage / 5) * count;
			AddDamage (damage);
			
		}
    }
}
