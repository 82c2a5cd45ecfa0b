/*
 * Handles the account carry-over screen that signs in with Facebook on Android. Start shows either
 * the login or the carry-over button, depending on whether a session is already valid. The login
 * button starts the sign-in, whose result arrives through the session-opened and login-failed
 * events hooked in OnEnable, and these handlers swap the two buttons. GetMyFacebookID is a
 * coroutine that waits for the profile request and passes the user's id, or an empty string, to a
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Collections;

public class PasswordIssueController : MonoBehaviour
{
	// ボタン
	[SerializeField]
	private GameObject LoginButton;
	[SerializeField]
	private GameObject InheritButton;


	// 初期化終了
	private bool Initialized;

	// 戻るボタンを押した時のコールバック
	public void OnClickiBackButton()
	{
		// SE再生
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);

		SceneManager.NextScene("OSR_OtherMenu");
	}
	
	// ログインボタンを押した時のコールバック
	public void OnClickLoginButton()
	{
		// Sign-in completes asynchronously; the outcome comes back through the events subscribed
		// in OnEnable, not through a return value.
		FacebookAndroid.loginWithReadPermissions(new string[] {"public_profile", "user_friends"});
	}

	// 引継ぎボタンをクリックした時のコールバック
	public void OnClickInheritButton()
	{
		// コルーチン開始
		StartCoroutine ("Inherit");
	}

	// ログイン時のコールバック
	private void FacebookSessionOpenedEvent()
	{
		SystemManager.Instance.gSystemDialog.OpenDialog("Window03",
			SystemUIDialog.TYPE.OK,
			SystemUIDialog.POSITION.MIDDLE_CENTER,
			"Facebookにログインしました。",
			string.Empty,
			null,
			true);

		// ログインボタンを非表示にして、引継ぎボタンを表示
		LoginButton.SetActive(false);
		InheritButton.SetActive(true);
	}
	
	// ログイン失敗時のコールバック
	private void FacebookLoginFailedEvent(Prime31.P31Error error)
	{
		// ログインボタンを表示して、引継ぎボタンを非表示にして
		LoginButton.SetActive(true);
		InheritButton.SetActive(false);
	}

	// 引継ぎ処理
	private System.Collections.IEnumerator Inherit()
	{
		yield break;
	}

	// Facebookから自分のFacebookIDを取得する
	private System.Collections.IEnumerator GetMyFacebookID(System.Action<string> _callBack)
	{
		string facebookID = string.Empty;

		// 非同期待機用変数
		bool waiting = true;

		// Facebook SDKが初期化済みの場合
		if(FacebookAndroid.isSessionValid())
		{
			// Facebook SDK を使用して自分のユーザー情報を取得
			Facebook.instance.getMe(
				(string error, FacebookMeResult result) => {
					// An error leaves facebookID empty, so the callback receives an empty string
					// instead of an id.
					if( error != null ) {
						Debug.LogError( error );
					} else {
						Debug.Log( "自分自身のFacebookID：" + result.id );
						facebookID = result.id;
					}
					// Cleared in both branches so the wait loop below always ends once the request
					// answers.
					waiting = false;
				}
			);
		} else {
			// Without a valid session no request is made, and the callback receives an empty
			// string after the loop is skipped.
			waiting = false;
		}

		// 並列処理待機
		while(waiting)
		{
			// Polls the flag once per frame until the asynchronous profile request completes.
			yield return null;
		}
		
		// コールバック
		if(_callBack != null)
		{
			_callBack(facebookID);
		}
		
		yield break;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private IEnumerator Start()
	{
		//----------------------------------
		// Facebookの初期化
		//----------------------------------
		// 初期化済みの場合
		if(FacebookAndroid.isSessionValid())
		{
			LoginButton.SetActive(false);
			InheritButton.SetActive(true);
		}
		else
		{
			LoginButton.SetActive(true);
			InheritButton.SetActive(false);
		}

		// Waits one frame before marking initialization done; Update returns early until then.
		yield return null;

		// 初期化を終了
		Initialized = true;
		
		yield break;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if( !Initialized )
		{
			return;
		}
	}

	void OnEnable()
	{
		// Facebookのログイン状態が変化した時のイベント登録
		FacebookManager.sessionOpenedEvent += FacebookSessionOpenedEvent;
		FacebookManager.loginFailedEvent += FacebookLoginFailedEvent;
	}
	
	void OnDisable()
	{
		// イベントの登録解除
		FacebookManager.sessionOpenedEvent -= FacebookSessionOpenedEvent;
		// Unsubscribing matters because the events are static; a disabled or destroyed controller
		// would otherwise still receive them.
		FacebookManager.loginFailedEvent -= FacebookLoginFailedEvent;
	}
}
