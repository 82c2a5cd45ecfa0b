/*
 * Scene singleton holding the four heads' sprite arrays; Instance finds it on first use and throws
 * if the scene has none.
 */
using UnityEngine;

public class boss_c_sprites : MonoBehaviour {

    private static boss_c_sprites _instance = null;
    public static boss_c_sprites Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.FindObjectOfType<boss_c_sprites>();

                if (_instance == null) {
                    throw new System.Exception("boss_c_spritesオブジェクトがシーン中に存在しません");
                }
            }
            return _instance;
        }
    }

    // --------------------------
    // インスタンス変数

    public GameObject foreGroundBossC;
    public Sprite[] head_01;
    public Sprite[] head_02;
    public Sprite[] head_03;
    public Sprite[] head_04;

    /// <summary>
    /// Values index the arrays directly, NORMAL as 0 and DEAD as 1, so each head array needs at
    /// least two entries for DEAD.
    /// </summary>
    public enum Head_Sprite
    {
        NORMAL,
        DEAD,
    }

    public Sprite GetHead01(Head_Sprite sprite)
    {
        return head_01[(int)sprite];
    }

    public Sprite GetHead02(Head_Sprite sprite)
    {
        return head_02[(int)sprite];
    }

    public Sprite GetHead03(Head_Sprite sprite)
    {
        return head_03[(int)sprite];
    }

    public Sprite GetHead04(Head_Sprite sprite)
    {
        return head_04[(int)sprite];
    }

}
