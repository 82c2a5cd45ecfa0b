/*
 * Connects this component to the ChartboostSDK's static rewarded-video events: SetupDelegates
 * subscribes the handlers from Start, and OnDestroy removes them. InitChartboost sets the user id
 * as the SDK custom id and pre-caches a video for MainMenu. When a video is displayed, the BGM
 * stops and an ApiAdRequest fetches an ad id. When the video completes, a coroutine sends that id
 * with an ApiAd request, waits for the reply, and shows a reward dialog on success. Closing the
 * video restarts the result BGM, and an optional hide button follows whether a rewarded video is
 * available.
 */
using System;
using UnityEngine;
using System.Collections;
using Net;

public class SetChartBoost : MonoBehaviour
{
	/// <summary>
	/// Set only through RegHideButton and may stay null, so every use checks for null first.
	/// </summary>
	private GameObject _hideButton;
	/// <summary>
	/// Created in didDisplayRewardedVideo and read in RequestAdCallBack, so a display event must
	/// come before the completion event.
	/// </summary>
	private ApiAdRequest apiAdRequest;
    /// <summary>
    /// Returned from shouldDisplayRewardedVideo and never changed here, so the SDK is always
    /// allowed to show a video.
    /// </summary>
    private bool showRewardedVideo = true;

    // Use this for initialization
    void Start()
    {
        // delegateを合わせる
        SetupDelegates();
    } // start

    public void cacheRewardedVideo(ChartboostSDK.CBLocation location)
    {
        ChartboostSDK.Chartboost.cacheRewardedVideo(location);
    }

    /// <summary>
    /// Each += here has a matching -= in OnDestroy; a handler added to one list must also be added
    /// to the other.
    /// </summary>
    private void SetupDelegates()
    {
        // Listen to all impression-related events
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        ChartboostSDK.Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        ChartboostSDK.Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        ChartboostSDK.Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		ChartboostSDK.Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		ChartboostSDK.Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
    }

    // SDK の知らせは静的なので、壊れたあとに届かないよう外す
    void OnDestroy()
    {
        ChartboostSDK.Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        ChartboostSDK.Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        ChartboostSDK.Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        ChartboostSDK.Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        ChartboostSDK.Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        ChartboostSDK.Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        ChartboostSDK.Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        ChartboostSDK.Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
    }

	/// <summary>
	/// ChartboostSDKの設定
	/// </summary>
	public void InitChartboost()
	{
        // user_id設定
        DD_UserData userDD = DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData;
        // If the user data is not loaded, no custom id is set, but caching below still runs.
        if(userDD!=null){
            ChartboostSDK.Chartboost.setCustomId(userDD.GetParam().user_id);
        }

        // 動画の再生をキャッシュリクエストで先読み
        ChartboostSDK.Chartboost.cacheRewardedVideo(ChartboostSDK.CBLocation.MainMenu);

    } // InitChartboost

    void didFailToLoadRewardedVideo(ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error)
    {
    }

    void didDismissRewardedVideo(ChartboostSDK.CBLocation location)
    {
    }

	void didCloseRewardedVideo(ChartboostSDK.CBLocation location)
	{
        Debug.Log("OSR didCloseRewardedVideo");

		// filter,marioの場合はBGMがなくなるので復活処理を行う.
		// RESULTのBGM
		SoundManager.PlayBGM(BgmNo.OSRM_BGM_10_RESULT);
	}

    void didClickRewardedVideo(ChartboostSDK.CBLocation location)
    {
    }

    void didCacheRewardedVideo(ChartboostSDK.CBLocation location)
	{
    }

    /// <summary>
    /// The SDK calls this before showing a video; returning false would stop that video from being
    /// shown.
    /// </summary>
    bool shouldDisplayRewardedVideo(ChartboostSDK.CBLocation location)
	{
        return showRewardedVideo;
    }

