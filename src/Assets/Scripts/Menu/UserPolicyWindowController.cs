/*
 * Shows the user policy as a popup window. Open instantiates the prefab at zero scale, stores the
 * callback and fills the text from the UserPolicy data. Start then sets the In state, in which
 * Update scales the window up over InOutTime and pins the text to the top. Yes or No runs the
 * callback, plays a sound and switches to Out, which scales the window down and destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UserPolicyWindowController : MonoBehaviour
{
	// 状態
	private enum State
	{
		In,
		Wait,
		Out,
	}

	// 開閉アニメ秒数
	private const float InOutTime = 0.25f;


	[SerializeField]
	private Transform _windowTransform;
	
	[SerializeField]
	private Text _titleText;

	[SerializeField]
	private Text _policyText;

	[SerializeField]
	private Scrollbar _textScrollbar;

	[SerializeField]
	private ScrollRect _textScrollRect;

	private State nowState;
	private float timer;

	private Action<SystemUIDialog.BUTTON> callback;


	private Transform WindowTransform { get { return _windowTransform; } }
	private Text TitleText { get { return _titleText; } }
	private Text PolicyText { get { return _policyText; } }
	private Scrollbar TextScrollbar { get { return _textScrollbar; } }
	private ScrollRect TextScrollRect { get { return _textScrollRect; } }


	// Use this for initialization
	void Start () {
		this.nowState = State.In;
		this.timer = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		switch(this.nowState)
		{
		case State.In:
			// Scroll motion is stopped and the text held at y 0 for the whole opening, so it
			// appears scrolled to the top.
			this.TextScrollRect.StopMovement();
			Vector3 pos = this.PolicyText.rectTransform.localPosition;
			pos.y = 0f;
			this.PolicyText.rectTransform.localPosition = pos;

			this.timer += Time.deltaTime;
			float inRate = this.timer / InOutTime;
			if(inRate >= 1f) {
				inRate = 1f;
				this.nowState = State.Wait;
			}
			// Slerp starts from the current scale each frame, so growth eases in; at rate 1 it
			// lands on exactly one. After 0.1 seconds the rate is 0.4.
			this.WindowTransform.localScale = Vector3.Slerp(this.WindowTransform.localScale, Vector3.one, inRate);
			break;
		case State.Wait:
			break;
		case State.Out:
			this.timer += Time.deltaTime;
			float outRate = this.timer / InOutTime;
			if(outRate >= 1f) {
				outRate = 1f;
				this.nowState = State.Wait;
				// Destroy takes effect after the frame, so the line below still sets the scale to
				// zero.
				GameObject.Destroy(this.gameObject);
			}
			this._windowTransform.localScale = Vector3.Slerp(this.WindowTransform.localScale, Vector3.zero, outRate);
			break;
		}
	}

	public void OnClickYes()
	{
		if(this.callback != null)
		{
			// The callback runs before the closing animation starts.
			this.callback(SystemUIDialog.BUTTON.YES);
		}
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT);
    	this.nowState = State.Out;
		this.timer = 0f;
	}

	public void OnClickNo()
	{
		if(this.callback != null)
		{
			this.callback(SystemUIDialog.BUTTON.NO);
		}
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
    	this.nowState = State.Out;
		this.timer = 0f;
	}

	public void OnScroll()
	{
	}

	/// <summary>
	/// 利用規約ポップアップを開く
	/// </summary>
	public static void Open(System.Action<SystemUIDialog.BUTTON> _callback)
	{
		GameObject obj = Resources.Load("Menu/Prefab/UserPolicyWindow") as GameObject;
		GameObject cloneObj = GameObject.Instantiate( obj ) as GameObject;
		UserPolicyWindowController controller = cloneObj.GetComponent<UserPolicyWindowController>();
		controller.WindowTransform.localScale = Vector3.zero;
		controller.callback = _callback;

		Net.SD_UserPolicy sd =  Net.DBManager.Instance.GetSD(Net.DBManager.SDDef.UserPolicy) as Net.SD_UserPolicy;
		controller.PolicyText.text = sd.GetText(0);
		// Height follows the text's preferred height so the scroll view can reach all of it.
		controller.PolicyText.rectTransform.sizeDelta = new Vector2(controller.PolicyText.rectTransform.sizeDelta.x, controller.PolicyText.preferredHeight);
		Vector3 pos = controller.PolicyText.rectTransform.localPosition;
		pos.y = 0f;
		controller.PolicyText.rectTransform.localPosition = pos;
		controller.TextScrollRect.StopMovement();
	}
}
