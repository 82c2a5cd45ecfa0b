/*
 * Manages the in-game enemies, the player's upgrade levels and the kill score rates, and is
 * reached from other code through the lazily found Instance singleton. Awake runs first: it
 * computes per-enemy score rates, loads upgrade increments and player levels, and preloads the
 * regular enemy prefabs. After that, CreateEnemy and CreateEnemySpecial spawn actors into
 * enemyList or the boss slot, and bomb, laser and DestroyAllEnemies act on them. SpawnCoins turns
 * a kill into coins, a score popup and climax combo progress. Update pushes gun level changes to
 * the player each frame and keeps the raw enemy level within 0..150.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ActorManager : MonoBehaviour
{

    //敵キャラクターの名前リスト
    public enum enemyAsset
    {
        /// <summary>
        /// Each name below boss_Start is also the prefab name loaded from "enemy/" in Awake, and
        /// each value indexes enemyResource and enemyScoreRate, so renaming or reordering entries
        /// changes which prefab and rate an enemy gets.
        /// </summary>
        enemy_00,
        enemy_01,
        enemy_02,
        enemy_03,
        enemy_04,
        enemy_05,
        enemy_06,
        enemy_07,
        enemy_08,
        enemy_09,

        enemy_10,
        enemy_11,
        enemy_12,
        enemy_13,
        enemy_14,
        enemy_15,
        enemy_16,
        enemy_17,
        enemy_18,
        enemy_19,

        enemy_20,
        enemy_21,
        enemy_22,
        enemy_23a, //腕なしorang
        enemy_23b, //帽子付きorang
        enemy_24,
        /// <summary>
        /// boss_A shares boss_Start's value, so every kind at or above it counts as a boss in
        /// SpawnCoins, and none of these kinds has a preloaded prefab.
        /// </summary>
        boss_Start,
        boss_A = boss_Start,
        boss_B,
        boss_C,
        boss_D,
        boss_E,
        boss_F,
        boss_G,

        /// <summary>
        /// enemy_Max is the number of kinds; it sizes enemyScoreRate and is the upper bound that
        /// GetEnemyScoreRate checks.
        /// </summary>
        enemy_Max,
    };

    public enum enemyDifficulty
    {
        easy,
        normal,
        hard,
    };

    // 難易度による敵レベルの修正幅
    private const int EnemyLvMax = 150;
    /// <summary>
    /// The two thresholds split the level range into the bands used by GetDifficulty: below 41 is
    /// band 0, 41..80 is band 1, and 81 or more is band 2.
    /// </summary>
    private const int EnemyLvEasyThreshold = 40;
    private const int EnemyLvHardThreshold = 80;

    private const int EnemyLvMaxNormal = EnemyLvHardThreshold;
    private const int EnemyLvMaxHard = EnemyLvMax;
    private const int EnemyLvMaxVeryHard = EnemyLvMax;

    /// <summary>
    /// Hard adds 41 and veryhard adds 81, so a raw level of 0 already lands at the bottom of band 1
    /// or band 2 respectively.
    /// </summary>
    private const int LevelCorrectionNormal = 0;
    private const int LevelCorrectionHard = EnemyLvEasyThreshold + 1;
    private const int LevelCorrectionVeryHard = EnemyLvHardThreshold + 1; 

    // 難易度によるスコア倍率
    private enum DifficultyRate
    {
        normal = 100,
        hard = 150,
        veryhard = 200,
    }



    /// <summary>
    /// Raw level before any difficulty correction; Update clamps it to 0..150 every frame.
    /// </summary>
    public int _enemyLevel = 0;
    //難易度
    public string selectedDifficulty = "normal";

    /// <summary>
    /// 難易度修正された EnemyLv を返します
    /// </summary>
    public int enemyLevel{
      get {
        
        // The getter works on a copy, so reading it never changes _enemyLevel.
        int lv = _enemyLevel;
        switch (this.selectedDifficulty)
        {
        // Normal adds nothing and clamps to 0..80, so it never reaches band 2.
        case "normal":                        
          if (lv < 0)
          {
            lv = 0;
          }
          if (lv > EnemyLvMaxNormal)
          {
            lv = EnemyLvMaxNormal;
          }
          break;

        case "hard":
          // Example: raw 20 on hard gives 61, and raw 130 gives 171, which is capped to 150.
          lv += LevelCorrectionHard;
          if (lv < LevelCorrectionHard)
          {
            lv = LevelCorrectionHard;
          }
          if (lv > EnemyLvMaxHard)
          {
           lv = EnemyLvMaxHard;
          }
          break;

        case "veryhard":
          // Example: raw 10 on veryhard gives 91, and raw 100 gives 181, which is capped to 150.
          // The floor of 81 only matters when the raw level is negative.
          lv += LevelCorrectionVeryHard;
          if (lv < LevelCorrectionVeryHard)
          {
            lv = LevelCorrectionVeryHard;
          }
          if (lv > EnemyLvMaxVeryHard)
          {
            lv = EnemyLvMaxVeryHard;
          }
          break;

        default:
          // Any other difficulty string only caps the level at 150; there is no lower bound here,
          // so the value relies on the clamp in Update.
          if (lv > EnemyLvMax)
          {
            lv = EnemyLvMax;
          }
          break;
        }
        return lv;
      }
    }

    public void AddEnemyLevel(int addLevel){
      // This can push the level outside 0..150 until the next Update clamps it.
      _enemyLevel = _enemyLevel + addLevel;
    }

    public int GetDifficulty()
    {
	    // Reads the corrected level through Instance. Example: normal with raw level 50 gives 50,
	    // which returns 0; hard with raw level 0 gives 41, which returns 1.
	    if ( Instance.enemyLevel < LevelCorrectionHard ) {
        return 0;
      } else if ( Instance.enemyLevel >= LevelCorrectionVeryHard ) {
        return 2;
      } else {
		    return 1;
      }
    }

    //プレイヤー Lv
    [SerializeField]
    private int playerLevel_shot = 0;

    [SerializeField]
    private int playerLevel_special = 0;

    [SerializeField]
    private int playerLevel_health = 0;

    [SerializeField]
    private int playerLevel_regen = 0;

    [SerializeField]
    private int playerLevel_multiplier = 0;
    /// <summary>
    /// Read-only views of the upgrade levels that Awake copies from the user data.
    /// </summary>
    public int PlayerLevel_Shot { get {return this.playerLevel_shot; } }
    public int PlayerLevel_Special { get { return this.playerLevel_special; } }
    public int PlayerLevel_Health { get { return this.playerLevel_health;} }
    public int PlayerLevel_Regen { get { return this.playerLevel_regen; } }
    public int PlayerLevel_Multiplier { get { return this.playerLevel_multiplier; } }

    //アップ量
    public float player_shot_inc = 0.1f;
    public float player_special_inc = 0.05f;
    public float player_health_inc = 0.1f;
    public float player_regen_inc = 0.1f;
    public float player_multiplier_inc = 0.02f;

    /// <summary>
    /// Current gun stage, from 1 to PlayerGunLvMax. Update forwards changes to the player.
    /// </summary>
    private int playerGunLevel = 1;

    static ActorManager _instance = null;
    static public ActorManager Instance
    {
        get
        {
            // The first access searches the scene and caches the result; it throws if there is no
            // ActorManager in the scene.
            if (_instance == null)
            {
                //シーン上からActorManagerを探す
                _instance = FindObjectOfType<ActorManager>();
                if (_instance == null)
                {
                    throw new Exception("ActorManagerオブジェクトがシーン中に存在しません");
                }
            }
            return _instance;
        }
    }

    private ActorPlayer _player;
    public ActorPlayer player
    {
        get
        {
            if (_player == null)
            {
                // Looks for a GameObject named "Player" and caches its ActorPlayer; it throws when
                // either is missing, so callers never receive null.
                GameObject playerObj = GameObject.Find("Player");
                if (playerObj)
                {
                    _player = playerObj.GetComponent<ActorPlayer>();
                }
                if (_player == null)
                {
                    throw new Exception("Playerオブジェクトがシーン中に存在しません");
                }
            }
            return _player;
        }
    }

    /// <summary>
    /// 攻撃力を上げる効果を全て計算した上で返す
    /// </summary>
    public float GetPlayerAtkUpMultipliers() {
        // Example: shotAtk_PercentUp 0.2, increment 0.1 and shot level 3 give 1 + 0.2 + 0.3 = 1.5.
        return 1f + player.shotAtk_PercentUp + player_shot_inc * PlayerLevel_Shot;
    }

    /// <summary>
    /// ボスをハンドリングするオブジェクト
    /// </summary>
    private ActorEnemySpecial _boss;
    public ActorEnemySpecial boss
    {
        get
        {
            // The search under EnemyManager runs again on each access until a boss is found; until
            // then this returns null.
            if (_boss == null)
            {
                GameObject enemyManager = GameObject.Find("EnemyManager");
                if (enemyManager)
                {
                    if (!_boss)
                    {
                        _boss = enemyManager.transform.GetComponentInChildren<Boss_a>();
                    }
                    if (!_boss)
                    {
                        _boss = enemyManager.transform.GetComponentInChildren<Boss_a>();
                    }
                    if (!_boss)
                    {
                        _boss = enemyManager.transform.GetComponentInChildren<Boss_c>();
                    }
                    if (!_boss)
                    {
                        _boss = enemyManager.transform.GetComponentInChildren<ActorEnemySpecial>();
                    }
                }

            }
            return _boss;
        }
    }

    public bool isBossAlive { get; private set; }
    public int noOfEnemies { get; private set; }

    /// <summary>
    /// Static, but recreated in Awake, so each scene load starts with an empty list. Only regular
    /// enemies created by CreateEnemy are kept here.
    /// </summary>
    static private List<ActorBase> enemyList;

    private GameObject[] enemyResource;

    void Awake()
    {
        // Score rates are computed first so they are ready before any enemy can be killed.
        isBossAlive = false;
        noOfEnemies = 0;
        enemyList = new List<ActorBase>();
        // 敵の爆発スコア倍率
        CalcEnemyScoreRate();

        // Server parameters, when present, replace the inspector defaults for the upgrade
        // increments.
        IngameParameter.PlayerParam playerServerParam = IngameParamManager.GetPlayerParam();
        if(playerServerParam != null){
          //サーバから取得
          this.player_shot_inc = playerServerParam.ShotInc;
          this.player_special_inc = playerServerParam.SpecialInc;
          this.player_health_inc = playerServerParam.HealthInc;
          this.player_regen_inc = playerServerParam.RegenInc;
          this.player_multiplier_inc = playerServerParam.BonusInc;
        }
        //DD_Userから取得
        Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();
        if(userData != null){
          this.playerLevel_shot = userData.levelShot;
          this.playerLevel_special = userData.levelShotDM;
          this.playerLevel_health = userData.levelLife;
          this.playerLevel_regen = userData.levelHeal;
          this.playerLevel_multiplier = userData.levelMoneyBonus;
        }
        

        // Only kinds below boss_Start get a prefab, so CreateEnemy must only be given regular
        // kinds; bosses come in through CreateEnemySpecial with their own prefab.
        enemyResource = new GameObject[(int)enemyAsset.boss_Start];
        for (int i = 0; i < (int)enemyAsset.boss_Start; i++) {
            enemyResource[i] = Resources.Load("enemy/" + ((enemyAsset)i).ToString()) as GameObject;       
        }
        Shader.WarmupAllShaders();
    }

    public IEnumerator CreateEnemySpecial(ActorEnemySpecial enemy, Vector3 spawnPos, string debugName = "")
    {
        // Clearing the field first and waiting a frame lets the killed enemies resolve before the
        // boss appears; the boss then waits until the warning cut-in has finished.
        this.DestroyAllEnemies();
        yield return null;

        while (Cutin_Warning.Instance.IsPlaying) {
            yield return null;
        }

        ActorEnemySpecial clone = Instantiate(enemy) as ActorEnemySpecial;
        if (clone)
        {
            if (EnemyGenerator.EnemyManager)
            {
                clone.transform.parent = EnemyGenerator.EnemyManager.transform;
            }
            // After reparenting under EnemyManager, the prefab's local scale is reapplied and
            // spawnPos is read in EnemyManager's local space.
            clone.transform.localScale = enemy.transform.localScale;
            clone.transform.localPosition = spawnPos;
            // The boss is not added to enemyList. Bombs reach it through the boss property
            // instead.
            isBossAlive = true;
        }

        yield return null;
    }

    /// <summary>
    /// 従来通り、敵を作るだけ。
    /// </summary>
    /// <param name="enemy">スポーンする敵の種類</param>
    /// <param name="selectedPath">スポーンされる敵は使用するパス</param>
    /// <param name="equippedEnemyGun">スポーンされる敵が使用する銃</param>
    public void CreateEnemy(enemyAsset enemy, enemy_paths.enemyPath_Type selectedPath, enemy_guns.enemyGun_Type equippedEnemyGun, string debugName = "")
    {
        // The kind must be below boss_Start, or the index falls outside enemyResource.
        GameObject clone = Instantiate(enemyResource[(int)enemy]) as GameObject;
        if (clone)
        {
            ActorEnemy cloneScript = clone.GetComponent<ActorEnemy>();
            if (cloneScript)
            {
                if (EnemyGenerator.EnemyManager)
                {
                    cloneScript.transform.parent = EnemyGenerator.EnemyManager.transform;
                }
                cloneScript.Init(selectedPath, equippedEnemyGun);

                // 画像が重なったときに手前に自機がくるようにしたかった。
                SpriteRenderer[] renderers = cloneScript.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer render in renderers)
                {
                    render.sortingOrder = -1;
                }

                cloneScript.SetBossFlag(false);
                cloneScript.MyEnemyKind = enemy;
                // Listing the enemy is what lets bombs, DestroyAllEnemies and GetNearestEnemy find
                // it.
                enemyList.Add(cloneScript);
                noOfEnemies++;
            }
        }
    }

    /// <summary>
    /// Boss Flag
    /// </summary>
    /// <param name="isalive"></param>
    public void SetBossFlag(bool isalive)
    {
        isBossAlive = isalive;
    }

    /// <summary>
    /// ボスを消します。
    /// </summary>
    /// <param name="enemy"></param>
    public void DestroyEnemySpecial(ActorEnemySpecial enemy)
    {
        if (enemy)
        {
            // A boss kill clears the flag, plays the large explosion and counts as one kill in the
            // stage result.
            this.isBossAlive = false;
            Destroy(enemy.gameObject);
            SoundManager.PlaySEWithSeNo(SeNo._10_EXPLOSION_L);
            Stage_Result_Data.EnemyKill();
        } else {
            Debug.LogWarning("failed to actor '" + (enemy == null ? "null" : enemy.name) + "' from list...");
        }          
    }

    /// <summary>
    /// 敵を消します。
    /// </summary>
    /// <param name="enemy"></param>
    public void DestroyEnemy(ActorEnemy enemy)
    {
        noOfEnemies--;
        // Linear search by reference; only the first match is removed, destroyed and counted as a
        // kill.
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemy == enemyList[i])
            {
                enemyList.RemoveAt(i);
                Destroy(enemy.gameObject);
                Stage_Result_Data.EnemyKill();
                return;
            }
        }
        Debug.LogWarning("failed to delete actor '" + enemy.name + "' from list...");
    }

    /// <summary>
    /// ボムを出す
    /// </summary>
    /// <param name="delay">出撃me１までのdelayタイム</param>
    /// <param name="isStrong">ボーナス中のボムかどうか。</param>
    public void StartBomb(float delay, bool isStrong)
    {
        float bombDamage=0;
        if (isStrong)
        {
            // A bomb fired during the bonus (isStrong) uses the player's maximum bomb damage.
            bombDamage = Instance.player.bombDamage_Max;
        }
        else
        {
            bombDamage = Instance.player.bombDamage;
        }
        Debug.Log("Bomb Damage = " + bombDamage);
        
        // The effect and the damage coroutines get the same delay, so the damage lands when the
        // visual fires.
        StartCoroutine(EffectManager.Instance.BombEffect(delay));
        StartCoroutine(ExecBombDamage(bombDamage, delay));
    }

    IEnumerator ExecBombDamage(float bombDamage, float delay)
    {
        yield return new WaitForSeconds(delay);

        // This only logs a warning; the bomb damage below is still applied.
        if(Instance.player.isDisableGun)
        {
          Debug.LogWarning("isDisableGunはオンになっているため、ボムはちゃんと出ない。");
        }

        SoundManager.PlaySEWithSeNo(SeNo._10_EXPLOSION_L);

        // Enemies that are already dead are skipped, so a bomb never damages a corpse twice.
        foreach (ActorEnemy enemy in enemyList)
        {
            if (!enemy.IsDead())
            {
                enemy.AddDamage(bombDamage);
            }
        }

    // The boss is damaged through its own bomb handler rather than AddDamage.
    if (boss){
      boss.AddBossBombDamage(bombDamage);
    }
    
        BulletManager.DestroyAllEnemyBullets();
    }

    public void StartPlayerLaser(float delay, bool isStrong)
    {
        StartCoroutine(ExecLaserBeam(delay, isStrong));
    }


    /// <summary>
    /// BGM テスト
    /// </summary>
    IEnumerator ThemeMusicTest()
    {
        if (!SoundManager.Instance)
        {
            yield break;
        }
        SoundManager.Instance.transform.GetComponent<AudioSource>().enabled = true;
        yield return new WaitForSeconds(3.5f);
        SoundManager.Instance.transform.GetComponent<AudioSource>().enabled = false;
        yield return null;
    }

    Muzzle_PlayerLaser playerLaser;

    /// <summary>
    /// レーザービームを出す。
    /// </summary>
    /// <param name="delay">出撃me１までのdelayタイム</param>
    /// <param name="isStrong">長めのマズルかどうか。</param>
    /// <returns></returns>
    IEnumerator ExecLaserBeam(float delay, bool isStrong)
    {
        yield return new WaitForSeconds(delay);

        if (Instance.player.isDisableGun)
        {
            Debug.LogWarning("isDisableGunはオンになっているため、ビームが出ない。");
            yield break;
        }
        // The main gun is switched off before the laser muzzle is created on the player.
        Instance.player.mainGun.TriggerWeapon(false, 0);
        playerLaser = Muzzle_PlayerLaser.CreateLaserGun(Instance.player.gameObject
                                    , (Resources.Load("playerGun/player_gun_laser") as GameObject).GetComponent<Muzzle_PlayerLaser>()
                                    , isStrong);
        BulletManager.DestroyAllEnemyBullets();
    }


    /// <summary>
    /// プレイヤーがレーザーを撃っているかを返却します。
    /// </summary>
    public bool IsShootingPlayerLaser()
    {
        // True while the field holds a laser reference from ExecLaserBeam.
        return playerLaser != null;
    }

    /// <summary>
    /// 指定位置に一番近い敵を返します。
    /// </summary>
    /// <returns></returns>
    public ActorBase GetNearestEnemy(Vector3 currentPos)
    {
        if (enemyList.Count == 0)
        {
            return null;
        }

        // Squared distances avoid a square root. The start value means enemies 64 units or more
        // away are ignored; for example, an enemy 70 away gives 4900, which is above 4096, so null
        // can be returned even when enemies exist. Distances use localPosition, so currentPos must
        // be in the same space.
        float nearest_dist = 64f * 64f;
        ActorBase nearest_base = null;
        foreach (ActorEnemy enemy in enemyList)
        {
            float temp_dist = (currentPos - enemy.transform.localPosition).sqrMagnitude;
            if (temp_dist < nearest_dist)
            {
                nearest_dist = temp_dist;
                nearest_base = enemy;
            }
        }
        return nearest_base;
    }


    /// <summary>
    /// 生きている敵を全て倒し、敵弾を消します。
    /// </summary>
    public void DestroyAllEnemies()
    {
        foreach (ActorEnemy enemy in enemyList)
        {
            if (!enemy.IsDead())
            {
                // Turning off item drops first means this forced kill drops nothing. The damage of
                // 99999 is meant to exceed any enemy's health.
                enemy.IsSpawnItem = false;
                enemy.AddDamage(99999f);
            }
        }
        BulletManager.DestroyAllEnemyBullets();
    }

    public void CreateOption(ActorOption.option_character option, int optionSlot)
    {
        // Only slots 0 and 1 exist; SetOptionSlot turns them into follow distances.
        if (optionSlot < 0 || optionSlot > 1)
        {
            Debug.LogError("optionSlotは変な数字になっている");
            return;
        }

        GameObject optionClone = Instantiate(option_assets.Instance.GetOptionAsset((int)option)) as GameObject;
        if (!optionClone)
        {
            Debug.LogError("GetOptionAsset失敗！");
            return;
        }
        ActorOption optionScript = optionClone.GetComponent<ActorOption>();
        if (optionScript)
        {
            // Options are parented to this manager, not to the player. Their position comes from
            // the player's trail in ActorOption.Update.
            optionScript.transform.parent = Instance.transform;
            optionScript.transform.localScale = optionSize;
            optionScript.transform.localPosition = Vector3.zero;

            SpriteRenderer childSpriteRenderer = optionScript.GetComponent<SpriteRenderer>();
            if (childSpriteRenderer)
            {
                childSpriteRenderer.sortingOrder = -3;
            }
            optionScript.SetOptionSlot(optionSlot);
        }
    }

    //オプションの大きさです。
    static readonly Vector3 optionSize = new Vector3(1.33f, 1.33f, 1.33f);

    /// <summary>
    /// Runs every frame: applies a gun level change once, then clamps the raw enemy level.
    /// </summary>
    void Update()
    {
        //銃を変更します。
        //銃をアップグレードしたら、レベルアップするように仕込みます。
        if (lastPlayerGunLevel != playerGunLevel)
        {
            this.player.SetGunLevel(playerGunLevel);
        }
        this.lastPlayerGunLevel = this.playerGunLevel;


        if (_enemyLevel < 0)
        {
            _enemyLevel = 0;
        }
        if (_enemyLevel > EnemyLvMax)
        {
            _enemyLevel = EnemyLvMax;
        }
    }

    //プレーヤーは4段階
    const int PlayerGunLvMax = 4;
    /// <summary>
    /// Starting at -1 means the first Update always differs from playerGunLevel (1), so the player
    /// receives its initial gun level.
    /// </summary>
    int lastPlayerGunLevel = -1;
    public bool LevelUpPlayerGun()
    {
        // The level starts at 1, so three calls succeed; after that the method returns false and
        // changes nothing.
        if (playerGunLevel < PlayerGunLvMax)
        {
            this.playerGunLevel++;
            return true;
        }
        return false;
    }

    //クライマックス中だとどれだけ倒した数

    public int ClimaxComboCnt
    {
        get
        {
            // The climax combo count lives in Stage_Result_Data; these members only forward to it.
            return Stage_Result_Data.noOfClimaxCombo;
        }
    }

    public void AddClimaxCombCnt()
    {
        Stage_Result_Data.AddClimaxCombo();
    }

    public void ClearClimaxComboCnt()
    {
        Stage_Result_Data.ClearClimaxCombo();
    }

    // 敵ごとの倍率を格納する配列（計算は Awake() での CalcEnemyScoreRate() にて行う）
    int[] enemyScoreRate = new int[(int)enemyAsset.enemy_Max];

    /// <summary>
    /// 敵を倒した時にもらえるScore倍率
    /// </summary>
    /// <returns></returns>
    public int GetEnemyScoreRate(enemyAsset enemy)
    {
      // 例外は100扱い（ありえないとは思うけれど）
      int rate = 100;
      // A kind that has been cast out of range falls back to a rate of 100 instead of indexing
      // past the array.
      if ( enemy < 0 ){
        return rate;
      }
      if ( enemy >= enemyAsset.enemy_Max ){
        return rate;
      }

      // 図鑑の補正込みの倍率を取ってくる
      rate = this.enemyScoreRate[(int)enemy];

      // クライマックス中にはコンボ倍率がかかります
      rate = rate + ClimaxComboCnt;
		 
      // 難易度補正
      float tempRate = rate;
      // Example: stored rate 105 plus combo 3 gives 108; on hard that becomes 162. A rate of 101
      // on hard gives 151.5, which Ceiling rounds up to 152. The result is then capped at
      // Defines.ScoreRateMax.
      switch(this.selectedDifficulty)
      {
        case "normal":
          tempRate = 1.0f * rate;
          break;
        case "hard":
          tempRate = 1.5f * rate;
          break;
        case "veryhard":
          tempRate = 2f * rate;
          break;
        default:
          break;
      }
      rate = (int)System.Math.Ceiling(tempRate);
      if (rate > Defines.ScoreRateMax){
        rate = Defines.ScoreRateMax;
      }
      return rate;
    }


    /// <summary>
    /// 敵ごとの撃破スコア倍率を計算して格納する
    /// </summary>
    void CalcEnemyScoreRate()
    {
      // Builds enemyScoreRate once per scene from the user's card holdings.
      Net.DD_UserCard ddUserCard     = Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserCard) as Net.DD_UserCard;
      Net.SD_BromideList sdBromideList = Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.BromideList) as Net.SD_BromideList;

      int eventBonus = 0;
      // The event bonus applies only during an event when either option slot holds one of the
      // three listed characters. It is the user's count of one character's cards summed over all
      // rarities.
      if(Stage_Result_Data.IsEvent && ddUserCard != null)
      {
        if (OptionSelectController.selectOption1 == ActorOption.option_character.option_12_doran ||
            OptionSelectController.selectOption2 == ActorOption.option_character.option_12_doran ||
            OptionSelectController.selectOption1 == ActorOption.option_character.option_13_bakabon ||
            OptionSelectController.selectOption2 == ActorOption.option_character.option_13_bakabon ||
            OptionSelectController.selectOption1 == ActorOption.option_character.option_14_papa ||
            OptionSelectController.selectOption2 == ActorOption.option_character.option_14_papa)
        {
          for(int i = 0; i < Defines.CardRarityMax; i++){
              eventBonus += ddUserCard.GetBromideNum( i, (int)Defines.CardCharacters.OsirimaeDran );
          }

          // 緊急イベント中専用スコア倍率
          for (int i = 0; i < enemyScoreRate.Length; i++)
          {
            enemyScoreRate[i] += eventBonus;
          }
        }
      }

      
        //ノーマル100
        for (int i = 0; i < enemyScoreRate.Length; i++)
        {
          // Every kind starts at 100 plus the event bonus. For example, a bonus of 4 gives 104
          // before card counts are added.
          enemyScoreRate[i] = 100 + eventBonus;
        }
      
        // Each owned card whose character is in enemyBromideDictionary raises that enemy's rate by
        // the owned count, starting from card number 1. enemy_23b then copies enemy_23a's rate,
        // because only 23a has a dictionary entry.
        if (ddUserCard != null){

          //図鑑の所持数を倍率に加える
          for(int bromideNo = 1; bromideNo < sdBromideList.BromideNum; bromideNo++){
            Net.SD_BromideList.BromideData bromideData = sdBromideList.GetBromideData(bromideNo);
            
            enemyAsset eAsset;
            if(this.enemyBromideDictionary.TryGetValue(bromideData.charNo, out eAsset)){
              enemyScoreRate[(int)eAsset] += ddUserCard.GetBromideNum(bromideNo);
            }
          }

          //もろもろ設定をする。
          enemyScoreRate[(int)enemyAsset.enemy_23b] = enemyScoreRate[(int)enemyAsset.enemy_23a];
        }

    }

/// <summary>
/// このメソッドを経由して被撃破されたコインができます
/// </summary>
/// <param name="enemyKind"></param>
/// <param name="position"></param>
/// <param name="baseScore"></param>
public void SpawnCoins(enemyAsset enemyKind,Vector3 position,int baseScore)
{
    // Coins use the full rate; the popup gets the base score and the rate separately.
    int calcRate = Instance.GetEnemyScoreRate(enemyKind);

    // Integer math: a base of 50 at rate 152 gives 7600 / 100 = 76 coins' worth. The kind decides
    // whether the pickup is spawned as a boss drop.
    int calcScore = baseScore * calcRate / 100;
        PickupManager.Instance.SpawnCoins( position, calcScore, (enemyKind >= ActorManager.enemyAsset.boss_Start) );
    
    ScorePopUpManager.CreateScore( position, baseScore, calcRate );

    // The combo is counted after the rate is taken, so a kill never raises its own rate.
    if ( Instance.player.IsClimaxMode ){
      Instance.AddClimaxCombCnt();
    }
}

    /// <summary>
    /// Maps card character numbers to enemy kinds. Kinds with no entry here, such as enemy_23b and
    /// enemy_24, get no card bonus of their own.
    /// </summary>
    private readonly Dictionary<int, enemyAsset> enemyBromideDictionary = new Dictionary<int, enemyAsset>{
        { 15, enemyAsset.enemy_00 },
        { 16, enemyAsset.enemy_01 },
        { 17, enemyAsset.enemy_02 },
        { 18, enemyAsset.enemy_03 },
        { 19, enemyAsset.enemy_04 },
        { 20, enemyAsset.enemy_05 },
        { 21, enemyAsset.enemy_06 },
        { 22, enemyAsset.enemy_07 },
        { 23, enemyAsset.enemy_08 },
        { 24, enemyAsset.enemy_09 },
        { 25, enemyAsset.enemy_10 },
        { 26, enemyAsset.enemy_11 },
        { 27, enemyAsset.enemy_12 },
        { 28, enemyAsset.enemy_13 },
        { 29, enemyAsset.enemy_14 },
        { 30, enemyAsset.enemy_15 },
        { 31, enemyAsset.enemy_16 },
        { 32, enemyAsset.enemy_17 },
        { 33, enemyAsset.enemy_18 },
        { 34, enemyAsset.enemy_19 },

        { 35, enemyAsset.enemy_20 },
        { 36, enemyAsset.enemy_21 },
        { 37, enemyAsset.enemy_22 },
        { 38, enemyAsset.enemy_23a },
        { 39, enemyAsset.boss_A },
        { 40, enemyAsset.boss_B },
        { 41, enemyAsset.boss_C },
        { 42, enemyAsset.boss_D },
        { 43, enemyAsset.boss_F },
        { 45, enemyAsset.boss_E },
        { 46, enemyAsset.boss_G }
    };
}
