/*
 * Shows the profile page of the friend whose index is in the static selIndex. Start fills the
 * profile text, then the comment chosen from the friend's good flag and saved comment index, then
 * the face icon. The buttons play a sound and switch scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FHBFriendPageMenuController : MonoBehaviour 
{
  [SerializeField]
  private Text Name;
  [SerializeField]
  private Text Age;
  [SerializeField]
  private Text MaterTitle;
  [SerializeField]
  private Text Mater;
  [SerializeField]
  private Text Favorite;
  [SerializeField]
  private Text Hip;
  [SerializeField]
  private Text SelfIntroduction;
  [SerializeField]
  private Text Title;
  [SerializeField]
  private Text Coment;
  [SerializeField]
  private Image ProfileImage;
  [SerializeField]
  private Image ComentImage;
  [SerializeField]
  private FHBManager manager;

  /// <summary>
  /// The sign-up list writes this before it loads this scene; being static, it survives the scene
  /// change.
  /// </summary>
  public static int selIndex;

  void Start()
  {
    SetPage();
    SetComent();
    SetIcon();
  }

  void Update()
  {

  }

	void SetPage()
  {
    var profile = manager.GetProfile();
    // Profile entries are offset by one because entry 0 is the player's own page, so friend index
    // 3 reads entry 4.
    Name.text = profile[selIndex+1].name;
    Age.text = profile[selIndex+1].age;
    MaterTitle.text = profile[selIndex + 1].materTitle;
    Mater.text = profile[selIndex+1].mater;
    Favorite.text = profile[selIndex+1].favorite + " " + profile[selIndex+1].things;
    Hip.text = profile[selIndex+1].hip;
    SelfIntroduction.text = profile[selIndex+1].introduction;
  }

  void SetComent()
  {
    // The replay set depends on whether the friend is marked good, and the saved comment index
    // picks the same slot in both the title and the comment arrays.
    var replay = manager.GetReplay(UserData.Instance.friendGood[selIndex], selIndex);
    Title.text = replay.title[UserData.Instance.friendComent[selIndex]];
    Coment.text = replay.coment[UserData.Instance.friendComent[selIndex]];

  }

  void SetIcon()
  {
    var faceTexture = FHBManager.GetFaceTexture((Defines.FriendID)selIndex);
    var _sprite = Sprite.Create(faceTexture, new Rect(0.0f, 0.0f, faceTexture.width, faceTexture.height), new Vector2(0.5f, 0f));
    ProfileImage.sprite = _sprite;
    ComentImage.sprite = _sprite;
  }

  public void OnClickHomeButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FaceHipBook, true, false);
  }

  public void OnClickSignUpButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FHBSignUpListMenu, true, false);
  }

  public void OnClickCloseButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_HomeMenu, true, false);
  }
}
