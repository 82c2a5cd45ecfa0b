using UnityEngine;

public class boss_g_hoverEffect : MonoBehaviour {

    float hoverX;
    float hoverY;

    void Update()
    {
        if (EventManager.IsEventPause)
            return;

        hoverY += Time.deltaTime;
        if (hoverY > 180)
            hoverY -= 180;

        transform.localPosition = new Vector3(0, Mathf.Sin(hoverY) * .25f, 0);

        hoverX += Time.deltaTime * 1.75f;
        if (hoverX > 180)
            hoverX -= 180;

        transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(hoverX));
    }
}
