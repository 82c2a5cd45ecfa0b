/*
 * Blinks an enemy's sprite or UI image orange as its health falls. SetHealthRate decides whether
 * to blink and how long the untinted pause lasts. While enableFlash is set, Update alternates that
 * pause with a fixed 0.1-second orange phase, starting with orange. It holds still while an
 * Image_FlashEffect on the same object is flashing.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyLowHealthFlash : MonoBehaviour
{
	[SerializeField]
	private SpriteRenderer flash_SpriteRenderer = null;
	[SerializeField]
	private Image flash_Image = null;

	public bool enableFlash { get; set; }

	float timer;
	private float normalTime = 0.4f;
	private float flashTime = 0.1f;
	bool flashOn;
	bool isNormal;

	readonly Color flashColor = new Color(1f, 0.55f, 0.1f);

	Image_FlashEffect flashEffect;
	void Start ()
	{
		flashEffect = GetComponent<Image_FlashEffect>();
	}

	/// <summary>
	/// For example, a rate of 0.3 gives 0.6 s white then 0.1 s orange; below 0.1 the pause shrinks
	/// to 0.1 s; at 0.5 or more the blinking stops.
	/// </summary>
	public void SetHealthRate(float rate)
	{
		if (rate >= 0.5f) {
			flashOn = false;
		} else if (rate >= 0.25f) {
			flashOn = true;
			normalTime = 0.6f;
		} else if (rate >= 0.1f) {
			flashOn = true;
			normalTime = 0.3f;
		} else {
			flashOn = true;
			normalTime = 0.1f;
		}
	}
	
	void Update ()
	{
		if(!enableFlash) return;
		if (EventManager.IsEventPause) return;

		Color color = Color.white;
		if (flashOn){
			if(flashEffect && flashEffect.flashOn) return;

			if(isNormal){
				timer += Time.deltaTime;
				if(normalTime <= timer)
				{
					isNormal = false;
					timer = 0;
				}
			} else {
				color = flashColor;
				timer += Time.deltaTime;
				if(flashTime <= timer)
				{
					isNormal = true;
					timer = 0;
				}
			}

			if (flash_SpriteRenderer) {
				flash_SpriteRenderer.color = color;
			} else if (flash_Image) {
				flash_Image.color = color;
			}
		}
	}
}
