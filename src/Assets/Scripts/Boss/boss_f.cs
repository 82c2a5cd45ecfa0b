/*
 * Runs a balloon boss that rises from below, hovers on a sine wave, and is pushed right and tilted
 * by hits, while three boss_f_grandma children cross the screen on their own. Awake picks a
 * BossFSetting by difficulty, and it must run before the children's Start, which reads
 * currentSetting for their health and speed. Update drives UpdateBalloon every frame and
 * UpdateDying once health reaches 0. Balloon colliders report hits through SendDamage, and
 * LateUpdate clears the per-frame hit flag, so at most one SendDamage per frame deals damage.
 */
using UnityEngine;

public class boss_f : ActorEnemySpecial {
    /// <summary>
    /// Vertical range that boss_f_grandma.Respawn picks a random y from when a child is reset.
    /// </summary>
    [SerializeField]
    public float respawnYtop = 1.5f;

    [SerializeField]
    public float respawnYbottom = -1.5f;

    /// <summary>
    /// Rightward push per hit that boss_f_balloon_collider passes to SendDamage: the bullet value
    /// once per bullet, the beam value on each step a laser overlaps.
    /// </summary>
    [SerializeField]
    public float balloonBulletPushForce = 0.1f;

    [SerializeField]
    public float balloonBeamPushForce = 0.05f;

    /// <summary>
    /// x the balloon rises to and is eased back toward while hovering; balloonMaxPosX caps how far
    /// hits can push it right.
    /// </summary>
    public readonly float HoverPosX = 5f;
    private const float balloonMaxPosX = 8.5f;

    /// <summary>
    /// Found by name in Awake; bomb damage is also forwarded to all three.
    /// </summary>
    private boss_f_grandma boss_f_05;

    private boss_f_grandma boss_f_06;

    private boss_f_grandma boss_f_07;

    [HideInInspector]
    public BossFSetting currentSetting;

    /// <summary>
    /// Only the one matching GetBossDifficulty (0, 1 or 2) is copied into currentSetting; any other
    /// value leaves currentSetting as it was.
    /// </summary>
    [SerializeField]
    private BossFSetting EasySetting, NormalSetting, HardSetting;

    private boss_f_move_pattern currentPattern;

    public enum boss_f_move_pattern
    {
        FlyDown,
        Hovering,
        Dying
    }

    private Vector3 balloonStartScale;

    private Transform balloonHead;

    private Transform balloonBody;

    /// <summary>
    /// Shared by FlyDown and Hovering and reset to 0 at the switch, so the hover sine starts at y =
    /// 0, right where the rise ends.
    /// </summary>
    private float balloonTimer;

    /// <summary>
    /// Set by the first SendDamage that deals damage in a frame and cleared in LateUpdate.
    /// </summary>
    private bool isHitThisFrame;

    public override void Awake()
    {
        base.Awake();
        MyEnemyKind = ActorManager.enemyAsset.boss_F;
        // Only logs; a collider that is not a trigger is left as it is and Awake carries on.
        Collider[] gameObjectColliders = GetComponentsInChildren<Collider>();
        foreach (Collider col in gameObjectColliders)
        {
            if (!col.isTrigger)
            {
                Debug.LogError("'" + gameObject.name + "'というUnityの敵Objectの  '" + col.gameObject.name + "'  ColliderのIsTriggerはOffなので、Onしてください！");
            }
        }
        // Resets the root to its parent's origin; the balloon start position set in InitBalloon is
        // relative to this.
        transform.localPosition = Vector3.zero;
        Transform boss_f_01 = transform.FindChild("container/boss_f_01").transform;
        if (boss_f_01)
        {
            boss_f_01.gameObject.SetActive(false);
        }
        InitBalloon();
        boss_f_05 = transform.FindChild("boss_f_05").GetComponent<boss_f_grandma>();
        boss_f_06 = transform.FindChild("boss_f_06").GetComponent<boss_f_grandma>();
        boss_f_07 = transform.FindChild("boss_f_07").GetComponent<boss_f_grandma>();
        // Each child starts 0 to 5 units further right than placed, so their first passes are
        // staggered.
        boss_f_05.transform.localPosition += Vector3.right * Random.Range(0f, 5f);
        boss_f_06.transform.localPosition += Vector3.right * Random.Range(0f, 5f);
        boss_f_07.transform.localPosition += Vector3.right * Random.Range(0f, 5f);
        switch (GetBossDifficulty())
        {
            case 0:
                currentSetting = EasySetting;
                break;
            case 1:
                currentSetting = NormalSetting;
                break;
            case 2:
                currentSetting = HardSetting;
                break;
        }
        speed = defaultEnemyData.speed;
    }

