/*
 * Runs a boss whose health is the sum of its heads. Damage is split equally between them, and the
 * boss dies when every head has reported through SendHeadExplode. The body spins all the time.
 * Each head lost before the last throws it into a fast reverse spin that eases back. Update idles
 * while the foreground instance exists or a boss pause is active. Otherwise it rotates, handles
 * death when off screen or out of health, then moves toward centerPoint.
 */
using UnityEngine;

public class Boss_c : ActorEnemySpecial {
	Boss_c_head[] heads;

	boss_c_hover hover;

	int headExploded = 0;

	int noOfHeads;

	float turn = 0;
	float turnSpeed = 50f;

	Vector3 centerPoint = new Vector3 (1.5f, 0, 0);
	GameObject bossCForeground;

	Transform bodyObj;

	public void SendHeadExplode(){
		headExploded++;

		// Compared with the count taken in Start. When the last head goes, every head's guns are
		// removed before Die.
		if (headExploded == noOfHeads) {
			foreach(Boss_c_head head in heads)
				head.DestroyGuns();

			Die ();

		}else{
			if (!hover) {
				hover = GetComponentInChildren<boss_c_hover> ();
			}
			
			if (hover) {
				hover.animSpeed = 10f;
			}
			
			// A negative speed reverses the spin. UpdateRotate adds 1000 per second, so recovery
			// from -2000 to 50 takes 2.05 s.
			turnSpeed = -2000f;
		}
	}

    public override void Awake() {
        base.Awake();

		MyEnemyKind = ActorManager.enemyAsset.boss_C;

		bossCForeground = Instantiate(boss_c_sprites.Instance.foreGroundBossC) as GameObject;

		isInvincible = false;

		bodyObj = transform.FindChild ("body").transform;

        isAwake = true;
    }

	// Use this for initialization
	public override void Start () {
		MyTransform = gameObject.transform;

		Respawn ();

		//再生成
		noOfHeads = GetComponentsInChildren<Boss_c_head> ().Length;
		heads = new Boss_c_head[noOfHeads];

		for (int i = 0; i < noOfHeads; i++) {
			// Heads are found by the names head_01, head_02 and so on, so the names must match the
			// number of Boss_c_head children.
			heads[i] = bodyObj.FindChild("head_0" + (i + 1)).GetComponent<Boss_c_head>();

			// Each head gets a quarter of maxHealth, matching the quarter split in AddDamage. The
			// gauge total equals maxHealth only with four heads.
			heads[i].SetHealth(maxHealth / 4f);
		}
		
		UpdateHealthGauge ();
	}	

	public void SendDamage(){
		UpdateHealthGauge ();
	}

	protected override void UpdateHealthGauge(){
		float totalHealth = 0;

		for (int i = 0; i < noOfHeads; i++) 		
			totalHealth += heads[i].GetHealth();
		

		Ingame_BossUI.UpdateBossHealth (totalHealth, maxHealth);
	}

	
	public override void AddBossBombDamage(float damage){
		AddDamage (damage);
	}

	public override void AddDamage(float damage){
		if (isInvincible)
			return;

		if (ActorManager.Instance.player.IsDead())
			return;
		
		for(int i = 0; i < noOfHeads; i++){
			heads[i].SendMessage("AddDamage", damage / 4f);
		}

		SendDamage ();

		foreach (Image_FlashEffect o in orangeFlash)
			o.StartFlash ();
	}

    // Update is called once per frame
    public override void Update() {
        if (!isAwake)
            return;

		// bossCForeground is tested as a Unity object, so Update stays idle for as long as that
		// instance exists.
		if (EventManager.IsEventPause || EventManager.IsBossPartDeathWait || bossCForeground)
			return;

		UpdateRotate (); //回転


		//撃破
		if(transform.localPosition.x < -Main.OFFSCREEN_BOUNDARY.x)
			health = 0;

		if (health <= 0) {
			UpdateDying();
			return;
		}

		if (EventManager.lastEvent == EventManager.GameEvent.Boss_Part_Death) {
			return;
		}


		//逃亡
		if (UpdateBossEscape ())
			return;

		UpdateMovePath ();
	}

	void UpdateRotate(){
		if (turnSpeed < 50f)
		{
			turnSpeed += Time.deltaTime * 1000f;
			if (turnSpeed >= 50f)
			{
				isInvincible = false;
				turnSpeed = 50;
			}
		}
		
		turn -= Time.deltaTime * turnSpeed;
		// Wraps the angle back into 0..360 one step at a time, which holds while one frame's turn
		// stays under 360 degrees.
		if (turn < 0)
			turn += 360;
		
		if (turn > 360)
			turn -= 360;

		bodyObj.localEulerAngles = new Vector3 (0, 0, turn);
	}

	void UpdateMovePath(){
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, centerPoint, Time.deltaTime * defaultEnemyData.speed);
	}
}
