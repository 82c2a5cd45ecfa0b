/*
 * Plays the pack-opening sequence as a state machine that Update steps each frame: packs drop into
 * a bottle, the player shakes it left and right, the cup opens, and the drawn cards are spawned
 * one at a time. Moves between scenes go through the FADE state, which fades to black, calls
 * NextState to switch the active panel and run its setup, then fades back in; the destination
 * waits in nextState. The shared count field first tallies shake presses and is then reused to
 * count spawned cards. CloseGasha runs the callback and destroys the object at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Net;

public class GashaAnimController : MonoBehaviour {

	/// <summary>
	/// 状態.
	/// </summary>
	private enum State {
		NONE			= -1,
		BOTTOLEIN		= 0,
		SHAKE			= 1,
		OPEN			= 2,
		CARD			= 3,
		WAIT			= 4,
		FADE			= 5,
		FADEOUT			= 6,
		FADEIN			= 7,
		END				= 8
	}
	
	private static GashaAnimController _instance = null;
	/// <summary>
	/// Finds the scene's controller on first access and caches it; throws if none is present
	/// instead of returning null.
	/// </summary>
	public static GashaAnimController Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = FindObjectOfType<GashaAnimController>();
				if( _instance == null )
					throw new System.Exception( "GashaAnimControllerオブジェクトがシーン中に存在しません" );
			}
			return _instance;
		}
	}
	
	private State state = State.NONE;
	private State nextState = State.NONE;
	// 期待度.0:ノーマル、1:レア、2:SSR
	private int Expectation;
	
	[SerializeField] private GameObject card_osr_c;
	[SerializeField] private GameObject card_osr_uc;
	[SerializeField] private GameObject card_osr_r;
	[SerializeField] private GameObject card_osr_sr;
	[SerializeField] private GameObject card_osr_ur;
	/// <summary>
	/// Indexed by a bromide's rare value to build the suffix of a card file name, so rare must stay
	/// within 0 to 4.
	/// </summary>
	private readonly string[] spriteRarity = new string[]{ "_c", "_uc", "_r", "_sr", "_ur" };
	
	/// <summary>
	/// Maps a rarity suffix to its prefab; "_c" and any unrecognised string, null included, fall to
	/// the common prefab.
	/// </summary>
	public GameObject GetCardRarity(string rarity)
	{
		switch (rarity)
		{
		case "_uc":
			return card_osr_uc;
		case "_r":
			return card_osr_r;
		case "_sr":
			return card_osr_sr;
		case "_ur":
			return card_osr_ur;
		default:
			return card_osr_c;
		}
	}
	
	int _packKind = 0;
	/// <summary>
	/// Selects which prefab in Pack is cloned for each dropped pack.
	/// </summary>
	public int PackKind { get { return _packKind; } set { _packKind = value; } }
	
	[SerializeField] private GameObject BottleIn;
	[SerializeField] private GameObject Shake;
	[SerializeField] private GameObject Open;
	[SerializeField] private GameObject PackList;
	[SerializeField] private Image Arm;
	[SerializeField] private GameObject Card;
	[SerializeField] private GameObject Fade;
	[SerializeField] private Image ShakeArm;
	[SerializeField] private GameObject Top;
	/// <summary>
	/// Slots 0 to 2 are picked by Expectation for Arm; slots 3 and 4 are picked by LR for ShakeArm
	/// while shaking.
	/// </summary>
	[SerializeField] private Sprite[] ArmSprite;
	[SerializeField] private GameObject[] Pack;
	/// <summary>
	/// Starting y of the packs, indexed by Expectation.
	/// </summary>
	[SerializeField] private int[] PackAnimStartPos;
	[SerializeField] private AnimationClip[] cardAmim;
	
	/// <summary>
	/// Bromide ids of the drawn cards; every three ids give one dropped pack, so 30 cards give 10
	/// packs and 3 cards give 1.
	/// </summary>
	public int[] CardIndex;
	private int packNum;
	private SD_BromideList list;
	
	private static List<string> collectedCardNameList;
	/// <summary>
	/// Rebuilds the file names of cards the user already owns, checking card ids 1 to CardKindMax
	/// for a positive count; it must run before cards spawn, since CreateAnimCard reads the list to
	/// mark repeats as not new.
	/// </summary>
	public static void GrabExistingCardData()
	{
		collectedCardNameList = null;
		collectedCardNameList = new List<string>();
		DD_UserCard dd = DBManager.Instance.GetDD(DBManager.DDDef.UserCard) as DD_UserCard;
		for(int i = 0; i < Defines.CardKindMax; i++)
		{
			if(dd.GetBromideNum(i+1) > 0)
				collectedCardNameList.Add(CardManager.CreateFileName(i+1));
		}
	}
	/// <summary>
	/// Static, so it is shared by all instances; it advances two units per second and wraps to stay
	/// within 0 to 3.
	/// </summary>
	public static float counter = 0;
	/// <summary>
	/// Builds the 30-card layout and loads the bromide table before StartFade enters the first
	/// state; packNum uses integer division, so cards beyond a multiple of three add no pack.
	/// </summary>
	void Start()
	{
		Create30CardPos();
		list = DBManager.Instance.GetSD( DBManager.SDDef.BromideList ) as SD_BromideList;
		packNum = CardIndex.Length / 3;
		StartCoroutine( StartFade() );
	}
	
	private const int PACK_END_POS = -200;
	
	float timer;
	int count = 0;
	/// <summary>
	/// Child index of the next pack to drop.
	/// </summary>
	int index;
	/// <summary>
	/// Side of the last accepted shake, 0 for left and 1 for right; it starts at 0, so the first
	/// press that counts is ShakeR.
	/// </summary>
	int LR;
	
	int CardNum;		// 出現するカード枚数
	int ShakerNum;		// シャッフル回数
	
	bool isEnd = false;
	
	void Update()
	{
		// animTimer runs only after the first tap on the open cup, and OnTouchArea uses it to gate
		// skipping.
		if(isAnimStarted)
		{
			animTimer+=Time.deltaTime;
		}
		counter+=Time.deltaTime*2;
		if(counter > 3)counter-=3;
		switch(state)
		{
		case State.BOTTOLEIN:
			// doMotion keeps one pack falling at a time; the next pack starts on the frame after
			// the previous one finishes.
			if( !doMotion )
			{
				StartCoroutine( AnimPack() );
			}
			break;
		case State.SHAKE:
			break;
		case State.OPEN:
			// Started every frame while in OPEN; the doAnim flag makes every start after the first
			// return at once.
			StartCoroutine( OpenAnim() );
			break;
		case State.CARD:
			timer += Time.deltaTime;
			// Spawns at most one card per frame, and only after 0.03 s since the last, because
			// CreateAnimCard resets timer.
			if( timer > 0.03f )
			{
				CreateAnimCard();
			}
			break;
		case State.WAIT:
			break;
		case State.FADE:
			// Started every frame while in FADE; doFade turns the extra starts into no-ops.
			StartCoroutine( FadeMethod() );
			break;
			
		case State.END:
			break;
		}
	}
	
	/// <summary>
	/// Picks the arm sprite from the draw's best rarity and stacks packNum pack clones under
	/// PackList at that rarity's start height; AnimPack later drops them by child index.
	/// </summary>
	void SetBottleIn()
	{
		Expectation = CheckExpectation();
		Arm.sprite = ArmSprite[ Expectation ];
		
		BottleIn.SetActive(true);
		for( int i = 0; i < packNum; i++ )
		{
			GameObject go = Instantiate( Pack[PackKind] ) as GameObject;
			go.transform.SetParent( PackList.transform );
			go.transform.localPosition = new Vector3( 0, PackAnimStartPos[Expectation], 0 );
			go.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Turns the highest rare value among the drawn cards into 0, 1 or 2: 4 gives 2, 3 gives 1,
	/// anything lower gives 0. For rares 1, 3 and 2 the max is 3, so the result is 1.
	/// </summary>
	int CheckExpectation()
	{
		int expectation = -1;
		int max = -1;
		
		for( int i = 0; i < CardIndex.Length; i++ )
		{
			if( max < list.GetBromideData( CardIndex[i] ).rare )
				max = list.GetBromideData( CardIndex[i] ).rare;
		}
		
		switch( max )
		{
		case 4:
			expectation = 2;
			break;
		case 3:
			expectation = 1;
			break;
		default:
			expectation = 0;
			break;
		}
		return expectation;
	}
	
	bool doMotion = false;
	/// <summary>
	/// Moves one pack down at 1200 units per second until its y passes PACK_END_POS; from a start y
	/// of 400 that takes about half a second. After the last pack it queues a fade into SHAKE.
	/// </summary>
	IEnumerator AnimPack()
	{
		doMotion = true;
		GameObject pack = PackList.transform.GetChild( index ).gameObject;
		float pos;
		pos = pack.transform.localPosition.y;
		while( pos >= PACK_END_POS )
		{
			pack.transform.localPosition = new Vector3( 0, pos, 0 );
			yield return null;
			pos -= ( Time.deltaTime * 1200 );
		}
		SoundManager.PlaySEWithSeNo(SeNo._32_DROP);
		yield return new WaitForSeconds(0.01f);
		index++;
		doMotion = false;
		
		if( index >= packNum )
		{
			state = State.FADE;
			nextState = State.SHAKE;
		}
	}
	
	/// <summary>
	/// Builds a name such as card_osr_l_05_r for charNo 5 and rare 2, which is compared against
	/// owned cards, and returns the sprite from CardManager.
	/// </summary>
	private Sprite SetCardSprite(int count, out string fileName, out string rarity) {
		rarity = spriteRarity[list.GetBromideData(CardIndex[count]).rare];
		string charNo = string.Format("{0:D2}", list.GetBromideData(CardIndex[count]).charNo);
		fileName = "card_osr_l_" + charNo + rarity;
		return CardManager.GetCardSprite( list.GetBromideData(CardIndex[count]).rare, list.GetBromideData(CardIndex[count]).charNo );
	}
	
	Vector2[] cardPos30;
	readonly Vector2[] cardPos3 = new Vector2[]{new Vector2(275,-45),new Vector2(0,-45),new Vector2(-275,-45)};
	
	/// <summary>
	/// Lays out four rows rising from y -190 in steps of 130, with x falling by 110 per card: 7
	/// cards from x 240, two rows of 8 from x 350, then 7 from x 240, for 30 in all.
	/// </summary>
	void Create30CardPos()
	{
		cardPos30 = null;
		cardPos30 = new Vector2[30];
		const float baseX = 240;
		const float baseY = -190;
		
		float tmpX = baseX;
		float tmpY = baseY;
		for (int i = 0; i < cardPos30.Length; i++) {
			switch (i) {
			case 7:
				tmpX = baseX+110;
				tmpY += 130;
				break;
			case 15:
				tmpX = baseX+110;
				tmpY += 130;
				break;
			case 23:
				tmpX = baseX;
				tmpY += 130;
				break;
			}
			cardPos30[i] = new Vector2(tmpX, tmpY);
			tmpX -=110;
		}
	}
	
	/// <summary>
	/// Spawns the card at position count: the clone starts at the centre of the shaker's card list,
	/// and GashaAnimCard is given a target from cardPos3 or cardPos30, chosen by the total card
	/// count.
	/// </summary>
	void CreateAnimCard()
	{
		// Once every card is out, the state drops to WAIT so Update stops calling this.
		if(count >= CardNum)
		{
			state = State.WAIT;
			switch (CardNum) {
				case 3:
					return;
				case 30:
					return;
			}
		}
		
		// The shared transforms GashaAnimCard uses are looked up only while they are still unset.
		if(!GashaAnimCard.ReleaseCardListTrans) {
			GashaAnimCard.ReleaseCardListTrans = transform.FindChild("Open/ReleasedCardList");
		}
		if(!GashaAnimCard.ViewCardTrans) {
			GashaAnimCard.ViewCardTrans = transform.FindChild("Open/ViewingCard");
		}
		if(!GashaAnimCard.Radiation) {
			GashaAnimCard.Radiation = transform.FindChild("Open/ViewingCard/Radiation").gameObject;
		}
		
		Transform cardListTransform = transform.FindChild("Open/Shaker/CardList");
		GameObject cardSet = Instantiate(Card) as GameObject;
		GashaAnimCard gachaAnim = cardSet.GetComponentInChildren<GashaAnimCard>();
				
		cardSet.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		
		switch (CardNum)
		{
		case 3:
			gachaAnim.SetMoveTo( cardPos3[ count ], false );
			break;
		case 30:
			cardSet.transform.localScale *= 0.8f;
			gachaAnim.SetMoveTo( cardPos30[ count ], true );
			break;
		}
		
		cardSet.transform.SetParent(cardListTransform);
		cardSet.transform.localPosition = Vector3.zero;
		cardSet.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
		
		timer = 0.0f;
		
		string fileName = string.Empty;
		string rarity = string.Empty;
		Image CardImage = cardSet.transform.FindChild("Card").GetComponent<Image>();
		CardImage.sprite = SetCardSprite(count, out fileName, out rarity);
		
		// サイズ変更
		CardImage.rectTransform.sizeDelta = new Vector2(94, 124);
		CardImage.rectTransform.localScale = Vector3.one;
		
		gachaAnim.SetRarity(rarity);
		
		// 新規カードか?
		for(int i = 0; i < collectedCardNameList.Count; i++)
		{
			if(fileName == collectedCardNameList[i]){
				gachaAnim.SetNotNew();
				break;
			}
		}
		
		// 出現したカードをCardManagerに登録しておく
		CardManager.AddCard(gachaAnim);
		
		SoundManager.PlaySEWithSeNo(SeNo._12_PICKUP_COIN);
		
		// Advancing count moves the next card to the next slot and, once it reaches CardNum, ends
		// spawning.
		count++;
	}
	
	/// <summary>
	/// Shows the panel for nextState, runs its setup, then makes it current. SetOpen changes
	/// nextState to WAIT before that assignment, so opening lands in WAIT until the cup is tapped.
	/// </summary>
	void NextState()
	{
		switch( nextState )
		{
		case State.BOTTOLEIN:
			BottleIn.SetActive( true );
			SetBottleIn();
			break;
		case State.SHAKE:
			Shake.SetActive( true );
			BottleIn.SetActive( false );
			SetShake();
			break;
		case State.OPEN:
			Open.SetActive( true );
			Shake.SetActive( false );
			SetOpen();
			break;
		}
		
		state = nextState;
	}
	
	bool doFade = false;
	/// <summary>
	/// Swaps the content only while the screen is fully black, then fades back in and clears
	/// doFade.
	/// </summary>
	IEnumerator FadeMethod()
	{
		if( !doFade )
		{
			doFade = true;
			yield return FadeOut( 0.5f );
			
			// 中身を切り替える
			NextState();
			yield return FadeIn( 0.5f );
			doFade = false;
		}
	}
	
	GameObject Background;
	GameObject Master;
	
	/// <summary>
	/// Sets the number of shake pairs to (Expectation + 1) * 4, so 4, 8 or 12. It then loads the
	/// first background and body and starts both arrow animations.
	/// </summary>
	private void SetShake()
	{
		BottleIn.SetActive( false );
		Shake.SetActive( true );
		
		ShakerNum = ( Expectation +1 ) * 4;
		
		Background = Instantiate( Resources.Load( "Menu/Background/ShakerBG1" ) ) as GameObject;
		Background.transform.SetParent( Shake.transform.FindChild( "Background" ) );
		Background.transform.localPosition = Vector2.zero;
		Background.transform.localScale = Vector2.one;
		
		Master = Instantiate( Resources.Load( "Menu/Prefab/Body1" ) ) as GameObject;
		Master.transform.SetParent( Shake.transform.FindChild( "Master/Body" ) );
		Master.transform.localPosition = Vector2.zero;
		Master.transform.localScale = Vector2.one;
		
		UnityEngine.Animation anim;
		anim = Shake.transform.FindChild( "LeftArrow/Arrow" ).GetComponent<UnityEngine.Animation>();
		anim.enabled = true;
		anim.PlayQueued( "ArrowAnimation" );
		
		anim = Shake.transform.FindChild( "RightArrow/Arrow" ).GetComponent<UnityEngine.Animation>();
		anim.enabled = true;
		anim.PlayQueued( "ArrowAnimation" );
	}
	
	/// <summary>
	/// ind counts completed pairs, since each accepted press adds one to count. With ShakerNum 8,
	/// presses 1 to 15 give ind 0 to 7, and press 16 reaches 8 and fades to OPEN. When ind is a
	/// multiple of four, the background, body and voice change; for ind 4 and 8 this happens on
	/// both presses that share that value.
	/// </summary>
	private void CheckShake()
	{
		int ind = count/2;
		if( ind == ShakerNum )
		{
			state = State.FADE;
			nextState = State.OPEN;
			SoundManager.VoiceStop();
		}
		else if( ind % 4 == 0 )
		{
			ChangeBG( ind / 4 );
			SetVoice( ind / 4 );
		}
	}
	
	/// <summary>
	/// Replaces the background and body with the resources numbered index + 1, so index 0 loads
	/// ShakerBG1 and Body1.
	/// </summary>
	private void ChangeBG( int index )
	{
		Destroy( Background );
		Background = Instantiate( Resources.Load( "Menu/Background/ShakerBG" + ( index +1 ) ) ) as GameObject;
		Background.transform.SetParent( Shake.transform.FindChild( "Background" ) );
		Background.transform.localPosition = Vector2.zero;
		Background.transform.localScale = Vector2.one;
		
		Destroy( Master );
		Master = Instantiate( Resources.Load( "Menu/Prefab/Body" + ( index +1 ) ) ) as GameObject;
		Master.transform.SetParent( Shake.transform.FindChild( "Master/Body" ) );
		Master.transform.localPosition = Vector2.zero;
		Master.transform.localScale = Vector2.one;
	}

	/// <summary>
	/// Index 2, reached only when ShakerNum is 12, plays V09_SHAKE_3; other indexes play
	/// V08_SHAKE_2.
	/// </summary>
	private void SetVoice( int index ){
		VoiceNo voice = VoiceNo.V08_SHAKE_2;
		if( index == 2 )
			voice = VoiceNo.V09_SHAKE_3;
		SoundManager.VoiceStop();
		SoundManager.PlayVoice( voice );
	}
	
	/// <summary>
	/// Counts a press only when the previous accepted press was on the other side, so repeated
	/// presses on one side are ignored.
	/// </summary>
	private void ShakeL()
	{
		if( LR != 0 )
		{
			LR = 0;
			count++;
			
			Shake.transform.FindChild( "Friction" ).gameObject.SetActive( false );
			ShakeArm.sprite = ArmSprite[ 3 + LR ];

			SoundManager.PlaySEWithSeNo(SeNo._33_SHAKE);
			CheckShake();
		}
	}
	
	private void ShakeR()
	{
		if( LR != 1 )
		{
			LR = 1;
			count++;
			
			Shake.transform.FindChild( "Friction" ).gameObject.SetActive( false );
			ShakeArm.sprite = ArmSprite[ 3 + LR ];
			
			SoundManager.PlaySEWithSeNo(SeNo._33_SHAKE);
			
			CheckShake();
		}
	}
	
	private void ShakeN()
	{
		
	}
	
	private void SetOpen()
	{
		Open.SetActive( true );
		Shake.SetActive( false );
		Open.transform.FindChild("TouchArea").gameObject.SetActive(true);
		
		// Loads the stage-2 resources when no shake background exists, so there is always one to
		// copy.
		if( Background == null )
			ChangeBG( 1 );
		
		GameObject bg = Instantiate( Background ) as GameObject;
		bg.transform.SetParent( Open.transform.FindChild( "Background" ) );
		bg.transform.localPosition = Vector2.zero;
		bg.transform.localScale = Vector2.one;
		
		nextState = State.WAIT;
	}
	
	/// <summary>
	/// Plays the cup lid animation on this object and switches to CARD 0.4 s later, so cards start
	/// spawning.
	/// </summary>
	private IEnumerator OpenAnim()
	{
		if( !doAnim )
		{
			doAnim = true;
			GetComponent<UnityEngine.Animation>().enabled = true;
			GetComponent<UnityEngine.Animation>().PlayQueued( "CupTopAnimation" );
			
			yield return new WaitForSeconds( 0.4f );
			
			state = State.CARD;
		}
	}
	
	private bool doAnim = false;
	
	public GashaCallBack callBack;
	
	/// <summary>
	/// Calls the callback; if it throws, the exception is swallowed and callBack cleared. The
	/// object is destroyed either way.
	/// </summary>
	private void CloseGasha()
	{
		try {
			if( callBack != null )
				callBack();
		} catch {
			callBack = null;
		}
		Destroy( this.gameObject );
	}
	
	/// <summary>
	/// Resets CardManager's count of cards left to show, starts a fade-in without waiting for it,
	/// shows the packs, and enters BOTTOLEIN after one second.
	/// </summary>
	private IEnumerator StartFade()
	{
		CardManager.cardsLeftToShow = 0;
		FadeIn(0.5f);
		BottleIn.SetActive( true );
		SetBottleIn();
		
		yield return new WaitForSeconds( 1 );
		
		state = State.BOTTOLEIN;
	}
	
	/// <summary>
	/// Waits 0.7 s plus extraDelay, starts a 0.5 s fade to black, and closes once that time has
	/// passed.
	/// </summary>
	private IEnumerator EndFade(float extraDelay)
	{
		yield return new WaitForSeconds(0.7f + extraDelay);
		FadeOut(0.5f);
		yield return new WaitForSeconds(0.5f);
		
		CloseGasha();
	}
	
	private Coroutine FadeIn( float time )
	{
		return StartCoroutine( FadeCR( 1.0f, 0.0f, time ) );
	}
	
	private Coroutine FadeOut( float time )
	{
		return StartCoroutine( FadeCR( 0.0f, 1.0f, time ) );
	}
	
	/// <summary>
	/// Lerps a black overlay's alpha from start to target using unscaled time, so a changed
	/// timeScale does not slow it; the overlay is hidden when the time runs out. A time of zero or
	/// less skips the loop.
	/// </summary>
	private IEnumerator FadeCR(float startAlpha, float targetAlpha, float _time)
	{
		Fade.SetActive( true );
		Image fadeImage = Fade.GetComponent<Image>();
		fadeImage.color =  new Color( 0.0f, 0.0f, 0.0f, startAlpha );
		float elapsedTime = 0.0f;
		
		while( elapsedTime < _time ) {
			fadeImage.color = new Color( 0.0f, 0.0f, 0.0f, Mathf.Lerp( startAlpha, targetAlpha, ( elapsedTime / _time ) ) );
			yield return null;
			elapsedTime += Time.unscaledDeltaTime;
		}
		Fade.SetActive( false );
	}
	
	bool isAnimStarted = false;
	float animTimer = 0;
	
	/// <summary>
	/// タッチした時
	/// </summary>
	public void OnTouchArea()
	{
		if(!isAnimStarted)
		{
			animTimer = 0;
			
			count = 0;
			CardNum = CardIndex.Length;
	
			state = State.OPEN;
			
			SoundManager.PlaySEWithSeNo(SeNo._34_SHAKER_OPEN);
			Open.transform.FindChild("TapIcon").gameObject.SetActive(false);
			isAnimStarted = true;
		}
		else
		{
			if(animTimer > 1)
				CardManager.SkipCard();
		}
	}
	
	public void DisableSkipButton(){
		Image image = Open.transform.FindChild("SkipButton").GetComponent<Image>();
		image.enabled = false;
		RectTransform rect = image.GetComponent<RectTransform>();
		rect.localScale = new Vector3(14,14,1);
	}
	
	/// <summary>
	/// Skips the remaining shakes and fades straight to the open panel.
	/// </summary>
	public void OnClickSkip1()
	{
		state = State.FADE;
		nextState = State.OPEN;
		Shake.transform.FindChild("SkipButton").gameObject.SetActive(false);
	}
	
	public void OnClickSkip2()
	{
		state = State.FADE;
		nextState = State.OPEN;
		Shake.transform.FindChild("SkipButton").gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Ends the sequence through EndFade's fade and close, and hides the skip button.
	/// </summary>
	public void OnClickSkip3()
	{
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
		StartCoroutine(EndFade(0));
		DisableSkipButton();
	}
}
