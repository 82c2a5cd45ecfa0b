/*
 * Runs one of the boss's four heads: it cycles guns aimed by its slot, takes hits from player
 * bullets and lasers, and damages the player on contact. A lethal hit makes the parent Boss_c
 * invincible and enables the boss_c_head_exploder on this object; that component later calls
 * StartDead, which shows the dead sprite and nosebleeds, fires a one-off death gun and calls the
 * parent's SendHeadExplode. The code relies on a fixed hierarchy: the parent holds the hand_
 * sibling and nosebleed children, and the grandparent carries Boss_c.
 */
using UnityEngine;

public class Boss_c_head : MonoBehaviour
{
    public enum BossCHead
    {
        HEAD_01,
        HEAD_02,
        HEAD_03,
        HEAD_04,
    }

    Boss_c parentBoss;
    /// <summary>
    /// Slot taken from the object name in Start; it picks the dead sprite, the nosebleed names and
    /// the firing direction.
    /// </summary>
    BossCHead headType;
    SpriteRenderer headSprite;
    /// <summary>
    /// Sibling named "hand_" plus this object's name; every gun of this head is requested on it.
    /// </summary>
    Transform hand_head;
    Image_FlashEffect orangeFlash;
    EnemyLowHealthFlash lowHealthFlash;

    /// <summary>
    /// Update stops the gun cycle only when health is exactly 0, which AddDamage ensures by
    /// clamping.
    /// </summary>
    [HideInInspector]
    public float health = 1.0f;
    public float maxHealth = 1.0f;
    /// <summary>
    /// Set only at the end of StartDead; the trigger handlers check it, so a dead head takes no
    /// hits and deals no contact damage.
    /// </summary>
    bool isDead = false;

    // 武器変更タイマー
    float gunChangeTime = 2.0f;
    /// <summary>
    /// With the counter at 0 and gunChange at -1, the first UpdateGuns call fires step 0 at once.
    /// </summary>
    float gunChangeCounter;
    int gunChange = -1;

    /// <summary>
    /// Sets current and maximum together, so the low-health rate restarts at 1.
    /// </summary>
    public void SetHealth(float value)
    {
        health = value;
        maxHealth = health;
    }

    public float GetHealth()
    {
        return health;
    }

    void Start()
    {
        orangeFlash = gameObject.GetComponent<Image_FlashEffect>();
        lowHealthFlash = gameObject.GetComponent<EnemyLowHealthFlash>();

        headSprite = GetComponent<SpriteRenderer>();
        if (!headSprite) { Debug.LogError(gameObject.name + " spriteRendererはなかった！"); }

        // Any other name leaves headType at its default HEAD_01.
        switch (gameObject.name)
        {
            case "head_01": headType = BossCHead.HEAD_01; break;
            case "head_02": headType = BossCHead.HEAD_02; break;
            case "head_03": headType = BossCHead.HEAD_03; break;
            case "head_04": headType = BossCHead.HEAD_04; break;
        }

        hand_head = transform.parent.FindChild("hand_" + gameObject.name);

        parentBoss = transform.parent.parent.GetComponent<Boss_c>();
        if (!parentBoss) { Debug.LogError(gameObject.name + " parentBossCいなかった！"); }
    }

