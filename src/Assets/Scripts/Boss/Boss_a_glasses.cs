/*
 * Handles one glasses piece of Boss_a. Player bullets and lasers damage it, and when its health
 * reaches zero it flashes and starts the parent's ActivateNextGlasses coroutine, at most once.
 * Damage is ignored during the parent's glasses break wait, and each damage call refreshes the
 * parent's health gauge.
 */
using UnityEngine;

public class Boss_a_glasses : MonoBehaviour
{
	public float health = 200;
	
	
	Boss_a parentBoss;
	private Image_FlashEffect orangeFlash;
	
	
	
	bool isDead = false;
	bool isExploded = false;
	
	void Awake()
	{
		gameObject.AddComponent<Image_FlashEffect>();
		orangeFlash = gameObject.GetComponent<Image_FlashEffect>();
		// The piece must be a direct child of a Boss_a, or an error is logged.
		parentBoss = transform.parent.GetComponent<Boss_a>();
		if (!parentBoss) {
			Debug.LogError(gameObject.name + " parentBossAいなかった！");
		}
	}
	
	void StartDead()
	{
		if (isDead)
		{
			return;
		}
		
		if (health == 0)
		{
			//フラッシュしてたら停止
			if (orangeFlash) {
				orangeFlash.StopFlash();
				GetComponent<Image_FlashEffect>().enabled = false;
			}
			isDead = true;
		}
	}
	
	void ExplodeGlasses()
	{
		if (isExploded)
		{
			return;
		}
		// The one-second argument is the parent's wobble duration, and isExploded keeps this from
		// starting twice.
		StartCoroutine(parentBoss.ActivateNextGlasses(1));
		isExploded = true;
	}
	
	public void AddDamage(float damage)
	{
		if (parentBoss.isGlassesBreakWait) {
			Debug.Log("==OSR AddDamage() Now GlassesBreakWait !! Damage Skip");
			return;
		}
		
		health -= damage;
		// Health is clamped to 0, so a broken piece adds nothing to the parent's gauge total.
		if (health <= 0)
		{
			health = 0;
			isDead = true;
			if (orangeFlash) {
				orangeFlash.StartFlash();
			}
			ExplodeGlasses();
		}
		else
		{
			if (orangeFlash) {
				orangeFlash.StartFlash();
			}
			
			parentBoss.SendGlassesDamage();
		}
		
		// SendMessage is used because UpdateHealthGauge is protected on the boss.
		parentBoss.SendMessage("UpdateHealthGauge");
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (parentBoss.IsDead())
		{
			return;
		}
		
		if (isExploded)
		{
			return;
		}
		
		Bullet bullet = other.GetComponent<Bullet>();
		if (bullet && bullet.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER) 
		{
			// Only player bullets count, scaled by the player's attack multiplier, and the bullet
			// is removed on hit.
			AddDamage(bullet.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
			BulletManager.DestroySelf(bullet, true);
		}
	}
	
	void OnTriggerStay( Collider other)
	{
		if (EventManager.IsEventPause)
		{
			return;
		}
		
		if (parentBoss.IsDead())
		{
			return;
		}

		if (isExploded) {
			return;
		}

		Muzzle_PlayerLaser laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
		if (laser) {
            
			// A piece that is dead but not yet exploded explodes on laser contact instead of
			// taking more damage.
			if (isDead)
			{
				ExplodeGlasses();
			}
			else
			{
				// Laser damage is per second, so it is scaled by the frame time.
				AddDamage(laser.damage * Time.deltaTime);
			}
		}
	}
}
