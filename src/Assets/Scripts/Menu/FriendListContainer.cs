/*
 * Shows one friend entry in a list. Initialize stores the character from the id and toggles the
 * Good marker. It fills in the name, comment and face icon from the replay record, then looks up
 * the friend's stored status to pick the ability and shot icons. It also shows the special icon
 * for two particular friend ids. Push swaps the background between the pressed and normal sprites,
 * while NameText, ComentText and SpriteName are plain stored values that nothing in this class
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class FriendListContainer : MonoBehaviour {

	ActorOption.option_character _character;
	string _nameText;
	string _comentText;
	[SerializeField] Image Icon;
	[SerializeField] Image Ability;
	[SerializeField] Sprite pressedItem;
	[SerializeField] Sprite Item;
	[SerializeField] Image image;
	[SerializeField] Text Name;
	[SerializeField] Text Coment;
	[SerializeField] GameObject Good;
	[SerializeField] Image ShotIcon;
	[SerializeField] Sprite[] ShotIconSprite;
	[SerializeField] GameObject SpIcon;

	public ActorOption.option_character Character {
		get { return _character; }
	}
	public string NameText{
		get { return _nameText; }
		set { _nameText = value; }
	}
	public string ComentText{
		get { return _comentText; }
		set { _comentText = value; }
	}
	bool _push;
	public bool Push {
		get { return _push; }
		set { 
			_push = value;
			// Every set reassigns the sprite, so image and both sprites must be assigned in the
			// inspector before Push is first written.
			image.sprite = _push ? pressedItem : Item; 
		}
	}

	string _spriteName;
	public string SpriteName {
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	void Start () {
	}

	void Update (){
    }

    public void Initialize(int _id, FHBManager.Replay _replay, bool _good)
    {
        // The same integer is cast to option_character here and to FriendID below, so both enums
        // are indexed by the same number for a given friend.
        _character = (ActorOption.option_character)_id;
        Good.SetActive(_good);
        
        SetFriend(_replay);

        //プロフィールパラメータから取得
        SD_OptionChara _sd = (SD_OptionChara)DBManager.Instance.GetSD(DBManager.SDDef.OptionChara);
        // The status record supplies support_type for the ability icon and shot_type for the shot
        // icon.
        SD_OptionChara.OptionStatus _status = _sd.GetStatus((Defines.FriendID)_id);
        
        SetAbility(_status);
        // shot_type becomes an index into ShotIconSprite, so the array needs an entry for every
        // weapon value used; a value past its end throws IndexOutOfRangeException.
        SetShotIcon((ActorOption.option_Weapon)_status.shot_type);

        if ( _id == (int)Defines.FriendID.Bakabon || _id == (int)Defines.FriendID.Papa )
        {
            SpIcon.SetActive(true);
        }
        else
        {
            SpIcon.SetActive(false);
        }
    }

    void SetFriend(FHBManager.Replay _replay)
    {
        Name.text   = _replay.name;
        
        //コメント
        Coment.text = _replay.title[UserData.Instance.friendComent[_replay.id]];
        
        Texture2D _icon = FHBManager.GetFaceTexture((Defines.FriendID)_replay.id);

        // A new Sprite is built from the face texture on every call, pivoted at bottom centre
        // (0.5, 0).
        Sprite _iconSprite = Sprite.Create(_icon, new Rect(0, 0, _icon.width, _icon.height), new Vector2(0.5f, 0f));
        this.Icon.sprite = _iconSprite;
    }
    
    void SetAbility(SD_OptionChara.OptionStatus _op)
    {
        string _sp = string.Empty;
        // UIのアイコン画像探す
        
        switch ((ActorOption.OptionSkill)_op.support_type)
        {
            // Each listed skill maps to one texture name under Resources/Menu/Icon.
            case ActorOption.OptionSkill.ShotAtk_PercentUp:
                _sp = "ui_fhb_icon_shot";
                break;
            case ActorOption.OptionSkill.BombGauge_PercentUp:
                _sp = "ui_fhb_icon_m_gauge_recover";
                break;
            case ActorOption.OptionSkill.LifeMax_ValueUp:
                _sp = "ui_fhb_icon_life_gauge_max";
                break;
            case ActorOption.OptionSkill.RegenSpeed_PercentUp:
                _sp = "ui_fhb_icon_life_recover";
                break;
            case ActorOption.OptionSkill.Multiplier_PercentUp:
                _sp = "ui_fhb_icon_den_bonus";
                break;
        }
        // The path is relative to a Resources folder, and "as Texture2D" yields null when the
        // loaded asset is not a texture.
        Texture2D _icon = Resources.Load("Menu/Icon/" + _sp ) as Texture2D;
        Sprite _iconSprite = Sprite.Create(_icon, new Rect(0, 0, _icon.width, _icon.height), new Vector2(0.5f, 0f));
        this.Ability.sprite = _iconSprite;
    }

    void SetShotIcon(ActorOption.option_Weapon weaponType)
    {
        ShotIcon.sprite = ShotIconSprite[(int)weaponType];
    }
}
