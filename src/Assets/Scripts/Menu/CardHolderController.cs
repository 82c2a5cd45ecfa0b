/*
 * Shows the card collection as pages of 18 slots in a 3 by 6 grid, with three page containers for
 * the previous, current and next page so a slide always reveals a filled neighbour. Start reads
 * held and total counts per slot, using the same rarity-by-character slot layout as the detail
 * screen, builds the grid buttons and fills the pages. AnimationLeft and AnimationRight change
 * pageIndex and slide MoveObject; AnimationEnd then refills all three containers for the new page.
 * A card click hands its slot to CardDetailMenuController through OpenCardNo, and that screen
 * sends back the page to reopen through OpenHolderPage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Net;

public class CardHolderController : MonoBehaviour
{
    /// <summary>
    /// Matches the 3 rows of 6 buttons built in Start; CardDetailMenuController also divides by 18
    /// to find the page.
    /// </summary>
    private const int PageCardNum = 18;
    private const float MoveTime = 0.5f;

    [SerializeField]
    private Sprite Ungained;
    [SerializeField]
    private GameObject CardBase;
    [SerializeField]
    private Transform[] CardListArray;
    [SerializeField]
    private GameObject MoveObject;
    [SerializeField]
    private GameObject RightArrow;
    [SerializeField]
    private GameObject LeftArrow;
    [SerializeField]
    private Text Collection;
    [SerializeField]
    private Text Page;

    /// <summary>
    /// Page to open, set by the detail screen; Start resets it to 0 after reading it, so later
    /// visits begin at the first page.
    /// </summary>
    public static int OpenHolderPage
    {
        get;
        set;
    }

    private int pageIndex;
    //カード種類数
    private int DispCardKind;
    private int DispCardChar;

    /// <summary>
    /// Zero-based last page, DispCardKind / 18; 100 kinds give 5, so the label shows six pages.
    /// </summary>
    private int MaxPageIndex;
    //カード所持数
    private int[] cardsNow;
    //カード所持総数
    private int[] cardsTotal;
    /// <summary>
    /// True while a slide is running; OnClickCard ignores taps in that time.
    /// </summary>
    private bool isMove;
    // Use this for initialization
    void Start()
    {
        int collectedNum = 0;
        DD_UserCard userCard = DBManager.Instance.GetDD(DBManager.DDDef.UserCard) as DD_UserCard;
        SD_BromideList bromideList = DBManager.Instance.GetSD(DBManager.SDDef.BromideList) as SD_BromideList;
        DispCardKind = bromideList.BromideNum - 1;
        for (int i = 0; i < DispCardKind; i++)
        {
            SD_BromideList.BromideData bromideData = bromideList.GetBromideData(i + 1);
            if (DispCardChar < bromideData.charNo)
            {
                DispCardChar = bromideData.charNo;
            }
        }
        MaxPageIndex = DispCardKind / PageCardNum;
        cardsNow = new int[DispCardKind];
        cardsTotal = new int[DispCardKind];
        for (int i = 0; i < DispCardKind; i++)
        {
            SD_BromideList.BromideData bromideData = bromideList.GetBromideData(i + 1);
            // Same slot formula as the detail screen: rare * DispCardChar + charNo - 1.
            int index = bromideData.rare * DispCardChar + bromideData.charNo - 1;
            cardsNow[index] = userCard.GetBromideNum(i + 1);
            cardsTotal[index] = userCard.GetBromideAllNum(i + 1);
            // Collected kinds count cards whose total ever held is above zero, even if none are
            // held now.
            if (cardsTotal[index] > 0)
            {
                collectedNum++;
            }
        }

        // Seven of 100 kinds reads "007/100".
        Collection.text = "獲得種類数:" + collectedNum.ToString().PadLeft(3, '0') + "/" + DispCardKind;
        // An out-of-range page is ignored and the holder opens on page 0.
        if (OpenHolderPage >= 0 && MaxPageIndex >= OpenHolderPage)
        {
            pageIndex = OpenHolderPage;

        }
        OpenHolderPage = 0;

        Page.text = "ページ:" + (pageIndex + 1).ToString().PadLeft(2, '0') + "/" + (MaxPageIndex + 1);

        // カードの作成
        foreach (var list in CardListArray)
        {
            // x is the row and y the column, 104.5 units apart across and 125 down; no = x * 6 + y
            // runs 0 to 17 in the same order the children are added, which is the offset
            // SetCardHolder adds to the page start.
            for (int x = 0; x < 3; x++)
            {
                for (int y = 0; y < 6; y++)
                {
                    var obj = Instantiate(CardBase) as GameObject;
                    obj.transform.SetParent(list, false);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = new Vector3(48 + y * 104.5f, -55 - 125 * x, 0);
                    int no = x * 6 + y;
                    obj.GetComponent<Button>().onClick.AddListener(
                        () => { OnClickCard(no); }
                    );

                    obj.SetActive(true);
                }
            }
        }

        // Left container gets the previous page and right container the next; SetCardHolder wraps
        // -1 and MaxPageIndex + 1 around.
        SetCardHolder(CardListArray[0], pageIndex - 1);
        SetCardHolder(CardListArray[1], pageIndex);
        SetCardHolder(CardListArray[2], pageIndex + 1);
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Child i shows slot page * 18 + i, and slots past DispCardKind are hidden. An obtained slot
    /// is turned back into rarity slot / DispCardChar and character slot % DispCardChar + 1, the
    /// inverse of the slot formula: slot 100 with 48 characters gives rarity 2, character 5. Slots
    /// never obtained get the placeholder sprite and a disabled button.
    /// </summary>
    private void SetCardHolder(Transform list, int page)
    {
        if (page < 0)
        {
            page = MaxPageIndex;
        }
        if (page > MaxPageIndex)
        {
            page = 0;
        }
        for (int i = 0; i < list.childCount; i++)
        {
            Transform child = list.GetChild(i);
            int index = page * PageCardNum + i;
            if (index < DispCardKind)
            {

                if (cardsTotal[index] > 0)
                {
                    child.GetComponent<Image>().sprite = CardManager.GetCardSprite(index / DispCardChar, index % DispCardChar + 1);
                    child.GetComponent<Button>().enabled = true;
                    // The label shows the current held count, which may be 0 for a card held
                    // before.
                    child.GetChild(0).GetComponent<Text>().text = cardsNow[index].ToString();
                }
                else
                {
                    child.GetComponent<Image>().sprite = Ungained;
                    child.GetComponent<Button>().enabled = false;
                    child.GetChild(0).GetComponent<Text>().text = string.Empty;
                }
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Goes to the previous page, wrapping to the last; stopping a running slide first lets the new
    /// one start from wherever the content is.
    /// </summary>
    private void AnimationRight()
    {
        pageIndex--;
        if (pageIndex < 0)
        {
            pageIndex = MaxPageIndex;
        }

        StopAllCoroutines();
        StartCoroutine(Move(new Vector3(960, 0, 0)));
        isMove = true;
    }

    private void AnimationLeft()
    {
        pageIndex++;
        if (pageIndex > MaxPageIndex)
        {
            pageIndex = 0;
        }

        StopAllCoroutines();
        StartCoroutine(Move(new Vector3(-960, 0, 0)));
        isMove = true;
    }

    /// <summary>
    /// Same easing as the detail screen's Move, but it ends only when t reaches 1.
    /// </summary>
    private IEnumerator Move(Vector3 target)
    {
        float t = 0;
        while (true)
        {
            t += Time.deltaTime / MoveTime;
            if (t >= 1)
            {
                MoveObject.transform.localPosition = Vector3.zero;
                AnimationEnd();
                yield break;
            }
            MoveObject.transform.localPosition = Vector3.Slerp(
                MoveObject.transform.localPosition, target, t);
            yield return null;
        }
    }

    /// <summary>
    /// Clears isMove so cards take taps again, then refills the three containers and the page
    /// label.
    /// </summary>
    public void AnimationEnd()
    {
        isMove = false;
        SetCardHolder(CardListArray[0], pageIndex - 1);
        SetCardHolder(CardListArray[1], pageIndex);
        SetCardHolder(CardListArray[2], pageIndex + 1);
        Page.text = "ページ:" + (pageIndex + 1).ToString().PadLeft(2, '0') + "/" + (MaxPageIndex + 1);
    }

    public void OnClickBackButton()
    {
        SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
        SceneManager.NextScene("OSR_HomeMenu");
    }

    /// <summary>
    /// Slot = page * 18 + button number; page 2, button 4 gives 40.
    /// </summary>
    public void OnClickCard(int no)
    {
        if (isMove)
        {
            return;
        }
        SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
        CardDetailMenuController.OpenCardNo = pageIndex * PageCardNum + no;
        SceneManager.NextScene("OSR_CardDetailMenu");
    }
}
