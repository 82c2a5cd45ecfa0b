/*
 * Shows the user's present box. Start waits for the present list request to finish, then
 * CreateScene reads the list from DBManager and builds one row per present under the scroll
 * content. A row click or the collect-all button checks presents against holding limits with
 * CheckLimit, requests only those that fit, shows a result dialog, and rebuilds the list when it
 * closes. The presentBox field holds the list from the latest CreateScene and sets how many rows
 * the collect-all loop visits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// プレゼントBOXメニュークラス
/// </summary>
public class PresentBoxMenuController : MonoBehaviour {
    [SerializeField]
    private GameObject Item;

    [SerializeField]
    private ScrollRect Scroll;

    [SerializeField]
    private GameObject ArrowUp;
    [SerializeField]
    private GameObject ArrowDown;

    [SerializeField]
    private GameObject Comment;

    [SerializeField]
    private GameObject LumpSunButton;

    private Net.DD_UserPresentBox presentBox;

    void Awake() {
        // 通信プログレス抑止
        SceneManager.IsContinueLoading = true;
    }

    IEnumerator Start () {
        // プレゼントボックスリストログ取得
        bool end = false;
        Net.ApiGetPresentBoxList api = new Net.ApiGetPresentBoxList();
        api.RequestAsync(delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) {
            end = true;
        });
        // Waits one frame at a time until the callback fires; the result is not checked, so the
        // list is built from whatever DBManager holds either way.
        while(!end) {
            yield return null;
        }

        // リスト作成
        CreateScene();

        // 通信制御画面非表示        
        SystemManager.Instance.gSystemNowLoading.EnableDisplay(false);
        SystemManager.Instance.gSystemMask.EnableDisplay(false);
        yield break;
	}

    void Update () {
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    void CreateList() {
        ArrowDown.SetActive(false);
        ArrowUp.SetActive(false);
        int max = presentBox.GetPresentCount();
        int count = 0;
        // An empty box shows the Comment object instead of rows.
        bool active = max == 0;
        Comment.SetActive(active);
        for (int i = 0; i < max; i++) {
            GameObject obj = Instantiate(Item) as GameObject;
            obj.transform.SetParent(Scroll.transform.FindChild("Content"));
            // Rows are stacked 140 units apart from the top and the content is sized to fit: five
            // presents give rows at 0 to -560 and a content height of 700.
            obj.transform.localPosition = new Vector3(0, (-(count * 140)), 0);
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            Net.DD_UserPresentBox.PresentData data = presentBox.GetPresent(i);
            obj.GetComponent<PresentBoxListContainer>().Initialize(data.desc,data.type_num.ToString(), data.present_id, data.type_id, data.isIndividual);
            count++;
        }
        Scroll.transform.FindChild("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(500, (count * 140));            
        // The list starts at the top, so only the down arrow can apply, and it is shown once there
        // are more than three rows.
        Scroll.verticalNormalizedPosition = 1.0f;
        if (count > 3) {
            ArrowDown.SetActive(true);
        }
    }

    /// <summary>
    /// 矢印アクティブ切り替え
    /// </summary>
    public void ArrowActive() {            
        // Position 0 is the bottom and 1 the top: near the bottom only the up arrow shows, near
        // the top only the down arrow, otherwise both.
        if (Scroll.verticalNormalizedPosition < 0.002f)
        {
            ArrowDown.SetActive(false);
            ArrowUp.SetActive(true);
            return;
        }
        else if(Scroll.verticalNormalizedPosition > 0.998f)
        {
            ArrowUp.SetActive(false);
            ArrowDown.SetActive(true);
            return;
        }
        ArrowUp.SetActive(true);
        ArrowDown.SetActive(true);
    }

    public void OnClickPresentItem(GameObject obj) {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

        PresentBoxListContainer data = obj.GetComponent<PresentBoxListContainer>();

        // プレゼントを受け取る
        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        // A present over the limit is never sent; the refusal dialog still rebuilds the list on
        // close.
        if (CheckLimit(data)) {
            Net.ApiGetPresentBox api = new Net.ApiGetPresentBox();
            api.AddGetPresent(data.Id, data.IsIndividual);
            api.RequestAsync(delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase reqBase, object userData) {
                SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                // On a failed request or a nonzero server detail code, the overlay is hidden and
                // the list is left as it was.
                if (result != NetLib.Enum.ResponseCode.Success || reqBase.ReturnResponse.serverDetailCode != 0) return;	// 受け取れなかった
                SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "プレゼントを受け取りました", string.Empty, delegate(SystemUIDialog.BUTTON button) {
                        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                        CreateScene();
                });
            });
        }
        else {
            SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
            SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "所持上限を超えるためプレゼントを受け取れませんでした。", string.Empty, delegate(SystemUIDialog.BUTTON button) {
                    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                    CreateScene();
            });
        }
    }

    private void CreateScene() {
        presentBox = (Net.DD_UserPresentBox)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserPresentBox);
        // The collect-all button is gray and not interactable while the box is empty.
        LumpSunButton.GetComponent<Image>().color = (presentBox.GetPresentCount() != 0) ? Color.white : Color.gray;
        LumpSunButton.GetComponent<Button>().interactable = !(presentBox.GetPresentCount() == 0);
        ClearList();
        CreateList();
    }

    private void ClearList() {
        Transform content = Scroll.transform.FindChild("Content");
        // Destroy takes effect at the end of the frame, so childCount stays fixed during the loop
        // and index-based removal reaches every row.
        for (int i = 0; i < content.childCount; i++) {
            GameObject.Destroy(content.GetChild(i).gameObject);
        }
        Scroll.verticalNormalizedPosition = 1.0f;        
    }

    public void OnClickBackButton()
    {
		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL );

        SceneManager.NextScene("OSR_HomeMenu");
    }

    /// <summary>
    /// プレゼントを全て受け取る
    /// </summary>
    public void OnClickLumpSunButton() {
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

        SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
        bool isLimit = false;
        bool isGet = false;
        int getCount = 0;
        int limitCount = 0;
        Net.ApiGetPresentBox api = new Net.ApiGetPresentBox();
        // Rows are read by child index for each present in the current list, so they must be in
        // the same order as presentBox, as CreateList builds them.
        for (int i = 0; i < presentBox.GetPresentCount(); i++) {
            PresentBoxListContainer data = Scroll.transform.FindChild("Content").GetChild(i).GetComponent<PresentBoxListContainer>();
            if (CheckLimit(data)){
                isGet = true;
                getCount++;
                api.AddGetPresent(data.Id, data.IsIndividual);
            }
            else {
                isLimit = true;
                limitCount++;
            }
        }
        // The request is sent even when nothing fit, and the message then reports only the
        // refusal. With 3 accepted and 2 refused, it gives the accepted count on one line followed
        // by the refused count.
        api.RequestAsync(delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase reqBase, object userData) {
            string errorMessage = string.Empty;            
            if (!isGet && isLimit) {
                errorMessage += "所持上限を超えるため、プレゼントを受け取れませんでした。";
            }
            else{
                errorMessage += isGet ? "プレゼントを" + getCount + "件受け取りました。\n" : string.Empty;
                errorMessage += isLimit ? limitCount + "件のプレゼントは所持上限を超えるため、受け取れませんでした。" : string.Empty;
            }
                SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
                // The message is built before the result check; on failure only the overlay is
                // hidden.
                if (result != NetLib.Enum.ResponseCode.Success || reqBase.ReturnResponse.serverDetailCode != 0) return;	// 受け取れなかった
                SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, errorMessage, string.Empty, delegate(SystemUIDialog.BUTTON button) {
                    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
                    CreateScene();
            });
        });
    }

    /// <summary>
    /// Adding the present must stay within the holding limit: money and jewels against their
    /// maximums, cards against 10 copies of that card, tickets always allowed, any other kind
    /// refused. Owning 8 of a card and receiving 3 gives 11, so it is refused.
    /// </summary>
    private bool CheckLimit(PresentBoxListContainer _data) {
        bool result = false;
        Net.DD_UserData userData = (Net.DD_UserData)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserData);
        Net.DD_UserCard cardData = (Net.DD_UserCard)Net.DBManager.Instance.GetDD(Net.DBManager.DDDef.UserCard);
        switch(_data.Kind) {
            case 1:
                result = ((userData.GetParam().money + int.Parse(_data.Num)) <= Defines.MoneyMax);
                break;
            case 2:
                result = ((userData.GetParam().jewel + int.Parse(_data.Num)) <= Defines.JewelMax);
                break;
            case 3:
                result = true;
                break;
            case 4:
                result = ((cardData.GetBromideNum(_data.CardId) + int.Parse(_data.Num)) <= 10);
                break;
        }
        return result;
    }
}
