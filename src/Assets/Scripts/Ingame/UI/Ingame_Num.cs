using UnityEngine;
using UnityEngine.UI;

public class Ingame_Num : MonoBehaviour
{
	public static readonly int percentSpriteArrayIndex = 10; // MAKE SURE THIS NUMBER IS CORRECT！

	Image[] numImage;

	// Use this for initialization
	void Awake()
	{
		// Expects child images named num0 to num(n-1), one per Image found under this object.
		int length = gameObject.GetComponentsInChildren<Image>().Length;

		numImage = new Image[length];

		for(int i = 0; i < length; i++)
		{
			numImage[i] = transform.FindChild("num" + i).GetComponent<Image>();
		}
	}

	public void SetNum(float num)
	{
		// The cast truncates, e.g. 12.9 shows as 12.
		SetNum((int)num);
	}

	public void SetNum(int num)
	{
		string numStr = num.ToString();

		int i = 0;

		for(i = 0; i < numStr.Length; i++)
		{
			// Digits beyond the available images are dropped, with a warning.
			if(i == numImage.Length)
			{
				Debug.LogWarning("Number Too Large = " + num);
				break;
			}

			int intReturn = percentSpriteArrayIndex; // FEEL FREE TO EDIT IF % IS NOT IN 10TH PLACE, MESSES UP FONT

			int.TryParse(numStr.Substring(i, 1), out intReturn);
			SetAndMakePixelPerfect(i, intReturn);

		}

		// Images after the last written digit are hidden so a shorter number leaves no stale
		// digits.
		for(int j = i; j < numImage.Length; j++)
		{
			if(j == numImage.Length)
			{
				Debug.LogWarning("Number Too Large = " + num);
				break;
			}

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
