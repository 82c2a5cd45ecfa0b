/*
 * Tints the player's first child sprite yellow on each unpaused frame and spawns a continuous
 * shock wave effect at this object's position every 0.2 seconds. The first effect appears on the
 * first frame, because the timer starts at 0.
 */
using UnityEngine;

public class Muzzle_Powerup_Effect : MonoBehaviour {

	private SpriteRenderer ActorBody = null;

	private float effectTimer;

	void Awake(){

		//---- 本体
		
		ActorBody = ActorManager.Instance.player.GetComponentInChildren<SpriteRenderer>();
		if ( !ActorBody ) {
			Debug.LogError("Muzzle_Powerup_Effect失敗!");
		}
	}

	// Update is called once per frame
	void Update () {
		if ( EventManager.IsEventPause ) {
			return;
		}

		effectTimer -= Time.deltaTime;


		ActorBody.color = Color.yellow;

		if( effectTimer <= 0 ){
			effectTimer += 0.2f;
			EffectManager.Instance.Create(EFFECT_ASSET_TYPE.shockWave_continue, transform.position, transform.eulerAngles, "");
		}
	}
}
