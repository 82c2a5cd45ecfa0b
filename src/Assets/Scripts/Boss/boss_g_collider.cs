/*
 * Links one collider piece of a multi-part boss to the boss_g component above it. Player bullets
 * and lasers touching it are forwarded to BossG.SendDamage, tagged with partType, and touching the
 * player deals contact damage. Each frame, Update polls the matching health field on BossG. When a
 * part's health reaches zero, StartDead runs; for g_00, StartDeadFinal runs, and it also runs when
 * the whole boss is dead. Either one disables every collider under the parent and picks a launch
 * velocity and spin. Later frames move the parent along that arc under a constant downward pull,
 * hiding it below y -8 unless it is a support part or g_00.
 */
using UnityEngine;
using System;

public class boss_g_collider : MonoBehaviour
{

    [SerializeField]
    private bool supportPart = false;
    boss_g BossG;
    Transform parentObj;
    /// <summary>
    /// Must be set in the Inspector, since NONE is reported as an error in Awake; it selects which
    /// health field Update watches and which part SendDamage is told about.
    /// </summary>
    public boss_g.boss_g_parts partType;
    Image_FlashEffect orangeFlash;

    BoxCollider collider;

    bool isDead = false;
    /// <summary>
    /// Launch velocity of the parent after death; Update lowers its y by 10 per second each frame
    /// so the part arcs back down.
    /// </summary>
    Vector3 explodeDir;
    /// <summary>
    /// Euler-angle rate for the parent; Update scales it by twice the frame time, so a z of 700
    /// turns 1400 degrees per second.
    /// </summary>
    Vector3 spinDir;

    void Awake()
    {
        isDead = false;
        parentObj = transform.parent;
        if (partType == boss_g.boss_g_parts.NONE)
        {
            Debug.LogError(gameObject.name + " | boss_g_collider init error");
        }

        // Looked up in Awake so it exists before any Start runs; the other components are fetched
        // in Start.
        BossG = GetComponentInParent<boss_g>();
    }

    void Start()
    {
        orangeFlash = GetComponent<Image_FlashEffect>();
        collider = GetComponent<BoxCollider>();

        if (orangeFlash == null || collider == null || BossG == null)
        {
            Debug.LogError(gameObject.name + " | boss_g_collider init error");
        }
    }