    public override void Start()
    {
        MyTransform = transform;
        // Respawn sets health and maxHealth before they are given to the boss UI below.
        Respawn();
        enemy_guns.enemyGun_Type gunType = enemy_guns.enemyGun_Type.Boss_F_Easy_Balloon_Multiway;
        // Difficulty chooses which multiway gun is mounted on hand; any value other than 1 or 2
        // keeps the easy gun.
        switch (GetBossDifficulty())
        {
            case 0:
                gunType = enemy_guns.enemyGun_Type.Boss_F_Easy_Balloon_Multiway;
                break;
            case 1:
                gunType = enemy_guns.enemyGun_Type.Boss_F_Normal_Balloon_Multiway;
                break;
            case 2:
                gunType = enemy_guns.enemyGun_Type.Boss_F_Hard_Balloon_Multiway;
                break;
        }
        GameObject gunObject = enemy_guns.Instance.GetEnemyGun(hand.gameObject, gunType);
        Muzzle_Shot gun = gunObject.GetComponent<Muzzle_Shot>();
        Ingame_BossUI.UpdateBossHealth(health, maxHealth);
    }

    public override void UpdateDying()
    {
        // dyingCounter rises 4 per second, so the fade, sink and turn last 0.25 s: at 60 fps it
        // gains about 0.067 a frame and reaches 1 after 15 frames, when the boss is handed to
        // DestroyEnemySpecial.
        dyingCounter += Time.deltaTime * 4f;
        float whiteness = 1f - dyingCounter;
        if (whiteness <= 0f)
        {
            whiteness = 0f;
        }
        if (orangeFlash != null)
        {
            foreach (Image_FlashEffect flash in orangeFlash)
            {
                if (flash)
                {
                    flash.SetAlpha(whiteness);
                }
            }
        }
        transform.localPosition += new Vector3(0f, -Time.deltaTime * 4f, 0f);
        transform.localEulerAngles += new Vector3(0f, 0f, Time.deltaTime * 5f);
        if (dyingCounter >= 1f)
        {
            ActorManager.Instance.DestroyEnemySpecial(this);
        }
    }

    private void InitBalloon()
    {
        // The head's position anchors coins and explosions in Die and its scale grows in the Dying
        // pattern; the container is what hits move and tilt.
        balloonHead = transform.FindChild("container/boss_f_00").transform;
        balloonBody = transform.FindChild("container").transform;
        // Starts 8 units below the hover line and stays invincible until FlyDown finishes.
        balloonBody.localPosition = new Vector3(HoverPosX, -8f, 0f);
        balloonStartScale = balloonBody.localScale;
        balloonTimer = 0f;
        isInvincible = true;
        currentPattern = boss_f_move_pattern.FlyDown;
    }


    private void UpdateBalloon()
    {
        switch (currentPattern)
        {
            case boss_f_move_pattern.FlyDown:
                // The timer gains 1.5 per second and is clamped to exactly 1.5, so the rise takes
                // 1 s and the equality test below can fire. The Lerp weight is sin(timer), about
                // 0.997 at the end, so the balloon stops about 0.02 below y = 0.
                balloonTimer += Time.deltaTime * 1.5f;
                if (balloonTimer >= 1.5f)
                {
                    balloonTimer = 1.5f;
                }
                balloonBody.transform.localPosition = Vector3.Lerp(new Vector3(HoverPosX, -8f, 0f), new Vector3(HoverPosX, 0f, 0f), Mathf.Sin(balloonTimer));
                if (balloonTimer == 1.5f)
                {
                    balloonTimer = 0f;
                    currentPattern = boss_f_move_pattern.Hovering;
                    isInvincible = false;
                }
                break;

            case boss_f_move_pattern.Hovering:
                // y is set outright to sin(timer) × balloonHoverHeight; x is eased back toward
                // HoverPosX, undoing pushes from SendDamage, and the z tilt is eased toward 357.
                // Example with hover speed 1 and height 2: after about 1.57 s the balloon is at
                // its peak, y = 2.
                balloonTimer += Time.deltaTime * currentSetting.balloonHoverSpeed;
                balloonBody.transform.localPosition = new Vector3(balloonBody.localPosition.x, (Mathf.Sin(balloonTimer) * currentSetting.balloonHoverHeight), 0f);
                balloonBody.localPosition = Vector3.Slerp(balloonBody.localPosition, new Vector3(HoverPosX, balloonBody.localPosition.y, balloonBody.transform.localPosition.z), Time.deltaTime * currentSetting.balloonHoverSpeed);
                balloonBody.localEulerAngles = Vector3.Slerp(new Vector3(0f, 0f, balloonBody.localEulerAngles.z), new Vector3(0f, 0f, 357f), Time.deltaTime * currentSetting.balloonHoverSpeed);
                // From here only the head keeps growing in this switch; the fall and fade come
                // from UpdateDying, called from Update.
                if (health <= 0f)
                {
                    currentPattern = boss_f_move_pattern.Dying;
                }
                break;

            case boss_f_move_pattern.Dying:
                // The head scale grows 50 per second on every axis until its x reaches 10.
                if (balloonHead.localScale.x < 10f)
                {
                    balloonHead.localScale += new Vector3(Time.deltaTime * 50f, Time.deltaTime * 50f, Time.deltaTime * 50f);
                }
                break;
        }
    }

