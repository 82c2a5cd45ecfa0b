/*
 * Spins a foreground piece at 300 degrees per second while sliding it right at 40 units per
 * second, destroying it past local x 13.
 */
using UnityEngine;

public class boss_c_foreground : MonoBehaviour {

    void Update()
    {
        if (EventManager.IsEventPause) { return; }

        transform.localEulerAngles += new Vector3(0, 0, -300 * Time.deltaTime);
        transform.localPosition += new Vector3(40 * Time.deltaTime, 0, 0);

        if (transform.localPosition.x > 13)
        {
            Destroy(gameObject);
        }
    }
}
