/*
 * Plays a head's explosion once enabled: wobble climbs from zero at 10 per second, so the head
 * pulses for about 1.15 seconds until 11.5, then the sprite turns red over 0.25 seconds. At the
 * end it calls EventManager.ResetEvent and Boss_c_head.StartDead, slows time, spawns a shock wave
 * and disables itself.
 */
using UnityEngine;

public class boss_c_head_exploder : MonoBehaviour
{
    SpriteRenderer sprite;

    float redFaceCounter = 1;

    float wobble_size = 0.05f;
    float wobble_speed = 10f;
    Vector3 startSize;
    public float wobble;

    void Awake()
    {
        startSize = transform.localScale;

        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (EventManager.IsEventPause) { return; }

        // boss_c_headのdamageがスタートさせる
        wobble += wobble_speed * Time.deltaTime;

        if (wobble > 11.5f)
        {
            if (redFaceCounter > 0)
            {
                redFaceCounter -= Time.deltaTime * 4;

                if (redFaceCounter <= 0)
                {
                    redFaceCounter = 0;
                    sprite.color = Color.white;
                    // 頭の爆発の待ちを解く (最後の頭なら StartDead が Boss_Death にするので、その前に)
                    EventManager.ResetEvent();
                    Boss_c_head headEl = GetComponent<Boss_c_head>();
                    if (headEl)
                    {
                        headEl.StartDead();
                    }
                    EventManager.Instance.SlowMotion(0.3f);

                    // ゴゴゴ発光
                    EffectManager.Instance.Create(EFFECT_ASSET_TYPE.shockWave, transform.position, transform.eulerAngles);

                    enabled = false;
                }
                else
                {
                    // Green and blue fall with the counter, turning white into red.
                    sprite.color = new Color(1, redFaceCounter, redFaceCounter);
                }
            }
        }
        else
        {
            // Since sin stays within -1..1 around the 0.05 offset, x and y scale run from
            // startSize to startSize plus 0.1.
            transform.localScale = new Vector3(startSize.x + wobble_size + Mathf.Sin(wobble) * wobble_size, startSize.y + wobble_size + Mathf.Sin(wobble) * wobble_size, startSize.z);
            sprite.color = Color.white;
        }
    }
}
