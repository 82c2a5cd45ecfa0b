/**
 * @file  NoticeWindowController.cs
 * @brief   お知らせ画面
 */
// NoticeWindowController

using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Net;

/// <summary>
/// Builds a list of the notices whose display window contains the current time, shows one notice in
/// a detail pane, and records which notices the user has read. Start runs after Open or OpenDetail
/// has returned, so the fields those methods set are already in place when it runs.
/// </summary>
public class NoticeWindowController : MonoBehaviour
{
  // ========================================================

  [SerializeField]
  private Transform WindowTransform;
  [SerializeField]
  private GameObject SelectWindow;
  [SerializeField]
  private GameObject SelectScrollbar;
  [SerializeField]
  private ScrollRect SelectScrollRect;
  [SerializeField]
  private RectTransform SelectScrollRoot;
  [SerializeField]
  private GameObject DetailWindow;
  [SerializeField]
  private GameObject DetailScrollbar;
  [SerializeField]
  private ScrollRect DetailScrollRect;
  [SerializeField]
  private RectTransform DetailScrollRoot;
  [SerializeField]
  private Text DetailDate;
  [SerializeField]
  private Image DetailBannerImage;
  [SerializeField]
  private Transform DetailTextBox;
  [SerializeField]
  private Text DetailTitle;
  [SerializeField]
  private Text DetailMainText;
  [SerializeField]
  private GameObject NoneText;
  [SerializeField]
  private GameObject ListContent;
  /// <summary>
  /// Notice table read in Start. The indices passed to list rows and SetDetail are positions in
  /// this table, not row numbers.
  /// </summary>
  private SD_NoticeList sdNotice;
  /// <summary>
  /// Banner sprites keyed by file name. LoadSprite creates the dictionary on the first non-empty
  /// name, so it stays null when no active notice has a banner.
  /// </summary>
  private Dictionary<string, Sprite> spriteDic;
  /// <summary>
  /// Set by Open or OpenDetail and invoked in OnClickBack just before the window is destroyed.
  /// </summary>
  private Action CloseCallback;
  /// <summary>
  /// Set only when SetDetail marks a notice as newly read, so OnClickBack writes the read flags
  /// only when they changed.
  /// </summary>
  private bool SaveReq = false;
  /// <summary>
  /// -1 means list mode. OpenDetail stores a table index here, which makes Start and
  /// OnClickBackDetail skip the list.
  /// </summary>
  private int OpenDetailNo = -1;

  // ========================================================

