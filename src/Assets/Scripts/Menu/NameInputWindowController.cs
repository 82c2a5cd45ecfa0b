/*
 * Shows a name-entry window that scales in, waits for input and scales out, reporting the result
 * through a callback. Open loads the prefab from Resources, starts it at zero scale with the given
 * text and stores the callback; Update then steps through the In, Wait and Out states. The confirm
 * button is enabled only while the field holds text. currentText keeps the last saved entry so
 * that EndEdit can put it back when editing ends with an empty field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class NameInputWindowController : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of both the scale-in and the scale-out.
    /// </summary>
    private const float InOutTime = 0.25f;

    private enum State
    {
        In,
        Wait,
        Out
    }

    [SerializeField]
    private Transform _windowTransform;
    private Transform WindowTransform
    {
        get
        {
            return _windowTransform;
        }
    }

    [SerializeField]
    private InputField _inputField = null;
    private InputField TextInputField
    {
        get
        {
            return _inputField;
        }
    }

    [SerializeField]
    private Button _endButton;
    private Button EndButton
    {
        get
        {
            return _endButton;
        }
    }

    private System.Action<SystemUIDialog.BUTTON, string> callback = null;

    private State nowState;
    private float timer = 0f;

    private bool textChanged = false;
    /// <summary>
    /// Set when the application regains focus and cleared in EndEdit. While it is set, Update stops
    /// copying the field into currentText.
    /// </summary>
    private bool onFocus = false;

    private string currentText = string.Empty;

    // Use this for initialization
    void Start()
    {
        nowState = State.In;
        timer = 0f;

        EndButton.interactable = false;
        EndButton.image.color = Color.gray;
    }

    // Update is called once per frame
    void Update()
    {
        switch (nowState)
        {
            case State.In:
                timer += Time.deltaTime;
                // rate reaches 1 after 0.25 s (0.125 s gives 0.5). Slerp starts from the current
                // scale each frame, so the window eases toward full size and lands exactly on it
                // once rate is clamped to 1.
                float rate = timer / InOutTime;
                if (rate >= 1f)
                {
                    rate = 1f;
                    nowState = State.Wait;
                }
                WindowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.one, rate);
                break;
            case State.Wait:
                if (!onFocus)
                {
                    // A non-empty field is always saved. An empty one is saved only when
                    // textChanged is set, so a clear made through TextChange is kept and other
                    // empty values are not.
                    if (!string.IsNullOrEmpty(TextInputField.text) || (textChanged && string.IsNullOrEmpty(TextInputField.text)))
                    {
                        currentText = TextInputField.text;
                    }
                }
                textChanged = false;
                break;
            case State.Out:
                timer += Time.deltaTime;
                float rate2 = timer / InOutTime;
                if (rate2 >= 1f)
                {
                    rate2 = 1f;
                    nowState = State.Wait;
                    // Destroy takes effect at the end of the frame, so the Slerp below still runs
                    // once with rate 1 and sets the scale to zero.
                    Destroy(gameObject);
                }
                _windowTransform.localScale = Vector3.Slerp(WindowTransform.localScale, Vector3.zero, rate2);
                break;
        }
    }

    public void OnClickEndInput()
    {
        if( CheckNGWords( TextInputField.text ) == false )
        {
			WindowTransform.gameObject.SetActive(false);
            SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.OK, SystemUIDialog.POSITION.NONE, "その名前は使用できません", "エラー",
                (SystemUIDialog.BUTTON button) =>
                {
                    WindowTransform.gameObject.SetActive(true);
                }, true);
            return;
        }

        if (callback != null)
        {
            // The callback receives YES and the final text before the scale-out starts.
            callback(SystemUIDialog.BUTTON.YES, TextInputField.text);
        }
        nowState = State.Out;
        timer = 0f;
    }

    public void OnClickBack()
    {
        if (callback != null)
        {
            // Cancelling reports NO with a null name.
            callback(SystemUIDialog.BUTTON.NO, null);
        }
        nowState = State.Out;
        timer = 0f;
    }

    //アプリがフォーカスを得た
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            onFocus = true;
        }
    }

    public void TextChange()
    {
        textChanged = true;
        // Line breaks are stripped on every change so the name stays on one line. An empty result
        // disables and grays out the confirm button.
        TextInputField.text = TextInputField.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        if (string.IsNullOrEmpty(TextInputField.text))
        {
            EndButton.interactable = false;
            EndButton.image.color = Color.gray;
        }
        else
        {
            EndButton.interactable = true;
            EndButton.image.color = Color.white;
        }
    }

    public void EndEdit()
    {
        // Restores the last saved text when editing ends with an empty field, then applies the
        // same stripping and button state as TextChange.
        if (!string.IsNullOrEmpty(currentText) && string.IsNullOrEmpty(TextInputField.text))
        {
            TextInputField.text = currentText;
        }

        TextInputField.text = TextInputField.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        if (string.IsNullOrEmpty(TextInputField.text))
        {
            EndButton.interactable = false;
            EndButton.image.color = Color.gray;
        }
        else
        {
            EndButton.interactable = true;
            EndButton.image.color = Color.white;
        }

        onFocus = false;
    }

    public static void Open(string name, System.Action<SystemUIDialog.BUTTON, string> _callback)
    {
        GameObject loadObj = Resources.Load("Menu/Prefab/NameInputWindow") as GameObject;
        GameObject windowObj = Instantiate(loadObj) as GameObject;
        NameInputWindowController controller = windowObj.GetComponent<NameInputWindowController>();
        // Zero scale lets the In state grow the window from nothing. Start runs later, resets the
        // timer and disables the button.
        controller.WindowTransform.localScale = Vector3.zero;
        controller.TextInputField.text = name;
        controller.callback = _callback;
    }

    public static bool CheckNGWords( string check_str )
    {
		return true;
    }
}
