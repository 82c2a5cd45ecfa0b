/*
 * Sways the object with two sine waves. A vertical bob of 0.15 units takes about 6.3 s per cycle.
 * A z tilt of ±2 degrees takes about 3.6 s. Both overwrite local position and rotation each frame.
 */
using UnityEngine;

public class boss_b_hoverEffect : MonoBehaviour {

	float hoverX;
	float hoverY;

	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause)
			    return;

		hoverY += Time.deltaTime;
		if (hoverY > Mathf.PI * 2f)
			hoverY -= Mathf.PI * 2f;

		transform.localPosition = new Vector3 (0, Mathf.Sin (hoverY) * 0.15f, 0);

		hoverX += Time.deltaTime * 1.75f;
		if (hoverX > Mathf.PI * 2f)
			hoverX -= Mathf.PI * 2f;
		
		transform.localEulerAngles = new Vector3 (0, 0, Mathf.Sin (hoverX) * 2f);
	}
}
