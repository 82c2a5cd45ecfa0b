/*
 * Runs a boss fight in which four glasses pieces act as a shield. Damage goes to the highest-index
 * glasses child that is still alive, and the body loses health only after every piece is broken. A
 * broken piece starts ActivateNextGlasses, which wobbles the boss, fires eye lasers chosen by
 * difficulty and shows the next piece. After the last piece breaks, rage mode lifts invincibility
 * and speeds up the guns. Each Update cycles the mouth weapons, moves the boss to BasePosition and
 * then hovers it, and sends zero health into the dying logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss_a : ActorEnemySpecial
{
	boss_a_wobble hitWobble;
	Muzzle_Shot boss_a_gun_homing;
	private Boss_a_glasses[] glassesList;
	private EnemyLowHealthFlash lowHealthFlash;
	GameObject leftEye;
	GameObject rightEye;
	/// <summary>
	/// Each difficulty has one entry per glasses break. ActivateNextGlasses indexes these arrays
	/// with 3 - glassesRemaining, so each array is read at indexes 0 to 3.
	/// </summary>
	[SerializeField] private EyeLaserSettingArray[] EasyLaserSetting;
	[SerializeField] private EyeLaserSettingArray[] NormalLaserSetting;
	[SerializeField] private EyeLaserSettingArray[] HardLaserSetting;

	[System.Serializable]
	private class EyeLaserSetting
	{
		[SerializeField]
		public float angle;
		[SerializeField]
		public float delay;
	}
	[System.Serializable]
	private class EyeLaserSettingArray
	{
		[SerializeField]
		public EyeLaserSetting[] LeftEye;
		[SerializeField]
		public EyeLaserSetting[] RightEye;
	}

	Muzzle_EnemyLaser laserAsset;


	/// <summary>
	/// Counts unbroken glasses pieces. ActivateNextGlasses shows only the piece at index
	/// glassesRemaining - 1 in glassesList.
	/// </summary>
	int glassesRemaining = 4;

	/// <summary>
	/// True while ActivateNextGlasses is wobbling the boss. During this time glasses ignore damage
	/// and hovering stops.
	/// </summary>
	public bool isGlassesBreakWait = false;

	public float wobble;
	float wobble_size = 0.05f;
	float wobble_speed = 10f;

	Vector3 startSize;

	bool rageMode = false;
	
	GameObject mouthObj;//銃を入れておくところ
	GameObject mouth;
	Image_FlashEffect mouthOrangeFlash;//口の中の赤
	bool mouthOpen = false;
	float mouthFlappingTime = 1f;
	float mouthDelay = 1f;
	float mouthOpenTime = 0.2f;
	float mouthGunType;
	float mouthGunChangeWait = 0.5f;
	float mouthGunTimer = 2f;
	Muzzle_Shot mouthGun;

	bool isReachedCenter = false;

	[SerializeField] 
	Vector3 BasePosition = new Vector3(3.5f, 0, 0);
	float hoverX = 90f;

	public override void Awake()
	{
		base.Awake();

		startSize = transform.localScale;

		isReachedCenter = false;
		hoverX = 90f;
		MyEnemyKind = ActorManager.enemyAsset.boss_Start;
		hitWobble = GetComponent<boss_a_wobble>();
		boss_a_gun_homing = transform.FindChild("boss_a_gun_homing").GetComponent<Muzzle_Shot>();
		gameObject.AddComponent<Image_FlashEffect>();
		orangeFlash = new Image_FlashEffect[1] {
			gameObject.GetComponent<Image_FlashEffect>()
		};

		mouth = transform.FindChild("boss_a_05").gameObject;//これらは変数名とオブジェクト名が一致してないので注意！
		if (mouth) {
			mouth.AddComponent<Image_FlashEffect>();
			mouthOrangeFlash = mouth.GetComponent<Image_FlashEffect>();
		}
	}
	
	public override void Start()
	{
		base.Start();
		
		// Splits the base health. With a base of 1000, each glasses piece gets 150 and the body
		// gets 400, and UpdateHealthGauge's maximum of maxHealth * 2.5 gives back 1000, covering
		// four pieces plus the body.
		float glassHealth = health * 0.15f;
		health = health * 0.4f;
		maxHealth = health;

		// The body stays invincible until StartRageMode, although AddDamage still passes damage to
		// living glasses first.
		isInvincible = true;

		glassesRemaining = 4;
		
		glassesList = GetComponentsInChildren<Boss_a_glasses>();
		for (int i = 0; i < glassesList.Length; i++) {
			glassesList[i].health = glassHealth;
			// Only the piece at index 3 (glassesRemaining - 1) starts visible, and the others stay
			// hidden until their turn.
			if (i != glassesRemaining - 1) {
				glassesList[i].gameObject.SetActive(false);
			}
		}

		leftEye = transform.FindChild ("eye_left").gameObject;
		rightEye = transform.FindChild ("eye_right").gameObject;
		mouthObj = transform.FindChild("hand").gameObject;

		laserAsset = (Resources.Load("enemyGun/enemy_gun_laser") as GameObject).GetComponent<Muzzle_EnemyLaser>();

		lowHealthFlash = GetComponent<EnemyLowHealthFlash>();
	}
	
	
	public IEnumerator ActivateNextGlasses(float waitTime)
	{
		isGlassesBreakWait = true;

		// Scale grows by between 0 and 2 * wobble_size on x and y as the sine phase advances. The
		// countdown and the phase freeze during event pauses, but the loop keeps yielding each
		// frame.
		while (waitTime >= 0) {

			if (!EventManager.IsEventPause) {
				waitTime -= Time.deltaTime;
				wobble += wobble_speed * Time.deltaTime;
			}
			transform.localScale = new Vector3(
				startSize.x + wobble_size + Mathf.Sin(wobble) * wobble_size,
				startSize.y + wobble_size + Mathf.Sin(wobble) * wobble_size,
				startSize.z
				);
			yield return null;
		}
		wobble = 0;
		transform.localScale = startSize;
		yield return new WaitForSeconds(waitTime);
		
		isGlassesBreakWait = false;

		SoundManager.PlaySEWithSeNo(SeNo._09_EXPLOSION_M);
		
		EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flashRingFlame01, transform.localPosition + new Vector3(-2.25f, 0.348f, 0), transform.localEulerAngles, string.Empty);
		
		yield return null;
		
		EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flashRingFlame01, transform.localPosition + new Vector3(-1.25f, 0.348f, 0), transform.localEulerAngles, string.Empty);
		
		// If the body died during the wait, no lasers fire and no further glasses appear.
		if (health <= 0) {
			yield break;
		}

		

		glassesRemaining--;

		EyeLaserSettingArray setting = null;
		// The first break leaves 3 remaining and picks setting 0, and the fourth break leaves 0
		// and picks setting 3.
		int index = 3 - glassesRemaining;
		if (index < 0) {
			index = 0;
		}
		// Difficulty 0, 1 and 2 pick the Easy, Normal and Hard tables.
		switch (GetBossDifficulty()) {
			case 0:
			setting = EasyLaserSetting[index];
			break;
			case 1:
			setting = NormalLaserSetting[index];
			break;
			case 2:
			setting = HardLaserSetting[index];
			break;
		}
		// Each entry starts its own coroutine, so every laser fires at its own angle after its own
		// delay.
		for (int i = 0; i < setting.LeftEye.Length; ++i) {
			StartCoroutine(Muzzle_EnemyLaser.CreateLaserGun(leftEye, laserAsset, setting.LeftEye [i].angle, setting.LeftEye [i].delay));
		}
		for (int i = 0; i < setting.RightEye.Length; ++i) {
			StartCoroutine(Muzzle_EnemyLaser.CreateLaserGun(rightEye, laserAsset, setting.RightEye [i].angle, setting.RightEye [i].delay));
		}

		if (glassesRemaining == 0) {
			StartRageMode();
		}

		// Shows the piece at the new glassesRemaining - 1 and hides the rest. After the last break
		// the index is -1, so all pieces are hidden.
		for (int i = 0; i < glassesList.Length; i++) {
			if (i == glassesRemaining - 1) {
				glassesList[i].gameObject.SetActive(true);
			} else {
				glassesList[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Reached when the last glasses piece breaks. It makes the body damageable, quarters the
	/// homing gun's reload value and sets rageMode, so mouth guns created later are quartered too.
	/// </summary>
	private void StartRageMode()
	{
		isInvincible = false;
		boss_a_gun_homing.ResetBulletCounters();
		boss_a_gun_homing.reloadSpeed *= 0.25f;
		mouthFlappingTime *= 0.25f;

		//灰色になった血を付ける
		transform.FindChild("noseBleed_l").gameObject.SetActive(true);
		transform.FindChild("noseBleed_l2").gameObject.SetActive(true);
		transform.FindChild("noseBleed_r").gameObject.SetActive(true);
		transform.FindChild("noseBleed_r2").gameObject.SetActive(true);
		rageMode = true;
		ResetMouthAnim();
	}
	
	
	protected override void UpdateHealthGauge()
	{
		// Broken glasses are clamped to 0 health, so the total is the body's health plus whatever
		// remains on unbroken pieces.
		float totalHealth = health;
		for (int i = 0; i < glassesList.Length; i++) {
			totalHealth += glassesList [i].health;
		}
		Ingame_BossUI.UpdateBossHealth(totalHealth, maxHealth * 2.5f);
	}
	
	
	/// <summary>
	/// Bomb damage follows the same glasses-first rule as ordinary hits.
	/// </summary>
	public override void AddBossBombDamage(float damage)
	{
		AddDamage(damage);
	}
	
	/// <summary>
	/// The invincibility check runs before AddDamage, so while the body is invincible these hits
	/// don't reach the glasses either. The mouth flashes only while it is visible.
	/// </summary>
	public void SendDamage(float damage)
	{
		if (isInvincible) {
			return;
		}
		AddDamage(damage);
		
		if (mouth.activeSelf) {
			mouthOrangeFlash.StartFlash();
		}
	}
	
	public void SendGlassesDamage()
	{
		hitWobble.Play();
	}
	
	public override void AddDamage(float damage)
	{
		if (ActorManager.Instance.player.IsDead()) {
			return;
		}
		//グラスにすべてダメージが行く
		//本体にダメージが行くのはグラスが全部なくなったあとだぜ！
		for (int i = glassesList.Length - 1; i >= 0; i--) {
			//生きてるグラスにダメージ入れたら終了だ
			if (glassesList [i].health > 0) {
				// Scanning from the last index matches the order in which pieces are shown, so the
				// visible piece takes the damage. Each call hits at most one piece.
				glassesList [i].AddDamage(damage);

				UpdateHealthGauge();

				return;
			}
		}
		
		// Reached only when every piece is at zero health. The body still ignores damage until
		// rage mode clears isInvincible.
		if (isInvincible) {
			return;
		}
		
		health -= damage;
		
		UpdateHealthGauge();
		
		// Die is called here, and the flash below still starts afterwards.
		if (IsDead()) {
			Die();
		}

		foreach (Image_FlashEffect image in orangeFlash) {
			image.StartFlash();
		}
	}
	
	
	/// <summary>
	/// Setting mouthDelay to zero makes an open mouth close on the next UpdateMouth.
	/// </summary>
	void ResetMouthAnim()
	{
		mouthDelay = 0;
	}

	
	void UpdateMouth()
	{
		// Each mouth gun lives for mouthGunTimer seconds (3 after the first gun) and is then
		// destroyed. After a 0.5 second gap, a gun of the other type is attached to the mouthObj
		// child.
		mouthGunTimer -= Time.deltaTime;
		if (mouthGunTimer < 0) {
			//銃がきゅうちゃくされてたら削除
			if (mouthGun) {
				Destroy(mouthGun.gameObject);
				mouthGunChangeWait = 0.5f; //銃を交換するwait
				mouthGun = null;
			}
			
			mouthGunChangeWait -= Time.deltaTime;
			if (mouthGunChangeWait < 0) {
				enemy_guns.enemyGun_Type gunType = enemy_guns.enemyGun_Type.Boss_A_Easy_Mouth_Weapon1;
				if (mouthGunType == 0) {
					// Adding the difficulty relies on the Normal and Hard weapons following the
					// Easy one in the enum. mouthGunType alternates between weapon 1 and weapon 2.
					gunType = enemy_guns.enemyGun_Type.Boss_A_Easy_Mouth_Weapon1 + ActorEnemySpecial.GetBossDifficulty(); //0Easy〜 2Hard
					mouthGunType = 1;
				} else {
					gunType = enemy_guns.enemyGun_Type.Boss_A_Easy_Mouth_Weapon2 + ActorEnemySpecial.GetBossDifficulty(); //0Easy〜 2Hard
					mouthGunType = 0;
				}
                mouthGun = enemy_guns.Instance.GetEnemyGun(mouthObj, gunType).GetComponent<Muzzle_Shot>();
                if (rageMode) {
                    mouthGun.reloadSpeed *= 0.25f;
                }
				mouthGunTimer = 3;
			}
		}
		
		
		// The mouth stays shown for mouthOpenTime after the last shooting frame and then hides.
		if (mouthOpen) {
			mouthDelay -= Time.deltaTime;
			if (mouthDelay <= 0) {
				mouth.SetActive(false);
				mouthOpen = false;
			}
		}
		
		// This runs after the close check, so a shot on this frame reopens the mouth and restarts
		// the 0.2 second delay.
		if (mouthGun != null) {
			if (mouthGun.IsShootFrame) {
				mouth.SetActive(true);
				mouthDelay = mouthOpenTime;
				mouthOpen = true;
			}
		}
	}

	public override void Update()
	{
		if (isAwake == false)
		{
			return;
		}
		if (EventManager.IsEventPause)
		{
			return;
		}

		UpdateMouth();
		
		// Leaving the screen on the left sets health to zero, which sends the boss into the dying
		// logic.
		if (transform.localPosition.x < -Main.OFFSCREEN_BOUNDARY.x)
		{
			health = 0;
		}
		
		if (health <= 0)
		{
			UpdateDying ();
			return;
		}
		
		// When UpdateBossEscape returns true, movement is skipped for this frame.
		if (UpdateBossEscape())
		{
			return;
		}
		

		UpdateMovePath();
	}
	
	void UpdateMovePath()
	{
		if (!isReachedCenter)
		{
			// Moves toward BasePosition at the enemy's speed. Only x is compared, with a 0.01
			// margin, to switch to hovering.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, BasePosition, Time.deltaTime * defaultEnemyData.speed);
			
			if (Main.IsNearlyAxis(transform.localPosition.x, BasePosition.x, 0.01f))
			{
				isReachedCenter = true;
			}
		}
		else 
		{
			// Hovering pauses while glasses are breaking.
			if (isGlassesBreakWait)
			{
				return;
			}
			
			//ホバリングして歩く
			hoverX += Time.deltaTime * 0.5f;
			
			// hoverX advances 0.5 radians per second and is wrapped by 2π. This gives an x drift
			// of up to 0.4 units per second whose direction flips about every 6.3 seconds.
			if (hoverX > Mathf.PI * 2f)
			{
				hoverX -= Mathf.PI * 2f;
			}
			transform.localPosition += new Vector3(Mathf.Sin(hoverX) * 0.4f * Time.deltaTime, 0, 0);
		}
	}
}
