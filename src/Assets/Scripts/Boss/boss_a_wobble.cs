/*
 * Plays a one-shot horizontal squash. The phase advances at wobble_speed per second, and x scale
 * is stretched by sin(phase) times wobble_size. It stops once the phase passes 2. Calling Play
 * during a wobble keeps the current phase.
 */
using UnityEngine;

public class boss_a_wobble : MonoBehaviour {

	public float wobble_size = 0.05f;
	public float wobble_speed = 40;

	Vector3 startSize;

	bool wobbleAlive = false;
	float wobble;

	void Awake(){
		startSize = transform.localScale;
	}

	public void Play(){
		if (!wobbleAlive)
			wobble = 0;
		
		wobbleAlive = true;
	}

	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause)
			return;

		if (!wobbleAlive)
			return;

		wobble += wobble_speed * Time.deltaTime;
		if (wobble > 2){
			// At 40 per second this lasts about 0.05 s. Resetting to 0 makes the sine 0, so x
			// returns exactly to startSize.
			wobble = 0;	// 最後は元の大きさに
			wobbleAlive = false;
		}

		transform.localScale = new Vector3 (startSize.x + Mathf.Sin(wobble) * wobble_size, startSize.y, startSize.z);
	}
}
