/*
 * Builds a four-layer scrolling backdrop whose art is chosen per season. Awake finds the four
 * layer transforms, hands each one's starting child to its BackgroundScroller and records where
 * that art sits. SetSeason runs a coroutine that reads stageLayerTable by the season's index,
 * loads each layer's prefab from an asset bundle named after an enum member, swaps it in under the
 * layer and re-initialises that layer's scroller. The layer enums double as asset names, so their
 * member names, their order and the table's row order must stay in step with season. CreateBGCache
 * walks every layer enum to load all of those assets ahead of time.
 */
using System.Collections;
using UnityEngine;

public class BackgroundBase : MonoBehaviour
{
    /// <summary>
    /// The integer value indexes stageLayerTable and seasonName, so members must keep this order;
    /// the second twelve are the event variants.
    /// </summary>
    public enum season
    {
        January				,		// 1月
		February			,		// 2月
		March				,		// 3月
		April				,		// 4月
		May					,		// 5月
		June				,		// 6月
		July				,		// 7月
		August				,		// 8月
		September			,		// 9月
		October				,		// 10月
		November			,		// 11月
		December			,		// 12月
		EventJanuary		,		// イベント 1月
		EventFebruary		,		// イベント 2月
		EventMarch			,		// イベント 3月
		EventApril			,		// イベント 4月
		EventMay			,		// イベント 5月
		EventJune			,		// イベント 6月
		EventJuly			,		// イベント 7月
		EventAugust			,		// イベント 8月
		EventSeptember		,		// イベント 9月
		EventOctober		,		// イベント 10月
		EventNovember		,		// イベント 11月
		EventDecember		,		// イベント 12月
	};

	/// <summary>
	/// Order matches the children layer1 to layer4 found in Awake; MAX is the count that sizes the
	/// per-layer arrays.
	/// </summary>
	private enum BgLayer
	{
		DISTANT	,
		MIDDLE	,
		NEAR	,
		ROAD	,
		MAX
	};

    /// <summary>
    /// Member names are turned into asset bundle names with ToString, so renaming one changes which
    /// asset loads; MAX ends the preload loop in CreateBGCache and must stay last.
    /// </summary>
    private enum distant_layer
    {
		DISTANT_01					,
		DISTANT_04_05_11_02_03		,
		DISTANT_06					,
		DISTANT_07					,
		DISTANT_08_10_12			,
		DISTANT_09					,

		DISTANT_04_05_11_01_02_03_bb,
		DISTANT_06_bb				,
		DISTANT_07_bb				,
		DISTANT_08_10_bb			,
		DISTANT_09_bb				,
		DISTANT_12_bb				,

		MAX
	};

    /// <summary>
    /// As with distant_layer, names are asset names and MAX bounds the preload loop.
    /// </summary>
    private enum middle_layer
    {
		MIDDLE_04_05_07_11_01_02_03	,
		MIDDLE_06					,
		MIDDLE_08_09_10				,
		MIDDLE_12					,

		MIDDLE_04_05_07_11_01_02_03_bb,
		MIDDLE_06_bb				,
		MIDDLE_08_09_10_bb			,
		MIDDLE_12_bb				,

		MAX
	};

    private enum near_layer
    {
		NEAR_01						,
		NEAR_02						,
		NEAR_03						,
		NEAR_04						,
		NEAR_05						,
		NEAR_06						,
		NEAR_07						,
		NEAR_08						,
		NEAR_09						,
		NEAR_10						,
		NEAR_11						,
		NEAR_12						,

		NEAR_01_bb					,
		NEAR_02_bb					,
		NEAR_03_bb					,
		NEAR_04_bb					,
		NEAR_05_bb					,
		NEAR_06_bb					,
		NEAR_07_bb					,
		NEAR_08_bb					,
		NEAR_09_bb					,
		NEAR_10_bb					,
		NEAR_11_bb					,
		NEAR_12_bb					,

		MAX
	};

    private enum road_layer
    {
		ROAD_01						,
		ROAD_04_05_07_11_01_02_03	,
		ROAD_06						,
		ROAD_08_09_10				,
		ROAD_12						,

		ROAD_01_bb					,
		ROAD_04_05_07_11_02_03_bb	,
		ROAD_06_bb					,
		ROAD_08_09_10_bb			,
		ROAD_12_bb					,

		MAX
	};

    private const float DrafanStageMiddleLayerYpos = 0.6f;    // ドラファンステージの中間レイヤーのY座標(手前に持ってくる)