    public void SetCollider(bool active)
    {
        // The collider is null until Start has run, so calls made earlier are ignored.
        if (collider != null)
        {
            collider.enabled = active;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Bullet bullet = other.GetComponent<Bullet>();
        if (bullet != null)
        {
            if (bullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                // Hits on an invincible boss neither flash nor deal damage, yet the bullet is
                // still consumed below.
                if(!BossG.isInvincible)
                {
                    if (orangeFlash != null)
                    {
                        orangeFlash.StartFlash();
                    }

                    // Example: a bullet damage of 4 with a multiplier of 1.5 sends 6 to this part.
                    BossG.SendDamage(partType, bullet.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                }

                BulletManager.DestroySelf(bullet);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // During event pauses, lasers and contact deal no damage.
        if (EventManager.IsEventPause)
            return;

        Muzzle_PlayerLaser playerLaser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (playerLaser != null)
        {
            // Laser damage is a per-second rate at half strength: damage 10 gives 5 per second,
            // about 0.083 per frame at 60 frames per second.
            float laserDamage = (playerLaser.damage * 0.5f);
            BossG.SendDamage(partType, laserDamage * Time.deltaTime);
        }
        else
        {
            // Contact damage is applied on every physics step while the player overlaps this part.
            ActorPlayer player = other.GetComponentInParent<ActorPlayer>();
            if (player != null)
            {
                player.AddDamage(BossG.defaultEnemyData.collideDamage);
            }
        }
    }

    void StartDeadFinal()
    {
        isDead = true;

        // The launch vector is chosen by object name; any other name leaves explodeDir and spinDir
        // as they were.
        switch (gameObject.name)
        {
            case "head":
                {
                    explodeDir = (Vector3.up) * 20;
                    spinDir = new Vector3(0, 0, 700);
                    break;
                }
            case "shoulder_l":
                {
                    explodeDir = (Vector3.up + Vector3.left) * 27.5f;
                    spinDir = new Vector3(0, 0, -700);
                    break;
                }
            case "shoulder_r":
                {
                    explodeDir = (Vector3.up + Vector3.right) * 27.5f;
                    spinDir = new Vector3(0, 0, 700);
                    break;
                }
            case "breast_l":
                {
                    explodeDir = Vector3.left * 25 + Vector3.up * 10;
                    spinDir = new Vector3(0, 0, -700);
                    break;
                }
            case "breast_r":
                {
                    explodeDir = Vector3.right * 25 + Vector3.up * 10;
                    spinDir = new Vector3(0, 0, 700);
                    break;
                }
        }

        // Every collider under the parent, this one included, is switched off so the wreck stops
        // taking hits and stops touching the player.
        Collider[] allCollider = parentObj.GetComponentsInChildren<Collider>();
        foreach (Collider c in allCollider)
            c.enabled = false;

        boss_g_bodyWobble[] wobbles = parentObj.GetComponentsInChildren<boss_g_bodyWobble>();
        foreach (boss_g_bodyWobble w in wobbles)
            w.SetEnabled(false);
    }

    void StartDead()
    {
        isDead = true;

        BossG.StartFlapping();

        // Random upward launch: x between -3 and 3, y between 1 and 5.
        explodeDir = new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(1f, 5f), 0);

        float spin = explodeDir.x;
        // A nearly vertical launch would barely spin, so the magnitude is pushed to between 1 and
        // 1.5, keeping its sign. For example, x 0.4 gives a spin of 1 to 1.5, which is 70 to 105
        // in spinDir, or 140 to 210 degrees per second.
        if (spin > -1f && spin < 1f)
        {
            if (spin < 0)
                spin = UnityEngine.Random.Range(-1f, -1.5f);
            else
                spin = UnityEngine.Random.Range(1f, 1.5f);
        }

        spinDir = new Vector3(0, 0, spin * 70);

        Collider[] allCollider = parentObj.GetComponentsInChildren<Collider>();
        foreach (Collider c in allCollider)
            c.enabled = false;

        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion07, transform.position, transform.eulerAngles);
    }

    void Update()
    {
        switch (partType)
        {
            case boss_g.boss_g_parts.g_00:
                {
                    if (!isDead)
                    {
                        // isDead is set before the call, so StartDeadFinal runs in one frame only
                        // and later frames take the falling branch.
                        if (BossG.g_00_health == 0 || BossG.IsDead())
                        {
                            isDead = true;
                        }

                        if (isDead)
                        {
                            StartDeadFinal();
                        }
                    }
                    else
                    {
                        // A constant pull of 10 per second squared; position then moves by twice
                        // the velocity per second.
                        explodeDir += Vector3.down * Time.deltaTime * 10;
                        parentObj.transform.position += explodeDir * Time.deltaTime * 2;
                        parentObj.transform.localEulerAngles += spinDir * Time.deltaTime * 2;
                    }
                    break;
                }
            default:
                {
                    if (isDead)
                    {
                        if (!supportPart)
                        {
                            explodeDir += Vector3.down * Time.deltaTime * 10;
                            parentObj.transform.position += explodeDir * Time.deltaTime * 2;
                            parentObj.transform.localEulerAngles += spinDir * Time.deltaTime * 2;

                            // Deactivating the parent below y -8 also disables this child, ending
                            // its updates.
                            if (transform.position.y < -8)
                            {
                                parentObj.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        // Each part polls its own health field only while alive, so StartDead
                        // fires on the first frame the health reads exactly zero.
                        switch (partType)
                        {
                            case boss_g.boss_g_parts.g_01:
                                {
                                    if (BossG.g_01_health == 0)
                                    {
                                        StartDead();
                                    }
                                    break;
                                }
                            case boss_g.boss_g_parts.g_02:
                                {
                                    if (BossG.g_02_health == 0)
                                    {
                                        StartDead();
                                    }
                                    break;
                                }
                            case boss_g.boss_g_parts.g_03:
                                {
                                    if (BossG.g_03_health == 0)
                                    {
                                        StartDead();
                                    }
                                    break;
                                }
                            case boss_g.boss_g_parts.g_04:
                                {
                                    if (BossG.g_04_health == 0)
                                    {
                                        StartDead();
                                    }
                                    break;
                                }
                        }
                    }
                    break;
                }
        }
    }
}
