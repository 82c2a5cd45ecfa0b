/*
 * Score pop-ups live for one second, then unregister from ScorePopUpManager and destroy
 * themselves. ScorePopUp draws a four-digit score and a three-digit multiplier from digit sprites
 * indexed 0 to 9.
 */
using UnityEngine;

public class ScorePopUpBase : MonoBehaviour
{
	float timer = 0f;

	void Update()
	{
		timer += Time.deltaTime;
		if(timer >= 1f)
		{
			ScorePopUpManager.Remove(this);
			Destroy(gameObject);
		}
	}

	public virtual void SetScore(int score, int rate) { }
	public virtual void SetScore(int score) { }

	public virtual void SetOrder(int order) { }
}

public class ScorePopUp : ScorePopUpBase
{
	[SerializeField]
	Sprite[] NumberSprite;

	[SerializeField]
	SpriteRenderer[] ScoreRenderer;

	[SerializeField]
	SpriteRenderer[] MulRenderer;

	public override void SetScore(int score, int rate)
	{
		int[] num = new int[4];

		// Splits the score into thousands, hundreds, tens and ones, e.g. 1250 gives 1, 2, 5, 0.
		num[0] = score/1000;
		num[1] = (score/100) % 10;
		num[2] = (score/10) % 10;
		num[3] = score % 10;

		//SCORE
		for(int i = 0; i < ScoreRenderer.Length; i++)
		{	
			ScoreRenderer[i].sprite = NumberSprite[num[i]];
		}

		// Leading zeros are hidden from left to right until the first nonzero digit, so 0050 shows
		// only 50.
		for(int i = 0; i < ScoreRenderer.Length; i++) //Hides leading zeros
		{	
			if(num[i] == 0)
			{
				ScoreRenderer[i].enabled = false;
			}
			else
			{
				break;
			}
		}

		//MULTIPLIER
		MulRenderer[0].sprite = NumberSprite[rate / 100];
		MulRenderer[1].sprite = NumberSprite[rate/10 % 10];
		MulRenderer[2].sprite = NumberSprite[rate%10];
	}

	//In case anything needs to overlap
	public override void SetOrder(int order)
	{
		for(int i = 0; i < ScoreRenderer.Length; i++)
		{
			ScoreRenderer[i].sortingOrder = order;
		}

		for(int i = 0; i < MulRenderer.Length; i++)
		{
			MulRenderer[i].sortingOrder = order;
		}
	}
}
