/*
 * Runs one attack of a window character owned by Boss_b. StartAttack picks a gun family by coin
 * flip, offsets it by difficulty and places the character at startPos. Update slides it to endPos,
 * enables its collider, reports arrival through ShachouRetreat and mounts the gun. After
 * shachou_attack_time it slides back three times faster and drops the gun. It then calls
 * ShachouFinished and deactivates itself. Hits on it damage the parent boss.
 */
using UnityEngine;

public class boss_b_shachou : MonoBehaviour {
	
	private Boss_b parentBoss;
	Image_FlashEffect orangeFlash;
	public float shachou_attack_time = 2.0f;

	public static readonly Vector3 endPos = new Vector3(0, 0, 0);
	public static readonly Vector3 startPos = new Vector3 (0.64f, -0.15f, 0f);
	
	bool isRetreat = false;
	float retreatWaitTime = 0;

	GameObject gunObject;
	enemy_guns.enemyGun_Type nextGun;

	void Awake () {
		gameObject.AddComponent<Image_FlashEffect> ();
		orangeFlash = gameObject.GetComponent<Image_FlashEffect> ();

		// The search starts at the grandparent, matching the container/window_n_pos/shachou path
		// Boss_b looks up.
		parentBoss = transform.parent.parent.GetComponentInParent<Boss_b>();

		if (!parentBoss)
			Debug.LogError (gameObject.name + " parentBossBいなかった！");

	}
	
	public void StartAttack(int id){
		isRetreat = false;		
		retreatWaitTime = shachou_attack_time;

		float chance = Random.Range (0f, 1f);

		if (chance < 0.5f)
			nextGun = (enemy_guns.enemyGun_Type)((int)enemy_guns.enemyGun_Type.Boss_B_Burumu_Gun1 + ActorEnemySpecial.GetBossDifficulty ());
		else	
			nextGun = (enemy_guns.enemyGun_Type)((int)enemy_guns.enemyGun_Type.Boss_B_Buttock_Gun1 + ActorEnemySpecial.GetBossDifficulty ());

		transform.localPosition = startPos;
	}
	
	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause)
			return;

		if (!isRetreat) {
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime);

			if (Main.IsNearlyVector(transform.localPosition, endPos, 0.01f)){
				isRetreat = true;

				// Hittable only while at the window or withdrawing, not during the approach.
				GetComponent<SphereCollider>().enabled = true;

				if (parentBoss)
					parentBoss.ShachouRetreat();

				gunObject = enemy_guns.Instance.GetEnemyGun(gameObject, nextGun);
				
			}
		} else {
			if (retreatWaitTime > 0){
				retreatWaitTime -= Time.deltaTime;

				
			}else{
				transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, Time.deltaTime * 3);

				if (Main.IsNearlyVector(transform.localPosition, startPos, 0.02f)){
					isRetreat = false;

					GetComponent<SphereCollider>().enabled = false;

					if (gunObject != null)
						Destroy(gunObject);

					if (parentBoss)
						parentBoss.ShachouFinished();

					// Update stops here until Boss_b reactivates this object for another attack.
					gameObject.SetActive(false);
				}
			}
		}
	}


	void OnTriggerEnter(Collider other){
		Bullet b = other.GetComponent<Bullet> ();
		if (b && b.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER) {			
			if (parentBoss)
				parentBoss.SendDamage (b.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());

			orangeFlash.StartFlash ();

			BulletManager.DestroySelf(b, true);
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (EventManager.IsEventPause)
			return;

		Muzzle_PlayerLaser pL = other.GetComponentInParent<Muzzle_PlayerLaser>();

		//Playerのレーザー
		if (pL)
		{
			if (parentBoss)
				parentBoss.SendDamage(pL.damage * Time.deltaTime);

			orangeFlash.StartFlash ();
		}

	}


}
