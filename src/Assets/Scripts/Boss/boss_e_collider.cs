/*
 * Relays trigger contacts on one boss part to its parent boss_e. Awake caches the flash effect,
 * the part's own collider and the parent boss, and Start logs an error if any of them is missing.
 * While no event pause is active and the boss is hittable, player bullets flash the part, deal
 * damage scaled by the player's attack multiplier and are destroyed. Overlapping player lasers
 * deal damage over time, and an overlapping player takes the boss's contact damage.
 */
using UnityEngine;

public class boss_e_collider : MonoBehaviour
{
    private boss_e BossE;
    private Image_FlashEffect orangeFlash;
    private Collider collider;

    public boss_e.boss_e_parts partType;

    void Awake()
    {
        orangeFlash = GetComponent<Image_FlashEffect>();
        collider = GetComponent<Collider>();
        BossE = GetComponentInParent<boss_e>();
    }

    void Start()
    {
        if (!(orangeFlash && collider && BossE))
        {
            Debug.LogError(gameObject.name + " | boss_e_collider init error | " + orangeFlash + " | "  + collider +" | " + BossE);
        }
    }

    /// <summary>
    /// Does nothing when no collider was found.
    /// </summary>
    public void SetCollider(bool active)
    {
        if (collider)
        {
            collider.enabled = active;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // イベント中はコリジョン判定を無視
        if (EventManager.IsEventPause)
        {
            return;
        }

        if (!BossE.isHittable)
        {
            return;
        }

        Bullet bullet = other.GetComponent<Bullet>();

        if (bullet)
        {
            // プレイヤー弾のみ
            if (bullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                if (!BossE.isInvincible)
                {
                    if (orangeFlash)
                    {
                        orangeFlash.StartFlash();
                    }

                    BossE.AddDamage(bullet.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                }

                // 弾を消す
                BulletManager.DestroySelf(bullet, true);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        // イベント中はコリジョン判定を無視
        if (EventManager.IsEventPause)
        {
            return;
        }

        if (!BossE.isHittable)
        {
            return;
        }

        // プレイヤーレーザ弾
        Muzzle_PlayerLaser playerLaser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (playerLaser)
        {
            // Laser damage is a per-second rate, scaled by the time step for as long as the
            // overlap lasts.
            BossE.AddDamage(playerLaser.damage * Time.deltaTime);
            return;
        }
        else
        {
            ActorPlayer player = other.GetComponentInParent<ActorPlayer>();
            if (player)
            {
                // Contact damage is applied on every stay callback, and only while the boss is
                // hittable, since the checks above return first.
                player.AddDamage(BossE.defaultEnemyData.collideDamage);
            }
        }
    }

    void Update()
    {
        switch (partType)
        {
            case boss_e.boss_e_parts.HEAD:
                break;
            case boss_e.boss_e_parts.BODY:
                break;
            default:
                break;
        }
    }
}
