/*
 * Moves one of three child enemies of boss_f from right to left, each kind on its own path. A
 * child is reset at x = 13 with a random height when it leaves the screen or finishes falling
 * after death. Health, speeds and respawn delays come from boss_f.currentSetting, so boss_f.Awake
 * must run before this Start. Hits arrive through SendDamage from boss_f_grandma_collider and from
 * boss bombs; the colliders stay off during each respawn wait.
 */
using UnityEngine;

public class boss_f_grandma : MonoBehaviour {
    private Transform collider1Trans;

    public GrandmaType grandmaType;

    private Image_FlashEffect orangeFlash;

    [HideInInspector]
    public float collideDamage;

    private boss_f BossF;

    private BoxCollider boxCollider;

    private SphereCollider sphereCollider;

    [HideInInspector]
    public float speed;

    [HideInInspector]
    public float health;

    private float maxHealth;

    /// <summary>
    /// param has a different use in each state: fall factor while dying, speed ramp for boss_f_05,
    /// sine phase for boss_f_06, drop ramp for boss_f_07.
    /// </summary>
    private float param;

    /// <summary>
    /// Used only by boss_f_07: 0 until chosen, then 1 to move down or -1 to move up.
    /// </summary>
    private int fallDir;

    private Vector3 startScale;

    private Vector3 startPos;

    private float respawnWait;

    public enum GrandmaType
    {
        boss_f_05,
        boss_f_06,
        boss_f_07
    }

