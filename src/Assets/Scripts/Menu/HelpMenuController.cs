/*
 * Runs a help screen built as a two-level menu: a main list, three sub-lists and a single text
 * page. Each button handler records in returnList where Back should lead, plays a sound, then
 * shows either a list through SetList or a page through SetHelpText. Both of those read their
 * strings from the HelpText table and pick titles and bodies by fixed index offsets.
 * OnClickBackButton walks returnList back up: from a page to its list, from a sub-list to the main
 * list, and from the main list out to the OSR_OtherMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class HelpMenuController : MonoBehaviour {
	/// <summary>
	/// The declaration order matters because SetHelpText adds each value to fixed offsets in the
	/// HelpText table, so inserting or reordering members changes which strings every page shows.
	/// </summary>
	private enum HelpTextKind {
		AboutOsirius,
		HowToPlay,
		HomeMenu,
		PowerUp,
		HipClub,
		BuyOsiridass,
		PresentOsiridass,
		BuyTicket,
		HealStamina,
		BuyJewel,
		FacehipBook,
		Ranking,
		Mission,
		Holder,
		Controll,
		BasicRule,
		Continue,
		Result,
		LoginBonus,
		DataInheritance,
		FriendInvite,
		SerialCode,
	};

	// メインデータ
	[SerializeField]
	private Text _titleText;

	// 一覧リストデータ
	[SerializeField]
	private GameObject[] ListArray;
	[SerializeField]
	private Scrollbar ListScrollbar;

	// 説明文渡し用オブジェクト:遷移先データ
	[SerializeField]
	private GameObject helpTextObj;
	[SerializeField]
	private Scrollbar TextScrollbar;
	[SerializeField]
	private Text _helpText;

	// アプリチェック用フラグ
	[SerializeField]
	private GameObject InvButton;
	[SerializeField]
	private GameObject SCodeButton;

	/// <summary>
	/// This is where Back leads: -1 leaves the scene, and 0 to 3 reopen that list through SetList.
	/// </summary>
	int returnList = -1;

	// 初期化
	void Start() {
		// On the AppCheck server type the invite and serial code buttons are hidden, and on any
		// other server they are shown.
		if( NetLib.NetEnv.CurrentServerType == NetLib.NetEnv.ServerType.AppCheck ) {
			InvButton.SetActive( false );
			SCodeButton.SetActive( false );
		} else {
			InvButton.SetActive( true );
			SCodeButton.SetActive( true );
		}
	}

	// Update is called once per frame
	void Update() {
	}

	// リスト表示
	private void SetList( int list ) {
		// Only the list at index list stays active.
		for( int i = 0; i < ListArray.Length; i++ ) {
			ListArray[i].SetActive( i == list );
		}
		// Only the main list (0) scrolls, and its motion is stopped so each visit starts still.
		// Sub-lists have scrolling and the shared list scrollbar turned off.
		if( list == 0 ) {
			ListArray[list].GetComponent<ScrollRect>().enabled = true;
			ListArray[list].GetComponent<ScrollRect>().StopMovement();
			ListScrollbar.gameObject.SetActive( true );
		} else {
			ListArray[list].GetComponent<ScrollRect>().enabled = false;
			ListScrollbar.gameObject.SetActive( false );
		}
		SD_HelpText sd_helpText = (SD_HelpText)DBManager.Instance.GetSD( DBManager.SDDef.HelpText );
		// List titles come from the first four table entries: list 0 reads entry 0 and list 3
		// reads entry 3.
		_titleText.text = sd_helpText.GetText( (int)(HelpTextKind.AboutOsirius ) + list );
	}

	// 説明表示
	private void SetHelpText( HelpTextKind kind ) {
		// リスト非表示
		for( int i = 0; i < ListArray.Length; i++ ) {
			ListArray[i].SetActive( false );
		}
		ListScrollbar.gameObject.SetActive( false );

		SD_HelpText sd_helpText = (SD_HelpText)DBManager.Instance.GetSD( DBManager.SDDef.HelpText );
		// Page titles start at entry 4 and bodies at entry 26, each offset by the kind. With 22
		// kinds, titles span 4 to 25 and bodies 26 to 47; HipClub (4), for example, reads title 8
		// and body 30.
		_titleText.text = sd_helpText.GetText( 4 + (int)kind );
		_helpText.text = sd_helpText.GetText( 26 + (int)kind );

		// The text is moved back to the top of its scroll area, so a page opened after a scrolled
		// one starts at its first line.
		Vector3 pos = _helpText.rectTransform.localPosition;
		pos.y = 0;
		_helpText.rectTransform.localPosition = pos;
		// The width stays 520 while the height grows to fit the text, which gives the scroll area
		// its full extent.
		_helpText.rectTransform.sizeDelta = new Vector2( 520, _helpText.preferredHeight );

		// Text 290 units tall or more gets scrolling and a visible bar, while shorter text, such
		// as 200, is shown fixed with the bar hidden.
		if( _helpText.preferredHeight >= 290 ) {
			helpTextObj.GetComponent<ScrollRect>().enabled = true;
			helpTextObj.GetComponent<ScrollRect>().StopMovement();
			TextScrollbar.gameObject.SetActive( true );
		} else {
			helpTextObj.GetComponent<ScrollRect>().enabled = false;
			TextScrollbar.gameObject.SetActive( false );
		}

		// 説明表示
		helpTextObj.SetActive( true );
	}

	// 戻る
	public void OnClickBackButton() {
		SoundManager.PlaySEWithSeNo( SeNo._02_CANCEL );
		// Trace from a sub-list page: returnList 1 reopens list 1 and becomes 0, the next Back
		// reopens the main list and becomes -1, and a third Back leaves the scene.
		if( returnList == -1 ) {
			// ホーム画面に戻る
			SceneManager.NextScene( "OSR_OtherMenu", true );
		} else {
			SetList( returnList );
			if( returnList == 0 ) {
				returnList = -1;
			} else {
				returnList = 0;
			}
		}
		// The page and its scrollbar are hidden on every Back, including when leaving the scene.
		helpTextObj.SetActive( false );
		TextScrollbar.gameObject.SetActive( false );
	}

	//<<<< About Osirius
	public void OnClickMainAboutOsiriusButton() {
		// A page opened from the main list returns to the main list on Back.
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.AboutOsirius );
	}
	//>>>>

	//<<<< How To Play
	public void OnClickMainHowToPlayButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.HowToPlay );
	}
	//>>>>

	//<<<< Home Menu
	public void OnClickMainHomeButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.HomeMenu );
	}
	//>>>>

	//<<<< Power Up
	public void OnClickMainPowerUpButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.PowerUp );
	}
	//>>>>

	//<<<< About Hip Club
	public void OnClickMainHipClubButton() {
		// This opens sub-list 1 instead of a page, and returnList 0 makes Back return to the main
		// list.
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetList( 1 );
	}
	//>>>>

	//<<<< Facehip little book
	public void OnClickMainFHBButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.FacehipBook );
	}
	//>>>>

	//<<<< Ranking
	public void OnClickMainRankingButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Ranking );
	}
	//>>>>

	//<<<< Mission
	public void OnClickMainMissionButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Mission );
	}
	//>>>>

	//<<<< 稼ぎ手の出稼ぎ
	public void OnClickMainHolderButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Holder );
	}
	//>>>>

	//<<<< ゲームの遊び方
	public void OnClickMainGoToWorkButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetList( 2 );
	}
	//>>>>

	//<<<< その他
	public void OnClickMainOtherButton() {
		returnList = 0;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetList( 3 );
	}
	//>>>>

	//<<<< 2 - 1 - 1 ハグクラブとは？
	public void OnClickSubHowHipClubButton() {
		// Pages in sub-list 1 set returnList 1, so Back reopens that sub-list rather than the main
		// list.
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.HipClub );
	}
	//>>>>

	//<<<< 2 - 1 - 2 オシリダスを購入する!
	public void OnClickSubBuyOshiridassButton() {
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.BuyOsiridass );
	}
	//>>>>

	//<<<< 2 - 1 - 3 オシリダスをプレゼントする！
	public void OnClickSubPresentOshiridassButton() {
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.PresentOsiridass );
	}
	//>>>>

	//<<<< 2 - 1 - 4 オシリチケットを購入する
	public void OnClickSubBuyTicketButton() {
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.BuyTicket );
	}
	//>>>>

	//<<<< 2 - 1 - 5 スタミナを回復
	public void OnClickSubHealStaminaButton() {
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.HealStamina );
	}
	//>>>>

	//<<<< 2 - 1 - 6 宝石を購入!
	public void OnClickSubBuyJewelButton() {
		returnList = 1;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.BuyJewel );
	}
	//>>>>

	//<<<< 2 - 2 - 1 操作方法
	public void OnClickSubControllButton() {
		returnList = 2;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Controll );
	}
	//>>>>

	//<<<< 2 - 2 - 2 基本ルール
	public void OnClickSubBasicRuleButton() {
		returnList = 2;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.BasicRule );
	}
	//>>>>

	//<<<< 2 - 2 - 3 コンティニュー
	public void OnClickSubContinueButton() {
		returnList = 2;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Continue );
	}
	//>>>>

	//<<<< 2 - 2 - 4 リザルトは二種類
	public void OnClickSubResultButton() {
		returnList = 2;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.Result );
	}
	//>>>>

	//<<<< 2 - 3 - 1 ログインボーナス
	public void OnClickSubLogingBonusButton() {
		returnList = 3;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.LoginBonus );
	}
	//>>>>

	//<<<< 2 - 3 - 2 プレイデータ引き継ぎ
	public void OnClickSubDataInheritanceButton() {
		returnList = 3;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.DataInheritance );
	}
	//>>>>

	//<<<< 2 - 3 - 3 お友達招待
	public void OnClickSubFriendInviteButton() {
		returnList = 3;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.FriendInvite );
	}
	//>>>>

	//<<<< 2 - 3 - 4 シリアルコード
	public void OnClickSubSerialCodeButton() {
		returnList = 3;
		SoundManager.PlaySEWithSeNo( SeNo._01_NEXT );
		SetHelpText( HelpTextKind.SerialCode );
	}
	//>>>>

}
