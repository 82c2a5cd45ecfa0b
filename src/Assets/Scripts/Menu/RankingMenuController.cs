/*
 * Builds the ranking screen's three tabs (world, friend and event) from server rankings. Start
 * shows the world tab and runs GetRankingData, which fetches world, then event, then friend data
 * one after another. Each fetch coroutine clears the shared isLoadCheck flag, and its network
 * callback sets it again, so the next fetch starts only after the previous callback has run. A
 * successful callback stores the response in a field and calls the matching Make…Ranking method,
 * which creates one Item row per record under the scroll view's Content child. Incomplete
 * responses set popup flags instead, which CheckPopup turns into a dialog for the open tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RankingMenuController : MonoBehaviour {

	/// <summary>
	/// Default number of rows requested for the world and event lists, and for the friend list in
	/// From mode.
	/// </summary>
	private const int RANK_MAX=100;

	private string Den = "デン";
	private int TopCount = RANK_MAX;
	private int FriendCount = RANK_MAX;
	private int EventCount = RANK_MAX;
	private int TopFrom = 1;
	private int FriendFrom = 1;
	private int EventFrom = 1;

	/// <summary>
	/// Applied to each ScrollRect's verticalNormalizedPosition when a list is built; 1.0 puts the
	/// view at the top of the content.
	/// </summary>
	private float listPos = 1.0f;

	private bool openWorld = true;

	[ SerializeField ]
	private GameObject World;
	[ SerializeField ]
	private GameObject Friend;
	[ SerializeField ]
	private GameObject Event;
	[ SerializeField ]
	private GameObject Item;

	[ SerializeField ]
	private GameObject WorldScroll;
	[ SerializeField ]
	private GameObject FriendScroll;
	[ SerializeField ]
	private GameObject EventScroll;

	[ SerializeField ]
	private GameObject FriendText;

	[ SerializeField ]
	private UnityEngine.UI.Text Serif;

	[ SerializeField ]
	private int MyRanking;

	/// <summary>
	/// From requests ranks starting at the matching *From field. MyCenter is set by the my-rank
	/// button, and the world and event lists are built in that mode only when the response carries
	/// the player's own record.
	/// </summary>
	private Net.ApiWorldRanking.RankType TopRankType = Net.ApiWorldRanking.RankType.From;
	private Net.ApiFriendRanking.ReturnData.RankType FriendRankType = Net.ApiFriendRanking.ReturnData.RankType.From;
	private Net.ApiWorldRanking.RankType EventRankType = Net.ApiWorldRanking.RankType.From;
	private Net.ApiWorldRanking.ReturnData returnWorldRanking = null;
	private Net.ApiFriendRanking.RankingRecord[] recordFriendRanking = null;
	private Net.ApiWorldRanking.ReturnData returnEventRanking = null;
	private List<string> FaceBookID;

	/// <summary>
	/// Set by the fetch callbacks and read by CheckPopup. The MyRank flags mean records came back
	/// without the player's own record in MyCenter mode. The UnReg flags mean no records came back.
	/// </summary>
	private bool worldPopupMyRank = false;
	private bool worldPopupUnReg = false;
	private bool eventPopupMyRank = false;
	private bool eventPopupUnReg = false;

	private bool openEvent = false;

	// Use this for initialization
	void Start () {
		World.SetActive (true);
		Friend.SetActive (false);
		Event.SetActive (false);

		Serif.text="約1時間ごとに更新！";
		StartCoroutine (GetRankingData ());
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Shared handshake between GetRankingData and the three fetch coroutines. Each fetch sets it
	/// to false on entry, and every branch of its completion path sets it to true.
	/// </summary>
	private bool isLoadCheck = false;

	IEnumerator GetRankingData()
	{
		SystemManager.Instance.gSystemConnecting.EnableDisplay (true);

		// StartCoroutine runs WorldRankingData up to its first yield before returning, so
		// isLoadCheck is already false when this loop starts. A true value left over from an
		// earlier fetch therefore cannot end the wait early.
		StartCoroutine (WorldRankingData ());
		while (!isLoadCheck) {
			yield return null;
		}

		StartCoroutine (EventRankingData ());
		while (!isLoadCheck) {
			yield return null;
		}

		StartCoroutine (FriendRankingData ());
		while (!isLoadCheck) {
			yield return null;
		}

		// Hides the connecting indicator that FriendRankingData also re-enables, once all three
		// fetches have reported back.
		SystemManager.Instance.gSystemConnecting.EnableDisplay (false);

		// Runs only after all three fetches, so the popup flags reflect the latest responses.
		CheckPopup ();
	}

	IEnumerator WorldRankingData()
	{
		isLoadCheck = false;

		Net.ApiWorldRanking apiWorldRanking = new Net.ApiWorldRanking ();
		apiWorldRanking.RequestBoardNo = 0;
		apiWorldRanking.RequestFrom = TopFrom;
		apiWorldRanking.RequestRankType = TopRankType;
		apiWorldRanking.RequestNum = TopCount;
		// The coroutine itself yields once and ends, and the callback does the real work. With
		// MyCenter and no myRecord, the list is left empty and only the popup flag is raised.
		apiWorldRanking.RequestAsync (delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) {
			if(apiWorldRanking.returnData.records!=null){
				if(apiWorldRanking.returnData.myRecord!=null || TopRankType==Net.ApiWorldRanking.RankType.From){
					returnWorldRanking=apiWorldRanking.returnData;
					MakeTopWorldRanking(WorldScroll);
					isLoadCheck=true;

					worldPopupMyRank=false;
					worldPopupUnReg=false;
				}
				else{
					isLoadCheck=true;
					worldPopupMyRank=true;
				}
			}
			else{
				isLoadCheck=true;
				worldPopupUnReg=true;
			}
		});
		yield return null;
	}

	IEnumerator FriendRankingData()
	{
		bool isLoad = false;
		bool isSession = false;

		isLoadCheck = false;

		// Without a valid Facebook session no friend data is requested, and FriendText is shown in
		// place of the list.
		isSession=FacebookAndroid.isSessionValid();
		FriendText.SetActive(!isSession);

		SystemManager.Instance.gSystemConnecting.EnableDisplay (true);

		if (isSession) {
			isLoad = false;
			List<Net.ApiFacebookSetFriend.RequestData> requestList = new List<Net.ApiFacebookSetFriend.RequestData>();
			// Nested calls: friends first, then the player's own profile. Every path ends by
			// setting isLoad, so the wait loop below always finishes once Facebook answers, and
			// any error clears isSession.
			Facebook.instance.getFriends(delegate(string error, FacebookFriendsResult result)
			{
				if (error == null) {
					Facebook.instance.getMe(delegate(string errorMe, FacebookMeResult resultMe)
					{
						if (errorMe != null) {
							isSession=false;
							isLoad=true;
							return;
						}
						// Index 0 always holds the player's own id, and the friends' ids follow in
						// the order Facebook returned them. SetFriendListIcon relies on this
						// order.
						FaceBookID=new List<string>();
						FaceBookID.Add(resultMe.id);
						for (int i = 0; i < result.data .Count ; i++) {
							Net.ApiFacebookSetFriend.RequestData requestData = new Net.ApiFacebookSetFriend.RequestData( result.data[ i ].id, result.data[ i ].name );
							requestList.Add(requestData);
							FaceBookID.Add(result.data[ i ].id);
						}

							isLoad=true;
					});

				}
				else{
					isSession=false;
					isLoad=true;
				}
			});
			while (!isLoad) {
				yield return null;
			}
			// Facebook から自分と友達を取れなければ、友達のランキングは作らない
			if (!isSession) {
				isLoadCheck=true;
				yield break;
			}
			Net.ApiFacebookSetFriend apiSetFriend = new Net.ApiFacebookSetFriend ();
			apiSetFriend.requestDataList = requestList;
			// Sends the friend list to the server first and then requests the friend ranking.
			// isLoadCheck becomes true only in the inner callback, so GetRankingData waits for
			// both requests.
			apiSetFriend.RequestAsync (delegate {
				Net.ApiFriendRanking apiFriendRanking = new Net.ApiFriendRanking();
				apiFriendRanking.RequestAsync (delegate(NetLib.Enum.ResponseCode result1, NetLib.ReqBase dbBase1, object userData1) {
					// Picks the rows for the current mode: for example, From with FriendFrom 1 and
					// FriendCount 100, or MyCenter with FriendCount 5 after the my-rank button. A
					// null result leaves the list empty but still completes the load.
					recordFriendRanking=apiFriendRanking.returnData.GetRankingList(FriendRankType,FriendFrom,FriendCount);
					if(recordFriendRanking!=null){
						MakeTopFriendRanking(FriendScroll);
					}
					isLoadCheck = true;
				});
			});
		} else {
			isLoadCheck=true;
		}
	}

	IEnumerator EventRankingData()
	{
		isLoadCheck = false;

		Debug.Log (Net.SD_EventList.GetNowEventRankingBoardNoS ());

		// -1 means there is no current event board. In that case no request is made and both event
		// popup flags are cleared.
		if(Net.SD_EventList.GetNowEventRankingBoardNoS()!=-1){

			// The event panel's Text child is hidden while an event exists.
			Event.transform.FindChild("Text").gameObject.SetActive(false);

			Net.ApiWorldRanking apiWorldRanking = new Net.ApiWorldRanking ();
			apiWorldRanking.RequestBoardNo = Net.SD_EventList.GetNowEventRankingBoardNoS();
			apiWorldRanking.RequestFrom = EventFrom;
			apiWorldRanking.RequestRankType = EventRankType;
			apiWorldRanking.RequestNum = EventCount;
			apiWorldRanking.RequestAsync (delegate(NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) {
				if(apiWorldRanking.returnData.records!=null){
					Debug.Log("Test1");
					if(apiWorldRanking.returnData.myRecord!=null || EventRankType==Net.ApiWorldRanking.RankType.From){
						Debug.Log("Test2");
						apiWorldRanking.returnData.DebugPrint();
						returnEventRanking=apiWorldRanking.returnData;
						MakeTopEventRanking(EventScroll);
						isLoadCheck=true;
					}
					else{
						Debug.Log("Test3");
						eventPopupMyRank=true;
						isLoadCheck=true;
					}
				}
				else{
					Debug.Log("Test4");
					eventPopupUnReg=true;
					isLoadCheck=true;
				}
			});

		}
		else{
			eventPopupMyRank=false;
			eventPopupUnReg=false;
			isLoadCheck=true;
		}

		yield return null;

	}

	/// <summary>
	/// Lays out one row per world record, top to bottom, and scrolls so the player's own row shows
	/// near the top when it is in the list.
	/// </summary>
	private void MakeTopWorldRanking(GameObject List){

		int localY = 0;

		float scrollY=0;

		for (int i=0; i<returnWorldRanking.records.Length; i++) {
			GameObject obj = (GameObject)Instantiate (Item);
			obj.transform.SetParent (List.transform.FindChild ("Content"));
			// Rows are 60 units apart, so row i sits at y = -60·i inside Content.
			obj.transform.localPosition = new Vector3 (0, -i*60, 0);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			SetRankingWorldData (obj,i);
			localY++;
			if(returnWorldRanking.myRecord!=null){
				if(returnWorldRanking.myRecord.no==returnWorldRanking.records[i].no){
					// Keeps two rows above the player's row: a player at index 10 gives 480, and
					// one at index 1 gives -60, which is clamped to 0.
					scrollY=i*60-120;
					if(scrollY<0){scrollY=0;}
				}
			}
		}
		Transform t=List.transform.FindChild ("Content");
		// Content height matches the row count, for example 100 rows give 6000, so the ScrollRect
		// can reach the last row.
		t.GetComponent<RectTransform> ().sizeDelta =new Vector2 (500, localY*60);

		// With five or fewer records the list is not offset and the scrollbar is hidden, because
		// all rows fit.
		scrollY=(returnWorldRanking.records.Length>5)?scrollY:0;
		List.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition=listPos;
		bool isYScroll=(returnWorldRanking.records.Length>5)?true:false;
		World.transform.FindChild ("Scrollbar").gameObject.SetActive(isYScroll);
		List.transform.FindChild ("Content").GetComponent<RectTransform>().anchoredPosition=new Vector2(0, scrollY);

	}

	/// <summary>
	/// Same layout as the world list, but it never scrolls to the player's row. Each row's icon
	/// loads asynchronously through SetRankingFriendData.
	/// </summary>
	private void MakeTopFriendRanking(GameObject List){

		int localY = 0;
		
		for (int i=0; i<recordFriendRanking.Length; i++) {
			GameObject obj = (GameObject)Instantiate (Item);
			obj.transform.SetParent (List.transform.FindChild ("Content"));
			obj.transform.localPosition = new Vector3 (0, -i*60, 0);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			SetRankingFriendData (obj,i);
			localY++;
		}
		Transform t=List.transform.FindChild ("Content");
		t.GetComponent<RectTransform> ().sizeDelta =new Vector2 (500, localY*60);

		List.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition=listPos;
		bool isYScroll=(recordFriendRanking.Length>5)?true:false;
		Friend.transform.FindChild ("Scrollbar").gameObject.SetActive(isYScroll);
	}

	/// <summary>
	/// Same layout and self-scroll rules as MakeTopWorldRanking, applied to the event response and
	/// the event panel's scrollbar.
	/// </summary>
	private void MakeTopEventRanking(GameObject List){

		int localY = 0;

		float scrollY=0;

		for (int i=0; i<returnEventRanking.records.Length; i++) {
			GameObject obj = (GameObject)Instantiate (Item);
			obj.transform.SetParent (List.transform.FindChild ("Content"));
			obj.transform.localPosition = new Vector3 (0, -i*60, 0);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			SetRankingEventData (obj,i);
			localY++;
			if(returnEventRanking.myRecord!=null){
				if(returnEventRanking.myRecord.no==returnEventRanking.records[i].no){
					scrollY=i*60-120;
					if(scrollY<0){scrollY=0;}
				}
			}
		}
		Transform t=List.transform.FindChild ("Content");
		t.GetComponent<RectTransform> ().sizeDelta =new Vector2 (500, localY*60);

		scrollY=(returnEventRanking.records.Length>5)?scrollY:0;
		List.GetComponent<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition=listPos;
		bool isYScroll=(returnEventRanking.records.Length>5)?true:false;
		Event.transform.FindChild ("Scrollbar").gameObject.SetActive(isYScroll);
		List.transform.FindChild ("Content").GetComponent<RectTransform>().anchoredPosition=new Vector2(0, scrollY);
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so the child count and indices stay
	/// stable while this loop runs. Rows from a new fetch in the same frame are added alongside the
	/// old ones until they are removed.
	/// </summary>
	private void ResetRanking(GameObject List){
		Transform t = List.transform.FindChild ("Content");
		int childLength=t.childCount;
		for (int i=0; i<childLength; i++) {
			Destroy (t.GetChild(i).gameObject);
		}
		List.GetComponent<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1.0f;
	}

	private void SetRankingWorldData(GameObject obj, int index){
		UnityEngine.UI.Text text;

		text = obj.transform.FindChild ("Name").GetComponent<UnityEngine.UI.Text> ();
		text.text=returnWorldRanking.records[index].name;

		text = obj.transform.FindChild ("Rank").GetComponent<UnityEngine.UI.Text> ();
		text.text=returnWorldRanking.records[index].rank.ToString();

		text = obj.transform.FindChild ("Den").GetComponent<UnityEngine.UI.Text> ();
		// The score is shown with the Den suffix appended.
		text.text=(returnWorldRanking.records[index].score)+Den;

		UnityEngine.UI.Image image;
		image = obj.transform.FindChild ("Icon").GetComponent<UnityEngine.UI.Image> ();
		// World and event rows show no icon. Only friend rows load one.
		image.enabled=false;
		image = obj.transform.FindChild ("Rule").GetComponent<UnityEngine.UI.Image> ();
		// The Rule image is turned off on the last row only.
		image.enabled=(index!=returnWorldRanking.records.Length-1)?true:false;
	}

	private void SetRankingEventData(GameObject obj, int index){
		UnityEngine.UI.Text text;
		
		text = obj.transform.FindChild ("Name").GetComponent<UnityEngine.UI.Text> ();
		text.text=returnEventRanking.records[index].name;
		
		text = obj.transform.FindChild ("Rank").GetComponent<UnityEngine.UI.Text> ();
		text.text=returnEventRanking.records[index].rank.ToString();
		
		text = obj.transform.FindChild ("Den").GetComponent<UnityEngine.UI.Text> ();
		text.text=(returnEventRanking.records[index].score)+Den;

		UnityEngine.UI.Image image;
		image = obj.transform.FindChild ("Icon").GetComponent<UnityEngine.UI.Image> ();
		image.enabled=false;
		image = obj.transform.FindChild ("Rule").GetComponent<UnityEngine.UI.Image> ();
		image.enabled=(index!=returnEventRanking.records.Length-1)?true:false;
	}

	private void SetRankingFriendData(GameObject obj, int index){
		UnityEngine.UI.Text text;
		
		text = obj.transform.FindChild ("Name").GetComponent<UnityEngine.UI.Text> ();
		// A row whose facebook_id is "0" is shown as the player's own row, using the locally
		// stored Facebook name.
		text.text=(recordFriendRanking[index].facebook_id=="0")?UserData.Instance.FacebookName:recordFriendRanking[index].name;
		
		text = obj.transform.FindChild ("Rank").GetComponent<UnityEngine.UI.Text> ();
		text.text=recordFriendRanking[index].rank.ToString();
		
		text = obj.transform.FindChild ("Den").GetComponent<UnityEngine.UI.Text> ();
		text.text=(recordFriendRanking[index].score)+Den;

		// Started per row, so icons arrive independently after the text is filled.
		StartCoroutine (SetFriendListIcon (obj, index));

		UnityEngine.UI.Image image = obj.transform.FindChild ("Rule").GetComponent<UnityEngine.UI.Image> ();
		image.enabled=(index!=recordFriendRanking.Length-1)?true:false;
	}

	private IEnumerator SetFriendListIcon(GameObject obj,int index){
		string url="http://graph.facebook.com/";

		// An id of "0" maps to FaceBookID[0], the player's own id. Any other id is matched against
		// the stored list, and only the first match is appended to the URL.
		for (int ii = 0; ii < FaceBookID .Count ; ii++) {
			if(recordFriendRanking[index].facebook_id=="0"){
				url += FaceBookID[0];
				break;
			}
			else if(recordFriendRanking[index].facebook_id==FaceBookID[ii]){
				url += FaceBookID[ii];
				break;
			}
		}
		url += "/picture";
		var textureWWW = new WWW(url);
		yield return textureWWW;
		var image = obj.transform.FindChild ("Icon").GetComponent<UnityEngine.UI.Image> ();
		// On a download error the icon image is hidden and the row keeps its text.
		if ( !string.IsNullOrEmpty(textureWWW.error) ){
			image.enabled=false;
		}
		else{
			// Builds the sprite from the 50×50 region at the texture's origin, with the pivot at
			// the lower-left corner.
			image.sprite = Sprite.Create( textureWWW.texture, new Rect( 0, 0, 50 , 50), Vector2.zero );
		}
	}

	public void OnClickBackButton(){
		SoundManager.PlaySEWithSeNo (SeNo._02_CANCEL, 0f, 1f, false, false);
		SceneManager.NextScene ("OSR_HomeMenu", true,false);
	}

	public void OnClickTopButton(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		TopRankType = Net.ApiWorldRanking.RankType.From;
		FriendRankType = Net.ApiFriendRanking.ReturnData.RankType.From;
		EventRankType = Net.ApiWorldRanking.RankType.From;
		listPos = 1.0f;
		TopCount = RANK_MAX;
		FriendCount = RANK_MAX;
		TopFrom = 1;
		FriendFrom = 1;
		ResetRanking (WorldScroll);
		ResetRanking (FriendScroll);
		ResetRanking (EventScroll);
		StartCoroutine (GetRankingData ());
	}

	/// <summary>
	/// Like OnClickTopButton but in MyCenter mode, and the friend list is cut to 5 rows around the
	/// player.
	/// </summary>
	public void OnClickMyRankButton(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		TopRankType = Net.ApiWorldRanking.RankType.MyCenter;
		FriendRankType = Net.ApiFriendRanking.ReturnData.RankType.MyCenter;
		EventRankType = Net.ApiWorldRanking.RankType.MyCenter;
		listPos = 1.0f;
		TopCount = RANK_MAX;
		FriendCount = 5;
		TopFrom = 1;
		FriendFrom = 1;
		ResetRanking (WorldScroll);
		ResetRanking (FriendScroll);
		ResetRanking (EventScroll);
		StartCoroutine (GetRankingData ());
	}

	public void OnClickTitleButton(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		SceneManager.NextScene ("OSR_MenuTitle", true,false);
	}

	public void OnClickFriendTab(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		// The friend tab shows its own status message. Switching to it never calls CheckPopup, so
		// world and event popup flags stay pending.
		Serif.text="リアルタイムで更新！";
		openWorld = false;
		openEvent = false;
		World.SetActive (false);
		Friend.SetActive (true);
		Event.SetActive (false);
	}

	public void OnClickWorldTab(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		Serif.text="約1時間ごとに更新！";
		openWorld = true;
		openEvent = false;
		CheckPopup ();
		World.SetActive (true);
		Friend.SetActive (false);
		Event.SetActive (false);
	}

	public void OnClickEventTab(){
		SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
		bool isEvent = (Net.SD_EventList.GetNowEventRankingBoardNoS()!=-1)?true:false;
		// The Baloon child is shown only while an event board exists.
		transform.FindChild("Ranking/Baloon").gameObject.SetActive(isEvent);
		Serif.text="約1時間ごとに更新！";
		openWorld = false;
		openEvent = true;
		CheckPopup ();
		World.SetActive (false);
		Friend.SetActive (false);
		Event.SetActive (true);
	}

	/// <summary>
	/// Only the tab that is open can raise a dialog, and the MyRank flag takes precedence over the
	/// UnReg flag for the same tab.
	/// </summary>
	private void CheckPopup(){
		Debug.Log ("CheckPopup");
		if (openWorld) {
			Debug.Log("openWorld");
			if(worldPopupMyRank){
				Debug.Log("worldPopupMyRank");
				PopUpMyRankWorld();
			}
			else if(worldPopupUnReg){
				Debug.Log("worldPopupUnReg");
				PopupUnregisteredWorld();
			}
		}
		else if(openEvent){
			Debug.Log("openEvent");
			if(eventPopupMyRank){
				Debug.Log("eventPopupMyRank");
				PopUpMyRankEvent();
			}
			else if(eventPopupUnReg){
				Debug.Log("eventPopupUnReg");
				PopupUnregisteredEvent();
			}
		}
	}

	private void PopUpMyRankWorld(){
		// On OK the world list falls back to From mode from rank 1 and only the world data is
		// fetched again. The flag is cleared first so the same dialog is not shown again.
		SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "スコアが未集計です。", string.Empty, (SystemUIDialog.BUTTON button) => {
			SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
			TopRankType = Net.ApiWorldRanking.RankType.From;
			listPos = 1.0f;
			TopCount = RANK_MAX;
			worldPopupMyRank = false;
			ResetRanking (WorldScroll);
			StartCoroutine (WorldRankingData ());
		},true);
	}

	private void PopupUnregisteredWorld(){
		// On OK the flag is cleared and the world list is emptied. No new request is made.
		SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "スコアが未集計です。", string.Empty, (SystemUIDialog.BUTTON button) => {
			worldPopupUnReg=false;
			SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
			ResetRanking (WorldScroll);
		},true);
	}

	private void PopUpMyRankEvent(){
		// The event counterpart of PopUpMyRankWorld: it switches to From mode and fetches only the
		// event ranking again.
		SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "スコアが未集計です。", string.Empty, (SystemUIDialog.BUTTON button) => {
			SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
			EventRankType = Net.ApiWorldRanking.RankType.From;
			listPos = 1.0f;
			EventCount = RANK_MAX;
			eventPopupMyRank = false;
			ResetRanking (EventScroll);
			StartCoroutine (EventRankingData ());
		},true);
	}
	
	private void PopupUnregisteredEvent(){
		// On OK the flag is cleared and the event list is emptied, without fetching again.
		SystemManager.Instance.gSystemDialog.OpenDialog ("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "スコアが未集計です。", string.Empty, (SystemUIDialog.BUTTON button) => {
			eventPopupUnReg=false;
			SoundManager.PlaySEWithSeNo (SeNo._01_NEXT, 0f, 1f, false, false);
			ResetRanking (EventScroll);
		},true);
	}
}
