/*
 * A bonus variant of the regular enemy: player bullets have no effect on it, only lasers damage
 * it, and on death it drops a bonus item instead of coins and effects.
 */
using UnityEngine;

public class ActorEnemyBonus :ActorEnemy
{

    protected override void Die()
    {
        if (IsSpawnItem)
        {
            PickupManager.Instance.CreateBonusItem(MyTransform.localPosition);
        }
        TriggerWeapons(false);
    }

    public override void OnTriggerEnter(Collider other)
    {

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


}
