/*
 * Drives a four-stage boss whose body shrinks each time the health for one stage runs out. Update
 * passes each frame to BodyUpdate, a state machine over currentPattern: the boss flies in, then
 * bounces diagonally while spinning, which is the only phase in which it can be hit. After a stage
 * is emptied it glides back, fires mouth lasers from per-difficulty settings, blinks between body
 * sprites, drops one body size and resumes bouncing. AddDamage, also reached from boss_e_collider,
 * advances fatnessWave and starts the defeat phase, while RefreshHeadAndBody pulls sprites,
 * offsets and collider radius for the current head and body state from the boss_e_sprites
 * singleton.
 */
using UnityEngine;

public class boss_e : ActorEnemySpecial
{
    /// <summary>
    /// FlyDown runs once, then the phases repeat as DiagonalBouncing, WaveDefeated, FatnessReduce,
    /// LaserBeam and back to DiagonalBouncing; BodyUpdate performs every transition.
    /// </summary>
    public enum boss_e_move_pattern
    {
        FlyDown,             // 飛び込み
        DiagonalBouncing,    // 斜めに跳ね跳ぶ
        WaveDefeated,      // 撃破される波動
        FatnessReduce,       // 肥満化
        LaserBeam,           // レーザービーム
    };
    public readonly Vector3 FlyDownStartPos = new Vector3(3.5f, 7.5f, 0f);
    /// <summary>
    /// Point the boss glides back to during FatnessReduce, starting from DefeatedPos.
    /// </summary>
    public readonly Vector3 FlyDownEndPos = new Vector3(3.5f, -0.5f, 0f);

    /// <summary>
    /// Position captured when a stage ends, used as the start of the FatnessReduce glide.
    /// </summary>
    private Vector3 DefeatedPos = Vector3.zero;

    // disable edit in inspector 
    private Transform container;
    /// <summary>
    /// Never set in Awake, so it starts at the enum default, FlyDown.
    /// </summary>
    private boss_e_move_pattern currentPattern;

    // レーザ弾設定データ
    private Muzzle_EnemyLaser laserAsset;

    [System.Serializable]
    private class MouthLaserSetting
    {
        [SerializeField] public float angle;       // 発射角度
        [SerializeField] public float delay;       // 発射するまでの時間
    };

    [System.Serializable]
    private class MouthLaserSettingArray
    {
        /// <summary>
        /// Pattern1, Pattern2 and Pattern3 are chosen for fatnessWave 1, 2 and 3, that is after the
        /// first, second and third emptied stage.
        /// </summary>
        [SerializeField] public MouthLaserSetting[] Pattern1;      // パータ―ン１
        [SerializeField] public MouthLaserSetting[] Pattern2;      // パータ―ン２
        [SerializeField] public MouthLaserSetting[] Pattern3;      // パータ―ン３
    };

    /// <summary>
    /// CreateLaserBeams picks one of these three sets for GetBossDifficulty 0, 1 or 2.
    /// </summary>
    [SerializeField] private MouthLaserSettingArray EasyLaserSetting;             // 簡単レーブレーザー発射設定データ
    [SerializeField] private MouthLaserSettingArray NormalLaserSetting;           // 普通レーブレーザー発射設定データ
    [SerializeField] private MouthLaserSettingArray HardLaserSetting;             // 難しいレーブレーザー発射設定データ

    // 頭用
    private SpriteRenderer headSprite;
    private SpriteRenderer headShadowSprite;
    private Image_WobbleEffect wobbleEffect;

    /// <summary>
    /// The integer values index GetHead, headPos and shadowPos in boss_e_sprites, so this order
    /// must match those arrays.
    /// </summary>
    private enum head_state
    {
        MOUTH_CLOSE,
        MOUTH_OPEN
    };
    private head_state currentHeadState;

    // 胴体用
    private SpriteRenderer bodySprite;
    private SpriteRenderer bodyMorphSprite;
    private SphereCollider bodyCollider;

    /// <summary>
    /// The integer values index the body sprites, bodyPos, bodyColliderSize and containerPos;
    /// LaserBeam increments the state once per emptied stage, so it reaches BODY_VERY_THIN after
    /// three stages.
    /// </summary>
    private enum body_state
    {
        BODY_VERY_FAT,
        BODY_FAT,
        BODY_THIN,
        BODY_VERY_THIN
    };
    private body_state currentBodyState;

