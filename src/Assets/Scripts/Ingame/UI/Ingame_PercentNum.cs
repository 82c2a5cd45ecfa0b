using UnityEngine;
using UnityEngine.UI;

public class Ingame_PercentNum : MonoBehaviour
{
	public static readonly int percentSpriteArrayIndex = 10; // MAKE SURE THIS NUMBER IS CORRECT！

	Image[] numImage;

	// Use this for initialization
	void Awake()
	{
		int length = gameObject.GetComponentsInChildren<Image>().Length;

		numImage = new Image[length];

		for(int i = 0; i < length; i++)
		{
			numImage[i] = transform.FindChild("num" + i).GetComponent<Image>();
		}
	}

	public void SetNum(float num)
	{
		// Without this, the truncating cast would show 99.7 as 99 instead of 100.
		if(num >= 99.5f) //this is to fix "99.9999%"
		{
			num = 100;
		}

		SetNum((int)num);
	}

	public void SetNum(int num)
	{
		// Clamping to 0..100 keeps the output to at most three digits plus the percent sign, so
		// four images are needed.
		if(num < 0)
		{
			Debug.LogWarning("PercentNum was below zero = " + num);
			num = 0;
		}

		if(num>100)
		{
			Debug.LogWarning("PercentNum was above one hundred = " + num);
			num = 100;
		}

		string numStr = num.ToString();

		int i = 0;

		for(i = 0; i < numStr.Length; i++)
		{
			int intReturn = percentSpriteArrayIndex; // FEEL FREE TO EDIT IF % IS NOT IN 10TH PLACE, MESSES UP FONT

			int.TryParse(numStr.Substring(i, 1), out intReturn);
			SetAndMakePixelPerfect(i, intReturn);

		}

		// The percent sign goes right after the last digit, e.g. 42 puts digits in num0 and num1
		// and '%' in num2.
		SetAndMakePixelPerfect(i, percentSpriteArrayIndex);
		i++;

		for(int j = i; j < numImage.Length; j++)
		{
			numImage[j].gameObject.SetActive(false); //TURN OFF UNUSED NUMBERS
		}
	}

	private void SetAndMakePixelPerfect(int index, int num)
	{
		if(!numImage[index].gameObject.activeSelf)
		{
			numImage[index].gameObject.SetActive(true);
		}

		numImage[index].sprite = IngameUIManager.Instance.GetIngameNum(num);

		numImage[index].SetNativeSize();
	}
}
