/*
 * Boss enemy on ActorEnemySpecial that drifts along an ActorPath and swaps guns at its nodes.
 * Start records the spawn point and calls Respawn, which sets health from enemy level; each Update
 * then runs the dying sequence, the escape or one step of UpdateMovePath. Path entries are offsets
 * from the previous node, chained through nextPos, and OnDrawGizmos draws the same chain in the
 * editor. Bullet, laser and bomb damage all pass through AddDamage, which also drives the
 * low-health flash.
 */
using UnityEngine;

public class boss_d : ActorEnemySpecial
{

    /// <summary>
    /// Base of the path: Repeat returns nextPos here and the gizmos start from it.
    /// </summary>
    [HideInInspector]
    protected Vector3 startPos;
    /// <summary>
    /// Where the previous segment ended; the current target is this plus the current entry's path.
    /// </summary>
    [HideInInspector]
    protected Vector3 nextPos;

    public ActorPath movePath;

    [HideInInspector]
    protected int pathPointer;
    /// <summary>
    /// Seconds still to wait at the reached node.
    /// </summary>
    [HideInInspector]
    protected float pathTimer;
    /// <summary>
    /// Whether the current entry wants firing, passed to TriggerWeapons.
    /// </summary>
    [HideInInspector]
    protected bool isPathShoot;

    EnemyLowHealthFlash lowHealthFlash;

    public override void Awake()
    {
        // Awakeはサバイバルモードの準備中は、戦艦タイプ・ボス以外は
        // 10秒間 isAwake（起動しない）が trueになっているので、
        // 注意。isAwakeしてたらUpdateしない ex) if (!isAwake) { return; }
        base.Awake();

        // Prefabごとに変更する
        MyEnemyKind = ActorManager.enemyAsset.boss_D;

        // ボスで、Collider.IsTriggerの設定にしてないObjectの名前を表示
        Collider[] childCollider = GetComponentsInChildren<Collider>();
        // Hits arrive only through trigger callbacks, so each non-trigger child collider is logged
        // by name.
        for (int i = 0; i < childCollider.Length; i++)
        {
            if (!childCollider[i].isTrigger)
            {
                Debug.LogError("'" + gameObject.name +
                "'というUnityの敵Objectの  '" +
                childCollider[i].gameObject.name +
                "'  ColliderのIsTriggerはOffなので、Onしてください！");
            }
        }
    }

    public override void Start()
    {
        MyTransform = transform;
        // The spawn point becomes both the path base and the first segment origin.
        startPos = nextPos = MyTransform.localPosition;

        Respawn();

        // ボスのHPを画面に表示
        Ingame_BossUI.UpdateBossHealth(health, maxHealth);

        lowHealthFlash = GetComponent<EnemyLowHealthFlash>();
    }

    public override void UpdateDying()
    {
        base.UpdateDying();	// 消すのは ActorEnemySpecial.UpdateDying
    }

    public override void Update()
    {
        if (!isAwake) { return; }
        if (EventManager.IsEventPause) { return; }

        // 画面外に出たら即死
        if (transform.localPosition.x < - Main.OFFSCREEN_BOUNDARY.x)
        {
            health = 0;
        }

        // Offscreen exit starts dying in the same frame; a path DIE starts it on the next.
        if (health <= 0)
        {
            UpdateDying();
            return;
        }

        // ボス撤退
        if (UpdateBossEscape()) { return; }

        // 横に流れる移動
        UpdateMovePath(defaultEnemyData.speed);
    }

    /// <summary>
    /// Health grows with level: health 1000, health_lvUp 100 and level 3 give 1300, which also
    /// becomes maxHealth for the UI and flash. The boss is placed at nextPos, which also becomes
    /// startPos, and the path restarts at entry 0.
    /// </summary>
    public override void Respawn()
    {
        SetParam();
        speed = defaultEnemyData.speed;	// 撤退 (UpdateBossEscape) の速さ
        health = defaultEnemyData.health + (defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel);
        maxHealth = health;

        transform.localPosition = startPos = nextPos;

        pathPointer = 0;
    }

    /// <summary>
    /// Bomb damage takes the same route so the low-health flash stays in step.
    /// </summary>
    public override void AddBossBombDamage(float damage)
    {
        AddDamage(damage);
    }

    /// <summary>
    /// Base applies damage first; then the ratio goes to the flash, e.g. 300 of 1200 gives 0.25.
    /// </summary>
    public override void AddDamage(float damage)
    {
        base.AddDamage(damage);
        lowHealthFlash.SetHealthRate(health / maxHealth);
    }


    //---
    // 当たり判定はそれぞれのhandに付いているため、
    // health == 0 で当たり判定は消えない
    // それぞれのhandでhealthの判定を行う

