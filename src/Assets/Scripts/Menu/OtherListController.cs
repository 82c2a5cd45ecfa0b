/*
 * Shows one of three text documents: the terms of use, the settlement funds notice, or the
 * specified commercial transactions notation. The static StateWording value, set by the other-menu
 * buttons before this scene loads, picks which one. Start activates the matching panel, fills its
 * text from the data table, and sizes the text to its preferred height.
 */
using UnityEngine;
using Net;
using UnityEngine.UI;

public class OtherListController : MonoBehaviour
{
    // ========================================================
    [SerializeField]
    private GameObject Agreement;
    [SerializeField]
    private GameObject Fund;
    [SerializeField]
    private GameObject Trade;

    // ========================================================
    private Net.SD_UserPolicy UserPolicy;
    private Net.SD_SpComTrans SpComTrans;
    private Net.SD_SettlementText Settlement;

    //前回シーン情報
    private static int _stateWording = 0;// 0=利用規約,1=決済資金,2=特商法表記
    public static int StateWording
    {
        set { _stateWording = value; }
    }
    // ========================================================
    void Start()
    {
        ActiveWording();
    }

    void Update()
    {

    }

    // ========================================================

    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
        // Returns to the other-menu scene.
        SceneManager.NextScene("OSR_OtherMenu");
    }

    private void ActiveWording()
    {
        // Any value other than 0, 1 or 2 leaves every panel inactive.
        switch (_stateWording)
        {
            case 0:
                this.Agreement.SetActive(true);
                UserPolicy = DBManager.Instance.GetSD(DBManager.SDDef.UserPolicy) as Net.SD_UserPolicy;
                // Each panel needs a child at "ListView/Text". Setting the height to
                // preferredHeight at width 470 lets the list view scroll over the whole text.
                Text text = this.Agreement.transform.FindChild("ListView/Text").GetComponent<Text>();
                text.text = UserPolicy.GetText(0);
                text.rectTransform.sizeDelta = new Vector2(470f, text.preferredHeight);
                break;

            case 1:
                this.Fund.SetActive(true);
                Settlement = DBManager.Instance.GetSD(DBManager.SDDef.SettlmentText) as Net.SD_SettlementText;
                Text text1 = this.Fund.transform.FindChild("ListView/Text").GetComponent<Text>();
                text1.text = Settlement.GetText(0);
                text1.rectTransform.sizeDelta = new Vector2(470f, text1.preferredHeight);
                break;

            case 2:
                this.Trade.SetActive(true);
                SpComTrans = DBManager.Instance.GetSD(DBManager.SDDef.SpComTrans) as Net.SD_SpComTrans;
                Text text2 = this.Trade.transform.FindChild("ListView/Text").GetComponent<Text>();
                text2.text = SpComTrans.GetText(0);
                text2.rectTransform.sizeDelta = new Vector2(470f, text2.preferredHeight);
                break;
        }
    }

}
