/*
 * Builds the home room picture from seven image layers whose art level follows how much the
 * power-up table charges for the player's current levels. DecideRoomLevel totals that amount and
 * picks a row of bgSettings. LoadResources then starts one LoadTexture coroutine per layer to
 * fetch textures from asset bundles, and SetObject puts the results on the Images. Loaded sprites
 * and their levels live in static fields shared by every instance, so a later Start compares
 * levels through IsNeedLoad and skips loading when nothing has changed. IsInitialized turns true
 * only once SetObject has run.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;
using System.Collections;

public class HomeBGController : MonoBehaviour
{
	// パーツの種類
	private enum ObjCategory {
		/// <summary>
		/// Man and Woman are animated layers loaded as frame arrays, and the other categories load
		/// one sprite each.
		/// </summary>
		Bg,
		Man,
		Woman,
		Pet,
		Center,
		Left,
		Right,
	};

	// 画像の切り替え設定
	private class HomeBGSetting {
		/// <summary>
		/// This is the threshold for the row, and the other fields are per-layer levels that index
		/// the matching name list.
		/// </summary>
		public int money    ; // 必要な課金額
		public int bg       ; // ベースのレベル
		public int woman    ; // 女性のレベル
		public int pet      ; // ペットのレベル
		public int centerObj; // 中央オブジェクトのレベル
		public int leftObj  ; // 左オブジェクトのレベル
		public int rightObj ; // 右オブジェクトのレベル
		public HomeBGSetting( int _money, int _bg, int _woman, int _pet, int _centerObj, int _leftObj, int _rightObj ) {
			money     = _money    ;
			bg        = _bg       ;
			woman     = _woman    ;
			pet       = _pet      ;
			centerObj = _centerObj;
			leftObj   = _leftObj  ;
			rightObj  = _rightObj ;
		}
	};

	// バンドルにあるスプライトの切り替え設定
	private class SpriteSet {
		/// <summary>
		/// This is the level of the cached sprite. A new set reports level 0 with no sprite, which
		/// LoadTexture treats as already loaded for level 0.
		/// </summary>
		public int    lv    ; // 現在のレベル
		public Sprite sprite; // スプライト
		public SpriteSet() {
			lv     = 0;       // 現在のレベル
			sprite = null;    // スプライト
		}
	};
	// バンドルにあるスプライトの切り替え設定
	private class SpriteArraySet {
		/// <summary>
		/// This is updated only after every frame of the new level has been loaded.
		/// </summary>
		public int     lv         ; // 現在のレベル
		public Sprite[] spriteArray; // スプライト
		public SpriteArraySet() {
			lv          = 0;    // 現在のレベル
			spriteArray = null; // スプライト
		}
	};

	// 表示オブジェクト
	[SerializeField]
	private Image bgObj;
	[SerializeField]
	private Image ManObj;
	[SerializeField]
	private Image womanObj;
	[SerializeField]
	private Image petObj;
	[SerializeField]
	private Image centerObj;
	[SerializeField]
	private Image leftObj;
	[SerializeField]
	private Image rightObj;

	// 全レベルの切り替え設定
	private static readonly HomeBGSetting[] bgSettings = new HomeBGSetting[] {
		new HomeBGSetting( 		   0, 1, 1, 0, 0, 0, 0 ),
		new HomeBGSetting( 	   30000, 1, 1, 1, 0, 0, 0 ),
		new HomeBGSetting( 	   70000, 1, 1, 1, 1, 0, 0 ),
		new HomeBGSetting( 	  110000, 1, 1, 1, 1, 1, 0 ),
		new HomeBGSetting( 	  150000, 1, 1, 1, 1, 1, 1 ),
		new HomeBGSetting( 	  190000, 2, 1, 1, 0, 0, 0 ),
		new HomeBGSetting( 	  240000, 2, 2, 1, 0, 0, 0 ),
		new HomeBGSetting( 	  290000, 2, 2, 2, 0, 0, 0 ),
		new HomeBGSetting( 	  340000, 2, 2, 2, 2, 0, 0 ),
		new HomeBGSetting( 	  390000, 2, 2, 2, 2, 2, 0 ),
		new HomeBGSetting( 	  440000, 2, 2, 2, 2, 2, 2 ),
		new HomeBGSetting( 	  490000, 3, 2, 2, 0, 0, 0 ),
		new HomeBGSetting( 	  560000, 3, 3, 2, 0, 0, 0 ),
		new HomeBGSetting( 	  630000, 3, 3, 3, 0, 0, 0 ),
		new HomeBGSetting( 	  700000, 3, 3, 3, 3, 0, 0 ),
		new HomeBGSetting( 	  770000, 3, 3, 3, 3, 3, 0 ),
		new HomeBGSetting( 	  840000, 3, 3, 3, 3, 3, 3 ),
		new HomeBGSetting( 	  960000, 4, 3, 3, 0, 0, 0 ),
		new HomeBGSetting(	 1080000, 4, 4, 3, 0, 0, 0 ),
		new HomeBGSetting( 	 1200000, 4, 4, 4, 0, 0, 0 ),
		new HomeBGSetting( 	 1320000, 4, 4, 4, 4, 0, 0 ),
		new HomeBGSetting( 	 1440000, 4, 4, 4, 4, 4, 0 ),
		new HomeBGSetting( 	 1560000, 4, 4, 4, 4, 4, 4 ),
		new HomeBGSetting( 	 1760000, 5, 4, 4, 0, 0, 0 ),
		new HomeBGSetting( 	 1960000, 5, 5, 4, 0, 0, 0 ),
		new HomeBGSetting( 	 2160000, 5, 5, 5, 0, 0, 0 ),
		new HomeBGSetting( 	 2360000, 5, 5, 5, 5, 0, 0 ),
		new HomeBGSetting( 	 2560000, 5, 5, 5, 5, 5, 0 ),
		new HomeBGSetting( 	 2760000, 5, 5, 5, 5, 5, 5 ),
		new HomeBGSetting( 	 3050000, 6, 5, 5, 0, 0, 0 ),
		new HomeBGSetting( 	 3340000, 6, 6, 5, 0, 0, 0 ),
		new HomeBGSetting( 	 3630000, 6, 6, 6, 0, 0, 0 ),
		new HomeBGSetting( 	 3920000, 6, 6, 6, 6, 0, 0 ),
		new HomeBGSetting( 	 4210000, 6, 6, 6, 6, 6, 0 ),
		new HomeBGSetting( 	 4500000, 6, 6, 6, 6, 6, 6 ),
		new HomeBGSetting( 	 5000000, 7, 6, 6, 0, 0, 0 ),
		new HomeBGSetting( 	 5500000, 7, 7, 6, 0, 0, 0 ),
		new HomeBGSetting( 	 6000000, 7, 7, 7, 0, 0, 0 ),
		new HomeBGSetting( 	 6500000, 7, 7, 7, 7, 0, 0 ),
		new HomeBGSetting( 	 7000000, 7, 7, 7, 7, 7, 0 ),
		new HomeBGSetting( 	 7500000, 7, 7, 7, 7, 7, 7 ),
		new HomeBGSetting( 	 8000000, 8, 7, 7, 0, 0, 0 ),
		new HomeBGSetting( 	 8500000, 8, 8, 7, 0, 0, 0 ),
		new HomeBGSetting( 	 9000000, 8, 8, 8, 0, 0, 0 ),
		new HomeBGSetting( 	 9500000, 8, 8, 8, 8, 0, 0 ),
		new HomeBGSetting(	10000000, 8, 8, 8, 8, 8, 0 ),
		new HomeBGSetting(	10500000, 8, 8, 8, 8, 8, 8 ),
	};

	// バンドル名一覧
	private static readonly string[] bgSpriteName = new string[] {
		"dummy",
		"room_bg_1",
		"room_bg_2",
		"room_bg_3",
		"room_bg_4",
		"room_bg_5",
		"room_bg_6",
		"room_bg_7",
		"room_bg_8",
	};
	/// <summary>
	/// The name lists are indexed directly by level, so entry 0 is a placeholder. Single-sprite
	/// layers at level 0 load nothing, and the man layer is only ever requested at level 1.
	/// </summary>
	private static readonly string[] manSpriteName = new string[] {
		"dummy",
		"room_man",
	};
	private static readonly string[] womanSpriteName = new string[] {
		"dummy",
		"room_woman_1",
		"room_woman_2",
		"room_woman_3",
		"room_woman_4",
		"room_woman_5",
		"room_woman_6",
		"room_woman_7",
		"room_woman_8",
	};
	private static readonly string[] petSpriteName = new string[] {
		"dummy",
		"room_pet_1",
		"room_pet_2",
		"room_pet_3",
		"room_pet_4",
		"room_pet_5",
		"room_pet_6",
		"room_pet_7",
		"room_pet_8",
	};
	private static readonly string[] centerSpriteName = new string[] {
		"dummy",
		"room_objc_1",
		"room_objc_2",
		"room_objc_3",
		"room_objc_4",
		"room_objc_5",
		"room_objc_6",
		"room_objc_7",
		"room_objc_8",
	};
	private static readonly string[] leftSpriteName = new string[] {
		"dummy",
		"room_objl_1",
		"room_objl_2",
		"room_objl_3",
		"room_objl_4",
		"room_objl_5",
		"room_objl_6",
		"room_objl_7",
		"room_objl_8",
	};
	private static readonly string[] rightSpriteName = new string[] {
		"dummy",
		"room_objr_1",
		"room_objr_2",
		"room_objr_3",
		"room_objr_4",
		"room_objr_5",
		"room_objr_6",
		"room_objr_7",
		"room_objr_8",
	};

	// スプライトの切り替え設定
	private static SpriteSet bgSprite = new SpriteSet();
	/// <summary>
	/// These are static caches shared by all instances that persist between scene loads, so a
	/// returning home screen can reuse sprites it has already built.
	/// </summary>
	private static SpriteArraySet manSprite = new SpriteArraySet();
	private static SpriteArraySet womanSprite = new SpriteArraySet();
	private static SpriteSet petSprite = new SpriteSet();
	private static SpriteSet centerObjSprite = new SpriteSet();
	private static SpriteSet leftObjSprite = new SpriteSet();
	private static SpriteSet rightObjSprite = new SpriteSet();

	/// <summary>
	/// This is false from Awake until SetObject has assigned every layer, so other code can check
	/// it to know the room is ready.
	/// </summary>
	public bool IsInitialized            { get; set; } // オブジェクトの再設定

	/// <summary>
	/// Shows or hides the man and woman layers together.
	/// </summary>
	public void SetOshirimaemaDisp( bool sw ) {
		ManObj.gameObject.SetActive  ( sw );
		womanObj.gameObject.SetActive( sw );
	}

	// The number of frames of the hip animation
	const int AnimationPatternNum = 15;
	// スプライトの読み込み
	private static IEnumerator LoadTexture( ObjCategory _category, int _lv ) {
		// Loads one layer at the given level into its cache. Animated layers fetch
		// AnimationPatternNum frames named with the base name, an underscore and a two-digit
		// index; level 3 of the woman, for example, gives room_woman_3_00 to room_woman_3_14. Each
		// frame waits for its bundle before the next one starts. Single layers fetch one texture,
		// or clear the sprite at level 0.
		if( _category == ObjCategory.Man || _category == ObjCategory.Woman ) {
			// リソースの名前
			string fileBase = null;
			SpriteArraySet spriteArraySet = null;
			if( _category == ObjCategory.Man ) {
				spriteArraySet = manSprite;
				fileBase = manSpriteName[_lv];
			} else {
				spriteArraySet = womanSprite;
				fileBase = womanSpriteName[_lv];
			}
			// 同じレベルならスキップ
			if( spriteArraySet.lv == _lv ) {
				yield break;
			}
			// 仮のスプライト
			spriteArraySet.spriteArray = new Sprite[AnimationPatternNum];
			// リソースの読み込み開始
			for( int i = 0; i < AnimationPatternNum; ++i ) {
				string fileName = fileBase + "_" + i.ToString().PadLeft(2, '0');
				Texture2D tex = null;
				yield return AssetBundleManager.LoadAssetStart( fileName, delegate (AssetBundle assetBundle){ tex = assetBundle.mainAsset as Texture2D; }, true );
				// Each sprite covers the whole texture with a centred pivot at 100 pixels per
				// unit.
				spriteArraySet.spriteArray[i] = Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ), 100 );
			}
			spriteArraySet.lv = _lv;
		} else {
			// リソースの名前
			string fileName = null;
			SpriteSet spriteSet = null;
			switch( _category ) {
			case ObjCategory.Bg:
				fileName = bgSpriteName[_lv];
				spriteSet = bgSprite;
				break;
			case ObjCategory.Pet:
				fileName = petSpriteName[_lv];
				spriteSet = petSprite;
				break;
			case ObjCategory.Center:
				fileName = centerSpriteName[_lv];
				spriteSet = centerObjSprite;
				break;
			case ObjCategory.Left:
				fileName = leftSpriteName[_lv];
				spriteSet = leftObjSprite;
				break;
			case ObjCategory.Right:
				fileName = rightSpriteName[_lv];
				spriteSet = rightObjSprite;
				break;
			}
			// 同じレベルならスキップ
			if( _lv == spriteSet.lv ) {
				yield break;
			}
			// Level 0 means the layer is empty, so the sprite is cleared and SetColor later makes
			// its Image transparent.
			if( _lv > 0 ) {
				// リソースの読み込み開始
				Texture2D tex = null;
				yield return AssetBundleManager.LoadAssetStart( fileName, delegate (AssetBundle assetBundle){ tex = assetBundle.mainAsset as Texture2D; }, true );
				spriteSet.sprite = Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), new Vector2( 0.5f, 0.5f ), 100 );
			} else {
				spriteSet.sprite = null;
			}
			spriteSet.lv = _lv;
		}
		yield break;
	}

	// リソースの読み込み関数
	private static IEnumerator LoadResources() {
		// 今の設定を決める
		HomeBGSetting setting = DecideRoomLevel();
		// ユーザーデータが無い時はnullが返ってくる
		if( setting == null ) {
			// 一番ゆるい設定にする
			setting = bgSettings[0];
		}
		// リソースの読み込み開始
		Coroutine bg        = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Bg       , setting.bg        ) );
		// The man layer is always requested at level 1 rather than taken from the settings row.
		Coroutine man       = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Man      , 1                 ) );
		Coroutine woman     = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Woman    , setting.woman     ) );
		Coroutine pet       = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Pet      , setting.pet       ) );
		Coroutine center    = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Center   , setting.centerObj ) );
		Coroutine left      = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Left     , setting.leftObj   ) );
		Coroutine right     = AssetBundleManager.SetCoroutine( LoadTexture( ObjCategory.Right    , setting.rightObj  ) );
		// All seven coroutines are already running side by side, so yielding on each in turn only
		// waits until the slowest one has finished.
		yield return bg   ;
		yield return man  ;
		yield return woman;
		yield return pet  ;
		yield return center;
		yield return left   ;
		yield return right  ;
	}

	// 色の決め直し
	private void SetColor( Image obj ) {
		// An Image with no sprite is made fully transparent, because Unity would otherwise draw it
		// as a plain rectangle.
		if( obj.sprite == null ) {
			obj.color = Color.clear;
		} else {
			obj.color = Color.white;
		}
	}

	// オブジェクトの再設定
	private void SetObject() {
		// Copies the cached sprites onto the Images, so the art is only current once the caches
		// hold the current levels, either from LoadAndSetObject or from an earlier load.
		bgObj.sprite = bgSprite.sprite;
		SetColor( bgObj );
		Image_Animation animation;
		// 男
		animation = ManObj.GetComponent<Image_Animation>();
		// The animated layers get their frame arrays, start through PlayRandom, and are always
		// made opaque without the empty-sprite check.
		animation.SetSprite( manSprite.spriteArray );
		animation.PlayRandom();
		ManObj.color = Color.white;
		// 女
		animation = womanObj.GetComponent<Image_Animation>();
		animation.SetSprite( womanSprite.spriteArray );
		animation.PlayRandom();
		womanObj.color = Color.white;
		petObj.sprite = petSprite.sprite;
		SetColor( petObj );
		leftObj.sprite = leftObjSprite.sprite;
		SetColor( leftObj );
		centerObj.sprite = centerObjSprite.sprite;
		SetColor( centerObj );
		rightObj.sprite = rightObjSprite.sprite;
		SetColor( rightObj );
		IsInitialized = true;
	}

	// 読み込み＆オブジェクトの再設定
	public IEnumerator LoadAndSetObject() {
		// リソースの読み込み開始(読み込み完了を待つ)
		yield return AssetBundleManager.SetCoroutine( LoadResources() );

		// This runs only after LoadResources and all of its layer loads have completed.
		SetObject();
	}

	// ローカルのスプライトと比べて違えば読み込みをスタートする
	private bool IsNeedLoad() {
		// 今の設定を決める
		HomeBGSetting setting = DecideRoomLevel();
		// ユーザーデータが無い時はnullが返ってくる
		if( setting == null ) {
			// 一番ゆるい設定にする
			setting = bgSettings[0];
		}
		// 違っていたら読み込みが必要
		if(    ( setting.bg        != bgSprite     .lv )
			|| ( setting.woman     != womanSprite  .lv )
			|| ( setting.pet       != petSprite    .lv )
			|| ( setting.centerObj != centerObjSprite.lv )
			|| ( setting.leftObj   != leftObjSprite.lv )
			|| ( setting.rightObj  != rightObjSprite.lv ) ) {
			// Any layer whose cached level differs from the row forces a load; the man layer is
			// not compared because it is always level 1. Every row has bg and woman at least 1
			// while fresh caches start at 0, so the first Start always loads.
			return true;
		}
		return false;
	}

	// ロード
	void Awake() {
		IsInitialized = false;
	}

	// 開始時にスプライトを設定
	void Start() {
		// スプライトの読み込み＆切り替え
		if( IsNeedLoad() ) {
			// Loading runs as a coroutine, so the Images keep their previous look until SetObject
			// runs at the end.
			StartCoroutine( LoadAndSetObject() );
		} else {
			SetObject();
		}
	}

	// サーバーデータから今のレベルを決める
	private static HomeBGSetting DecideRoomLevel() {
		// Returns null without user data. Otherwise, for each of the five power-up entries it adds
		// the first N use_money costs, where N is the player's level in that stat; shot level 3,
		// for example, adds use_money[0] to [2].
		Net.DD_UserData.Param userData = Net.DD_UserData.GetUserData();
		if( userData == null ) {
			return null;
		}
		Net.SD_PowerUp sd_powerUp = ( Net.SD_PowerUp )Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.PowerUp );
		int usedMoney = 0;
		// ショットパワーにかかった金額計算
		Net.SD_PowerUp.Param powerUpParam0 = sd_powerUp.GetParam( 0 );
		for( int i = 0; i < userData.levelShot; ++i ) {
			usedMoney += powerUpParam0.use_money[i];
		}
		// ショットパワーDにかかった金額計算
		Net.SD_PowerUp.Param powerUpParam1 = sd_powerUp.GetParam( 1 );
		for( int i = 0; i < userData.levelShotDM; ++i ) {
			usedMoney += powerUpParam1.use_money[i];
		}
		// ライフにかかった金額計算
		Net.SD_PowerUp.Param powerUpParam2 = sd_powerUp.GetParam( 2 );
		for( int i = 0; i < userData.levelLife; ++i ) {
			usedMoney += powerUpParam2.use_money[i];
		}
		// ハグ回復にかかった金額計算
		Net.SD_PowerUp.Param powerUpParam3 = sd_powerUp.GetParam( 3 );
		for( int i = 0; i < userData.levelHeal; ++i ) {
			usedMoney += powerUpParam3.use_money[i];
		}
		// お金の増減にかかった金額計算
		Net.SD_PowerUp.Param powerUpParam4 = sd_powerUp.GetParam( 4 );
		for( int i = 0; i < userData.levelMoneyBonus; ++i ) {
			usedMoney += powerUpParam4.use_money[i];
		}
		// 何円使っていたら何になるか
		HomeBGSetting setting = null;
		// bgSettings rises by money, so the last row reached is the highest one: with 75000 spent,
		// the 0, 30000 and 70000 rows match and the 70000 row wins. Within a background level the
		// rows raise woman, pet, then the centre, left and right objects, and the next background
		// level resets those three objects to 0. If no row matches, null is returned.
		foreach( HomeBGSetting settingEdit in bgSettings ) {
			// 今の金額を上回ったら有効
			if( usedMoney >= settingEdit.money ) {
				setting = settingEdit;
			}
		}
		// 決まった画像を返す
		return setting;
	}

	// 男アニメーションを渡す
	public static Sprite[] GetManSprite() {
		// This is null until the man layer has been loaded once.
		return manSprite.spriteArray;
	}
}
