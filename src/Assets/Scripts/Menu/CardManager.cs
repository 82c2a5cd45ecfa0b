/*
 * Two jobs: a static queue that reveals gasha cards one at a time, and a static cache of card
 * sprites loaded from an asset bundle. AddCard puts cards at the front of the list and raises both
 * counters; Update reveals the next card when no card is moving or showing, and SkipCard either
 * skips the cards or triggers the controller's final skip. The cache is filled by
 * StartLoadResources, and the GetCardSprite overloads find a sprite at rarity * CardCharacterMax +
 * charNo - 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Net;
using NetLib;

public class CardManager:MonoBehaviour
{

	public static bool isShowingCard = false;
	/// <summary>
	/// Cards added but not yet revealed; Update lowers it on each reveal.
	/// </summary>
	public static int cardsLeftToShow;
	public static int movingCards;
	
	private static int nextCard = 0;
	private static int currentCard = 0;
	private static List<GashaAnimCard> cardList;

	/// <summary>
	/// When nothing is moving and nothing is left to reveal, the controller's skip is called;
	/// otherwise every listed card is told to skip.
	/// </summary>
	public static void SkipCard(){
		if (movingCards == 0 && cardsLeftToShow == 0) {
			GashaAnimController.Instance.OnClickSkip3 ();
		} else{
			foreach (GashaAnimCard card in cardList) {
				card.SkipCard();
			}
		}
	}

	public static void AddCard(GashaAnimCard card){
		cardsLeftToShow++;
		movingCards++;
		// Cards go to the front, so when all are added before the first reveal, Update reveals
		// them in reverse order of adding.
		cardList.Insert (0, card);
	}

	/// <summary>
	/// The fields are static and outlive the scene, so each new instance resets them.
	/// </summary>
	private void Start ()
	{
		cardList = null;
		cardList = new List<GashaAnimCard> ();
		isShowingCard = false;
		movingCards = 0;
		nextCard = 0;
		currentCard = 0;
	}
	
	private void Update ()
	{
		// At most one card starts per frame, and only while nothing is moving or showing.
		if (movingCards==0 && cardsLeftToShow>0 && !isShowingCard && nextCard<cardList.Count) {
			currentCard = nextCard;
			cardList [currentCard].StartZoomIntoView ();
			nextCard++;
			cardsLeftToShow--;
			// After the last reveal the skip button is disabled.
			if(cardsLeftToShow == 0){
				GashaAnimController.Instance.DisableSkipButton ();
			}
		}
	}

	// レアリティ
	private static readonly string[] rareTable = new string[]
        {
            "c", "uc", "r", "sr", "ur",
        };

	/// <summary>
	/// An ID outside 0 to CardKindMax - 1 is replaced by 0 before the master data lookup.
	/// </summary>
	public static string CreateFileName(int no)
    {
		if (no < 0 || no >= Defines.CardKindMax)
        {
            no = 0;
        }
        SD_BromideList bromideList = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
        SD_BromideList.BromideData bromideData = bromideList.GetBromideData(no);
        return CreateFileName(bromideData.charNo, bromideData.rare);
    }

    // キャラクター＋レアリティからファイル名を作成
	public static string CreateFileName(int charNo, int rarity)
    {
		// Characters 1 to 48 are kept, others become 1; rarity outside 0 to CardRarityMax - 1
		// becomes 0. Character 5, rarity 3 gives "card_osr_l_05_sr".
		if (charNo < 1 || charNo >= 49)
        {
            charNo = 1;
        }
		if (rarity < 0 || rarity >= Defines.CardRarityMax)
        {
            rarity = 0;
        }
        string fileName = "card_osr_l_" + charNo.ToString().PadLeft(2, '0')
                            + "_" + rareTable[rarity];
        return fileName;
    }

    private static Texture2D[] cardTexture = null;
    private static Sprite[] cardSprite = null;
    /// <summary>
    /// Returns null until LoadResources has started; entries not yet loaded are also null.
    /// </summary>
    public static Sprite GetCardSprite(int rarity, int charNo)
    {
        if (cardSprite == null)
        {
            return null;
        }
		return cardSprite[rarity * Defines.CardCharacterMax + (charNo - 1)];
    }

	/// <summary>
	/// Reads the two digits after the prefix as the character and the rest after the underscore as
	/// the rarity suffix; an unknown suffix returns null.
	/// </summary>
	public static Sprite GetCardSprite(string cardName)
	{
		int charNo = int.Parse(cardName.Substring("card_osr_l_".Length, 2)) - 1;
		
		string rare = cardName.Substring ("card_osr_l_00_".Length, cardName.Length - "card_osr_l_00_".Length);
		int rarity = -1;
		for(int i = 0; i < rareTable.Length; i++){
			if(rare == rareTable[i]){
				rarity = i;
				break;
			}
		}
		
		if(rarity == -1){
			return null;
		}
		return cardSprite[rarity * Defines.CardCharacterMax + charNo];
	}

    /// <summary>
    /// Waits for the bundle callback, then loads 48 characters for each rarity, yielding a frame
    /// after every 10 loads to spread the work. Unload(false) frees the bundle while keeping the
    /// loaded textures.
    /// </summary>
    private static IEnumerator LoadResources()
    {
		cardTexture = new Texture2D[Defines.CardKindMax];
		cardSprite = new Sprite[Defines.CardKindMax];
		
		AssetBundle assetBundle = null;
		bool end = false;

        AssetBundleManager.LoadAssetStart("Card", (value) =>
        {
            assetBundle = value;
            end = true;
        }, false);
        while( end == false ) { yield return null; }

        int loadCnt = 0;
		for(int rarity = 0; rarity < Defines.CardRarityMax; rarity++)
        {
			for(int charNo = 1; charNo < 49; charNo++)
            {
                string name = CreateFileName(charNo, rarity);
                var tex = assetBundle.Load(name, typeof(Texture)) as Texture2D;

                loadCnt++;
                if (loadCnt >= 10)
                {
                    loadCnt = 0;
                    yield return null;
                }

				cardTexture[rarity * Defines.CardCharacterMax + charNo - 1] = tex;
				cardSprite[rarity * Defines.CardCharacterMax + charNo - 1] = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector3(0.5f, 0.5f));
            }
        }
        
        assetBundle.Unload(false);

		yield break;
    }

    /// <summary>
    /// The returned coroutine can be yielded on to wait until the sprites are ready.
    /// </summary>
    public static Coroutine StartLoadResources()
    {
        return AssetBundleManager.SetCoroutine(LoadResources());
    }
}
