using UnityEngine;
using System;

public class Stage : MonoBehaviour
{

    //====================================================================
    // [data]
    [Serializable]
    public class StageData
    {
        public float startDelay;
        public enemy_generator.enemyGenerator_Type generator;
    }

    //入力した数字だけ、インスタンス生成される。
    public StageData[] stageData;
    //====================================================================
    //スリープ状態
    public bool isSleep { get; private set; }

    //ゲームクリアしているかどうか
    bool isStageClear;

    //ステージ（ジェネレータ）を一つ一つ進行するポインタ
    int arrayPointer;
    //ステージ（ジェネレータ）を生成するデレイ
    float delay;
    float stageClearCounter;


    //========================================================================
    public int GetNoOfGenerators
    {
        get
        {
            return stageData.Length;
        }
    }
    public int GetNoOfGenerators_Remaining
    {
        get
        {
            return stageData.Length - arrayPointer;
        }
    }
    //========================================================================
    void Awake()
    {
        isStageClear = false;
        stageClearCounter = 0.0f;
        if (stageData == null || stageData.Length == 0)
        {
            Debug.LogError(gameObject.name + "のStageDataは空っぽ！");
            return;
        }
        Reset();
        
        delay = stageData[0].startDelay;

    } // Awake()

    //========================================================================
    public void CreateGenerator(enemy_generator.enemyGenerator_Type nextGenerator, string debugName = "")
    {
        GameObject p = enemy_generator.Instance.GetEnemyGenerator(StageManager.Instance.gameObject, nextGenerator, enemy_generator.generator_level.NORMAL);
        if (p)
        {
#if UNITY_EDITOR
            p.name = debugName;
#endif
        }
    }

    //========================================================================
    public static void StageExistCheck()
    {
        GameObject instanceObj = GameObject.Find("Stages");
        //生きているか？
        if (instanceObj)
        {
            //Stageの数を調べる。
            int stageLength = instanceObj.GetComponentsInChildren<Stage>().Length;
            if (stageLength == 0)
            {
                //デモ画面？！

                //パワーゲージ、しない
                IngameUIManager.Instance.SetGaugeType(IngameUIManager.GaugeType.OFF);

            }
            else if (stageLength == 1)
            {
                //単品に登録されている。

                //ボスのみのモード？！
                Stage stage = instanceObj.GetComponentInChildren<Stage>();
                if (stage)
                {
                    //Stageの設定数もひとつ。
                    if (stage.stageData.Length == 1)
                    {
                        switch (stage.stageData[0].generator)
                        {
                            case enemy_generator.enemyGenerator_Type.gen_boss_a:
                            case enemy_generator.enemyGenerator_Type.gen_boss_b:
                            case enemy_generator.enemyGenerator_Type.gen_boss_c:
                            case enemy_generator.enemyGenerator_Type.gen_boss_d:
                                Main.IsBossOnly = true;
                                break;
                        }
                    }
                }

            }
            else if (stageLength > 1)
            {
                Debug.LogError("Stageは1つ以上生きているので、不具合になっている！！");
            }

        }

    } // StageExistCheck()

    //========================================================================
    void Reset()
    {
        arrayPointer = 0;
        delay = 0.0f;
        isSleep = false;
    }

    //========================================================================
    void StageClearCheck()
    {
        //対象モードでステージクリアフラグがfalse。
        if (isStageClear == false)
        {
            if (ActorManager.Instance.isBossAlive == false && Cutin_Warning.Instance.IsPlaying == false)
            {
                //ステージクリアまでにウエイトを2秒。

                stageClearCounter += Time.deltaTime;
                if (stageClearCounter >= 2.0f)
                {
                    //ステージクリア
                    EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Stage_Clear);
                    isStageClear = true;
                }
            }
        }

    } // StageClearCheck()

    //========================================================================
    void Update()
    {

        //現在の場所から最後までリストを回したら、一旦処理から離れる。
        if (isSleep)
        {
            StageClearCheck();
            return;
        }
        //イベント時は進行しない。
        if (EventManager.IsEventPause == true)
        {
            return;
        }

        //デレイを減らす
        delay -= Time.deltaTime;
        if (delay <= 0.0f)
        {
            //先頭を処理
            CreateGenerator(stageData[arrayPointer].generator);

            arrayPointer++;
            if (arrayPointer == stageData.Length)
            {
                //配列の終端参照に入ったらスリープ
                Reset();//一旦、ポインタをリセット。
                isSleep = true;
            }
            else
            {
                delay = stageData[arrayPointer].startDelay;
            }

        }

        if (StageManager.Instance.CheckAppearBoss() == true)
        {
            //撃墜数からボス強制追加
            AppearBoss();
        }

    } // Update()

    //========================================================================
    private void AppearBoss()
    {
        //最後のステージがボス関連のジェネレータなら処理しない
        if (arrayPointer >= stageData.Length - 2) { return; }
        
        arrayPointer = stageData.Length - 2;

        delay = 1f;
    }

} // class
