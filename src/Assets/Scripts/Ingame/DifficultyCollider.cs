/*
 * Drives difficulty selection: while this collider overlaps objects tagged Difficulty, the first
 * one touched after leaving the previous choice becomes selected, its courseText child pulses and
 * its brightness cycles. OnDecideDifficultyEffect stops that, hides the other choices, blinks the
 * chosen one and then hides the difficulty buttons. InitSelectedObject shows all choices again and
 * re-arms selection for another round.
 */
using System.Collections.Generic;
using UnityEngine;

public class DifficultyCollider : MonoBehaviour 
{
	const string targetTag = "Difficulty";
	 GameObject selectedObject;
	 GameObject prevSelectedObject;
	[SerializeField]
	List<SpriteRenderer> spriteList = new List<SpriteRenderer>();
	
	/// <summary>
	/// Allows a new selection; cleared when a choice is made and set again only when the collider
	/// leaves the selected object, so overlapping two choices at once does not flip between them.
	/// </summary>
	bool isChange = true;
	int difficultyEffectCnt = 0;
	public GameObject SelectedObject
    {
        get
        {
           return selectedObject; 
        }
    }

	public void InitSelectedObject()
	{
		difficultyEffectCnt = 0;
		foreach (SpriteRenderer s in spriteList)
		{
			s.gameObject.SetActive(true);
		}
		selectedObject = null;
		isChange = true;
	}

	void OnTriggerEnter(Collider other)
    {
		Select(other);
	}

	void OnTriggerStay(Collider other) 
    {
		Select(other);
	}

	void OnTriggerExit(Collider other) 
    {
        // Only leaving the current selection re-arms selection.
        if(other.gameObject.tag==targetTag)
        {
            if(selectedObject == other.gameObject)
            {
                isChange = true;
            }
        }
	}

    void Select(Collider other)
    {
		if(other.gameObject.tag == targetTag)
		{
			if(isChange)
			{
				// Touching the already selected object again does nothing.
				if(selectedObject != other.gameObject)
				{
					isChange = false;
					prevSelectedObject = selectedObject;
					selectedObject = other.gameObject;

					// The previous choice loses its pulse, returns to normal scale, turns gray and
					// plays a sound; the first selection plays no sound.
					if(prevSelectedObject != null)
					{
						GameObject courseText=prevSelectedObject.transform.FindChild("courseText").gameObject;
						iTween.Stop(courseText);
						courseText.transform.localScale=Vector3.one;
						prevSelectedObject.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f);
						
							SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0.0f, 1.0f, false, false);
					}
					
					//選択効果(アニメーション)
					float scaleTime = 0.2f;
					iTween.ScaleTo(selectedObject.transform.FindChild("courseText").gameObject , iTween.Hash("x", 1.1f, "y", 1.1f, "islocal", true, "easeType", iTween.EaseType.easeInOutQuad, "loopType", iTween.LoopType.pingPong, "time", scaleTime));
					spriteRenderer=selectedObject.GetComponent<SpriteRenderer>();
					// Cancel before restarting so only one brightness cycle runs, now on the new
					// object's renderer.
					CancelInvoke("SelectDifficultyEffect");
				    InvokeRepeating("SelectDifficultyEffect", 0f, 0.1f);
				}
			}
		}
	}
	SpriteRenderer spriteRenderer;
	float addColor=0.05f;
	/// <summary>
	/// Every 0.1 s shifts all color channels by addColor, reversing at red 1 or at red 0.5 and
	/// below, so a gray of 0.5 brightens in 0.1 steps to 1, then dims back.
	/// </summary>
	void SelectDifficultyEffect()
	{
		if(spriteRenderer.color.r>=1f)addColor=-0.1f;
		else if(spriteRenderer.color.r<=0.5f)addColor=0.1f;
		spriteRenderer.color=new Color(spriteRenderer.color.r+addColor,spriteRenderer.color.g+addColor,spriteRenderer.color.b+addColor);
	}

	public void OnDecideDifficultyEffect()
	{
		IngameUIManager.Instance.HideButtonDifficultyUI();
		CancelInvoke("SelectDifficultyEffect");
		GameObject courseText=selectedObject.transform.FindChild("courseText").gameObject;
		iTween.Stop(courseText);
		courseText.transform.localScale=Vector3.one;
		spriteRenderer.color=new Color(0.5f,0.5f,0.5f);
		foreach (SpriteRenderer s in spriteList)
		{
			if(selectedObject != s.gameObject)
			{
				s.gameObject.SetActive(false);
			}
			
		}
		// Starts the blink sequence on the chosen object every 0.1 s.
		InvokeRepeating("DecideDifficultyEffect", 0f, 0.1f);
		SoundManager.PlaySEWithSeNo(SeNo._42_LEVELSELECT, 0.0f, 1.0f, false, false);
	}

	/// <summary>
	/// Odd counts hide the selected object and even counts show it, so tick 19 leaves it hidden;
	/// the 20th tick stops the repeat and hides the difficulty buttons, and only InitSelectedObject
	/// resets the counter.
	/// </summary>
	void DecideDifficultyEffect()
	{
		difficultyEffectCnt++;
		if(difficultyEffectCnt<20)
		{
			if (difficultyEffectCnt % 2 == 0)
			{
				selectedObject.SetActive(true);
			}
			else
			{
				selectedObject.SetActive(false);
			}
		}
		else
		{
			CancelInvoke("DecideDifficultyEffect");
			IngameUIManager.Instance.HideButtonDifficulty();
		}
	}

	
}
