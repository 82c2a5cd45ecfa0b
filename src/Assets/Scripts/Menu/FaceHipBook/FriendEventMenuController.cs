/*
 * Plays the scene where a friend joins, with the static FriendID choosing the dialogue and sprite.
 * Start waits for the sprite, then runs the intro: fade in, slide both stand-up panels into place,
 * enable Next and type out the join line. Each press of Next moves state forward: it finishes the
 * typing, types the result line, finishes that line, and finally registers the friend on the
 * server before fading out to the club menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Net;

public class FriendEventMenuController : MonoBehaviour 
{
  [SerializeField] private Text Message;
  [SerializeField] private Image StandUp;
  [SerializeField] private Text Name;
  [SerializeField] private FriendEventManager manager;
  [SerializeField] private GameObject Fade;
  [SerializeField] private GameObject StandUpL;
  [SerializeField] private GameObject StandUpR;
  [SerializeField] private Button NextButton;

  /// <summary>
  /// Counts the Next steps: 0 while the join line types, 1 once it is shown, 2 while the result
  /// line types, and 3 when ready to register. StringSplit also adds one when its typing finishes.
  /// </summary>
  private int state;

  private FriendEventManager.FriendEventSetting setting;

  public static int FriendID = 0;

	void Awake ()
  {
    // Set in Awake before Start runs; Start hides the loading display itself once the sprite is
    // ready.
    SceneManager.IsContinueLoading = true;
	}
	
	IEnumerator Start ()
  {
    var settings = manager.GetEventSetting();
    setting = settings[FriendID];
    yield return StartCoroutine(FriendEventManager.LoadSprite(new int[] { FriendID}));
    CreateSprite();
    Name.text = setting.name;
    SystemManager.DispNowLoading(false);
    StartCoroutine(EventStart());
	}
	
	void Update ()
  {
	
	}

  /// <summary>
  /// Drops the shared sprite cache when the scene ends, so the next event loads its sprite again.
  /// </summary>
  void OnDestroy()
  {
    FriendEventManager.UnloadSprite();
  }

  void CreateSprite()
  {
    StandUp.sprite = FriendEventManager.GetSprite(FriendID);
  }

  IEnumerator EventStart()
  {
      yield return new WaitForSeconds(0.1f);
      yield return FadeIn(0.5f);
      yield return new WaitForSeconds(0.1f);
      yield return StartCoroutine(MoveCR(StandUpL, StandUpL.transform.localPosition,new Vector2(-281,-80),0.5f));
      yield return StartCoroutine(MoveCR(StandUpR, StandUpR.transform.localPosition,new Vector2(200,-80),0.5f));
      yield return new WaitForSeconds(0.1f);
      NextButton.enabled = true;
      StartCoroutine(StringSplit(setting.serifEvent, Message));
  }

  IEnumerator EventEnd()
  {
      yield return new WaitForSeconds(0.1f);
      yield return FadeOut(0.5f);
      SceneManager.NextScene(SceneName.OSR_ClubMenu, true, false);
  }

  /// <summary>
  /// Adds one character every 0.05 s, so a 40-character line takes 2 s. The state step at the end
  /// matches the one Next makes when skipping.
  /// </summary>
  IEnumerator StringSplit(string message, Text text)
  {
    text.text = string.Empty;
    for (int i = 0; i < message.Length; i++)
    {
      text.text = string.Format("{0}{1}", text.text, message.Substring(i, 1));
      yield return new WaitForSeconds(0.05f);
    }
    state++;
  }

  Coroutine FadeIn(float time)
  {
      return StartCoroutine(FadeCR(1.0f, 0.0f, time));
  }

  Coroutine FadeOut(float time)
  {
      return StartCoroutine(FadeCR(0.0f, 1.0f, time));
  }

  IEnumerator FadeCR(float startAlpha, float targetAlpha, float _time)
  {
      Fade.SetActive(true);
      Image fadeImage = Fade.GetComponent<Image>();
      fadeImage.color = new Color(0.0f, 0.0f, 0.0f, startAlpha);
      float elapsedTime = 0f;
      while (elapsedTime < _time)
      {
          // Alpha follows elapsed / time; with a time of 0.5, a fade-in sits at alpha 0.5 after
          // 0.25 s.
          fadeImage.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(startAlpha, targetAlpha, elapsedTime / _time));
          yield return null;
          // Unscaled time keeps fades and moves running even when the time scale changes.
          elapsedTime += Time.unscaledDeltaTime;
      }

      // フェードアウトの後は黒いまま次のシーンへ
      Fade.SetActive(targetAlpha < 1.0f);
  }

  IEnumerator MoveCR(GameObject targetObj, Vector2 startPos,Vector2 targetPos,float _time)
  {
    Transform tf = targetObj.transform;
    tf.localPosition = startPos;

    float startX = startPos.x;
    float startY = startPos.y;
    float targetX = targetPos.x;
    float targetY = targetPos.y;

    float elapsedTime = 0f;
    while (elapsedTime < _time)
    {
      tf.localPosition = new Vector3(Mathf.Lerp(startX, targetX, elapsedTime / _time),Mathf.Lerp(startY,targetY,elapsedTime / _time));
      yield return null;
      elapsedTime += Time.unscaledDeltaTime;
    }
  }

  public void OnClickNextButton()
  {
    switch (state)
    {
      case 0:
        // Stops the typing coroutine before the whole line is shown, so it cannot keep adding
        // characters afterwards.
        StopAllCoroutines();
        Message.text = setting.serifEvent;
        state++;
        break;
      case 1:
        StartCoroutine(StringSplit(setting.name + "がおしり前フレンドになった！", Message));
        Name.text = string.Empty;
        SoundManager.PlaySEWithSeNo(SeNo._36_CARD_RESULT1, 0.0f, 1.0f, false, false);
        state++;
        break;
      case 2:
        StopAllCoroutines();
        Message.text = setting.name + "がおしり前フレンドになった！";
        state++;
        break;
      case 3:
        // Disabled so the request is sent once; the callback ends the scene whatever the result.
        NextButton.enabled = false;
        var hipFriend = new ApiHipFriend();
        hipFriend.RequestCharaNo = (int)Defines.FriendId2CharaNo(FriendID);
        hipFriend.RequestAsync((NetLib.Enum.ResponseCode result, NetLib.ReqBase dbBase, object userData) =>
        {
          // 登録できなかった時 (通信エラー、サーバーのエラー) はフレンドにしない
          if (result == NetLib.Enum.ResponseCode.Success && dbBase.ReturnResponse.serverDetailCode == 0)
          {
            UserData.Instance.friendGood[FriendID] = true;
            UserData.SaveUserData();
          }
          // EventEnd also runs after a failure, so the player leaves the event even when the
          // friend was not saved.
          StartCoroutine(EventEnd());
        }, null);
        break;
    }
  }
}