    /// <summary>
    /// Phase clock, reset on each transition; FlyDown and FatnessReduce clamp it at 1.5 and
    /// LaserBeam at 3. The transitions test for exact equality with the clamp value, so the clamps
    /// must stay.
    /// </summary>
    private float moveTimer;
    private int frameIndex;
    /// <summary>
    /// Runs from 0 up to 0.4 and wraps, driving the cross-fade blink between bodySprite and
    /// bodyMorphSprite.
    /// </summary>
    private float frameTimer;

    //　全体用
    private Vector3 moveDir;
    /// <summary>
    /// Spin in degrees about z, kept below 360 while bouncing.
    /// </summary>
    private float rotateAngle;
    private float rotateSpeed;
    /// <summary>
    /// Added to rotateSpeed every second while bouncing, scaled by the stage's fatnessBoost.
    /// </summary>
    private float rotateSpeedAccel = 300f;
    private float rotateSpeedMax = 600f;
    /// <summary>
    /// Count of emptied stages, from 0 to 4; it indexes the five-entry fatnessBoost and selects the
    /// laser pattern. Example: after two stages it is 2, so bouncing speed and spin acceleration
    /// are multiplied by 1.5.
    /// </summary>
    private int fatnessWave = 0;

    // 肥大化補正倍率
    private readonly float[] fatnessBoost = { 1f, 1.25f, 1.5f, 1.75f, 1f };
    // 跳ね返り上限の座標
    [SerializeField]
    private Vector2 bounceBoundary = new Vector2(6.5f, 3.5f);

    public enum boss_e_parts
    {
        HEAD,               // 頭
        BODY                // 体
    }

    #region 頭用
    // 頭の初期化
    private void HeadInit()
    {
        // HeadInit must run before BodyInit, because BodyInit looks up its children under this
        // container.
        container = transform.FindChild("container");

        headSprite = container.FindChild("head").GetComponent<SpriteRenderer>();
        wobbleEffect = headSprite.GetComponent<Image_WobbleEffect>();
        wobbleEffect.enabled = false;

        headShadowSprite = container.FindChild("head_shadow").GetComponent<SpriteRenderer>();

        currentHeadState = head_state.MOUTH_CLOSE;
    }

    /// <summary>
    /// Reapplies every sprite, local offset and the collider radius from boss_e_sprites for the
    /// current head and body state. bodyMorphSprite gets the next smaller body at alpha 0 so the
    /// blink can fade into it, and resetting both colours here ends any blink in progress.
    /// </summary>
    private void RefreshHeadAndBody()
    {
        headSprite.sprite = boss_e_sprites.Instance.GetHead((int)currentHeadState);
        headSprite.transform.localPosition = boss_e_sprites.Instance.headPos[(int)currentHeadState];

        // 口がひらきのとき
        if (currentHeadState == head_state.MOUTH_OPEN)
        {
            wobbleEffect.enabled = true;
            // 鼻血表示
            headSprite.transform.FindChild("noseBleed_l").gameObject.SetActive(true);
            headSprite.transform.FindChild("noseBleed_r").gameObject.SetActive(true);
        }
        else
        {
            wobbleEffect.enabled = false;
            // 鼻血非表示
            headSprite.transform.FindChild("noseBleed_l").gameObject.SetActive(false);
            headSprite.transform.FindChild("noseBleed_r").gameObject.SetActive(false);
            // WobbleEffect拡大率をリセット
            headSprite.transform.localScale = Vector3.one;
        }

        headShadowSprite.sprite = boss_e_sprites.Instance.GetShadow((int)currentHeadState, (int)currentBodyState);
        headShadowSprite.transform.localPosition = boss_e_sprites.Instance.shadowPos[(int)currentHeadState];

        // 胴体更新
        bodySprite.sprite = boss_e_sprites.Instance.GetBody((int)currentBodyState);
        bodySprite.color = Color.white;
        bodySprite.transform.localPosition = boss_e_sprites.Instance.GetBodyPos((int)currentBodyState);
        // At BODY_VERY_THIN this index is 4; GetBody and GetBodyPos return entry 0 when the index
        // equals the array length.
        bodyMorphSprite.sprite = boss_e_sprites.Instance.GetBody((int)currentBodyState + 1);
        bodyMorphSprite.color = new Color(1, 1, 1, 0);
        bodyMorphSprite.transform.localPosition = boss_e_sprites.Instance.GetBodyPos((int)currentBodyState + 1);
        // ダメージ判定更新
        bodyCollider.radius = boss_e_sprites.Instance.bodyColliderSize[(int)currentBodyState];
    }
    #endregion

