/*
 * Manages in-game pickups as a scene singleton. A coin payout is split into denominations and
 * queued, and Update creates at most one coin per frame from that queue. Power-up drops rotate
 * through the four item types via a static counter, while bonus items are spawned separately.
 * ExecutePickUpItem applies a collected item's effect to the player, plays a sound, may show a
 * popup, and counts the item.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupManager : MonoBehaviour {

    public enum PickupItem_Type {
        /// <summary>
        /// NONE is negative and never used as an index.
        /// </summary>
        NONE = -255,
        trunks = 0,
        healthUp = 1,
        brief = 2,
        bombUp = 3,
        LIST_END = 4,
        /// <summary>
        /// bonus shares 4 with LIST_END. It indexes the bonus prefab in pickUpAssets, and LIST_END
        /// marks where currentPowerUp wraps.
        /// </summary>
        bonus = 4,
    }
    public GameObject popUpMessageAsset;
    public GameObject coinAsset;
    public GameObject[] pickUpAssets;
    public Sprite[] pickUpinfo_Assets;

    /// <summary>
    /// Static, so the drop rotation carries across instances and scenes.
    /// </summary>
    public static PickupItem_Type currentPowerUp = PickupItem_Type.trunks;

    //実装は当初の予定と変わりコインの総金額更新は敵が倒されたタイミングで
    //更新される→操作が死んでいない敵にも対応してしまうのでコイン生成に失敗しても
    //額だけ上がることがあるので生成リストを作成し、そのリストに沿って生成する
    Queue<CoinSpawnList> coinSpawnList;
    
    /// <summary>
    /// Counts bonus pickups on this instance and indexes BonusItemScoreTable, whose value doubles
    /// each time.
    /// </summary>
    int BonusItemGetCnt;
    readonly int[] BonusItemScoreTable = new int[] {
        100, 200, 400, 800, 1600,
        3200, 6400, 12800, 25600, 51200,
    };

    // 静的なインスタンス
    static PickupManager _instance = null;

    // プロパティ
    public static PickupManager Instance {
        get {
            // Searches the scene once and caches the result, throwing if no instance exists.
            if (_instance == null) {
                // インスタンスが生成されていない場合は、シーン中から探します
                _instance = FindObjectOfType<PickupManager>();

                // シーン中に存在しない場合
                if (_instance == null)
                    throw new System.Exception("PickupManagerオブジェクトがシーン中に存在しません");
            }

            return _instance;
        }
    }
    
    void CreateCoin(Vector3 spawnPos, float randomPosDist, int size, string debugName = "") {
        GameObject coinObj = (GameObject)Instantiate(coinAsset);
        if (coinObj) {
            coinObj.transform.parent = transform;
            coinObj.transform.localScale = coinAsset.transform.localScale;
            // size indexes CoinSettings, so it must be 0–6.
            CoinSizeSetting cs = CoinSettings[size];
            coinObj.GetComponent<PickupCoin>().SetValueAndScale(cs.value, cs.scale);
            // Adds an offset of up to ±randomPosDist on x and y.
            coinObj.transform.localPosition = spawnPos + new Vector3(Random.Range(-randomPosDist, randomPosDist), Random.Range(-randomPosDist, randomPosDist), 0);
        }
    }

    public void CreatePickUp(Vector3 spawnPos, string debugName = "") {
        //設定する前に生成
        GameObject pickUpObj = (GameObject)Instantiate(pickUpAssets[(int)currentPowerUp]);
        if(pickUpObj) {
            pickUpObj.transform.parent = this.transform;
            pickUpObj.transform.localScale = pickUpAssets[(int)currentPowerUp].transform.localScale;
            pickUpObj.transform.localPosition = spawnPos;

            //次は異なるアイテムが出る
            currentPowerUp++;
            // The rotation goes trunks, healthUp, brief, bombUp, then back to trunks.
            if (currentPowerUp == PickupItem_Type.LIST_END) {
                currentPowerUp = PickupItem_Type.trunks;
            }
        }
    }

    //ボーナスアイテムは別条件で生成される
    public void CreateBonusItem(Vector3 spawnPos, string debugName = "") {
        //設定する前に生成
        GameObject bonusItemObj = (GameObject)Instantiate(pickUpAssets[(int)PickupItem_Type.bonus]);
        if (bonusItemObj) {
            bonusItemObj.transform.parent = this.transform;
            bonusItemObj.transform.localScale = pickUpAssets[(int)PickupItem_Type.bonus].transform.localScale;
            bonusItemObj.transform.localPosition = spawnPos;
        }
    }

    public void DestroyCoin(PickupCoin coin) {
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.smallBang, coin.transform.localPosition, coin.transform.localEulerAngles);
        Destroy(coin.gameObject);
    }

    //コインのサイズ設定
    class CoinSizeSetting {
        public int value;
        public float scale;
        public bool bossOnly;

        public CoinSizeSetting(int _value, float _scale, bool _bossOnly) {
            value = _value;
            scale = _scale;
            bossOnly = _bossOnly;
        }
    }

    /// <summary>
    /// Denominations are in ascending order. The 500 coin is used only for bosses.
    /// </summary>
    readonly CoinSizeSetting[] CoinSettings = new CoinSizeSetting[] {
        new CoinSizeSetting(1, 0.5f, false),
        new CoinSizeSetting(5, 0.75f, false),
        new CoinSizeSetting(20, 1.0f, false),
        new CoinSizeSetting(50, 1.25f, false),
        new CoinSizeSetting(100, 1.5f, false),
        new CoinSizeSetting(200, 2.25f, false),
        new CoinSizeSetting(500, 3.0f, true),
    };

    class CoinSpawnList {
        public Vector3 spawnPos;
        public float randomPosDist;
        public int size;

        public CoinSpawnList(Vector3 _spawnPos, float _randomPosDist, int _size) {
            spawnPos = _spawnPos;
            randomPosDist = _randomPosDist;
            size = _size;
        }
    }

    /// <summary>
    /// Greedy breakdown from the largest denomination. A non-boss 276 queues 200, 50, 20, 5 and 1,
    /// and a boss 1200 queues 500, 500 and 200. A num of zero or less queues nothing.
    /// </summary>
    public void SpawnCoins(Vector3 pos, int num, bool isBoss) {
        for (int i = CoinSettings.Length - 1; i >= 0; i--) {
            for (CoinSizeSetting cs = CoinSettings[i]; num >= cs.value && ((isBoss == true) || (cs.bossOnly == false)); num -= cs.value) {
                coinSpawnList.Enqueue(new CoinSpawnList(pos, 0.5f, i));
            }
        }
    }

    void Awake() {
        coinSpawnList = new Queue<CoinSpawnList>();
    }

    void Update() {
        // Creating one coin per frame spreads instantiation over frames.
        if (coinSpawnList.Count > 0) {
            CoinSpawnList tmpCoinList = coinSpawnList.Dequeue();
            CreateCoin(tmpCoinList.spawnPos, tmpCoinList.randomPosDist, tmpCoinList.size);
        }
    }

    public void DestroyItem(PickupItem item) {
        EffectManager.Instance.Create(EFFECT_ASSET_TYPE.smallBang, item.transform.localPosition, item.transform.localEulerAngles);
        Destroy(item.gameObject);
    }
    
    public void ExecutePickUpItem(PickupItem_Type item, Vector3 itemPos) {
        // 1UP・通常パワーup中パワーダウン・回復 量産型2.0パワーダウン
        switch(item) {
            case PickupItem_Type.trunks:
                // trunks switches the gun when the player is not wide-shot. Otherwise it levels
                // the gun up, adding 25% bomb gauge. If the level-up fails, it adds 25% with the
                // energy sound and the bombUp popup.
                if (!ActorManager.Instance.player.IsWideShot()) {
                    SoundManager.PlaySEWithSeNo(SeNo._17_PICKUP_CHANGE, 0f, 1f, false, false);
                    ActorManager.Instance.player.SwitchGun();
                } else if (ActorManager.Instance.LevelUpPlayerGun()) {
                    SoundManager.PlaySEWithSeNo(SeNo._17_PICKUP_CHANGE, 0f, 1f, false, false);
                    ActorManager.Instance.player.AddBombGaugePercent(25f);
                } else {
                    ActorManager.Instance.player.AddBombGaugePercent(25f);
                    SoundManager.PlaySEWithSeNo(SeNo._14_PICKUP_ENERGY, 0f, 1f, false, false);
                    CreatePopUpMessage(PickupItem_Type.bombUp, itemPos);
                }
                break;
            case PickupItem_Type.healthUp:
                ActorManager.Instance.player.AddHealthPercent(10f);
                SoundManager.PlaySEWithSeNo(SeNo._13_PICKUP_LIFE, 0f, 1f, false, false);
                CreatePopUpMessage(item, itemPos);
                break;
            case PickupItem_Type.brief:
                // Mirrors trunks with the IsWideShot test inverted.
                if (ActorManager.Instance.player.IsWideShot()) {
                    SoundManager.PlaySEWithSeNo(SeNo._17_PICKUP_CHANGE, 0f, 1f, false, false);
                    ActorManager.Instance.player.SwitchGun();
                } else if (ActorManager.Instance.LevelUpPlayerGun()) {
                    SoundManager.PlaySEWithSeNo(SeNo._17_PICKUP_CHANGE, 0f, 1f, false, false);
                    ActorManager.Instance.player.AddBombGaugePercent(25f);
                } else {
                    ActorManager.Instance.player.AddBombGaugePercent(25f);
                    SoundManager.PlaySEWithSeNo(SeNo._14_PICKUP_ENERGY, 0f, 1f, false, false);
                    CreatePopUpMessage(PickupItem_Type.bombUp, itemPos);
                }
                break;
            case PickupItem_Type.bombUp:
                ActorManager.Instance.player.AddBombGaugePercent(50f);
                SoundManager.PlaySEWithSeNo(SeNo._14_PICKUP_ENERGY, 0f, 1f, false, false);
                CreatePopUpMessage(item, itemPos);
                break;
            case PickupItem_Type.bonus:
                // The third bonus (count 2) pays 400, and the eleventh onward stays at 51200.
                int num = (BonusItemGetCnt < BonusItemScoreTable.Length) ? BonusItemGetCnt : BonusItemScoreTable.Length - 1;
                num = BonusItemScoreTable[num];
                //スコアをゲットする
                Stage_Result_Data.CoinCollected(num);
                Ingame_Stage_Info.Instance.Refresh();
                Vector3 pos = ActorManager.Instance.player.MyTransform.localPosition;
                // The score popup appears 1.25 units above the player.
                pos.y += 1.25f;
                SoundManager.PlaySEWithSeNo(SeNo._12_PICKUP_COIN, 0f, 1f, false, false);
                ScorePopUpManager.CreateBonusScore(pos, num);
                BonusItemGetCnt++;
                break;
        }

        //アイテム入手回数を加算
        Stage_Result_Data.ItemCollected();
    }

    void CreatePopUpMessage(PickupItem_Type item, Vector3 spawnPos) {
        GameObject msgObj = (GameObject)Instantiate(popUpMessageAsset);
        if (msgObj) {
            msgObj.transform.parent = this.transform;
            msgObj.transform.localScale = popUpMessageAsset.transform.localScale;
            msgObj.transform.localPosition = spawnPos;

            //パワーアップ情報の画像を貼る
            SpriteRenderer sr = msgObj.GetComponent<SpriteRenderer>();
            if (sr) {
                // pickUpinfo_Assets is indexed by item type, so its order must follow the enum.
                sr.sprite = pickUpinfo_Assets[(int)item];
            }
        }
    }
}