    public void SendDamage(float damage)
    {
        // Children that are already dead ignore further hits, so the kill effects run once per
        // life.
        if (health <= 0f)
        {
            return;
        }
        health -= damage;
        if (orangeFlash)
        {
            orangeFlash.StartFlash();
        }
        if (health <= 0f)
        {
            if (ActorManager.Instance.player.IsClimaxMode)
            {
                ActorManager.Instance.AddClimaxCombCnt();
            }
            EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion07, collider1Trans.position, collider1Trans.eulerAngles, string.Empty);
            // param 1 is the starting fall factor for UpdateDying.
            param = 1f;
            health = 0f;
        }
    }

    private void UpdateDying()
    {
        if (orangeFlash)
        {
            orangeFlash.StartFlash();
        }
        // param grows by 3 per second from 1 and the fall speed is 6 × param: after 1 s it falls
        // 24 units per second and spins 160 degrees per second.
        param += Time.deltaTime * 3f;
        transform.localPosition += new Vector3(0f, -Time.deltaTime * 6f * param, 0f);
        transform.localEulerAngles += new Vector3(0f, 0f, Time.deltaTime * 40f * param);
        // Below y = -7 the child is reset by Respawn; once the boss is dead, Respawn returns early
        // and the child keeps falling.
        if (transform.localPosition.y <= -7f)
        {
            Respawn();
        }
    }

    private void Respawn()
    {
        if (BossF.IsDead())
        {
            return;
        }
        if (orangeFlash)
        {
            orangeFlash.StopFlash();
            orangeFlash.SetAlpha(1f);
        }
        health = maxHealth;
        switch (grandmaType)
        {
            case GrandmaType.boss_f_05:
                transform.localPosition = new Vector3(13f, Random.Range(BossF.respawnYtop, BossF.respawnYbottom), transform.localPosition.z);
                respawnWait = BossF.currentSetting.b05_respawnWait;
                break;
            case GrandmaType.boss_f_06:
                transform.localPosition = new Vector3(13f, Random.Range(BossF.respawnYtop, BossF.respawnYbottom), transform.localPosition.z);
                respawnWait = BossF.currentSetting.b06_respawnWait;
                break;
            case GrandmaType.boss_f_07:
                transform.localPosition = new Vector3(13f, Random.Range(BossF.respawnYtop, BossF.respawnYbottom), transform.localPosition.z);
                respawnWait = BossF.currentSetting.b07_respawnWait;
                break;
        }
        startPos = transform.localPosition;
        transform.localEulerAngles = new Vector3(0f, 0f, 357f);
        // The colliders stay off until Update finishes the respawn wait, so the child cannot be
        // hit or touch the player while waiting.
        boxCollider.enabled = false;
        sphereCollider.enabled = false;
        param = 0f;
        fallDir = 0;
    }

    private void Awake()
    {
        collider1Trans = transform.FindChild("collider1");
        BossF = GetComponentInParent<boss_f>();
        if (BossF)
        {
            collideDamage = BossF.defaultEnemyData.collideDamage;
        }
        gameObject.AddComponent<Image_FlashEffect>();
        orangeFlash = GetComponent<Image_FlashEffect>();
        orangeFlash.Init(Image_FlashEffect.OrangeFlashColor, 2f);
        boxCollider = GetComponentInChildren<BoxCollider>();
        sphereCollider = GetComponentInChildren<SphereCollider>();
        startScale = transform.localScale;
        startPos = transform.localPosition;
        param = 0f;
        fallDir = 0;
        // If either collider is missing, Awake stops after logging and the colliders stay as they
        // were.
        if (!boxCollider || !sphereCollider)
        {
            Debug.LogError("GrandmaInitError");
            return;
        }
        boxCollider.enabled = false;
        sphereCollider.enabled = false;
    }

    private void Start()
    {
        // Starting health and speed come from currentSetting by kind; maxHealth keeps that health
        // for Respawn.
        switch (grandmaType)
        {
            case GrandmaType.boss_f_05:
                health = BossF.currentSetting.b05_health;
                speed = BossF.currentSetting.b05_moveSpeed;
                break;
            case GrandmaType.boss_f_06:
                health = BossF.currentSetting.b06_health;
                speed = BossF.currentSetting.b06_moveSpeed;
                break;
            case GrandmaType.boss_f_07:
                health = BossF.currentSetting.b07_health;
                speed = BossF.currentSetting.b07_moveSpeed;
                break;
        }
        maxHealth = health;
    }

    private void Update()
    {
        if (EventManager.IsEventPause)
        {
            return;
        }
        // When the boss escapes, every living child is killed and falls away through UpdateDying.
        if (BossF.IsBossEscape() && health > 0f)
        {
            health = 0f;
        }
        if (health <= 0f)
        {
            UpdateDying();
            return;
        }
        // respawnWait is 0 in the first life, so children move at once; after each Respawn they
        // hold still for the wait.
        if (respawnWait > 0f)
        {
            respawnWait -= Time.deltaTime;
            if (respawnWait <= 0f)
            {
                respawnWait = 0f;
            }
            return;
        }
        if (!boxCollider.enabled)
        {
            boxCollider.enabled = true;
        }
        if (!sphereCollider.enabled)
        {
            sphereCollider.enabled = true;
        }
        switch (grandmaType)
        {
            case GrandmaType.boss_f_05:
                {
                    // Right of x = 7, param is held at 3, so boss_f_05 enters at b05_speedUp + 3
                    // units per second (3.5 with defaults) and then speeds up by b05_moveSpeed per
                    // second. Its scale pulses by sin(param) × 1% of its starting x scale.
                    if (transform.localPosition.x > 7f)
                    {
                        param = 3f;
                    }
                    else
                    {
                        param += Time.deltaTime * speed;
                    }
                    transform.localPosition += Vector3.left * (BossF.currentSetting.b05_speedUp + param) * Time.deltaTime;
                    float size = Mathf.Sin(param) * (startScale.x * 0.01f);
                    transform.localScale = startScale + new Vector3(size, size, size);
                    break;
                }
            case GrandmaType.boss_f_06:
                {
                    // Moves left at speed while y follows startPos.y + b06_height × sin(param).
                    param += Time.deltaTime * BossF.currentSetting.b06_height_speed;
                    transform.localPosition += Vector3.left * Time.deltaTime * speed;
                    transform.localPosition = new Vector3(transform.localPosition.x, startPos.y + BossF.currentSetting.b06_height * Mathf.Sin(param), transform.localPosition.z);
                    break;
                }
            case GrandmaType.boss_f_07:
                transform.localPosition += Vector3.left * (Time.deltaTime * speed);
                // Past b07_fallPosX it picks a direction once (down if it is above the player, up
                // otherwise), then moves vertically at b07_moveSpeed × param, with param growing
                // by b07_dropSpeed per second. Example with defaults: 1 s after crossing, it moves
                // 5 units per second and is tilted 10 degrees.
                if (transform.localPosition.x < BossF.currentSetting.b07_fallPosX)
                {
                    if (fallDir == 0)
                    {
                        if (transform.localPosition.y > ActorManager.Instance.player.transform.localPosition.y)
                        {
                            fallDir = 1;
                        }
                        else
                        {
                            fallDir = -1;
                        }
                    }
                    param += Time.deltaTime * BossF.currentSetting.b07_dropSpeed;
                    transform.localPosition += Vector3.down * (Time.deltaTime * BossF.currentSetting.b07_moveSpeed) * (param * fallDir);
                }
                else
                {
                    param = 0f;
                }
                transform.localEulerAngles = new Vector3(0f, 0f, param * fallDir * 10f);
                break;
        }
        // Once 3.25 units past the left offscreen boundary, the child is reset.
        if (transform.localPosition.x < -Main.OFFSCREEN_BOUNDARY.x - 3.25f)
        {
            Respawn();
        }
    }
}
