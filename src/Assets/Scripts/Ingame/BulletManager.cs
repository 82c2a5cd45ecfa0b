/*
 * Spawns bullets from prefabs and keeps two static registries, one for player bullets and one for
 * enemy bullets, through which every removal goes. Create instantiates the prefab for an asset
 * type under this object and registers it by the type its Awake assigned. It then optionally
 * overrides the damage and only after that calls Init. DestroySelf and the destroy-all helpers
 * take a bullet out of its list before destroying its GameObject. Awake recreates both lists, so
 * each new manager starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    [Serializable]
    public class RectRange
    {
        [SerializeField]
        public float left;
        [SerializeField]
        public float right;
        [SerializeField]
        public float top;
        [SerializeField]
        public float bottom;
    }

    [SerializeField]
    private RectRange _shotEnableRange;

    public GameObject[] bulletAssets;

    private static List<Bullet> playerBulletList;
    private static List<Bullet> enemyBulletList;

	// == 難易度 ==
	public float bullet_easySpeed = 0.8f;
	/// <summary>
	/// Bullet.Init multiplies enemy bullet speed by these values. Start replaces all three with
	/// IngameParamManager's values when that returns a parameter set.
	/// </summary>
	public float bullet_normalSpeed = 1.0f;
	public float bullet_hardSpeed = 1.2f;
	// ========

    private static BulletManager _instance = null;
    /// <summary>
    /// Found lazily in the scene and cached; throws if no BulletManager exists.
    /// </summary>
    public static BulletManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<BulletManager>();
                if (_instance == null)
                {
                    throw new Exception("BulletManagerオブジェクトがシーン中に存在しません");
                }
            }

            return _instance;
        }
    }

    public RectRange ShotEnableRange
    {
        get
        {
            return _shotEnableRange;
        }
    }
    /// <summary>
    /// Bullets are placed 0.2 units toward negative z. Create then sets each collider's local
    /// centre z to +0.2, which at unit scale puts the hit volume back on the original plane and
    /// overwrites any centre z set on the prefab.
    /// </summary>
    private readonly Vector3 OFFSET_Z = new Vector3(0, 0, -0.2f);

    void Awake()
    {
        playerBulletList = new List<Bullet>();

        enemyBulletList = new List<Bullet>();
    }

    void Start()
    {
        var bulletParam = IngameParamManager.GetEnemyBulletParam();
        if(bulletParam != null)
        {
            this.bullet_easySpeed = bulletParam.SpeedEasy;
            bullet_normalSpeed = bulletParam.SpeedNormal;
            bullet_hardSpeed = bulletParam.SpeedHard;
        }
    }

    public void Create(bullet_assets.assetType shot, Vector3 pos, Vector3 rot, float currentAngle, float speed, string name, int damage = -1, string debug = "")
    {
        if (shot == bullet_assets.assetType.NONE)
        {
            Debug.LogError(
                "'" + name + "'の'" + debug + "' Bullet Asset設定はなかった。nameでBulletAssetTypeを設定してください。Bullet AssetはNONEではなく、'"
                    + debug + "'かもしれない？多分 [Bullet(Script)などの変数]");
            return;
        }

        // bulletAssets is indexed by the enum value, so its order must match assetType starting
        // with enbullet1_s at 0; NONE (-1) was rejected just above.
        if ((int)shot >= bulletAssets.Length)
        {
            Debug.LogError("現在のShotは配列以外、Assetを取っているところ。BulletManagerのところを見てください。");
            return;
        }

        GameObject instance = Instantiate(this.bulletAssets[(int)shot]) as GameObject;
        instance.name = name + " - " + instance.name;
        instance.transform.parent = transform;
        instance.transform.localPosition = pos + OFFSET_Z;
        instance.transform.localEulerAngles = new Vector3(0, 0, currentAngle);

        var sphereCollider = instance.GetComponent<SphereCollider>();
        if(sphereCollider)
        {
            sphereCollider.center = new Vector3(sphereCollider.center.x, sphereCollider.center.y, -OFFSET_Z.z);
        }

        var boxCollider = instance.GetComponent<BoxCollider>();
        if (boxCollider)
        {
            boxCollider.center = new Vector3(boxCollider.center.x, boxCollider.center.y, -OFFSET_Z.z);
        }

        var spRenderer = instance.GetComponent<SpriteRenderer>();
        if (spRenderer)
        {
            spRenderer.sortingOrder = -1;
        }

        var bullet = instance.GetComponent<Bullet>();
        if (bullet == null)
        {
            Debug.LogError("Bullet発生失敗！");
            return;
        }

        // The type was set in Bullet.Awake, which Unity runs during Instantiate for an active
        // prefab. Only player shots play the shot sound.
        switch (bullet.currentBulletData.bulletType)
        {
            case Bullet.BULLET_TYPE.ENEMY:
                enemyBulletList.Add(bullet);
                break;
            case Bullet.BULLET_TYPE.PLAYER:
                SoundManager.PlaySEWithSeNo(SeNo._03_SHOT, 0f, 1f, false, true);
                playerBulletList.Add(bullet);
                break;
        }

        // The default of -1, or any value up to 0, keeps the prefab's damage.
        if (0 < damage)
        {
            bullet.currentBulletData.damage = damage;
        }

        bullet.Init(rot, speed);
    }


    /// <summary>
    /// Only player bullets spawn a hit effect, and only when hit_effect is true; enemy bullets are
    /// removed without one.
    /// </summary>
    public static void DestroySelf(Bullet bullet, bool hit_effect = true)
    {
        switch (bullet.currentBulletData.bulletType)
        {
            case Bullet.BULLET_TYPE.ENEMY:
                DestroyBulletFromList(bullet, enemyBulletList);
                break;
            case Bullet.BULLET_TYPE.PLAYER:
                if (hit_effect)
                {
                    EffectManager.Instance.Create(EFFECT_ASSET_TYPE.hitEffect, bullet.transform.localPosition, Vector3.zero, string.Empty);
                }
                DestroyBulletFromList(bullet, playerBulletList);
                break;
        }
    }

    /// <summary>
    /// Searches linearly by reference; the first match is removed and its GameObject destroyed, and
    /// a bullet absent from the list is neither removed nor destroyed.
    /// </summary>
    private static void DestroyBulletFromList(Bullet bullet, List<Bullet> bulletList)
    {
        for (int i = 0; i < bulletList.Count; i++)
        {
            if (bullet == bulletList[i])
            {
                bulletList.RemoveAt(i);
                Destroy(bullet.gameObject);
                return;
            }
        }
    }

    public static void DestroyAllPlayerBullets()
    {
        if (playerBulletList == null)
        {
            return;
        }

        int cnt = 0;
        while (cnt < 2000)
        {
            if (playerBulletList.Count == 0)
            {
                break;
            }

            // Removes the head entry on each pass until the list is empty.
            DestroyBulletFromList(playerBulletList[0], playerBulletList);
        }
    }

    public static void DestroyAllEnemyBullets()
    {
        if (enemyBulletList == null)
        {
            return;
        }

        int cnt = 0;
        while (cnt < 2000)
        {
            if (enemyBulletList.Count <= 0) break;
            // A head entry that compares equal to null, as a destroyed bullet does under Unity's
            // equality, ends the loop and leaves it and any later entries in the list.
            if (enemyBulletList[0] == null) break;

            DestroyBulletFromList(enemyBulletList[0], enemyBulletList);
        }
    }

    void Update()
    {
    }
}
