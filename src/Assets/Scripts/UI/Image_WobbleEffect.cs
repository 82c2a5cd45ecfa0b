/*
 * Makes X and Y scale oscillate by ±wobble_size around the scale captured in Awake. X follows a
 * sine and Y a cosine, so they peak a quarter cycle apart. The motion holds during event pause.
 */
using UnityEngine;

public class Image_WobbleEffect : MonoBehaviour {

	private Vector3 startSize;
	private float wobble;
	public float wobble_size = 0.025f;
	public float wobble_speed = 20.0f;
	
	// Update is called once per frame
	void Update () {
		if(EventManager.IsEventPause){
			return;
		}	

		wobble = wobble + wobble_speed * Time.deltaTime;
		if (wobble > Mathf.PI * 2f) {
			wobble = wobble - Mathf.PI * 2f;
		}
		
		transform.localScale = new Vector3 (startSize.x + Mathf.Sin (wobble) * wobble_size, startSize.y + Mathf.Cos (wobble) * wobble_size, startSize.z);
	}

	void Awake()
	{
		startSize = transform.localScale;
	}
}
