/*
 * Drives a regular enemy from its first update until it is removed. The first update runs Init
 * (when isAwake is false), which picks the gun and path and places the enemy at the path's start.
 * After that, each frame walks the path through UpdateMovePath, using the shared pathPointer,
 * nextPos, reachedPoint and pathTimer. Player bullets (trigger enter) and lasers (trigger stay) go
 * through AddDamage, which calls Die for rewards and effects. While health is at or below zero,
 * Update only runs the dying animation until ActorManager destroys the enemy.
 */
using UnityEngine;
using System;

public class ActorEnemy : ActorBase {
    [Serializable]
    public class EnemyData
    {
        public bool isDropItem = false;
        public float speed = 1f;
        public float health = 10f;
        public int score = 100;
        public float collideDamage = 5;
        public float health_lvUp = 5;
        public float progress_point = 2.0f;
    };

	/// <summary>
	/// speed is copied from defaultEnemyData in Respawn and is what Update passes to UpdateMovePath
	/// each frame.
	/// </summary>
	private float speed = 0, rotate = 0;
	[HideInInspector]
	public bool isReverseMoveEffect;
    [HideInInspector]
    public bool isBoss;

    /// <summary>
    /// Respawn overwrites these values from IngameParamManager when a parameter exists for
    /// MyEnemyKind; otherwise the inspector values are used.
    /// </summary>
    public ActorEnemy.EnemyData defaultEnemyData;
    [HideInInspector]
	public bool isMovePathPause;

	[HideInInspector]
	protected Vector3 startPos,  nextPos;

	public ActorPath movePath;			//THIS IS WITH RESPECT TO START POSITION NOT WRT ITS PARENTS!!!
	[HideInInspector]
	protected int pathPointer;
	[HideInInspector]
	protected float pathTimer;
    [HideInInspector]
    protected bool isPathShoot;
    /// <summary>
    /// Set once the current path target has been reached; while true, UpdateMovePath stops moving
    /// and counts pathTimer down instead.
    /// </summary>
    private bool reachedPoint;

	[HideInInspector]
	public enemy_guns.enemyGun_Type equippedEnemyGun = enemy_guns.enemyGun_Type.Fwd_1Way;
	[HideInInspector]
	public enemy_paths.enemyPath_Type selectedPath = enemy_paths.enemyPath_Type.path_enemy_02_straight_High;
	public bool isSmallEnemy = true;

    /// <summary>
    /// Start sets this to true; Die only spawns coins, progress points and pickups while it is
    /// true.
    /// </summary>
    public bool IsSpawnItem
    {
        get;
        set;
    }

    public ActorManager.enemyAsset MyEnemyKind
    {
        get;
        set;
    }


	/// <summary>
	/// Requires the chosen path to have at least one pathData entry, because entry 0 is read for
	/// the shooting flag and the first move event.
	/// </summary>
	public void Init(enemy_paths.enemyPath_Type _selectedPath, enemy_guns.enemyGun_Type _equippedEnemyGun)
	{
        #region Collider related
        // Only logs errors: the enemy needs a collider on itself or on a child, and every collider
        // must be a trigger so the OnTrigger callbacks fire.
        if (GetComponent<Collider>() == null)
        {
            if (GetComponentInChildren<Collider>() == null)
            {
                Debug.LogError("'" + gameObject.name + "'というUnityの敵ObjectはColliderはないので、Component/PhysicsでColliderを追加してください！");
            }
            else
            {
                foreach (Collider cs in GetComponentsInChildren<Collider>())
                {
                    if (!cs.isTrigger)
                    {
                        Debug.LogError("'" + gameObject.name + "'というUnityの敵Objectの  '" + cs.gameObject.name + "'  ColliderのIsTriggerはOffなので、Onしてください！");
                    }
                }
            }
        }else if(GetComponent<Collider>().isTrigger == false)
        {
            Debug.LogError("'" + gameObject.name + "'というUnityの敵ObjectはColliderのIsTriggerはOffなので、Onしてください！");
        }
        #endregion

        selectedPath = _selectedPath;
		equippedEnemyGun = _equippedEnemyGun;
        // With NONE no gun is created, so mainGun stays unset and TriggerWeapons does nothing.
        if (equippedEnemyGun != enemy_guns.enemyGun_Type.NONE)
        {
            mainGun = enemy_guns.Instance.GetEnemyGun(hand.gameObject, equippedEnemyGun).GetComponent<Muzzle_Shot>();
        }
        // The path object is requested at NORMAL level, and its ActorPath holds the offsets and
        // events walked by UpdateMovePath.
        movePath = enemy_paths.Instance.GetEnemyPath(gameObject, selectedPath, enemy_paths.path_level.NORMAL).GetComponent<ActorPath>();
        // Entry 0 decides whether the enemy fires while travelling its first segment.
        isPathShoot = movePath.pathData[0].isShoot;
        TriggerWeapons(isPathShoot);

        if (movePath.isReverseMoveEffect)
        {
            enemy_move_effect effect = GetComponent<enemy_move_effect>();
            if (effect)
            {
                effect.isReverseMoveEffect = true;
            }
        }
        
        // The start position comes from the path asset, so the path offsets are measured from here
        // rather than from the parent.
        transform.localPosition = movePath.startPos;
        // Applies entry 0's move event (for example, enabling the curve effect) before the first
        // movement frame.
        ExecuteMoveEvent();
	}

