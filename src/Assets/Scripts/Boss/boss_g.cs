/*
 * Runs a boss made of a core and four limbs. It flies in through a scripted entrance, loops a
 * fixed patrol while its arm and leg guns fire, and takes damage per part. The state machine goes
 * FlyRight, FlyDown, Center, then Movement. StartFlapping can switch Movement to PartDying, which
 * returns to Movement after a timer. Damage counts only in Movement. Health is the sum of five
 * part pools until all four limb pools are empty; after that, chest guns spawn and damage goes
 * straight to the base AddDamage. Limb poses are handed to boss_g_armLeg, shot animations to
 * boss_g_pumpAction and shaking to boss_g_bodyWobble.
 */
using System.Collections.Generic;
using UnityEngine;


public class boss_g : ActorEnemySpecial
{
	public enum boss_g_gun_hand
	{
		LEFT_CHEST,
		RIGHT_CHEST,
		LEFT_ARM,
		RIGHT_ARM,
		LEFT_LEG,
		RIGHT_LEG,
	};

	/// <summary>
	/// Child paths listed in the same order as boss_g_gun_hand, so casting a hand to int indexes
	/// this array and the parallel GunHolder and Gun arrays alike.
	/// </summary>
	public readonly string[] boss_g_gun_handPath = 
	{
		"container/breast_l_container/breast_l/hand",
		"container/breast_r_container/breast_r/hand",

		"container/arm_l_container/arm_l/hand",
		"container/arm_r_container/arm_r/hand",

		"container/left_leg/leg_l_container/leg_l/hand",
		"container/right_leg/leg_r_container/leg_r/hand",
	};
	
	/// <summary>
	/// One slot per hand path, found once in Awake; a slot can be null if no holder exists for that
	/// hand.
	/// </summary>
	private boss_g_pumpAction[] GunHolder;
	/// <summary>
	/// Filled only by SpawnBossGun, so a slot stays null until that hand's gun spawns; every loop
	/// tests both slots before use.
	/// </summary>
	private Muzzle_Shot[] Gun;
	private boss_g_bodyWobble[] bodyWobble;
	
	public enum boss_g_parts
    { 
        NONE,
		
		g_00,	// Main Core Part
		g_01,	// Left Arm
		g_02,	// Right Arm
		g_03,	// Left Leg
		g_04,	// Right Leg
    }
	
	public enum boss_g_move_pattern
	{
		FlyRight,
		FlyDown,
		Center,
		Movement,
		PartDying,
	}
	
	
	/// <summary>
	/// Each pool starts at 20% of the level-scaled health in Respawn and is clamped at zero by
	/// damage.
	/// </summary>
	public float g_00_health             { get; private set; }
	public float g_01_health             { get; private set; }
	public float g_02_health             { get; private set; }
	public float g_03_health             { get; private set; }
	public float g_04_health             { get; private set; }
	
	/// <summary>
	/// Only Movement accepts damage; the other patterns are entrance steps or the PartDying pause.
	/// </summary>
	private boss_g_move_pattern currentPattern;
	
	/// <summary>
	/// Set once in Update when all four limb pools reach zero; from then on, damage bypasses the
	/// pools.
	/// </summary>
	public bool isFinalPart;
	private const float xposBase = 5.5f;
	private float moveTimer;
	
	/// <summary>
	/// Length of the current patrol segment, used to keep patrol speed even. Awake sets it to the
	/// first segment: (2.5,0) to (4.5,-0.5) is sqrt(4 + 0.25) ≈ 2.06.
	/// </summary>
	private float magnitude = 0.01f;
	
