/*
 * Shows the end-of-run result receipt and reports the run to the server. Start runs Facebook
 * friend fetch, friend registration and friend ranking in that order, then sends the battle result
 * through ApiBattleClear and polls an end flag until its callback fires. The returned money and
 * bonus, plus local user data, fill the display fields, and Start sets initialized last.
 * testTypeWrite types those values in one character at a time, CountSkip fills them all at once,
 * and both end by calling StartRankUpEffect. The exit button shows an interstitial ad first,
 * unless this is the demo or the ad has already been shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ResultScreenController : MonoBehaviour
{
	[SerializeField]
	private Text Num;
	[SerializeField]
	private Text Text;
	[SerializeField]
	private Text Coins;
	[SerializeField]
	private Text Rate;
	[SerializeField]
	private Text Money;
	[SerializeField]
	private GameObject Mask;
	[SerializeField]
	private GameObject Best;
	[SerializeField]
	private CanvasGroup Receipt;
	[SerializeField]
	private Animation anim;
	[SerializeField]
	private GameObject MileageIcon;
	[SerializeField]
	private RankUpController RankUp;
	[SerializeField]
	private GameObject RewardVideoButton;

	/// <summary>
	/// Money the server added for this run (returnData.addMoney). It is the main receipt number, is
	/// compared with the previous high score and friends' scores, and goes into the SNS post text.
	/// </summary>
	private int price;
	private int coin;
	private int money;
	/// <summary>
	/// Server bonusSum, shown with the "{0:f}" format, which gives two decimals (1.5 becomes
	/// "1.50").
	/// </summary>
	private float rate;
	private bool isMileage;
	private bool isBest;
	/// <summary>
	/// Stays true until the ad's shown event fires, so the first exit press shows the interstitial
	/// and a later press leaves the scene.
	/// </summary>
	private bool isInterstitial = true;
	/// <summary>
	/// Set only at the very end of Start; CountSkip ignores taps until then because the display
	/// values are not loaded yet.
	/// </summary>
	private bool initialized;
	/// <summary>
	/// Start picks one entry at random as the receipt's proviso line for this result.
	/// </summary>
	private string[] Wording = new string[]{
		"おしり前ビーム発射口の清掃代", "マント（カシミア）クリーニング代","手袋（裏起毛）クリーニング代","ベルト(クロコダイル)クリーニング代",
		"診察代(おしりレントゲン検査)", "診察代(おしりMRI検査)", "治療費(イルカセラピー)", "治療費(乗馬セラピー)", "ボディケア料(おしり鍼灸治療)",
		"ボディケア料(おしり酸素カプセル)", "老眼鏡修理代", "世田谷区悪い人退治助成費", "世田谷区おしり前組合助成費", "交通費(世田谷区コミュニティバス)",
		"消耗品費(前おしり専用軟膏)", "給料(おしり前業務基本給)", "通信費(悪い人組合への退治申請)", "おしり前ビーム燃料(プロパン)代", "資格手当(二級おしり前ビーム士)",
		"資格手当(二級悪い人退治士)"
	};
	private string Proviso = string.Empty;
	/// <summary>
	/// GetFriends sets this when at least one friend was read. SetFriends, GetRanking and
	/// CheckRankingUpdate clear it on failure or when no friend was overtaken. It gates those steps
	/// and StartRankUpEffect.
	/// </summary>
	bool DispRankUpEffect = false;
	private SetChartBoost _setChartBoost;

	/// <summary>
	/// Friend id/name pairs that SetFriends sends to the server; filled by GetFriends.
	/// </summary>
	List<Net.ApiFacebookSetFriend.RequestData> friendList = null;
	Net.ApiFriendRanking.RankingRecord[] rankingRecords = null;
	/// <summary>
	/// GetFriends puts the player's own Facebook id at index 0, then the friends' ids.
	/// CheckRankingUpdate loads the player's face from index 0.
	/// </summary>
	List<string> FaceBookID = new List<string>();

	/// <summary>
	/// おしり前スコアセーブ。成績送信の代わりを行う。
	/// </summary>
	void Save()
	{
		// Scores are stored locally only when verification reports no error.
		if (!Stage_Result_Data_Verif.Instance.IsVerifyError())
		{
			UserData.SaveScore(
				Stage_Result_Data.noOfCoinsCollected,
				Stage_Result_Data.noOfUseBomb,
				Stage_Result_Data.noOfUseMaxBomb,
				(int)OptionSelectController.selectOption1,
				(int)OptionSelectController.selectOption2,
				Stage_Result_Data.clearStage,
				Stage_Result_Data.noOfMaxClimaxCombo);
		}
	}

	void Awake()
	{
		// Hidden from the start; RegHideButton hands the button to SetChartBoost, which decides
		// later whether it shows.
		RewardVideoButton.SetActive(false);
	
		// Find returns null when no object has this name. The reward button then stays hidden and
		// no Chartboost call is made.
		GameObject chartBoost = GameObject.Find("Chartboost");
		if( chartBoost != null )
		{
			_setChartBoost = chartBoost.GetComponent<SetChartBoost>();
			_setChartBoost.RegHideButton( RewardVideoButton );
			_setChartBoost.cacheRewardedVideo( ChartboostSDK.CBLocation.MainMenu );
			CheckEnableRewardVideo();
		}
	}
	// Use this for initialization
	IEnumerator Start()
	{
		// The connecting indicator stays up through all the network steps and is hidden in the
		// battle-clear callback.
		SoundManager.PlayBGM(BgmNo.OSRM_BGM_10_RESULT, 0);
		SystemManager.Instance.gSystemConnecting.EnableDisplay();

		//先にAPIをコールして、正常終了すれば結果を表示します。
		//終了してからゆっくり表示していきます。

		yield return StartCoroutine(GetFriends());
		// The order matters: GetFriends fills friendList and sets DispRankUpEffect, which
		// SetFriends needs. GetRanking then reads the ranking built from that registration.
		yield return StartCoroutine(SetFriends());
		yield return StartCoroutine(GetRanking());

		//ランキング取得前にスコアを保存できないので、api成功後にスコアを保存
		Net.DD_UserData.Param ud = Net.DD_UserData.GetUserData(); // high score取得のために、前ローカルデータを取っておく。
		// Captured before the battle-clear request; isBest later compares this run's price against
		// it.
		int old_hscore = ud.highScore_money;

		bool end = false;
		Net.ApiBattleClear api = new Net.ApiBattleClear();
		api.RequestScore = Stage_Result_Data.noOfCoinsCollected;
		api.RequestUseBomHalf = Stage_Result_Data.noOfUseBomb;
		api.RequestUseBomMax = Stage_Result_Data.noOfUseMaxBomb;

		// Each chosen option character is sent as its enum value plus 2 (value 1 is sent as 3).
		// NONE slots are skipped, and when both are NONE, RequestOptionChara is left unset.
		if (OptionSelectController.selectOption1 != ActorOption.option_character.NONE || OptionSelectController.selectOption2 != ActorOption.option_character.NONE)
		{
			List<int> op_list = new List<int>();
			if (OptionSelectController.selectOption1 != ActorOption.option_character.NONE)
			{
				op_list.Add((int)OptionSelectController.selectOption1 + 2);
			}
			if (OptionSelectController.selectOption2 != ActorOption.option_character.NONE)
			{
				op_list.Add((int)OptionSelectController.selectOption2 + 2);
			}
			api.RequestOptionChara = op_list;
		}

		if (PlayerPrefs.GetInt("DebugQuickEnd") == 1)
		{
			// 速攻終了後のリザルト画面で、terminateダイアログのYESを押してしまうのを防ぐ。
			PlayerPrefs.DeleteKey("DebugQuickEnd");
			api.RequestClearStage = 12; // いきなり"結果発表"を送る
		}
		else
		{
			api.RequestClearStage = Stage_Result_Data.clearStage;
		}
		api.RequestDyingComboMax = Stage_Result_Data.noOfMaxClimaxCombo;
		// 検証ツールへの値送信
		bool error = Stage_Result_Data_Verif.Instance.IsVerifyError();
		// The ban flag is raised only outside the demo and only when verification failed.
		if (!MainSystem.Instance.IS_DEMO && error)
		{
			Debug.LogError("VERYFY_ERROR!!!");
			api.RequestBN = 1; // ban flag on !
		}
		else
		{
			api.RequestBN = 0;
		}

		// The callback runs later. It hides the indicator, saves locally on a failed response, and
		// sets end, which the loop below polls once per frame.
		api.RequestAsync(
			delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, System.Object userData)
			{
				SystemManager.Instance.gSystemConnecting.EnableDisplay(false);
				if (result != NetLib.Enum.ResponseCode.Success)
				{
					// terminate でもセーブするので、こちらのセーブが二重セーブになる可能性がある。
					// 重複IDを上書きするだけなので、安全である。
					if (!error) Save();  // おしり前スコアセーブ。成績送信の代わりを行う。
				}
				end = true;
			},
			null);

		while (!end)
		{
			yield return null;
		}

		// Read only after end is set, so the response has arrived.
		price = api.returnData.addMoney;

		// Runs after price is known, because the ranking check compares price with friends'
		// scores.
		yield return StartCoroutine(CheckRankingUpdate());

		coin = Stage_Result_Data.noOfCoinsCollected;
		ud = Net.DD_UserData.GetUserData(); //基本ローカルに保存したものであるので、それ程時間はかからないと仮定。
		money = ud.money; // ローカルに保存したデンを取ってくる。
		rate = api.returnData.bonusSum;
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Length-1.
		Proviso = Wording[UnityEngine.Random.Range(0, Wording.Length)];
		// A mileage bonus counts only from 0.01 up; 0.005 shows no mileage icon.
		isMileage = api.returnData.mileageBonus >= 0.01f;
		// A new best is strictly greater: price 500 against an old high score of 500 is not best.
		isBest = price > old_hscore;

		anim.enabled = true;
		anim.Play();
		// Loads the interstitial and attaches its event handlers; OnDestroy detaches the same
		// handlers.
		SetNend();

		// Without a valid Facebook session, the Facebook button is greyed out and disabled.
		if (!FacebookAndroid.isSessionValid())
		{
			// Submitボタンはセッションが無効なら押せないようにしておく
			transform.FindChild("Receipt/FbButton").GetComponent<Image>().color = Color.gray;
			transform.FindChild("Receipt/FbButton").GetComponent<Button>().enabled = false;
		}

		//検証終了したので。
		Stage_Result_Data_Verif.Instance = null;

		// デモは共有以外はやらないで良い
		if (MainSystem.Instance.IS_DEMO)
		{
			transform.FindChild("Receipt/FbButton").GetComponent<Image>().color = Color.gray;
			transform.FindChild("Receipt/FbButton").GetComponent<Button>().enabled = false;
			transform.FindChild("Receipt/TwitterButton").GetComponent<Image>().color = Color.gray;
			transform.FindChild("Receipt/TwitterButton").GetComponent<Button>().enabled = false;
		}

		// From here CountSkip can run.
		initialized = true;
	}
	
	void CheckEnableRewardVideo()
	{
		if( !MainSystem.Instance.IS_DEMO )
		{
			// Skipped in the demo, so no reward-video check runs there.
			_setChartBoost.CheckEnableRewardVideo( ChartboostSDK.CBLocation.MainMenu );
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Timeline of the receipt: each StringSplit is started and not awaited, so typing overlaps the
	/// next wait. For example, a five-digit coin count types for 0.5 s inside the following 1 s
	/// wait. The mileage icon adds 0.25 s and a new best adds 1 s. Texts are appended to, so the
	/// fields must start empty.
	/// </summary>
	public IEnumerator testTypeWrite()
	{
		yield return new WaitForSeconds(1f);
		StartCoroutine(StringSplit(coin.ToString(), Coins));

		yield return new WaitForSeconds(1f);
		if (isMileage)
		{
			SoundManager.PlaySEWithSeNo(SeNo._40_TYPE);
			MileageIcon.SetActive(true);
			yield return new WaitForSeconds(0.25f);
		}
		StartCoroutine(StringSplit(string.Format ("{0:f}", rate), Rate));

		yield return new WaitForSeconds(1f);
		StartCoroutine(StringSplit(price.ToString(), Num));

		yield return new WaitForSeconds(1f);
		SoundManager.PlaySEWithSeNo(SeNo._16_RESULT_REGISTER);
		if (isBest)
		{
			Best.SetActive(true);
			yield return new WaitForSeconds(1f);
		}
		StartCoroutine(StringSplit(Proviso, Text));

		yield return new WaitForSeconds(1.5f);
		StartCoroutine(StringSplit(money.ToString(), Money));

		yield return new WaitForSeconds(1f);
		// Removing the mask ends the typing sequence before the rank-up effect starts.
		Mask.SetActive(false);
		
		StartRankUpEffect();
	}

	/// <summary>
	/// Appends one character every 0.1 s with a typing sound; an empty string yields no frames and
	/// adds nothing.
	/// </summary>
	IEnumerator StringSplit(string temp,Text text)
	{
		for (int i = 0; i < temp.Length; i++)
		{
			text.text += temp.Substring(i, 1);
			SoundManager.PlaySEWithSeNo(SeNo._40_TYPE);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void OnPressedButtonExit()
	{
		// A press after the ad's shown event has fired (or any press in the demo) takes the else
		// branch and leaves the scene.
		if (!MainSystem.Instance.IS_DEMO && isInterstitial)
		{
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
			NendUnityPlugin.AD.NendAdInterstitial.Instance.Show();
		}
		else
		{
			SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
			// User data is saved before the scene change so the friend comment and profile comment
			// persist.
			UserData.Instance.SetFriendComment();
			UserData.SaveUserData();
			
			SetMyProfileComent();
			// The tutorial flag is written only the first time a game ends.
			if( !TutorialWindowController.GetTutorialFlag( TutorialWindowController.TutorialKind.GameEnd ) )
				TutorialWindowController.SetTutorialFlag( TutorialWindowController.TutorialKind.GameEnd );
			if (MainSystem.Instance.IS_DEMO)
			{
				SceneManager.NextScene("OSR_EndingDemo", true);
			}
			else
			{
				SceneManager.NextScene("OSR_HomeMenu", true); // ホームに戻る
			}
		}
	}
	
	public void OnClickChartBoost()
	{
		// Plays a rewarded video at the MainMenu location, the same location cached in Awake.
		ChartboostSDK.Chartboost.showRewardedVideo(ChartboostSDK.CBLocation.MainMenu);
	}

	/// <summary>
	/// Facebookにログイン済みであれば投稿確認ウィンドウを表示
	/// </summary>
	public void OnClickFacebookButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		// The post text is the image URL, this run's price, the title, a site link and an account
		// handle. Without a valid session, only the sound effect plays.
		string imageURL = NetLib.NetEnv.CurrentServer + "html/Osirius.jpg";
		string comment	= imageURL + "\n" + price.ToString() + "デンGET！このスコアに勝てるかな？" + "\n【おしり前マン～OSIRIUS～】" + "\n" + "http://www.game-site.example" + "\n" + "@game_official";

		if (FacebookAndroid.isSessionValid())
		{
			SnsContributionWindowController.Open(SnsContributionWindowController.TYPE.FACEBOOK, comment, false, FinishedContribute);
		}
	}

	public void OnClickTwitterButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);

		string imageURL = NetLib.NetEnv.CurrentServer + "html/Osirius.jpg";
		string comment	= imageURL + "\n" + price.ToString() + "デンGET！このスコアに勝てるかな？" + "\n【おしり前マン～OSIRIUS～】" + "\n" + "http://www.game-site.example" + "\n" + "@game_official" + "\n" + "#おしり前マン";
		// EscapeURL percent-encodes the newlines and Japanese text so the whole comment travels as
		// the single text parameter.
		Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(comment));
	}

	/// <summary>
	/// Skips the typing animation. Values are assigned outright instead of appended, and
	/// StopAllCoroutines halts testTypeWrite and any StringSplit still running, so they cannot add
	/// characters to the filled texts.
	/// </summary>
	public void CountSkip()
	{
		if (!initialized)
		{
			//初期化終段してません。
			return;
		}

		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		Coins.text = coin.ToString();
		Rate.text = string.Format ("{0:f}", rate);
		Num.text = price.ToString();
		Text.text = Proviso;
		Money.text = money.ToString();
		anim.Stop("AlphaAnimation");
		// Stopping the fade can leave the receipt partly transparent, so alpha is forced to full.
		Receipt.alpha = 1;
		
		MileageIcon.SetActive(isMileage);
		// The best mark and mileage icon are shown only for their flags, matching what the typing
		// sequence would have shown.
		Best.SetActive(isBest);
		Mask.SetActive(false);
		
		SoundManager.PlaySEWithSeNo(SeNo._16_RESULT_REGISTER);
		
		StopAllCoroutines();
		StartRankUpEffect();
	}

	private void SetNend()
	{
		// インタースティシャル広告を取得
		NendUnityPlugin.AD.NendAdInterstitial.Instance.Load("YOUR_NEND_API_KEY", "YOUR_NEND_SPOT_ID");

		// 広告のイベントハンドラを登録
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdShown += OnShowInterstitialAd;
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdClicked += OnClickInterstitialAd;
	}

	// 広告のイベントハンドラを外す (広告のインスタンスは画面より長く残る)
	void OnDestroy()
	{
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdLoaded -= OnFinishLoadInterstitialAd;
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdShown -= OnShowInterstitialAd;
		NendUnityPlugin.AD.NendAdInterstitial.Instance.AdClicked -= OnClickInterstitialAd;
	}

	/// <summary>
	/// インタースティシャル広告のロード完了イベントのリスナ
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="args">Arguments.</param>
	public void OnFinishLoadInterstitialAd(System.Object sender, NendUnityPlugin.AD.NendAdInterstitialLoadEventArgs args)
	{
		Debug.Log("広告のロード完了イベントを受け取りました。");
	}
	
	public void OnClickInterstitialAd(System.Object sender, NendUnityPlugin.AD.NendAdInterstitialClickEventArgs args)
	{
		Debug.Log("広告のクリックイベントを受け取りました。");
	}
	
	public void OnShowInterstitialAd(System.Object sender, NendUnityPlugin.AD.NendAdInterstitialShowEventArgs args)
	{
		Debug.Log("広告の表示イベントを受け取りました。");
		
		// Once shown, the next exit press goes straight to saving and the scene change.
		isInterstitial = false;
	}
	
	void SetMyProfileComent()
	{
		// 今回はスコアランキングだからスコアアップに設定
		UserData.Instance.LastPowerUp = 5;
		// LastPowerUp 5 is used as the index; Random.Range(0, 10) picks a comment index from 0 to
		// 9.
		UserData.Instance.MyComentIndex[UserData.Instance.LastPowerUp] = UnityEngine.Random.Range(0, 10);
	}
	
	/// <summary>
	/// Only a YES result from the posting window opens the completion dialog.
	/// </summary>
	void FinishedContribute(SystemUIDialog.BUTTON _button)
	{
		if (_button == SystemUIDialog.BUTTON.YES)
		{
			// 終了のダイアログを出す
 			SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.NONE, "投稿が完了しました。", "投稿完了");
		}
	}

	/// <summary>
	/// Shows the rank-up panel only when a friend was overtaken and the face images were loaded in
	/// CheckRankingUpdate.
	/// </summary>
	void StartRankUpEffect()
	{
		if( DispRankUpEffect )
		{
			RankUp.gameObject.SetActive(true);
			RankUp.Play();
		}
	}

	/// <summary>
	/// Does nothing for event stages or without a valid session. Otherwise it fetches friends, then
	/// the player's own profile inside that callback. end is set on the friends error path and
	/// after the profile callback whether or not it failed, so the wait loop below finishes.
	/// </summary>
	IEnumerator GetFriends()
	{
		//マダンマじゃないよね？
		if(Stage_Result_Data.IsEvent )
		{
			//イベントがマダンであったなら断っておく
			yield break;
		}
		
		//Facebookの情報があるかどうか
		bool isSession = FacebookAndroid.isSessionValid();
		if(isSession)
		{
			bool end = false;
			friendList = new List<Net.ApiFacebookSetFriend.RequestData>();
			
			//APIを呼んで、あった場合は、ランキングにSETして、真ん中くらいに自分を配置させる
			Facebook.instance.getFriends(
				(string error, FacebookFriendsResult result) =>
				{
					if (error != null)
					{
						end = true;
						Debug.LogError(error);
						return;
					}
					else
					{
						Facebook.instance.getMe(
							(string errorMe, FacebookMeResult resultMe) =>
							{
								if (errorMe != null)
								{
									Debug.LogError(errorMe);
								}
								else
								{
									FaceBookID = new List<string>();
									FaceBookID.Add(resultMe.id);
									
									//ローカルデータから取ってきてしまうと、アイコンを持っていなく、画像が真っ白くなるため、
									//Facebook側から情報を持ってくるようにした。
									for (int i = 0; i < result.data.Count; i++)
									{
										// APIにセットする友達情報
										Net.ApiFacebookSetFriend.RequestData friend = new Net.ApiFacebookSetFriend.RequestData(result.data[i].id, result.data[i].name);
										friendList.Add(friend);
										
										//順序は合っているかどうか、Face側から呼んでいるためシュアと思われるが
										//直接他のに渡して判断させたいので、このままにしておく
										FaceBookID.Add(result.data[i].id);
									}
									
									//本当に呼んでいるかどうかのチェック
									if (FaceBookID.Count > 1)
									{
										//さらに友達が一人以上であるかのチェック
										DispRankUpEffect = true;
									}
								}
								
								end = true;
								
								return;
							}
						);
					}
					
					return;
				}
			);
			
			while (!end)
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Registers the friend list with the server. A failed response saves the score locally and
	/// cancels the rank-up effect, which also makes GetRanking and CheckRankingUpdate skip.
	/// </summary>
	IEnumerator SetFriends()
	{
		//本当に呼んでいるかどうかのチェック
		if(!DispRankUpEffect)
			yield break;
		
		//Apiでランキング作成
		Net.ApiFacebookSetFriend apiSetFriend = new Net.ApiFacebookSetFriend();
		apiSetFriend.requestDataList = friendList;
		bool end = false;
		
		apiSetFriend.RequestAsync(
			delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, System.Object userData)
			{
				if (result != NetLib.Enum.ResponseCode.Success)
				{
					Save();
					DispRankUpEffect = false;
				}
				
				end = true;
				
				return;
			},
			null);
		
		while (!end)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Fetches the friend ranking. A failed response saves locally and cancels the rank-up; the
	/// records are kept for CheckRankingUpdate.
	/// </summary>
	IEnumerator GetRanking()
	{
		//本当に呼んでいるかどうかのチェック
		if(!DispRankUpEffect)
			yield break;
		
		Net.ApiFriendRanking apiFriendRanking = new Net.ApiFriendRanking();
		bool end = false;
		
		apiFriendRanking.RequestAsync(
			delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, System.Object userData)
			{
				if (result != NetLib.Enum.ResponseCode.Success)
				{
					Save();
					DispRankUpEffect = false;
				}
				
				//順位にしたがって並んでいるらしい
				rankingRecords = apiFriendRanking.returnData.records;
				
				
				end = true;
				
				return;
			},
			null);
		
		while (!end)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Walks the records from the top and stops at the record with id "0". The first friend whose
	/// score is below price is the one overtaken. Example: scores 900, 600, 300 with price 700 pick
	/// the 600 record.
	/// </summary>
	IEnumerator CheckRankingUpdate()
	{
		//本当に呼んでいるかどうかのチェック
		if(!DispRankUpEffect)
			yield break;
			
		
		//ヌルってるかどうか
		if(rankingRecords == null)
		{
			DispRankUpEffect = false;
			yield break;
		}
		
		Net.ApiFriendRanking.RankingRecord friendRec = null;
		
		//ランキング分回してあなたが何位かを調査する
		for (int i = 0; i < rankingRecords.Length; i++)
		{
			//おしり前さんは常にランキングの最下位にいるはずなので、それと比較するための
			if(rankingRecords[i].facebook_id =="0")
			{
				//このレコードが出たら、もうそこからは相手がいないので、もうまよわない
				break;
			}
			
			//相手のスコアと比較するので、i番目と比較させる
			if(price > rankingRecords[i].score)
			{
				//できたらば、保存しておいて、抜ける
				friendRec = rankingRecords[i];
				break;
			}
		}
		
		
		//自分より順位が下のフレンドがいたばあい
		if (friendRec != null)
		{
			// The player takes the overtaken friend's rank, and the friend is shown one place
			// lower.
			RankUp.SetRankData(0, friendRec.rank, price, UserData.Instance.FacebookName); //おしり前
			RankUp.SetRankData(1, friendRec.rank + 1, friendRec.score, friendRec.name); //相手の人
			// The face images are loaded before Start finishes, so the panel is ready when
			// StartRankUpEffect runs.
			yield return StartCoroutine(RankUp.SetRankFace(0,FaceBookID[0]));
			yield return StartCoroutine(RankUp.SetRankFace(1, friendRec.facebook_id));
		}
		else
		{
			// No friend with a lower score was found before the end marker, so no rank-up is
			// shown.
			DispRankUpEffect = false;
		}
	}
}
