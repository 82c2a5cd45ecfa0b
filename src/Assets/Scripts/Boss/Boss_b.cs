/*
 * Runs a boss that slides to BasePosition, then starts its attack loop. The loop alternates
 * between three window characters (boss_b_shachou) and spawns falling employees from the other
 * windows. Update handles dying, then escape, then movement. A chosen shachou calls ShachouRetreat
 * when it reaches its window and ShachouFinished when it has withdrawn. ShachouFinished sets the
 * wait before the next pick. Employee spawning is paused while isShachouRetreat is set. Damage
 * from child colliders arrives through SendDamage, which also refreshes the boss UI and the
 * low-health flashes.
 */
using UnityEngine;
public class Boss_b : ActorEnemySpecial {

	[System.Serializable]
	class EmployeeRespawnTime
	{
		[SerializeField] public float min, max;
	}

	const int NO_OF_SHACHOU = 3;
	[SerializeField] GameObject employee;
	/// <summary>
	/// Indexed by GetBossDifficulty(), so there must be an entry for every difficulty value it
	/// returns.
	/// </summary>
	[SerializeField] EmployeeRespawnTime[] employeeRespawnTime;

	[SerializeField] EnemyLowHealthFlash[] lowHealthFlash;

	float employeeSpawnTimer = 1.5f;

	[SerializeField] Vector3 BasePosition = new Vector3(3.5f,0.0f,0.0f);

	bool hasArrived = false;
	float waitTime = 0.5f;

	public float nextShachouWaitTime = 0.5f;

	boss_b_shachou[] shachou;
	Transform[] windowPos;

	public bool isShachouRetreat = false;
	bool isShachouAttack = false;

	int currentShachou;

	public override void Awake(){
		base.Awake ();

		MyEnemyKind = ActorManager.enemyAsset.boss_B;
		hasArrived = false;
	}

	// Use this for initialization
	public override void Start () {

		shachou = new boss_b_shachou[NO_OF_SHACHOU];

		for(int i = 0; i < NO_OF_SHACHOU; i++){
			shachou[i] = transform.FindChild("container/window_" + (i+1) + "_pos/shachou").GetComponent<boss_b_shachou>();
		}

		windowPos = new Transform[NO_OF_SHACHOU];
		for(int i = 0; i < NO_OF_SHACHOU; i++){
			windowPos[i] = transform.FindChild("container/window_" + (i+1) + "_pos").transform;
		}

		// Health is fixed at 100 before base.Start runs.
		maxHealth = health = 100;

		base.Start();
	}

	public override void AddBossBombDamage(float damage){
		AddDamage (damage);

		// Employees are parented under the container child, so bomb damage also reaches every
		// employee currently on screen.
		boss_b_employee [] ptrEmployee = GetComponentsInChildren <boss_b_employee>();

		foreach (boss_b_employee e in ptrEmployee)
		    e.AddDamage (damage);
	}

	public void SendDamage(float damage){
		// Once health is at or below zero, further hits are ignored, so Die is not reached again
		// from here.
		if (health <= 0)
			return;

		health -= damage;

		if (IsDead ())
			Die ();

		Ingame_BossUI.UpdateBossHealth (health, maxHealth);

		foreach (EnemyLowHealthFlash l in lowHealthFlash)
			l.SetHealthRate (health / maxHealth);
	}

	void SpawnEmployee(Transform parentPos){
		GameObject employeeObj = Instantiate (employee) as GameObject;
		
		if (employeeObj) {						

			employeeObj.transform.parent = transform.FindChild("container").transform;
			employeeObj.transform.localScale = employee.transform.localScale;
			// Each employee starts at its window offset by the shachou start point and walks
			// toward the window offset by endPos.
			employeeObj.transform.localPosition = parentPos.transform.localPosition + boss_b_shachou.startPos;
			employeeObj.transform.localEulerAngles = transform.FindChild("container").transform.localEulerAngles;

			employeeObj.GetComponent<boss_b_employee> ().SetAimPos (parentPos.transform.localPosition + boss_b_shachou.endPos);
		}
	}

	public void ShachouRetreat(){
		isShachouRetreat = true;
	}

	public void ShachouFinished(){
		isShachouRetreat = false;
		isShachouAttack = false;

		waitTime = nextShachouWaitTime;
	}

	void UpdateAttackPattern(){
		if (!isShachouAttack) {
			if (waitTime > 0){
				waitTime -= Time.deltaTime;
			}else{
				// Float range with a max just under 3, truncated: 2.9 becomes 2, so the index is
				// always 0, 1 or 2.
				currentShachou = (int)Random.Range(0f, NO_OF_SHACHOU - 0.001f);

				shachou[currentShachou].gameObject.SetActive(true);
				shachou[currentShachou].StartAttack(currentShachou);						
				isShachouRetreat = false;
				isShachouAttack = true;
			}
		}
	}

	public override void Update () {
		if (!isAwake)
			return;

		if (EventManager.IsEventPause)
			return;

		//撃破
		if (health <= 0) {
			UpdateDying();
			return;
		}


		//逃亡
		if (UpdateBossEscape ())
			return;


		UpdateMovePath ();
	}

	void UpdateMovePath(){
		if (!hasArrived){
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, BasePosition, Time.deltaTime * defaultEnemyData.speed);			

			// Only x is checked for arrival. After arrival, the sway component takes over the
			// movement and the attack loop begins.
			if (Main.IsNearlyAxis(transform.localPosition.x, BasePosition.x, 0.01f)){
				hasArrived = true;
				GetComponent<boss_b_xSway> ().enabled = true;
			}
			return;
		}
		
		UpdateAttackPattern ();

		if (!isShachouRetreat) {
			employeeSpawnTimer -= Time.deltaTime;

			if (employeeSpawnTimer <= 0) {

				int spawnWindow = (int)Random.Range(0f, NO_OF_SHACHOU - 0.001f);

				// Rerolls until the window differs from the active shachou's. Each roll has a
				// two-in-three chance of ending the loop.
				while(spawnWindow == currentShachou)
					spawnWindow = (int)Random.Range(0f, NO_OF_SHACHOU - 0.001f);

				int diff = GetBossDifficulty();

				// Adding keeps any overshoot: if the timer reached -0.1 and the roll is 2, the
				// next spawn comes 1.9 s later.
				employeeSpawnTimer += Random.Range(employeeRespawnTime[diff].min, employeeRespawnTime[diff].max);

				SpawnEmployee(windowPos[spawnWindow]);

			}
		}
	}
}
