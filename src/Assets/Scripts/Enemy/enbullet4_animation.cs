/*
 * Animates an enemy bullet by stepping every 0.2 seconds through frames 0, 1, 2, 1 of the shared
 * enbullet4 sprite array, so that array needs at least three sprites. Subtracting animSpeed rather
 * than zeroing the counter keeps the leftover time for the next frame.
 */
using UnityEngine;

public class enbullet4_animation : MonoBehaviour
{
    private float animSpeed = 0.2f;
    private int[] frameSet = new int[] { 0, 1, 2, 1 };
    private float counter;
    private int frame;

    private SpriteRenderer sprite;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (EventManager.IsEventPause) return;

        counter += Time.deltaTime;
        if (counter > animSpeed)
        {
            counter -= animSpeed;
            frame++;
            if (frame == frameSet.Length)
            {
                frame = 0;
            }
            sprite.sprite = bullet_assets.Instance.enbullet4[frameSet[frame]];
        }
    }
}