    public override void Update()
    {
        // Nothing runs until isAwake is set, and nothing moves during event pauses.
        if (!isAwake)
        {
            return;
        }
        if (EventManager.IsEventPause)
        {
            return;
        }
        UpdateBalloon();
        // The escape check only runs while alive; while UpdateBossEscape returns true, speed grows
        // by 10 per second.
        if (health <= 0f)
        {
            UpdateDying();
        }
        else if (UpdateBossEscape())
        {
            speed += Time.deltaTime * 10f;
        }
    }

    private void LateUpdate()
    {
        // Runs after the frame's Update calls, so the next frame's first balloon hit can deal
        // damage again.
        isHitThisFrame = false;
    }

    public override void Die()
    {
        ActorManager.Instance.SpawnCoins(MyEnemyKind, balloonHead.position, defaultEnemyData.score);
        EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Boss_Death);
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion01b, balloonHead.position, balloonHead.localEulerAngles, string.Empty);
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flareCombo, transform.localPosition, transform.localEulerAngles, string.Empty);
        SoundManager.PlaySEWithSeNo(SeNo._09_EXPLOSION_M);
    }

    public override void Respawn()
    {
        SetParam();
        health = defaultEnemyData.health + defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel;
        maxHealth = health;
    }

    public override void AddBossBombDamage(float damage)
    {
        // A bomb counts as a head hit with force 1, and like any SendDamage it deals damage only
        // if x stays at or below 8.25 and no hit has dealt damage yet this frame; each child takes
        // the full damage too.
        SendDamage(damage, true, 1f);
        boss_f_05.SendDamage(damage);
        boss_f_06.SendDamage(damage);
        boss_f_07.SendDamage(damage);
    }

    public void SendDamage(float damage, bool isHeadHit, float force = 0.1f)
    {
        balloonBody.localPosition += Vector3.right * force;
        if (balloonBody.localPosition.x > balloonMaxPosX)
        {
            balloonBody.localPosition = new Vector3(balloonMaxPosX, balloonBody.localPosition.y, balloonBody.localPosition.z);
        }
        // A head hit tilts 5 degrees lower only while z is above 320, so the tilt stops between
        // 315 and 320; a body hit tilts 2 degrees back up, clamped at 357. Example: from 357, two
        // head hits give 347 and a body hit then gives 349.
        if (isHeadHit)
        {
            if (balloonBody.localEulerAngles.z > 320f)
            {
                balloonBody.localEulerAngles += new Vector3(0f, 0f, -5f);
            }
        }
        else if (balloonBody.localEulerAngles.z < 357f)
        {
            balloonBody.localEulerAngles += new Vector3(0f, 0f, 2f);
            if (balloonBody.localEulerAngles.z > 357f)
            {
                balloonBody.localEulerAngles = new Vector3(0f, 0f, 357f);
            }
        }
        // Damage counts only while x is at or below 8.25; beyond that, hits still push and tilt
        // the balloon but deal nothing until hovering eases it back. Example: x 8.2 plus bullet
        // force 0.1 gives 8.3, so that bullet deals no damage.
        if (balloonBody.localPosition.x <= 8.25f)
        {
            if (!isHitThisFrame)
            {
                Debug.Log(isHeadHit + " | " + Time.timeSinceLevelLoad);
                AddDamage(damage);
                isHitThisFrame = true;
            }
        }
    }

    public override void OnTriggerEnter(Collider other)
    {
        // Hits on the root's own colliders deal damage without the push or the per-frame limit of
        // SendDamage, and are ignored once health is 0.
        if (!(health <= 0f))
        {
            Bullet bul = other.GetComponent<Bullet>();
            if (bul && bul.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                AddDamage(bul.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                BulletManager.DestroySelf(bul);
            }
        }
    }

    public override void OnGameEvent(EventManager.GameEvent e)
    {
        switch (e)
        {
            // Game over is only logged.
            case EventManager.GameEvent.Game_Over:
                Debug.Log(gameObject.name + " sees a Game Over");
                break;
        }
    }

    /// <summary>
    /// Per-difficulty tuning: the balloon fields are read in UpdateBalloon, and the b05, b06 and
    /// b07 fields by the matching boss_f_grandma for health, movement and respawn delay.
    /// </summary>
    [System.Serializable]
    public class BossFSetting
    {
        public float balloonHoverSpeed = 1f;

        public float balloonHoverHeight = 2f;

        public float b05_health = 1000f;

        public float b05_moveSpeed = 3f;

        public float b05_speedUp = 0.5f;

        public float b05_respawnWait = 3f;

        public float b06_health = 1000f;

        public float b06_moveSpeed = 5f;

        public float b06_height_speed = 2f;

        public float b06_height = 1f;

        public float b06_respawnWait = 3f;

        public float b07_health = 1000f;

        public float b07_moveSpeed = 5f;

        public float b07_fallPosX = 2.5f;

        public float b07_dropSpeed = 1f;

        public float b07_respawnWait = 3f;
    }
}
