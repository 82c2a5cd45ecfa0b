/*
 * Runs a dialog that shows one or two face images. OpenDialog keeps the callback, activates the
 * object, fills the image box matching the count and sets the grey panel's alpha. Each button
 * handler calls the callback first, clears it if it throws and swallows the exception. It then
 * closes, which hides the dialog and every box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogOptionController : MonoBehaviour
{
    public GameObject gImageBox;
    public Image gGrayPanel;
    public DialogCallBack callBack = null;

    private Transform Parent = null;
    private GameObject[] icon = new GameObject[2];

    private void Awake()
    {
    }

    //オプションダイアログで表示する画像を出すメソッド
    public void dispImage(int[] id,int count)
    {
        // The box is chosen by count: count 2 activates child 2 of gImageBox and fills its
        // children 0 and 1 from id[0] and id[1], so id needs at least count entries.
        GameObject box = this.gImageBox.transform.GetChild(count).gameObject;
        box.SetActive(true);
        for (int i = 0; i < count; i++)
        {
            Transform t = box.transform.GetChild(i);
            Texture2D tex = FHBManager.GetFaceTexture((Defines.FriendID)id[i]);
            // Builds a sprite over the whole texture with its pivot at bottom centre.
            Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0));
            t.FindChild("Image").GetComponent<Image>().sprite = sprite;
        }
    }

    public void EnableDisplay(bool _disp)
    {
        gameObject.SetActive(_disp);
    }
    //オプションダイアログ＿オープン
    public void OpenDialog(int count, int[] _id,
        DialogCallBack _callback = null,
        bool _grey = true)
    {
        callBack = _callback;

        gameObject.SetActive(true);
        dispImage(_id, count);
        Color color = this.gGrayPanel.color;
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
    //オプションダイアログ＿クローズ
    public void CloseDialog()
    {
        gameObject.SetActive(false);
        ResetOption();
    }
    //ダイアログのオプションをリセットするメソッド
    private void ResetOption()
    {
        for (int i = 0; i < icon.Length; i++)
        {
            Destroy(icon[i]);
        }
        // Every box is hidden so the next open shows only the one it picks.
        for (int i = 0; i < gImageBox.transform.childCount; i++)
        {
            gImageBox.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    public void OnPressedButtonYes()
    {
        try
        {
            if (callBack != null)
            {
                callBack(SystemUIDialog.BUTTON.YES);
            }
        }
        catch
        {
            callBack = null;
        }
        // Close runs even when the callback throws, since the exception is swallowed.
        CloseDialog();
    }
    public void OnPressedButtonNo()
    {
        try
        {
            if (callBack != null)
            {
                callBack(SystemUIDialog.BUTTON.NO);
            }
        }
        catch
        {
            callBack = null;
        }
        CloseDialog();
    }
    public void OnPressedButtonOK()
    {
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
        }
        CloseDialog();
    }
}