    public override void Start()
    {
        base.Start();
        // Records the current position as both the loop origin and the base for the first segment;
        // Respawn then moves the enemy back onto nextPos.
        startPos = nextPos = MyTransform.localPosition;
        Respawn();
        IsSpawnItem = true;
        if (isBoss)
        {
            Ingame_BossUI.UpdateBossHealth(health, maxHealth);
        }
    }
    public void SetBossFlag(bool isActive)
    {
        isBoss = isActive;
    }
    public override void UpdateDying()
    {
        base.UpdateDying();

        // dyingCounter grows by 4 per second in the base class, so the enemy is handed to
        // ActorManager about 0.25 s after death.
        if (dyingCounter >= 1)
        {
            ActorManager.Instance.DestroyEnemy(this);
        }
    }

    public override void Update()
    {
        // The first frame only initialises; movement starts on the next frame.
        if (!isAwake)
        {
            Init(selectedPath, equippedEnemyGun);
            isAwake = true;
            return;
        }
        if (EventManager.IsEventPause)
        {
            return;
        }
        base.Update();
        // Health can reach zero from damage or from the path's DIE final event; either way, the
        // enemy stops moving and plays the dying animation.
        if (health <= 0)
        {
            UpdateDying();
            return;
        }

        UpdateMovePath(speed);
    }

