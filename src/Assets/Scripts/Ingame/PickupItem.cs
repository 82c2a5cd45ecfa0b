/*
 * Moves a floating pickup left at 0.25 units per second with a cosine bob. A brief or trunks item
 * swaps to the other type every 5 seconds, blinking during the last second before each swap. The
 * new sprite comes from PickupManager's prefab for that type, and all motion stops during an event
 * pause.
 */
using UnityEngine;
using System.Collections;

public class PickupItem : MonoBehaviour {

    /// <summary>
    /// Must be set on the prefab; NONE logs an error in Awake.
    /// </summary>
    public PickupManager.PickupItem_Type itemType = PickupManager.PickupItem_Type.NONE;

    float wobble;
    SpriteRenderer srenderer;
    float changeTimer;
    bool blink;

	void Awake() {
        if(itemType == PickupManager.PickupItem_Type.NONE) {
            Debug.LogError(this.gameObject.name + "はアイテムになっていない。設定してください！");
        }

        if (transform.localPosition.y < 0) {
            // Items spawned below y = 0 start the cosine at a different phase.
            wobble = 30f;
        }
        
        srenderer = GetComponent<SpriteRenderer>();
    }

    void Update () {
        if(EventManager.IsEventPause) {
            return;
        }

        wobble += Time.deltaTime;

        // Keeps the accumulated phase bounded.
        if (wobble > 180) {
            wobble -= 180;
        }

        // The vertical speed swings between ±1.5 units per second.
        float sinceWobble = Mathf.Cos(wobble) * 1.5f;
        transform.localPosition += new Vector3(-0.25f, sinceWobble, 0) * Time.deltaTime;

        //通常１UP、入手時パワーダウンアイテム→一定時間経過で元に戻る
        if(itemType == PickupManager.PickupItem_Type.brief || itemType == PickupManager.PickupItem_Type.trunks) {
            changeTimer += Time.deltaTime;
            // Blinking starts at 4 seconds, one second before the swap.
            if(changeTimer >= 4f && !blink) {
                blink = true;
                StartCoroutine(BlinkSprite());
            }
            if(changeTimer >= 5f) {
                if(itemType == PickupManager.PickupItem_Type.trunks) {
                    itemType = PickupManager.PickupItem_Type.brief;
                }
                else {
                    itemType = PickupManager.PickupItem_Type.trunks;
                }
                // Uses the prefab at the new type's index (trunks 0, brief 2). It restores full
                // alpha, and clearing blink ends the coroutine at its next check.
                srenderer.sprite = PickupManager.Instance.pickUpAssets[(int)itemType].GetComponent<SpriteRenderer>().sprite;
                srenderer.color = Color.white;
                changeTimer = 0f;
                blink = false;
            }
        }
    }

    /// <summary>
    /// Alternates half and full alpha. The first three cycles take 0.2 s each; the interval then
    /// halves, so the last seven take 0.1 s each, 1.3 s in all. That is longer than the second left
    /// before the swap, so the swap usually stops it.
    /// </summary>
    IEnumerator BlinkSprite() {
        float time = 0.1f;
        for(int i = 0; i < 10; i++) {
            srenderer.color = new Color(1f, 1f, 1f, 0.5f);
            yield return new WaitForSeconds(time);
            if(!blink) {
                yield break;
            }
            srenderer.color = Color.white;
            yield return new WaitForSeconds(time);
            if(!blink) {
                yield break;
            }

            if(i == 2) {
                time *= 0.5f;
            }
        }
    }
}
