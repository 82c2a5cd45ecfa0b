/*
 * Logs in, or creates a new account, through the login request. Callers pick a mode with
 * RequestSetting_Login before sending. New-user mode sends uid and pw of "0" plus the name and
 * device info; login mode loads the uid and pw saved under uinf. On success, CallAfterUpdate saves
 * any newly issued credentials and stores user, card, hip-friend, present box, login info and
 * battle info records in DBManager. It also copies login bonuses, invite jewels and presents into
 * the return properties. A response carrying fchuid and fchpw instead starts a second,
 * force-create login and stops.
 */
using UnityEngine;
using System.Collections.Generic;
using NetLib;

namespace Net
{
	/// <summary>
	/// api=loginコマンド
	/// </summary>
	class ApiLogin : ReqBase
	{
		public class Present
		{
			public int			typeId;
			public int			num;
			public string		desc = string.Empty;

			public Present()
			{
			}

			public void DebugPrint()
			{
				Debug.Log( "present typeId=" + typeId + " num=" + num + " desc=" + desc );
			}
		}

		/// <summary>
		/// api=loginコンストラクタ
		/// </summary>
		public ApiLogin()
		{
			_url = NetEnv.ApiEndPoint + "login";

			//NoXXXX対策
			_postParam[ "name" ] = "NoName";
		}

		/// <summary>
		/// 要求データ(プッシュ通知トークン)
		/// </summary>
		public string RequestPushNotificationToken
		{
			set { _postParam["ptkn"] = value; }
		}

		/// <summary>
		/// Stays null unless the response held ret_lbonus; it holds the bonus numbers in server
		/// order.
		/// </summary>
		List<int>	_returnDataLoginBonus;
		/// <summary>
		/// ログインボーナスリストを返す
		/// </summary>
		public List<int> returnDataLoginBonusListNo
		{
			get { return _returnDataLoginBonus; }
		}

		/// <summary>
		/// Stays 0 unless the response held ret_inviteJewel.
		/// </summary>
		int		_returnDataInviteRewardJewel;
		/// <summary>
		/// ログイン時の招待報酬数を返す
		/// </summary>
		public int returnDataInviteRewardJewel
		{
			get { return _returnDataInviteRewardJewel; }
		}

		/// <summary>
		/// Stays null unless the response held ret_presents.
		/// </summary>
		private List<Present> _returnPresents;
		public List<Present> returnPresents
		{
			get { return _returnPresents; }
		}

		/// <summary>
		/// 新規ユーザー用の端末情報を要求データにセットする
		/// </summary>
		public void RequestSetting_NewUserInfo()
		{
			//要求データ形式作成
			Dictionary<string, object> userInfo = new Dictionary<string, object>();
			// Device details from NetEnv, used by both new-user and force-create logins.
			userInfo[ "osver" ]		= NetEnv.OsVer;
			userInfo[ "devmodel" ]	= NetEnv.DeviceInfo;
			userInfo[ "duid" ]		= NetEnv.DeviceUniqueIdentifier;
			userInfo[ "grdevn" ]	= NetEnv.GraphicsDeviceName;
			userInfo[ "lang" ]		= NetEnv.Language;

			_postParam[ "user_info" ] = userInfo;
		}

		/// <summary>
		/// Chooses the mode and sets isCreateUser, which CallAfterUpdate uses to decide whether to
		/// save the returned credentials. name is used only when createUser is true.
		/// </summary>
		public void RequestSetting_Login(bool createUser, string name = "NoName")
		{
			if (createUser)
			{
				//UTF8に一旦変換
				name = Util.ConvertEncoding(name, System.Text.Encoding.UTF8);

				Debug.Log("<color=orange>[api][login]NewUser create mode.</color>");
				//ユーザー未登録の場合はUID、PWに０をRequestクリティカルデータにセットして、ユーザーの新規作成
				_currentUid				= "0";
				_postParam[ "pw" ]		= "0";
				_postParam[ "name" ]	= name;

				RequestSetting_NewUserInfo();
				isCreateUser = true;
			}
			else
			{
				Debug.Log("<color=orange>[api][login]Login mode.</color>");
				//保存済みのUidとPWを読み込みRequestクリティカルにセットする
				string jsonText = string.Empty;
				// If nothing is saved under uinf, the error is logged and neither uid nor pw is
				// set here.
				if (Cryptosystem.LoadData("uinf", ref jsonText))
				{
					Dictionary<string, object> dic = Util.JsonTextDecode(jsonText);
					_currentUid = (string)dic["uid"];
					_postParam["pw"] = (string)dic["pw"];
					Debug.Log("<color=green>[savedata][uinf]UserData loaded.</color>");
				}
				else
				{
					Debug.LogError("<color=red>[savedata][uinf]UserData not load!</color>");
				}
				isCreateUser = false;
			}
		}

		/// <summary>
		/// isCreateUser is set by RequestSetting_Login; isForceCreateUser is set only on the
		/// follow-up instance made in CallAfterUpdate.
		/// </summary>
		private bool isCreateUser;
		private bool isForceCreateUser;

