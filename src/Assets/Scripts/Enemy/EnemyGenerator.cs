/*
 * Spawns a timed series of enemies of one type, one for each generatorData entry, each on that
 * entry's path. Awake loads the countdown from the first entry. Each Update, unless the generator
 * is asleep or the event manager is paused, counts down and at zero asks ActorManager to create
 * the enemy, then loads the next entry's delay. After the last entry the generator goes to sleep
 * and destroys its own object.
 */
using UnityEngine;

/// <summary>
/// フィールドに配置するエネミージェネレーター
/// 敵を配置するタイミングと、配置するエネミーのパスを指定して
/// エネミーを出現させる。
/// </summary>

public class EnemyGenerator : StageEvent
{
	#region Field
	
	public ActorManager.enemyAsset selectedEnemy;
	public enemy_guns.enemyGun_Type equippedEnemyGun = enemy_guns.enemyGun_Type.Fwd_1Way;

	[System.Serializable]
	public class EnemyGeneratorData {
		public float delay;
		public enemy_paths.enemyPath_Type selectedPath = enemy_paths.enemyPath_Type.path_enemy_02_straight_High;
	}
	public EnemyGeneratorData[] generatorData;
	/// <summary>
	/// Index of the next entry to spawn; reaching generatorData.Length ends the series.
	/// </summary>
	private int					arrayPointer;
	/// <summary>
	/// Seconds left before the next spawn, counted down only while not paused.
	/// </summary>
	private float				delay;

	private bool				isSleep;

	private static GameObject	__enemyManager;
	#endregion

	#region Property
	/// <summary>
	/// Looks up the object named "EnemyManager" on first use and caches it in a static field shared
	/// by all generators; while it is missing, each access logs an error and returns null.
	/// </summary>
	public static GameObject EnemyManager {
		get {

			if (__enemyManager == null) {

				__enemyManager = GameObject.Find ("EnemyManager");

				if(!__enemyManager){
					
					Debug.LogError("EnemyManager見つからない");
				}
			}

			return __enemyManager;

		}

	}
	
	#endregion
	
	#region Publicメソッド
	public override void Awake(){

		if (generatorData == null || generatorData.Length == 0) {
			Debug.LogError (this.gameObject.name + "のGeneratorは空っぽ！");
			return;		
		}
		Reset ();

		isSleep = false;

		// Overwrites the zero set by Reset, so the first spawn waits the first entry's delay.
		delay = generatorData [0].delay;
	}

	public override void Update () {
		
		if (isSleep) {
			return;
		}
		if(EventManager.IsEventPause){
			return;
		}

		//時間を進める
		delay -= Time.deltaTime;

		//時間が来たら、指定されたEnemyを生成
		if (delay <= 0) {
			// The spawn uses the entry at arrayPointer before the pointer advances.
			ActorManager.Instance.CreateEnemy(selectedEnemy, generatorData[arrayPointer].selectedPath, equippedEnemyGun, string.Empty);
			arrayPointer++;

			//最後の敵が出たらこのオブジェクトを破棄。
			if(arrayPointer == generatorData.Length){
				Reset();

				isSleep = true;

				GameObject.Destroy(this.gameObject);
			}else{
				//最後の敵でない場合、次に生成するまでの時間をセット
				delay = generatorData[arrayPointer].delay;
			}
		}
	}
	
	#endregion
	
	#region Privateメソッド
	private void Reset(){
		arrayPointer = 0;
		delay        = 0;

		isSleep		 = false;
	}

	#endregion
}
