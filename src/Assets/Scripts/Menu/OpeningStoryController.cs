/*
 * Decides whether to play the opening movie for the current event and then moves to the configured
 * scene. Awake picks the event from the event table, and Update runs a small state machine. The
 * Start state checks saved watched flags and either plays the movie at once, skips it, or asks the
 * user. LoadMovie waits for MovieBase to finish loading and then plays. End saves the watched
 * flags and changes scene.
 */
using UnityEngine;
using NetLib;
using System;
using System.Collections.Generic;
using Net;

/// <summary>
///   オープニングムービー
/// </summary>
public class OpeningStoryController : MovieBase {
  /// <summary>
  /// 状態
  /// </summary>
  private enum State {
    Start,    ///< 開始
    Confirm,  ///< 確認
    LoadMovie,  ///< ムービーデータ読み込み中
    Movie,    ///< ムービー
    End,      ///< 終了
  }

  /// <summary>
  /// Starts at State.Start, the enum default, and is advanced only by Update and the dialog
  /// callback.
  /// </summary>
  private State _nowState;

  /// <summary>
  /// シーンタイプ
  /// </summary>
  private enum nextScene {
    /// <summary>
    /// End passes the member name to SceneManager.NextScene, so each name except None must match a
    /// scene name.
    /// </summary>
    None = 0, ///< なし
    OSR_HomeMenu, ///< ホーム
    OSR_OptionSelect,
    OSR_Ingame,   ///< ゲームスタート
  }
  private int _eventId;
  [SerializeField]
  private int debugEventId;
  [SerializeField]
  private nextScene _nextScene;

  public int DebugEventId
  {
      get{ debugEventId = 0; return debugEventId;}
      set{debugEventId = value;}
  }

  private int EventId
  {
      get
      {
          if(DebugEventId > 0)
          {
              _eventId = DebugEventId;
          }
          return _eventId;
      }
  }

  /// <summary>
  /// Returns false if any EventIdList group containing the event has an empty saved flag under
  /// "p_e_s" plus the group key. For example, event 5 in groups a and b, with a saved and b empty,
  /// gives false. It returns true when the id is 0 or less or belongs to no group.
  /// </summary>
  private bool IsOpeningWatched
  {
      get{
          
          Debug.Log("IsOpeningWatched EventId=" + EventId);
          if(EventId > 0)
          {
              foreach (KeyValuePair<string, List<int>> item in Defines.EventIdList ){

                  if(item.Value.Contains(EventId))
                  {
                      string val = string.Empty;
                      Cryptosystem.LoadData("p_e_s" + item.Key, ref val);
                      Debug.Log("p_e_s" + item.Key + "=" + val);
                      if(val.Length <= 0)
                      {
                          return false;
                      }
                  }
              }
          }
          return true;
      }
  }

  private void Awake()
  {
    if (DebugEventId > 0)
    {

    }
    else
    {
      // Keeps the last matching entry, so a later table entry wins when event windows overlap.
      int index = -1;
      var sdEvent = DBManager.Instance.GetSD(DBManager.SDDef.EventList) as Net.SD_EventList;
      DateTime now = Util.NowTime;
      for (int i = 0; i < sdEvent.EventNum; i++) {
        var data = sdEvent.GetEvent(i);
        if (data.startDate <= now && now < data.endDate) {
          index = i;
        }
      }

      _eventId = sdEvent.GetEvent(index).id;
    }
  }

  private void Update() {
    switch (_nowState) {
    case State.Start:
      // オープニング見てなければムービー再生
      if (!IsOpeningWatched) {
        LoadMovie("event_op_movie");
        _nowState = State.LoadMovie;
      } else {
        if (_nextScene == nextScene.OSR_HomeMenu)
        {
          _nowState = State.End;
        } else {
          // Confirm does nothing in Update, which holds the machine still until the dialog
          // callback moves it to LoadMovie or End.
          _nowState = State.Confirm;
          SystemManager.Instance.gSystemDialog.OpenDialog("Window03", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.NONE,"オープニングムービーを再生しますか？",string.Empty, (button) =>
                                        {
                                            if(button == SystemUIDialog.BUTTON.YES)
                                            {
                                                LoadMovie("event_op_movie");
                                                _nowState = State.LoadMovie;
                                            }
                                            else
                                            {
                                                _nowState = State.End;
                                            }
                                        });
        }
      }
      break;
    case State.Confirm:
      break;
    case State.LoadMovie:
      if (_movieLoadEnd) {
        // Audio is enabled only when the watched flags are already set.
        bool isPlayAudio = false;
        if (IsOpeningWatched) {
          isPlayAudio = true;
        }

        PlayMovie(isPlayAudio);
        _nowState = State.Movie;
      }
      break;
    case State.Movie:
      _nowState = State.End;
      break;
    case State.End:
      // Saves "1" for every group containing the event, which makes IsOpeningWatched true on later
      // runs.
      foreach (KeyValuePair<string, List<int>> item in Defines.EventIdList ){
          
          if(item.Value.Contains(EventId))
          {
              Cryptosystem.SaveData("p_e_s" + item.Key, "1");
              Debug.Log("==OSR OpeningStoryController Save Key=p_e_s" + item.Key);
          }
      }
        // With None set, only a warning is logged and no scene change happens.
        if (_nextScene == nextScene.None)
        {
            Debug.LogWarning("OpeningStoryController nextScene is Not Set!! nextScene=" + _nextScene.ToString());
        }
        else
        {
            SceneManager.NextScene(_nextScene.ToString());
        }
      break;
    }
  }
}
