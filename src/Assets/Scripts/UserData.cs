/*
 * Holds the player's settings and progress on a single UserData component, found or created
 * through Instance, and moves them to and from encrypted files through Cryptosystem. Settings
 * travel as a JSON dictionary of strings. Seen-notice ids live in a static dictionary that is
 * loaded once. The last game's score is split into cross-checked number pieces that LoadScore
 * reassembles, rejecting the data on any mismatch. Initialize, run from Start, allocates the
 * friend arrays, so it has to run before SaveUserData, LoadUserData or the friend comment methods
 * touch them.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
using Net;
using System;

public class UserData : MonoBehaviour
{
	// ユーザーセーブデータのファイルファイル名
	const string SaveDataFileName = "usd";
	// 告知セーブデータのファイル名
	const string NoticeSaveFileName = "nsd";
	// スコアデータのファイル名
	const string ScoreDataFileName = "scd";
	// 音量設定
	float _bgmVolume;
	public float BGMVolume {
		get { return _bgmVolume; } 
		// Values outside 0..1 are clamped, so 1.5 becomes 1 and -0.2 becomes 0; LoadUserData
		// writes through this setter, so an out-of-range saved value is clamped as well.
		set {
			if ( value < 0f ) {
				_bgmVolume = 0f;
			}
			else if ( 1f < value ) {
				_bgmVolume = 1f;
			}
			else {
				_bgmVolume = value;
			}	
		}
	}
	float _seVolume;
	public float SEVolume {
		get { return _seVolume; } 
		// Clamped to 0..1 in the same way as BGMVolume.
		set {
			if ( value < 0f ) {
				_seVolume = 0f;
			}
			else if ( 1f < value ) {
				_seVolume = 1f;
			}
			else {
				_seVolume = value;
			}	
		}
	}

	// ユーザーポリシーのバージョン
	int _userPolicyVersion = -1;
	/// <summary>
	/// -1 is the unset value; SaveUserData writes nothing while this is negative.
	/// </summary>
	public int UserPolicyVersion {
		get { return _userPolicyVersion; } 
		set { _userPolicyVersion = value; }
	}

	// 主人公コメント
	public int[]	MyComentIndex = new int[ 6 ];	// 囚人ごとに保持する

	// 一つ前進んだ囚人
	int _lastPowerUp;
	/// <summary>
	/// Initialize sets this to 5 and uses it as an index into the six-element MyComentIndex.
	/// </summary>
	public int LastPowerUp
	{
		get { return _lastPowerUp; }
		set { _lastPowerUp = value; }
	}
	// Powerup最大値 (MAX.	囚人の数 - 1 = 23)
	public int POWERUPMAX = 23;
	
	// ゲーム終了後、套装回収されたお金
	public int TotalPowerUpMoney = 0;
	
	// フレンドコメント
	public int[]	friendComent;
	// ヨイショ
	public bool[]	friendGood;

	// 最終ログイン時間
	public DateTime LastLoginTime { get; set; }

	bool initialized = false;

	// 2016/02/16  AppChecker実行フラグ  
	bool _isAppCheck = true;
	public bool IsAppCheck
	{
		get{ return _isAppCheck; }
		set{ _isAppCheck = value; }
	}
	
	public string FacebookName { get; set; }

	static UserData _instance = null;
	/// <summary>
	/// Returns the cached component, otherwise the first UserData in the scene, otherwise a new
	/// GameObject named DummyUserData with one added. Unity calls a newly added component's Start,
	/// and so Initialize, only later, so its friend arrays are null until then.
	/// </summary>
	public static UserData Instance {
		get {
			if ( _instance == null )
			{
				_instance = FindObjectOfType<UserData> ();
				if ( _instance == null )
				{
					GameObject go = new GameObject ();
					go.name = "DummyUserData";
					_instance = go.AddComponent<UserData> ();
				}
			}
			return _instance;
		}
	}

	void Start()
	{
		Initialize();
	}

	void Update()
	{
	}

	void OnDestroy()
	{
	}

	// データの初期化
	void Initialize()
	{
		if ( initialized ) return;

		// データの初期化
		friendComent	= new int[Defines.OsmFriendNum];
		friendGood		= new bool[Defines.OsmFriendNum];

		_bgmVolume = 1.0f;
		_seVolume = 1.0f;

		_lastPowerUp = 5;	// 初期囚人タマミ(囚人のコメント取得の為、コード上で設定すること！！)

		// Random.Range with int arguments excludes the upper bound, so the index is 0 to 9, and
		// only slot 5 gets a value here.
		MyComentIndex[ _lastPowerUp ] = UnityEngine.Random.Range( 0, 10 );

		initialized = true;
	}
	
	// プレイヤーのゲーム進捗情報をリセットする。
	public void Reset()
	{
	}
	
	// プレイヤーのゲーム進捗情報を保存する。
	public static bool SaveUserData()
	{
		// While the version is still the default -1, nothing is written and false is returned.
		if (Instance.UserPolicyVersion < 0)
		{
			return false;
		}

		// 保存データの作成
		Dictionary<string, object> record = new Dictionary<string, object>();
		// Every value is stored as a string and read back with the matching Parse in LoadUserData;
		// float ToString and float.Parse both follow the current culture.
		record.Add( "bgm_volume", Instance.BGMVolume.ToString() );
		record.Add( "se_volume", Instance.SEVolume.ToString() );
		record.Add( "user_policy_version", Instance.UserPolicyVersion.ToString() );
		record.Add( "last_powerup", Instance.LastPowerUp.ToString() );

		// Keys get the array index appended (friend_good0, friend_good1, and so on) up to the
		// array length minus one.
		for ( int i = 0; i < Instance.friendGood.Length; i++ )
		{
			record.Add( "friend_good" + i.ToString(), Instance.friendGood[i].ToString() );
		}

		for ( int i = 0; i < Instance.friendComent.Length; i++ )
		{
			record.Add( "friend_coment" + i.ToString(), Instance.friendComent[i].ToString() );
		}

		for ( int i = 0; i < Instance.MyComentIndex.Length; i++ )
		{
			record.Add( "my_coment_index" + i.ToString(), Instance.MyComentIndex[i].ToString() );
		}
		// 初回AppCheck
		record.Add( "is_app_check", Instance.IsAppCheck.ToString());
				
		// saveファイル作成
		string contents = Json.Serialize(record);
		return Cryptosystem.SaveData(SaveDataFileName, contents);
	}
	
	// プレイヤーのゲーム進捗情報をロードする
	public static bool LoadUserData()
	{
		if (!IsExistUserSaveData())
		{
			return false;
		}
		
		// saveファイル読み込み
		string strJson = null;
		if (!Cryptosystem.LoadData(SaveDataFileName, ref strJson))
		{
			return false;
		}

		// 保存データからシーン情報を取得する
		Dictionary<string, object> record = Json.Deserialize(strJson) as Dictionary<string, object>;
		
		object	tmp;
		// A missing key here leaves the current value untouched. Missing friend entries below are
		// reset to 0 or false, while missing my_coment_index entries keep their values. A value
		// that does not parse throws, because this method has no try.
		if ( record.TryGetValue( "bgm_volume", out tmp ) )
		{
			Instance.BGMVolume = float.Parse( (string)tmp );
		}

		if ( record.TryGetValue( "se_volume", out tmp ) )
		{
			Instance.SEVolume = float.Parse( (string)tmp );
		}

		if ( record.TryGetValue( "user_policy_version", out tmp ) )
		{
			Instance.UserPolicyVersion = int.Parse( (string)tmp );
		}

		if ( record.TryGetValue( "last_powerup", out tmp ) )
		{
			Instance.LastPowerUp = int.Parse( (string)tmp );
		}

		for ( int i = 0; i < Instance.friendComent.Length; i++ )
		{
			if ( record.TryGetValue( "friend_coment" + i.ToString(), out tmp ) )
			{
				Instance.friendComent[i] = int.Parse( (string)tmp );
			}
			else
			{
				Instance.friendComent[i] = 0;
			}
		}

		for ( int i = 0; i < Instance.friendGood.Length; i++ )
		{
			if ( record.TryGetValue( "friend_good" + i.ToString(), out tmp ) )
			{
				Instance.friendGood[i] = bool.Parse( (string)tmp );
			}
			else
			{
				Instance.friendGood[i] = false;
			}
		}

		for ( int i = 0; i < Instance.MyComentIndex.Length; i++ )
		{
			if ( record.TryGetValue( "my_coment_index" + i.ToString(), out tmp ) )
			{
				Instance.MyComentIndex[i] = int.Parse( (string)tmp );
			}
		}
		
		// 2016/02/16 初回のみAppCheck用
		if ( record.TryGetValue( "is_app_check", out tmp ))
		{
			Instance.IsAppCheck = bool.Parse ((string)tmp);
		}

		return true;
	}

	public static void SetSoundSetting()
	{
        SoundManager.MasterBGMVolume	= Instance.BGMVolume;
		SoundManager.MasterSEVolume		= Instance.SEVolume;
		SoundManager.MasterVoiceVolume	= Instance.SEVolume;
	}
	
	// ユーザーのセーブデータファイルが存在するかチェックする
	public static bool IsExistUserSaveData()
	{
		return Cryptosystem.ExistData(SaveDataFileName);
	}



	// 告知チェックデータ(どの告知を見たかチェック）	※アカウント作成時に削除
	static Dictionary<string, object> noticeCheckData = new Dictionary<string, object>();

	/// <summary>
	/// This is set after the first attempt even when the file is missing or unreadable, so the file
	/// is read at most once per run and the empty dictionary is kept otherwise.
	/// </summary>
	static bool noticeCheckLoaded = false;
	public static void LoadNoticeCheckData()
	{
		if (noticeCheckLoaded) return;

		string strJson = null;
		if ( Cryptosystem.ExistData( NoticeSaveFileName ) &&
		 	Cryptosystem.LoadData(NoticeSaveFileName, ref strJson))
		{
			// LoadNoticeCheckData has to run before SetCheckedNotice, because this assignment
			// replaces the dictionary and drops any ids marked earlier.
			noticeCheckData = Json.Deserialize(strJson) as Dictionary<string, object>;
		}
		noticeCheckLoaded = true;
	}

	public static bool SaveNoticeCheckData()
	{
		string contents = Json.Serialize( noticeCheckData );
		return Cryptosystem.SaveData(NoticeSaveFileName, contents);
	}


	public static bool IsCheckedNotice( string id )
	{
		// Only the presence of the id as a key matters; the stored value is never read.
		object	tmp = false;
		if ( noticeCheckData.TryGetValue( id, out tmp ) )
		{
			return true;
		}
		return false;
	}

	public static void SetCheckedNotice( string id )
	{
		noticeCheckData[ id ] = true;
	}


	// 前回のスコアデータ =====================================================

	public class SendGameData
	{
		// ゲーム情報
		public int score;		// スコア
		public int bomb;		// ボム数
		public int bombMax;	// ボム最大
		public int op1;		// ランダムのオプション1
		public int op2;		// ランダムのオプション2
		public int stage;		// ステージ番号
		public int combo;		// コンボ数最大 or 囚人ごとの獲得ケータイ
	}
	public static bool IsExistScoreData()
	{
		return Cryptosystem.ExistData( ScoreDataFileName );
	}

	public static void DeleteScoreData()
	{
		if ( IsExistScoreData() )
		{// ファイルが存在している
			Cryptosystem.DeleteData( ScoreDataFileName );
		}
	}

	/// <summary>
	/// Splits each value into a quotient and remainder by a divisor tied to another value, adds
	/// weighted sums as checks plus a fixed marker, and writes it all as a JSON object of strings.
	/// LoadScore rebuilds each value from its parts and fails on any disagreement.
	/// </summary>
	public static void SaveScore( int score, int bomb, int bombMax, int op1, int op2, int stage, int combo )
	{
		// ゲームスコア関連 ---------------------
		// 表示用スコア上位と下位
		int tmp			= score / (733 + bomb);
		// With score 12345 and bomb 2, the split is 12345 / 735 = 16 remainder 585. With bombMax 3
		// it is 12345 / 1024 = 12 remainder 57, and LoadScore requires 16*735+585 and 12*1024+57
		// to agree.
		int tmpl		= score % (733 + bomb);
		// ボム最大と合わせた値
		int tmpm		= score / (1021 + bombMax);
		int tmpml		= score % (1021 + bombMax);
		// LoadScore recomputes this sum from the rebuilt bomb and bombMax and compares it with the
		// saved value.
		long scoreCrc	= bomb * 71L + bombMax * 157L;

		// bomb is split by 11 + op1 and bombMax by 13 + op2, so LoadScore must recover op1 and op2
		// before it can rebuild them; bomb 2 with op1 1 gives 0 remainder 2.
		int bombtmp		= bomb / (11 + op1);
		int bomblmp		= bomb % (11 + op1);
		int bombltmp	= bombMax / (13 + op2);
		int bombllmp	= bombMax % (13 + op2);

		int opCrc		= op1 * 5775 + op2 * 4878;

		// op1 and op2 are offset before splitting: op1 1 gives 1748 = 7*239 + 75, and op2 2 gives
		// 1513 = 28*53 + 29.
		int op1b		= (op1 + 1747) / 239;
		int op1l		= (op1 + 1747) % 239;
		int op2b		= (op2 + 1511) / 53;
		int op2l		= (op2 + 1511) % 53;

		// ゲーム情報
		int stageTL		= (stage & 0xffff) << 8;	// 下位16bitを8bit左シフト
		// With stage 3, stageTL is 768, stageTM is 0 and stageCrc is -4; LoadScore rebuilds 768 >>
		// 8 | 0 << 16 = 3 and checks it against ~(-4) = 3.
		int stageTM		= (int)(stage & 0xffff0000L) >> 16;	// 上位16bitを取り出す
		int stageCrc	=  ~stage;

		// combo is stored split both by 16 and by 9, so 50 gives 3 remainder 2 and 5 remainder 5,
		// and LoadScore requires both splits to rebuild the same number.
		int comboTL		= combo / 16;
		int comboTLp	= combo % 16;

		int comboMT		= combo / 9;
		int comboMTp	= combo % 9;

		// A fixed marker that LoadScore requires to read back as 1400.
		int save = 1400;

		// ハッシュ構築
		Dictionary<string, object> data = new Dictionary<string, object>();
		// LoadScore reads back all 22 of these keys and fails if any one of them is missing.
		data.Add( "PCGT", op1l.ToString() );
		data.Add( "SNES", tmpml.ToString() );
		data.Add( "FFCC", bomblmp.ToString() );
		data.Add( "NGCD", tmpl.ToString() );
		data.Add( "PPRS", op1b.ToString() );
		data.Add( "MGS5", bombllmp.ToString() );
		data.Add( "SGF2", tmp.ToString() );
		data.Add( "PCFX", bombtmp.ToString() );
		data.Add( "DQ10", bombltmp.ToString() );
		data.Add( "PSSS", tmpm.ToString() );
		data.Add( "N3DS", op2l.ToString() );
		data.Add( "NTGC", stageTM.ToString() );
		data.Add( "SCDR", scoreCrc.ToString() );
		data.Add( "DBGT", opCrc.ToString() );
		data.Add( "WIIU", stageCrc.ToString() );
		data.Add( "GBAD", op2b.ToString() );
		data.Add( "SMK3", stageTL.ToString() );
		data.Add( "OSRM", save.ToString() );
		// コンボ数と囚人コンボ数はここについている ****
		data.Add( "THAN", comboTL.ToString() );
		data.Add( "KIWA", comboTLp.ToString() );
		data.Add( "TASA", comboMT.ToString() );
		data.Add( "TORU", comboMTp.ToString() );


		// saveファイル作成
		string contents = Json.Serialize(data);
		// The write result is dropped, so a failed save is not reported to the caller.
		Cryptosystem.SaveData( ScoreDataFileName, contents );
	}

	/// <summary>
	/// Fills returnData, which must be non-null, only when every check passes; otherwise it returns
	/// false and leaves the fields untouched. A value that does not parse as a number throws from
	/// Parse instead of returning false.
	/// </summary>
	public static bool LoadScore( ref SendGameData returnData )
	{
		if ( !Cryptosystem.ExistData( ScoreDataFileName ) )
		{// ファイルが存在していない
			return false;
		}

		// saveファイル読み込み
		string strJson = string.Empty;
		if ( !Cryptosystem.LoadData(ScoreDataFileName, ref strJson))
		{// 読み込みが失敗した
			return false;
		}

		// 保存データからプレイヤー情報を取得する
		Dictionary<string, object> data = Json.Deserialize( strJson ) as Dictionary<string, object>;

		int tempsc	= 0;
		int templ	= 0;
		int tempmI	= 0;
		int tempml	= 0;
		long crc	= 0;
		int wtemp	= 0;
		int wtempl	= 0;
		int wtmp	= 0;
		int wliptmp	= 0;
		int otmp	= 0;
		int opbtmp	= 0;
		int opltmp	= 0;
		int lowerStage	= 0;
		int upperStage	= 0;
		int crcStage	= 0;
		int opbflag		= 0;
		int opflag		= 0;
		int comboUp		= 0;
		int comboLow		= 0;
		int comboMid	= 0;
		int comboMlip	= 0;
		int save		= 0;


		object	tmp;
		if ( data.TryGetValue( "SGF2", out tmp ) ) tempsc = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "NGCD", out tmp ) ) templ = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "PSSS", out tmp ) ) tempmI = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "SNES", out tmp ) ) tempml = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "SCDR", out tmp ) ) crc = long.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "PCFX", out tmp ) ) wtemp = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "FFCC", out tmp ) ) wtempl = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "DQ10", out tmp ) ) wtmp = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "MGS5", out tmp ) ) wliptmp = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "DBGT", out tmp ) ) otmp = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "PPRS", out tmp ) ) opbtmp = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "PCGT", out tmp ) ) opltmp = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "GBAD", out tmp ) ) opbflag = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "N3DS", out tmp ) ) opflag = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "SMK3", out tmp ) ) lowerStage = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "NTGC", out tmp ) ) upperStage = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "WIIU", out tmp ) ) crcStage = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "THAN", out tmp ) ) comboUp = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "KIWA", out tmp ) ) comboLow = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "TASA", out tmp ) ) comboMid = int.Parse( (string)tmp );else return false;
		if ( data.TryGetValue( "TORU", out tmp ) ) comboMlip = int.Parse( (string)tmp );else return false;

		if ( data.TryGetValue( "OSRM", out tmp ) )	save = int.Parse( (string)tmp );else return false;



		// Check
		int checkCombo	= (comboUp * 16 + comboLow);
		int checkComboP	= (comboMid * 9 + comboMlip);

		if ( checkCombo != checkComboP )
		{// 不正
			return false;
		}

		int stageChkIp = lowerStage >> 8 | upperStage << 16;
		int stageChkMlip = ~crcStage;

		if ( stageChkIp != stageChkMlip )
		{
			return false;
		}

		// A negative stage is rejected even when its two encodings match.
		if ( stageChkIp < 0 )
		{
			return false;
		}

		// OP判別テストここから
		int opchktemp = (opbtmp * 239) + opltmp - 1747;
		int opchktempm = (opbflag * 53) + opflag - 1511;
		if (opchktemp < -1 || opchktempm < -1)
		{
			return false;
		}

		if(opchktemp > 12 || opchktempm > 12)
		{
			return false;
		}

		if (opchktemp > 13 || opchktempm > 13)
		{
			return false;
		}
		if (opchktemp > 14 || opchktempm > 14)
		{
			return false;
		}

		// The weighted sum has to match the saved one when computed from the recovered op values.
		if (otmp != (opchktemp * 5775 + opchktempm * 4878))
		{
			return false;
		}
		// OP判別テストここまで


		int bombtempp = wtemp * (11 + opchktemp) + wtempl;
		int bombtempm = wtmp * (13 + opchktempm) + wliptmp;
		if (bombtempp < 0 || bombtempm < 0)
		{
			return false;
		}

		if (bombtempp > 9999 || bombtempm > 9999)
		{
			return false;
		}

		if (crc != bombtempp * 71L + bombtempm * 157L)
		{
			return false;
		}

		//ここからスコアが不正化チェック
		int bombMaxFinal	= tempmI * (1021 + bombtempm) + tempml;
		int bombFinal 		= tempsc * (733 + bombtempp) + templ;
		if (bombMaxFinal != bombFinal)
		{
			return false;
		}

		// ここからスコア切り取りするよ
		if (bombFinal < 0 || bombFinal > 99999999)
		{
			return false;
		}

		if ( save != 1400 )
		{// 不正
			return false;
		}

		// score comes from the bomb-based split, and stage and combo come from their checked
		// rebuilds.
		returnData.score	= bombFinal;
		returnData.bomb		= bombtempp;
		returnData.bombMax	= bombtempm;
		returnData.op1		= opchktemp;
		returnData.op2		= opchktempm;
		returnData.stage	= stageChkIp;
		returnData.combo	= checkCombo;

		return true;
	}

	// フレンドコメント設定
	public void SetFriendComment()
	{
		// フレンド情報
		DD_UserHipFriend friend = ( DD_UserHipFriend )DBManager.Instance.GetDD( DBManager.DDDef.UserHipFriend );

		if ( friend == null )
		{
			return;
		}

		// For each friend slot whose character passes IsFriend, this picks a comment index 0 to 2
		// and a 50% chance of being good, since 50 of the 100 values from Random.Range(0,100) are
		// even. Slots that are not friends keep their old values.
		List<int> enableFriend = new List<int>();

		int	cnt = 0;
		for ( int i = 0; i < Defines.OsmFriendNum; i++ )
		{
			if ( friend.IsFriend( ( int )Defines.FriendId2CharaNo( i ) ) )
			{
				// 女囚・デフォルト以外はとりあえずコメント設定
				Instance.friendComent[i] = UnityEngine.Random.Range( 0, 3 );

				Instance.friendGood[i] = ( UnityEngine.Random.Range( 0,100 ) % 2 == 0 );

				if ( Instance.friendGood[i] )
				{
					cnt++;
				}

				enableFriend.Add( i );
			}
		}

		// 全てのコメントがヨイショでない場合はランダムに一人に設定するよ！
		if ( cnt == 0 && 0 < enableFriend.Count )
		{
			// When no enabled friend came out good, one of them is made good at random, so at
			// least one good comment exists whenever any friend is enabled.
			int	pos = UnityEngine.Random.Range( 0, enableFriend.Count );
			Instance.friendGood[ enableFriend[pos] ] = true;
		}
	}

	// フレンドコメント確認
	public bool CheckFriendComment()
	{
		// フレンド情報
		DD_UserHipFriend friend = (DD_UserHipFriend)DBManager.Instance.GetDD( DBManager.DDDef.UserHipFriend );

		if ( friend == null )
		{
			return false;
		}

		// Counts good comments among enabled friends without changing anything; only when none is
		// good does it reroll through SetFriendComment and return true.
		List<int> enableFriend = new List<int>();

		int	cnt = 0;
		for ( int i = 0; i < Defines.OsmFriendNum; i++ )
		{
			if ( friend.IsFriend( (int)Defines.FriendId2CharaNo( i ) ) )
			{
				if ( Instance.friendGood[i] )
				{
					cnt++;
				}
				enableFriend.Add( i );
			}
		}

		// 全てのコメントがヨイショでない場合はランダムに一人に設定するよ！
		if ( cnt == 0 && 0 < enableFriend.Count )
		{
			SetFriendComment ();	// 再設定
			return true;
		}
		return false;
	}
	/// <summary>
	/// Deletes the notice and score files but not the user save file. noticeCheckData and
	/// noticeCheckLoaded stay as they are in memory, so notices already seen still count for the
	/// rest of the run.
	/// </summary>
	public static void ClearCache()
	{
		if ( Cryptosystem.ExistData( NoticeSaveFileName ) )
		{// ファイルが存在している
			Cryptosystem.DeleteData( NoticeSaveFileName );
		}

		if ( Cryptosystem.ExistData( ScoreDataFileName ) )
		{// ファイルが存在している
			Cryptosystem.DeleteData( ScoreDataFileName );
		}
	}
}
