/*
 * Holds the boss's swappable sprites and per-state offsets, reached through a scene singleton that
 * is found on first use and throws if none exists. Head and shadow positions are indexed by head
 * state (0 closed, 1 open), while body offsets, collider radii and container heights are indexed
 * by body state 0 to 3. GetBody and GetBodyPos wrap an index equal to their length back to 0, and
 * GetShadow maps a head and body pair to one of six shadows.
 */
using UnityEngine;


// 違う画像差し替え用
public class boss_e_sprites : MonoBehaviour {

    // 自身
    private static boss_e_sprites _instance = null;
    public static boss_e_sprites Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<boss_e_sprites>();

                if (_instance == null)
                {
                    throw new System.Exception("boss_e_spritesオブジェクトがシーン中に存在しません");
                }
            }
            return _instance;
        }
    }

    // 頭
    public Sprite[] head;
    public Sprite[] body;
    public Sprite[] shadow;

    /// <summary>
    /// Two entries each, matching the two head states.
    /// </summary>
    public readonly Vector2[] headPos = { new Vector2(-0.12f, 1.50f), new Vector2(-0.24f, 1.42f) };
    public readonly Vector2[] shadowPos = { new Vector2(-0.15f, 0.95f), new Vector2(-0.05f, 0.89f) };
    private readonly Vector2[] bodyPos = { new Vector2(0.0f, 0.00f), new Vector2(-0.11f, 0.06f), new Vector2(-0.10f, 0.25f), new Vector2(-0.10f, 0.61f) };

    /// <summary>
    /// Four entries each, one per body state from largest to smallest.
    /// </summary>
    public readonly float[] bodyColliderSize = { 1.16f, 0.89f , 0.52f , 0.43f };
    public readonly float[] containerPos = { -0.50f, -0.36f, -0.51f, -0.90f };

    public Sprite GetHead(int index)
    {
        return head[index];
    }

    public Sprite GetBody(int index)
    {
        // Lets the morph sprite of the smallest body state ask for index body.Length and receive
        // the first sprite.
        if (index == body.Length)
        {
            return body[0];
        }
        return body[index];
    }

    public Vector2 GetBodyPos(int index)
    {
        if (index == bodyPos.Length)
        {
            return bodyPos[0];
        }
        return bodyPos[index];
    }

    public Sprite GetShadow(int currentHeadIndex ,int currentBodyIndex)
    {
        // Body states 0 and 1 share a shadow; a closed mouth uses indices 0, 2 and 4 and an open
        // mouth 1, 3 and 5, so an open mouth with body 2 gives shadow[3]. Any other pair logs an
        // error and returns null.
        switch(currentHeadIndex)
        {
            case 0:         // 口が閉じ状態
                switch (currentBodyIndex)
                {
                    case 0:     // 大きい
                    case 1:
                        return shadow[0];
                    case 2:     // 少し小さい
                        return shadow[2];
                    case 3:     // 小さい
                        return shadow[4];
                }
                break;
            case 1:         // 口がひらき状態
                switch (currentBodyIndex)
                {
                    case 0:     // 大きい
                    case 1:
                        return shadow[1];
                    case 2:     // 少し小さい
                        return shadow[3];
                    case 3:     // 小さい
                        return shadow[5];
                }
                break;
        }
        // ERROR
        Debug.LogError("Get Shadow Error");
        return null;
    }
}