    public override void OnTriggerEnter(Collider other)
    {
        if (health <= 0) { return; }    // 当たり判定が消えていないので

        Bullet bulletEl = other.GetComponent<Bullet>();
        if (bulletEl)
        {
            if (bulletEl.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                AddDamage(bulletEl.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                BulletManager.DestroySelf(bulletEl);
            }
        }
    }

    public override void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause) { return; }
        if (health <= 0) { return; }    // 当たり判定が消えていないので

        Muzzle_PlayerLaser playerLaserMuzzle = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (playerLaserMuzzle)
        {
            // まったり1.0秒間プレイヤーメインレーザーを照射した時に仕留められるレーザーダメージ
            AddDamage(playerLaserMuzzle.damage * Time.deltaTime * 0.5f);
        }
    }

    /// <summary>
    /// Game_Over is the only event handled, and only with a log line.
    /// </summary>
    public override void OnGameEvent(EventManager.GameEvent e)
    {
        switch (e)
        {
            case EventManager.GameEvent.Game_Over:
                Debug.Log(gameObject.name + " sees a Game Over");
                break;
        }
    }

    /// <summary>
    /// Takes the current position as path base, restarts at entry 0 and copies the first entry's
    /// wait and shoot flag; with no path data it waits 0 and fires. maxHealth is reset to current
    /// health.
    /// </summary>
    void SetDefaultPathValues()
    {
        startPos = transform.localPosition;
        pathPointer = 0;
        maxHealth = health;

        if (movePath != null && movePath.pathData != null && movePath.pathData.Length > 0)
        {
            pathTimer = this.movePath.pathData[0].eventTime;
            isPathShoot = this.movePath.pathData[0].isShoot;
        } else
        {
            pathTimer = 0.0f;
            isPathShoot = true;
        }
        TriggerWeapons(isPathShoot);
    }

    /// <summary>
    /// Draws the path by adding each offset to a running node position, as UpdateMovePath does:
    /// cyan cubes for WAIT, magenta cubes for effect nodes, yellow spheres for plain nodes, white
    /// lines between, and a green line back to the first node on REPEAT.
    /// </summary>
    void OnDrawGizmos()
    {
        if (movePath == null || movePath.pathData.Length == 0)
            return;

        // Before the boss wakes, the drawing follows its current position so it moves with the
        // object while placing it.
        if (!isAwake) { startPos = transform.localPosition; }

        ActorPath.PathData[] pathArray = movePath.pathData;
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(startPos, 0.1f);
        if (pathArray.Length > 1)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawLine(startPos, startPos + pathArray[0].path);
        }

        // Example: start (0,0,0) with offsets (1,0,0) and (0,2,0) puts nodes at (1,0,0) and
        // (1,2,0).
        Vector3 prevNodePosition = startPos;

        // 移動させるたびに、緑色の球を表示させる
        for (int i = 0; i < pathArray.Length; i++)
        {
            switch (pathArray[i].moveEvent)
            {
                case (ActorPath.MoveEvent.WAIT):
                    Gizmos.color = Color.cyan;
                    Gizmos.DrawCube(prevNodePosition + pathArray[i].path, new Vector3(0.1f, 0.1f, 0.1f));
                    break;
                case (ActorPath.MoveEvent.MOVE_EFFECT_OFF):
                case (ActorPath.MoveEvent.MOVE_EFFECT_ON):
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawCube(prevNodePosition + pathArray[i].path, new Vector3(0.1f, 0.1f, 0.1f));
                    break;
                case (ActorPath.MoveEvent.NONE):
                    Gizmos.color = Color.yellow;
                    Gizmos.DrawSphere(prevNodePosition + pathArray[i].path, 0.1f);
                    break;
            }

            prevNodePosition += pathArray[i].path;

            if (i < pathArray.Length - 1)
            {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(prevNodePosition, prevNodePosition + pathArray[i + 1].path);
            }

            // Pathの最後のポイントであった場合かつ
            // パスが設定されていて（NONEではない）、
            // 終了イベント設定が「Repeat（初期位置に戻ってきてまたMoveEventがスタート）」の場合は、
            // 初期位置に戻ってくる
            if (i == pathArray.Length - 1 && movePath.finalEvent == ActorPath.MoveFinalEvent.REPEAT)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawLine(prevNodePosition, startPos + pathArray[0].path);
            }
        }
    }

    /// <summary>
    /// Shifts a path's gun by boss difficulty. Normal entries step back 1 and Hard entries 2 first,
    /// so a Normal entry at difficulty 1 or a Hard one at difficulty 2 returns itself, while at
    /// difficulty 0 each returns the entry that many places earlier; other guns just add the
    /// difficulty.
    /// </summary>
    enemy_guns.enemyGun_Type GetGunDifficulty(enemy_guns.enemyGun_Type currentGun)
    {
        switch (currentGun)
        {
            case enemy_guns.enemyGun_Type.Boss_D_Normal_RotateWay:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_CircleMultiWay:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_Rockets:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_Burst:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_16Spread_Up:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_16Spread_Down:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_RotateWay_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_CircleMultiWay_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_Rockets_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_Burst_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_16Spread_Up_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Normal_16Spread_Down_bakabon:
                return currentGun - 1 + ActorEnemySpecial.GetBossDifficulty();

            case enemy_guns.enemyGun_Type.Boss_D_Hard_RotateWay:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_CircleMultiWay:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_Rockets:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_Burst:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_16Spread_Up:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_16Spread_Down:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_RotateWay_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_CircleMultiWay_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_Rockets_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_Burst_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_16Spread_Up_bakabon:
            case enemy_guns.enemyGun_Type.Boss_D_Hard_16Spread_Down_bakabon:
                return currentGun - 2 + ActorEnemySpecial.GetBossDifficulty();

            default:
                return currentGun + ActorEnemySpecial.GetBossDifficulty();
        }
    }

    /// <summary>
    /// Moves toward the current node at speed units per second, e.g. speed 2 over a 0.016 s frame
    /// covers 0.032; the default 0 leaves the boss still. Within 0.01 of the node it counts down
    /// the wait, then starts the next entry from where the boss stands or applies the final event.
    /// Nothing happens without a movePath.
    /// </summary>
    public void UpdateMovePath(float speed = 0)
    {
        if (movePath)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, movePath.pathData[pathPointer].path + nextPos, speed * Time.deltaTime);
            if (Main.IsNearlyVector(transform.localPosition, movePath.pathData[pathPointer].path + nextPos, 0.01f))
            {

                // パスにイベントが設定されていた場合、イベントを起動する
                switch (movePath.pathData[pathPointer].moveEvent)
                {
                    case ActorPath.MoveEvent.NONE:
                        // 待機時間は実質0
                        pathTimer = 0.0f;
                        break;
                    case ActorPath.MoveEvent.WAIT:
                    default:
                        break;
                }

                // 待機時間が0以下になったら、次の位置に移動を始める
                pathTimer -= Time.deltaTime;
                if (pathTimer <= 0.0f)
                {
                    pathTimer = 0;
                    // 現在の経路が、経路配列の最大の長さより小さければ
                    if (pathPointer < movePath.pathData.Length - 1)
                    {
                        // The reached position becomes the origin for the next offset.
                        nextPos = transform.localPosition;
                        pathPointer++;
                        pathTimer = this.movePath.pathData[pathPointer].eventTime;
                        isPathShoot = this.movePath.pathData[pathPointer].isShoot;

                        // 武器が設定されていたらそれに変える
                        if (movePath.pathData[pathPointer].enemyGun != enemy_guns.enemyGun_Type.NONE)
                        {
                            // 発数指定が「0以下の場合」は、撃ち続ける
                            int noOfround = movePath.pathData[pathPointer].noOfRounds;
                            // A count of 0 is stored as -1 for the muzzle.
                            if (noOfround == 0) { noOfround = -1; }

                            // Shotを撃てる武器だけ
                            Muzzle_Shot gunMuzzle = enemy_guns.Instance.GetEnemyGun(hand.gameObject, GetGunDifficulty(movePath.pathData[pathPointer].enemyGun)).GetComponent<Muzzle_Shot>();
                            // Guns without a Muzzle_Shot get no trigger or round count.
                            if (gunMuzzle)
                            {
                                gunMuzzle.TriggerWeapon(true, movePath.pathData[pathPointer].shootDelay);
                                gunMuzzle.noOfRounds = noOfround;
                            }
                        }

                        // 移動経路ごとに、最大発数が設定されていた場合はそれを適用
                        TriggerWeapons(isPathShoot);
                    }
                    else
                    {
                        // At the last entry, WAIT leaves the boss there and, with pathTimer held
                        // at 0, re-enters here each frame; REPEAT restarts from startPos; DIE
                        // zeroes health so the next Update starts dying.
                        switch (movePath.finalEvent)
                        {
                            case ActorPath.MoveFinalEvent.WAIT:
                                break;
                            // 繰り返し
                            case ActorPath.MoveFinalEvent.REPEAT:
                                nextPos = startPos;
                                pathPointer = 0;
                                pathTimer = this.movePath.pathData[pathPointer].eventTime;
                                isPathShoot = this.movePath.pathData[pathPointer].isShoot;
                                TriggerWeapons(isPathShoot);
                                break;
                            // 死ぬ
                            case ActorPath.MoveFinalEvent.DIE:
                                health = 0;
                                break;
                        }
                    }
                }
            }
        }
    }
}
