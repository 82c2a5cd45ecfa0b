/*
 * Moves the object on a Lissajous-like loop around its local origin: x follows cos over ±0.75 with
 * a period near 4.2 seconds, y follows sin over ±1 with a period near 8.4 seconds.
 */
using UnityEngine;

public class boss_c_hover : MonoBehaviour {

    float hoverX = 90f;
    const float hoverXspeed = 1.5f;
    const float hoverXwidth = 0.75f;
    float hoverY = 0f;
    const float hoverYspeed = 0.75f;
    const float hoverYwidth = 1f;

    [HideInInspector]
    public float animSpeed = 1f;

    void Update()
    {
        if (EventManager.IsEventPause
            || EventManager.IsBossPartDeathWait) {
            return;
        }

        // An animSpeed set above 1 speeds the loop and decays back at 8 per second.
        if (animSpeed > 1f)
        {
            animSpeed -= Time.deltaTime*8;
            if (animSpeed <= 1f)
            {
                animSpeed = 1f;
            }
        }

        hoverX += Time.deltaTime * hoverXspeed*animSpeed;
        hoverY += Time.deltaTime * hoverYspeed*animSpeed;

        if (hoverX > Mathf.PI * 2f)
        {
            hoverX -= (Mathf.PI * 2f);
        }
        if (hoverY > Mathf.PI * 2f)
        {
            hoverY -= (Mathf.PI * 2f);
        }

        transform.localPosition = new Vector3(Mathf.Cos(hoverX) * hoverXwidth, Mathf.Sin(hoverY) * hoverYwidth, transform.localPosition.z);
    }
}
