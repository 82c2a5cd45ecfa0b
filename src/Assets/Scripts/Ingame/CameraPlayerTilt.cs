/*
 * Raises the camera with the player's height using y = 0.6 + player y × tiltStrength_Y × 0.1, so
 * player y 5 with strength 1 lifts it 1.1 above its start.
 */
using UnityEngine;

public class CameraPlayerTilt : MonoBehaviour
{
    private Vector3 cameraStartPosition;
    public float tiltStrength_X;
    public float tiltStrength_Y = 1f;

    void Awake()
    {
        cameraStartPosition = transform.localPosition;
    }

    void Update()
    {
        if (ActorManager.Instance.player)
        {
            transform.localPosition = cameraStartPosition + new Vector3(0, (0.6f + ActorManager.Instance.player.transform.localPosition.y * tiltStrength_Y * 0.1f), 0);
        }
    }
}
