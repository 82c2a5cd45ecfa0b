/*
 * Names every bullet prefab type and holds the sprite frames for the animated enemy bullet. The
 * assetType values double as indexes into BulletManager.bulletAssets. IsPlayerBullet picks out the
 * same seven types that Bullet.GetBulletType treats as player bullets.
 */
using UnityEngine;

public class bullet_assets : MonoBehaviour
{
    /***********************
      生成するべき「タマ」変数

     enum assetType
     **********************/

    // タマ(Prefabだが)
    public enum assetType
    {
        /// <summary>
        /// Marks an unset prefab type; Create rejects it, and bullets set to it log an error.
        /// </summary>
        NONE = -1,
        enbullet1_s,
        enbullet1_l,
        enbullet2_s,
        enbullet2_l,
        enbullet3_s,
        enbullet3_l,
        enbullet4,
        plbullet1_s,
        plbullet1_m,
        plbullet1_l,
        plbullet2_s,
        plbullet2_m,
        plbullet2_l,
        blood_ball,
        op_bullet,
    }

    /// <summary>
    /// enbullet4_animation reads frames 0 to 2 from this array.
    /// </summary>
    public Sprite[] enbullet4;

    private static bullet_assets _instance = null;
    /// <summary>
    /// Found lazily and cached; throws if none is in the scene.
    /// </summary>
    public static bullet_assets Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = UnityEngine.Object.FindObjectOfType<bullet_assets>();

                if (_instance == null)
                {
                    throw new System.Exception("bullet_assetsオブジェクトがシーン中に存在しません");
                }
            }

            return _instance;
        }
    }

    public static bool IsPlayerBullet(bullet_assets.assetType check)
    {
        switch (check)
        {
            //player
            case bullet_assets.assetType.plbullet1_s:
            case bullet_assets.assetType.plbullet1_m:
            case bullet_assets.assetType.plbullet1_l:
            case bullet_assets.assetType.plbullet2_s:
            case bullet_assets.assetType.plbullet2_m:
            case bullet_assets.assetType.plbullet2_l:
            case bullet_assets.assetType.op_bullet:
                return true;
        }
        return false;
    }
}
