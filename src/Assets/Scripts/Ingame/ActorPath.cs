using UnityEngine;
using System;

public class ActorPath : MonoBehaviour
{

    /// <summary>
    /// 自分の開始地点
    /// </summary>
    public Vector3 startPos;

    /// <summary>
    /// Moveになると、移動先で移動エフェクトを逆に表示しますか？
    /// </summary>
    public bool isReverseMoveEffect;

    /// <summary>
    /// Pathの中身
    /// </summary>
    public PathData[] pathData;

    /// <summary>
    /// パスを１周した動きかたです。
    /// </summary>
    public enum MoveFinalEvent
    {
        /// <summary>
        /// Unity stores enum fields as integers, so add new values at the end to keep saved
        /// settings.
        /// </summary>
        WAIT,
        REPEAT,
        DIE,
    }

    /// <summary>
    /// Repeatした場合、スタート地点からどのような動きをするかを設定します。
    /// </summary>
    public MoveFinalEvent finalEvent;

    /// <summary>
    /// パスの１個の目的地（内容）
    /// </summary>
    [System.Serializable]
    public class PathData
    {

        /// <summary>
        ///ひとつ前の目的地からどこに行くかを設定します。
        /// </summary>
        public Vector3 path;

        /// <summary>
        /// 移動した後に何をするかを設定します。
        /// </summary>
        public MoveEvent moveEvent;

        /// <summary>
        /// 移動した後にどれだけ時間がかかるか
        /// </summary>
        public float eventTime = 0.5f;

        /// <summary>
        /// 移動した後に射撃するかを設定します。
        /// </summary>
        public bool isShoot = true;

        public float shootDelay;
        public int noOfRounds;
        public enemy_guns.enemyGun_Type enemyGun;
    }

    /// <summary>
    /// Pathの移動先にどのようなイベントが起こるかを設定します。
    /// </summary>
    public enum MoveEvent
    {
        /// <summary>
        /// Saved as integers too, so append new events rather than inserting them.
        /// </summary>
        NONE, //無視します。
        WAIT, //OO秒するために止まります
        MOVE_EFFECT_ON,  //移動先で移動エフェクトを発動します。
        MOVE_EFFECT_OFF, //移動先で移動エフェクトをキャンセルします。	
        LAND_EFFECT_ON,	  //移動先で着陸した時のエフェクトを発動します。(AnimationEventではまずい）
        AIM_PLAYER_X,   //ピンク色の自機狙い
        AIM_PLAYER_Y,   //水色色の自機狙い
    }

}
