/*
 * Animates one card from a gacha draw through a state machine stepped each frame in Update. The
 * card first flies upward from the cup, then reparents under ReleaseCardListTrans and slerps to
 * the target from SetMoveTo, decrementing CardManager.movingCards when it arrives.
 * StartZoomIntoView then either zooms a new card to the centre view or flips a non-new card in
 * place. The flip squeezes the back to almost zero width and stretches the front out. New cards
 * hold in the big view with spinning Radiation and a rarity sound, then slide back. Every showing
 * path, including SkipCard, ends in WAITING_AT_END with CardManager.isShowingCard cleared.
 * moveTime is reused as each phase's 0-to-1 progress.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;


public class GashaAnimCard : MonoBehaviour {
	
	private Transform cardFront;
	private GameObject cardBack;
	private Image newObj;
	/// <summary>
	/// Awake reads this before SetMoveTo can change it, so Awake always sees the default true.
	/// </summary>
	private bool isSmallCard = true;
	
	private enum CardAnim
	{
		EXPLODE_FROM_CUP, FLY_TO_POSITION, WAITING_IN_POSITION, ZOOM_INTO_VIEW, HIDEBACK, UNRAVEL, WAITING_IN_BIG_VIEW, 
		ZOOM_BACK_INTO_POSITION, SKIP_TO_END, WAITING_AT_END, OFF
	}
	private CardAnim animState = CardAnim.OFF;
	
	public static Transform ViewCardTrans;
	public static GameObject Radiation;
	
	private bool isNew = true;
	private string cardRarity = string.Empty;
	/// <summary>
	/// Multiplies Time.deltaTime, so a phase that advances moveTime by delta from 0 to 1 lasts
	/// about half a second.
	/// </summary>
	private float animSpeed = 2f;
	private Vector3 moveTo;
	private Vector3 explodedPos;
	private float moveTime;	
	private Vector3 velocity;
	private float wobble;
	public static Transform ReleaseCardListTrans = null;
	
	public void SetMoveTo(Vector2 newMoveTo, bool isRandomSpawn)
	{
		moveTo = newMoveTo;
		isSmallCard = isRandomSpawn;	
		if (isSmallCard)
		{
			// Unity's integer Random.Range excludes its maximum, giving x in -250..249 and y in
			// 600..999.
			velocity = new Vector3(UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(600, 1000), 0);
		}
		else
		{
			velocity = new Vector3(0, 1000, 0);
		}
	}
	
	public void SetNotNew()
	{
		isNew = false;
		// Collapses the badge to near-zero width; UNRAVEL and SKIP_TO_END restore its scale only
		// when isNew.
		newObj.transform.localScale = new Vector3(0.0001f, 1, 1);
		newObj.gameObject.SetActive(false);
	}
	
	
	public void SetRarity(string rarity)
	{
		// The rarity-specific back is scaled by 1.25, matching the factor HIDEBACK uses when
		// squeezing it.
		cardBack = Instantiate(GashaAnimController.Instance.GetCardRarity(rarity)) as GameObject;
		cardBack.transform.SetParent(gameObject.transform);
		cardBack.transform.localPosition = new Vector3(4, -5, 0);
		cardBack.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		// Kept for choosing the reveal sound in UNRAVEL.
		cardRarity = rarity;
	}
	
	public bool IsShowingCardAnimation()
	{
		switch(animState) {
		case CardAnim.ZOOM_INTO_VIEW: 
		case CardAnim.HIDEBACK: 
		case CardAnim.UNRAVEL: 
		case CardAnim.WAITING_IN_BIG_VIEW: 
		case CardAnim.ZOOM_BACK_INTO_POSITION: 
			return true;
		}
		return false;
	}
	
	public void SkipCard(){
		if(IsShowingCardAnimation())
		{
			// Takes effect on the next Update and only from a showing state; cards still flying or
			// waiting ignore it.
			animState = CardAnim.SKIP_TO_END;
		}
	}
	
	public void StartZoomIntoView()
	{
		// Only a card that has finished FLY_TO_POSITION can start being shown.
		if(animState != CardAnim.WAITING_IN_POSITION)
		{
			Debug.LogWarning("Card not waiting, so nothing started");
			return;
		}
		CardManager.isShowingCard = true;
		if (isNew)
		{
			moveTime = 0;
			transform.SetParent(ViewCardTrans);
			animState = CardAnim.ZOOM_INTO_VIEW;
		}
		else
		{
			SoundManager.PlaySEWithSeNo(SeNo._32_DROP);
			// A non-new card skips the zoom; moveTime 1 makes HIDEBACK squeeze the back from full
			// width.
			moveTime = 1;
			animState = CardAnim.HIDEBACK;
		}
	}
	
	
	public void Awake()
	{
		animState = CardAnim.EXPLODE_FROM_CUP;
		// The prefab needs children named "Card" and "New", or these lookups return null.
		cardFront = transform.FindChild("Card");
		cardFront.gameObject.SetActive(false);
		if (isSmallCard)
		{
			transform.localScale = new Vector3(1, 1, 1);
		}
		newObj = transform.FindChild("New").GetComponent<Image>();
		moveTime = 0;
	}
	
	
	private void Update()
	{
		float delta = Time.deltaTime * animSpeed;
		switch(animState) {
		case CardAnim.EXPLODE_FROM_CUP:
			transform.localPosition += velocity * delta;
			// The rise slows until vertical speed drops to 100, then continues at that speed until
			// the y 420 limit.
			if (velocity.y > 100)
			{
				//以下の数式で好きな速度に調整できる
				velocity += new Vector3(0, -Time.deltaTime * 50, 0);
			}
			if (transform.localPosition.y > 420)
			{
				animState = CardAnim.FLY_TO_POSITION;
				velocity = new Vector3(velocity.x, -velocity.y, velocity.z);
				// Starting point for the slerp in FLY_TO_POSITION.
				explodedPos = transform.localPosition;
				transform.SetParent(ReleaseCardListTrans);
			}
			break;
		case CardAnim.FLY_TO_POSITION:
			if (!isSmallCard)
			{
				if (transform.localScale.x < 2)
				{
					transform.localScale += Vector3.one * delta;
					if (transform.localScale.x >= 2)
					{
						transform.localScale = new Vector3(2f, 2, 2);
					}
				}
			}
			// On arrival, the front is collapsed to width 0.0001 so the flip can stretch it out
			// later.
			if (moveTime < 1)
			{
				moveTime += delta;
				if (moveTime > 1)
				{
					
					moveTime = 1;
					cardFront.localScale = new Vector3(0.0001f, 1, 1);
					transform.SetParent(ReleaseCardListTrans);
					CardManager.movingCards--;
					animState = CardAnim.WAITING_IN_POSITION;
				}
			}
			transform.localPosition = Vector3.Slerp(explodedPos, moveTo, moveTime);
			break;
		case CardAnim.WAITING_IN_POSITION:
			break;
		case CardAnim.ZOOM_INTO_VIEW:
			if (transform.localScale.x < 2)
			{
				transform.localScale += Vector3.one * delta;
				if (transform.localScale.x >= 2)
				{
					transform.localScale = new Vector3(2, 2, 2);
				}
			}
			if (moveTime < 1)
			{
				moveTime += delta;
				if (moveTime > 1)
				{
					SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP);
					moveTime = 1;
					animState = CardAnim.HIDEBACK;
				}
			}
			transform.localPosition = Vector3.Slerp(moveTo, Vector3.zero, moveTime);
			break;
		case CardAnim.HIDEBACK:
			if (moveTime > 0)
			{
				// Six times the normal rate, about 1/12 second at animSpeed 2; the 0.001 floor
				// keeps the back's scale non-zero.
				moveTime -= delta * 6;
				if (moveTime < 0.001f)
				{
					moveTime = 0.001f;
					animState = CardAnim.UNRAVEL;
				}
			}
			// Back width is moveTime times 1.25; moveTime 0.5 gives 0.625.
			cardBack.transform.localScale = new Vector3(moveTime, 1, 1) * 1.25f;
			if (animState == CardAnim.UNRAVEL)
			{
				// The back is swapped for the front once it is flat.
				cardBack.SetActive(false);
				cardFront.gameObject.SetActive(true);
			}
			break;
		case CardAnim.UNRAVEL:
			if (moveTime < 1)
			{
				moveTime += delta * 6;
				if (moveTime > 1)
				{
					if (isNew)
					{
						newObj.transform.localScale = new Vector3(1, 1, 1);
					}
					moveTime = 1;
					if (isNew)
					{
						Radiation.SetActive(true);
						switch (cardRarity)
						{
						case "_c":
							SoundManager.PlaySEWithSeNo(SeNo._36_CARD_RESULT1);
							break;
						case "_uc":
							SoundManager.PlaySEWithSeNo(SeNo._36_CARD_RESULT1);
							break;
						case "_r":
							SoundManager.PlaySEWithSeNo(SeNo._37_CARD_RESULT2);
							break;
						case "_sr":
							SoundManager.PlaySEWithSeNo(SeNo._37_CARD_RESULT2);
							break;
						case "_ur":
							SoundManager.PlaySEWithSeNo(SeNo._38_CARD_RESULT3);
							break;
						}						
						animState = CardAnim.WAITING_IN_BIG_VIEW;
					}
					else
					{
						//演出スキップ時は出ない　効果音を追加する場所
						CardManager.isShowingCard = false;
						SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP);
						animState = CardAnim.WAITING_AT_END;
					}
				}
			}
			// Front width grows with moveTime from 0.001 to 1.
			cardFront.localScale = new Vector3(moveTime, 1, 1);
			break;
		case CardAnim.WAITING_IN_BIG_VIEW:
			//アニメーション待つ計算式
			//delta/0.5f
			Radiation.transform.localEulerAngles += new Vector3(0, 0, 100) * Time.deltaTime;
			if (moveTime > 0)
			{
				// moveTime falls from 1 by delta*0.5, which equals Time.deltaTime at animSpeed 2,
				// so the hold lasts about one second.
				moveTime -= delta * 0.5f;
				if (moveTime < 0)
				{
					moveTime = 0;
					Radiation.SetActive(false);
					animState = CardAnim.ZOOM_BACK_INTO_POSITION;
				}
			}
			break;
		case CardAnim.ZOOM_BACK_INTO_POSITION:
			if (isSmallCard)
			{
				if (transform.localScale.x > 0.8f)
				{
					transform.localScale -= Vector3.one * delta;
					// Shrinks from 2 and snaps to exactly 1 once scale reaches 1 or below.
					if (transform.localScale.x <= 1)
					{
						transform.localScale = new Vector3(1, 1, 1);
					}
				}
			}
			if (moveTime < 1)
			{
				moveTime += delta;
				if (moveTime > 1)
				{
					moveTime = 1;
					//演出スキップ時は出ない　効果音を追加する場所
					CardManager.isShowingCard = false;
					transform.SetParent(ReleaseCardListTrans);
					SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP);
					animState = CardAnim.WAITING_AT_END;
				}
			}
			// Reverses the ZOOM_INTO_VIEW path, from the centre back to the card's slot.
			transform.localPosition = Vector3.Slerp(Vector3.zero, moveTo, moveTime);
			break;
		case CardAnim.SKIP_TO_END:
			// The final layout is applied in a single frame.
			transform.SetParent(ReleaseCardListTrans);
			cardBack.SetActive(false);
			cardFront.gameObject.SetActive(true);
			cardFront.localScale = new Vector3(1, 1, 1);
			transform.localPosition = moveTo;
			if (isNew)
			{
				newObj.transform.localScale = new Vector3(1, 1, 1);
			}
			if (isSmallCard)
			{
				if (transform.localScale.x > 0.8f)
				{
					transform.localScale = new Vector3(1, 1, 1);
				}
			}
			Radiation.SetActive(false);
			moveTime = 1;
			//演出スキップ時は出ない　効果音を追加する場所
			CardManager.isShowingCard = false;
			animState = CardAnim.WAITING_AT_END;
			SoundManager.PlaySEWithSeNo(SeNo._35_CARD_POPUP);
			break;
		case CardAnim.WAITING_AT_END:
			if (isNew)
			{
				wobble += delta * 5;
				// wobble wraps just under 2π, and the cosine bobs the front up and down by 5
				// units.
				if (wobble > 6.2f)
				{
					wobble -= 6.2f;
				}
				cardFront.localPosition = new Vector3(0, Mathf.Cos(wobble) * 5, 0);
				// The badge fades in with alpha equal to counter from 0 to 1, stays opaque from 1
				// to 2, then fades out as 3 - counter; counter 2.5 gives alpha 0.5.
				if (GashaAnimController.counter > 2)
				{
					//消える
					newObj.color = new Color(1, 1, 1, 3 - GashaAnimController.counter);
				}
				else if (GashaAnimController.counter > 1)
				{
					//固定
					newObj.color = Color.white;
				}
				else
				{
					//現れる
					newObj.color = new Color(1, 1, 1, GashaAnimController.counter);
				}
			}
			break;
		case CardAnim.OFF:
			break;
		}
	}
}
