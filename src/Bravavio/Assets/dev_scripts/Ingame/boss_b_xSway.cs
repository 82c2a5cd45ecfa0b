using UnityEngine;

public class boss_b_xSway : MonoBehaviour {

	const float hoverXspeed = 0.5f;
	const float hoverXwidth = 0.003f;

	float hoverX;

	[HideInInspector] public float animSpeed = 1f;

	void Awake ()
    {
	
	}

	void Update () {
		if (EventManager.IsEventPause || EventManager.IsBossPartDeathWait)
            return;

		hoverX += Time.deltaTime * hoverXspeed * animSpeed;
		if (hoverX > 180)
			hoverX -= 180;

		transform.localPosition += new Vector3 (Mathf.Cos (hoverX) * hoverXwidth, 0, 0);

	}
}