    /// <summary>
    /// Called from AddDamage when the enemy dies; the DIE path event only zeroes health, so that
    /// route skips coins and effects.
    /// </summary>
    protected virtual void Die()
    {
        if (IsSpawnItem)
        {
            ActorManager.Instance.SpawnCoins(MyEnemyKind, MyTransform.localPosition, defaultEnemyData.score);
            StageManager.Instance.AddStageProgressPoint(defaultEnemyData.progress_point);

            if (defaultEnemyData.isDropItem)
            {
                PickupManager.Instance.CreatePickUp(MyTransform.localPosition);
            }
        }

        // Stops the main gun so a dead enemy does not keep firing during the dying animation.
        TriggerWeapons(false);

        if (isSmallEnemy)
        {
            // Small enemies pick one of two effects at about even odds; larger ones always use the
            // flame ring.
            if (UnityEngine.Random.Range(0, 1.0f) < 0.5f)
            {
                EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion07, MyTransform.localPosition, MyTransform.localEulerAngles);
            }
            else
            {
                EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flash02, MyTransform.localPosition, MyTransform.localEulerAngles);
            }
        }
        else {
            EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flashRingFlame01, MyTransform.localPosition, MyTransform.localEulerAngles);
        }
    }

    /// <summary>
    /// Refreshes stats from the parameter table, recomputes health for the current enemy level and
    /// puts the enemy back at the start of its path.
    /// </summary>
    public override void Respawn()
    {
        // Check if this enemy has a parameter.
        IngameParameter.NormalEnemyParam normalEnemyParam = IngameParamManager.GetNormalEnemyParam(MyEnemyKind);
        if ( normalEnemyParam != null)
        {
            defaultEnemyData.speed = normalEnemyParam.Speed;
            defaultEnemyData.health = normalEnemyParam.Health;
            defaultEnemyData.score = normalEnemyParam.Score;
            defaultEnemyData.collideDamage = normalEnemyParam.CollideDamage;
            defaultEnemyData.health_lvUp = normalEnemyParam.HealthLvUp;
        }
        speed = defaultEnemyData.speed;

        // Health scales linearly with level: with health 10, health_lvUp 5 and enemyLevel 3, the
        // result is 10 + 5 × 3 = 25, which also becomes maxHealth.
        health = defaultEnemyData.health + (defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel);
        maxHealth = health;

        // Both the position and the loop origin are reset to nextPos, and pointer 0 restarts the
        // path.
        MyTransform.localPosition = startPos = nextPos;
        pathPointer = 0;
    }

    public override void AddDamage(float damage)
    {
        // Damage is ignored once the player is dead.
        if (ActorManager.Instance.player.IsDead())
        {
            return;
        }
        health -= damage;
        // Only an enemy flagged as boss drives the boss health bar.
        if (isBoss)
        {
            Ingame_BossUI.UpdateBossHealth(health, maxHealth);
        }
        if (IsDead())
        {            
            Die();
        }
        // Each hit, lethal or not, starts the orange flash on every collider object.
        foreach (Image_FlashEffect flash in orangeFlash)
        {
            flash.StartFlash();
        }
        
    }

    public override void OnTriggerEnter(Collider other)
    {
        // Hits after death are ignored, so a dead enemy cannot take damage or trigger Die again
        // this way.
        if(health <=0)
        {
            return;
        }
        Bullet b = other.GetComponent<Bullet>();
        if (b)
        {
            if (b.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                // Bullet damage is scaled by the player's attack-up multiplier, and the bullet is
                // removed after a hit.
                AddDamage(b.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                BulletManager.DestroySelf(b, true);
            }
        }
    }

    public override void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause)
        {
            return;
        }

        if (health <= 0)
        {
            return;
        }
        Muzzle_PlayerLaser player_laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (player_laser)
        {
            // Laser damage is a rate per second: with damage 30 at 60 fps, each frame removes 0.5
            // health.
            AddDamage(player_laser.damage * Time.deltaTime);
        }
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
	/// Resets the path state from entry 0. With no path data, the timer is 0 and shooting is
	/// switched on.
	/// </summary>
	private void SetDefaultPathValues(){
        startPos = transform.localPosition;
		pathPointer = 0;
		maxHealth = health;
        if (movePath != null && movePath.pathData != null && movePath.pathData.Length > 0) {
            pathTimer = movePath.pathData [0].eventTime;
            isPathShoot = movePath.pathData[0].isShoot;
        } else {
            pathTimer = 0;
            isPathShoot = true;
        }
		TriggerWeapons(isPathShoot);
	}

	/// <summary>
	/// In the editor, draws the path as it will be walked: each point is the running sum of offsets
	/// from startPos. Yellow spheres mark plain points, cyan cubes mark WAIT, magenta cubes mark
	/// effect toggles, white lines join the points, and a green line closes a REPEAT loop.
	/// </summary>
	void OnDrawGizmos () {

        if(movePath == null || movePath.pathData.Length == 0)
        { return; }
        // Before initialisation, the current transform stands in as the start so the preview
        // follows the object while it is being placed.
        if (!isAwake)
        {
            startPos = transform.localPosition;
        }
        ActorPath.PathData[] paths = movePath.pathData;

		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(startPos, 0.1f);
		if(paths.Length > 1)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawLine(startPos, startPos + paths[0].path);
		}
		Vector3 pos = startPos;
		for (int i = 0; i < paths.Length; i++)
		{
			switch(paths[i].moveEvent)
			{
                case ActorPath.MoveEvent.WAIT:
                    Gizmos.color = Color.cyan;
                    Gizmos.DrawCube(pos + paths[i].path, new Vector3(0.1f, 0.1f, 0.1f));
                    break;
                case ActorPath.MoveEvent.MOVE_EFFECT_ON:
                case ActorPath.MoveEvent.MOVE_EFFECT_OFF:
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawCube(pos + paths[i].path, new Vector3(0.1f, 0.1f, 0.1f));
                    break;
                case ActorPath.MoveEvent.NONE:
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(pos + paths[i].path, 0.1f);
                    break;
            }
			pos += paths[i].path;
			if(i < paths.Length -1)
			{
				Gizmos.color = Color.white;
				Gizmos.DrawLine(pos, pos + paths[i+1].path);
			}

			if(i == paths.Length -1 && movePath.finalEvent ==  ActorPath.MoveFinalEvent.REPEAT)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawLine(pos, startPos + paths[0].path);
			}
		}

	}

	/// <summary>
	/// Applies the side effect of the current entry's move event. AIM_PLAYER_X and AIM_PLAYER_Y are
	/// not handled here but in UpdateMovePath.
	/// </summary>
	private void ExecuteMoveEvent(){
        switch(movePath.pathData[pathPointer].moveEvent)
		{
            case ActorPath.MoveEvent.NONE:
                // After Init this sets the wait to 0, but during path advancement pathTimer is
                // overwritten with the entry's eventTime right after this call.
                pathTimer = 0f;
                break;
            case ActorPath.MoveEvent.MOVE_EFFECT_ON:
            case ActorPath.MoveEvent.MOVE_EFFECT_OFF:
			{
                // The curve effect is optional; without an enemy_move_curve component, the toggle
                // events do nothing.
                enemy_move_curve effect = GetComponent<enemy_move_curve>();
                if (effect)
                {
                    if (movePath.pathData[pathPointer].moveEvent == ActorPath.MoveEvent.MOVE_EFFECT_ON)
                        effect.enabled = true;
                    else
                        effect.enabled = false;
                }
                break;
            }
            case ActorPath.MoveEvent.LAND_EFFECT_ON:
			{
                enemy_move_land_wobble land_effect = GetComponent<enemy_move_land_wobble>();
                if(land_effect)
                {
                    land_effect.enabled = true;
                }
				break;
			}
            case ActorPath.MoveEvent.WAIT:
			{
				break;
			}
		
		}
	}

	/// <summary>
	/// Moves toward the current target, which is the entry's offset added to nextPos (where the
	/// previous segment ended). Once there, it waits eventTime seconds and then advances. For
	/// example, with nextPos (1,0,0), offset (2,0,0) and speed 2, the target is (3,0,0) and is
	/// reached after about 1 s.
	/// </summary>
	public void UpdateMovePath(float speed = 0)
	{
		// Pausing freezes both the movement and the wait timer.
		if(isMovePathPause)
		{
			return;
		}
        if (movePath)
        {
            if (!reachedPoint)
            {
                MyTransform.localPosition = Vector3.MoveTowards(MyTransform.localPosition, movePath.pathData[pathPointer].path + nextPos, speed * Time.deltaTime);
                if (Main.IsNearlyVector(MyTransform.localPosition, movePath.pathData[pathPointer].path + nextPos))
                {
                    reachedPoint = true;
                }
                // Aim events end the segment early once the enemy lines up with the player on that
                // axis, even if the offset's end is still ahead.
                switch (movePath.pathData[pathPointer].moveEvent)
                {
                    case ActorPath.MoveEvent.AIM_PLAYER_X:
                        if (Main.IsNearlyAxis(MyTransform.localPosition.x, ActorManager.Instance.player.transform.localPosition.x))
                        {
                            reachedPoint = true;
                        }
                        break;
                    case ActorPath.MoveEvent.AIM_PLAYER_Y:
                        if (Main.IsNearlyAxis(MyTransform.localPosition.y, ActorManager.Instance.player.transform.localPosition.y))
                        {
                            reachedPoint = true;
                        }
                        break;
                }
                
            }
            else
            {

                pathTimer -= Time.deltaTime;
                if (pathTimer <= 0)
                {
                    pathTimer = 0;
                    if (pathPointer < movePath.pathData.Length - 1)
                    {

                        // The next offset is taken from where the enemy actually stopped, which
                        // matters when an aim event cut the previous segment short.
                        nextPos = MyTransform.localPosition;
                        pathPointer++;
                        ExecuteMoveEvent();
                        reachedPoint = false;

                        // Set after ExecuteMoveEvent so that the entry's own wait time wins over
                        // the timer that event may have set.
                        pathTimer = movePath.pathData[pathPointer].eventTime;

                        isPathShoot = movePath.pathData[pathPointer].isShoot;
                        if (movePath.pathData[pathPointer].enemyGun != enemy_guns.enemyGun_Type.NONE)
                        {
                            int rounds = movePath.pathData[pathPointer].noOfRounds;
                            // A round count of 0 in the path data is passed to the gun as -1.
                            if (rounds == 0)
                            {
                                rounds = -1;
                            }
                            // A per-entry gun is created on the enemy itself (not on hand) and
                            // started with the entry's shoot delay; mainGun stays as it was.
                            Muzzle_Shot gun = enemy_guns.Instance.GetEnemyGun(gameObject, movePath.pathData[pathPointer].enemyGun).GetComponent<Muzzle_Shot>();
                            if (gun)
                            {
                                gun.TriggerWeapon(true, movePath.pathData[pathPointer].shootDelay);
                                gun.noOfRounds = rounds;
                            }
                        }

                        TriggerWeapons(isPathShoot);
                    }
                    else
                    {
                        switch (movePath.finalEvent)
                        {
                            // WAIT leaves reachedPoint set, so the enemy stays put and this branch
                            // runs again every frame.
                            case ActorPath.MoveFinalEvent.WAIT:
                                break;
                            case ActorPath.MoveFinalEvent.REPEAT:
                                // REPEAT goes back to the recorded origin and replays every entry
                                // from 0.
                                nextPos = startPos;
                                pathPointer = 0;
                                reachedPoint = false;
                                pathTimer = movePath.pathData[pathPointer].eventTime;
                                isPathShoot = movePath.pathData[pathPointer].isShoot;
                                TriggerWeapons(isPathShoot);
                                break;
                            case ActorPath.MoveFinalEvent.DIE:
                                // Zeroing health makes the next Update run the dying animation
                                // without calling Die, so no coins or effects come from this exit.
                                health = 0;
                                break;
                        }

                    }
                }
            }
        }
	}
}
