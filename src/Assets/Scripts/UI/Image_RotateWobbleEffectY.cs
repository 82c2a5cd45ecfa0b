/*
 * Rocks the object about its local Y axis by ±wobble_size degrees on a cosine, holding during
 * event pause; X and Z rotation are kept at zero.
 */
using UnityEngine;

public class Image_RotateWobbleEffectY : MonoBehaviour {
	
	private float wobble;
	public float wobble_size = 0.025f;
	public float wobble_speed = 20.0f;

	void Update () {
		if(EventManager.IsEventPause){
			return;
		}

		wobble = wobble + wobble_speed * Time.deltaTime;
		if (wobble > Mathf.PI * 2) {
			wobble = wobble - Mathf.PI * 2;
		}
		
		transform.localEulerAngles = new Vector3 (0, Mathf.Cos (wobble) * wobble_size, 0);
	}
}
