/*
 * Spins the object around its local Z axis at 200 degrees per second, except while events are
 * paused.
 */
using UnityEngine;

public class enemy_01_rotate : MonoBehaviour
{
	private void Update()
	{
		if (EventManager.IsEventPause)
		{
			return;
		}

		transform.localEulerAngles += new Vector3(0, 0, 200 * Time.deltaTime);
	}
}
