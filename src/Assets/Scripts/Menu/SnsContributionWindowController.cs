/*
 * Shows a popup that posts text to Facebook or Twitter. Open instantiates the prefab and fills in
 * type, default text, editability and callback. Start waits one frame, fills the title and text,
 * and sets Initialized, after which Update scales the window in, tracks the text while waiting,
 * and on Out scales it to zero and destroys it. Facebook posting can ask for publish_actions
 * permission and then waits for FacebookManager reauthorization events, subscribed in OnEnable, or
 * for a timeout. The callback gets YES only from a successful Facebook post and NO from the back
 * button; the Twitter path opens a browser and does not call it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class SnsContributionWindowController : MonoBehaviour
{
    public enum TYPE
    {
        FACEBOOK,
        TWITTER,
    }

    enum State
    {
        In,
        Wait,
        Out,
    };

    //ウィンドウ拡大／縮小にかける時間
    const float InOutTime = 0.25f;

    //各オブジェクト
    [SerializeField]
    private Transform WindowTransform;

    [SerializeField]
    private Text TitleText;

    [SerializeField]
    private Image InputFieldBg;

    [SerializeField]
    private Text ContributionText;

    [SerializeField]
    private InputField ContributionField;

    [SerializeField]
    private Button EndButton;

    /// <summary>
    /// Called with YES by CompletionHandler after a successful post and with NO by OnClickBack; it
    /// may be null, and each caller checks for that.
    /// </summary>
    Action<SystemUIDialog.BUTTON> callback;

    private string DefaultText = string.Empty;

    bool Initialized;

    State nowState;
    float timer;

    TYPE ContributionType;
    bool CanEdit;

    /// <summary>
    /// Set true just before asking for publish permission and cleared by either reauthorization
    /// event; PostMessageToFacebook polls it each frame.
    /// </summary>
    bool ReauthorizingPermissions;

    string currentText = string.Empty;
    bool textChanged;

    //フォーカス
    bool onFocus;

    /// <summary>
    /// A non-null error shows the failure dialog and returns without calling the callback.
    /// </summary>
    private void CompletionHandler(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError(error);
            SystemManager.Instance.gSystemDialog.OpenDialog("Window03",
                SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER,
                "投稿に失敗しました。", string.Empty, null, true);
            return;
        }

        Utils.logObject(result);

        // 投稿できてから呼び出し元に知らせる
        if (callback != null)
        {
            callback(SystemUIDialog.BUTTON.YES);
        }
    }

    public void OnClickContributionButton()
    {
        if (ContributionType == TYPE.FACEBOOK)
        {
            // Coroutines are started by name here, so these strings must match the method names
            // exactly.
            StartCoroutine("PostMessageToFacebook");
        }
        else if (ContributionType == TYPE.TWITTER)
        {
            StartCoroutine("PostMessageToTwitter");
        }
    }

    public void OnClickBack()
    {
        if (callback != null)
        {
            callback(SystemUIDialog.BUTTON.NO);
        }

        // The caller is notified first; resetting timer makes the Out animation start from zero.
        nowState = State.Out;
        timer = 0;
    }

    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            onFocus = true;
        }
    }

    public void OnTextChange()
    {
        textChanged = true;
    }

    public void OnTextEndEdit()
    {
        if (!string.IsNullOrEmpty(currentText) && string.IsNullOrEmpty(ContributionField.text))
        {
            ContributionField.text = currentText;
        }

        onFocus = false;
    }

    /// <summary>
    /// The new window's scale is set to zero so it is invisible until the In state grows it. The
    /// fields set here are read by Start, which runs after this method returns and waits one more
    /// frame before reading them.
    /// </summary>
    public static void Open(TYPE _type, string _defaultText, bool _canEdit, System.Action<SystemUIDialog.BUTTON> _callback)
    {
        GameObject Obj = Resources.Load("Menu/Prefab/SnsContributionWindow") as GameObject;
        GameObject dialog = Instantiate(Obj) as GameObject;

        SnsContributionWindowController script = dialog.GetComponent<SnsContributionWindowController>();

        script.WindowTransform.localScale = Vector3.zero;

        script.ContributionType = _type;

        script.CanEdit = _canEdit;
        script.DefaultText = _defaultText;

        script.callback = _callback;
    }

	IEnumerator PostMessageToFacebook()
	{
		if( FacebookAndroid.isSessionValid() )
		{
			if( HasPublishActionsPermission() )
			{
				Facebook.instance.postMessage( ContributionText.text, CompletionHandler );
            }
			else
			{
				// Asks for publish_actions and then polls, one frame at a time, until a
				// reauthorization event clears the flag or Defines.FbConnectionTimeout seconds
				// pass. Unscaled delta time is used, so a time scale of zero cannot stall the
				// wait.
				FacebookAndroid.reauthorizeWithPublishPermissions( new string[] { "publish_actions" }, FacebookSessionDefaultAudience.Everyone );
                ReauthorizingPermissions = true;

                float connectionTimer = 0.0f;

                while (ReauthorizingPermissions)
				{
                    if(connectionTimer >= Defines.FbConnectionTimeout)
                    {
                        break;
                    }

                    connectionTimer += Time.unscaledDeltaTime;
                    yield return null;
				}

				// Permission is checked again after success, failure or timeout, so the last two
				// both end in the failure dialog.
				if( HasPublishActionsPermission() )
				{
					Facebook.instance.postMessage( ContributionText.text, CompletionHandler );
                }
                else
                {
                    SystemManager.Instance.gSystemDialog.OpenDialog("Window03",
                        SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER,
                        "投稿に失敗しました。", string.Empty, null, true);
                }
            }
		}
		else
		{
			SystemManager.Instance.gSystemDialog.OpenDialog("Window03",
				SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.MIDDLE_CENTER,
				"投稿に失敗しました。", string.Empty, null, true);
		}

        // Every path, whether it succeeds, fails or is refused, ends by closing the window.
        nowState = State.Out;
        timer = 0;
    }

    private IEnumerator PostMessageToTwitter()
    {
        // The text is URL-escaped and added to the tweet intent URL; opening that URL is the whole
        // post.
        Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(ContributionText.text));

        nowState = State.Out;
        timer = 0;

        yield break;
    }

    IEnumerator Start()
    {
        nowState = State.In;
        timer = 0;

        // Waits one frame before reading ContributionType, DefaultText and CanEdit. Update does
        // nothing until Initialized is set below.
        yield return null;

        if (ContributionType == TYPE.FACEBOOK)
        {
            TitleText.text = "Facebookに投稿";
        }
        else
        {
            TitleText.text = "Twitterに投稿";
        }

        ContributionField.enabled = false;

        ContributionText.text = DefaultText;
        ContributionField.text = DefaultText;

        // When editing is not allowed, the input field stays disabled, its background is hidden
        // and the text is drawn in white.
        if (CanEdit)
        {
            ContributionField.enabled = true;
        }
        else
        {
            InputFieldBg.enabled = false;
            ContributionText.color = Color.white;
        }

        Initialized = true;

        yield break;
    }

    void Update()
    {
        if (!Initialized)
        {
            return;
        }

        switch (nowState)
        {
            case State.In:
                timer += Time.deltaTime;

                // Grows over InOutTime seconds; for example, 0.125 s after opening the ratio is
                // 0.5. At a ratio of 1 or more it is clamped and the state moves to Wait.
                float inRatio = timer / InOutTime;

                if (inRatio >= 1.0f)
                {
                    inRatio = 1.0f;
                    nowState = State.Wait;
                }

                // Each frame slerps from the current scale, not from zero, toward one, so the
                // growth eases out; a ratio of 1 snaps the scale to exactly one.
                WindowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.one, inRatio);

                break;
            case State.Wait:
                // Uses the same currentText tracking as the name field on the settings screen, so
                // OnTextEndEdit can restore the text if the field comes back empty.
                if (!onFocus)
                {
                    if (!string.IsNullOrEmpty(ContributionField.text) ||
                        (textChanged && string.IsNullOrEmpty(ContributionField.text)))
                    {
                        currentText = ContributionField.text;
                    }
                }

                textChanged = false;
                break;
            case State.Out:
                timer += Time.deltaTime;

                float outRatio = timer / InOutTime;

                if (outRatio >= 1.0f)
                {
                    outRatio = 1.0f;
                    // Destroy takes effect at the end of the frame, so the Slerp below still runs
                    // once with a ratio of 1 and sets the scale to zero.
                    nowState = State.Wait;

                    ContributionField.enabled = false;

                    //コンポーネント破壊
                    Destroy(gameObject);
                }

                WindowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.zero, outRatio);

                break;
            default:
                break;
        }
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so only an enabled window reacts to
        // reauthorization results.
        FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
        FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
    }


    void OnDisable()
    {
        FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
        FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
    }


    void reauthorizationSucceededEvent()
    {
        Debug.Log("reauthorizationSucceededEvent");
        ReauthorizingPermissions = false;
    }


    void reauthorizationFailedEvent(P31Error error)
    {
        Debug.Log("reauthorizationFailedEvent: " + error);
        ReauthorizingPermissions = false;
    }

    bool HasPublishActionsPermission()
    {
        bool rtnPermission = false;
        // Without a valid session this reports no permission; otherwise it scans the session
        // permissions, skipping nulls, for the exact string publish_actions.
        if (!FacebookAndroid.isSessionValid())
        {
            return rtnPermission;
        }

        var permissions = FacebookAndroid.getSessionPermissions();
        foreach (var perm in permissions)
        {
            if (perm == null) continue;

            if (perm.ToString() == "publish_actions")
            {
                rtnPermission = true;
                break;
            }
        }

        return rtnPermission;
    }
}
