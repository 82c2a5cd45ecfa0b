/*
 * Lists the friends the player has added. Start makes one card for each friend index flagged in
 * the cached hip-friend data, stacks the cards in the scroll content and sizes it to fit. Clicking
 * a card stores its index for the friend page and loads that scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Net;

public class FHBSignUpListMenuController : MonoBehaviour 
{
  [SerializeField]
  private GameObject Item;
  [SerializeField]
  private ScrollRect Scroll;
  [SerializeField]
  private FHBManager manager;

	void Start ()
  {
    int num = 0;
    DD_UserHipFriend user = (DD_UserHipFriend)DBManager.Instance.GetDD(DBManager.DDDef.UserHipFriend);
    // The friend check uses the character number converted from the friend index, while the cards
    // and UserData use the friend index itself.
    for (int i = 0; i < Defines.OsmFriendNum; ++i)
    {
      if (user.IsFriend((int)Defines.FriendId2CharaNo(i)))
      {
        GameObject card = Instantiate(Item) as GameObject;
        card.transform.SetParent(Scroll.transform.FindChild("Content"));
        // Cards sit 140 units apart going down. With 3 friends they are at 0, -140 and -280, and
        // the content height becomes 420.
        card.transform.localPosition = new Vector3(0, -num * 140, 0);
        card.transform.localScale = Vector3.one;
        card.SetActive(true);
        var replay = manager.GetReplay(UserData.Instance.friendGood[i], i);
        card.GetComponent<FHBFriendContainer>().Initialize(i,replay,UserData.Instance.friendGood[i]);
        num++;
      }
    }
    Scroll.transform.FindChild("Content").GetComponent<RectTransform>().sizeDelta = new Vector2(500, num * 140);
  }
	
	void Update ()
  {
	
	}

  public void OnClickHomeButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FaceHipBook, true, false);
  }

  public void OnClickCloseButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_HomeMenu, true, false);
  }

  public void OnClickFriendItem(GameObject obj)
  {
    FHBFriendPageMenuController.selIndex = obj.GetComponent<FHBFriendContainer>().ID;
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FHBFriendPageMenu, true, false);
  }
}
