/*
 * Fills one present-box row from the values it is given. It splits the type number into a kind and
 * a card id, shows the amount under the child group for that kind, and sets the icon sprite and
 * size. The stored id, kind, amount and card id are read back by the present-box screen when the
 * row is clicked or collected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレゼントBOXクラス
/// </summary>
public class PresentBoxListContainer : MonoBehaviour {
    [SerializeField]
    private Text Name;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private GameObject Price;

    private string id;
    private int kind;
    private bool isIndividual;
    private string num;
    private int cardId;
    public string Id {
        get {return id;}
    }
    public int Kind {
        get {return kind;}
    }
    public bool IsIndividual {
        get {return isIndividual;}
    }
    public string Num {
        get {return num;}
    }
    public int CardId {
        get {return cardId;}
    }

    void Start () {            
    }

    void Update () {
    }

    /// <summary>
    /// kind and cardId are set before SetPrice and CreateIcon because both switch on them.
    /// </summary>
    public void Initialize(string _name, string _num, string _id, int _kind, bool _isIndividual) {
        Name.text = _name;
        num = _num;
        id = _id;
        // Type numbers above 10000 mark a card: kind becomes 4 and the card id is the excess, so
        // 10023 gives card 23. Numbers up to 10000 stay as the kind, with card id -1.
        kind = (_kind <= 10000 ? _kind : 4);
        cardId = (_kind <= 10000 ? -1 : _kind - 10000);
        isIndividual = _isIndividual;
        SetPrice();
        CreateIcon();
    }

    private void SetPrice() {
        // Only the group for the kind is activated; a kind outside 1 to 4 shows no amount.
        switch (kind) {
            case 1:
                Price.transform.FindChild("Den").gameObject.SetActive(true);
                Price.transform.FindChild("Den/Price").GetComponent<Text>().text = num;
                break;
            case 2:
                Price.transform.FindChild("Jewel").gameObject.SetActive(true);
                Price.transform.FindChild("Jewel/Price").GetComponent<Text>().text = num;
                break;
            case 3:
                // The amount is read as hours and turned into whole days by integer division: 72
                // gives 3, 30 gives 1.
                int day = int.Parse(num) / 24;
                Price.transform.FindChild("Ticket").gameObject.SetActive(true);
                Price.transform.FindChild("Ticket/Price").GetComponent<Text>().text = "マイレージチケット" + day.ToString() + "日";
                break;
            case 4:
                Price.transform.FindChild("Card").gameObject.SetActive(true);
                Price.transform.FindChild("Card/Price").GetComponent<Text>().text = num;
                break;
        }
    }

    private void CreateIcon() {
        string path = string.Empty;
        Sprite sprite = null;
        Texture2D texture = null;
        Vector2 initSize = new Vector2(0f, 0f);
        // Kinds 1 to 3 make a full-size sprite from a loaded texture with its pivot at the bottom
        // centre and size the image to the texture; kind 4 uses the card sprite at a fixed 72 by
        // 86. Any other kind leaves a null sprite and zero size.
        switch (kind) {
            case 1:
                path = "Menu/Icon/ui_mission_icon_den";
                texture = Resources.Load(path) as Texture2D;
                initSize = new Vector2(texture.width, texture.height);
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.0f));
                break;
            case 2:
                path = "Menu/Icon/ui_mission_icon_juwel";
                texture = Resources.Load(path) as Texture2D;
                initSize = new Vector2(texture.width, texture.height);
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.0f));
                break;
            case 3:
                Debug.Log("Myladge");
                path = "Menu/Icon/ui_club_icon_ticket1";
                texture = Resources.Load(path) as Texture2D;
                initSize = new Vector2(texture.width, texture.height);
                sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.0f));
                break;
            case 4:
                path = string.Empty;
                Net.SD_BromideList sd = Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.BromideList) as Net.SD_BromideList;
                Net.SD_BromideList.BromideData data = sd.GetBromideData(CardId);
                sprite = CardManager.GetCardSprite(data.rare, data.charNo);
                initSize = new Vector2(72, 86);
                break;
        }

        // サイズセット
        Icon.sprite = sprite;
        Icon.rectTransform.sizeDelta = initSize;
    }
}
