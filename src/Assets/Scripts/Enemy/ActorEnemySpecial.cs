/*
 * Drives a special or boss enemy that has no path logic. Its health is set in Respawn from the
 * parameter table plus a per-level bonus. Damage from player bullets and lasers goes through
 * AddDamage, which updates the boss gauge and calls Die when health reaches zero. Die clears the
 * boss's guns, lasers and enemy bullets, pays coins and raises Boss_Death. Update then runs the
 * dying animation until ActorManager removes it. UpdateBossEscape is a helper for subclasses that
 * counts down a time limit and then flies the boss off screen.
 */
using UnityEngine;
using System;

public class ActorEnemySpecial : ActorBase {
    [Serializable]
    public class EnemyBossData
    {
        public float speed = 1f;
        public float health = 10f;
        public int score = 2000;
        public float health_lvUp = 5;
        public float collideDamage = 25f;
    };


    public ActorManager.enemyAsset MyEnemyKind
    {
        get;
        set;
    }
    /// <summary>
    /// Passes through the difficulty currently set in ActorManager.
    /// </summary>
    public static int GetBossDifficulty()
    {
        return ActorManager.Instance.GetDifficulty();
    }
    public float speed = 0;
	private float rotate = 0;

	public ActorEnemySpecial.EnemyBossData defaultEnemyData;

    /// <summary>
    /// Set once bossEscapeCounter reaches escapeTime; from then on, UpdateBossEscape moves the boss
    /// off screen.
    /// </summary>
    private bool isBossEscape;
    private float bossEscapeCounter = 0.0f;
    /// <summary>
    /// The escape time limit, in seconds, measured by bossEscapeCounter.
    /// </summary>
    private float escapeTime = 60f;


    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        // Sets MyTransform itself instead of calling base.Start, then fills the boss gauge from
        // the fresh health values.
        MyTransform = transform;
        Respawn();
        Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }

    public override void UpdateDying() 
    {
        base.UpdateDying();

        if (dyingCounter >= 1)
        {
            ActorManager.Instance.DestroyEnemySpecial(this);
        }
    }
    /// <summary>
    /// Unlike the regular enemy, this does no initialisation and simply waits while isAwake is
    /// false.
    /// </summary>
    public override void Update()
    {
        if (!isAwake)
        {
            return;
        }
        if (EventManager.IsEventPause)
        {
            return;
        }
        base.Update();
        // Drifting past the left off-screen boundary counts as death, which starts the dying
        // animation without calling Die.
        if ( transform.localPosition.x < -Main.OFFSCREEN_BOUNDARY.x)
        {
            health = 0;
        }
        if (health <= 0)
        {
            UpdateDying();
            return;
        }
    }
    public virtual void Die()
    {
        // Health is forced to zero so later triggers are ignored, even when Die is called
        // directly.
        health = 0;
        Muzzle_Shot[] guns = GetComponentsInChildren<Muzzle_Shot>();
        foreach (Muzzle_Shot gun in guns)
        {
            // All guns and lasers under the boss are shut down, and every enemy bullet on screen
            // is cleared.
            gun.SelfDestruct(0);
        }
        Muzzle_EnemyLaser[] lasers = GetComponentsInChildren<Muzzle_EnemyLaser>();
        foreach(Muzzle_EnemyLaser laser in lasers)
        {
            laser.aliveTime = 0;
        }
        BulletManager.DestroyAllEnemyBullets();
        // fix for the last item kill to register the coins 
        ActorManager.Instance.SpawnCoins(MyEnemyKind, MyTransform.localPosition, defaultEnemyData.score);
        // Other listeners learn of the boss's death through the game event before the explosion
        // effects and sound play.
        EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Boss_Death);
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion01b , transform.localPosition, transform.localEulerAngles);
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flareCombo, transform.localPosition, transform.localEulerAngles);
        SoundManager.PlaySEWithSeNo(SeNo._09_EXPLOSION_M);
    }

    /// <summary>
    /// Copies the stats from the parameter table for MyEnemyKind when one exists; otherwise the
    /// inspector values stay.
    /// </summary>
    protected void SetParam()
    {
        // Check if this enemy has a parameter.
        IngameParameter.SpecialEnemyParam specialEnemyParam = IngameParamManager.GetSpecialEnemyParam(MyEnemyKind);
        if (specialEnemyParam != null)
        {
            defaultEnemyData.speed = specialEnemyParam.Speed;
            defaultEnemyData.health = specialEnemyParam.Health;
            defaultEnemyData.score = specialEnemyParam.Score;
            defaultEnemyData.collideDamage = specialEnemyParam.CollideDamage;
            defaultEnemyData.health_lvUp = specialEnemyParam.HealthLvUp;
        }
    }
    public override void Respawn()
    {
        SetParam();
        speed = defaultEnemyData.speed;

        // Uses the same level scaling as the regular enemy: health + health_lvUp × enemyLevel.
        health = defaultEnemyData.health + (defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel);
        maxHealth = health;
    }

    protected virtual void UpdateHealthGauge()
    {
        Ingame_BossUI.UpdateBossHealth( health, maxHealth);
    }
    /// <summary>
    /// Has an empty body here, so bomb damage does nothing unless a subclass handles it.
    /// </summary>
    public virtual void AddBossBombDamage(float damage)
    {

    }

    public override void AddDamage(float damage)
    {
        if (ActorManager.Instance.player.IsDead())
        {
            return;
        }
        health -= damage;
        // The boss gauge is updated on every hit, before the death check.
        UpdateHealthGauge();
        if (IsDead())
        {
            Die();
        }
        foreach(Image_FlashEffect flash in orangeFlash)
        {
            // Flash entries are null-checked, since a flash component may have been removed.
            if (flash != null)
                flash.StartFlash();
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        if (health <= 0)
        {
            return;
        }
        Bullet b = other.GetComponent<Bullet>();
        if (b)
        {
            if (b.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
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
    public virtual bool IsBossEscape()
    {
        return isBossEscape;
    }

    /// <summary>
    /// Meant to be called each frame by a subclass. It adds up time until escapeTime, then moves
    /// right at speed each frame. Once the boss is more than 3 units past the right boundary, it
    /// raises Boss_Escape, clears the boss flag and destroys the object. On the stage named
    /// EventStage_12_March, it only returns the current flag.
    /// </summary>
    protected bool UpdateBossEscape()
    {
        if (StageManager.Instance.CurrentStage == Stage_Data.EventStage_12_March)
        {
            return isBossEscape;
        }
        if (isBossEscape)
        {
            Debug.Log("UpdateBossEscape() isBossEscape=" + isBossEscape);
            // move off screen
            transform.localPosition += new Vector3(speed * Time.deltaTime, 0, 0);
            if (transform.localPosition.x > (Main.OFFSCREEN_BOUNDARY.x + 3.0f))
            {
                //Destroy Boss in ActorManager
                EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Boss_Escape);
                ActorManager.Instance.SetBossFlag(false);
                Destroy(gameObject);
            }
        }
        else
        {
            bossEscapeCounter += Time.deltaTime;
            if (bossEscapeCounter >= escapeTime)
            {
                // Capping the counter keeps GetEscapeRemainingTime from going negative.
                bossEscapeCounter = escapeTime;
                isBossEscape = true;
            }
        }
        return isBossEscape;
    }

    /// <summary>
    /// With a 60 s limit and 45 s elapsed, this returns 15; it returns 0 once the boss has started
    /// escaping.
    /// </summary>
    public float GetEscapeRemainingTime(){
        return escapeTime - bossEscapeCounter;
    }
}
