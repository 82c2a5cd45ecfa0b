/*
 * Hub menu where each button plays a sound effect and loads another scene by name. The three
 * document buttons first set OtherListController.StateWording, which selects the text that scene
 * shows. Start shows one of two button lists depending on the server type. The title button saves
 * and resets user data before leaving.
 */
using UnityEngine;
using Net;

/// <summary>
/// その他メニュー
/// </summary>
public class OtherMenuController : MonoBehaviour
{
    // ========================================================
    [SerializeField]
    GameObject menu;
    [SerializeField]
    GameObject connect;
    [SerializeField]
    GameObject logout;
    [SerializeField]
    GameObject ListNormal;
    [SerializeField]
    GameObject ListApl;
    [SerializeField]
    GameObject ScrollbarNormal;
    [SerializeField]
    GameObject ScrollbarApl;

    // ========================================================

    private int stateFb = 0;
    // ========================================================

    void Start()
    {
        // menu is optional, so it is null-checked.
        if (menu != null)
        {
            menu.SetActive(true);
        }
        // The AppCheck server gets the alternate list and scrollbar, and every other server type
        // gets the normal pair. Exactly one pair is active.
        if (NetLib.NetEnv.CurrentServerType == NetLib.NetEnv.ServerType.AppCheck) 
        {
            ListNormal.SetActive(false);
            ScrollbarNormal.SetActive(false);
            ListApl.SetActive(true);
            ScrollbarApl.SetActive(true);
        }
        else
        {
            ListNormal.SetActive(true);
            ScrollbarNormal.SetActive(true);
            ListApl.SetActive(false);
            ScrollbarApl.SetActive(false);
        }
    }

    void Update()
    {

    }

    // ========================================================

    /// <summary>
    /// 「戻る」ボタンを押したときの処理
    /// </summary>
    public void OnClickBackButton()
    {
        // Back uses the cancel sound, while the buttons below use the next sound.
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
        SceneManager.NextScene("OSR_HomeMenu");
    }

    /// <summary>
    /// 「アイテム説明」ボタンを押したときの処理
    /// </summary>
    public void OnClickHelpButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_HelpMenu");
    }

    /// <summary>
    /// 「お知らせ」ボタンを押したときの処理
    /// </summary>
    public void OnClickInfoButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_NoticeMenu");
    }

    private void ToInfoCallback(SystemUIDialog.BUTTON _button)
    {
        menu.SetActive(true);
    }

    /// <summary>
    /// 「設定」ボタンを押したときの処理
    /// </summary>
    public void OnClickSettingButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_SettingMenu");
    }

    /// <summary>
    /// 「機種変更」ボタンを押したときの処理
    /// </summary>
    public void OnClickInhertingButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_PasswordIssue");
    }

    public void OnClickHistoryButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_HistoryMenu");
    }

    /// <summary>
    /// 「特定商取引法に基づく表記」ボタンを押したときの処理
    /// </summary>
    public void OnClickTradeButton()
    {
        // Must be set before NextScene so that OtherListController's Start reads 2 and shows the
        // commercial transactions notation.
        OtherListController.StateWording = 2;
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_OtherList");
    }
    /// <summary>
    /// 「利用規約」ボタンを押したときの処理
    /// </summary>
    public void OnClickAgreementButton()
    {
        // 0 selects the terms-of-use panel.
        OtherListController.StateWording = 0;
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_OtherList");
    }

    /// <summary>
    /// 「決済資金」ボタンを押したときの処理
    /// </summary>
    public void OnClickFundButton()
    {
        // 1 selects the settlement funds panel.
        OtherListController.StateWording = 1;
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_OtherList");
    }

    /// <summary>
    /// 「紹介ポイント」ボタンを押したときの処理
    /// </summary>
    public void OnClickIntroduceButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_IntroduceMenu");
    }

    /// <summary>
    /// 「抽選交換」ボタンを押したときの処理
    /// </summary>
    public void OnClickSerialButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_SerialMenu");
    }

    public void OnClickStaffRollButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        SceneManager.NextScene("OSR_CreditMenu");
    }

    public void OnClickTitleBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        // The current user data is saved first, then the in-memory instance is reset, and only
        // then does the title scene load.
        UserData.SaveUserData();
        UserData.Instance.Reset();
        SceneManager.NextScene("OSR_MenuTitle");
    }
}
