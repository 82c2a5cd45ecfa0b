/*
 * Shows one owned card at a time in a sliding carousel, with the previous, current and next card
 * fronts plus the back details of the middle card, and lets the player share the card or return to
 * the holder screen. Start scans the card master data, lists the owned cards in the same slot
 * order the holder grid uses, and picks the slot passed in OpenCardNo. MoveLeft and MoveRight
 * change index, hide the back, and start Move, which slides the Animation object, snaps it back
 * and calls AnimationEnd to redraw around the new index. cardList holds slot numbers and
 * cardSDIndexList holds the matching card IDs at the same positions, and the share and back
 * handlers read both by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Net;
using NetLib;

public class CardDetailMenuController : MonoBehaviour
{
    /// <summary>
    /// Seconds a slide lasts: Move adds deltaTime divided by this to t each frame, so t reaches 1
    /// after about half a second.
    /// </summary>
    private const float MoveTime = 0.5f;

    [SerializeField]
    private GameObject Animation;
    [SerializeField]
    private GameObject ArrowLeft;
    [SerializeField]
    private GameObject ArrowRight;
    [SerializeField]
    private Image[] CardFrontImage;
    [SerializeField]
    private GameObject CardBack;
    [SerializeField]
    private GameObject FacebookButton;
    [SerializeField]
    private Text CardBackNo;
    [SerializeField]
    private Text CardBackName;
    [SerializeField]
    private Text CardBackText;
    [SerializeField]
    private Image CardBackFace;
    [SerializeField]
    private Sprite[] FaceSpriteArray;

    /// <summary>
    /// Position within cardList and cardSDIndexList of the card shown in the middle.
    /// </summary>
    private int index;

    /// <summary>
    /// Slot number to open on, set by CardHolderController before it loads this scene; if no listed
    /// slot matches it, index stays 0 and the first owned card is shown.
    /// </summary>
    public static int OpenCardNo
    {
        get;
        set;
    }

    /// <summary>
    /// Slot numbers of owned cards in ascending order; entry i belongs to the same card as entry i
    /// of cardSDIndexList.
    /// </summary>
    private List<int> cardList = new List<int>();
    private List<int> cardSDIndexList = new List<int>();
    /// <summary>
    /// Card IDs run from 1, so this is BromideNum - 1 and IDs 1 through BromideNum - 1 are scanned.
    /// </summary>
    private int DispCardKind;
    /// <summary>
    /// Highest character number found, used as the row width when turning rarity and character into
    /// a slot.
    /// </summary>
    private int DispCardChar;
    private SD_BromideList bromideList;
    // Use this for initialization
    void Start()
    {
        bromideList = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
        DD_UserCard userCard = DBManager.Instance.GetDD(DBManager.DDDef.UserCard) as DD_UserCard;
        SD_BromideList card = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
        DispCardKind = card.BromideNum - 1;
        for (int i = 0; i < DispCardKind; i++)
        {
            SD_BromideList.BromideData bromideData = card.GetBromideData(i + 1);
            // The first pass only finds the largest charNo, which the slot formula in the second
            // pass needs.
            if (DispCardChar < bromideData.charNo)
            {
                DispCardChar = bromideData.charNo;
            }
        }

        int[] cards = new int[DispCardKind];
        int[] cardIDs = new int[DispCardKind];
        for (int i = 0; i < DispCardKind; i++)
        {
            SD_BromideList.BromideData bromideData = card.GetBromideData(i + 1);

            if (bromideData == null)
                continue;

            // Slot = rare * DispCardChar + charNo - 1; with 48 characters, rarity 2 and character
            // 5 give 2 * 48 + 4 = 100.
            cards[bromideData.rare * DispCardChar + bromideData.charNo - 1] = userCard.GetBromideAllNum(i + 1);
            cardIDs[bromideData.rare * DispCardChar + bromideData.charNo - 1] = i + 1;
        }
        // Walking slots in ascending order keeps the carousel order the same as the holder grid.
        for (int i = 0; i < DispCardKind; i++)
        {
            if (cards[i] > 0)
            {
                cardList.Add(i);
                cardSDIndexList.Add(cardIDs[i]);
            }
        }
        // With nothing owned, slot 0 is listed so cardList is never empty.
        if (cardList.Count == 0)
        {
            cardList.Add(0);
        }

        // OpenCardNo is a slot number, so it is matched against the stored values, not the list
        // positions.
        for (int i = 0; i < cardList.Count; i++)
        {
            if (cardList[i] == OpenCardNo)
            {
                index = i;
                break;
            }
        }

        // With one card there is nothing to slide to, so both arrows are hidden.
        if (cardList.Count <= 1)
        {
            ArrowLeft.SetActive(false);
            ArrowRight.SetActive(false);
        }

        SetCardFront(index);
        SetCardBack(index);

        // Without a valid Facebook session the share button is greyed out and stops taking clicks.
        if (!FacebookAndroid.isSessionValid())
        {
            FacebookButton.GetComponent<Image>().color = Color.gray;
            FacebookButton.GetComponent<Button>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Steps back one card, wrapping from the first to the last, and slides the content right by
    /// 960 so the previous card comes in from the left; the back stays hidden until AnimationEnd.
    /// </summary>
    private void MoveRight()
    {
        index--;
        if (index < 0)
        {
            index = cardList.Count - 1;
        }
        CardBack.SetActive(false);
        StartCoroutine(Move(new Vector3(960, 0, 0)));
    }

    private void MoveLeft()
    {
        index++;
        if (index >= cardList.Count)
        {
            index = 0;
        }
        CardBack.SetActive(false);
        StartCoroutine(Move(new Vector3(-960, 0, 0)));
    }

    /// <summary>
    /// Each frame t grows by deltaTime / MoveTime and the object is slerped from where it is now
    /// toward target, so the step shrinks as it nears the end; at 60 frames per second t passes 1
    /// after about 30 frames. Once t reaches 1 or the object is within 0.5 units, it is put back at
    /// zero and AnimationEnd redraws the images so the new card sits in the middle.
    /// </summary>
    private IEnumerator Move(Vector3 target)
    {
        float t = 0;
        while (true)
        {
            t += Time.deltaTime / MoveTime;
            float subx = Mathf.Abs(Animation.transform.localPosition.x - target.x);
            if (t >= 1 || subx < 0.5f)
            {
                Animation.transform.localPosition = Vector3.zero;
                AnimationEnd();
                yield break;
            }
            Animation.transform.localPosition = Vector3.Slerp(
                Animation.transform.localPosition, target, t);
            yield return null;
        }
    }

    /// <summary>
    /// Resetting the position before redrawing makes the swap of sprites invisible: the slid-in
    /// image is replaced by the same card at the centre.
    /// </summary>
    public void AnimationEnd()
    {
        Animation.transform.localPosition = Vector3.zero;

        SetCardFront(index);
        SetCardBack(index);
        CardBack.SetActive(true);
    }

    /// <summary>
    /// Builds the share text from the large card image path on the current server, the card ID
    /// padded to three digits and the card name, and opens the contribution window only while the
    /// session is still valid; FinishedContribute receives the button the player pressed.
    /// </summary>
    public void OnClickFacebookButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        int no = cardSDIndexList[index];
        SD_BromideList.BromideData bromideData = bromideList.GetBromideData(no);

        // For character 5 at rarity 2 the name part is "card_osr_l_05_r"; SetRarityString supplies
        // the leading underscore.
        string cardFileName = NetEnv.CurrentServer
            + "html/card_l/card_osr_l_"
            + bromideData.charNo.ToString("00") + SetRarityString(bromideData.rare)
            + ".png";

        string message = cardFileName + "\n"
            + "カードNo." + no.ToString("000") + "『" + bromideData.name + "』" + "\n"
            + "【おしり前マン～OSIRIUS～】" + "\n"
            + "http://official.example" + "\n"
            + "@game_official";
        if (FacebookAndroid.isSessionValid())
        {
            SnsContributionWindowController.Open(SnsContributionWindowController.TYPE.FACEBOOK,
                message, true, FinishedContribute);
        }
    }

    /// <summary>
    /// Uses the same text as the Facebook share plus a hashtag line, URL-escapes it and opens the
    /// tweet intent page in the browser; no session check is made here.
    /// </summary>
    public void OnClickTwitterButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        int no = cardSDIndexList[index];
        SD_BromideList.BromideData bromideData = bromideList.GetBromideData(no);

        string cardFileName = NetEnv.CurrentServer
            + "html/card_l/card_osr_l_"
            + bromideData.charNo.ToString("00") + SetRarityString(bromideData.rare)
            + ".png";

        string message = cardFileName + "\n"
            + "カードNo." + no.ToString("000") + "『" + bromideData.name + "』" + "\n"
            + "【おしり前マン～OSIRIUS～】" + "\n"
            + "http://official.example" + "\n"
            + "@game_official"
            + "\n#おしり前マン";

        Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(message));
    }

    /// <summary>
    /// Maps rarity 0 to 4 onto file suffixes that start with an underscore; any other value yields
    /// an empty string.
    /// </summary>
    private string SetRarityString(int rare)
    {
        string rareString = string.Empty;
        switch (rare)
        {
            case 0:
                rareString = "_c";
                break;
            case 1:
                rareString = "_uc";
                break;
            case 2:
                rareString = "_r";
                break;
            case 3:
                rareString = "_sr";
                break;
            case 4:
                rareString = "_ur";
                break;
        }
        return rareString;
    }

    /// <summary>
    /// Returns to the holder page that contains the current slot, 18 slots per page; slot 40 gives
    /// page 40 / 18 = 2.
    /// </summary>
    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
        int cardNo = cardList[index];
        CardHolderController.OpenHolderPage = cardNo / 18;
        SceneManager.NextScene("OSR_CardHolderMenu");

    }

    /// <summary>
    /// Fills the three front images with the previous, current and next cards, wrapping at both
    /// ends so the carousel loops; with a single card all three show it. The parameter hides the
    /// field of the same name.
    /// </summary>
    private void SetCardFront(int index)
    {
        int prevIndex = index - 1;
        if (prevIndex < 0)
        {
            prevIndex = cardList.Count - 1;
        }
        SD_BromideList.BromideData prevData = bromideList.GetBromideData(cardSDIndexList[prevIndex]);
        CardFrontImage[0].sprite = CardManager.GetCardSprite(prevData.rare, prevData.charNo);
        SD_BromideList.BromideData currentData = bromideList.GetBromideData(cardSDIndexList[index]);
        CardFrontImage[1].sprite = CardManager.GetCardSprite(currentData.rare, currentData.charNo);
        int nextIndex = index + 1;
        if (nextIndex >= cardList.Count)
        {
            nextIndex = 0;
        }
        SD_BromideList.BromideData nextData = bromideList.GetBromideData(cardSDIndexList[nextIndex]);
        CardFrontImage[2].sprite = CardManager.GetCardSprite(nextData.rare, nextData.charNo);
    }

    /// <summary>
    /// Shows the card ID, name, text and character face of the given position; FaceSpriteArray is
    /// indexed by charNo - 1, so character 1 uses element 0. A missing data entry is logged with
    /// its ID.
    /// </summary>
    private void SetCardBack(int index)
    {
        CardBackNo.text = "No." + cardSDIndexList[index].ToString();

        SD_BromideList.BromideData data = bromideList.GetBromideData(cardSDIndexList[index]);

        if(data == null)
        {
            Debug.LogError("INDEX:" + cardSDIndexList[index]);
        }

        CardBackName.text = data.name;
        CardBackText.text = data.text;
        CardBackFace.sprite = FaceSpriteArray[data.charNo - 1];
    }

    /// <summary>
    /// Only a YES result shows the dialog confirming the post.
    /// </summary>
    private void FinishedContribute(SystemUIDialog.BUTTON _button)
    {
        if (_button == SystemUIDialog.BUTTON.YES)
        {
            SystemManager.Instance.gSystemDialog.OpenDialog("Window03", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER, "投稿が完了しました。", string.Empty, null);
        }
    }
}
