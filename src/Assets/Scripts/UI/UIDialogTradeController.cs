/*
 * Runs a trade confirmation dialog. OpenDialog keeps the callback and activates the object. It
 * fills the offered card's sprite, name and count and the received item's icon and name, then sets
 * the grey panel's alpha. Yes and No call the callback, clear it and swallow the exception if it
 * throws, then close.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogTradeController : MonoBehaviour
{
    [SerializeField]
    private Image PresentIcon;
    [SerializeField]
    private Text PresentName;
    [SerializeField]
    private Text PresentNum;
    [SerializeField]
    private Image TradeIcon;
    [SerializeField]
    private Text TradeName;

    private GameObject myIcon;
    private GameObject[] yourIcon = new GameObject[2];
    public DialogCallBack callBack = null;
    public Image gGrayPanel;

    private void Awake()
    {
    }

    //トレードダイアログでトレードする物表示用のメソッド
    private void SetMyTrade(string icon,string name,int num)
    {
        this.PresentIcon.sprite = CardManager.GetCardSprite(icon);
        this.PresentName.text = name;
        // Count is shown after a multiplication sign, so 3 becomes ×3.
        this.PresentNum.text = "×" + num;
    }
    //トレードダイアログでトレードする物表示用のメソッド
    private void SetYourTrade(string icon, string name)
    {
        // The icon is loaded from Resources by name under Menu/Icon, so "abc" loads Menu/Icon/abc.
        Texture2D tex = Resources.Load("Menu/Icon/" + icon) as Texture2D;
        // Pivot at bottom centre, covering the whole texture.
        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0));
        this.TradeIcon.sprite = sprite;
        this.TradeName.text = name;
    }
    //トレードダイアログ＿オープン
    public void OpenDialog(
        string _card,
        string _cardName,
        int _cardNum,
        string _trade,
        string _tradeName,
        DialogCallBack _callback = null,
        bool _grey = true)
    {
        callBack = _callback;

        gameObject.SetActive(true);
        SetMyTrade(_card,_cardName,_cardNum);
        SetYourTrade(_trade, _tradeName);
        Color color = this.gGrayPanel.color;
        if (_grey)
        {
            // Grey gives the panel half alpha; otherwise it is opaque.
            color.a = 0.5f;
        }
        else
        {
            color.a = 1.0f;
        }
        this.gGrayPanel.color = color;
    }
    //トレードダイアログ＿クローズ
    public void CloseDialog()
    {
        gameObject.SetActive(false);
        Destroy(myIcon);
        Destroy(yourIcon[0]);
        Destroy(yourIcon[1]);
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
        // Close runs after the callback whether or not it threw.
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
}
