/*
 * Scrolls one background layer sideways without end by tiling its art. Init places a copy of the
 * art one tile width to each side. Update moves this transform, which parents all three, and jumps
 * it back one tile width once it passes a threshold, so no edge shows. Scrolling runs only after
 * both Init and MoveStart.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    public enum SCROLL_DIR
    {
        LEFT,
        RIGHT,
    }
    
    [HideInInspector]
    public SCROLL_DIR scrollDirection;	// 背景のスクロール方向
    [HideInInspector]
    public bool isSpacing = false;		// 背景の隙間有無
    [HideInInspector]
    public int repeatGap;				// 背景と背景の間隔 (isSpacingがTrueの場合有効)
    [HideInInspector]
    public int startRepeatOffsetX;		// 端からこのOffsetXまでが来たらループ開始
    [HideInInspector]
    public float scrollSpeed = 1f;		// スクロール速度

    private float childScaleX;
    private List<GameObject> backgroundList = null;
    private bool isInit = false;
    private bool isMove = false;

    public void Init(GameObject childObj)
    {
        isInit = false;
        // A speed this low means a still layer: Init returns with isInit false, so Update never
        // moves it.
        if (scrollSpeed <= 0.001)
            return;

        backgroundList = new List<GameObject>();

        if (!childObj)
        {
            Debug.LogWarning("BackgroundScrollerのInit失敗");
            return;
        }

        // Tile width comes from the child named Main if present, else from the object itself, plus
        // repeatGap; for a scale of 20 and a gap of 2, the copies sit at -22 and +22.
        Transform mainTr = childObj.transform.FindChild("Main");
        
        if (mainTr == null)
        {
            childScaleX = childObj.transform.localScale.x + repeatGap;
    	}
    	else
    	{
    	    childScaleX = mainTr.localScale.x + repeatGap;
        }

        Vector3 orgPos = childObj.transform.localPosition;
        string objectName = childObj.name;

		backgroundList.Add(CloneBG(childObj, orgPos - new Vector3(childScaleX, 0, 0), objectName + "_left"));
        backgroundList.Add(childObj);
        backgroundList.Add(CloneBG(childObj, orgPos + new Vector3(childScaleX, 0, 0), objectName + "_right"));
        isInit = true;
        isMove = false;
    }

	public void MoveStart()
	{
		isMove = true;
	}

	private GameObject CloneBG(GameObject cloneObj, Vector3 newPos, string newName = "")
	{
		GameObject obj = Instantiate(cloneObj) as GameObject;
		obj.transform.parent = cloneObj.transform.parent;
		obj.transform.localScale = cloneObj.transform.localScale;
		obj.transform.localPosition = newPos;
		if (newName != string.Empty)
		{
			obj.name = newName;
		}
		return obj;
	}

    void Update()
    {
        if (!isInit)
            return;

        if (!isMove)
            return;

        // An event pause stops scrolling, except while the last event is difficulty selection.
        if (EventManager.lastEvent != EventManager.GameEvent.Difficulty_Select
            && EventManager.IsEventPause)
            return;

        if (scrollDirection == SCROLL_DIR.LEFT)
        {
			this.transform.localPosition -= new Vector3(scrollSpeed, 0, 0) * BackgroundBase.Instance.speed * Time.deltaTime;
            // Wrapping by exactly one tile width keeps the three tiles aligned; with childScaleX
            // 20 and startRepeatOffsetX 0, an x of -20.3 becomes -0.3.
            if (this.transform.localPosition.x < -childScaleX - startRepeatOffsetX)
            {
                this.transform.localPosition += new Vector3(childScaleX, 0, 0);
            }
        }
        else
        {
			this.transform.localPosition += new Vector3(scrollSpeed, 0, 0) * BackgroundBase.Instance.speed * Time.deltaTime;
            if (this.transform.localPosition.x > childScaleX + startRepeatOffsetX)
            {
                this.transform.localPosition -= new Vector3(childScaleX, 0, 0);
            }
        }
    }
}
