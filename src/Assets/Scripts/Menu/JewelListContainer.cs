/*
 * Holds one row of the jewel shop list: Initialize stores the product ID, row index, jewel count,
 * price and the two limit flags that the menu controller reads back when the row is tapped, then
 * fills in the name, yen price and icon. The row background is tinted gray unless both limit flags
 * are true.
 */
using UnityEngine;
using UnityEngine.UI;

public class JewelListContainer : MonoBehaviour
{
	[SerializeField]
	private	Text Name;
	[SerializeField]
	private Text Yen;
	[SerializeField]
	private Image Icon;

	public string ProductionID
	{
		get { return _productionID; }
	}
	public int ID
	{
		get { return _id; }
	}
	public int Num
	{
		get { return _num; }
	}
	public int Price
	{
		get { return _price; }
	}
	public bool JewelLimit
	{
		get { return _jewelLimit; }
	}
	public bool PurchaseLimit
	{
		get { return _purchaseLimit; }
	}

	private	string		_productionID;
	private int			_id;
	private int			_num;
	private int			_price;
	private bool		_jewelLimit;
	private bool		_purchaseLimit;

	void Start()
	{
	}

	void Update()
	{
	}

	//--------------------------------------------------------------------------------------
	/// <summary>
	/// 初期化関数
	/// </summary>
	/// <param name="name">表示するLabel</param>
	//--------------------------------------------------------------------------------------
	public void Initialize(string name, int yen, string productionID, int id, int num, bool jewelLimit, bool purchaseLimit)
	{
		_productionID = productionID;
		_id = id;
		_num = num;
		// Price holds the same yen value that is shown in the Yen label.
		_price = yen;
		_jewelLimit = jewelLimit;
		_purchaseLimit = purchaseLimit;

		Name.text = name;
		Yen.text = "￥" + yen.ToString ();

		SetTexture ();

		// White only when both the jewel-holding check and the spending check allow the purchase;
		// otherwise the row is tinted grey as a cue.
		GetComponent<Image>().color = _jewelLimit && _purchaseLimit ? Color.white : Color.grey;
	}

	private void SetTexture()
	{
		// Maps the product ID to the jewel count used in the icon file name; an ID not in the list
		// keeps the default of 1. Example: the fourth ID gives 30, so ui_club_icon_juwel30 is
		// loaded.
		int jewelNum = 1;
		switch (_productionID) {
		case "jp.co.norberex.osr1001":
			jewelNum = 1;
			break;
		case "jp.co.norberex.osr1002":
			jewelNum = 6;
			break;
		case "jp.co.norberex.osr1003":
			jewelNum = 13;
			break;
		case "jp.co.norberex.osr1004":
			jewelNum = 30;
			break;
		case "jp.co.norberex.osr1005":
			jewelNum = 60;
			break;
		case "jp.co.norberex.osr1006":
			jewelNum = 85;
			break;
		case "jp.co.norberex.osr1007":
			jewelNum = 200;
			break;
		}

		string fileName = "ui_club_icon_juwel" + jewelNum;
		Texture2D texture = Resources.Load ("Menu/Icon/" + fileName) as Texture2D;
		Rect rect = new Rect (0, 0, texture.width, texture.height);
		// The pivot sits at bottom center, and SetNativeSize then sizes the Image to the texture's
		// pixel dimensions.
		Sprite sprite = Sprite.Create (texture, rect, new Vector2 (0.5f, 0f));

		Icon.sprite = sprite;
		Icon.SetNativeSize ();
	}
}
