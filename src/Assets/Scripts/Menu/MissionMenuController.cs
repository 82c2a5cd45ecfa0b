/*
 * Builds the mission list screen from server data and handles reward collection. Start calls
 * CreateScreen, which loads the mission master list and the user data from DBManager and then asks
 * the server for the clear list. Only when that response arrives does CreateList build the rows,
 * so CheckConditions and CheckComplete rely on both the cached data and returnData. Collecting a
 * reward sends a second request, and once its dialog is dismissed the rows are torn down and the
 * whole fetch-and-build path runs again. The connecting indicator stays up for the length of each
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;
using NetLib;

public class MissionMenuController : MonoBehaviour {
    [SerializeField]
    GameObject Item;
    [SerializeField]
    ScrollRect Scroll;

    [SerializeField]
    GameObject ArrowUp;
    [SerializeField]
    GameObject ArrowDown;

    /// <summary>
    /// Index 0 serves reward kind 1 and index 1 serves kind 2, because OnClickRewardItem reads
    /// Icon[Kind - 1].
    /// </summary>
    string[] Icon = { "ui_generic_icon_den", "ui_generic_icon_juwel" };

    int num;
    [SerializeField]
    MissionManager manager;
    MissionManager.MissionSetting[] setting = null;

    ApiMission_ReturnData returnData = null;
    SD_MissionList missionList = null;
    DD_UserData userData = null;

  // Use this for initialization
  void Start () 
    {
        CreateScreen();
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void CreateScreen()
    {
        missionList = Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.MissionList) as SD_MissionList;
        userData = Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData) as DD_UserData;

        //使用するパラメータの更新
        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        ApiMissionClearList apiClearList = new ApiMissionClearList();
        // returnData is assigned only in this callback, which is why CreateList is called from
        // here and not straight after the request.
        apiClearList.RequestAsync((result, dbBase, useData) =>
        {
            returnData = apiClearList.returnData;
            returnData.DebugPrint();
            CreateList();

            SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
        });
    }

    void CreateList()
    {
        ArrowDown.SetActive(false);
        ArrowUp.SetActive(false);

        int count = 0;
        for (int i = 0; i < missionList.ParamNum;++i )
        {
            if (CheckConditions(i))
            {
                GameObject item = (Instantiate(Item) as GameObject);
                item.transform.SetParent(Scroll.transform.FindChild("Content"));
                // The position comes from count rather than i, so hidden entries leave no gaps.
                // Rows sit 140 units apart: the third shown row (count 2) gets y = -280.
                item.transform.localPosition = new Vector3(0, -(count * 140), 0);
                item.transform.localScale = Vector3.one;
                item.SetActive(true);
                SetListItem(item, i);
                count++;
            }
        }

        // Content height matches the rows (5 rows give 700), and a normalized position of 1
        // scrolls the view to the top.
        Scroll.transform.FindChild("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(500, count * 140);
        Scroll.verticalNormalizedPosition = 1;

        //リストが三つより多く出るなら下矢印を出す
        if (count > 3)
        {
                // More than three rows are treated as overflowing the view. The up arrow stays
                // hidden until ArrowActive reacts to a scroll.
                ArrowDown.SetActive(true);
        }
    }

    //ミッションをクリアしているかチェック
    bool CheckConditions(int index)
    {
        // Shows at most one entry per condition type: the one whose list index equals the user's
        // achievement level for that type plus a per-type offset (1, 11, 21, 26, 31, 41). For
        // example, a play-count level of 2 selects index 13. Type 3 also needs the type 2 level to
        // be zero or more, and any other condType stays hidden.
        bool flag = false;

        switch (missionList.GetMissionData(index).condType)
        {
            case 0:
                flag=(index == userData.GetParam().achievementLV_type0_stageClear + 1);
                break;
            case 1:
                flag=(index == userData.GetParam().achievementLV_type1_playCount +11);
                break;
            case 2:
                flag=(index == userData.GetParam().achievementLV_type2_bromideCount + 21);
                break;
            case 3:
                if (userData.GetParam().achievementLV_type2_bromideCount >= 0)
                {
                    flag=(index == userData.GetParam().achievementLV_type3_bromidePercent +26);
                }
                break;
            case 4:
                flag=(index == userData.GetParam().achievementLV_type4_friendCount+31);
                break;
            case 5:
                flag=(index == userData.GetParam().achievementLV_type5_powerUp + 41);
                break;
        }

        return flag;
    }

    void ClearList()
    {
        // Destroys the children from last to first. Unity removes destroyed objects at the end of
        // the frame.
        for (int i = Scroll.transform.FindChild("Content").childCount-1; i >= 0;--i )
        {
            Destroy(Scroll.transform.FindChild("Content").GetChild(i).gameObject);
        }
        Scroll.verticalNormalizedPosition = 1;
    }

    void SetListItem(GameObject obj,int index)
    {
        SD_MissionList.MissionData data = missionList.GetMissionData(index);

        MissionListContainer container = obj.GetComponent<MissionListContainer>();
        bool flag = CheckComplete(index);
        container.Initialize(data.name, index, data.rewardType, data.num, data.condType, flag);
    }

    bool CheckComplete(int index)
    {
        // An entry is complete only when its index equals element 0 of the matching list in
        // returnData, so a non-null list is expected to hold at least one value. A null list means
        // not complete, and type 3 again needs the type 2 level to be zero or more.
        bool complete = false;
        switch (missionList.GetMissionData(index).condType)
        {
            case 0:
                if (returnData.stageClearList != null)
                {
                    complete = (index == returnData.stageClearList[0]);
                }
                break;
            case 1:
                if (returnData.playCountList != null)
                {
                    complete = (index == returnData.playCountList[0]);
                }
                break;
            case 2:
                if (returnData.bromideGetList != null)
                {
                    complete = (index == returnData.bromideGetList[0]);
                }
                break;
            case 3:
                if (userData.GetParam().achievementLV_type2_bromideCount >= 0)
                {
                    if (returnData.bromidePercentList != null)
                    {
                        complete = (index == returnData.bromidePercentList[0]);
                    }
                }
                break;
            case 4:
                if (returnData.friendGetList != null)
                {
                    complete = (index == returnData.friendGetList[0]);
                }
                break;
            case 5:
                if (returnData.powerUpList != null)
                {
                    complete = (index == returnData.powerUpList[0]);
                }
                break;
        } 

        return complete;
    }

    /// <summary>
    /// Positions within 0.002 of either end count as that end, which hides the arrow pointing past
    /// it. Anywhere in between shows both arrows.
    /// </summary>
    public void ArrowActive()
    {
        //一番下までスクロールしたか調べて矢印を消す
        if (Scroll.verticalNormalizedPosition < 0.002f)
        {
            ArrowDown.SetActive(false);
            ArrowUp.SetActive(true);
        }
        //一番上までスクロールしたか調べて矢印を消す
        else if (Scroll.verticalNormalizedPosition > 0.998f)
        {
            ArrowUp.SetActive(false);
            ArrowDown.SetActive(true);
        }
        else
        {
            ArrowUp.SetActive(true);
            ArrowDown.SetActive(true);
        }
    }

    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
        SceneManager.NextScene("OSR_HomeMenu", true);
    }

    public void OnClickRewardItem(GameObject obj)
    {
        MissionListContainer container=obj.GetComponent<MissionListContainer>();

        ApiMissionGetReward apiGetReward = new ApiMissionGetReward();
        // The achievement to pay out comes from the Number of the clicked row's
        // MissionListContainer.
        apiGetReward.RequestAchievement = container.Number;
        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        apiGetReward.RequestAsync((result, dbBase, useData) =>
        {
            SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
            string str = container.RewardNum.ToString();
            // Kind 1 gets one suffix and Icon[0]; any other kind gets the other suffix, and
            // Icon[Kind - 1] only works for Kind 1 or 2. For example, RewardNum 5000 with Kind 1
            // shows 5000 plus the first suffix.
            str += (container.Kind==1?"デン":"個");
            SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
            SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.OK, str, "報酬を獲得しました。", Icon[container.Kind-1], string.Empty,
                (SystemUIDialog.BUTTON button) => 
                {
                    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
                    // Clearing first and then refetching rebuilds every row from a fresh clear
                    // list and fresh user data.
                    ClearList();
                    CreateScreen();
                }, true); 
        });
    }
}
