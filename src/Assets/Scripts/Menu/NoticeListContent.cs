/*
 * One row of a notice list. Set looks up the notice by its index and shows either its banner image
 * or its title text; OnClick plays a sound and passes that notice index to the callback given to
 * Set.
 */
using UnityEngine;
using Net;
using System.Collections.Generic;
using System;

public class NoticeListContent : MonoBehaviour
{
    [SerializeField]
    private GameObject ImageWindow;
    [SerializeField]
    private UnityEngine.UI.Image ImageBanner;

    [SerializeField]
    private GameObject TextWindow;
    [SerializeField]
    private UnityEngine.UI.Text TextWindowTitle;

    private Action<int> OnClickCallback;

    //自分の要素数
    private int myIndex = -1;

    //公開されてるお知らせのデータ配列のインデックス
    private int myNoticeIndex = -1;

    public void Set(int listIndex,int noticeIndex, Dictionary<string, Sprite> spriteDic, Action<int> _callback)
    {
        myIndex = listIndex;
        myNoticeIndex = noticeIndex;

        SD_NoticeList sd = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
        SD_NoticeList.NoticeData noticeData = sd.GetNotice(noticeIndex);

        // An empty or null banner key falls back to the title text. Otherwise spriteDic must
        // already hold a sprite under that key, or the lookup throws.
        if (string.IsNullOrEmpty(noticeData.banner_m))
        {
            ImageWindow.SetActive(false);
            TextWindow.SetActive(true);
            TextWindowTitle.text = noticeData.title;
        }
        else
        {
            ImageBanner.sprite = spriteDic[noticeData.banner_m];
            ImageWindow.SetActive(true);
            TextWindow.SetActive(false);
        }

        this.OnClickCallback = _callback;
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnClick()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
        // With no callback set, a click only plays the sound.
        if (OnClickCallback != null)
        {
            OnClickCallback(myNoticeIndex);
        }
    }
}
