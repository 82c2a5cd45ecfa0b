/*
 * Runs a shared scrolling message dialog. OpenDialog keeps the callback, activates the object and
 * shows OK, Yes/No or no buttons. It splits the message on newlines into cloned gText rows inside
 * gContent, then sets the title and the grey panel's alpha. Each button handler closes first,
 * which hides the dialog and destroys the rows, then calls the callback; a throwing callback is
 * cleared and the exception rethrown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogListController : MonoBehaviour
{
    public GameObject gButtonOK;
    public GameObject gButtonYes;
    public GameObject gButtonNo;
    public GameObject gText;
    public Image gGrayPanel;
    public Text gTitle;
    public Scrollbar gScrollBar;
    public RectTransform gContent;
    public RectTransform gList;
    public DialogCallBack callBack = null;

    private Transform Parent = null;

    private void Awake()
    {
    }

    //共通ダイアログを出すメソッド
    private void dispButtonType(SystemUIDialog.TYPE type)
    {
        //ボタンの種類を変える
        switch(type)
        {
            // Types other than OK, YESNO and NONE leave the buttons as they were.
            case SystemUIDialog.TYPE.OK:
                this.gButtonYes.SetActive(false);
                this.gButtonNo.SetActive(false);
                this.gButtonOK.SetActive(true);
                break;
            case SystemUIDialog.TYPE.YESNO:
                this.gButtonYes.SetActive(true);
                this.gButtonNo.SetActive(true);
                this.gButtonOK.SetActive(false);
                break;
            case SystemUIDialog.TYPE.NONE:
                this.gButtonYes.SetActive(false);
                this.gButtonNo.SetActive(false);
                this.gButtonOK.SetActive(false);
                break;
            default:
                break;
        }
    }

    //共通ダイアログのテキスト表示位置を変えるメソッド
    private void dispTextPosition(SystemUIDialog.POSITION pos, Text text)
    {
        //テキストの表示位置を変える
        switch (pos)
        {
            // Only the top positions change alignment; MIDDLE_LEFT, MIDDLE_CENTER and others keep
            // the gText template's alignment.
            case SystemUIDialog.POSITION.TOP_LEFT:
                text.alignment = TextAnchor.UpperLeft;
                break;
            case SystemUIDialog.POSITION.TOP_CENTER:
                text.alignment = TextAnchor.UpperCenter;
                break;
            case SystemUIDialog.POSITION.MIDDLE_LEFT:
                break;
            case SystemUIDialog.POSITION.MIDDLE_CENTER:
                break;
            default:
                break;
        }
    }

    //共通ダイアログの表示メソッド
    private void dispMessage(string msg, SystemUIDialog.POSITION pos)
    {
        //テキストの表示
        int count = CountChar(msg, '\n') + 1;
        // Split yields one piece per newline plus one, matching count; "A\nB\nC" gives three rows
        // at y 0, −35 and −70.
        string[] texts = msg.Split('\n');
        for (int i = 0; i < count; i++)
        {
            GameObject instance = Instantiate(this.gText) as GameObject;
            instance.SetActive(true);
            instance.transform.SetParent(gContent);
            instance.transform.localPosition = new Vector3(0, -(35 * i));
            instance.transform.localScale = Vector2.one;
            Text text = instance.transform.GetComponent<Text>();
            text.text = texts[i];
            this.dispTextPosition(pos, text);
        }
        // Content is 35 units per row, 105 for three; the scrollbar shows only when that exceeds
        // the list's height, and position 1 scrolls to the top.
        this.gContent.sizeDelta = new Vector2(525.0f, 35 * count);
        this.gScrollBar.gameObject.SetActive(this.gList.sizeDelta.y < this.gContent.sizeDelta.y);
        this.gList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
    }
    
    //引数で与えられた文字が何回改行されているかカウントするメソッド
    public int CountChar(string s, char c)
    {
        // Counts by removing every c and comparing lengths: "a\nb\n" is 4 long, 2 without
        // newlines, so 2.
        return s.Length - s.Replace(c.ToString(), string.Empty).Length;
    }
    //共通ダイアログのタイトルの変更
    public void dispTitle(string msg)
    {
        // A missing title Text is skipped.
        if (this.gTitle != null) 
        {
            this.gTitle.text = msg;
        }
    }
    public void EnableDisplay(bool _disp)
    {
        gameObject.SetActive(_disp);
    }
    //共通ダイアログのオープン
    public void OpenDialog(
        SystemUIDialog.TYPE _type, 
        SystemUIDialog.POSITION _position, 
        string _msg, 
        string _title,
        DialogCallBack _callback = null,
        bool _grey = true)
    {
        callBack = _callback;

        gameObject.SetActive(true);
        dispButtonType(_type);
        dispMessage(_msg, _position);
        dispTitle(_title);
        Color color = this.gGrayPanel.color;
        // Grey gives the panel half alpha; otherwise it is opaque.
        if (_grey)
        {
            color.a = 0.5f;
        }
        else
        {
            color.a = 1.0f;
        }
        this.gGrayPanel.color = color;
    }
    //共通ダイアログ＿クローズ
    public void CloseDialog()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < this.gContent.childCount; i++)
        {
            // Destroy is deferred to the frame's end, so childCount stays fixed and the index loop
            // reaches every row.
            Destroy(this.gContent.GetChild(i).gameObject);
        }
    }
    public void OnPressedButtonYes()
    {
        // Closing before the callback means a callback that reopens this dialog is not hidden
        // again afterwards.
        CloseDialog();

        try
        {
            if (callBack != null)
            {
                callBack(SystemUIDialog.BUTTON.YES);
            }
        }
        catch
        {
            // The callback is dropped so a later press won't call it, then the exception goes on
            // to the caller.
            callBack = null;
            throw;
        }
    }
    public void OnPressedButtonNo()
    {
        CloseDialog();

        try
        {
            if (callBack != null)
            {
                callBack( SystemUIDialog.BUTTON.NO);
            }
        }
        catch
        {
            callBack = null;
            throw;
        }
    }
    public void OnPressedButtonOK()
    {
        CloseDialog();

        try
        {
            if (callBack != null)
            {
                callBack(SystemUIDialog.BUTTON.OK);
            }
        }
        catch
        {
            callBack = null;
            throw;
        }
    }
}
