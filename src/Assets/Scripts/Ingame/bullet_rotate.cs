/*
 * Spins the object clockwise at 500 degrees per second from its authored z angle and wraps the
 * angle back above 0. Unlike the bullets, it keeps turning during event pause.
 */
using UnityEngine;

public class bullet_rotate : MonoBehaviour
{
    private float rotate;

    void Awake()
    {
        rotate = transform.localEulerAngles.z;
    }

    void Update()
    {
        rotate -= Time.deltaTime * 500;
        if (rotate < 0)
        {
            rotate += 360;
        }
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rotate);
    }
}
