/*
 * Makes a UI Image's alpha pulse between 0 and 1 on a cosine. startFlash sets the starting phase
 * in radians, and 0 starts fully opaque. The default speed gives a period of about 0.21 s.
 */
using UnityEngine;

public class Image_FlashingEffect : MonoBehaviour {

	public float startFlash;
	public float flash_speed = 30.0f;
	private float flash;
	private UnityEngine.UI.Image image;
	
	void Awake () {
		flash = startFlash;
		image = GetComponent<UnityEngine.UI.Image>();
	}

	void Update () {
		flash = flash + flash_speed * Time.deltaTime;
		if (flash > Mathf.PI * 2f) {
			flash = flash - Mathf.PI * 2f;
		}
		
		var alpha = 0.5f + Mathf.Cos(flash) * 0.5f;
		image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
		
	}
}
