/*
 * One-shot counterpart for a single special enemy. After generatorData.delay seconds of unpaused
 * time, it raises the Boss_Start game event and starts ActorManager's CreateEnemySpecial coroutine
 * at startPos. It then sleeps for good but, unlike EnemyGenerator, keeps its object.
 */
using UnityEngine;

/// <summary>
/// フィールドに配置する特殊エネミージェネレーター
/// 特殊敵を配置するタイミングと、配置するエネミーのパスを指定して
/// 特殊敵を出現させる。
/// </summary>

public class EnemySpecialGenerator : StageEvent
{
	#region Field

	[System.Serializable]
	public class EnemySpecialGeneratorData {
		public float 			  delay;
		public ActorEnemySpecial  enemy;
		/// <summary>
		/// Default spawn position: 8 units along X, 0 on Y and Z.
		/// </summary>
		public Vector3			  startPos = new Vector3(8f, 0f, 0f);

	}
	public EnemySpecialGeneratorData generatorData;

	private float				     delay;
	private bool				     isSleep;
	
	private static GameObject	     __enemyManager;
	#endregion

	#region Property
	/// <summary>
	/// Cached lookup of the object named "EnemyManager"; this static is separate from
	/// EnemyGenerator's and logs an error while the object is missing.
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
		
		if (generatorData == null) {
			Debug.LogError (this.gameObject.name + "のSpecialGeneratorは空っぽ！");
			return;		
		}
		Reset ();
		
		isSleep = false;

		delay = generatorData.delay;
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
			// Raised in the same frame, just before the spawn coroutine is started.
			EventManager.Instance.ExecOnGameEvent( EventManager.GameEvent.Boss_Start );
			// The coroutine is started on this component, so Unity runs it only while this object
			// stays active.
			StartCoroutine(ActorManager.Instance.CreateEnemySpecial(generatorData.enemy, generatorData.startPos, string.Empty));
			
			Reset();
			
			isSleep = true;
		}
	}
	
	#endregion
	
	#region Privateメソッド
	private void Reset(){
		delay        = 0;
		
		isSleep		 = false;
	}
	
	#endregion
}
