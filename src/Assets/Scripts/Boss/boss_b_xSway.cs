/*
 * Moves the object side to side by adding a cosine step each frame. Its x traces a sine with
 * amplitude hoverXwidth/(hoverXspeed*animSpeed), which is 0.36 units at animSpeed 1.
 */
using UnityEngine;

public class boss_b_xSway : MonoBehaviour {

	const float hoverXspeed = 0.5f;
	const float hoverXwidth = 0.18f;	// 1 秒あたり (60 fps で 1 フレーム 0.003)

	float hoverX;

	[HideInInspector] public float animSpeed = 1f;

	void Awake ()
    {
	
	}

	void Update () {
		if (EventManager.IsEventPause || EventManager.IsBossPartDeathWait)
            return;

		// A higher animSpeed speeds the cycle and shrinks the swing: at 2 it is 0.18 units.
		hoverX += Time.deltaTime * hoverXspeed * animSpeed;
		if (hoverX > Mathf.PI * 2f)
			hoverX -= Mathf.PI * 2f;

		transform.localPosition += new Vector3 (Mathf.Cos (hoverX) * hoverXwidth * Time.deltaTime, 0, 0);

	}
}
