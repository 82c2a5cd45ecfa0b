/*
 * Builds the player's info page from cached data. Start waits on SetRecord, which first fetches
 * trade data from the server if none is cached, polling a flag that the response callback sets. It
 * then adds up per-friend counts from trade registrations and battle info to find the friend with
 * the highest total. Last, it reads the login streak and user record and writes each value, using
 * a fallback when data is missing or out of range.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Net;
using System.Collections.Generic;
using System.Linq;

public class FHBMyInfoMenuController : MonoBehaviour 
{
  [SerializeField]
  private Text PlayerName;
  [SerializeField]
  private Text TotalLogin;
  [SerializeField]
  private Text TotalPlay;
  [SerializeField]
  private Text WorldRecordMoney;
  [SerializeField]
  private Text WorldRecordRank;
  [SerializeField]
  private Text RecordCombo;
  [SerializeField]
  private Text TotalEnding;
  [SerializeField]
  private Text BestFriendName;
  [SerializeField]
  private FHBManager manager;

  IEnumerator Start()
  {
    yield return StartCoroutine(SetRecord());
  }

  IEnumerator SetRecord()
  {
    DD_UserTrade user_trade = (DD_UserTrade)DBManager.Instance.GetDD(DBManager.DDDef.UserTrade);
    // The callback sets this, and the loop below yields one frame at a time until it flips, so the
    // rest of SetRecord runs only after the response.
    bool end = false;

    //交換所データが存在しない場合は取得を行う
    if (user_trade == null)
    {
      ApiTradeList tradeList = new ApiTradeList();
      SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
      // The callback reads the cache again rather than the response, so if nothing was cached
      // user_trade stays null and the tally below is skipped.
      tradeList.RequestAsync((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) =>
      {
        SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
        user_trade = (DD_UserTrade)DBManager.Instance.GetDD(DBManager.DDDef.UserTrade);
        if (user_trade != null) user_trade.DebugPrint();
        end = true;
      }, null);
      while (end == false)
      {
        yield return null;
      }
    }

    // Stays -1 when no friend has a positive total, and then the best-friend field shows its
    // fallback text.
    int showFriendId = -1;

    var profile = manager.GetProfile();

    //交換回数取得
    DD_UserBattleInfo battle_info = DBManager.Instance.GetDD(DBManager.DDDef.UserBattleInfo) as DD_UserBattleInfo;
    if (battle_info != null && user_trade != null)
    {
      DD_UserTrade.Param user_trade_param = user_trade.GetParam();
      DD_UserBattleInfo.Param battle_info_param = battle_info.GetParam();


      List<int> charaUserCountList = battle_info_param.charaUserCountList;


      SD_TradeList st = DBManager.Instance.GetSD(DBManager.SDDef.TradeList) as SD_TradeList;

      var tradeNums = new Dictionary<int, int>();

      //交換所登録分を加算
      if (user_trade_param.tradeCountList.Length > 0)
      {
        // Entry 0 is skipped and entry k is matched with trade data k, stopping at the first k
        // with no trade data. Several entries can map to one friend, so their counts add up.
        int i = 1;
        foreach (int currentTradeNum in user_trade_param.tradeCountList.Skip(1))
        {
          if (st.GetTradeData(i) == null)
            break;
          int friendKey = (int)Defines.CharaNo2FriendId(st.GetTradeData(i).charNo);
          if (!tradeNums.ContainsKey(friendKey))
          {
            tradeNums[friendKey] = currentTradeNum;
          }
          else
          {
            tradeNums[friendKey] += currentTradeNum;
          }
          i++;

        }

      }

      if (charaUserCountList.Count > 0)
      {
        int i = 0;
        print("charaUserCountList.Length =" + charaUserCountList.Count);
        int optfriendId = 0;

        foreach (int currentCount in charaUserCountList)
        {

          // The first two entries are skipped, so entry i counts for friend i - 2; for example,
          // entry 5 adds to friend 3. An entry past the friend count ends the loop.
          if (i < 2) 
          { 
              i++;
              continue;
          }

          optfriendId = i - 2;

          
          if(optfriendId >= Defines.OsmFriendNum)
          {
              break;
          }

          if (currentCount > 0)
          {
            if (!tradeNums.ContainsKey(optfriendId))
            {
              tradeNums[optfriendId] = currentCount;
            }
            else
            {
              tradeNums[optfriendId] += currentCount;
            }
          }
          i++;
        }
      }

     

      // Because max starts at 0 and the test is strictly greater, only positive totals qualify,
      // and on a tie the key met first wins.
      int max = 0;
      //対局回数が一番多いキャラクターを割り出す
      foreach (int friendIdKey in tradeNums.Keys)
      {
        if (tradeNums[friendIdKey] > max)
        {
          max = tradeNums[friendIdKey];
          showFriendId = friendIdKey;
        }
      }
    }


    // Defaults to 1 when no login info is cached; a stored value of 0 or less is also shown as 1
    // below.
    int loginDayCount = 1;

    DD_UserLoginInfo user_login = DBManager.Instance.GetDD(DBManager.DDDef.UserLoginInfo) as DD_UserLoginInfo;
    if (user_login != null)
    {
      DD_UserLoginInfo.Param user_login_param = user_login.GetParam();
      loginDayCount = user_login_param.continuousLoginDayCount;
    }

    DD_UserData.Param user_data = DD_UserData.GetUserData();

    PlayerName.text = ((user_data == null || user_data.name.Length <= 0) ? "おしり前マン" : user_data.name);
    TotalLogin.text = ((loginDayCount <= 0) ? "1" : loginDayCount.ToString()) + "日";
    TotalPlay.text = ((user_data == null || user_data.playCount < 0) ? "0" : user_data.playCount.ToString()) + "回";
    WorldRecordMoney.text = ((user_data == null || user_data.highScore_money < 0) ? "0" : user_data.highScore_money.ToString()) + "デン";
    WorldRecordRank.text = ((user_data == null || user_data.world_rank_max <= 0) ? " - " : user_data.world_rank_max.ToString()) + "位";
    RecordCombo.text = ((user_data == null || user_data.dyingComboMax < 0) ? "0" : user_data.dyingComboMax.ToString()) + "コンボ";
    TotalEnding.text = ((user_data == null || user_data.battleEndingCount < 0) ? "0" : user_data.battleEndingCount.ToString()) + "回";
    // Adds one to the index because profile entry 0 is the player's own.
    BestFriendName.text = ((showFriendId < 0) ? "なし" : profile[showFriendId + 1].name);
  }

  public void OnClickHomeButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FaceHipBook, true, false);
  }



  public void OnClickCloseButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_HomeMenu, true, false);
  }
}
