/*
 * Controls one employee spawned by Boss_b. It walks to the window point set by SetAimPos, then
 * jumps out with a random velocity and falls under gravity while spinning. It is destroyed once it
 * drops below the screen. At the window it turns on its collider, moves to a higher sorting order
 * and may be armed, with odds rising by difficulty. Player bullets and lasers lower its own
 * health. At zero it explodes if on screen, counts toward the climax combo and is destroyed.
 */
using UnityEngine;

public class boss_b_employee : MonoBehaviour {
	private Boss_b parentBoss;

	[SerializeField] float baseHealth = 20.0f;
	float health = 20.0f;
	[SerializeField] float health_lvUp;
	SpriteRenderer sprite;

	public static readonly Vector3 moveFromPos = new Vector3(-0.71f, -0.05f, 0.0f);

	bool isMoveToWindow = true;
	Vector3 movetoPos = Vector3.zero;
	Vector3 jumpVel = Vector3.zero;

	Image_FlashEffect orangeFlash;

	float randomSpin = 0f;

	// Use this for initialization
	void Awake () {
		gameObject.AddComponent<Image_FlashEffect> ();

		orangeFlash = gameObject.GetComponent<Image_FlashEffect> ();

		sprite = GetComponent<SpriteRenderer> ();

		// Reset uses sprite, so the renderer must be fetched first.
		Reset ();
		isMoveToWindow = true;
		// Health grows with enemy level: baseHealth 20, health_lvUp 5 and level 2 give 30.
		health = baseHealth + health_lvUp * ActorManager.Instance.enemyLevel;

	}

	public void SetAimPos(Vector3 newPos){
		movetoPos = newPos;
	}

	public void Reset(){
		isMoveToWindow = true;
		transform.localPosition = moveFromPos;
		// Lower order while walking in; it is raised to -5 when the jump starts.
		sprite.sortingOrder = -7;

		randomSpin = Random.Range (10f, 100f);
	}


	public void SendDamage(float damage){
		
	}
	// Update is called once per frame

	void Update () {

		if (EventManager.IsEventPause)
			return;

		if (isMoveToWindow) {
			transform.localPosition = Vector3.MoveTowards (transform.localPosition, movetoPos, 1f * Time.deltaTime);

			if (Main.IsNearlyVector (transform.localPosition, movetoPos, 0.01f)) {
				isMoveToWindow = false;

				// Velocity is in units per 1/100 s; the jump step multiplies by deltaTime*100.
				jumpVel = new Vector3(Random.Range(-0.075f, -0.01f), Random.Range(0.03f, 0.1f), 0);

				sprite.sortingOrder = -5;

				GetComponent<SphereCollider>().enabled = true;


				//拳銃装備確率
				float chance = Random.Range(0f, 1f);
				bool isGun = false;

				// A difficulty outside 0..2 leaves it unarmed.
				switch(ActorEnemySpecial.GetBossDifficulty()){
				case 0:
					if (Random.Range(0f, 1f) < 0.4f)
						isGun = true;
					break;
				case 1:
					if (Random.Range(0f, 1f) < 0.6f)
						isGun = true;
					break;
				case 2:
					if (Random.Range(0f, 1f) < 0.8f)
						isGun = true;
					break;
				}

				if (isGun) {
					enemy_guns.enemyGun_Type gunType = enemy_guns.enemyGun_Type.Boss_B_Hard_Shachiku_Gun1;

					if (chance < 0.5f)
						gunType = (enemy_guns.enemyGun_Type)((int)enemy_guns.enemyGun_Type.Boss_B_Normal_Shachiku_Gun1 + ActorEnemySpecial.GetBossDifficulty ());
					else	
						gunType = (enemy_guns.enemyGun_Type)((int)enemy_guns.enemyGun_Type.Boss_B_Normal_Burumu_Gun1 + ActorEnemySpecial.GetBossDifficulty ());

					enemy_guns.Instance.GetEnemyGun(gameObject, gunType);
				}
	
				collider.enabled = true;
			}
		} else {
			transform.localPosition += jumpVel * Time.deltaTime * 100;
			// Gravity lowers y velocity by 0.1 per second.
			jumpVel += new Vector3 (0, - 0.1f * Time.deltaTime, 0);

			transform.localEulerAngles += new Vector3(0, 0, randomSpin) * Time.deltaTime;
		}

		//画面外判定
		if (transform.localPosition.y < -Main.OFFSCREEN_BOUNDARY.y) 
			Destroy (gameObject);
	}

	public void AddDamage(float damage){
		health -= damage;
		orangeFlash.StartFlash ();

		// The effect is created only when the employee is inside the screen bounds on both axes.
		if (health <= 0.0f) {
			//エフェクト
			
			if (transform.position.y > -Main.OFFSCREEN_BOUNDARY.y
			    && transform.position.y < Main.OFFSCREEN_BOUNDARY.y
			    && transform.position.x > -Main.OFFSCREEN_BOUNDARY.x
			    && transform.position.x < Main.OFFSCREEN_BOUNDARY.x)
				EffectManager.Instance.Create(EFFECT_ASSET_TYPE.mediumBang, transform.position, transform.localEulerAngles, string.Empty);

			if (ActorManager.Instance.player.IsClimaxMode) {
				ActorManager.Instance.AddClimaxCombCnt ();
			}

			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other){
		Bullet b = other.GetComponent<Bullet> ();
		if (b && b.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER) {					
			AddDamage (b.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());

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
			// Per-second damage, scaled by the frame time.
			AddDamage(pL.damage * Time.deltaTime);
		}

	}
	
}
