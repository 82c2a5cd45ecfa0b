/*
 * Defines the option companions that fly beside the player, and sums their passive skill bonuses.
 * The static CalculateParam adds the support values of the two selected options whose skill type
 * matches. It reads server data when player parameters exist and local prefab data otherwise. Each
 * instance creates its gun in Awake, starts at the player's position in Start, and then trails the
 * player in Update. It takes a position from the player's trail at a depth of 20 or 40 entries, as
 * set by SetOptionSlot.
 */
using UnityEngine;
using System;

public class ActorOption : MonoBehaviour
{

    //オプションにつけるスキル。
    public enum OptionSkill
    {
        /// <summary>
        /// On the server path these values are compared with support_type as integers, so the order
        /// must match the server's numbering.
        /// </summary>
        ShotAtk_PercentUp,
        BombGauge_PercentUp,
        LifeMax_ValueUp,
        RegenSpeed_PercentUp,
        Multiplier_PercentUp,
    }



    //オプションの武器名	
    public enum option_Weapon
    {
        NORMAL,
        VSHOT,
        THREE_WAY,
        DORAN_GUN,
    }

    //currentOptionのバトル用のObjectnameのenum
    public enum option_character
    {
        /// <summary>
        /// NONE marks an empty slot and is skipped. The other values are cast to Defines.FriendID
        /// and used as indices into optionAsset, so their order matters.
        /// </summary>
        NONE = -1,
        option_0,
        option_1,
        option_2,
        option_3,
        option_4,
        option_5,
        option_6,
        option_7,
        option_8,
        option_9,

        option_10,
        option_11,
        option_12_doran,
        option_13_bakabon,
        option_14_papa,
    }

    [System.Serializable]
    public class OptionData
    {
        public string characterName;
        public option_Weapon weaponName;
        public OptionSkill supportType;//spport ==  スキル
        public float supportAdd;//スキルパラメータ
    }

    public ActorOption.OptionData optionData;

    /// <summary>
    /// Example: two selected options with ShotAtk support values of 0.1 and 0.05 give 0.15 for
    /// ShotAtk_PercentUp and 0 for every other skill.
    /// </summary>
    static float CalculateParam(OptionSkill paramType)
    {
        Net.SD_OptionChara optionChara = Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.OptionChara) as Net.SD_OptionChara;
        float result = 0;

        option_character[] selectedOptionList = new option_character[] { OptionSelectController.selectOption1, OptionSelectController.selectOption2 };

        //option
        IngameParameter.PlayerParam playerParam = IngameParamManager.GetPlayerParam();
        if (playerParam != null)
        {
            // A missing status is skipped, so an unknown option adds nothing.
            for (int i = 0; i < 2; i++)
            {
                if (selectedOptionList[i] != option_character.NONE)
                {
                    Net.SD_OptionChara.OptionStatus optionStatus = optionChara.GetStatus((Defines.FriendID)selectedOptionList[i]);
                    if (optionStatus != null && optionStatus.support_type == (int)paramType)
                    {
                        result += optionStatus.support_val;
                    }
                }
            }
        }
        else
        {
            //ローカル
            for (int i = 0; i < 2; i++)
            {
                // Without server parameters, the skill type and value come from each option
                // prefab's serialized OptionData.
                if (selectedOptionList[i] != option_character.NONE)
                {
                    //自身のデータを取得する。
                    ActorOption optionActor = option_assets.Instance.optionAsset[(int)selectedOptionList[i]].GetComponent<ActorOption>();
                    if (optionActor != null && optionActor.optionData.supportType == paramType)
                    {
                        result += optionActor.optionData.supportAdd;
                    }
                }
            }
        }

        if (result != 0)
        {
            Debug.Log(paramType + " = " + result);
        }
        return result;
    }

    /// <summary>
    /// 攻撃力を上げる効果を全て計算した上で返す
    /// </summary>
    public static float Get_ShotAtk_PercentUp()
    {
        return CalculateParam(OptionSkill.ShotAtk_PercentUp);
    }

    public static float Get_BombGauge_PercentUp()
    {
        return CalculateParam(OptionSkill.BombGauge_PercentUp);
    }

    public static float Get_LifeMax_ValueUp()
    {
        return CalculateParam(OptionSkill.LifeMax_ValueUp);
    }

    public static float Get_RegenSpeed_PercentUp()
    {
        return CalculateParam(OptionSkill.RegenSpeed_PercentUp);
    }


    //オプションが何個目かで変わります。
    int optionDist;
    /// <summary>
    /// Slot 0 follows 20 trail entries behind and slot 1 follows 40, which keeps the two options
    /// apart. ActorManager.CreateOption calls this right after instantiation.
    /// </summary>
    public void SetOptionSlot(int slot)
    {
        switch (slot)
        {
            case 0:
                optionDist = 20;
                break;
            case 1:
                optionDist = 40;
                break;
            default:
                Debug.LogError("slot = " + slot + " | Error!");
                break;
        }
    }

    /// <summary>
    /// A missing Collider is only logged; the gun is still created from optionData.weaponName.
    /// </summary>
    void Awake()
    {
        //コリジョンがないとおかしい
        if (GetComponent<Collider>() == null)
        {
            Debug.LogError("'" + gameObject.name + "'というUnityのプレーヤーObjectはSphereColliderはないので、Component/PhysicsでColliderを追加してください！");
        }
        //銃を１つ持ちます。
        Muzzle_Shot.CreateGun
            (
                gameObject,
                (option_assets.Instance.GetOptionGunAsset((int)optionData.weaponName).GetComponent<Muzzle_Shot>()),
                0,
                -1
            );
    }

    ActorPlayer parentActor;

    void Start()
    {
        // Snapping to the player at once keeps the option from starting at the origin before it
        // has any trail to follow.
        parentActor = ActorManager.Instance.player;
        if (parentActor == null)
        {
            Debug.LogError("Option has no ActorPlayer parent!");
            return;
        }
        //プレイヤーの位置から開始
        this.transform.localPosition = parentActor.transform.localPosition;
    }

    void Update()
    {
        if ((parentActor) && parentActor.trail != null)
        {
            // With an empty trail the option sits on the player. A trail shorter than the follow
            // depth uses its last entry; for example, 15 entries in slot 0 give trail[14].
            // Otherwise the option takes trail[19] or trail[39].
            if (parentActor.trail.Count == 0)
            {
                this.transform.localPosition = parentActor.transform.localPosition;
            }
            else if (parentActor.trail.Count < optionDist)
            {
                this.transform.localPosition = parentActor.trail[parentActor.trail.Count - 1];
            }
            else
            {
                this.transform.localPosition = parentActor.trail[optionDist - 1];
            }
        }
    }

}
