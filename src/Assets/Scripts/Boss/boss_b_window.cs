/*
 * Runs a window piece that damages the player ship on contact. Once explodeDelay is set above
 * zero, it counts down, spawns a small explosion and then flies up and left. It falls with gravity
 * and spin and is destroyed below y -20.
 */
using UnityEngine;

public class boss_b_window : MonoBehaviour {

	public float windowDamage = 10.0f;

	public float explodeDelay = 0;
	Vector3 explodeDir = Vector3.zero;
	float explodeSpin;
	bool hasExploded = false;

	
	void Awake(){
		// Launch velocity per second: (-0.08, 0.025) scaled by 60 gives (-4.8, 1.5).
		explodeDir = new Vector3 (Random.Range (-0.095f, -0.05f), Random.Range (0.02f, 0.03f), 0) * Random.Range(50f, 75f);
		explodeSpin = Random.Range (-500f, -200f);
	}
		


	void Update () {
		if (EventManager.IsEventPause)
			return;

		if (!hasExploded) {
			// With explodeDelay at 0, the piece never explodes; it must be set to a positive value
			// first.
			if (explodeDelay > 0) {
			
				explodeDelay -= Time.deltaTime;

				if (explodeDelay <= 0) {
					explodeDelay = 0;
					hasExploded = true;

					EffectManager.Instance.Create (EFFECT_ASSET_TYPE.explosion07_small, transform.position, transform.eulerAngles, string.Empty);
				}
			}
		} else {
			// Gravity of 10 units per second squared.
			explodeDir -= new Vector3 (0, Time.deltaTime * 10, 0);

			transform.localPosition += explodeDir * Time.deltaTime;
			transform.localEulerAngles += new Vector3 (0, 0, explodeSpin) * Time.deltaTime;

			if (transform.localPosition.y < -20)
				Destroy (gameObject);
		}

	}
	

	void OnTriggerStay(Collider other)
	{
		if (EventManager.IsEventPause)
			return;

		Muzzle_PlayerLaser pl = other.GetComponentInParent<Muzzle_PlayerLaser> ();

		if (pl == null) {
			ActorPlayer p = other.GetComponentInParent<ActorPlayer>();

			if(p)
				p.AddDamage(windowDamage);

			return;
		}
	}

}
