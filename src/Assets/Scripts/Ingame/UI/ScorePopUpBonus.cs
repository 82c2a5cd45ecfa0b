/*
 * Shows a bonus score as digit sprites, hiding leading zeros and centring the digits that remain.
 */
using UnityEngine;

public class ScorePopUpBonus : ScorePopUpBase
{
	private const float FontInterval = 0.35f;

	[SerializeField]
	private Sprite[] NumberSprite;

	[SerializeField]
	private SpriteRenderer[] ScoreRenderer;

	[SerializeField]
	private Transform ScoreRoot;

	public override void SetScore(int score)
	{
		// For example, 4500 splits into 0,0,4,5,0,0. The two leading zeros are hidden, scoreNum
		// becomes 4, and the root shifts by 3 × 0.35 / 2 = 0.525. The last digit always shows.
		int[] num = new int[6];

		num[0] = score / 100000;
		num[1] = (score / 10000) % 10;
		num[2] = (score / 1000) % 10;
		num[3] = (score / 100) % 10;
		num[4] = (score / 10) % 10;
		num[5] = score % 10;

		for (int i = 0; i < ScoreRenderer.Length; ++i)
		{
			ScoreRenderer[i].sprite = NumberSprite[num[i]];
		}

		int scoreNum = 6;
		for (int i = 0; i < ScoreRenderer.Length - 1; ++i)
		{
			if (num[i] == 0)
			{
				--scoreNum;
				ScoreRenderer[i].enabled = false;
			}
			else
			{
				break;
			}
		}

		ScoreRoot.localPosition = new Vector3((scoreNum - 1) * FontInterval / 2, 0f, 0f);
	}

	public override void SetOrder(int order)
	{
		for (int i = 0; i < ScoreRenderer.Length; ++i)
		{
			ScoreRenderer[i].sortingOrder = order;
		}
	}
}
