/*
 * Drives the in-game scene. Awake caches shared scene objects, and Start letterboxes the cameras
 * and loads the first stage. While the object is enabled, it reacts to every game event raised
 * through EventManager. Each event case updates the pause and special buttons, music, bullets,
 * enemy level or scene, and several cases chain further events after a delay: Game_Over leads to
 * Ingame_End two seconds later and then to the result screen. A player death runs a one-time
 * continue offer, and the answer decides between Player_Respawn and Player_Dying followed by
 * Game_Over. Static helpers give the screen bounds and near-equality tests for other scripts.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NetLib;
using NetLib.Enum;
using Net;

public class Main : MonoBehaviour
{
	public static string APKBuildDate = "apk 2015/10/26";

	public static bool isGodMode = false;
	public static bool IsBossOnly = false;

	private static Main _instance = null;
	/// <summary>
	/// Searches the scene when no instance is cached yet and throws if the scene has no Main; once
	/// found, the result is kept for later calls.
	/// </summary>
	public static Main Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<Main>();
				if (_instance == null) throw new Exception("Mainオブジェクトがシーン中に存在しません");
			}
			return _instance;
		}
	}
	public static CanvasManager gCanvasManager = null;
	public static InputManagerOld gInputManager = null;
	public static Main gMain = null;
	public static Camera gCamera = null;

	//制限エリア
	public static readonly Vector2 SCREEN_BOUNDARY_MAX = new Vector3(7f, 4f);
	/// <summary>
	/// Play area in world units. The off-screen box below is built from the maximum only, giving
	/// (8.3, 6.35), and is mirrored about the origin. The Vector3 values become Vector2 and lose z.
	/// </summary>
	public static readonly Vector2 SCREEN_BOUNDARY_MIN = new Vector3(-7f, -3.25f);
	//画面外除去エリア
	public static readonly Vector2 OFFSCREEN_BOUNDARY = new Vector3(SCREEN_BOUNDARY_MAX.x + 1.3f, SCREEN_BOUNDARY_MAX.y + 2.35f);


	[SerializeField]
	private GameObject DebugEventSystem;
	[SerializeField]
	private Camera MainCamera;
	[SerializeField]
	private Camera IngameCamera;

	/// <summary>
	/// _isDemo sends a clear to the result screen and rules out any continue. continuedOnce limits
	/// the continue offer to one per run and is cleared in Start.
	/// </summary>
	private bool _isDemo;
	private bool continuedOnce = false;

	public const float dragScale = 0.02f;

	private void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable keeps the static event from calling
		// into a disabled or destroyed Main.
		EventManager.OnGameEvent += OnGameEvent;
	}

	private void OnDisable()
	{
		EventManager.OnGameEvent -= OnGameEvent;
	}

	private int EventId
	{
		get
		{
			return Stage_Result_Data.EventID;
		}
	}

	private void OnGameEvent(EventManager.GameEvent e)
	{
		Debug.Log("OnGameEvent GameEvent=" + e);
		switch (e)
		{
			case EventManager.GameEvent.Stage_Start:
				IngameUIManager.ShowButtonPause();
				IngameUIManager.ShowButtonSpecial();
				IngameUIManager.Instance.SetGaugeType(IngameUIManager.GaugeType.STAGE);
				StageManager.Instance.StartLevelMusic();
				break;
			case EventManager.GameEvent.Game_Over:
				EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Ingame_End, 2.0f);
				break;
			case EventManager.GameEvent.Special_Start:
				IngameUIManager.HideButtonPause();
				IngameUIManager.HideButtonSpecial();
				break;
			case EventManager.GameEvent.Difficulty_Select:
				IngameUIManager.Instance.ShowButtonDifficulty();
				break;
			case EventManager.GameEvent.Story_BossEncount:
				StageManager.Instance.OnOpenStory();
				(GameObject.Find("StoryBossEncount").transform.FindChild("Story")).GetComponent<Story>().OpenStory();
				break;
			case EventManager.GameEvent.Special_End:
				IngameUIManager.ShowButtonPause();
				IngameUIManager.ShowButtonSpecial();
				break;
			case EventManager.GameEvent.Boss_Start:
				IngameUIManager.HideButtonPause();
				IngameUIManager.HideButtonSpecial();
				IngameUIManager.Instance.SetGaugeType(IngameUIManager.GaugeType.BOSS);
				// Resets the boss gauge to full before any boss reports its own health.
				Ingame_BossUI.UpdateBossHealth(1000f, 1000f);
				// num holds how many story pages were loaded. It stays 0 outside the March stages
				// and the debug-event case, so no story is scheduled then.
				int num = 0;
				if(StageManager.Instance.CurrentStage == Stage_Data.Stage_12_March || StageManager.Instance.CurrentStage == Stage_Data.EventStage_12_March || StageManager.Instance.DebugEventId > 0)
				{
					//ボスの演出
					if(StageManager.Instance.CurrentStage == Stage_Data.Stage_12_March) num = (GameObject.Find("StoryBossEncount").transform.FindChild("Story")).GetComponent<Story>().LoadPages("Story/StoryBossEncount/Event" + EventId.ToString() + "/" + CheckOptionChara());
					else if(StageManager.Instance.CurrentStage == Stage_Data.EventStage_12_March || StageManager.Instance.DebugEventId > 0) num = (GameObject.Find("StoryBossEncount").transform.FindChild("Story")).GetComponent<Story>().LoadPages("Story/StoryBossEncount/Event" + EventId.ToString() + "/" + CheckOptionChara());
					SoundManager.PlayBGM(BgmNo.OSRM_BGM_8_BOSS, 0);
				}else{
					SoundManager.PlayBGM(BgmNo.OSRM_BGM_7_MID_BOSS, 0);
				}
				SoundManager.PlaySEWithSeNo(SeNo._15_WARNING, 0f);
				if(num > 0)
				{
					// On the regular Stage_12_March the pages are loaded but not opened by this
					// handler. Only the event stage or a debug event id schedules
					// Story_BossEncount, 2.5 seconds after the warning.
					if(StageManager.Instance.CurrentStage == Stage_Data.EventStage_12_March || StageManager.Instance.DebugEventId > 0)
					{
						// show Story
						EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Story_BossEncount, 2.5f);
					}
				}
				break;
			case EventManager.GameEvent.Boss_Part_Death:
				BulletManager.DestroyAllEnemyBullets();
				break;
			case EventManager.GameEvent.Boss_Death:
				SoundManager.StopBGM();
				ActorManager.Instance.DestroyAllEnemies();
				EventManager.Instance.SlowMotion(0.1f);
				if (!StageManager.Instance.levelSetting_Disable)
				{
					ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_bossClear);	// ボス討伐でレベルアップ
				}
				break;
			case EventManager.GameEvent.Boss_Escape:
				break;
			case EventManager.GameEvent.Stage_Clear:
				IngameUIManager.HideButtonPause();
				IngameUIManager.HideButtonSpecial();
				BulletManager.DestroyAllPlayerBullets();
				BulletManager.DestroyAllEnemyBullets();
				SoundManager.PlayBGM(BgmNo.OSRM_BGM_9_JINGLE_2, 0);
				Cutin_StageClear.Instance.Play();
				if (!StageManager.Instance.levelSetting_Disable)
				{
					ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_stageClear);// ステージクリアでレベルアップ
				}
				Resources.UnloadUnusedAssets();
				break;
			case EventManager.GameEvent.Ingame_End:
				SceneManager.NextScene("OSR_ResultScreen", true, false);
				break;
			case EventManager.GameEvent.Ingame_Clear:
				if (_isDemo)
				{
					SceneManager.NextScene("OSR_ResultScreen", true, false);
				}
				else
				{
					SceneManager.NextScene("OSR_Ending", true, false);
				}
				break;

			case EventManager.GameEvent.Player_Dying:
				IngameUIManager.HideButtonPause();
				IngameUIManager.HideButtonSpecial();
				ActorManager.Instance.player.SetDeath();
				EventManager.Instance.SlowMotion(0.2f);
				break;
			case EventManager.GameEvent.Player_Death:
				if (!StageManager.Instance.levelSetting_Disable)
				{
					ActorManager.Instance.AddEnemyLevel(StageManager.Instance.levelSetting_continue);	// 1機目の死亡でレベルアップ
				}
				// jewel defaults to 5 when no user data or param is available, so a death without
				// user data still gets a continue offer.
				int jewel = 5;
				DD_UserData userData = DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData;
				if (userData != null)
				{
					DD_UserData.Param param = userData.GetParam();
					if (param != null)
					{
						jewel = param.jewel;
					}
				}
				// A demo run is marked as already continued, so a demo death always goes straight
				// to game over.
				if(_isDemo) {
					continuedOnce = true;
				}
				// For example, a first death with 3 jewels opens the continue window. A second
				// death, or a first death with 0 jewels, fires Player_Dying now and Game_Over 0.5
				// seconds later.
				if(continuedOnce || jewel <= 0)
				{
					EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Player_Dying);
					EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Game_Over, 0.5f);
				}
				else
				{
					// Set before the dialog opens, so the offer is never shown twice in a run,
					// whatever the answer.
					continuedOnce = true;
					ContinueWindowController.Open(jewel, 1, delegate(SystemUIDialog.BUTTON button)
					{
						if (button == SystemUIDialog.BUTTON.YES)
						{
							// With user data, the continue is first reported to the server, and
							// the respawn waits for the response whatever its result code. Without
							// user data, the player respawns at once.
							if (DBManager.Instance.GetDD(DBManager.DDDef.UserData) != null)
							{
								var request = new ApiBattleContinue();
								SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
								request.RequestAsync(delegate(ResponseCode result, ReqBase reqBase, object userData2)
								{
									SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
									EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Player_Respawn);
								}, null);
							}
							else
							{
								EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Player_Respawn);
							}
							
						}
						else
						{
							//継続せずにゲーム終了
							EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Player_Dying);
							EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Game_Over, 0.5f);

						}
					});
				}
				break;
			case EventManager.GameEvent.Player_Respawn:
				ActorManager.Instance.player.ResetDeath();
				ActorManager.Instance.player.Respawn();
				IngameUIManager.ShowButtonPause();
				IngameUIManager.ShowButtonSpecial();
				break;
			case EventManager.GameEvent.Menu_Opened:
				IngameUIManager.ButtonPauseOn();
				break;
			case EventManager.GameEvent.Menu_Closed:
				IngameUIManager.ButtonPauseOff();
				break;
			case EventManager.GameEvent.Tutorial:
				// Once the tutorial window closes and its flag is saved, the stage starts and then
				// the difficulty countdown begins.
				TutorialWindowController.Open(TutorialWindowController.TutorialKind.Game, () =>
				{
					TutorialWindowController.SetTutorialFlag(TutorialWindowController.TutorialKind.Game, () =>
					{
						EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Stage_Start);
						StageManager.Instance.StartDifficultyCountDown();
					});
				});
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Builds the folder name for the boss story from the two selected options, with 'Option0' as
	/// the default. When the current event id is listed under the one key handled, both option 13
	/// and option 14 characters give Option3, only 13 gives Option1, and only 14 gives Option2.
	/// </summary>
	private string CheckOptionChara()
	{
		string baseString = "Option0";

		List<ActorOption.option_character> list = new List<ActorOption.option_character>();
		list.Add(OptionSelectController.selectOption1);
		list.Add(OptionSelectController.selectOption2);

		foreach(KeyValuePair<string, List<int>> pair in Defines.EventIdList)
		{
			if(pair.Value.Contains(Stage_Result_Data.EventID))
			{
				switch(pair.Key)
				{
				case "bakabon":
					if(list.Contains(ActorOption.option_character.option_13_bakabon) && list.Contains(ActorOption.option_character.option_14_papa)) baseString = "Option3";
					else if(list.Contains(ActorOption.option_character.option_13_bakabon)) baseString = "Option1";
					else if(list.Contains(ActorOption.option_character.option_14_papa)) baseString = "Option2";
					break;
				default:
					break;
				}
			}
		}

		return baseString;
	}

	// マップのサイズをGizmo表示する
	private void OnDrawGizmos()
	{
		//敵の行動範囲・自機の行動範囲
		Gizmos.color = Color.yellow;
		// Draws three boxes in the editor, each as four edges at z = 0: the play area in yellow, a
		// fixed 15 by 10 box in white, and the mirrored off-screen box in magenta.
		Gizmos.DrawLine(new Vector3(SCREEN_BOUNDARY_MIN.x, SCREEN_BOUNDARY_MIN.y, 0), new Vector3(SCREEN_BOUNDARY_MAX.x, SCREEN_BOUNDARY_MIN.y, 0));
		Gizmos.DrawLine(new Vector3(SCREEN_BOUNDARY_MIN.x, SCREEN_BOUNDARY_MAX.y, 0), new Vector3(SCREEN_BOUNDARY_MAX.x, SCREEN_BOUNDARY_MAX.y, 0));
		Gizmos.DrawLine(new Vector3(SCREEN_BOUNDARY_MIN.x, SCREEN_BOUNDARY_MIN.y, 0), new Vector3(SCREEN_BOUNDARY_MIN.x, SCREEN_BOUNDARY_MAX.y, 0));
		Gizmos.DrawLine(new Vector3(SCREEN_BOUNDARY_MAX.x, SCREEN_BOUNDARY_MIN.y, 0), new Vector3(SCREEN_BOUNDARY_MAX.x, SCREEN_BOUNDARY_MAX.y, 0));

		//水着なんとかさんの移動制限
		Gizmos.color = Color.white;
		Gizmos.DrawLine(new Vector3(-7.5f, -5.0f, 0), new Vector3(7.5f, -5.0f, 0));
		Gizmos.DrawLine(new Vector3(-7.5f, 5.0f, 0), new Vector3(7.5f, 5.0f, 0));
		Gizmos.DrawLine(new Vector3(-7.5f, -5.0f, 0), new Vector3(-7.5f, 5.0f, 0));
		Gizmos.DrawLine(new Vector3(7.5f, -5.0f, 0), new Vector3(7.5f, 5.0f, 0));

		//オブジェクトの破棄範囲
		Gizmos.color = Color.magenta;
		Gizmos.DrawLine(new Vector3(-OFFSCREEN_BOUNDARY.x, -OFFSCREEN_BOUNDARY.y, 0), new Vector3(OFFSCREEN_BOUNDARY.x, -OFFSCREEN_BOUNDARY.y, 0));
		Gizmos.DrawLine(new Vector3(-OFFSCREEN_BOUNDARY.x, OFFSCREEN_BOUNDARY.y, 0), new Vector3(OFFSCREEN_BOUNDARY.x, OFFSCREEN_BOUNDARY.y, 0));
		Gizmos.DrawLine(new Vector3(-OFFSCREEN_BOUNDARY.x, -OFFSCREEN_BOUNDARY.y, 0), new Vector3(-OFFSCREEN_BOUNDARY.x, OFFSCREEN_BOUNDARY.y, 0));
		Gizmos.DrawLine(new Vector3(OFFSCREEN_BOUNDARY.x, -OFFSCREEN_BOUNDARY.y, 0), new Vector3(OFFSCREEN_BOUNDARY.x, OFFSCREEN_BOUNDARY.y, 0));
	}

	/// <summary>
	/// 二点の距離が同じかどうか
	/// </summary>
	public static bool IsNearlyVector(Vector3 p1, Vector3 p2, float range = 0.01f)
	{
		// Compares squared length with range squared, which avoids a square root; points exactly
		// range apart count as not near. For example, points 0.005 apart with the default range
		// give 0.000025 < 0.0001, so true.
		if ((p1 - p2).sqrMagnitude < range * range){ return true; }
		return false;
	}

	/// <summary>
	/// 軸の距離が同じかどうか
	/// </summary>
	public static bool IsNearlyAxis(float p1, float p2, float range = 0.01f)
	{
		if (Mathf.Abs(p1 - p2) < range) { return true; }
		return false;
	}

	private void Awake()
	{
		// The statics are set here so that other scripts can read them from their own Start.
		// gCamera is whichever camera is tagged main at this moment.
		gMain = this;
		gInputManager = this.GetComponent<InputManagerOld>();
		gCanvasManager = GameObject.Find("Canvas Manager").GetComponent<CanvasManager>();
		gCamera = Camera.main;


		// God mode disables the first collider found under the player, so nothing can hit it.
		if (isGodMode) ActorManager.Instance.player.GetComponentInChildren<Collider>().enabled = false;

		// When the system scene's EventSystem exists, this scene's debug EventSystem is destroyed
		// so that only one remains. When the scene runs alone, the main camera's AudioListener is
		// turned on instead.
		if (GameObject.Find("MainSystem/InputManager/EventSystem"))
		{
			GameObject.Destroy(DebugEventSystem);
		}
		else  // デバック用だが万が一見逃すと面倒なことになるため。
		{
			gCamera.gameObject.GetComponent<AudioListener>().enabled = true;
		}
		SceneManager.IsContinueLoading = true;
	}
	private IEnumerator Start()
	{
		//保険。基準のアスペクト比より縦長ならMainCameraのサイズをリサイズする
		float aspect = (float)Screen.width / (float)Screen.height;
		float baseAspect = 1.6f; // 基準

		// Screens narrower than 16:10 are letterboxed. For example, 4:3 gives an aspect of 1.333
		// and a heightRate of 0.833, so both camera rects start at y 0.083 with that height,
		// centred vertically. Wider screens keep their full rects.
		if(aspect < baseAspect)
		{
			float heightRate = aspect / baseAspect; // 基準で見たときの縦の割合
			MainCamera.rect = new Rect(0f, (1f - heightRate) * 0.5f, 1f, heightRate);
			IngameCamera.rect = new Rect(0f, (1f - heightRate) * 0.5f, 1f, heightRate);
		} 

		// 再初期化すべき値のセット

		continuedOnce = false;

		// Result data is reset and stage data checked before the first stage loads. The loading
		// and mask overlays are hidden only after FirstStage has finished.
		Stage_Result_Data.ResetData();

		Stage.StageExistCheck();

		yield return StartCoroutine(StageManager.Instance.FirstStage());

		if(SystemManager.Instance != null) {
			SystemManager.Instance.gSystemNowLoading.EnableDisplay(false);
			SystemManager.Instance.gSystemMask.EnableDisplay(false);
		}

		PickupManager.currentPowerUp = PickupManager.PickupItem_Type.trunks;
	}

	private void Update()
	{
		// Input is polled through the component cached in Awake, so it must sit on this same
		// object.
		gInputManager.UpdateInputManager();
	}
}
