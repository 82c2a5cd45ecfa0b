/*
 * Leans the object around Z while it moves sideways. Each Update decays the tilt toward zero by
 * damper, then compares local X with last frame's X and calls TiltLeft or TiltRight, which push
 * the tilt by tiltStrength and clamp it to ±max_tilt. Awake records the starting X so the first
 * frame sees no move.
 */
using UnityEngine;

public class MoveXTilt : MonoBehaviour
{

    private float max_tilt = 10.0f;
    private float tiltStrength = 40.0f;
    private float tiltForce;
    private float damper = 35.0f;
    private float lastPosX;

    public void TiltLeft()
    {
        this.tiltForce -= Time.deltaTime * tiltStrength;
        if (this.tiltForce < -max_tilt)
            this.tiltForce = -max_tilt;

        transform.localEulerAngles = new Vector3(0, 0, tiltForce);
    }

    public void TiltRight()
    {
        this.tiltForce += Time.deltaTime * tiltStrength;
        if (this.tiltForce > max_tilt)
            this.tiltForce = max_tilt;
        transform.localEulerAngles = new Vector3(0, 0, tiltForce);
    }

    void Awake()
    {
        lastPosX = transform.localPosition.x;
    }

    void Update()
    {
        if (tiltForce > 0)
        {

            tiltForce -= Time.deltaTime * damper;

            if (tiltForce < 0)
            {
                tiltForce = 0;
            }

        }
        else if (tiltForce < 0)
        {

            tiltForce += Time.deltaTime * damper;

            if (tiltForce > 0)
            {
                tiltForce = 0;
            }
        }

        // An X increase tilts negative; with decay 35 and push 40 per second, steady motion nets
        // about 5 degrees per second and reaches -10 in two seconds.
        if (lastPosX < transform.localPosition.x)
        {
            TiltLeft();
        }
        else if (lastPosX > transform.localPosition.x)
        {
            TiltRight();
        }

        lastPosX = transform.localPosition.x;

        transform.localEulerAngles = new Vector3(0, 0, tiltForce);
    }
}
