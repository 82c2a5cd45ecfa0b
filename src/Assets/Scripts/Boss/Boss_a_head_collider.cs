/*
 * Passes hits on this trigger to the Boss_a on its parent object. A player bullet deals its
 * damage, scaled by the attack multiplier, once on entry and is then removed. A player laser deals
 * damage per second while it overlaps. The player ship takes the boss's collide damage on every
 * step it touches. All hits are ignored once the boss is dead.
 */
using UnityEngine;

public class Boss_a_head_collider : MonoBehaviour {

	Boss_a parentBoss;

	// Use this for initialization
	void Awake () {
		parentBoss = transform.parent.GetComponent<Boss_a> ();

		if (!parentBoss)
			Debug.LogError (gameObject.name + " parentBossAいなかった！");
	}

	void OnTriggerEnter(Collider other){
		if (parentBoss.IsDead ())
			return;

		Bullet b = other.GetComponent<Bullet> ();
		if (b && b.currentBulletData != null) {
			//プレイヤーの弾
			if (b.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER) {
				parentBoss.SendDamage (b.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers ());
				BulletManager.DestroySelf (b, true);
			}
		}
	}


    void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause)
            return;

        if (parentBoss.IsDead())
            return;

        Muzzle_PlayerLaser pL = other.GetComponentInParent<Muzzle_PlayerLaser>();

        //Playerのレーザー
        if (pL)
        {
            // Scaling by deltaTime makes laser damage a per-second rate: damage 10 held for 0.5 s
            // deals about 5.
            parentBoss.SendDamage(pL.damage * Time.deltaTime);
            return;
        }

        ActorPlayer p = other.GetComponentInParent<ActorPlayer>();

        //自機
        if (p)
        {
            p.AddDamage(parentBoss.defaultEnemyData.collideDamage);
            return;
        }

    }
}
