/*
 * Animates one spawned coin. It rises with a random velocity, then pauses and accelerates toward
 * the player, all while cycling its sprite frames from IngameUIManager. Speed, delay, velocity and
 * peak height are randomized in Start, and everything freezes during an event pause. PickupManager
 * sets its value and scale right after instantiation.
 */
using UnityEngine;

public class PickupCoin : MonoBehaviour {
    /// <summary>
    /// Only SetValueAndScale writes this.
    /// </summary>
    public int value { get; private set; }
    
    float speed;
    float waitDelay;
    float startY;
    Vector3 bounceVel;
    float maxHeight;
    bool isMoveToPos;
    SpriteRenderer sprite;
    float frameDelay;
    int currentFrame;

    void Awake() {
        sprite = GetComponent<SpriteRenderer>();
    }

    void Start() {
        // During the rise this scales bounceVel. During homing it is reset to 1 and then keeps
        // growing.
        speed = UnityEngine.Random.Range(0.2f, 0.7f);

        waitDelay = UnityEngine.Random.Range(0.0f, 0.1f);

        // Read in Start, which runs after CreateCoin has already set the spawn position and random
        // offset.
        startY = gameObject.transform.localPosition.y;

        bounceVel.x = UnityEngine.Random.Range(-10f, 10f);
        bounceVel.y = UnityEngine.Random.Range(14f, 16f);
        bounceVel.z = 0;

        maxHeight = UnityEngine.Random.Range(1.8f, 2.2f);

        isMoveToPos = true;
    }

    public void SetValueAndScale(int _value, float _scale) {
        value = _value;
        // Multiplies onto the current scale. CreateCoin resets the scale to the prefab's scale
        // first, so the result is prefab scale × _scale.
        transform.localScale *= _scale;
    }

    void Update() {
        if(EventManager.IsEventPause) {
            return;
        }

        frameDelay += Time.deltaTime;
        // Subtracting instead of zeroing carries leftover time forward. A 0.06 s frame advances
        // one sprite frame and leaves 0.035 s for the next one.
        if(frameDelay > 0.025f) {
            frameDelay -= 0.025f;
            currentFrame++;
            if(currentFrame == IngameUIManager.Instance.coinFrames.Length) {
                currentFrame = 0;
            }
            sprite.sprite = IngameUIManager.Instance.GetCoinFrame(currentFrame);
        }

        if(isMoveToPos == true) {
            waitDelay -= Time.deltaTime;
            if(waitDelay > 0) {
                return;
            }

            // With bounceVel.y = 15 and speed = 0.5, the coin climbs 7.5 units per second.
            transform.localPosition += bounceVel * Time.deltaTime * speed;

            // Once it passes startY + maxHeight, it holds for 0.15–0.4 s before homing.
            if (transform.localPosition.y > (startY + maxHeight)) {
                waitDelay = UnityEngine.Random.Range(0.15f, 0.4f);
                speed = 1;
                isMoveToPos = false;
            }

        }
        else  {
            waitDelay -= Time.deltaTime;
            if(waitDelay > 0) {
                return;
            }
            // Speed grows by 50 each second. MoveTowards never overshoots the player's position.
            speed += Time.deltaTime * 50;
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, ActorManager.Instance.player.transform.localPosition, speed * Time.deltaTime);
        }
    }

}
