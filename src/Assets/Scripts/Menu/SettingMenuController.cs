/*
 * Drives a settings screen that edits the player's name and the BGM and SE volumes. Start copies
 * the stored name and volumes into the UI, and the slider callbacks write each new volume to
 * UserData and SoundManager at once. Update, TextChange, EndEdit and OnApplicationFocus work
 * together to keep currentText as the last name to restore if editing ends with an empty field. On
 * back, a changed non-empty name is sent with ApiChangeName and the screen exits only on server
 * code 0; an empty name or code 2401 opens the failure dialog instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class SettingMenuController : MonoBehaviour
{
    //音量コンポーネント
    [SerializeField]
    private Slider BGM = default;
    [SerializeField]
    private Slider SE = default;

    //名前変更用
    [SerializeField]
    private Text Name;
    [SerializeField]
    private InputField InputText;

    //変更した名前を保存するよう
    string nameBak;
    string currentText;
    /// <summary>
    /// Set by TextChange and cleared at the end of every Update, so it is true only during the
    /// frame in which the text was edited.
    /// </summary>
    bool textChanged;

    //フォーカス用
    bool onFocus;

    /// <summary>
    /// Counts down every frame; ChangeSEValue plays its preview sound only once this is below zero
    /// and then sets it to 0.2, so dragging the SE slider plays at most one sound per 0.2 seconds.
    /// </summary>
    float timer;
    // Use this for initialization
    void Start()
    {
        //名前初期化
        DD_UserData.Param param = DD_UserData.GetUserData();
        InputText.text = param.name;
        InputText.textComponent.text = param.name;
        currentText = param.name;
        nameBak = param.name;

        //音量初期化
        BGM.value = UserData.Instance.BGMVolume;
        SE.value = UserData.Instance.SEVolume;
    }


    void Update()
    {
        //音確保
        timer -= Time.deltaTime ;

        // While onFocus is set (from regaining application focus until EndEdit), currentText is
        // not updated, so EndEdit can put the last name back if the field comes back empty.
        if (!onFocus)
        {
            // A non-empty field is always copied; an empty one is copied only when an edit emptied
            // it this frame, so clearing the name by hand is kept but an empty field without an
            // edit is not.
            if (!string.IsNullOrEmpty(InputText.text) || 
                (textChanged && string.IsNullOrEmpty(InputText.text)))
            {
                currentText = InputText.text;
            }
        }

        textChanged = false;
    }

    //BGMボリューム変更
    public void ChangeBGMValue()
    {
        UserData.Instance.BGMVolume = BGM.value;
        SoundManager.MasterBGMVolume = BGM.value;
    }

    //SeVolume変更
    public void ChangeSEValue()
    {
        UserData.Instance.SEVolume = SE.value;
        SoundManager.MasterSEVolume = SE.value;
        SoundManager.MasterVoiceVolume = SE.value;

        if (timer < 0.0f)
        {
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0, 1.0f, false, false);
            timer = 0.2f;
        }
    }

    //NGワード入力時の失敗ダイヤログ
    private void NameChangeFailed()
    {
        // YES leaves the screen through Exit without sending the name, so the stored name stays as
        // it was; NO keeps the player on this screen.
        SystemManager.Instance.gSystemDialog.OpenDialog("Window01",
            SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.NONE,
            "使用できない名前が設定されているため\n名前を変更することができません。\nよろしいですか？", "エラー",
            button =>
            {
                if (button == SystemUIDialog.BUTTON.YES)
                {
					SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0, 1.0f, false, false);
                    Exit();
                }
                else
                {
					SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0, 1.0f, false, false);
                }
            }, true);
    }

    //終了ボタン
    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0, 1.0f, false, false);

        //空文字だったら入力
        if (string.IsNullOrEmpty(InputText.text))
        {
            NameChangeFailed();
            return;
        }

        //名前が変更されたら
        if (InputText.text != nameBak)
        {
            //通信ディスプレイを有効化
            SystemManager.Instance.gSystemConnecting.EnableDisplay(true);

            //通信
            new Net.ApiChangeName { RequestNewName = InputText.text }.RequestAsync((result, dbBase, userData) =>
            {
                //通信ディスプレイを無効化
                SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

                // Code 0 saves and leaves, 2401 opens the failure dialog, and any other code
                // leaves the screen open with the connecting display already hidden.
                switch (dbBase.ReturnResponse.serverDetailCode)
                {
                    case 0:
                        Exit();
                        break;
                    case 2401:
                        NameChangeFailed();
                        break;
                    default:
                        break;
                }
                return;
            });
        }
        else
        {
            Exit();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            onFocus = true;
        }
    }

    //文字変更時
    public void TextChange()
    {
        textChanged = true;

        // Carriage returns and line feeds are stripped on every change, so the name always stays
        // on one line.
        InputText.text = InputText.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
    }

    //入力終了時
    public void EndEdit()
    {
        // Ending an edit with an empty field restores the last tracked name instead of keeping it
        // empty.
        if (!string.IsNullOrEmpty(currentText) && string.IsNullOrEmpty(InputText.text))
        {
            InputText.text = currentText;
        }

        InputText.text = InputText.text.Replace("\r", string.Empty).Replace("\n", string.Empty);

        onFocus = false;
    }

    //終了
    private void Exit()
    {
        // User data is saved before the scene switch, so volume changes made on this screen are
        // kept.
        UserData.SaveUserData();
        SceneManager.NextScene("OSR_OtherMenu", true, false);
    }
}