    private middle_layer current_middle_layer;
	/// <summary>
	/// Display labels indexed by the season value; entries 12 to 23 repeat the month labels of
	/// entries 0 to 11, so event and normal months read alike.
	/// </summary>
	public readonly string[] seasonName = { 
		"1月",
		"2月",
		"3月",
		"4月",
		"5月",
		"6月",
		"7月",
		"8月",
		"9月",
		"10月",
		"11月",
		"12月",
		"1月",
		"2月",
		"3月",
		"4月",
		"5月",
		"6月",
		"7月",
		"8月",
		"9月",
		"10月",
		"11月",
		"12月" };

    //! 背景情報テーブル, 目次のオブジェクトの名前をもとにアセットバンドルを読み込む
    private class StageLayerSetting
    {
        public distant_layer distantLayer;
        public middle_layer middleLayer;
        public near_layer nearLayer;
        public road_layer roadLayer;

        public StageLayerSetting(distant_layer _distant, middle_layer _middle, near_layer _near, road_layer _road)
        {
            distantLayer = _distant;
            middleLayer  = _middle;
            nearLayer    = _near;
            roadLayer    = _road;
        }
    }

    /// <summary>
    /// These initial values are replaced in Awake and again by Init each time a season is applied.
    /// </summary>
    private distant_layer current_distant_layer = distant_layer.DISTANT_04_05_11_02_03;
    private near_layer    current_near_layer    = near_layer.NEAR_02;
    private road_layer    current_road_layer    = road_layer.ROAD_04_05_07_11_01_02_03;	

