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
        Muzzle_PlayerLaser component = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (component)
        {
            BossF.SendDamage(component.damage * Time.deltaTime, isHead, BossF.balloonBeamPushForce);
            return;
        }
        ActorPlayer component2 = other.GetComponentInParent<ActorPlayer>();
        if (component2)
        {
            component2.AddDamage(BossF.defaultEnemyData.collideDamage);
        }
    }
}