	/// <summary>
	/// Patrol points visited in order, wrapping from the last back to the first; movePos[0] is also
	/// where the Center entrance ends.
	/// </summary>
	private readonly Vector3[] movePos = new Vector3[]
	{
		new Vector3( 2.5f,  0.0f, 0),
		new Vector3( 4.5f, -0.5f, 0),
		
		new Vector3( 0.5f,	-1.0f, 0),
		new Vector3( 2.5f,	 0.0f, 0),
		new Vector3( 0.5f,	 1.0f, 0),
		
		new Vector3( 4.5f,  0.5f, 0),
	};
	
	
	private List<Image_ExpandRipple> rippleList;
	private boss_g_armLeg armLeg;
	
	
	/// <summary>
	/// Must run after Awake because it uses armLeg. Adds a ripple component to every child sprite,
	/// snaps the limbs to the entrance pose with no turning, and parks the boss off to the left,
	/// rotated and at half size, ready for FlyRight.
	/// </summary>
	private void InitMovement()
	{
		rippleList = new List<Image_ExpandRipple>();
		SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sprite in sprites)
		{
			sprite.gameObject.AddComponent<Image_ExpandRipple>();
			rippleList.Add(sprite.gameObject.GetComponent<Image_ExpandRipple>());
		}
		
		armLeg.SetLeftArmState(boss_g_armLeg.ArmLegState.UP, true);
		armLeg.SetRightArmState(boss_g_armLeg.ArmLegState.UP, true);
		armLeg.SetLeftLegState(boss_g_armLeg.ArmLegState.DOWN, true);
		armLeg.SetRightLegState(boss_g_armLeg.ArmLegState.DOWN, true);
		
