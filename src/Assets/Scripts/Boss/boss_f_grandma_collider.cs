/*
 * Forwards player bullets and lasers that touch a boss_f_grandma to its SendDamage, and hurts a
 * touching player by the boss's collideDamage. Unlike the balloon collider, it does not check
 * whether the boss is dead; SendDamage itself ignores hits once that child's health is 0.
 */
using UnityEngine;

public class boss_f_grandma_collider : MonoBehaviour {
    private boss_f BossF;

    private boss_f_grandma Grandma;

    private BoxCollider boxCollider;

    private SphereCollider sphereCollider;

    private void Awake()
    {
        BossF = GetComponentInParent<boss_f>();
        Grandma = GetComponentInParent<boss_f_grandma>();
    }

    private void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (EventManager.IsEventPause)
        {
            return;
        }
        Bullet bul = other.GetComponent<Bullet>();
        if (bul && bul.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
        {
            Grandma.SendDamage(bul.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
            BulletManager.DestroySelf(bul);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause)
        {
            return;
        }
        Muzzle_PlayerLaser laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (laser)
        {
            // Laser damage × Time.deltaTime makes it a rate per second of overlap; a laser contact
            // returns before the player check.
            Grandma.SendDamage(laser.damage * Time.deltaTime);
            return;
        }
        ActorPlayer player = other.GetComponentInParent<ActorPlayer>();
        if (player)
        {
            player.AddDamage(BossF.defaultEnemyData.collideDamage);
        }
    }
}
