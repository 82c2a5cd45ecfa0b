/*
 * Trigger that hands any entering player bullet to BulletManager.DestroySelf with true.
 */
using UnityEngine;

public class Muzzle_EnemyLaser_collider : MuzzleBase
{
	void OnTriggerEnter(Collider other)
	{
		Bullet bullet = other.GetComponent<Bullet>();
		if(bullet && bullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
		{
			BulletManager.DestroySelf(bullet, true);
		}
	}
}
