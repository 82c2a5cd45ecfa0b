/*
 * Animates a UI Image back and forth through loadingAssets, one frame per animSpeed seconds. With
 * three sprites it shows 0, 1, 2, 1, 0, 1 and so on.
 */
using UnityEngine;
using UnityEngine.UI;

public class loading_assets : MonoBehaviour {

	private Image image;
	public Sprite[] loadingAssets;
	private int frame;
	private float timer;
	private int animDir = 1;
	public float animSpeed = 0.2f;
	
	
	void Awake() {
		image = GetComponent<Image>();
	}

	void Update () {
		timer += Time.deltaTime;
		if ( timer > animSpeed ) {

			// Subtracting keeps the leftover time, so pacing stays steady across frame rates.
			timer -= animSpeed;			
			frame += animDir;
			if ( frame == loadingAssets.Length ) {
				frame = Mathf.Max( frame - 2, 0 );	// 絵が 1 枚なら 0 のまま
				animDir = -1;
			} else if ( frame == -1 ) {
				frame = Mathf.Min( frame + 2, loadingAssets.Length - 1 );
				animDir = 1;
			}
			image.sprite = loadingAssets[frame];
		}
	}
}
