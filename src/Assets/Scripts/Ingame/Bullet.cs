/*
 * Base behaviour for a straight-flying bullet spawned by BulletManager. Awake classifies the
 * bullet as player or enemy from its asset type. Init takes the direction and speed, then applies
 * difficulty scaling and spray. Update moves the bullet each frame and removes it through
 * BulletManager once it leaves the screen or its health, used here as remaining lifetime in
 * seconds, runs out. currentBulletData and defaultBulletData refer to the same object, so a change
 * through either is seen by both.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public BulletData defaultBulletData;

    [HideInInspector]public BulletData currentBulletData;

    [System.Serializable]
    public class BulletData
    {
        [HideInInspector]public BULLET_TYPE bulletType;
        public int damage = 10;
        public bool isSprayShot = false;
        /// <summary>
        /// BoundaryAndTimeCheck counts this down by Time.deltaTime, so the default of 5 lets a
        /// bullet live five seconds; Bullet_Homing uses it as hit points instead.
        /// </summary>
        public float health = 5;
    }

    public bullet_assets.assetType bulletAsset = bullet_assets.assetType.NONE;

    // MuzzleControllerのスクリプトからの方向+スピード
    protected Vector3 rot;
    protected float speed;
    private MuzzleBase __parentMuzzle;
    private MuzzleBase ParentMuzzle
    {
        get
        {
            if (__parentMuzzle == null)
            {
                GameObject parent = transform.parent.gameObject;
                if (parent)
                {
                    __parentMuzzle = parent.GetComponent<MuzzleBase>();
                }

                if (!__parentMuzzle)
                {
                    Debug.LogError(gameObject.name + " parentMuzzleBase見つからない");
                }
            }
            return __parentMuzzle;
        }
    }

    /// <summary>
    /// Must agree with bullet_assets.IsPlayerBullet. NONE is logged and treated as a player bullet,
    /// and every other asset, including blood_ball, is an enemy bullet.
    /// </summary>
    private BULLET_TYPE GetBulletType()
    {
        switch (bulletAsset)
        {
            case bullet_assets.assetType.plbullet1_s:
            case bullet_assets.assetType.plbullet1_m:
            case bullet_assets.assetType.plbullet1_l:
            case bullet_assets.assetType.plbullet2_s:
            case bullet_assets.assetType.plbullet2_m:
            case bullet_assets.assetType.plbullet2_l:
            case bullet_assets.assetType.op_bullet:
                return BULLET_TYPE.PLAYER;
            case bullet_assets.assetType.NONE:
                Debug.LogError("BulletInit失敗！");
                return BULLET_TYPE.PLAYER;
            default:
                return BULLET_TYPE.ENEMY;
        }
    }

    //タマの種類
    public enum BULLET_TYPE
    {
        PLAYER,
        ENEMY
    }

    public virtual void Awake()
    {
        defaultBulletData.bulletType = GetBulletType();
        currentBulletData = defaultBulletData;

        if (bulletAsset == bullet_assets.assetType.NONE)
        {
            Debug.LogError("'" + gameObject.name + "'というUnityのBulletAssetはNONEなので、そのObjectを選択して、Typeを設定してください！");
        }

        if (GetComponent<Collider>() == null)
        {
            Debug.LogError("'" + gameObject.name + "'というUnityのBulletAssetはColliderはないので、Component/Physics/SphereCollider/BoxColliderで追加してください！");
        }
    }

    public virtual void Init(Vector3 _rot, float _speed)
    {
        rot = _rot;
        speed = _speed;
        if (defaultBulletData.bulletType == BULLET_TYPE.ENEMY)
        {
			// Only enemy bullets are scaled, and a difficulty outside these three cases leaves the
			// speed as given; for example, speed 10 on hard with the default 1.2 becomes 12.
			switch ((ActorManager.enemyDifficulty)ActorManager.Instance.GetDifficulty())
			{
				case ActorManager.enemyDifficulty.easy:
					speed = _speed * BulletManager.Instance.bullet_easySpeed;
					break;
				case ActorManager.enemyDifficulty.normal:
					speed = _speed * BulletManager.Instance.bullet_normalSpeed;
					break;
				case ActorManager.enemyDifficulty.hard:
					speed = _speed * BulletManager.Instance.bullet_hardSpeed;
					break;
			}
        }

        if (defaultBulletData.isSprayShot)
        {
            // Uses the already scaled speed and nudges only x and y of the direction, so speed 30
            // gives offsets within ±2. rot is not renormalised afterwards.
            var sprayValue = speed / 15;
            rot += new Vector3(Random.Range(-sprayValue, sprayValue), Random.Range(-sprayValue, sprayValue), 0);
        }
    }

    protected void BoundaryAndTimeCheck()
    {
        Vector3 localPosition = transform.localPosition;
        // The horizontal limits get one extra unit of margin and the vertical ones none. Several
        // checks can fire in one frame; after the first, DestroyBulletFromList no longer finds the
        // bullet and does nothing.
        if (localPosition.x < -(Main.OFFSCREEN_BOUNDARY.x + 1f))
        {
            BulletManager.DestroySelf(this, false);
        }
        if (localPosition.x > Main.OFFSCREEN_BOUNDARY.x + 1f)
        {
            BulletManager.DestroySelf(this, false);
        }
        if (localPosition.y > Main.OFFSCREEN_BOUNDARY.y)
        {
            BulletManager.DestroySelf(this, false);
        }
        if (localPosition.y < -Main.OFFSCREEN_BOUNDARY.y)
        {
            BulletManager.DestroySelf(this, false);
        }

        if (currentBulletData != null)
        {
            currentBulletData.health -= Time.deltaTime;
            if (currentBulletData.health <= 0)
            {
                BulletManager.DestroySelf(this, false);
            }
        }
    }

    protected virtual void Update()
    {
        if (EventManager.IsEventPause) return;

        transform.localPosition += rot * speed * Time.deltaTime;
        BoundaryAndTimeCheck();
    }
}