		transform.localPosition = new Vector3(-10, 1.7f, -10);
		transform.localEulerAngles = new Vector3(0, 0, 265);
        transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}
	
	
	
	private void UpdateMovement()
	{
		switch (currentPattern)
		{
			case boss_g_move_pattern.FlyRight:
				
				// At 20 units per second the boss gets from x = -10 past x = 10 in about one
				// second.
				transform.localPosition += Vector3.right * Time.deltaTime * 20;
				
				if (transform.localPosition.x > 10)
				{
					// Teleports above the patrol column with rotation and scale restored, and
					// resets any pump holders whose guns already exist before the descent.
					transform.localPosition = new Vector3(xposBase, 8, 0);
					transform.localEulerAngles = Vector3.zero;
					transform.localScale = Vector3.one;
					
					moveTimer = 0;
					
					for (int i = 0; i < Gun.Length; ++i)
					{
						if (Gun[i] && GunHolder[i])
						{
							GunHolder[i].Reset();
						}
					}
					
					currentPattern = boss_g_move_pattern.FlyDown;
				}
				
			break;
			
			
			
			case boss_g_move_pattern.FlyDown:
				
				// The timer rises 1.5 per second and is clamped at 1.5, so the descent lasts one
				// second; the clamp is what makes the exact equality test below reachable.
				moveTimer += Time.deltaTime * 1.5f;
				if (moveTimer >= 1.5f)
				{
					moveTimer = 1.5f;
				}
				
				// Sin eases the motion out; at the clamped 1.5 it is about 0.997, so the boss
				// stops just short of y = 0.
				transform.localPosition = Vector3.Lerp(new Vector3(xposBase, 8, 0), new Vector3(xposBase, 0, 0), Mathf.Sin(moveTimer));
				
				
				// Moved To The Middle
				if (moveTimer == 1.5f)
				{
					armLeg.SetLeftArmState(boss_g_armLeg.ArmLegState.RELAXED, false);
					armLeg.SetRightArmState(boss_g_armLeg.ArmLegState.RELAXED, false);
					
					armLeg.SetLeftLegState(boss_g_armLeg.ArmLegState.RELAXED, false);
					armLeg.SetRightLegState(boss_g_armLeg.ArmLegState.RELAXED, false);
					
					moveTimer = 0;
					
					// The shock wave appears one second later through the coroutine, while the
					// state has already moved on.
					StartCoroutine(StartShockWave(1f));
					currentPattern = boss_g_move_pattern.Center;
				}
				
			break;
			
			
			
			
			case boss_g_move_pattern.Center:
			
				// One unit per second here, so the slide from (5.5, 0) to movePos[0] takes 1.5
				// seconds; moveTimer was zeroed when leaving FlyDown.
				moveTimer += Time.deltaTime * 1;
				if (moveTimer >= 1.5f)
				{
					moveTimer = 1.5f;
				}
				
				transform.localPosition = Vector3.Lerp(new Vector3(xposBase, 0, 0), movePos[0], Mathf.Sin(moveTimer));
				
				if (moveTimer == 1.5f)
				{
					// The boss has been invincible since Awake; from here the Movement pattern can
					// take hits.
					isInvincible = false;
					armLeg.SetLeftArmState(boss_g_armLeg.ArmLegState.PLAYER_AIM, false);
					
					
					currentPattern = boss_g_move_pattern.Movement;
					
					// Start Attack On Player
					SpawnBossGun(boss_g_gun_hand.LEFT_ARM);
					SpawnBossGun(boss_g_gun_hand.RIGHT_ARM);
					SpawnBossGun(boss_g_gun_hand.LEFT_LEG);
					SpawnBossGun(boss_g_gun_hand.RIGHT_LEG);
				}
			
			break;
			
			
			
			
			
			
			case boss_g_move_pattern.Movement:
				
				UpdatePumpActionGuns();
				UpdateMovePath(defaultEnemyData.speed);
			
			break;
			
			
			
			
			
			case boss_g_move_pattern.PartDying:
				
				// Holds position and invincibility for two seconds (0.75 per second up to 1.5). It
				// then restores the combat pose, stops the wobble and resumes Movement with the
				// patrol state left as it was.
				isInvincible = true;
				
				moveTimer += Time.deltaTime * 0.75f;
				if (moveTimer >= 1.5f)
				{
					moveTimer = 1.5f;
				}
				
				if (moveTimer == 1.5f)
				{
					isInvincible = false;
					armLeg.SetLeftArmState(boss_g_armLeg.ArmLegState.PLAYER_AIM, false);
					armLeg.SetRightArmState(boss_g_armLeg.ArmLegState.RELAXED, false);
					
					armLeg.SetLeftLegState(boss_g_armLeg.ArmLegState.RELAXED, false);
					armLeg.SetRightLegState(boss_g_armLeg.ArmLegState.RELAXED, false);
					
					foreach (boss_g_bodyWobble body in bodyWobble)
					{
						body.SetEnabled(false);
					}
					
					currentPattern = boss_g_move_pattern.Movement;
				}
				
			break;
		}
		

	}
	
	
	
	
	/// <summary>
	/// On each frame a gun reports a shot, starts its holder's animation; hands with no spawned gun
	/// or no holder are skipped.
	/// </summary>
	private void UpdatePumpActionGuns()
	{
		for (int i = 0; i < Gun.Length; ++i)
		{
            if (Gun[i] && GunHolder[i] && Gun[i].IsShootFrame)
            {
                GunHolder[i].StartAnim();
            }
		}
	}
	
	
	
	
    /// <summary>
    /// Waits waitTime seconds, then creates the shock wave at the boss's world position at that
    /// moment.
    /// </summary>
    private System.Collections.IEnumerator StartShockWave(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.shockWave, transform.position, transform.eulerAngles, string.Empty);
    }
	
	
	
	
    /// <summary>
    /// Logs an error for each child collider that is not a trigger. Sizes GunHolder and Gun to the
    /// hand paths, collects the wobble components and leaves the boss invincible with the final
    /// phase off.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        MyEnemyKind = ActorManager.enemyAsset.boss_G;
		
		foreach (Collider col in GetComponentsInChildren<Collider>())
        {
			if (!col.isTrigger)
			{
				Debug.LogError ("'" + gameObject.name + "'というUnityの敵Objectの  '" + col.gameObject.name + "'  ColliderのIsTriggerはOffなので、Onしてください！");
			}
        }
		
		armLeg = GetComponent<boss_g_armLeg>();
		
		magnitude = (movePos[0] - movePos[1]).magnitude;
		speed = defaultEnemyData.speed;
		
		
		{
			GunHolder = new boss_g_pumpAction[boss_g_gun_handPath.Length];
			Gun = new Muzzle_Shot[boss_g_gun_handPath.Length];
			
			for (int i = 0; i < GunHolder.Length; ++i)
			{
				// GetComponentInParent searches from the hand upward, so the holder may sit on the
				// hand itself or on any ancestor.
				GunHolder[i] = transform.FindChild(boss_g_gun_handPath[i]).GetComponentInParent<boss_g_pumpAction>();
			}
			
			bodyWobble = GetComponentsInChildren<boss_g_bodyWobble>();
		}
		
		isInvincible = true;
		isFinalPart = false;
    }

    /// <summary>
    /// Respawn has to come before the UI update because it sets health and maxHealth.
    /// </summary>
    public override void Start()
    {
		MyTransform = transform;
        Respawn();
        
		currentPattern = boss_g_move_pattern.FlyRight;
		InitMovement();
		
		
		Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }
	
	
	/// <summary>
	/// Does nothing while already in PartDying, so the two-second timer is not restarted. Only
	/// limbs whose pool is above zero start flapping; emptied limbs keep their current state.
	/// </summary>
	public void StartFlapping()
	{
		if (currentPattern == boss_g_move_pattern.PartDying)
		{
			return;
		}
		
		moveTimer = 0;
		isInvincible = true;
		
		if (g_01_health > 0)
		{
			armLeg.SetLeftArmState(boss_g_armLeg.ArmLegState.FLAPPING, false);
		}
		
		if (g_02_health > 0)
		{
			armLeg.SetRightArmState(boss_g_armLeg.ArmLegState.FLAPPING, false);
		}
		
		if (g_03_health > 0)
		{
			armLeg.SetLeftLegState(boss_g_armLeg.ArmLegState.FLAPPING, false);
		}
		
		if (g_04_health > 0)
		{
			armLeg.SetRightLegState(boss_g_armLeg.ArmLegState.FLAPPING, false);
		}
		
		foreach (boss_g_bodyWobble body in bodyWobble)
		{
			body.SetEnabled(true);
		}
		
		currentPattern = boss_g_move_pattern.PartDying;
	}
	
	
	
	/// <summary>
	/// These flags limit each part to one hit per frame; LateUpdate clears them once every Update
	/// of the frame has run.
	/// </summary>
	bool isHitThisFrame_00;
	bool isHitThisFrame_01;
	bool isHitThisFrame_02;
	bool isHitThisFrame_03;
	bool isHitThisFrame_04;
	
	void LateUpdate()
	{
		isHitThisFrame_00 = false;
		isHitThisFrame_01 = false;
		isHitThisFrame_02 = false;
		isHitThisFrame_03 = false;
		isHitThisFrame_04 = false;
	}
	
	
    /// <summary>
    /// Before the final phase, subtracts from the hit part's pool, clamps it at zero and recomputes
    /// health as the sum. For example, with five pools of 200, a 50-damage hit on g_01 gives a
    /// health of 950. In the final phase every part shares the g_00 flag, so at most one hit per
    /// frame reaches AddDamage, whichever part was struck.
    /// </summary>
    public void SendDamage(boss_g_parts part, float damage)
    {
		if (currentPattern != boss_g_move_pattern.Movement)
		{
			return;
		}
		
		// ラストはダメージが全部行くように
		if (isFinalPart)
		{
			if (isHitThisFrame_00 == false)
			{
				isHitThisFrame_00 = true;
				AddDamage(damage);	// 倒れたら AddDamage が Die を呼ぶ
			}
		}
		else
		{
			switch (part)
			{
			case boss_g_parts.g_00:
				if (isHitThisFrame_00 == false)
				{
					isHitThisFrame_00 = true;
					
			        g_00_health -= damage;
			        if (g_00_health <= 0)
			        {
			            g_00_health = 0;
			        }
				}
			break;
			
			
			
			case boss_g_parts.g_01:
				if (isHitThisFrame_01 == false)
				{
					isHitThisFrame_01 = true;
					
					g_01_health -= damage;
				    if (g_01_health <= 0)
				    {
				        g_01_health = 0;
				    }
				}
			
			break;
			
			
			
			case boss_g_parts.g_02:
				
				if (isHitThisFrame_02 == false)
				{
					isHitThisFrame_02 = true;
					
					g_02_health -= damage;
					if (g_02_health <= 0)
					{
						g_02_health = 0;
					}
				}
				
				break;
				
				case boss_g_parts.g_03:
					
					if (isHitThisFrame_03 == false)
					{
						isHitThisFrame_03 = true;
						
						g_03_health -= damage;
						if (g_03_health <= 0)
						{
							g_03_health = 0;
						}
					}
					
				break;
				
				case boss_g_parts.g_04:
					
					if (isHitThisFrame_04 == false)
					{
						isHitThisFrame_04 = true;
						
						g_04_health -= damage;
						if (g_04_health <= 0)
						{
							g_04_health = 0;
						}
					}
					
				break;
			}
			
			
			
					
			health = g_00_health + g_01_health + g_02_health + g_03_health + g_04_health;
		}
		
        // Runs even when a hit was dropped by the per-frame flags.
        Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }
	
	
	
	
	
	/// <summary>
	/// The counter rises 4 per second, so the flash alpha fades from 1 to 0 and the boss is removed
	/// after a quarter second; meanwhile it sinks 4 units and turns 5 degrees per second.
	/// </summary>
	public override void UpdateDying()
    {
        dyingCounter += Time.deltaTime * 4;
        float a = 1 - dyingCounter;
        if (a <= 0)
        {
            a = 0;
        }

		if (orangeFlash != null)
        {	
			foreach (Image_FlashEffect f in orangeFlash)
			{
	            if (f)
	            {
	                f.SetAlpha(a);
	            }
			}
        }
		
        transform.localPosition += new Vector3(0, -Time.deltaTime * 4, 0);
		transform.localEulerAngles += new Vector3(0, 0, Time.deltaTime * 5);
        if (dyingCounter >= 1)
        {
            ActorManager.Instance.DestroyEnemySpecial(this);
        }
    }
	
	
	
	

    public override void Update()
    {
        if (isAwake == false)
        {
            return;
        }

        if (EventManager.IsEventPause)
        {
            return;
        }

        
		// Fires on the first frame all four limb pools are zero; isFinalPart stops it from
		// repeating. It switches every child box collider back on and spawns the two chest guns.
		if (g_01_health + g_02_health + g_03_health + g_04_health <= 0 && isFinalPart == false)
		{
			BoxCollider[] col = GetComponentsInChildren<BoxCollider>();
			foreach (BoxCollider c in col)
			{
				c.enabled = true;
			}
			
			// Add Chest Guns
			SpawnBossGun(boss_g_gun_hand.LEFT_CHEST);
			SpawnBossGun(boss_g_gun_hand.RIGHT_CHEST);
			
			g_04_health = g_03_health = g_02_health = g_01_health
			= 0;
			
			isFinalPart = true;
		}
		
		
		
        // Once health is zero, the dying animation replaces movement every frame; before that,
        // UpdateBossEscape can skip movement for the frame.
        if (health <= 0)
        {
            // Dying
            UpdateDying();
        }
        else
        {
			if (UpdateBossEscape())
            {
                return;
            }
		
            UpdateMovement();
        }

    
    }



    /// <summary>
    /// Disabling the colliders and clearing enemy bullets ends combat before coins worth the enemy
    /// score, the Boss_Death event, the effects and the sound are issued.
    /// </summary>
    public override void Die()
    {
		// Make Collider Inactive (No Hits)
		BoxCollider[] col = GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider c in col)
		{
			c.enabled = false;
		}
		BulletManager.DestroyAllEnemyBullets();
		
		
        ActorManager.Instance.SpawnCoins(MyEnemyKind, MyTransform.localPosition, defaultEnemyData.score);

        EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Boss_Death);

        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion01b, transform.localPosition, transform.localEulerAngles, string.Empty);
		EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flareCombo, transform.localPosition, transform.localEulerAngles, string.Empty);
        SoundManager.PlaySEWithSeNo(SeNo._09_EXPLOSION_M);
    }




    /// <summary>
    /// Health is the base value plus the per-level bonus times enemyLevel, split evenly: 1000 gives
    /// five pools of 200, summing back to maxHealth. Resetting pathPointer restarts the patrol at
    /// movePos[0].
    /// </summary>
    public override void Respawn()
    {
        SetParam();
		health = defaultEnemyData.health + (defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel);

            // Set new health
        g_00_health = health * 0.2f;
        g_01_health = health * 0.2f;
        g_02_health = health * 0.2f;
        g_03_health = health * 0.2f;
        g_04_health = health * 0.2f;
		
        maxHealth = health;
		
		pathPointer = 0;

        Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }


    /// <summary>
    /// Halves the damage. In the final phase it goes to AddDamage. Otherwise the full halved amount
    /// hits each living limb and leaves the core pool untouched, so a bomb of 100 removes 50 per
    /// limb and up to 200 in total. The per-frame hit flags do not apply here.
    /// </summary>
    public override void AddBossBombDamage(float damage)
    {
        if (currentPattern != boss_g_move_pattern.Movement)
        {
            return;
        }

        damage *= 0.5f;
		
		
		// ラストはダメージが全部行くように
		if (isFinalPart)
		{
			AddDamage(damage);	// 倒れたら AddDamage が Die を呼ぶ
		}
		else
		{
			float healthNeededToKill = 0;
			
	        if (g_01_health > healthNeededToKill)
	        {
	            g_01_health -= damage;
	            if (g_01_health <= healthNeededToKill)
	            {
	                g_01_health = healthNeededToKill;
	            }
	        }
        
			if (g_02_health > healthNeededToKill)
	        {
	            g_02_health -= damage;
	            if (g_02_health <= healthNeededToKill)
	            {
	                g_02_health = healthNeededToKill;
	            }
	        }
		
			if (g_03_health > healthNeededToKill)
	        {
	            g_03_health -= damage;
	            if (g_03_health <= healthNeededToKill)
	            {
	                g_03_health = healthNeededToKill;
	            }
	        }
		
			if (g_04_health > healthNeededToKill)
	        {
	            g_04_health -= damage;
	            if (g_04_health <= healthNeededToKill)
	            {
	                g_04_health = healthNeededToKill;
	            }
	        }
			
			
			health = g_00_health + g_01_health + g_02_health + g_03_health + g_04_health;
		}
		
        
        Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }
	

    public override void OnGameEvent(EventManager.GameEvent e)
    {
        switch (e)
        {
            case EventManager.GameEvent.Game_Over:
                Debug.Log(gameObject.name + " sees a Game Over");
                break;
        }
    }

	

	
	/// <summary>
	/// Picks the Easy base type for the hand, lets GetGunDifficulty adjust it, has enemy_guns
	/// create a gun under the hand's transform and stores its Muzzle_Shot in that hand's slot.
	/// </summary>
	public void SpawnBossGun(boss_g_gun_hand gunHand)
	{
		Transform t = transform.FindChild(boss_g_gun_handPath[(int)gunHand]);
		enemy_guns.enemyGun_Type gunType = enemy_guns.enemyGun_Type.Boss_G_Easy_Arm_Gun;
		
		switch (gunHand)
		{
			case boss_g_gun_hand.LEFT_CHEST:
				gunType = GetGunDifficulty(enemy_guns.enemyGun_Type.Boss_G_Easy_Left_Chest);
			break;
			
			case boss_g_gun_hand.RIGHT_CHEST:
				gunType = GetGunDifficulty(enemy_guns.enemyGun_Type.Boss_G_Easy_Right_Chest);
			break;
			
			case boss_g_gun_hand.LEFT_ARM:
			case boss_g_gun_hand.RIGHT_ARM:
				gunType = GetGunDifficulty(enemy_guns.enemyGun_Type.Boss_G_Easy_Arm_Gun);
			break;
			
			case boss_g_gun_hand.LEFT_LEG:
			case boss_g_gun_hand.RIGHT_LEG:
				gunType = GetGunDifficulty(enemy_guns.enemyGun_Type.Boss_G_Easy_Leg_Gun);
			break;
		}
		
		Gun[(int)gunHand] = enemy_guns.Instance.GetEnemyGun(t.gameObject, GetGunDifficulty(gunType)).GetComponent<Muzzle_Shot>();
	}
	
	
	/// <summary>
	/// Steps Normal variants back one enum value and Hard variants back two, then adds
	/// GetBossDifficulty. This relies on each gun's Easy, Normal and Hard entries being adjacent
	/// and in that order. An Easy input passes through unchanged before the offset.
	/// </summary>
	private enemy_guns.enemyGun_Type GetGunDifficulty(enemy_guns.enemyGun_Type currentGun)
	{
        switch (currentGun)
        {
            case enemy_guns.enemyGun_Type.Boss_G_Normal_Left_Chest:
            case enemy_guns.enemyGun_Type.Boss_G_Normal_Right_Chest:
            case enemy_guns.enemyGun_Type.Boss_G_Normal_Arm_Gun:
            case enemy_guns.enemyGun_Type.Boss_G_Normal_Leg_Gun:
                currentGun = currentGun - 1;
            break;
			
            case enemy_guns.enemyGun_Type.Boss_G_Hard_Left_Chest:
            case enemy_guns.enemyGun_Type.Boss_G_Hard_Right_Chest:
            case enemy_guns.enemyGun_Type.Boss_G_Hard_Arm_Gun:
            case enemy_guns.enemyGun_Type.Boss_G_Hard_Leg_Gun:
                currentGun = currentGun - 2;
            break;
        }
		
        return currentGun + ActorEnemySpecial.GetBossDifficulty();
	}
	
	
	
	
	/// <summary>
	/// moveWaitTime is the pause left between segments, moveLerpTime is the progress along the
	/// current segment and pathPointer is the index of the segment's start point.
	/// </summary>
	float moveWaitTime;
	float moveLerpTime;
	int pathPointer;
	/// <summary>
	/// Lerp time advances by speed / magnitude per second, so each 1.5 of lerp time takes 1.5 *
	/// magnitude / speed seconds and longer segments take proportionally longer. With the default
	/// speed of 0 the boss does not move.
	/// </summary>
	public void UpdateMovePath(float speed = 0)
	{
		if (moveWaitTime == 0)
		{
			bool isNewMove = false;
		
			moveLerpTime += Time.deltaTime * speed * (1f/magnitude);
			if (moveLerpTime > 1.5f)
			{
				// Subtracting instead of zeroing keeps the overshoot, so the next segment starts
				// slightly in; every finished segment is followed by a one-second pause.
				moveLerpTime -= 1.5f;
				pathPointer++;
				isNewMove = true;
			
				moveWaitTime = 1;
			
				if (pathPointer == movePos.Length)
				{
					pathPointer = 0;
				}
				
			}
			
			Vector3 startPos = movePos[pathPointer];
			Vector3 endPos = Vector3.zero;
			
			// The last point pairs with movePos[0], which closes the loop.
			if (pathPointer == movePos.Length - 1)
			{
				endPos = movePos[0];
			}
			else
			{
				endPos = movePos[pathPointer + 1];
			}
			
			if (isNewMove)
			{
				// Recomputed only when a segment starts, so the rate matches the new segment's
				// length.
				magnitude = (startPos - endPos).magnitude;
			}
			
			transform.localPosition = Vector3.Lerp(startPos, endPos, Mathf.Sin(moveLerpTime));
		}
		else
		{
			moveWaitTime -= Time.deltaTime;
			// Clamping to exactly zero is what lets the moveWaitTime == 0 test resume the motion.
			if (moveWaitTime <= 0)
			{
				moveWaitTime = 0;
			}
		}
	}
}
