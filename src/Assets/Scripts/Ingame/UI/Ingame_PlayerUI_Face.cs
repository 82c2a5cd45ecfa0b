/*
 * Swaps the player's face sprite by state and reverts timed faces. Set picks from faceSprites by
 * the enum's integer value, so the array order must match the enum, and it finds the child "face"
 * image on first use. Update counts down only for BOMB, BOMB_FULL and HURT, then returns to CLIMAX
 * or NORMAL depending on the player's climax mode.
 */
using UnityEngine;
using UnityEngine.UI;

// This script handles the player's face UI

public class Ingame_PlayerUI_Face : MonoBehaviour
{
	public enum faceState
	{
		NORMAL	   = 0,
		BOMB       = 1,
		BOMB_FULL  = 2,
		HURT       = 3,
		CLIMAX     = 4,
	}

	public Sprite[] faceSprites;

	Image face;

	float timeOut;

	faceState currentFaceState;

	public void Set(faceState newState, float time = 0.5f) //Change face based on newState
	{
		currentFaceState = newState; //set new the state

		timeOut = time; //set timer for 0.5 seconds default

		if(!face)
		{
			GameObject faceObject = transform.FindChild("face").gameObject;

			if(faceObject)
			{
				face = faceObject.GetComponent<Image>();
			}

			if(!faceObject)
			{
				Debug.LogError("faceInit失敗 face見つからない");
			}
		}

		if(face)
		{
			face.sprite = faceSprites[(int)newState];
		}
	}

	public void Update()
	{
		if(EventManager.IsEventPause)
		{
			return;
		}

		switch(currentFaceState)
		{
			case faceState.BOMB:
			case faceState.BOMB_FULL:
			case faceState.HURT:
				timeOut -= Time.deltaTime;
				// The reverted face also gets a 0.5 timer, but NORMAL and CLIMAX never count it
				// down.
				if(timeOut <= 0)
				{
					if(ActorManager.Instance.player.IsClimaxMode)
					{
						Set(faceState.CLIMAX, 0.5f);
					}
					else
					{
						Set(faceState.NORMAL, 0.5f);
					}
				}
				break;
		}
	}
}
