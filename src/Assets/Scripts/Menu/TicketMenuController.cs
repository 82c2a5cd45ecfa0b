/*
 * Runs the mileage ticket shop screen. CreateScreen reads user data and the ticket table, shows
 * how long the current ticket lasts, stores that text in before, and rebuilds four rows that are
 * clickable only when the player has enough jewels. Clicking a row stores its ID in index and
 * opens a confirmation that shows the jewel balance before and after. YES sends ApiMileage for
 * that index; on success it reloads user data, shows the old and new expiry, and rebuilds the
 * screen. ArrowActive switches the scroll hint arrows from the scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;
using NetLib;

public class TicketMenuController : MonoBehaviour
{
    //アイテム
    [SerializeField]
    private GameObject Item = default;

    //スクロールリスト
    [SerializeField]
    private ScrollRect Scroll;

    [SerializeField]
    private GameObject ArrowUp = default;

    [SerializeField]
    private GameObject ArrowDown = default;

    [SerializeField]
    private Sprite[] Sprite = default;

    [SerializeField]
    private Text Limit = default;

    [SerializeField]
    private GameObject Milage = default;

    SD_MileageTicket ticket;

    DD_UserData Data;


    /// <summary>
    /// Stays -1 until a row is chosen; after that it holds the row index used by both the
    /// confirmation dialog and the purchase request.
    /// </summary>
    int index = -1;
    /// <summary>
    /// Keeps the expiry text shown before a purchase so DispWindow can show it as the old value.
    /// </summary>
    string before = string.Empty;


    // Use this for initialization
    void Start()
    {
        CreateScreen();
    }

    // Update is called once per frame
    void Update() { }

    //スクリーン生成
    private void CreateScreen()
    {
        Data = (DD_UserData)DBManager.Instance.GetDD(DBManager.DDDef.UserData);
        ticket = (SD_MileageTicket)DBManager.Instance.GetSD(DBManager.SDDef.MileageTicket);
        // Seconds become days. For example, 172800 s is 2.0, which shows "あと2日"; 43200 s is 0.5,
        // which times 24 shows "あと12時間"; zero or less shows expired. Values are rounded to a whole
        // number by ToString("0").
        float daytime = (float)(Data.GetParam().mileageTiketSec / 86400.0);
        if (daytime >= 1)
        {
            Limit.text = "あと" + daytime.ToString("0") + "日";
        }
        else if (daytime > 0)
        {
            daytime *= 24;
            Limit.text = "あと" + daytime.ToString("0") + "時間";
        }
        else
        {
            Limit.text = "期限切れ";
        }
        Milage.SetActive(true);
        before = Limit.text;
        //アイテムリスト作成
        CreateList();
    }

    /// <summary>
    /// リスト作成
    /// </summary>
    private void CreateList()
    {
        //作り直すときは前の行を消す
        foreach (Transform old in Scroll.transform.FindChild("Content"))
        {
            // Rows from any earlier build are removed before the list is filled again.
            Destroy(old.gameObject);
        }
        // Always builds exactly four rows, for ticket table entries 0 to 3, each 140 units below
        // the one before; row 2 sits at y = -280.
        for (int i = 0; i < 4; i++)
        {
            //レイアウト生成
            GameObject list = Instantiate(Item) as GameObject;
            list.transform.SetParent(Scroll.transform.FindChild("Content"));
            list.transform.localPosition = new Vector3(0, -i * 140, 0);
            //サイズ補正
            list.transform.localScale = Vector3.one;

            //presetありにする
            list.SetActive(true);

            //net情報取得
            SD_MileageTicket.Param item = ticket.GetParam(i);
            list.GetComponent<TicketContainer>().Initialize(item.name, item.price,item.hour,i);

            // A row is clickable only when its price is no more than the jewels held; equal counts
            // are allowed.
            bool isInteractable = (item.price <= Data.GetParam().jewel);
            list.GetComponent<Button>().interactable = isInteractable;
        }
    }

    //上、下で見せるとこ変換
    public void ArrowActive()
    {
        // Near the bottom (below 0.002) only the up arrow shows, near the top (above 0.998) only
        // the down arrow shows, and in between both show.
        if (Scroll.verticalNormalizedPosition < 0.002f)
        {
            ArrowDown.SetActive(false);
            ArrowUp.SetActive(true);
        }
        else if (Scroll.verticalNormalizedPosition > 0.998f)
        {
            ArrowUp.SetActive(false);
            ArrowDown.SetActive(true);
        }
        else
        {
            ArrowUp.SetActive(true);
            ArrowDown.SetActive(true);
        }
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0, 1.0f, false, false);
        SceneManager.NextScene("OSR_ClubMenu", true, false);
    }

    /// <summary>
    /// アイテム選択
    /// </summary>
    public void OnClickTicketItem(GameObject obj)
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0, 1.0f, false, false);
        index = obj.GetComponent<TicketContainer>().ID;

        // The title shows the balance before and after buying; for example, 100 jewels and a price
        // of 30 gives "100個→70個".
        SystemManager.Instance.gSystemDialog.OpenDialog(SystemUIDialog.TYPE.YESNO, "" + Data.GetParam().jewel + "個→" + (Data.GetParam().jewel - ticket.GetParam(index).price) + "個",
             "マイレージチケットを" + ticket.GetParam(index).name + "購入しますか？", "ui_generic_icon_juwel", string.Empty, ToTicketDialogCallBack);
    }

    //購入ダイヤログ
    private void ToTicketDialogCallBack(SystemUIDialog.BUTTON _button)
    {
        switch (_button)
        {
            case SystemUIDialog.BUTTON.YES:
                SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0, 1.0f, false, false);
                SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
                new Net.ApiMileage { RequestMileageNo = index }.RequestAsync((result, dbBase, userData) =>
                  {
                      SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                      // A failed call or any nonzero server code only hides the connecting
                      // display; the data and the list stay as they were.
                      if (result != NetLib.Enum.ResponseCode.Success || dbBase.ReturnResponse.serverDetailCode != 0) return;	// 買えなかった
                      Data = (DD_UserData)DBManager.Instance.GetDD(DBManager.DDDef.UserData);
                      // DispWindow must run before CreateScreen, because CreateScreen overwrites
                      // before with the new expiry text.
                      DispWindow();
                      //アイテムリスト作成
                      CreateScreen();
                      return;
                  });
                break;
            case SystemUIDialog.BUTTON.NO:
                SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0, 1.0f, false, false);
                break;
            default:
                break;
        }
    }

    //購入ダイヤログ
    private void DispWindow()
    {
        //購入ウィンドウ
        float daytime = (float)(Data.GetParam().mileageTiketSec / 86400.0);
        // The new expiry is always shown in whole days, rounded, even when less than a day
        // remains.
        SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
            SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER,
            "有効期限：" + before + "→" + daytime.ToString("0") + "日", "購入完了しました。",
            (button) =>
            {
				SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0, 1.0f, false, false);
            }
            , true);
    }
}
