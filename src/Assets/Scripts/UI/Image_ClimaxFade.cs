/*
 * While climax is on, cycles the image colour: fade from startColor to endColor, hold endColor for
 * maxWaitTime, fade back. One cycle is 2 + maxWaitTime timer units, and the timer runs faster as
 * the combo count grows.
 */
using UnityEngine;

public class Image_ClimaxFade : MonoBehaviour {

	[SerializeField] private UnityEngine.UI.Image targetImage;
	[SerializeField] private Color startColor = Color.white;
	[SerializeField] private Color endColor   = Color.white;
	[SerializeField] private float baseSpeed  = 0.5f;
	[SerializeField] private float maxSpeed   = 2.0f;
	[SerializeField] private float addSpeed   = 0.05f;
	[SerializeField] private float maxWaitTime = 0.5f;

	private float timer;
	private bool isClimax;
	private float climaxTimer = 0.0f;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if (isClimax) {
			// Speed rises by addSpeed every 10 combos: combo 35 gives cnt 3 and speed 0.5 + 3 ×
			// 0.05 = 0.65. With the defaults, the maxSpeed cap is reached at combo 300.
			int cnt = ActorManager.Instance.ClimaxComboCnt / 10;
			float speed = baseSpeed + cnt * addSpeed;
			if (speed > maxSpeed) {
				speed = maxSpeed;
			}

			climaxTimer += Time.deltaTime * speed;
			while(climaxTimer > 2.0f + maxWaitTime) {
				climaxTimer -= 2.0f + maxWaitTime;
			}

			if (climaxTimer < 1.0f) {
				Color c = startColor * (1.0f - climaxTimer) + endColor * climaxTimer;
				targetImage.color = c;
			} else if (climaxTimer < 1.0f + maxWaitTime) {
				targetImage.color = endColor;
			} else {
				// t runs from 1 down to 0 in this phase, so the colour returns to startColor.
				float t = 2.0f + maxWaitTime - climaxTimer;
				Color c = startColor * (1.0f - t) + endColor * t;
				targetImage.color = c;
			}
		}
	}

	public void SetClimax(bool sw) {
		// Repeated calls with the same value leave the cycle running without restarting it.
		if (isClimax == sw) {
			return;
		}
		if (sw) {
			climaxTimer = 0.0f;
			targetImage.gameObject.SetActive (true);
		} else {
			targetImage.gameObject.SetActive (false);
		}

		isClimax = sw;
	}
}
