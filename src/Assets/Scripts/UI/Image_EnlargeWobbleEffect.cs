/*
 * Pulses X and Y scale together around startSize by ±wobble_size on a sine, advancing wobble_speed
 * radians per second; Z stays at startSize and the pulse ignores event pause.
 */
using UnityEngine;

public class Image_EnlargeWobbleEffect : MonoBehaviour {

	private float wobble;
	public float startSize = 1.0f;
	public float wobble_size = 0.025f;
	public float wobble_speed = 20.0f;

	// Update is called once per frame
	void Update () {
		wobble = wobble + wobble_speed * Time.deltaTime;

		if (wobble > Mathf.PI * 2) {
			wobble = wobble - Mathf.PI * 2;
		}

		transform.localScale = new Vector3 (startSize + Mathf.Sin (wobble) * wobble_size, startSize + Mathf.Sin (wobble) * wobble_size, startSize);
	}
}
