/*
 * Fades the sprite's alpha from 0 to 1 over one second, then switches on the parent's Vertical
 * Lightning 1 and 4 children.
 */
using UnityEngine;

public class boss_d_bg_fade : MonoBehaviour {

    SpriteRenderer sprite;
    float fadeInCounter;

    /// <summary>
    /// Once false, Update does nothing more.
    /// </summary>
    bool fadein = true;

    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (fadein)
        {
            fadeInCounter += Time.deltaTime;

            if(fadeInCounter >= 1f)
            {
                fadeInCounter = 1f;

                // 上下の雷
                transform.parent.FindChild("Vertical Lightning 1").gameObject.SetActive(true);
                transform.parent.FindChild("Vertical Lightning 4").gameObject.SetActive(true);

                fadein = false;
            }

            sprite.color = new Color(1, 1, 1, fadeInCounter);
        }
    }
}
