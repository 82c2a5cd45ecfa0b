/*
 * A bullet that can steer toward a target. After an initial delay it spends a limited time turning
 * toward the player (for enemy bullets) or the nearest enemy (for player bullets), then flies
 * straight. It replaces the base Init and Update, so it gets no difficulty speed scaling, no spray
 * and no lifetime countdown, and it leaves only through its own bounds check. Its health serves as
 * hit points that player bullets and lasers wear down.
 */
using UnityEngine;

public class Bullet_Homing : Bullet
{
    public static ActorBase GetNearestActor(BULLET_TYPE bulletType, Vector3 localPosition)
    {
        switch (bulletType)
        {
            case BULLET_TYPE.ENEMY:
                return ActorManager.Instance.player;
            case BULLET_TYPE.PLAYER:
                return ActorManager.Instance.GetNearestEnemy(localPosition);
        }
        return null;
    }

    private ActorBase GetNearestActor()
    {
        return GetNearestActor(currentBulletData.bulletType, this.transform.localPosition);
    }

    [System.Serializable]
    public class BulletHomingData
    {
        public float homingDelay;
        public float turnSpeed = 1;
        public float homingTime = 5;
    }

    public BulletHomingData bulletHomingData;

    private ActorBase aimActor;
    private float homingTime;
    private float startHomingDelay;

    public override void Awake()
    {
        base.Awake();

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

    public override void Init(Vector3 _rot, float _speed)
    {
        rot = _rot;
        speed = _speed;
        // Both timers are copied from the serialized settings so that each bullet counts down its
        // own values.
        startHomingDelay = bulletHomingData.homingDelay;
        homingTime = bulletHomingData.homingTime;
    }

    /// <summary>
    /// Measures the direction from aimPos to localPos, not the reverse: localPos (0,0) with aimPos
    /// (1,0) gives atan2(0, -1) = 180 degrees.
    /// </summary>
    public static float GetDegreeAngle(Vector3 localPos, Vector3 aimPos)
    {
        var distanceFromCenter = new Vector3(localPos.x - aimPos.x, localPos.y - aimPos.y, 0);
        return Mathf.Atan2(distanceFromCenter.y, distanceFromCenter.x) * Mathf.Rad2Deg;
    }

    public static Vector3 GetDegreeAngleAsVector3(Vector3 localPos, Vector3 aimPos)
    {
        var distanceFromCenter = new Vector3(localPos.x - aimPos.x, localPos.y - aimPos.y, 0);
        return new Vector3(0, 0, Mathf.Atan2(distanceFromCenter.y, distanceFromCenter.x) * Mathf.Rad2Deg);
    }

    protected override void Update()
    {
        if (EventManager.IsEventPause) return;

        if (startHomingDelay > 0)
        {
            startHomingDelay -= Time.deltaTime;
        }
        else
        {
            startHomingDelay = 0f;

            if (homingTime <= 0)
            {
                homingTime = 0;
            }
            else
            {
                homingTime -= Time.deltaTime;

                // A target is looked up only when none is held, including after the held one is
                // destroyed, so it is not re-chosen every frame.
                if (!aimActor)
                {
                    aimActor = GetNearestActor();
                }

                if (aimActor)
                {
                    var distance = aimActor.transform.position - transform.position;
                    float rotateTowardsTurnSpeed = bulletHomingData.turnSpeed * Time.deltaTime;
                    // Turns at most turnSpeed × deltaTime radians per frame toward the target with
                    // a zero magnitude change, so the length of rot, and with it the speed, stays
                    // the same.
                    rot = Vector3.RotateTowards(rot, distance, rotateTowardsTurnSpeed, 0.0f);

                    // The angle runs from the next position back to the current one, opposite to
                    // travel, so 180 is added: moving along +x gives 180 + 180 = 360, facing +x.
                    var deg = GetDegreeAngle(transform.localPosition, transform.localPosition + rot * (Time.deltaTime * speed));
                    transform.localEulerAngles = new Vector3(0, 0, deg + 180);
                }
            }
        }

        transform.localPosition += rot * (Time.deltaTime * speed);

        Vector3 localPosition = transform.localPosition;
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
    }

    void AddDamage(float damage)
    {
        // defaultBulletData is the same object as currentBulletData, so this lowers the health
        // both share.
        defaultBulletData.health -= damage;
        if (defaultBulletData.health <= 0)
        {
            EffectManager.Instance.Create(EFFECT_ASSET_TYPE.explosion07_small, transform.localPosition, transform.localEulerAngles, string.Empty);
            BulletManager.DestroySelf(this);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        var bullet = other.GetComponent<Bullet>();
        if (bullet)
        {
            // A player bullet deals its damage times the player's attack multiplier and is
            // destroyed with a hit effect; enemy bullets do nothing here.
            if (bullet.currentBulletData.bulletType == BULLET_TYPE.PLAYER)
            {
                AddDamage(bullet.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                BulletManager.DestroySelf(bullet, true);
            }
        }
        else
        {
            var laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
            if (laser)
            {
                // A laser parent is checked only for colliders without a Bullet. Laser damage is
                // scaled by deltaTime, so it counts per second.
                AddDamage(laser.damage * Time.deltaTime);
            }
        }
    }

    // レーザーは重なっている間、毎フレーム当たる (入った時は OnTriggerEnter)
    public void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause) return;

        var laser = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (laser)
        {
            AddDamage(laser.damage * Time.deltaTime);
        }
    }
}
