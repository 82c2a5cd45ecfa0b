/*
 * Base for every API call: RequestAsync adds version, user id and session token to the subclass's
 * post parameters, optionally AES-encrypts them as Base64 under "prm", and hands the body to a new
 * WWWExObject. The reply returns through RequestAsyncCallback, which runs
 * RequestAsyncCallbackRoutine as a coroutine so error dialogs can be awaited frame by frame. That
 * routine decrypts the reply, fills CommonResponse, stores any new token, and then either resends
 * the same body, goes to the title, or calls CallAfterUpdate and the caller's delegate. _state
 * becomes Done only when no resend is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetLib;
using System.Security.Cryptography;

namespace NetLib
{
	internal class ReqBase
	{
		public delegate void DelegateRequest( NetLib.Enum.ResponseCode result, ReqBase dbBase, object userData );
		public class CommonResponse
		{
			public int serverResultCode;
			public	int serverDetailCode;
			public	System.DateTime time;
		}

		//
		protected string _url = string.Empty;
		protected Dictionary<string,object> _data = new Dictionary<string, object>();
		protected Dictionary<string,object> _postParam = new Dictionary<string, object>();

		/// <summary>
		/// This is the body actually sent; it is kept after sending so every retry resends it
		/// unchanged.
		/// </summary>
		private Dictionary<string,object> _requestPostParam = new Dictionary<string, object>();
		
		//description
		protected DelegateRequest	_dbNetWaitDelegate;
		protected object 			_dbNetWaitUserData;

		//
		protected enum State {
			None,
			Request,
			Done,
		}
		private State _state;
		private string _requestUrl;
		/// <summary>
		/// True while a resend is in flight; it stops the finishing routine from calling back or
		/// marking the request Done.
		/// </summary>
		private bool _requestRetryMode = false;
		/// <summary>
		/// Cleared by the dialog callbacks; the error coroutines spin on it, yielding one frame at
		/// a time.
		/// </summary>
		private bool _dialogOpen = false;

		public bool isDone { get { return _state == State.Done; } }
		
		/// <summary>
		/// The token and uid are static, so every request sends the latest token any reply
		/// returned.
		/// </summary>
		protected static string _currentToken = null;
		protected static string _currentUid;
		
		protected CommonResponse _commonResponse = new CommonResponse();
		public CommonResponse ReturnResponse{ get{ return _commonResponse; } }

		private int _requestTimeoutRetryCount = 0;
		// start api request.
		public void RequestAsync(DelegateRequest requestCallback = null, object userData = null)
		{
			// A second call while one is in flight does not queue: the caller is told ErrNowUpdate
			// at once and nothing is sent.
			if (_state == State.Request) {
				// There is already a running Request.
				if( requestCallback != null )
				{
					requestCallback( NetLib.Enum.ResponseCode.ErrNowUpdate, this , userData );
				}
				return;
			}
			
			CallBeforeUpdate();
			
			// start connect.
			_state = State.Request;
			
			_requestUrl = NetEnv.CurrentServer + _url;
			// Example: AppVer 1000 and OSType 1 give ver = 10001.
			_postParam[ "ver" ] = (NetEnv.AppVer*10)+NetEnv.OSType;
			_postParam[ "uid" ] = _currentUid ;
			if( _currentToken != null )
			{
				_postParam[ "tkn" ] = _currentToken;
			}

			if( NetEnv.ApiSendJsonAesEncrypt )
			{
				// The key slot current at send time is used, and the ciphertext is built only
				// once, so a later retry carries the same encryption even if the key slot has
				// changed since.
				string json = Util.JsonTextEncode( _postParam );
				byte[] decryptedBytes = System.Text.Encoding.UTF8.GetBytes( json );
				byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes( NetEnv.CurrentApiKey );
				byte[] keyIVBytes = System.Text.Encoding.UTF8.GetBytes( NetEnv.CurrentApiKeyIV );
				byte[] encryptedBytes = Util.EncryptByte(  keyBytes , keyIVBytes, decryptedBytes );
				_requestPostParam[ "prm" ] = Convert.ToBase64String( encryptedBytes );
			}
			else
			{
				_requestPostParam[ "prm" ] =  _postParam;
			}

			_dbNetWaitUserData = userData;
			_dbNetWaitDelegate = requestCallback;

			WWWExObject obj = WWWExObject.Factory();
			obj.RequestAsync( _requestUrl, _requestPostParam, RequestAsyncCallback, this , NetEnv.RequestTimeOutSec);

		}
		
		private void RequestAsyncCallback(NetLib.Enum.ResponseCode response, WWWExObject wwwObj, object userData)
		{
			// ReqBase is not a MonoBehaviour, so it borrows SceneManager.Instance to run the
			// coroutine.
			SceneManager.Instance.StartCoroutine( RequestAsyncCallbackRoutine(response,  wwwObj, userData ));
		}
		private IEnumerator RequestAsyncCallbackRoutine(NetLib.Enum.ResponseCode response, WWWExObject wwwObj, object userData)
		{
			ReqBase reqBase = (ReqBase) userData;
			if( response != NetLib.Enum.ResponseCode.Success )
			{
				Debug.Log( "<color=red>DB UpdateError:</color> code=" + response );
				// Reset before the dialog so that only a retry chosen inside ErrorResponseCode
				// keeps the request alive; otherwise the caller gets Error and _data is dropped.
				_requestRetryMode = false;

				yield return SceneManager.Instance.StartCoroutine( ErrorResponseCode( response ) );

				if( !_requestRetryMode )
				{
					if( _dbNetWaitDelegate != null )
					{
						_dbNetWaitDelegate( NetLib.Enum.ResponseCode.Error, reqBase , reqBase._dbNetWaitUserData );
					}
					_data = null;
				}
			}
			else
			{
				_data = Util.JsonTextDecode( wwwObj.GetResponseText() );
				if( NetEnv.ApiRecvJsonAesDecrypt )
				{
					int currentKeyNum = NetEnv.CurrentApiKeyNum;
					Dictionary<string,object> tmpJsonDecode = null;
					// Tries each key slot from the current one upward; the global CurrentApiKeyNum
					// is set before each attempt, so on success it stays on the slot that worked
					// and later sends use it. Example: starting at 1, with slots 1 and 2 failing
					// and 3 working, CurrentApiKeyNum ends at 3; if slot 3 fails too, _data
					// becomes null.
					for( int i = NetEnv.CurrentApiKeyNum; i <  NetEnv.API_AES_KEYNUM; i++ )
					{
						NetEnv.CurrentApiKeyNum = currentKeyNum;
						
						// 復号化に成功したらokとする.
						bool bOK = true;
						try{
							byte[] bytes = Convert.FromBase64String( (string)_data[ "prm" ] );
							byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes( NetEnv.CurrentApiKey );
							byte[] keyIVBytes = System.Text.Encoding.UTF8.GetBytes( NetEnv.CurrentApiKeyIV );
							byte[] decryptedBytes = Util.DecryptByte(  keyBytes , keyIVBytes, bytes );
							
							string jsonString = System.Text.Encoding.UTF8.GetString(decryptedBytes);
							tmpJsonDecode = Util.JsonTextDecode( jsonString );
							if( tmpJsonDecode == null )
							{
								bOK = false;
							}
							
						}
						catch
						{
							bOK = false;
						}
						// A decrypt that happens to succeed with a wrong key is still rejected
						// unless it parses to an object carrying "rst".
						if( bOK && tmpJsonDecode.ContainsKey( "rst" )==false  )
						{
							bOK = false;
						}
						if( bOK )
						{
							_data = tmpJsonDecode;
							break;
						}
						else
						{
							currentKeyNum++;
							if( currentKeyNum >= NetEnv.API_AES_KEYNUM )
							{
								_data = null;	// どの鍵でも復号できなかった
								break;
							}
						}
					}
				}
				else
				{
					_data = (Dictionary<string,object>) _data[ "prm"] ;
				}
				

				// api の応答から共通項目を得る.
				if( _data != null && _data.ContainsKey( "rst" ) )	_commonResponse.serverResultCode = (int) (long) _data[ "rst" ];
				else								_commonResponse.serverResultCode = 2;

				// A missing "rst" or "det" falls back to 2, and a missing "tm" to local time,
				// which makes the time difference below about zero.
				if( _data != null && _data.ContainsKey( "det" ) )	_commonResponse.serverDetailCode = (int) (long) _data[ "det" ];
				else									_commonResponse.serverDetailCode = 2;

				if( _data != null && _data.ContainsKey( "tm" ) )	_commonResponse.time = DateTime.Parse( (string) _data[ "tm" ] );
				else										_commonResponse.time = DateTime.Now;

				Debug.Log( "api server response code=" +  _commonResponse.serverResultCode + " det=" +  _commonResponse.serverDetailCode );
				// Example: a server clock 5 seconds ahead gives a difference of +5 s, which
				// Util.NowTime adds to local time.
				Util.LocalServerTimeDiff = _commonResponse.time - DateTime.Now;

				if( _data != null && _data.ContainsKey( "tkn" ) )
				{
					_currentToken = (string) _data[ "tkn" ];
				}
				
				_requestRetryMode = false;
				// サーバーの詳細コードのエラー処理を行う.
				if( _commonResponse.serverDetailCode > (int)NetLib.Enum.ResponseCode.Success )
				{
					yield return SceneManager.Instance.StartCoroutine( ErrorServerDetail( _commonResponse.serverDetailCode ) );
				}				
				
				if( !_requestRetryMode )
				{
					// CallAfterUpdate runs only for a Success detail code, but the delegate below
					// reports Success whenever _data is non-null, whatever the detail code;
					// ErrJsonDecode marks a reply no key slot could decode.
					if( _commonResponse.serverDetailCode == (int)NetLib.Enum.ResponseCode.Success && _data != null )
					{
						CallAfterUpdate();
					}

					if( _dbNetWaitDelegate != null )
					{
						if( _data == null )
						{
							_dbNetWaitDelegate( NetLib.Enum.ResponseCode.ErrJsonDecode, reqBase, reqBase._dbNetWaitUserData );
						}
						else
						{
							_dbNetWaitDelegate( NetLib.Enum.ResponseCode.Success, reqBase , reqBase._dbNetWaitUserData );
						}
					}
				}
			}
			// While a retry is pending the request stays in Request state, so ReqManager keeps it
			// active and RequestAsync turns away a new send.
			if( !_requestRetryMode )
			{
				_state = State.Done;
				_postParam = null;
			}

			// Each WWWExObject serves one transfer; a retry makes a new one, and this one is
			// destroyed either way.
			GameObject.Destroy( wwwObj.gameObject );
		}
		
		private IEnumerator ErrorResponseCode( NetLib.Enum.ResponseCode responseCode )
		{
			_dialogOpen = false;
			
			switch( responseCode )
			{
			case NetLib.Enum.ResponseCode.RequestTimeout :
				// The counter is only ever incremented, so each request object gets ApiRetryNum
				// silent retries over its life (three by default); the next timeout opens the
				// retry dialog.
				if( _requestTimeoutRetryCount < NetEnv.ApiRetryNum )
				{
					// リトライ回数未満であるなら、何も表示しないでリトライを行う.
					_requestTimeoutRetryCount ++;
					ErrorDialogCallback_Retry( SystemUIDialog.BUTTON.YES );
				}
				else
				{
					_dialogOpen = true;
					SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.YESNO , SystemUIDialog.POSITION.TOP_CENTER ,"通信エラーです。リトライしますか？", "通信エラー", new DialogCallBack( ErrorDialogCallback_Retry ) ,true );
				}
				break;
			default :
				_dialogOpen = true;
				SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.YESNO , SystemUIDialog.POSITION.TOP_CENTER ,"通信エラーです。リトライしますか？", "通信エラー", new DialogCallBack( ErrorDialogCallback_Retry ) ,true );
				break;
			}

		
			// A silent retry clears _dialogOpen itself, so this loop waits only while a dialog is
			// up.
			while( _dialogOpen )
			{
				yield return null;
			}
		}
		
		private IEnumerator ErrorServerDetail( int code )
		{
			_dialogOpen = false;
			bool gotoTitle = false;
			bool gotoUpdate = false;
			switch( code )
			{
			case 15100 :
				// 原因不明のエラー.
				_dialogOpen = true;
				SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.OK , SystemUIDialog.POSITION.TOP_CENTER ,
				                                                "データが壊れた可能性があります。", "原因不明のエラー",
				                                                (SystemUIDialog.BUTTON button) =>{ _dialogOpen = false; }, true );
				gotoTitle = true;
				break;
			case 15200 :
				// バージョンアップのお願い.
				_dialogOpen = true;
				SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.OK , SystemUIDialog.POSITION.TOP_CENTER ,
				                                                "アプリケーションをアップデートしてください。", "バージョンアップのお願い",
				                                                (SystemUIDialog.BUTTON button) =>{ _dialogOpen = false; }, true );
				gotoUpdate = true;
				gotoTitle = true;
				break;
			case 19000 :
				// アプリチェック.
				NetEnv.CurrentServerType = NetEnv.ServerType.AppCheck;
				_requestUrl = NetEnv.CurrentServer + _url;		// url 修正して、
				ErrorDialogCallback_Retry( SystemUIDialog.BUTTON.YES );	// 再実行させる.
				break;
			case 19900 :
				// サービス終了.
				_dialogOpen = true;
				SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.OK , SystemUIDialog.POSITION.TOP_CENTER ,
				                                                "サービスは終了しました。", "サービス終了",
				                                                (SystemUIDialog.BUTTON button) =>{ _dialogOpen = false; }, true );
				gotoTitle = true;
				break;
			case 20000 :
				// サーバーメンテナンス.
				_dialogOpen = true;
				SystemManager.Instance.gSystemDialog.OpenDialog( "Window01" , SystemUIDialog.TYPE.OK , SystemUIDialog.POSITION.TOP_CENTER ,
				                                                "ただいまサーバーメンテナンス中です。\nしばらくしてからご利用ください。", "サーバーメンテナンス中",
				                                                (SystemUIDialog.BUTTON button) =>{ _dialogOpen = false; }, true );
				gotoTitle = true;
				break;
			case 50000:
				break;
			default :
				break;
			}
			
			while( _dialogOpen )
			{
				yield return null;
			}
			if( gotoUpdate )
			{
				Net.SD_VersionUpAddress dtAdd = Net.DBManager.Instance.GetSD( Net.DBManager.SDDef.VersionUpAddress )  as Net.SD_VersionUpAddress ;
				Application.OpenURL( dtAdd.GetText(0) );
			}
			if( gotoTitle )
			{
				ErrorDialogCallback_Retry( SystemUIDialog.BUTTON.NO );
			}
		}
		
		// ダイアログからリトライを促されたコールされる.
		private void ErrorDialogCallback_Retry( SystemUIDialog.BUTTON pressButton )
		{
			// Yes resends the stored body to _requestUrl through a fresh WWWExObject; No turns
			// retry mode off and goes to the title scene.
			if( pressButton == SystemUIDialog.BUTTON.YES )
			{
				_requestRetryMode = true;	// リトライ処理中はtrueを入れておく.
				WWWExObject obj = WWWExObject.Factory();
				obj.RequestAsync( _requestUrl, _requestPostParam, RequestAsyncCallback, this , NetEnv.RequestTimeOutSec );
			}
			else
			{
				_requestRetryMode = false;
				SceneManager.GoToTitle();
			}
			_dialogOpen = false;
		}

		// サーバに問い合わせが返って来た時にコールされる関数.
		virtual protected void CallAfterUpdate()
		{
		}

		// サーバに問い合わせる前にコールされる関数.
		virtual protected void CallBeforeUpdate()
		{
		}
	};
}