		/// <summary>
		/// 通信成功時のコールバック
		/// </summary>
		protected override void CallAfterUpdate()
		{
			Debug.Log("api login success. uid=" + _currentUid);

			//引き継ぎコードでアカウント引き継ぎ処理だった場合は、現在ログイン中のアカウント用に新規アカウントを作る
			if (_data.ContainsKey("fchuid") && _data.ContainsKey("fchpw"))
			{
				// The follow-up request gets fresh device info, the returned fchpw as pw, and the
				// current uid as fc_olduid. Meanwhile this instance's _currentUid becomes fchuid.
				ApiLogin apiLogin = new ApiLogin();
				apiLogin.RequestSetting_NewUserInfo();
				apiLogin._postParam[ "pw" ]	= (string)_data["fchpw"];
				apiLogin._postParam[ "fc_olduid" ]	= _currentUid;

				_currentUid			= (string)_data[ "fchuid" ];
				apiLogin.isForceCreateUser	= true;

				Debug.Log("<color=orange>forceChange</color> uid=" + _currentUid);

				// The wait delegate and its user data pass to the follow-up request and are
				// cleared here. The return skips every record update, so this response fills
				// nothing in DBManager.
				apiLogin.RequestAsync(_dbNetWaitDelegate, _dbNetWaitUserData);
				_dbNetWaitDelegate = null;
				_dbNetWaitUserData = null;
				return ;
			}

			//新規ユーザー用の作成だった場合の処理
			if (isCreateUser)
			{
				//戻り値のUIDとPWをセーブ
				Dictionary<string, object>	dic = new Dictionary<string, object>();
				// Both keys must be present as strings. The returned pair replaces the "0"
				// placeholders and is saved under uinf, which login mode loads later.
				dic[ "uid" ] = (string)_data[ "uid" ];
				dic[ "pw" ] = (string)_data[ "pw" ];

				//ユーザー新規作成用のログイン処理をした時用
				_currentUid					= (string)dic["uid"];
				_postParam["pw"]			= dic["pw"];

				//現在有効なUserDataのCRITICAL領域にUID、PWを保存
				Cryptosystem.SaveData( "uinf", Util.JsonTextEncode(dic));
			}
			else if (isForceCreateUser)
			{
				// A non-zero server detail code ends the callback before any credential save or
				// record update.
				if (ReturnResponse.serverDetailCode != 0)
				{
					return ;
				}

				//戻り値のUIDとPWをセーブ
				Dictionary<string, object>	dic = new Dictionary<string, object>();
				dic[ "uid" ] = _currentUid;						//runtimeのuidは新規作成した側のアカウントを指してる.onlyこの場合のみ、サーバ側では指定したuidが無く新規作成してるためこの処理が必要
				dic[ "pw" ] = (string)_postParam[ "pw" ];

				Cryptosystem.SaveData( "uinf", Util.JsonTextEncode(dic));
			}

			//戻り値の処理
			DD_UserData dd_userData = new DD_UserData();
			// UserData is stored even when Decode returns false, unlike the records below.
			dd_userData.Decode(_data);
			DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_userData);

			DD_UserCard dd_userCard = new DD_UserCard();
			if (dd_userCard.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserCard, dd_userCard);
			}

			DD_UserHipFriend dd_userHipFriend = new DD_UserHipFriend();
			if (dd_userHipFriend.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserHipFriend, dd_userHipFriend);
			}

			DD_UserPresentBox dd_presentBox = new DD_UserPresentBox();
			if (dd_presentBox.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserPresentBox, dd_presentBox);
			}

			DD_UserLoginInfo dd_userLoginInfo = new DD_UserLoginInfo();
			if (dd_userLoginInfo.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserLoginInfo, dd_userLoginInfo);
			}

			DD_UserBattleInfo dd_userBattleInfo = new DD_UserBattleInfo();
			if (dd_userBattleInfo.Decode(_data))
			{
				DBManager.Instance.SetDD(DBManager.DDDef.UserBattleInfo, dd_userBattleInfo);
			}

			if (_data.ContainsKey( "ret_lbonus" ))
			{
				_returnDataLoginBonus = new List<int>();
				List<object> lbonus = ( List<object> )_data[ "ret_lbonus" ];
				foreach (object q in lbonus)
				{
					// Each entry must be a boxed long.
					_returnDataLoginBonus.Add((int)(long)q);
				}

				string disp = "loginBonus=";
				for (int ii = 0; ii < _returnDataLoginBonus.Count; ++ ii){
					disp += _returnDataLoginBonus[ ii ] + " ";
				}
				Debug.Log( disp );
			}

			if (_data.ContainsKey( "ret_inviteJewel" ))
			{
				_returnDataInviteRewardJewel = (int)(long)_data[ "ret_inviteJewel" ];
				Debug.Log( "InviteCount=" + _returnDataInviteRewardJewel );
			}

			if (_data.ContainsKey( "ret_presents" ))
			{
				_returnPresents	= new List<Present>();

				Dictionary<string, object> presentList =
					( Dictionary<string, object> )_data[ "ret_presents" ];

				// The dictionary keys are not used. Each value supplies type_id, type_num and
				// desc, and presents are added in enumeration order.
				foreach (KeyValuePair<string, object> _pair in presentList){
					Present	present		= new Present();
					Dictionary<string, object> _dic = (Dictionary<string, object>)_pair.Value;

					present.typeId		= (int)(long)_dic[ "type_id" ];
					present.num			= (int)(long)_dic[ "type_num" ];
					present.desc		= (string)_dic[ "desc" ];
					
					_returnPresents.Add( present );
				}
			}
		}
	}
}