    void didDisplayRewardedVideo(ChartboostSDK.CBLocation location)
    {
        // The request's callback only logs the result; its Return_AdId is read later, when the
        // video completes.
        Debug.Log("OSR didDisplayRewardedVideo");

		// この動画再生後にリクエストが発せられていない場合は相手が動画再生前に
		// 通信を切断したことが考えられる
		// RequestAdを呼び出しておく
		apiAdRequest = new ApiAdRequest();

		// App Ad Request
		apiAdRequest.RequestAsync(
			delegate(NetLib.Enum.ResponseCode res, NetLib.ReqBase dbBase, System.Object userData)
			{
                Debug.Log("==OSR didDisplayRewardedVideo ApiAdRequest res=" + res);
                Debug.Log("==OSR didDisplayRewardedVideo apiAdRequest.Return_AdId=" + apiAdRequest.Return_AdId);

                // On failure only an error is logged, and Return_AdId keeps whatever value the
                // request left in it.
                if (res != NetLib.Enum.ResponseCode.Success)
                {
					Debug.LogError("==OSR didDisplayRewardedVideo FAIL");
					return;
                }
            });

		// BGM止める
		SoundManager.StopBGM();

	}

    void didCompleteRewardedVideo(ChartboostSDK.CBLocation location, int reward)
    {
		// Runs as a coroutine so it can yield every frame until the server answers.
		StartCoroutine(RequestAdCallBack());
    }

	IEnumerator RequestAdCallBack()
	{
        Debug.Log("==OSR didCompleteRewardedVideo START");

        // The hide button is hidden as soon as a video has finished.
        if (_hideButton != null && _hideButton.activeSelf)
        {
            _hideButton.SetActive(false);
        }

        // An empty id means the display-time request gave nothing to report, so no reward request
        // is sent.
        if (apiAdRequest.Return_AdId.Length > 0)
		{
		    bool end = false;

			ApiAd apiAd = new ApiAd();
			apiAd.RequestAdType = 1; // 動画
			apiAd.RequestAdId = apiAdRequest.Return_AdId;

            Debug.Log("==OSR didCompleteRewardedVideo apiAdRequest.Return_AdId=" + apiAdRequest.Return_AdId);

			// Shows the connecting indicator; the callback turns it off first, on both success and
			// failure.
			SystemManager.Instance.gSystemConnecting.EnableDisplay(true);
		    
			apiAd.RequestAsync(
				delegate (NetLib.Enum.ResponseCode res, NetLib.ReqBase dbBase, System.Object userData)
				{
					SystemManager.Instance.gSystemConnecting.EnableDisplay(false);

				    Debug.Log("==OSR didCompleteRewardedVideo() serverDetailCode=" + dbBase.ReturnResponse.serverDetailCode);

				    // A non-zero serverDetailCode means the server did not grant the reward; it is
				    // only logged and no dialog opens.
				    if (dbBase.ReturnResponse.serverDetailCode != 0)
					{
						Debug.LogError("==OSR didCompleteRewardedVideo() serverDetailCode=" + dbBase.ReturnResponse.serverDetailCode);

					}else{
						
						SystemManager.Instance.gSystemDialog.OpenDialog(
							"Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER,
							"報酬をもらいました。\nプレゼントBOXを確認してください。",
							string.Empty,
							delegate (SystemUIDialog.BUTTON button1)
							{
								return;
							});
					    
					}
					
					// Set on both branches so the wait loop below ends once any response arrives.
					end = true;

				    return;
				});

		    // モーダルダイアログを処理終了まで表示する.
		    while (end == false)
		    {
		        yield return null;
		    }

		}else{
			
			Debug.LogError("==OSR didCompleteRewardedVideo AdId is empty AdId=" + apiAdRequest.Return_AdId);

			yield return null;
		}
		
		Debug.Log("==OSR didCompleteRewardedVideo END");
        yield break;
    }

    /// <summary>広告非表示ボタン登録</summary>
    public void RegHideButton(GameObject buttonObj)
    {
        _hideButton = buttonObj;
    }

    /// <summary>報酬動画の有無から非表示ボタンを制御</summary>
    public void CheckEnableRewardVideo(ChartboostSDK.CBLocation location)
    {
        // The button is shown only when a video is cached for this location, and SetActive is
        // called only when the state actually changes.
        if (ChartboostSDK.Chartboost.hasRewardedVideo(location))
        {
            if (_hideButton != null && _hideButton.activeSelf == false)
            {
                _hideButton.SetActive(true);
            }
        }
        else
        {
            if (_hideButton != null && _hideButton.activeSelf == true)
            {
                _hideButton.SetActive(false);
            }
        }
    }
} // class
