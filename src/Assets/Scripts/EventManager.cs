/*
 * Keeps the most recent game event in static state and broadcasts events to OnGameEvent
 * subscribers, either at once or after a delay. The Is… properties read lastEvent to decide
 * whether play is paused, firing or pausing is allowed, or buttons are disabled. An event raised
 * with no subscribers is dropped and lastEvent stays as it was, so listeners must subscribe before
 * events are raised. A coroutine ramps the time scale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour{

    public enum GameEvent
    {
        Stage_Start,
        Game_Over,

        Special_Start,
        Special_Start_Max,
        Special_End,

        Boss_Start,
        Boss_Part_Death,
        Boss_Death,
        Boss_Escape,

        Stage_Clear,
        Ingame_End,
        Ingame_Clear,

        Player_Dying,
        Player_Death,
        Player_Respawn,

        Menu_Opened,
        Menu_Closed,

        Tutorial,

        Start_Load,

        Difficulty_Select,

        Story_GameStart,
        Story_BossEncount,

        /// <summary>
        /// The "no event" value set by ResetEvent and by the delayed queue when it finishes.
        /// </summary>
        NONE = 255,
    }
       
    /// <summary>
    /// Overlapping delayed events share this flag and currentEventQueue, and whichever finishes
    /// first resets both.
    /// </summary>
    static bool eventQueue;
    public static GameEvent currentEventQueue { get; private set; }
    public static GameEvent lastEvent { get; private set; }

    public delegate void GameEventCall(GameEvent type);
    public static event GameEventCall OnGameEvent;

    public EventManager() { }

    public static void ResetEvent()
    {
        //リザルト画面へ進んだ際与ダメ計算にGame_Clearへのリターンが引っかかる遵守録が残らないように抹消
        lastEvent = GameEvent.NONE;
    }

    /// <summary>
    /// Boss_Part_Death does not pause here; IsBossPartDeathWait reports it on its own.
    /// </summary>
    public static bool IsEventPause
    {
        get
        {
            switch (lastEvent)
            {
                case GameEvent.Stage_Start:
                case GameEvent.Game_Over:
                case GameEvent.Special_Start:
                case GameEvent.Special_Start_Max:
                case GameEvent.Stage_Clear:
                case GameEvent.Player_Dying:
                case GameEvent.Player_Death:
                case GameEvent.Menu_Opened:
                case GameEvent.Tutorial:
                case GameEvent.Start_Load:
                case GameEvent.Difficulty_Select:
                case GameEvent.Story_GameStart:  
                case GameEvent.Story_BossEncount:
                    return true;

                default:
                    return false;
            }
        }
    }

    public static bool IsBossPartDeathWait
    {
        get
        {
            switch (lastEvent)
            {
                case GameEvent.Boss_Part_Death:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// After ResetEvent, lastEvent is NONE and falls to the default case, so pausing is allowed;
    /// the same holds for firing in IsCanFire.
    /// </summary>
    public static bool IsCanPause
    {
        get
        {
            switch (lastEvent)
            {
                case GameEvent.Stage_Start:
                case GameEvent.Game_Over:
                case GameEvent.Boss_Part_Death:
                case GameEvent.Boss_Death:
                case GameEvent.Player_Dying:
                case GameEvent.Player_Death:
                case GameEvent.Story_GameStart:
                case GameEvent.Story_BossEncount:
                    return false;

                default:
                    return true;
            }
        }
    }

    public static bool IsCanFire
    {
        get
        {
            switch (lastEvent)
            {
                case GameEvent.Boss_Part_Death:
                case GameEvent.Boss_Death:
                case GameEvent.Stage_Clear:
                case GameEvent.Player_Dying:
                case GameEvent.Player_Death:
                case GameEvent.Tutorial:
                case GameEvent.Story_GameStart:
                case GameEvent.Story_BossEncount:
                case GameEvent.Stage_Start:
                    return false;
                default:
                    return true;
            }
        }
    }

    public static bool IsEventDisableButtons
    {
        get
        {
            switch (lastEvent)
            {

                case GameEvent.Stage_Start:
                case GameEvent.Special_Start:
                case GameEvent.Special_Start_Max:
                case GameEvent.Boss_Part_Death:
                case GameEvent.Boss_Death:
                case GameEvent.Stage_Clear:
                case GameEvent.Ingame_End:
                case GameEvent.Ingame_Clear:
                case GameEvent.Tutorial:
                case GameEvent.Story_GameStart:
                case GameEvent.Story_BossEncount:
                    return true;

                default:
                    return false;
            }
        }
    }

    static EventManager _instance = null;

    /// <summary>
    /// Found lazily by scene search and cached; throws if no EventManager exists in the scene.
    /// </summary>
    public static EventManager Instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (_instance == null)
                    throw new System.Exception("EventManagerオブジェクトがシーン中に存在しません");
            }
            return _instance;
        }
    }

    public void ExecOnGameEvent(GameEvent type)
    {
        if (OnGameEvent != null)
        {
            // lastEvent is set before the handlers run, so the properties already reflect the new
            // event inside them.
            lastEvent = type;
            OnGameEvent(type);
        }
        else
        {
        }
    }

    #region Event Queue

    public static bool isEventQueued
    {
        get { return eventQueue; }
    }

    public void OnGameEventDelay(GameEvent type, float delay = 0f)
    {
        StartCoroutine(ExecOnGameEventDelay(type, delay));
    }

    static IEnumerator ExecOnGameEventDelay(GameEvent type, float delay)
    {
        eventQueue = true;
        currentEventQueue = type;
       

        // WaitForSeconds counts scaled time, so a slowed or zero time scale stretches the delay.
        yield return new WaitForSeconds(delay);

        if (OnGameEvent != null)
        {
            lastEvent = type;
            OnGameEvent(type);
        }
        else 
        {
            // No subscriber: the event is dropped and lastEvent keeps its old value.
            Debug.LogWarning("Already game event");
        }

        eventQueue = false;
        currentEventQueue = GameEvent.NONE;
    }

    public void SlowMotion(float startSpeed)
    {
        StartCoroutine(ExecSlowMotion(startSpeed));
    }
    /// <summary>
    /// Each frame adds the scaled deltaTime to timeScale until it reaches 1; a startSpeed of 1 or
    /// more skips the loop.
    /// </summary>
    static IEnumerator ExecSlowMotion(float startSpeed)
    {
        Time.timeScale = startSpeed;
        while(Time.timeScale < 1f)
        {
            Time.timeScale += Time.deltaTime;
            yield return null;
        }

        // Clamped because the last step can overshoot 1.
        Time.timeScale = 1f;
    }

    #endregion
}
