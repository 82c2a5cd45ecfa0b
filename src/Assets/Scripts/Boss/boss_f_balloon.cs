/*
 * Animates the balloon sprite by stepping through balloon_sprites in the order that animFrames
 * gives, one step every 0.25 s, and stops advancing during event pauses.
 */
using UnityEngine;

public class boss_f_balloon : MonoBehaviour {
    private Transform container;

    private SpriteRenderer sprite;

    [SerializeField]
    private Sprite[] balloon_sprites;

    private float timer;

    private int index;

    private float rotateTimer;

    /// <summary>
    /// The order 0, 1, 2, 1 makes a back-and-forth loop; index walks this table, not
    /// balloon_sprites.
    /// </summary>
    private int[] animFrames = new int[4]
    {
        0,
        1,
        2,
        1
    };

    public Sprite GetBalloonSprite(int frame)
    {
        return balloon_sprites[frame];
    }

    private void InitBalloonAnimation()
    {
        container = transform.parent;
        sprite = GetComponent<SpriteRenderer>();
        timer = 0f;
        index = 0;
    }

    private void UpdateBalloonAnimation()
    {
        timer += Time.deltaTime;
        // Subtracting 0.25 keeps the leftover time instead of dropping it; at most one step is
        // taken per frame.
        if (timer > 0.25f)
        {
            timer -= 0.25f;
            index++;
            if (index == animFrames.Length)
            {
                index = 0;
            }
            sprite.sprite = balloon_sprites[animFrames[index]];
        }
        rotateTimer += Time.deltaTime * 4f;
    }

    private void Awake()
    {
        InitBalloonAnimation();
    }

    private void Update()
    {
        if (EventManager.IsEventPause)
        {
            return;
        }
        UpdateBalloonAnimation();
    }
}