    #region 体用
    // 体の初期化
    private void BodyInit()
    {
        bodySprite = container.FindChild("body").GetComponent<SpriteRenderer>();
        bodyMorphSprite = container.FindChild("body_morph").GetComponent<SpriteRenderer>();
        bodyCollider = bodySprite.GetComponent<SphereCollider>();

        currentBodyState = body_state.BODY_VERY_FAT;
    }
    #endregion

    #region 全体用
    // あたり判定判断
    public bool isHittable
    {
        get
        {
            // Hits are accepted only while bouncing and neither dead nor invincible; every other
            // phase, FlyDown included, rejects them.
            if (IsDead() || isInvincible)
            {
                return false;
            }

            switch (currentPattern)
            {
                case boss_e_move_pattern.DiagonalBouncing:
                    return true;
                default:
                    break;
            }
            return false;
        }
    }

    // 移動方向の初期化
    private void GenerateNextStartMoveAngle()
    {
        // Picks 225 or 315 degrees with up to 25 degrees of jitter, with x = sin and y = cos, so
        // both give a negative x. For example 225 gives (-0.71, -0.71), heading left and down, and
        // 315 gives (-0.71, 0.71), heading left and up.
        float angleOffset = Random.Range(-25f, 25f);
        float angle = 0f;

        if (Random.Range(0f, 1f) < 0.5f)
        {
            angle = ((225f + angleOffset) * Mathf.Deg2Rad);
        }
        else
        {
            angle = ((315f + angleOffset) * Mathf.Deg2Rad);
        }
        moveDir = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f);
    }

    // 胴体移動更新
    private void BodyUpdate()
    {
        switch (currentPattern)
        {
            case boss_e_move_pattern.FlyDown:           // 飛び込み形態
                // The timer gains 1.5 per second, so the dive lasts one second; sin(1.5) is about
                // 0.997, so the boss ends just short of (5, 0).
                moveTimer+= Time.deltaTime * 1.5f;

                if (moveTimer >= 1.5)
                {
                    moveTimer = 1.5f;
                }
                transform.localPosition = Vector3.Lerp(new Vector3(5f, 8f, 0f), new Vector3(5f, 0f, 0f), Mathf.Sin(moveTimer));

                // The exact comparison holds because the clamp above assigns 1.5 literally.
                if (moveTimer == 1.5f)
                {
                    moveTimer = 0f;
                    currentPattern = boss_e_move_pattern.DiagonalBouncing;
                    GenerateNextStartMoveAngle();

                    // The normal head gun is kept for a difficulty outside 0 to 2.
                    enemy_guns.enemyGun_Type gunType = enemy_guns.enemyGun_Type.Boss_E_Normal_Head_Gun;
                    switch (GetBossDifficulty())
                    {
                        case 0:         // 簡単
                            gunType = enemy_guns.enemyGun_Type.Boss_E_Easy_Head_Gun;
                            break;
                        case 1:         // 普通
                            gunType = enemy_guns.enemyGun_Type.Boss_E_Normal_Head_Gun;
                            break;
                        case 2:         // 難しい
                            gunType = enemy_guns.enemyGun_Type.Boss_E_Hard_Head_Gun;
                            break;
                    }

                    // Spin restarts from rest for the bouncing phase.
                    rotateAngle = 0f;
                    rotateSpeed = 0f;
                    Muzzle_Shot shot = enemy_guns.Instance.GetEnemyGun(hand.gameObject, gunType).GetComponent<Muzzle_Shot>();
                }

                break;
            case boss_e_move_pattern.DiagonalBouncing:  // 反射
                // Speed is scaled by the stage multiplier; for example speed 2 at fatnessWave 1
                // moves 2.5 units per second.
                transform.localPosition += moveDir * Time.deltaTime * speed * fatnessBoost[fatnessWave];

                // Each wall forces the matching component to point back inside using Abs rather
                // than negation, so a boss still past the boundary on the next frame does not flip
                // back outward.
                if (transform.localPosition.x < -bounceBoundary.x)
                {
                    moveDir = new Vector2(Mathf.Abs(moveDir.x), moveDir.y);
                }
                if (transform.localPosition.x > bounceBoundary.x)
                {
                    moveDir = new Vector2(-Mathf.Abs(moveDir.x), moveDir.y);
                }
                if (transform.localPosition.y > bounceBoundary.y)
                {
                    moveDir = new Vector2(moveDir.x, -Mathf.Abs(moveDir.y));
                }
                if (transform.localPosition.y < -bounceBoundary.y)
                {
                    moveDir = new Vector2(moveDir.x, Mathf.Abs(moveDir.y));
                }

                rotateSpeed += Time.deltaTime * (rotateSpeedAccel * fatnessBoost[fatnessWave]);
                // Once rotateSpeed passes 600 it is set to 600 times the boost, for example 750 at
                // 1.25. It stays there, because every later frame passes 600 again.
                if (rotateSpeed > rotateSpeedMax)
                {
                    rotateSpeed = rotateSpeedMax * fatnessBoost[fatnessWave];
                }
                rotateAngle += (rotateSpeed * Time.deltaTime);
                if (rotateAngle > 360f)
                {
                    rotateAngle -= 360f;
                }
                transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);

                break;
            case boss_e_move_pattern.WaveDefeated:      // 肥満化状態解除
                // One-frame phase that freezes the glide start, makes the boss invincible and sets
                // the container offset for the still unchanged body state, then moves on to
                // FatnessReduce.
                DefeatedPos = transform.localPosition;
                moveTimer = 0f;
                isInvincible = true;
                frameTimer = 0f;
                frameIndex = 0;
                currentPattern = boss_e_move_pattern.FatnessReduce;
                container.localPosition = new Vector3(0f, boss_e_sprites.Instance.containerPos[(int)currentBodyState]);
                break;
            case boss_e_move_pattern.FatnessReduce:     // 肥満化状態解除
                // A rate of 0.75 per second makes this phase two seconds long.
                moveTimer += (Time.deltaTime * 0.75f);

                if (moveTimer >= 1.5f)
                {
                    moveTimer = 1.5f;
                }

                // With the mouth closed, lasers fire once more than one second has passed and the
                // spin is back within 1 degree of zero; opening the mouth keeps them from firing
                // again.
                if (currentHeadState == head_state.MOUTH_CLOSE)
                {
                    if (moveTimer > 0.75f)
                    {
                        if (transform.localEulerAngles.z < 1f)     // ほぼ0の状態
                        {
                            if (transform.localEulerAngles.z < 1f)     // ほぼ0の状態
                            {
                                // レーザ弾発射
                                CreateLaserBeams();

                                // 口をひらき状態に
                                currentHeadState = head_state.MOUTH_OPEN;
                                RefreshHeadAndBody();
                            }
                        }
                    }
                }
                else
                {
                    // The blink speeds up as moveTimer grows.
                    frameTimer += (Time.deltaTime * (1.0f + moveTimer));

                    if (frameTimer >= 0.4f)
                    {
                        frameTimer = 0f;
                    }

                    // In the first 0.2 of each 0.4 cycle the body fades in while the morph fades
                    // out, and then they swap. For example, frameTimer 0.1 gives body alpha 0.5
                    // and morph alpha 1.5.
                    if (frameTimer < 0.2f)
                    {
                        bodySprite.color = new Color(1, 1, 1, frameTimer * 5);
                        bodyMorphSprite.color = new Color(1, 1, 1, (2f - frameTimer * 5));
                    }
                    else
                    {
                        bodySprite.color = new Color(1, 1, 1, (2f - frameTimer * 5));
                        bodyMorphSprite.color = new Color(1, 1, 1, frameTimer * 5);
                    }
                }

                // ポジションを戻す
                transform.localPosition = Vector3.Lerp(DefeatedPos, FlyDownEndPos, Mathf.Sin(moveTimer));

                // 回転状態を戻す
                if (rotateAngle != 0f)
                {
                    rotateAngle += (rotateSpeed * Time.deltaTime);
                    if (rotateAngle > 360f)
                    {
                        rotateAngle = 0f;
                    }
                    transform.localEulerAngles = new Vector3(0f, 0f, rotateAngle);
                }

                // After two seconds the phase passes to LaserBeam with the mouth still open and
                // the spin state cleared.
                if (moveTimer == 1.5f)
                {
                    currentPattern = boss_e_move_pattern.LaserBeam;
                    rotateSpeed = 0f;
                    rotateAngle = 0f;
                    moveTimer = 0f;
                }
                break;
            case boss_e_move_pattern.LaserBeam:       // レーザビーム
                // LaserBeam lasts three seconds from its start.
                moveTimer += (Time.deltaTime);

                if (moveTimer >= 3f)
                {
                    moveTimer = 3f;
                }
                if (currentHeadState == head_state.MOUTH_OPEN)
                {
                    // In the last quarter second the boss shrinks one body state, closes its mouth
                    // and shows a bang. The closed mouth sends later frames to the else branch
                    // below.
                    if (moveTimer > (3f - 0.25f))
                    {
                        // 次の形態に移行、口を閉じる
                        currentBodyState += 1;
                        currentHeadState = head_state.MOUTH_CLOSE;
                        RefreshHeadAndBody();

                        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.mediumBang, bodySprite.transform.position, bodySprite.transform.position, string.Empty);
                    }
                    else
                    {
                        // Same blink as in FatnessReduce.
                        frameTimer += (Time.deltaTime * (1.0f + moveTimer));

                        if (frameTimer >= 0.4f)
                        {
                            frameTimer = 0f;
                        }

                        if (frameTimer < 0.2f)
                        {
                            bodySprite.color = new Color(1, 1, 1, frameTimer * 5);
                            bodyMorphSprite.color = new Color(1, 1, 1, (2f - frameTimer * 5));
                        }
                        else
                        {
                            bodySprite.color = new Color(1, 1, 1, (2f - frameTimer * 5));
                            bodyMorphSprite.color = new Color(1, 1, 1, frameTimer * 5);
                        }
                    }
                }
                else
                {
                    // The clamp makes this comparison exact. The boss becomes hittable again only
                    // here, and the gauge is refreshed after isInvincible is cleared so it shows
                    // real health instead of an empty bar.
                    if (moveTimer == 3f)
                    {
                        isInvincible = false;

                        currentPattern = boss_e_move_pattern.DiagonalBouncing;

                        UpdateHealthGauge();
                        GenerateNextStartMoveAngle();

                        moveTimer = 0f;
                    }
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region レーザービーム
    // レーザビーム発射
    private void CreateLaserBeams()
    {
        // AddDamage has already incremented fatnessWave, so it is 1 to 3 here for the first three
        // stages.
        MouthLaserSetting[] mouthLaserSettings = null;
        // 難易度により、設定をリセット
        switch (GetBossDifficulty())
        {
            case 0:         // 簡単
                switch (fatnessWave)
                {
                    case 1:
                        mouthLaserSettings = EasyLaserSetting.Pattern1;
                        break;
                    case 2:
                        mouthLaserSettings = EasyLaserSetting.Pattern2;
                        break;
                    case 3:
                        mouthLaserSettings = EasyLaserSetting.Pattern3;
                        break;
                }
                break;
            case 1:         // 普通
                switch (fatnessWave)
                {
                    case 1:
                        mouthLaserSettings = NormalLaserSetting.Pattern1;
                        break;
                    case 2:
                        mouthLaserSettings = NormalLaserSetting.Pattern2;
                        break;
                    case 3:
                        mouthLaserSettings = NormalLaserSetting.Pattern3;
                        break;
                }
                break;
            case 2:         // 難しい
                switch (fatnessWave)
                {
                    case 1:
                        mouthLaserSettings = HardLaserSetting.Pattern1;
                        break;
                    case 2:
                        mouthLaserSettings = HardLaserSetting.Pattern2;
                        break;
                    case 3:
                        mouthLaserSettings = HardLaserSetting.Pattern3;
                        break;
                }
                break;
        }

        // レーザ発射
        foreach (MouthLaserSetting laserSetting in mouthLaserSettings)
        {
            StartCoroutine(Muzzle_EnemyLaser.CreateLaserGun(hand.gameObject, laserAsset, laserSetting.angle, laserSetting.delay));
        }
    }

    #endregion

    public override void Awake()
    {
        base.Awake();

        MyEnemyKind = ActorManager.enemyAsset.boss_E;

        // ColliderのIsTriggerがOnでなかったらエラーを吐き出す
        var colliders = this.GetComponentsInChildren<Collider>();
        // Only logs; colliders that are not triggers are left unchanged.
        foreach(var col in colliders)
        {
            if (!col.isTrigger)
            {
                Debug.LogError("'" + gameObject.name + "'というUnityの敵Objectの  '" + col.gameObject.name + "'  ColliderのIsTriggerはOffなので、Onしてください！");
            }
        }

        speed = defaultEnemyData.speed;
        // Health is per stage: base health 400 gives 100 per stage, and AddDamage refills it three
        // times.
        health = maxHealth = (defaultEnemyData.health / 4f); //大きさが４段階に別れているので

        fatnessWave = 0;

        // レーザ発射データ取得
        laserAsset = ((GameObject)Resources.Load("enemyGun/enemy_gun_laser")).GetComponent<Muzzle_EnemyLaser>();

        // 頭部初期化
        HeadInit();
        // 胴体初期化
        BodyInit();
    }

    public override void UpdateDying()
    {
        base.UpdateDying();	// 消すのは ActorEnemySpecial.UpdateDying
    }

    // 頻繁に更新
    public override void Update()
    {
        // Death is handled before BodyUpdate, so once the final stage is emptied the phase machine
        // no longer runs.
        if (!isAwake)
        {
            return;
        }

        if (EventManager.IsEventPause)
        {
            return;
        }

        if (health <= 0f)
        {
            UpdateDying();
            return;
        }

        BodyUpdate();

        if (UpdateBossEscape())
        {
            return;
        }
    }

    // 挑戦用--敵再出現
    public override void Respawn()
    {
        // 移動・発射設定パラメータを敵データにより、更新
        SetParam();

        // 体力をリセット (大きさが４段階に別れているので、１段階はその４分の１)
        health = (defaultEnemyData.health + (defaultEnemyData.health_lvUp * ActorManager.Instance.enemyLevel)) / 4f;
        // 体力の最大値を更新
        maxHealth = health;
    }

    /// <summary>
    /// Bomb damage passes through the same isHittable gate as bullets.
    /// </summary>
    public override void AddBossBombDamage(float damage)
    {
        AddDamage(damage);
    }

    // ダメージよる処理
    public override void AddDamage(float damage)
    {
        if (!isHittable)
        {
            return;
        }

        health -= damage;

        // When a stage empties, fatnessWave rises and the defeat phase begins. For stages one to
        // three health is refilled; on the fourth it stays at or below zero, so Update turns to
        // dying.
        if (health <= 0f)
        {
            fatnessWave += 1;
            currentPattern = boss_e_move_pattern.WaveDefeated;
            if (fatnessWave < 4)        // 最後の状態でなければ
            {
                isInvincible = true;
                health = maxHealth;
            }
        }
        UpdateHealthGauge();

        if (IsDead())
        {
            Die();
        }

        // orangeFlash comes from the base class; null entries are skipped.
        foreach (Image_FlashEffect e in orangeFlash)
        {
            if (e != null)
            {
                e.StartFlash();
            }
        }
    }

    // 体力ゲージを更新
    protected override void UpdateHealthGauge()
    {
        // While the boss is not hittable the gauge is drawn as 0 of 100, that is empty.
        if (isHittable)
        {
            Ingame_BossUI.UpdateBossHealth(health, maxHealth);
        }
        else
        {
            Ingame_BossUI.UpdateBossHealth(0f, 100f);
        }
    }

    // ActorManagerから送られてきたイベントを取得するプロシージャ
    public override void OnGameEvent(EventManager.GameEvent e)
    {
        // Only Game_Over is handled, and it only logs.
        switch (e)
        {
            case EventManager.GameEvent.Game_Over:              // ゲームが終了
                Debug.Log(gameObject.name + " sees a Game Over");
                break;
        }
    }
}
