/*
 * Keeps the money, jewel and stamina texts current. Each frame UpdateText reads the user data and
 * clamps money and jewel to their maxima. It works out present stamina and the countdown to the
 * next point from the time since the last heal. Each Text is rewritten only when its value
 * changes; the cached values start at -999999 so the first call writes all. CalcNowStamina repeats
 * the stamina sum without the countdown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using NetLib;
using Net;

public class UserStatusWindowController : MonoBehaviour {

	[SerializeField]
	private Text StaminaText;
	[SerializeField]
	private Text StaminaMaxText;
	[SerializeField]
	private Text StaminaMinute;
	[SerializeField]
	private Text StaminaSec;
	[SerializeField]
	private Text DenText;
	[SerializeField]
	private Text JewelText;
	[SerializeField]
	private GameObject TimeRoot;

	private int lastStamina = -999999;
	private int lastStaminaMax = -999999;
	private int lastDen = -999999;
	private int lastJewel = -999999;
	private int lastMin = -999999;
	private int lastSec = -999999;

	// Use this for initialization
	void Start () {
		this.UpdateText();
	}
	
	// Update is called once per frame
	void Update () {
		this.UpdateText();
	}

	private void UpdateText()
	{
		DD_UserData.Param userData = (DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData).GetParam();
		int val = userData.money;
		if(val > Defines.MoneyMax) {
			val = Defines.MoneyMax;
		}
		if(this.lastDen != val) {
			this.lastDen = val;
    		this.DenText.text = this.lastDen.ToString();
		}
		val = userData.jewel;
		if(val > Defines.JewelMax) {
			val = Defines.JewelMax;
		}
		if(this.lastJewel != val) {
			this.lastJewel = val;
    		this.JewelText.text = this.lastJewel.ToString();
		}

		TimeSpan span = Util.NowTime - userData.staminaLastHealTime;
		int stamina = userData.stamina_now;
		int addStamina = 0;
		int nextRecoverySec = 0;
		if(stamina < userData.stamina_max)
		{
			// One point per StaminaHealTimeSec elapsed, capped at stamina_max; if that constant
			// were 300, 650 seconds would add 2 points.
			double elapsedStamina = span.TotalSeconds / Defines.StaminaHealTimeSec;
			// The cap keeps the int cast small even after a very long absence.
			if(elapsedStamina >= userData.stamina_max)
			{
				addStamina = userData.stamina_max;
			}
			else
			{
				addStamina = (int)elapsedStamina;
			}
			// Seconds left to the next point: with 300 and 650 elapsed, 300 − 50 = 250, shown as
			// 04 and 10.
			nextRecoverySec = Defines.StaminaHealTimeSec - (int)((long)span.TotalSeconds % Defines.StaminaHealTimeSec);
		}
		int minutes = 0;
		int seconds = 0;

		stamina += addStamina;
		if(stamina >= userData.stamina_max)
		{
			stamina = userData.stamina_max;
			// At full stamina the countdown is hidden and its cached values kept.
			this.TimeRoot.SetActive(false);
		}
		else
		{
			minutes = nextRecoverySec / 60;
			seconds = nextRecoverySec % 60;
			if(this.lastMin != minutes) {
				this.lastMin = minutes;
				// Pads to two digits, so 4 shows as 04.
				this.StaminaMinute.text = this.lastMin.ToString().PadLeft(2, '0');
			}
			if(this.lastSec != seconds) {
				this.lastSec = seconds;
				this.StaminaSec.text = this.lastSec.ToString().PadLeft(2, '0');
			}
			this.TimeRoot.SetActive(true);
		}
		if(this.lastStamina != stamina) {
			this.lastStamina = stamina;
			this.StaminaText.text = this.lastStamina.ToString();
		}
		if(this.lastStaminaMax != userData.stamina_max) {
			this.lastStaminaMax = userData.stamina_max;
			this.StaminaMaxText.text = this.lastStaminaMax.ToString();
		}
	}

	/// <summary>
	/// UTCから自分が現在持っているスタミナ値を算出する
	/// </summary>
	public static int CalcNowStamina()
	{
		DD_UserData.Param userData = (DBManager.Instance.GetDD(DBManager.DDDef.UserData) as DD_UserData).GetParam();
		TimeSpan span = Util.NowTime - userData.staminaLastHealTime;
		int stamina = userData.stamina_now;
		int addStamina = 0;
		if(stamina < userData.stamina_max)
		{
			double elapsedStamina = span.TotalSeconds / Defines.StaminaHealTimeSec;
			if(elapsedStamina >= userData.stamina_max)
			{
				addStamina = userData.stamina_max;
			}
			else
			{
				addStamina = (int)elapsedStamina;
			}
		}
		else {
			// At or over max it returns max, so stamina above max is not reported.
			return userData.stamina_max;
		}

		stamina += addStamina;
		if(stamina >= userData.stamina_max)
		{
			return userData.stamina_max;
		}
		return stamina;
	}
}
