/*
 * Forwards hits on one part of the balloon, head or body as set by isHead, to the parent boss_f:
 * bullets once on entry, lasers on each step they overlap. It also hurts a player touching that
 * part. Hits are ignored during event pauses and once the boss is dead.
 */
using UnityEngine;

public class boss_f_balloon_collider : MonoBehaviour {
    [SerializeField]
    private bool isHead;

    private boss_f BossF;

    private void Awake()
    {
        BossF = GetComponentInParent<boss_f>();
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
        if (BossF.IsDead())
        {
            return;
        }
        Bullet bul = other.GetComponent<Bullet>();
        if (bul && bul.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
        {
            BossF.SendDamage(bul.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers(), isHead, BossF.balloonBulletPushForce);
            BulletManager.DestroySelf(bul);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause)
        {
            return;
        }
        if (BossF.IsDead())
        {
            return;
        }
        Muzzle_PlayerLaser laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (laser)
        {
            // Laser damage is scaled by Time.deltaTime, so it is a rate per second; a laser
            // contact returns before the player check.
            BossF.SendDamage(laser.damage * Time.deltaTime, isHead, BossF.balloonBeamPushForce);
            return;
        }
        ActorPlayer player = other.GetComponentInParent<ActorPlayer>();
        if (player)
        {
            player.AddDamage(BossF.defaultEnemyData.collideDamage);
        }
    }
}