    public void StartDead()
    {
        // Without a sprite renderer the whole sequence is skipped, including isDead and the parent
        // notification.
        if (headSprite)
        {
            switch (headType)
            {
                case Boss_c_head.BossCHead.HEAD_01:
                    headSprite.sprite = boss_c_sprites.Instance.GetHead01(boss_c_sprites.Head_Sprite.DEAD);
                    break;
                case Boss_c_head.BossCHead.HEAD_02:
                    headSprite.sprite = boss_c_sprites.Instance.GetHead02(boss_c_sprites.Head_Sprite.DEAD);
                    break;
                case Boss_c_head.BossCHead.HEAD_03:
                    headSprite.sprite = boss_c_sprites.Instance.GetHead03(boss_c_sprites.Head_Sprite.DEAD);
                    break;
                case Boss_c_head.BossCHead.HEAD_04:
                    headSprite.sprite = boss_c_sprites.Instance.GetHead04(boss_c_sprites.Head_Sprite.DEAD);
                    break;
            }

            // bossCから子を取得しないと、非表示にならない
            Transform bossCBody = transform.parent.transform;
            // The enum index 0..3 becomes digit 1..4, e.g. HEAD_03 looks up head_03_nosebleed_l.
            Transform nosebleedL = bossCBody.FindChild("head_0" + (((int)headType) + 1) + "_nosebleed_l").transform;
            nosebleedL.gameObject.SetActive(true);
            SoundManager.PlaySEWithSeNo(SeNo._09_EXPLOSION_M);
            EffectManager.Instance.Create(EFFECT_ASSET_TYPE.flashRingFlame01, nosebleedL.position, nosebleedL.eulerAngles);

            Transform nosebleedR = bossCBody.FindChild("head_0" + (((int)headType) + 1) + "_nosebleed_r").transform;
            nosebleedR.gameObject.SetActive(true);

            // 武器を一定方向へ撃つ
            Muzzle_Shot gunMuzzle = enemy_guns.Instance.GetEnemyGun(hand_head.gameObject, (enemy_guns.enemyGun_Type)((int)enemy_guns.enemyGun_Type.Boss_C_Easy_Head_Death + ActorEnemySpecial.GetBossDifficulty())).GetComponent<Muzzle_Shot>();
            // Base angles are 90, 0, 270 and 180 degrees; the body's z rotation is added so the
            // shot turns with the boss, e.g. HEAD_02 on a body at 30 degrees fires at 30.
            switch (headType)
            {
                case Boss_c_head.BossCHead.HEAD_01:
                    gunMuzzle.degreesAngle = 90f;
                    break;
                case Boss_c_head.BossCHead.HEAD_02:
                    gunMuzzle.degreesAngle = 0f;
                    break;
                case Boss_c_head.BossCHead.HEAD_03:
                    gunMuzzle.degreesAngle = 270f;
                    break;
                case Boss_c_head.BossCHead.HEAD_04:
                    gunMuzzle.degreesAngle = 180f;
                    break;
            }
            gunMuzzle.degreesAngle += parentBoss.transform.FindChild("body").transform.localEulerAngles.z;

            orangeFlash.StopFlash();
            GetComponent<Image_FlashEffect>().enabled = false;

            isDead = true;

            // ボスに頭の爆発を知らせる
            parentBoss.SendHeadExplode();
        }
    }

