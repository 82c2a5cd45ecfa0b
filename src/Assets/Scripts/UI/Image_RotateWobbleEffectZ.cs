/*
 * Rocks the object about its local Z axis by ±wobble_size degrees on a cosine, holding during
 * event pause; X and Y rotation are kept at zero.
 */
using UnityEngine;

public class Image_RotateWobbleEffectZ : MonoBehaviour {

	private float wobble;
	public float wobble_size = 0.025f;
	public float wobble_speed = 20.0f;
	
	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause) {
			return;	
		}

		wobble = wobble + wobble_speed * Time.deltaTime;
		
		if (wobble > Mathf.PI * 2) {
			wobble = wobble - Mathf.PI * 2;
		}
		
		transform.localEulerAngles = new Vector3 (0, 0, Mathf.Cos (wobble) * wobble_size);
	}
}
