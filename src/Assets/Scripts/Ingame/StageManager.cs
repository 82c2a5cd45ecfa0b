/*
 * Drives an in-game run as a sequence of stages. FirstStage picks the normal, event or demo stage
 * list, then picks hidden characters for the day, shows the first background and spawns the first
 * stage. Later stages move through NextStageBG first (season background for the upcoming entry)
 * and then NextStage (index advance and prefab spawn). Those two calls share stageListIndex and
 * must run in that order. Update adds time-based progress, and CheckAppearBoss reads it to trigger
 * the boss once per stage. A countdown after each stage start fixes the chosen difficulty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StageManager : MonoBehaviour {

	/// <summary>
	/// Progress points needed before CheckAppearBoss fires; with only the Update timer adding 10
	/// points a second this takes 60 seconds.
	/// </summary>
	private const float BossAppearProgress = 600f;
	private const float AddProgressPerSec = 10f;
	/// <summary>
	/// Read by Stage_Result_Data.EnemyKill: unless disabled, every tenth kill raises the enemy
	/// level by levelSetting_10kills.
	/// </summary>
	public bool levelSetting_Disable = false;
	public int levelSetting_10kills = 1;
	public int levelSetting_stageClear = 5;
	public int levelSetting_bossClear = 3;
	public int levelSetting_tookDamage = -2;

	public int levelSetting_continue = -30;

	#region variablesDef

	[SerializeField] private Stage_Data[] stageList;
	[SerializeField] private Stage_Data[] eventStageList;
	[SerializeField] private Stage_Data[] demoStageList;
	/// <summary>
	/// Set by FirstStage to one of the three serialized lists; every later index lookup goes into
	/// this array.
	/// </summary>
	private Stage_Data[] currentStageList;

	private Stage_Data currentStage;
	/// <summary>
	/// Set by SpawnStageBG to the entry after the current one, so during a transition it is ahead
	/// of currentStage.
	/// </summary>
	private Stage_Data currentStageBg;
	private GameObject currentSpawnedStage;

	/// <summary>
	/// FirstStage sets this to -1 so that the first NextStage call lands on 0.
	/// </summary>
	private int stageListIndex = 0;
	[HideInInspector] public int stagesCleared = 0;

	private float stageProgressPoint = 0;
	/// <summary>
	/// Holds the fraction of a second not yet turned into progress points.
	/// </summary>
	private float stageProgressTimer = 0;
	private bool bossAppeared = false;

	[SerializeField] private bool isEventStage = false;
	[SerializeField] private int debugEventId = 0;
	[SerializeField] private bool isDemoStage = false;

	/// <summary>
	/// Pairs a stage with a per-stage slot number; SelectHideCharacters exposes three of these each
	/// run.
	/// </summary>
	public class HideCharacterData{
		public Stage_Data stage;
		public int indx;

		public HideCharacterData(Stage_Data _stage, int _indx){
            stage = _stage;
            indx = _indx;
        }
	}

	private GameObject mainSystem;
	#endregion

	private static StageManager _instance = null;
	/// <summary>
	/// Finds the scene's StageManager on first use and caches it; throws if there is none in the
	/// scene.
	/// </summary>
	public static StageManager Instance {
		get {
			if( _instance == null ) {
				_instance = FindObjectOfType<StageManager>();
				
				if( _instance == null ) {
					throw new System.Exception( "StageManagerオブジェクトがシーン中に存在しません");
				}
			}
			
			return _instance;
		}
	}

	public bool IsEventStage{
		get{
			return isEventStage;
		}
	}

	public int DebugEventId{
		get{
			return debugEventId;
		}
		set{
			debugEventId = value;
		}
	}

	public bool IsDemoStage{
		get{
			return isDemoStage;
		}
	}

	public Stage_Data CurrentStage {
		get {
			return currentStage;
		}
	}

	public Stage_Data CurrentStageBg {
		get {
			return currentStageBg;
		}
	}

	/// <summary>
	/// Counts how many times NextStage has run past the end of the list and wrapped back to index
	/// 0.
	/// </summary>
	public int StageLoopCnt { get; private set; }

    public float StageProgressPoint{
        get{
            return stageProgressPoint;
        }
    }

    /// <summary>
    /// True from NextStageBG until the season coroutine finishes; FirstStage polls it before
    /// spawning.
    /// </summary>
    public bool IsStageChanging { get; private set; }

	public bool IsPlayingStory { get; private set; }

	DifficultyCollider _difficultyCollider;

	/// <summary>
	/// Needs a scene object named "difficultyCollider" and a non-empty stageList, or this throws.
	/// </summary>
	void Awake () {
		DebugEventId = 0;
		mainSystem = GameObject.Find("MainSystem");
		_difficultyCollider = GameObject.Find("difficultyCollider").GetComponent<DifficultyCollider>();
		stageListIndex = 0;
		stagesCleared = 0;
		currentStage = stageList[stageListIndex];
	}

	int EventId{
		get{
			return Stage_Result_Data.EventID;
		}
	}


	/// <summary>
	/// The two counters start at -1 because both the background lookup (index + 1) and NextStage
	/// (++) step forward once before use, so both end on entry 0.
	/// </summary>
	public System.Collections.IEnumerator FirstStage() {
		stageListIndex = -1;
        stagesCleared = -1;
        StageLoopCnt = 0;

		// The event flag is taken from Stage_Result_Data only when player parameters exist;
		// otherwise the serialized value stays.
		if( IngameParamManager.GetPlayerParam() == null ) {
		}
		else {
			isEventStage = Stage_Result_Data.IsEvent;
		}

		// The list is chosen in priority order: inspector demo flag, then demo mode in MainSystem
		// (checked only if that object exists), then the event flag, then the normal list.
		if(isDemoStage){
			currentStageList = demoStageList;
		}else if(mainSystem != null && MainSystem.Instance.IS_DEMO){
			currentStageList = demoStageList;
		}
		else if( isEventStage ) {
			currentStageList = eventStageList;
		}else{
			currentStageList = stageList;
		}

		currentStage = currentStageList[0];

		//OBSTACLES START

		SelectHideCharacters();

		//OBSTACLES END

		EventManager.Instance.ExecOnGameEvent (EventManager.GameEvent.Start_Load);

		NextStageBG (true);

		// Waits one frame at a time so the stage prefab is spawned only after the first background
		// is in place.
		while( IsStageChanging ) {
			yield return null;
		}
			
        NextStage();
    }
	
	/// <summary>
	/// Starts story.
	/// </summary>
	public void OnOpenStory(){
		IsPlayingStory = true;
	}

	public void OnCloseStory(){
		
		EventManager.Instance.ExecOnGameEvent (EventManager.GameEvent.NONE);
		
		IsPlayingStory = false;
	}

	/// <summary>
	/// Sets the busy flag before starting the coroutine, so a caller that polls IsStageChanging
	/// right after this call already sees true.
	/// </summary>
	public void NextStageBG(bool reset = false) {
        IsStageChanging = true;

        StartCoroutine(SpawnStageBG(reset));
    }

    /// <summary>
    /// Advances both counters and reports the new clear count to Stage_Result_Data, which also
    /// updates its verification copy.
    /// </summary>
    public void NextStage() {
		
        stageListIndex++;
        stagesCleared++;
		Stage_Result_Data.SetClearStage(stagesCleared);

		//OBSTACLES START

		if (stageListIndex == currentStageList.Length || (PlayerPrefs.GetInt("DebugQuickEnd") == 1 && stageListIndex == 1)) {
			// Past the last entry, or on index 1 when the DebugQuickEnd pref is 1, the index wraps
			// and the loop count rises. Nothing is spawned and currentStage keeps its old value.
			stageListIndex = 0;
			StageLoopCnt++;
			Debug.LogWarning("ALL STAGES CLEAR!");
			return;
		}

		//OBSTACLES END
		
        currentStage = currentStageList[stageListIndex];

        // currentStage must be set before this, because the coroutine reads it for logging.
        StartCoroutine(SpawnStageData());
    }

	/// <summary>
	/// With 12 entries this is true when the index is 11 or higher.
	/// </summary>
	public bool IsLastStage(){
		return (stageListIndex >= currentStageList.Length - 1);
	}

	/// <summary>
	/// Progress does not advance while EventManager reports an event pause.
	/// </summary>
	void Update(){

		if (EventManager.IsEventPause)
			return;
		
		stageProgressTimer += Time.deltaTime;
        // Subtracting one instead of zeroing keeps the remainder: 1.3 s gives 10 points and keeps
        // 0.3 s. Only one second is credited per frame.
        if(stageProgressTimer >= 1){
            stageProgressTimer--;
            stageProgressPoint += AddProgressPerSec;
        }
    }

	#region spawnStage

	/// <summary>
	/// Spawns the background.
	/// </summary>
	/// <param name="reset">If set to <c>true</c> reset.</param>
	System.Collections.IEnumerator SpawnStageBG(bool reset) {
        Coroutine cr = null;

		// Looks one entry ahead, because this runs before NextStage advances the index; with 12
		// entries, index 11 wraps to entry 0.
		int indx = stageListIndex + 1;

        if (indx >= currentStageList.Length) {
            indx = 0;
        }

        currentStageBg = currentStageList[indx];

        // Maps each stage value to a season on BackgroundBase; demo stages reuse the normal
        // seasons. A value with no case leaves cr null and the yield only waits one frame.
        switch (currentStageList[indx]) {
			
            case Stage_Data.Stage_0_Editing:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.April, reset);
                break;
            case Stage_Data.Stage_1_April:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.April, reset);
                break;
            case Stage_Data.Stage_2_May:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.May, reset);
                break;
            case Stage_Data.Stage_3_June:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.June, reset);
                break;
            case Stage_Data.Stage_4_July:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.July, reset);
                break;
            case Stage_Data.Stage_5_August:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.August, reset);
                break;
            case Stage_Data.Stage_6_September:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.September, reset);
                break;
            case Stage_Data.Stage_7_October:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.October, reset);
                break;
            case Stage_Data.Stage_8_November:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.November, reset);
                break;
            case Stage_Data.Stage_9_December:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.December, reset);
                break;
            case Stage_Data.Stage_10_January:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.January, reset);
                break;
            case Stage_Data.Stage_11_February:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.February, reset);
                break;
            case Stage_Data.Stage_12_March:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.March, reset);
                break;
			case Stage_Data.EventStage_1_April:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventApril, reset);
                break;
            case Stage_Data.EventStage_2_May:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventMay, reset);
                break;
            case Stage_Data.EventStage_3_June:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventJune, reset);
                break;
            case Stage_Data.EventStage_4_July:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventJuly, reset);
                break;
            case Stage_Data.EventStage_5_August:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventAugust, reset);
                break;
            case Stage_Data.EventStage_6_September:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventSeptember, reset);
                break;
            case Stage_Data.EventStage_7_October:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventOctober, reset);
                break;
            case Stage_Data.EventStage_8_November:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventNovember, reset);
                break;
            case Stage_Data.EventStage_9_December:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventDecember, reset);
                break;
            case Stage_Data.EventStage_10_January:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventJanuary, reset);
                break;
            case Stage_Data.EventStage_11_February:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventFebruary, reset);
                break;
            case Stage_Data.EventStage_12_March:
                cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.EventMarch, reset);
                break;
			case Stage_Data.DemoStage_1_April:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.April, reset);
				break;
			case Stage_Data.DemoStage_2_May:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.May, reset);
				break;
			case Stage_Data.DemoStage_3_June:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.June, reset);
				break;
			case Stage_Data.DemoStage_4_July:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.July, reset);
				break;
			case Stage_Data.DemoStage_5_August:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.August, reset);
				break;
			case Stage_Data.DemoStage_6_September:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.September, reset);
				break;
			case Stage_Data.DemoStage_7_October:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.October, reset);
				break;
			case Stage_Data.DemoStage_8_November:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.November, reset);
				break;
			case Stage_Data.DemoStage_9_December:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.December, reset);
				break;
			case Stage_Data.DemoStage_10_January:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.January, reset);
				break;
			case Stage_Data.DemoStage_11_February:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.February, reset);
				break;
			case Stage_Data.DemoStage_12_March:
				cr = BackgroundBase.Instance.SetSeason(BackgroundBase.season.March, reset);
				break;
        }

        // Waits for the season-change coroutine to finish before the busy flag clears.
        yield return cr;

        IsStageChanging = false;
    }

	/// <summary>
	/// Spawns an instance of the stage to the hierarchy
	/// </summary>
	/// <returns>The stage data.</returns>
	System.Collections.IEnumerator SpawnStageData() {
		Debug.Log ("SpawnStageData");

		while(!BackgroundBase.Instance && IngamePopUp.Instance.isPopupPlaying){
			yield return null;
		}


		// Only one stage prefab exists at a time; the previous one is destroyed before the next
		// loads.
		if( currentSpawnedStage != null ) {
			Destroy(currentSpawnedStage);
			currentSpawnedStage = null;
		}

		// The resource path comes from the enum name, such as "Stage_Data/Stage_1_April".
		currentSpawnedStage = Instantiate(Resources.Load("Stage_Data/" + currentStageList[stageListIndex].ToString())) as GameObject;

		if(!currentSpawnedStage){
			Debug.LogError ("Stage Init失敗！");
			yield break;
		}

        if (Instance){
			currentSpawnedStage.transform.parent = Instance.transform;
        }
			
		// The spawned stage takes the manager's scale after it is parented.
		currentSpawnedStage.transform.localScale = Instance.transform.localScale;

		Debug.Log (Instance.currentStage.ToString() + " spawned");

		// Music follows BackgroundBase.currentSeason, which SpawnStageBG set earlier.
		Instance.StartLevelMusic();

		if(mainSystem != null && !MainSystem.Instance.IS_DEMO){
			SoundManager.PlayVoice( VoiceNo.V01_START );
		}


		// Once the game tutorial flag is set, the stage starts at once with the difficulty
		// countdown; otherwise the tutorial event runs and no countdown starts here.
		if( TutorialWindowController.GetTutorialFlag( TutorialWindowController.TutorialKind.Game ) ) {
			EventManager.Instance.ExecOnGameEvent (EventManager.GameEvent.Stage_Start);
			StartDifficultyCountDown();
		}
		else {
			EventManager.Instance.ExecOnGameEvent (EventManager.GameEvent.Tutorial);
		}

        // Progress and the boss flag reset for every spawned stage, so each stage can trigger one
        // boss.
        stageProgressPoint = 0;
        stageProgressTimer = 0;
        bossAppeared = false;

        BackgroundBase.Instance.MoveStart();

        yield break;
    }

	/// <summary>
	/// The selection event fires after 1 s and the count shows 5. The first decrement comes at 2 s,
	/// then one each second, so the count reaches 0 at 6 s and the choice is locked.
	/// </summary>
	public void StartDifficultyCountDown(){
		EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Difficulty_Select, 1f);
		
		float firstTime = 2f;
		float time = 1f;
		SetDiffiCultyCountDownNum(5);
						
		InvokeRepeating("DifficultyCountDown", firstTime, time);
	}

	int _countDownNum = 0;
	/// <summary>
	/// Each write through this property also updates the UI countdown text.
	/// </summary>
	public int countDownNum{
		get{ return _countDownNum;}
		set{ _countDownNum = value;IngameUIManager.Instance.SetDifficultyCountDownText(_countDownNum);}
	}

	void SetDiffiCultyCountDownNum(int num){
		countDownNum = num;
	}

	/// <summary>
	/// Called by InvokeRepeating; stops the countdown when the value reaches zero.
	/// </summary>
	void DifficultyCountDown(){
		countDownNum --;
		if(_countDownNum <= 0){
			StopDiffiCultyCountDown();
		}
	}
	/// <summary>
	/// Public so the countdown can end early. It cancels the repeating call only if one is running,
	/// so it can be called more than once.
	/// </summary>
	public void StopDiffiCultyCountDown(){

		if(IsInvoking ("DifficultyCountDown"))
			CancelInvoke ("DifficultyCountDown");
		// Writes the field directly, so the UI text is not refreshed to 0 here.
		_countDownNum = 0;
		// Stores the name of whatever object the collider has selected at this moment as the
		// difficulty.
		ActorManager.Instance.selectedDifficulty = _difficultyCollider.SelectedObject.name;
		_difficultyCollider.OnDecideDifficultyEffect();
	}
	#endregion

	public void StartLevelMusic(){
		
		// Event seasons play the same tracks as their normal months; a season with no case starts
		// no music.
		switch (BackgroundBase.Instance.currentSeason){

		case BackgroundBase.season.March:
		case BackgroundBase.season.April:
		case BackgroundBase.season.May:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_3_SPRING_spring);
			break;
		case BackgroundBase.season.January:
		case BackgroundBase.season.February:
		case BackgroundBase.season.December:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_3_SPRING_winter);
			break;
		case BackgroundBase.season.July:
		case BackgroundBase.season.August:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_4_SUMMER_summer);
			break;
		case BackgroundBase.season.September:
		case BackgroundBase.season.November:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_5_AUTUMN_autumn);
			break;
		case BackgroundBase.season.October:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_6_WINTER_autumn);
			break;
		case BackgroundBase.season.June:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_6_WINTER_summer);
			break;

		// イベント
		case BackgroundBase.season.EventMarch:
		case BackgroundBase.season.EventApril:
		case BackgroundBase.season.EventMay:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_3_SPRING_spring);
			break;
		case BackgroundBase.season.EventJanuary:
		case BackgroundBase.season.EventFebruary:
		case BackgroundBase.season.EventDecember:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_3_SPRING_winter);
			break;
		case BackgroundBase.season.EventJuly:
		case BackgroundBase.season.EventAugust:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_4_SUMMER_summer);
			break;
		case BackgroundBase.season.EventSeptember:
		case BackgroundBase.season.EventNovember:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_5_AUTUMN_autumn);
			break;
		case BackgroundBase.season.EventOctober:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_6_WINTER_autumn);
			break;
		case BackgroundBase.season.EventJune:
			SoundManager.PlayBGM( BgmNo.OSRM_BGM_6_WINTER_summer);
			break;
		}
	}
    
	#region levelSequence

	/// <summary>
	/// Lets gameplay add progress on top of the timer in Update.
	/// </summary>
	public void AddStageProgressPoint(float point) {
		stageProgressPoint += point;
    }

	/// <summary>
	/// Returns true only once per stage: on the first call at or past 600 points; later calls
	/// return false until SpawnStageData resets the flag.
	/// </summary>
	public bool CheckAppearBoss() {
        if(!bossAppeared && stageProgressPoint >= BossAppearProgress) {
            bossAppeared = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Truncates and caps the value: 450 points gives 75, and 900 points gives 150, capped to 100.
    /// </summary>
    public int CalcProgressPercentage() {
        int percent = (int)(Instance.StageProgressPoint / BossAppearProgress * 100);

        if(percent > 100) {
            percent = 100;
        }

        return percent;
    }

	#endregion

	#region obstacles

	/// <summary>
	/// Filled once per run by SelectHideCharacters with three entries.
	/// </summary>
	public HideCharacterData[] DispHideCharacterData{
		get;
		private set;
	}

	/// <summary>
	/// Keys 0 to 19 are the numbers used in the rows of HideCharacter.
	/// </summary>
	private Dictionary<int, HideCharacterData> HideCharaDataList = new Dictionary<int, HideCharacterData>(){
		{0, new HideCharacterData(Stage_Data.Stage_1_April, 0) },
		{1, new HideCharacterData(Stage_Data.Stage_2_May, 0) },
		{2, new HideCharacterData(Stage_Data.Stage_2_May, 1) },
		{3, new HideCharacterData(Stage_Data.Stage_3_June, 0) },
		{4, new HideCharacterData(Stage_Data.Stage_3_June, 1) },
		{5, new HideCharacterData(Stage_Data.Stage_4_July, 0) },
		{6, new HideCharacterData(Stage_Data.Stage_4_July, 1) },
		{7, new HideCharacterData(Stage_Data.Stage_5_August, 0) },
		{8, new HideCharacterData(Stage_Data.Stage_6_September, 0) },
		{9, new HideCharacterData(Stage_Data.Stage_6_September, 1) },
		{10, new HideCharacterData(Stage_Data.Stage_7_October, 0) },
		{11, new HideCharacterData(Stage_Data.Stage_8_November, 0) },
		{12, new HideCharacterData(Stage_Data.Stage_9_December,0) },
		{13, new HideCharacterData(Stage_Data.Stage_9_December, 1) },
		{14, new HideCharacterData(Stage_Data.Stage_10_January, 0) },
		{15, new HideCharacterData(Stage_Data.Stage_10_January, 1) },
		{16, new HideCharacterData(Stage_Data.Stage_11_February, 0) },
		{17, new HideCharacterData(Stage_Data.Stage_11_February, 1) },
		{18, new HideCharacterData(Stage_Data.Stage_12_March, 0) },
		{19, new HideCharacterData(Stage_Data.Stage_12_March, 1) }
	};

	private const int HideCharaDispNum = 3;
	private const int RandShuffleNum = 20;

	/// <summary>
	/// Ten rows of six keys each; the day of the month picks the row.
	/// </summary>
	private int[][] HideCharacter = new int[][] {
		new int[] {0,4,7,8,14,17},
		new int[] {1,2,6,10,16,19},
		new int[] {3,4,7,9,12,18},
		new int[] {0,2,5,6,11,14},
		new int[] {1,4,8,9,13,16},
		new int[] {3,6,10,11,15,18},
		new int[] {0,5,9,12,13,17},
		new int[] {1,8,11,14,15,19},
		new int[] {3,7,10,13,16,17},
		new int[] {2,5,12,15,18,19}};

	private void SelectHideCharacters() {

        System.DateTime nowday = NetLib.Util.NowTime;
        // Day 23 gives row 3, so the pool is {0,2,5,6,11,14}.
        int day = nowday.Day % 10;
        int count = HideCharacter[day].Length;

        int[] order = new int[count];

        for (int i = 0; i < count; i++) {
            order[i] = i;
        }
		#region shuffle

        // Twenty random swaps of positions; a draw of the same position twice is skipped, so fewer
        // than twenty real swaps can happen.
        for (int i = 0; i < RandShuffleNum; i++) {

            int randA = UnityEngine.Random.Range(0, count);
            int randB = UnityEngine.Random.Range(0, count);

            if (randA == randB) {
                continue;
            }

            int tmp = order[randA];
            order[randA] = order[randB];
            order[randB] = tmp;
        }

		#endregion

        DispHideCharacterData = new HideCharacterData[HideCharaDispNum];

        // The first three shuffled positions give three different keys from the day's row.
        for (int i = 0; i < HideCharaDispNum; i++) {
            DispHideCharacterData[i] = HideCharaDataList[HideCharacter[day][order[i]]];
        }
    }

	#endregion

}
