/*
 * Lists the notices that are live right now and shows one in detail when its row is tapped. Start
 * filters the notices by date, clones a row template for each live one and records in dispList
 * which notice each row stands for. OnClickNotice maps a row number back through dispList and
 * fills the detail view. listMode decides which of the two windows is visible and what the back
 * button does.
 */
using UnityEngine;
using Net;
using System;
using System.Collections.Generic;

public class NoticeMenuController : MonoBehaviour
{
    [SerializeField]
    private GameObject TextWindowList;
    [SerializeField]
    private GameObject TextWindowDetail;

    [SerializeField]
    private UnityEngine.UI.Scrollbar ListScrollbar;
    [SerializeField]
    private UnityEngine.UI.Scrollbar DetailScrollbar;

    [SerializeField]
    private RectTransform ListScrollRoot;

    [SerializeField]
    private UnityEngine.UI.Text _titleText;
    [SerializeField]
    private UnityEngine.UI.Text _fullText;
    [SerializeField]
    private GameObject ListContent;
    [SerializeField]
    private UnityEngine.UI.Text _noneText;

    /// <summary>
    /// Maps row number to notice index: dispList[k] is the notice shown in row k.
    /// </summary>
    private List<int> dispList = new List<int>();
    bool listMode = true;
	// Use this for initialization
	void Start () {
        SD_NoticeList sd = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
        DateTime nowTime = NetLib.Util.NowTime;
        int dispNum = 0;
        for( int i=0; i<sd.NoticeNum; ++i)
        {
            SD_NoticeList.NoticeData noticeData = sd.GetNotice(i);
            // The start time is included and the end time is excluded.
            if( noticeData.startDate <= nowTime && nowTime < noticeData.endDate)
            {
                //表示開始
                dispList.Add(i);

                GameObject content = Instantiate(ListContent) as GameObject;
                content.transform.SetParent(ListContent.transform.parent);
                content.transform.localScale = Vector3.one;
                
                // Rows step down 40 units from an offset of 10, so the third row (dispNum 2) sits
                // at y = -90.
                content.transform.localPosition = new Vector3(ListContent.transform.localPosition.x, -10 + dispNum * -40, 0);
                content.SetActive(true);

                // A fresh local in each iteration gives each listener its own row number.
                // Capturing dispNum directly would make every button see its final value.
                int index = dispNum;
                content.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => { OnClickNotice(index); });
                content.GetComponent<UnityEngine.UI.Text>().text = noticeData.title;

                dispNum++;
            }
        }

        // Six or more rows make the list scrollable, sized at 40 per row plus 10 (7 rows give
        // 290). Fewer rows hide the scrollbar, and zero rows also show the empty-list text.
        if( dispNum >= 6)
        {
            TextWindowList.GetComponent<UnityEngine.UI.ScrollRect>().enabled = true;
            TextWindowList.GetComponent<UnityEngine.UI.ScrollRect>().StopMovement();

            ListScrollRoot.sizeDelta = new Vector2(100, dispNum * 40 + 10);
            ListScrollbar.gameObject.SetActive(true);
        }
        else if( dispNum >= 1)
        {
            ListScrollbar.gameObject.SetActive(false);
        }
        else
        {
            _noneText.gameObject.SetActive(true);
            ListScrollbar.gameObject.SetActive(false);
        }

        DetailScrollbar.gameObject.SetActive(false);

        listMode = true;
        TextWindowList.SetActive(listMode);
        TextWindowDetail.SetActive(!listMode);
    }

    // Update is called once per frame
    void Update()
    {
        
	}

    private void SetList()
    {
        // Puts back the fixed list heading that SetNotice replaced with a notice title.
        _titleText.text = "お知らせ一覧";
        TextWindowList.SetActive(listMode);
        TextWindowDetail.SetActive(!listMode);

    }

    private void SetNotice(string title, string text)
    {
        _titleText.text = title;
        _fullText.text = text;

        Vector3 pos = _fullText.rectTransform.localPosition;
        // Resetting y to 0 shows a newly opened notice from the top of its text.
        pos.y = 0;
        _fullText.rectTransform.localPosition = pos;
        _fullText.rectTransform.sizeDelta = new Vector2(480,_fullText.preferredHeight-20);

        // Scrolling is switched on only when the text is at least 280 units tall; shorter text
        // hides the scrollbar.
        if (_fullText.preferredHeight >= 280)
        {
            TextWindowDetail.GetComponent<UnityEngine.UI.ScrollRect>().enabled = true;
            TextWindowDetail.GetComponent<UnityEngine.UI.ScrollRect>().StopMovement();

            DetailScrollbar.gameObject.SetActive(true);
        }
        else
        {
            DetailScrollbar.gameObject.SetActive(false);
        }

        TextWindowList.SetActive(listMode);
        TextWindowDetail.SetActive(!listMode);
    }

    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
        // From the list, the back button leaves for the other-menu scene; from a detail view it
        // returns to the list.
        if (listMode)
        {
            SceneManager.NextScene("OSR_OtherMenu", true);
            listMode = false;
        }
        else
        {
            listMode = true;
            SetList();
        }
    }

    public void OnClickNotice(int no)
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
        listMode = false;
        SD_NoticeList sd = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
        SD_NoticeList.NoticeData noticeData = sd.GetNotice(dispList[no]);
        SetNotice(noticeData.title, noticeData.text);
    }
}
