/*
 * Shows the player's own page: profile entry 0, plus a title and a comment from the set for the
 * last power-up. The buttons play a sound and move to the info, sign-up list or home scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FaceHipBookController : MonoBehaviour 
{

  [SerializeField]
  private Text Name;
  [SerializeField]
  private Text Age;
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
  private FHBManager manager;

	void Start ()
  {
    SetMyPage();
    SetComent();
  }
	
	void Update ()
  {
	
	}

  void SetMyPage()
  {
    var profile = manager.GetProfile();
    Name.text = profile[0].name;
    Age.text = profile[0].age;
    Mater.text = profile[0].mater;
    Favorite.text = profile[0].favorite + " " + profile[0].things;
    Hip.text = profile[0].hip;
    SelfIntroduction.text = profile[0].introduction;
  }

  void SetComent()
  {
    var coment = manager.GetComent();
    int lastPowerUp = UserData.Instance.LastPowerUp;
    // The saved index minus one wraps every 10, so 13 gives 2 and 10 gives 9. For power-up 5 it
    // wraps again into 0-4, turning 9 into 4. A saved 0 gives -1, which is then raised to 0.
    int idx = (UserData.Instance.MyComentIndex[lastPowerUp] - 1)%10;
    if(lastPowerUp == 5)idx %= 5;
    if (idx < 0) idx = 0;
    Title.text = coment[lastPowerUp].title[idx];
    Coment.text = coment[lastPowerUp].coment[idx];

  }

  public void OnClickMyInfoButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FHBMyInfoMenu, true, false);
  }

  public void OnClickCloseButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_HomeMenu, true, false);
  }

  public void OnClickSignUpButton()
  {
    SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
    SceneManager.NextScene(SceneName.OSR_FHBSignUpListMenu, true, false);

  }

}
