/*
 * Bobs the object vertically with a 0.6-unit sine, about one cycle every 4.2 s, keeping x and z.
 * It freezes during event pauses and while the Boss_a waits on its glasses breaking.
 */
using UnityEngine;

public class boss_a_tempHover : MonoBehaviour {

	Boss_a bossObj;
	float hoverY = 0;

	// Use this for initialization
	void Awake () {
		bossObj = GetComponent<Boss_a> ();
	}

	// Update is called once per frame
	void Update () {
		if (EventManager.IsEventPause)
			return;

		if (bossObj && bossObj.isGlassesBreakWait)
			return;


		hoverY += Time.deltaTime * 1.5f;
		if (hoverY > Mathf.PI * 2f)
			hoverY -= Mathf.PI * 2f;

		transform.localPosition = new Vector3 (transform.localPosition.x, Mathf.Sin (hoverY) * 0.6f, transform.localPosition.z);
	}
}
