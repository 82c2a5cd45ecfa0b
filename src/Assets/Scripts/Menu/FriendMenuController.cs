/*
 * Shows the friends the user owns one at a time in a three-image carousel. Start packs the owned
 * friends into ID, waits for their sprites to load, and then shows the friend at the static
 * selIndex. That display is the friend's name, dialogue typed out letter by letter, and the Ok
 * marker when a trade is possible. AnimationRight and AnimationLeft move index with wraparound,
 * clear the display and queue a slide animation. The public AnimationEnd then recentres the
 * carousel and shows the new friend. selIndex is static, so the position survives the scene change
 * to the trade menu and is reset to 0 by the back button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net;
using UnityEngine.UI;

public class FriendMenuController : MonoBehaviour {
	[SerializeField] Text Text;
	[SerializeField] 
	Text Name;//フレンドの名前
	[SerializeField] GameObject Image;
	[SerializeField] Image imageCenter;//１つ目フレンド絵
	[SerializeField] Image imageLeft;//左端フレンド絵
	[SerializeField] Image imageRight;//右端フレンド絵
	DD_UserHipFriend userHipFriend;//所持しているフレンドリスト
	[SerializeField]
	GameObject RightArrow;//右矢印
	[SerializeField] GameObject LeftArrow;//左矢印
	[SerializeField] FriendEventManager manager;
	[SerializeField] GameObject swap;//フレンド名に関わるもの
	[SerializeField] GameObject Ok;//交換出来るときだけ表示
	[SerializeField] TradeManager tradeMnager;

	FriendEventManager.FriendEventSetting[] setting;
	TradeManager.TradeSetting[] tradeSetting;
	int index=0;//今選んでいるフレンド配列
	/// <summary>
	/// Friend numbers of owned friends, packed from the front; only the first maxIndex entries are
	/// meaningful.
	/// </summary>
	int[] ID=new int [Defines.OsmFriendNum];//フレンドリスト配列
    /// <summary>
    /// Overwritten in Start by the count from CheckFriendNum.
    /// </summary>
    int maxIndex = 5;//フレンド数

    void Awake() {
		// Set in Awake, before Start runs; Start turns the loading display off only after the
		// sprites have loaded.
		SceneManager.IsContinueLoading =true;
	}

    IEnumerator Start()
	{
		//ユーザーが持っているフレンド情報
		userHipFriend = (DD_UserHipFriend)DBManager.Instance.GetDD(DBManager.DDDef.UserHipFriend);
		//フレンドの名前とコメントリスト
		setting = manager.GetEventSetting();
		//トレードしている情報
		tradeSetting = tradeMnager.GetTradeSetting();

		//フレンド数をチェック
		maxIndex = CheckFriendNum();

		int i=0;
		// selIndex is a position in the packed ID list, while idx is the friend number used to
		// index setting and tradeSetting.
		int idx = ID[selIndex];	// selectedが上書きされるとまずいため個数しらべてから再定義

		// Only owned friends' sprites are requested; for example, owning friends 0, 2 and 5 gives
		// list {0, 2, 5}.
		int[] list = new int[maxIndex];
		for(i=0; i<maxIndex; i++){
			list[i] = ID[i];
		}

		// Start pauses here until loading finishes, because CreateFriendList reads the sprites
		// through GetSprite.
		yield return StartCoroutine( FriendEventManager.LoadSprite( list ) );
		SystemManager.DispNowLoading(false);

		//右、中、左のアイコン
		CreateFriendList(selIndex);

		Name.text = setting[idx].name;				
		StartCoroutine(StringSplit(setting[idx].serifList,Text));

		Ok.SetActive(IsTrade(idx));
		// index holds the position in ID, not the friend number.
		index = selIndex;//現在見ているフレンドのIDからIndexに変更
	}

	void Update (){
	}

	#region メソッド
	/// <summary>
	/// フレンドアイコンセットする前に各1,2,3枚目の数字を決める
	/// </summary>
	/// <param name="cIdx">ゲームで出てくる一枚目のindex</param>
	void CreateFriendList(int cIdx){

		//一枚目
		var _Idx = cIdx;
		// The next position goes to imageLeft and the previous one to imageRight, both wrapping;
		// with maxIndex 3 and cIdx 2, left shows position 0 and right shows position 1.
		CreateSprite(imageCenter, _Idx);

		//2枚目
		_Idx = cIdx+1;
		if(_Idx>=maxIndex)_Idx=0;
		CreateSprite(imageLeft, _Idx);

		//3枚目
		_Idx = cIdx-1;
		if(_Idx<0)_Idx=maxIndex-1;
		CreateSprite(imageRight, _Idx);

	}

	/// <summary>
	/// フレンド数をチェック
	/// </summary>
	/// <returns>フレンド数</returns>
	int CheckFriendNum(){			
		var added = 0;
		for (int i = 0; i < Defines.OsmFriendNum; i++) {
			// The loop counter is the friend number, converted to a character number for the
			// ownership test.
			if (userHipFriend.IsFriend((int)Defines.FriendId2CharaNo(i))) {
				ID[added] = i;
				added ++;
				Debug.Log(i);
			}
		}

		return added;
	}

	/// <summary>
	/// フレンド数が追加される、もしくはnoviceの時、左右アイコンを表示しなくする
	/// </summary>
	void SetActiveArrow(){

		// Left arrow is hidden at the first position and right arrow at the last.
		bool flag = index == 0? false: true;
		LeftArrow.SetActive(flag);

		flag = index == maxIndex-1? false: true;
		RightArrow.SetActive(flag);

	}

	/// <summary>
	/// 文章最初から一字ずつ表示
	/// </summary>
	/// <returns>The split.</returns>
	/// <param name="message">表示する文章</param>
	/// <param name="text">Text.</param>
	IEnumerator StringSplit(string message, Text text) {  
		for(int i=0;i<message.Length;i++) {
			// Characters are appended to whatever text already holds, one every 0.05 seconds, so
			// the Text must be cleared before a new message starts.
			text.text +=message.Substring(i,1);//1つずつ足していく
			yield return new WaitForSeconds(0.05f);//0.05秒待つ
		}
	}
	#endregion

	#region イベント関数

	public void OnClickBackButton()
	{
		// Back resets the remembered position, so the next visit starts at the first friend.
		selIndex = 0;
		FriendEventManager.UnloadSprite();
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		SceneManager.NextScene("OSR_ClubMenu");
	}

	public void OnClickPresentButton()
	{
		// Keeps the position so the carousel reopens on this friend, and passes the friend number,
		// not the position, to the trade menu.
		selIndex = index;
		TradeMenuController.selID = ID[index];
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		SceneManager.NextScene("OSR_TradeMenu");
	}


	void AnimationRight()
	{
		index += 1;
		// Wraps past the end; with maxIndex 4, index 3 becomes 0.
		if(index > maxIndex - 1) index = 0;

		//		AnimationEndする前にと押されたときの処理
		//一体目のアイコン以外を表示しない
		StopAllCoroutines();
		Text.text = string.Empty;
		swap.SetActive(false);
		Ok.SetActive(false);
		// PlayQueued starts this clip only after the currently playing animation finishes.
		gameObject.GetComponent<Animation>().PlayQueued("StandUpRight");		
	}

	void AnimationLeft()
	{
		index -= 1;
		if(index < 0) index = maxIndex - 1;
		Debug.Log(index);


		//AnimationEndする前にと押されたときの処理
		//一体目のアイコン以外を表示しない
		StopAllCoroutines();
		Text.text = string.Empty;
		swap.SetActive(false);
		Ok.SetActive(false);
		gameObject.GetComponent<Animation>().PlayQueued("StandUpLeft");
	}

	public void AnimationEnd()
	{
		// The slide animation moved the carousel container; it returns to the origin before the
		// sprites are reassigned.
		Image.transform.localPosition = Vector3.zero;
		CreateFriendList(index);
		swap.SetActive(true);

		var idx = ID[index];
		Name.text = setting[idx].name;
		Ok.SetActive(IsTrade(idx));
		StartCoroutine(StringSplit(setting[idx].serifList,Text));
	}

	#endregion


	/// <summary>
	/// 交換ができるかどうかを調べるメソッドビュー側に渡す
	/// </summary>
	/// <returns><c>true</c> こうかん出来る, <c>false</c> 交換できない.</returns>
	bool IsTrade(int friendId){
		DD_UserCard _userCard = (DD_UserCard)DBManager.Instance.GetDD(DBManager.DDDef.UserCard);
		for(int i=0;i<TradeManager.RARITY_NUM;i++){
			// tradeSetting holds RARITY_NUM consecutive entries per friend; with a RARITY_NUM of
			// 5, friend 2 would use entries 10 to 14.
			int id =friendId*TradeManager.RARITY_NUM+i;
			TradeManager.TradeSetting setting = tradeSetting[id];
			var num = _userCard.GetBromideNum(setting.rarity, (int)Defines.FriendId2CharaNo(setting.friend));
			// Returns true as soon as the owned bromide count for any one rarity reaches that
			// entry's required num.
			if( num >= tradeSetting[id].num){
				return true;
			}	
		}
		return false;
	}

	//フレンドリストに表示する分のスプライト
	void CreateSprite(Image image, int index){

		// The carousel position is mapped through ID to the friend number that GetSprite expects.
		image.sprite = FriendEventManager.GetSprite(ID[index]);
	}

    /// <summary>
    /// Static, so the value persists across scene loads.
    /// </summary>
    static public int selIndex = 0;
}
