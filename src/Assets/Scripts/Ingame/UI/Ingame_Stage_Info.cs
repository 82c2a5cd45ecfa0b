/*
 * Shows the stage info text, the coin count and the month image, with a singleton Instance that is
 * found on first access. Awake finds the child "info" text, the "ingame_num" counter and its
 * pop-in effect. Start shows the current season and zero coins. Refresh shows the collected coins
 * with a pop-in animation and sets the season name and month sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Ingame_Stage_Info : MonoBehaviour
{
	Text info;
	static Ingame_Num coinNum;
	Image_PopInY coinNumPopIn;

	[SerializeField]
	Image monthImage;
	[SerializeField]
	Sprite[] monthSprite;

	[SerializeField]
	TweenClimax climaxStart;

	[SerializeField]
	Image_ClimaxFade climaxBg;

	static Ingame_Stage_Info _instance = null;
	public static Ingame_Stage_Info Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(Ingame_Stage_Info)) as Ingame_Stage_Info;
				if (_instance == null)
				{
					throw new Exception("Ingame_Stage_Infoオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	public Image_ClimaxFade ClimaxBg
	{
		get
		{
			return climaxBg;
		}
	}

	public void ClimaxStart()
	{
		ClimaxBg.SetClimax(true);
		climaxStart.TweenClimaxStart();
	}

	// Use this for initialization
	void Awake()
	{
		GameObject infoObject = transform.FindChild("info").gameObject;

		if(infoObject)
		{
			info = infoObject.GetComponent<Text>();
		}

		coinNum = transform.FindChild("ingame_num").GetComponent<Ingame_Num>();
		coinNumPopIn = coinNum.GetComponent<Image_PopInY>();

		if(!info || !coinNum)
		{
			Debug.LogError("Ingame_Stage_Info INIT失敗！");
		}
	}

	// Use this for initialization
	void Start()
	{
		info.text = BackgroundBase.Instance.currentSeason.ToString();
		coinNum.SetNum(0);
	}

	public void Refresh()
	{
		coinNum.SetNum(Stage_Result_Data.noOfCoinsCollected);
		coinNumPopIn.StartPopIn();
		// seasonName and monthSprite are both indexed by the current season's integer value, so
		// each needs an entry for every season.
		info.text = BackgroundBase.Instance.seasonName[(int)BackgroundBase.Instance.currentSeason];
		monthImage.sprite = monthSprite[(int)BackgroundBase.Instance.currentSeason];
	}
}
