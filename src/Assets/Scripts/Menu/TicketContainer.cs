/*
 * Fills one row of the ticket list with a name, a price and an icon chosen by the ticket's length
 * in days. ID returns the index passed to Initialize, so the menu can find the ticket again when
 * the row is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TicketContainer : MonoBehaviour
{
    public int ID
    {
        get { return id; }
    }

    [SerializeField]
    private Text Name;

    [SerializeField]
    private Text Price;

    [SerializeField]
    private Image Icon;

    private int id;

    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update() { }

    //コンテナ内初期化
    public void Initialize(string name, int price,int hour,int _id)
    {
        Name.text = name;
        Price.text = price.ToString();
        id = _id;

        //アイコン処理
        Debug.Log(hour.ToString());
        // Integer division turns hours into whole days for the icon name: 72 hours loads
        // ui_club_icon_ticket3, and 36 hours loads ui_club_icon_ticket1.
        CreateIcon(hour / 24);
    }

    /// <summary>
    /// アイコン作成
    /// </summary>
    /// <param name="day"></param>
    private void CreateIcon(int day)
    {
        //テクスチャ変更
        string fileName = "ui_club_icon_ticket" + day;

        //リソースからロード
        Texture2D texture = Resources.Load("Menu/Icon/" + fileName) as Texture2D;

        //テクスチャを元にスプライトを作成
        Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.0f));
        // The sprite covers the whole loaded texture and is pivoted at its bottom centre.
        Icon.sprite = newSprite;
        //Spriteの全体を使用するようにします
        Icon.SetNativeSize();
    }
}