  private IEnumerator Start()
  {
    // The read flags must be loaded before SetDetail calls IsCheckedNotice on them.
    UserData.LoadNoticeCheckData();
    // Both panes stay hidden while the banners load, and one of them is shown at the end of Start.
    this.SelectWindow.SetActive(false);
    this.DetailWindow.SetActive(false);

    sdNotice = DBManager.Instance.GetSD(DBManager.SDDef.NoticeList) as SD_NoticeList;
    // A notice is active when startDate <= now < endDate. The end of the window is exclusive.
    DateTime now = NetLib.Util.NowTime;

    for (int i = 0; i < sdNotice.NoticeNum; i++)
    {
      var data = sdNotice.GetNotice(i);
      if (data.startDate <= now && now < data.endDate)
      {
        // Both banner loads of one notice start together and are awaited together. Each notice is
        // loaded in turn before the next one starts.
        var cr = StartCoroutine(LoadSprite(data.banner_m));
        var cr2 = StartCoroutine(LoadSprite(data.banner_l));
        yield return cr;
        yield return cr2;
      }
    }

    int cnt = 0;
    // Walks the table from last to first, so later entries appear higher in the list. For three
    // active notices at indices 0, 1 and 2, index 2 gets row 0 at y -10 and index 0 gets row 2 at
    // y -250.
    for (int i = sdNotice.NoticeNum - 1; i >= 0; i--)
    {
      var data = sdNotice.GetNotice(i);
      if (data.startDate <= now && now < data.endDate)
      {
        // ListContent is a template. Clones go under its parent and are activated, and the
        // template itself is never shown.
        GameObject gobj = Instantiate(ListContent) as GameObject;
        NoticeListContent content = gobj.GetComponent<NoticeListContent>();
        Transform t = gobj.transform;
        t.SetParent(this.ListContent.transform.parent);
        t.localScale = Vector3.one;
        t.localPosition = new Vector3(320f, -10f - cnt * 120, 0f);
        // Passes the row number and the table index. Clicking the row calls ListClickCallback with
        // the table index.
        content.Set(cnt, i, this.spriteDic, ListClickCallback);
        gobj.SetActive(true);
        cnt++;
      }
    }

    if (cnt == 0)
    {
      this.NoneText.SetActive(true);
      this.SelectScrollRect.enabled = false;
      this.SelectScrollbar.SetActive(false);
    }
    else 
    {
      this.NoneText.SetActive(false);
      // Content height is 120 per row, so 5 rows give 600.
      this.SelectScrollRoot.sizeDelta = new Vector2(100f, 120f * cnt);
      // Scrolling is turned on only from four rows; up to three rows fit without it.
      if (4 <= cnt)
      {
        this.SelectScrollRect.enabled = true;
        this.SelectScrollbar.SetActive(true);
      }
      else
      {
        this.SelectScrollRect.enabled = false;
        this.SelectScrollbar.SetActive(false);
      }
    }
    // When the window was opened through OpenDetail, the list pane is never shown and the
    // requested notice opens at once.
    if (0 <= this.OpenDetailNo)
    {
      this.SetDetail(this.OpenDetailNo);
    }
    else 
    {
      this.SelectWindow.SetActive(true);
    }
  } 

