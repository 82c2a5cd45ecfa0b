/*
 * Animates a tip button. In the Normal state it wobbles, growing wider while shrinking in height
 * along a sine wave. Clicked starts a short fade in which it grows and turns transparent, and then
 * the object is deactivated. Reset puts it back in Normal with an opaque image.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsButtonController : MonoBehaviour
{
    [SerializeField]
    Image Image = default;

    enum State
    {
        Normal,
        Fade,
        End,
    };

    State nowState;
    private float timer;

    Transform myTrans;
    Vector3 Scale;

    // Use this for initialization
    void Start()
    {
        myTrans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        switch (nowState)
        {
            case State.Normal:
                timer += Time.deltaTime * 1.5f;

                // The phase wraps at 2π, so one wobble takes about 4.2 seconds (2π / 1.5), and the
                // scale moves by up to 5% on each axis.
                if (timer >= 2.0f * Mathf.PI)
                {
                    timer -= 2.0f * Mathf.PI;
                }

                Scale.x = Mathf.Sin(timer) * 0.05f;
                Scale.y = -Mathf.Sin(timer) * 0.05f;
                Scale.z = 0.0f;

                myTrans.localScale = Scale + Vector3.one;
                break;
            case State.Fade:
                timer += Time.deltaTime * 2.0f;

                if (timer >= 1.0f)
                {
                    nowState = State.End;
                }

                // The fade lasts half a second as timer goes from 0 to 1; the last wobble scale is
                // enlarged up to 1.2 times while alpha falls from 1 to 0.
                myTrans.localScale = (Scale + Vector3.one) * (timer * 0.2f + 1.0f);
                Image.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - timer);

                break;
            case State.End:
                gameObject.SetActive(false);
                break;
        }
    }

    public void Clicked()
    {
        if (nowState == State.Normal)
        {
            timer = 0;
            nowState = State.Fade;
        }
    }

    /// <summary>
    /// Reset does not reactivate the GameObject; it only restores the state, the colour and the
    /// timer.
    /// </summary>
    public void Reset()
    {
        nowState = State.Normal;
        Image.color = Color.white;
        timer = 0.0f;
    }
}