    /// <summary>
    /// One row per season value, read by index in Init, so the row count and order must match the
    /// season enum; for example season.June (5) picks DISTANT_06, MIDDLE_06, NEAR_06 and ROAD_06.
    /// Rows 12 to 23 use the _bb assets.
    /// </summary>
    private readonly StageLayerSetting[] stageLayerTable = new StageLayerSetting[]
    {
        new StageLayerSetting(distant_layer.DISTANT_01					, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_01				, road_layer.ROAD_01					), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_02_03		, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_02				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_02_03		, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_03				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_02_03		, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_04				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_02_03		, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_05				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_06					, middle_layer.MIDDLE_06					, near_layer.NEAR_06				, road_layer.ROAD_06					), 
        new StageLayerSetting(distant_layer.DISTANT_07					, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_07				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_08_10_12			, middle_layer.MIDDLE_08_09_10				, near_layer.NEAR_08				, road_layer.ROAD_08_09_10				), 
        new StageLayerSetting(distant_layer.DISTANT_09					, middle_layer.MIDDLE_08_09_10				, near_layer.NEAR_09				, road_layer.ROAD_08_09_10				), 
        new StageLayerSetting(distant_layer.DISTANT_08_10_12			, middle_layer.MIDDLE_08_09_10				, near_layer.NEAR_10				, road_layer.ROAD_08_09_10				), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_02_03		, middle_layer.MIDDLE_04_05_07_11_01_02_03, near_layer.NEAR_11				, road_layer.ROAD_04_05_07_11_01_02_03	), 
        new StageLayerSetting(distant_layer.DISTANT_08_10_12			, middle_layer.MIDDLE_12					, near_layer.NEAR_12				, road_layer.ROAD_12					), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_01_bb			, road_layer.ROAD_01_bb					), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_02_bb			, road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_03_bb			, road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_04_bb			, road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_05_bb			, road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_06_bb				, middle_layer.MIDDLE_06_bb				, near_layer.NEAR_06_bb				, road_layer.ROAD_06_bb					), 
        new StageLayerSetting(distant_layer.DISTANT_07_bb				, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_07_bb			, road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_08_10_bb			, middle_layer.MIDDLE_08_09_10_bb			, near_layer.NEAR_08_bb			, road_layer.ROAD_08_09_10_bb			), 
        new StageLayerSetting(distant_layer.DISTANT_09_bb				, middle_layer.MIDDLE_08_09_10_bb			, near_layer.NEAR_09_bb			, road_layer.ROAD_08_09_10_bb			), 
        new StageLayerSetting(distant_layer.DISTANT_08_10_bb			, middle_layer.MIDDLE_08_09_10_bb			, near_layer.NEAR_10_bb			, road_layer.ROAD_08_09_10_bb			), 
        new StageLayerSetting(distant_layer.DISTANT_04_05_11_01_02_03_bb, middle_layer.MIDDLE_04_05_07_11_01_02_03_bb, near_layer.NEAR_11_bb	        , road_layer.ROAD_04_05_07_11_02_03_bb	), 
        new StageLayerSetting(distant_layer.DISTANT_12_bb				, middle_layer.MIDDLE_12_bb				, near_layer.NEAR_12_bb				, road_layer.ROAD_12_bb					), 
    };

    /// <summary>
    /// Set in Awake with no check, so if several instances exist, Instance returns the last one to
    /// wake.
    /// </summary>
    private static BackgroundBase _instance = null;
    private Transform[] layerTrans;
    private GameObject[] layerObject;
    private Vector3[] layerBasePos;
	/// <summary>
	/// Global multiplier that every BackgroundScroller reads each frame in Update, so changing it
	/// speeds up or slows down all layers at once; 0 freezes them.
	/// </summary>
	public float speed = 1.0f;
    
    /// <summary>
    /// Read only when Init runs; assigning it directly does not reload the art, SetSeason does.
    /// </summary>
    public season currentSeason = season.April;

    public static BackgroundBase Instance
    {
        get
        {
            return _instance;
        }
    }

	void Awake()
    {
        _instance = this;

        // Slots 0 to 3 follow BgLayer, so layer1 must hold the distant art and layer4 the road.
        layerTrans = new Transform[(int)BgLayer.MAX];
        
        layerTrans[0] = transform.FindChild("layer1");
        layerTrans[1] = transform.FindChild("layer2");
        layerTrans[2] = transform.FindChild("layer3");
        layerTrans[3] = transform.FindChild("layer4");
        
        layerObject = new GameObject[(int)BgLayer.MAX];
        layerBasePos = new Vector3[(int)BgLayer.MAX];

        for (int i = 0; i < (int)BgLayer.MAX; i++)
        {
            // The first child is the art already placed in the scene; its scroller is initialised
            // with it so the layer can scroll before any season is applied, and its local position
            // becomes the spot where later prefabs are placed.
            layerObject[i] = layerTrans[i].GetChild(0).gameObject;
            layerObject[i].transform.GetComponentInParent<BackgroundScroller>().Init(layerObject[i]);
            this.layerBasePos[i] = this.layerObject[i].transform.localPosition;
        }

        // These match table row 3, April, which is also the default currentSeason.
        this.current_distant_layer = distant_layer.DISTANT_04_05_11_02_03;
        this.current_middle_layer  = middle_layer.MIDDLE_04_05_07_11_01_02_03;
        this.current_near_layer    = near_layer.NEAR_04;
        this.current_road_layer    = road_layer.ROAD_04_05_07_11_01_02_03;

    }

    public Coroutine SetSeason(BackgroundBase.season newSeason, bool reset)
    {
        // Clearing the slots defeats the same-name check in SpawnBackgroundElement, so all four
        // layers reload even when the season's assets are already shown.
        if (reset)
        {
            for (int i = 0; i < (int)BgLayer.MAX; i++)
            {
                this.layerObject[i] = null;
            }
        }

        // Returns the Coroutine so a caller can yield until the art is swapped and the sound has
        // played.
        return StartCoroutine(this.SetSeasonCoroutine(newSeason));
    }

    private IEnumerator SetSeasonCoroutine(season newSeason)
    {
        this.currentSeason = newSeason;
        Ingame_Stage_Info.Instance.Refresh();
        yield return StartCoroutine(Init());
        SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP, 0f, 1f, false, false);
    }

    private IEnumerator Init()
    {
        // The season is cast to int and used directly as the row index; a value outside 0 to 23
        // would throw.
        var setting = stageLayerTable[(int)this.currentSeason];
        this.current_distant_layer = setting.distantLayer;
        this.current_middle_layer  = setting.middleLayer;
        this.current_near_layer    = setting.nearLayer;
        this.current_road_layer    = setting.roadLayer;
        Debug.Log("setting.middleLayer.ToString() = " + setting.middleLayer.ToString());

        // All four loads start at once and run side by side; the yields below only wait for each
        // to finish, so the total wait is roughly that of the slowest load rather than the sum.
        var cr1 = StartCoroutine(this.SpawnBackgroundElement(BgLayer.DISTANT, setting.distantLayer.ToString())); 
        var cr2 = StartCoroutine(this.SpawnBackgroundElement(BgLayer.MIDDLE, setting.middleLayer.ToString()));        
        var cr3 = StartCoroutine(this.SpawnBackgroundElement(BgLayer.NEAR, setting.nearLayer.ToString()));
        var cr4 = StartCoroutine(this.SpawnBackgroundElement(BgLayer.ROAD, setting.roadLayer.ToString()));
        
        yield return cr1;
        yield return cr2;
        yield return cr3;
        yield return cr4;

        // ドラファンステージは中間レイヤーを手前に持ってくる
        if (StageManager.Instance.IsEventStage)
        {
            // On event stages the middle layer's own transform is raised to
            // DrafanStageMiddleLayerYpos, so the change applies to whatever art that layer holds.
            Vector3 pos = this.layerTrans[(int)BgLayer.MIDDLE].localPosition;
            pos.y = DrafanStageMiddleLayerYpos;
            this.layerTrans[(int)BgLayer.MIDDLE].localPosition = pos;
        }

        yield break;
    }

	public void MoveStart()
	{
		// Must be called again after every season change, because BackgroundScroller.Init clears
		// its moving flag.
		for (int i = 0; i < (int)BgLayer.MAX; i++)
		{
			this.layerTrans[i].GetComponent<BackgroundScroller>().MoveStart();
		}
	}

    /// <summary>
    /// Loads one layer's prefab by asset name and replaces that layer's art. If the layer already
    /// holds an object with that name, nothing happens; this match works because clones are renamed
    /// below.
    /// </summary>
    private IEnumerator SpawnBackgroundElement(BgLayer _layer, string _name)
    {
        var current = layerObject[(int)_layer];
        if (current != null && current.name == _name)
        {
            yield break;
        }

        bool end = false;
        GameObject res = null;
        // The callback sets the flag, and the loop below polls it once per frame until the bundle
        // arrives.
        AssetBundleManager.LoadAssetStart(_name, (assetBundle) =>
        {
            res = assetBundle.mainAsset as GameObject;
            end = true;
        });

        while (!end)
        {
            yield return null;
        }

		Debug.Log("Assets/AssetBundles/Background/"+_name + ".prefab");

        Transform parent = layerTrans[(int)_layer];

        // Destroys each object under the layer that carries a MeshRenderer, clearing the old art
        // and the copies the scroller made from it; Unity's Destroy takes effect at the end of the
        // frame.
        var objects = parent.GetComponentsInChildren<MeshRenderer>();
        foreach (var obj in objects)
        {
            Destroy(obj.gameObject);
        }

        GameObject clone = Instantiate(res) as GameObject;

        // Instantiate appends "(Clone)", seven characters, which this strips: "NEAR_06(Clone)"
        // becomes "NEAR_06", so the same-name check above matches on the next call.
        clone.name = clone.name.Substring(0, clone.name.Length - 7);
        clone.transform.parent = parent;
        clone.layer = parent.gameObject.layer;
        // Placed at the base position recorded in Awake, on the parent's render layer.
        clone.transform.localPosition = layerBasePos[(int)_layer];

        if (_layer == BgLayer.NEAR)
        {
            // For each hide-character entry whose stage equals the current stage background, the
            // matching child is shown, so an index of 3 looks for "Sub03". Missing children are
            // skipped, and this code never hides a child.
            var data = StageManager.Instance.DispHideCharacterData;
            if (data != null)
            {
                for (int i = 0; i < data.Length; ++i)
                {
                    if (data[i].stage == StageManager.Instance.CurrentStageBg)
                    {
                        var t = clone.transform.FindChild("Sub" + data[i].indx.ToString().PadLeft(2, '0'));
                        if (t != null)
                        {
                            t.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

		// Re-initialising builds fresh side copies around the clone and stops scrolling until
		// MoveStart is called.
		parent.GetComponent<BackgroundScroller>().Init(clone);
		layerObject[(int)_layer] = clone;
    }

    /// <summary>
    /// Preloads every asset name from all four layer enums, yielding each load's result before the
    /// next starts: 12 distant, 8 middle, 24 near and 10 road, 54 in total.
    /// </summary>
    public static IEnumerator CreateBGCache()
    {
        for (distant_layer i = distant_layer.DISTANT_01; i < distant_layer.MAX; ++i)
        {
            string filename = i.ToString();
            yield return AssetBundleManager.LoadAssetStart(filename);
        }

        for (middle_layer i = middle_layer.MIDDLE_04_05_07_11_01_02_03; i < middle_layer.MAX; ++i)
        {
            string filename = i.ToString();
            yield return AssetBundleManager.LoadAssetStart(filename);
        }

        for (near_layer i = near_layer.NEAR_01; i < near_layer.MAX; ++i)
        {
            string filename = i.ToString();
            yield return AssetBundleManager.LoadAssetStart(filename);
        }

        for (road_layer i = road_layer.ROAD_01; i < road_layer.MAX; ++i)
        {
            string filename = i.ToString();
            yield return AssetBundleManager.LoadAssetStart(filename);
        }
    }
}