  /// <summary>
  /// Skips empty names and names already stored. Otherwise it waits for the asset bundle load,
  /// wraps the main texture in a full-size sprite with a centre pivot, and stores the sprite under
  /// the file name.
  /// </summary>
  private IEnumerator LoadSprite(string _file)
  {
    if (string.IsNullOrEmpty(_file))
    {
      yield break;
    }

    if (this.spriteDic == null)
    {
      this.spriteDic = new Dictionary<string, Sprite>();
    }

    if (this.spriteDic.ContainsKey(_file))
    {
      yield break;
    }

    var cr = AssetBundleManager.LoadAssetStart(_file, (ab) => { 
      Texture2D tex = ab.mainAsset as Texture2D;
      Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector3(0.5f, 0.5f));
      spriteDic[_file] = s;
    }, true);
    yield return cr;
  }

  /// <summary>
  /// Marks the notice as read, fills the detail fields, and sizes the scroll content so that
  /// scrolling turns on only when the content is 410 or taller.
  /// </summary>
  private void SetDetail(int _sdIndex)
  {
    SD_NoticeList.NoticeData data = sdNotice.GetNotice(_sdIndex);
    // The first viewing records the notice as read. The save is deferred to OnClickBack.
    if (!UserData.IsCheckedNotice(data.id))
    {
      UserData.SetCheckedNotice(data.id);
      this.SaveReq = true;
    }
    // 表示
    if (string.IsNullOrEmpty(data.date) == true)
    {
      // When no date text is given, the start date is shown as year/month/day without zero
      // padding.
      DetailDate.text = data.startDate.Year + "/" + data.startDate.Month + "/" + data.startDate.Day;
    }
    else
    {
      DetailDate.text = data.date;
    }
    DetailTitle.text = data.title;
    DetailMainText.text = data.text;
    // The text box is sized 800 wide and exactly as tall as its text, and 130 more is added for
    // the fixed part of the pane.
    float height = DetailMainText.preferredHeight;
    DetailMainText.rectTransform.sizeDelta = new Vector2(800f, height);
    height += 130f;

    bool slide = false;

    // Without a large banner the image is hidden and the text moves up to y -90. With a banner the
    // text sits at y -235 and 150 more is added to the height.
    if (string.IsNullOrEmpty(data.banner_l) == true)
    {
      DetailBannerImage.gameObject.SetActive(false);
      DetailTextBox.localPosition = new Vector3(50f, -90f, 0f);
    }
    else 
    {
      // Uses the sprite that Start loaded for this banner name.
      DetailBannerImage.sprite = spriteDic[data.banner_l];
      DetailBannerImage.gameObject.SetActive(true);
      DetailTextBox.localPosition = new Vector3(50f, -235f, 0f);
      height += 150f;
    }
    // Text 200 tall gives 330 without a banner, which does not scroll. With a banner it gives 480,
    // which scrolls.
    if (410f <= height)
    {
      slide = true;
    }

    DetailScrollRoot.sizeDelta = new Vector2(100f, height);
    this.SelectWindow.SetActive(false);
    this.DetailWindow.SetActive(true);
    // Resets the view to the top and stops any leftover movement, so reopening a notice never
    // starts partway down.
    this.DetailScrollbar.GetComponent<Scrollbar>().value = 1f;
    this.DetailScrollRect.StopMovement();
    if (slide == false)
    {
      this.DetailScrollbar.SetActive(false);
      this.DetailScrollRect.enabled = false;
    }
    else 
    {
      this.DetailScrollbar.SetActive(true);
      this.DetailScrollRect.enabled = true;
    }
  }

  /// <summary>
  /// Called by each list row with the table index that was passed to it in Start.
  /// </summary>
  public void ListClickCallback(int _sdIndex)
  {
    SetDetail(_sdIndex);
  }

  /// <summary>
  /// Plays the cancel sound, saves the read flags if any changed, runs the close callback, then
  /// destroys this object.
  /// </summary>
  public void OnClickBack()
  {
    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);

    if (SaveReq)
    {
      UserData.SaveNoticeCheckData();
    }

    if (CloseCallback != null)
    {
      CloseCallback();
    }
    Destroy(this.gameObject);
  }

  public void OnClickBackDetail()
  {
    // In direct-detail mode there is no list to return to, so back closes the whole window.
    if (OpenDetailNo >= 0)
    {
      OnClickBack();
      return;
    }

    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
    this.SelectWindow.SetActive(true);
    this.DetailWindow.SetActive(false);
  }

  // ========================================================

  /** 開く */
  public static void Open(Transform _parentTransform, Action _callback = null)
  {
    // Loads the window prefab, moves its WindowTransform under the caller's parent at the origin
    // with unit scale, and stores the callback. The window opens in list mode.
    var resObj = Resources.Load("Menu/Prefab/NoticeWindow") as GameObject;
    {
      var tempObj = Instantiate(resObj) as GameObject;
      var script = tempObj.GetComponent<NoticeWindowController>();
      var windowTransform = script.WindowTransform;
      windowTransform.SetParent(_parentTransform);
      windowTransform.localPosition = Vector3.zero;
      windowTransform.localScale = Vector3.one;
      script.CloseCallback = _callback;
    }
  }

  /// <summary>
  /// Works like Open but also stores the table index, so Start opens that notice's detail instead
  /// of the list.
  /// </summary>
  public static void OpenDetail(Transform _parentTransform, int sdIndex, Action _callback = null)
  {
    var resObj = Resources.Load("Menu/Prefab/NoticeWindow") as GameObject;
    {
      var tempObj = Instantiate(resObj) as GameObject;
      var script = tempObj.GetComponent<NoticeWindowController>();
      var windowTransform = script.WindowTransform;
      windowTransform.SetParent(_parentTransform);
      windowTransform.localPosition = Vector3.zero;
      windowTransform.localScale = Vector3.one;
      script.OpenDetailNo = sdIndex;
      script.CloseCallback = _callback;
    }
  }
}
