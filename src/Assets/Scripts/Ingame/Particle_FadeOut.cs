/*
 * Destroys its own object once the stage-clear cutin reaches its Wait state, checked every frame.
 */
using UnityEngine;

public class Particle_FadeOut : MonoBehaviour {

	void Update () {
		if (Cutin_StageClear.Instance.currentState == Cutin_StageClear.Cutin_State.Wait) {
			Destroy (this.gameObject);
		}
	}
}