    /// <summary>
    /// Feeds health/maxHealth to the low-health flash, e.g. 0.25 left of 1.0 gives 0.25. At zero or
    /// below it clamps health to 0 and, while isDead is still false, hands the death to
    /// boss_c_head_exploder and makes the boss invincible.
    /// </summary>
    void AddDamage(float damage)
    {
        // ディレイでの攻撃の場合はプレイヤーが、すでに死んでいた場合は何もしない
        if (ActorManager.Instance.player.IsDead())
        {
            return;
        }

        health -= damage;

        lowHealthFlash.SetHealthRate(health / maxHealth);

        if (health <= 0)
        {
            lowHealthFlash.SetHealthRate(1.0f);
            health = 0;

            if (!isDead)
            {
                orangeFlash.StopFlash();
                // The triggers check this flag before AddDamage, so the whole boss ignores hits
                // during the explosion.
                parentBoss.isInvincible = true;

                boss_c_head_exploder exploder = GetComponent<boss_c_head_exploder>();
                if (exploder)
                {
                    exploder.enabled = true;
                }

                // ボスの爆発で止まっている間に、撃破ログを出力する
                // リザルト画面に表示されるため、追加する
                EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Boss_Part_Death);
            }
        }
        else
        {
            orangeFlash.StartFlash();
        }
    }

    /// <summary>
    /// Every gunChangeTime seconds steps gunChange through 0..3 and spawns a gun on the hand,
    /// offset by boss difficulty: steps 0 and 1 use Gun1, 2 uses Gun2, 3 uses Gun3. Adding the
    /// period keeps cadence: -0.01 becomes 1.99.
    /// </summary>
    void UpdateGuns()
    {
        gunChangeCounter -= Time.deltaTime;
        if (gunChangeCounter <= 0)
        {
            // 選ぶ武器を変える
            gunChange++;
            if (gunChange == 4) { gunChange = 0; }
            gunChangeCounter += gunChangeTime;

            enemy_guns.enemyGun_Type hand_easy_gun = enemy_guns.enemyGun_Type.Boss_C_Easy_Head_Gun1;
            switch (gunChange)
            {
                case 2:
                    hand_easy_gun = enemy_guns.enemyGun_Type.Boss_C_Easy_Head_Gun2;
                    break;
                case 3:
                    hand_easy_gun = enemy_guns.enemyGun_Type.Boss_C_Easy_Head_Gun3;
                    break;
            }


           Muzzle_Shot gunMuzzle = enemy_guns.Instance.GetEnemyGun(hand_head.gameObject, (enemy_guns.enemyGun_Type)((int)hand_easy_gun + ActorEnemySpecial.GetBossDifficulty())).GetComponent<Muzzle_Shot>();
           // Each gun removes itself after one period, as the next one spawns.
           gunMuzzle.SelfDestruct(gunChangeTime);
           switch (headType)
           {
               case Boss_c_head.BossCHead.HEAD_01:
                   gunMuzzle.degreesAngle = 90f;
                   break;
               case Boss_c_head.BossCHead.HEAD_02:
                   gunMuzzle.degreesAngle = 0f;
                   break;
               case Boss_c_head.BossCHead.HEAD_03:
                   gunMuzzle.degreesAngle = 270f;
                   break;
               case Boss_c_head.BossCHead.HEAD_04:
                   gunMuzzle.degreesAngle = 180f;
                   break;
           }
           gunMuzzle.degreesAngle += parentBoss.transform.FindChild("body").transform.localEulerAngles.z;
        }
    }

    public void DestroyGuns()
    {
        // つかんで出口までクリアした時にボスが消えるまで、持っている銃を消す
        hand_head.gameObject.SetActive(false);
        // Destroy acts later in the frame, so the SetActive call above hides it at once.
        Object.Destroy(hand_head.gameObject);
    }

    void Update()
    {
        // Health is exactly 0 only after a lethal hit, so a dying head stops its guns.
        if (EventManager.IsEventPause
            || EventManager.IsBossPartDeathWait
            || health == 0)
        { return; }

        UpdateGuns();
    }

    void OnTriggerEnter(Collider other)
    {
        Bullet bulletEl = other.GetComponent<Bullet>();
        if (bulletEl)
        {
            if (bulletEl.currentBulletData.bulletType == Bullet.BULLET_TYPE.PLAYER)
            {
                if (!parentBoss.isInvincible && !isDead)
                {
                    AddDamage(bulletEl.currentBulletData.damage * ActorManager.Instance.GetPlayerAtkUpMultipliers());
                    parentBoss.SendDamage();
                }

                // The bullet is consumed even when the hit is ignored.
                BulletManager.DestroySelf(bulletEl);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (EventManager.IsEventPause) { return; }

        // ダメージを受け終わった後だったら、なにもしない
        if (isDead) { return; }

        Muzzle_PlayerLaser playerLaserMuzzle = other.GetComponentInParent<Muzzle_PlayerLaser>();
        if (playerLaserMuzzle)
        {
            if (!parentBoss.isInvincible && !isDead)
            {
                // Damage per second is halved: damage 100 held for one second removes 50.
                AddDamage(playerLaserMuzzle.damage * Time.deltaTime * 0.5f);
                parentBoss.SendDamage();
            }
        }
        else
        {
            // 当たり判定時、機体本体に当たっていたら、プレイヤー側にダメージ
            ActorPlayer playerEl = other.GetComponentInParent<ActorPlayer>();
            if (playerEl)
            {
                // シールドがあるので、AddDamageを使う
                playerEl.AddDamage(parentBoss.defaultEnemyData.collideDamage);
            }
        }
    }
}
