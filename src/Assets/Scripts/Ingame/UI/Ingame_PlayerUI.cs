/*
 * Shows the player's health and special gauges and starts the special attack. Gauge images are
 * found by object name and cached in static fields, so the static update methods work without
 * going through the instance; each one retries the lookup while its image is still missing.
 * UpdateSpecialHealth sets the isSpecialFull and isSpecialOK flags that OnPressedButtonSpecial
 * reads when the button is pressed. Each frame, Update eases a second, lower health bar toward the
 * main one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Ingame_PlayerUI : MonoBehaviour
{
	static Image playerHealthImage;
	static Image playerHealthLowerImage;
	public static Ingame_PlayerUI_Face face;

	//Special
	static Image specialHealthImage;
	static GameObject special_ok;
	static bool isSpecialFull = false;
	static bool isSpecialOK = false;

	[SerializeField]
	Image_ClimaxFade climaxBg;

	[SerializeField]
	Image_ClimaxFade climaxHealth;

	[SerializeField]
	Image_ClimaxFade climaxSpecial;

	[SerializeField]
	Image_ClimaxFade climaxHealthMark;

	static Ingame_PlayerUI _instance = null;

	/// <summary>
	/// Finds the scene's single instance on first access and throws if none exists.
	/// </summary>
	public static Ingame_PlayerUI Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(Ingame_PlayerUI)) as Ingame_PlayerUI;
				if(_instance == null)
				{
					throw new Exception("Ingame_PlayerUIオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	static void Prepare()
	{
		// Get Gauge
		GameObject hGauge = GameObject.Find("Gauge_Player_Health");
		if(hGauge)
		{
			playerHealthImage = hGauge.transform.FindChild("health").GetComponent<Image>();
			playerHealthLowerImage = hGauge.transform.FindChild("health_lower").GetComponent<Image>();
		}

		if(!playerHealthImage || !playerHealthLowerImage)
		{
			Debug.Log ("Gauge_Player_Health失敗");
		}
	}

	public static void UpdatePlayerHealth(float health, float maxHealth)
	{
		if(!playerHealthImage)
		{
			Prepare();
		}

		if(playerHealthImage)
		{
			float leftHealth = 0.0f;

			// Health at or below zero leaves the fill at 0 instead of producing a negative ratio.
			if(health > 0.0f)
			{
				leftHealth = health / maxHealth;
			}

			playerHealthImage.fillAmount = leftHealth;
		}

		return;
	}

	public static void UpdateSpecialHealth(float health, float maxHealth)
	{
		if(!specialHealthImage)
		{
			GameObject hGauge = GameObject.Find("Gauge_Special_Health");
			if(hGauge)
			{
				specialHealthImage = hGauge.transform.FindChild("health").GetComponent<Image>();
			}

			if(!specialHealthImage)
			{
				Debug.Log ("Gauge_Special_Health失敗");
			}
		}

		if(specialHealthImage)
		{
			float leftHealth = 0.0f;

			if(health > 0.0f)
			{
				leftHealth = health / maxHealth;
			}

			specialHealthImage.fillAmount = leftHealth;

			// At 99% or more the gauge counts as full, e.g. 99 / 100 = 0.99.
			if(leftHealth >= 0.99f)
			{
				isSpecialFull = true;
			}
			else
			{
				isSpecialFull = false;
			}

			if(!special_ok)
			{
				GameObject playerUI = GameObject.Find("Player_UI");
				if(playerUI)
				{
					special_ok = playerUI.transform.FindChild("special_ok").gameObject;
				}
			}
				
			// Three button states: 0.99 and above shows the full button, 0.5 up to that shows the
			// usable button, and anything lower turns it off. For example, 60 / 100 = 0.6 turns
			// the button on and allows the special.
			if(leftHealth >= 0.99f)
			{
				IngameUIManager.ButtonSpecialOnFull();
				isSpecialOK = true;
			}
			else if(leftHealth >= 0.5f)
			{
				IngameUIManager.ButtonSpecialOn();
				isSpecialOK = true;
			}
			else
			{
				IngameUIManager.ButtonSpecialOff();
				isSpecialOK = false;
			}
		}
	}

	/// <summary>
	/// Does nothing until the gauge has reached half. It also does nothing while events pause,
	/// while buttons are blocked or while the warning cut-in plays. A full gauge starts the max
	/// variant and counts a max bomb use instead of a normal one.
	/// </summary>
	public void OnPressedButtonSpecial()
	{
		if(!isSpecialOK)
		{
			return;
		}

		if(EventManager.IsEventPause)
		{
			return;
		}

		if(EventManager.IsEventDisableButtons)
		{
			return;
		}

		if(Cutin_Warning.Instance.IsPlaying)
		{
			return;
		}

		if(isSpecialFull)
		{
			EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Special_Start_Max);
			Stage_Result_Data.AddUseMaxBomb();
		}
		else
		{
			EventManager.Instance.ExecOnGameEvent(EventManager.GameEvent.Special_Start);
			Stage_Result_Data.AddUseBomb();
		}

		// The end event fires after one second, and the bomb or laser is given 1.01 seconds, just
		// past it.
		float destroyEnemyTime = 1;

		EventManager.Instance.OnGameEventDelay(EventManager.GameEvent.Special_End, destroyEnemyTime);

		// Wide-shot players get the bomb and all others get the laser; the full flag is passed to
		// either one.
		if(ActorManager.Instance.player.IsWideShot())
		{
			ActorManager.Instance.StartBomb(destroyEnemyTime + 0.01f, isSpecialFull);
		}
		else
		{
			ActorManager.Instance.StartPlayerLaser(destroyEnemyTime + 0.01f, isSpecialFull);
		}

		ActorManager.Instance.player.UseSpecialAttack();
	}

	// Use this for initialization
	void Start()
	{
		face = this.gameObject.GetComponent<Ingame_PlayerUI_Face>(); //initialize the face

		if(!playerHealthImage)
		{
			Prepare();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(EventManager.IsEventPause)
		{
			return;
		}
		// The lower bar moves 0.2 of the full width per second toward the main bar and snaps to it
		// when it would overshoot, so a drop from 1.0 to 0.6 takes two seconds to catch up. This
		// needs both images to have been found by Prepare.
		if(playerHealthImage.fillAmount != playerHealthLowerImage.fillAmount)
		{
			if(playerHealthLowerImage.fillAmount < playerHealthImage.fillAmount)
			{
				playerHealthLowerImage.fillAmount += Time.deltaTime * 0.2f;
				if(playerHealthLowerImage.fillAmount >= playerHealthImage.fillAmount)
				{
					playerHealthLowerImage.fillAmount = playerHealthImage.fillAmount;
				}
			}
			else
			{
				playerHealthLowerImage.fillAmount -= Time.deltaTime * 0.2f;
				if(playerHealthLowerImage.fillAmount <= playerHealthImage.fillAmount)
				{
					playerHealthLowerImage.fillAmount = playerHealthImage.fillAmount;
				}
			}
		}
	}

	/// <summary>
	/// Switches all four climax fade images together.
	/// </summary>
	public void SetClimax(bool sw)
	{
		climaxBg.SetClimax(sw);
		climaxHealth.SetClimax(sw);
		climaxSpecial.SetClimax(sw);
		climaxHealthMark.SetClimax(sw);
	}
}
