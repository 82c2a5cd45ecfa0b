/*
 * Acts as the laser's hit area: any enemy bullet entering its trigger is destroyed through
 * BulletManager with score awarded.
 */
using UnityEngine;

public class Muzzle_PlayerLaser_collider : MuzzleBase {

	void OnTriggerEnter( Collider other ){
		
		var targetBullet = other.GetComponent<Bullet>();

		// Bullet の当たり判定をキャンセルする

		if( targetBullet && targetBullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.ENEMY ){
			bool isGetScore = true;
			BulletManager.DestroySelf( targetBullet, isGetScore );
		}
	}
}
