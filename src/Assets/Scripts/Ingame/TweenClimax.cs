/*
 * Plays a pop-up climax effect as a chain of iTween scale tweens. TweenClimaxStart grows the
 * object from zero to 1.4 over 0.8 seconds, and TweenWait then pulses it toward 1.2 in a ping-pong
 * loop. After 1.8 seconds, TweenClimaxEnd shrinks it to zero over 0.4 seconds, and Hide
 * deactivates it. Each step is triggered by iTween's oncomplete callback or by Invoke. Update
 * pauses or resumes the running tween while events are paused, using _currentState so that it acts
 * only once per change.
 */
using UnityEngine;

public class TweenClimax : MonoBehaviour
{
	// enum -------------------------------
	enum State
	{
		None,
		Tween,
		Pause,
	}

	// private ----------------------------
	private	State			_currentState;

	// unity event function ---------------
	void Update()
	{
		if (EventManager.IsEventPause == true && _currentState == State.Tween)
		{
			iTween.Pause(this.gameObject);
			_currentState = State.Pause;
		}
		else if (EventManager.IsEventPause == false && _currentState == State.Pause)
		{
			iTween.Resume(this.gameObject);
			_currentState = State.Tween;
		}
	}

	// CLIMAX! ----------------------------
	public void TweenClimaxStart()
	{
		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}

		float time_s = 0.8f;

		// Stopping the running tween and cancelling any pending end call lets a restart in
		// mid-sequence begin again from scale zero, without an earlier timer shrinking the object
		// early.
		iTween.Stop(this.gameObject);

		if (IsInvoking("TweenClimaxEnd"))
		{ 
			CancelInvoke("TweenClimaxEnd");
		}

		this.gameObject.transform.localPosition	= new Vector3(0.0f, 0.0f, 0.0f);
		this.gameObject.transform.localScale	= new Vector3(0.0f, 0.0f, 0.0f);

		iTween.ScaleTo(this.gameObject,
		               iTween.Hash(
			"x",				1.4f,
			"y",				1.4f,
			"islocal",			true,
		    "easeType",			iTween.EaseType.easeInOutQuad,
		    "time",				time_s,
		    "oncomplete",		"TweenWait",
		    "oncompletetarget",	this.gameObject
		));

		_currentState = State.Tween;
	}

	private void TweenWait()
	{
		float time_s = 0.6f;

		iTween.ScaleTo(this.gameObject,
		               iTween.Hash(
			"x",				1.2f,
			"y",				1.2f,
			"islocal",			true,
			"easeType",			iTween.EaseType.easeInOutQuad,
			"loopType",			iTween.LoopType.pingPong,
			"time",				time_s
		));

		_currentState = State.Tween;

		float wait_time_s = 1.8f;
		// Invoke counts down regardless of EventManager.IsEventPause, so the shrink can begin
		// during a pause; Update then pauses the new tween on the next frame.
		Invoke("TweenClimaxEnd", wait_time_s);
	}

	private void TweenClimaxEnd()
	{
		float time_s = 0.4f;

		iTween.Stop(this.gameObject);

		iTween.ScaleTo(this.gameObject,
		               iTween.Hash(
			"x",				0.0f,
			"y",				0.0f,
			"islocal",			true,
			"easeType",			iTween.EaseType.easeInOutQuad,
			"time",				time_s,
			"oncomplete",		"Hide",
			"oncompletetarget",	this.gameObject
		));

		_currentState = State.Tween;
	}

	private void Hide()
	{
		iTween.Stop(this.gameObject);
		_currentState = State.None;
		if (this.gameObject.activeSelf == true)
		{
			this.gameObject.SetActive(false);
		}
	}
}
