/*
 * Displays one power-up entry: name, cost, category icon, level icon and a lock overlay.
 * Initialize fills all of these and stores the cost, level, kind and open flag that other code
 * reads through the properties. A level above UserData.Instance.POWERUPMAX counts as maxed out:
 * the cost text becomes a cannot-enhance message, the lock is hidden and the level icon uses the
 * max image.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パワーアップの中身のカテゴリ
/// </summary>
public class PowerUpContainer : MonoBehaviour {

	// 名前
	[SerializeField]
	private Text NameText = null;
	// 金額テキスト
	[SerializeField]
	private Text DenText = null;
	// カテゴリアイコン
	[SerializeField]
	private Image Icon = null;
	// レベルアイコン
	[SerializeField]
	private Image LevelIcon = null;
	// Lock
	[SerializeField]
	private GameObject Lock = null;

	// 金額
	private int den;
	public int Den{ get { return den; } }

	// 開閉フラグ
	private bool _isOpen = true;
	public bool IsOpen { get { return _isOpen; } }

	// パワーアップ種類
	private PowerUpController.PowerUpKind kind;
	public PowerUpController.PowerUpKind Kind { get { return kind; } set { kind = value; } }

	// パワーアップレベル
	private int level;
	public int Level { get { return level; } }

	// 初期化
	void Start () {
	
	}

	// 更新
	void Update () {
	
	}

	/// <summary>
	/// 初回実行時設定
	/// </summary>
	public void Initialize( string _name, int _den, string _powerup, PowerUpController.PowerUpKind _kind, int _level, bool _lock )
	{
		NameText.text = _name;
		den = _den;
		level = _level;
		// With a POWERUPMAX of 5, level 5 still shows its cost while level 6 shows the
		// cannot-enhance message.
		DenText.text = level <= UserData.Instance.POWERUPMAX ? den.ToString() : "強化できません";
		
		if(level <= UserData.Instance.POWERUPMAX)
		{
			// The lock overlay appears only when _lock is false, and IsOpen copies _lock, so an
			// unlocked entry is open with no overlay.
			Lock.SetActive(!_lock);
		}
		else
		{
			Lock.SetActive(false);
		}
		
		CreateIcon(_powerup, _level);
		
		kind = _kind;
		
		_isOpen = _lock;
	}


	/// <summary>
	/// パワーアップアイコンの生成
	/// </summary>
	private void CreateIcon(string icon, int level)
	{
		// パワーアップアイコン生成
		string path = "ui_powerup_icon_" + icon;
		Texture2D texture = Resources.Load("Menu/Icon/" + path) as Texture2D;
		// If the resource is missing, texture is null and reading its width throws. The pivot
		// (0.5, 0) anchors the sprite at its bottom center, and SetNativeSize then sizes the image
		// to the texture.
		Sprite s = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0));
		Icon.sprite = s;
		Icon.SetNativeSize();
		
		// パワーアップレベルアイコン生成
		path = "ui_powerup_icon_level" + (level <= UserData.Instance.POWERUPMAX ? level.ToString() : "max");
		texture = Resources.Load("Menu/Icon/" + path) as Texture2D;
		s = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0));
		LevelIcon.sprite = s;
		LevelIcon.SetNativeSize();
	}
}
