/*
 * Spawns score and bonus-score popups as children of this object and keeps them in a list whose
 * order sets their sorting order each frame. The static methods go through the first instance
 * registered in Awake, so one must exist in the scene before they are called.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScorePopUpManager : MonoBehaviour
{
	private static ScorePopUpManager _instance = null;
	public static ScorePopUpManager Instance
	{
		get
		{
			return _instance;
		}
	}

	[SerializeField]
	private GameObject _popUpScorePrefab;
	private GameObject PopUpScorePrefab
	{
		get
		{
			return _popUpScorePrefab;
		}
	}

	[SerializeField]
	private GameObject _popUpBonusScorePrefab;
	private GameObject PopUpBonusScorePrefab
	{
		get
		{
			return _popUpBonusScorePrefab;
		}
	}

	private List<ScorePopUpBase> scorePopupList = new List<ScorePopUpBase>();

	private Transform myTransform;

	private void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		myTransform = this.transform;
	}

	private void Update()
	{
		// Orders start at 5 and rise by one per entry, so later popups draw above earlier ones.
		// Entries stay in the list until Remove is called for them.
		int order = 5;
		for (int i = 0; i < scorePopupList.Count; ++i)
		{
			scorePopupList[i].SetOrder(order);
			++order;
		}
	}

	public static void CreateScore(Vector3 pos, int score, int rate)
	{
		GameObject obj = Instantiate(Instance.PopUpScorePrefab) as GameObject;
		ScorePopUpBase popUp = obj.GetComponent<ScorePopUpBase>();

		obj.transform.parent = Instance.myTransform;
		obj.transform.localPosition = pos;

		// Integer division steps the scale every 100 points: 1500 gives 2.5, and 2000 or more is
		// capped at 3. Bonus popups step every 1000 points instead.
		float scale = 1f + 0.1f * (score / 100);
		if (scale >= 3f) scale = 3f;
		obj.transform.localScale = new Vector3(scale, scale, scale);

		popUp.SetScore(score, rate);
		Instance.scorePopupList.Add(popUp);
	}

	public static void CreateBonusScore(Vector3 pos, int score)
	{
		GameObject obj = Instantiate(Instance.PopUpBonusScorePrefab) as GameObject;
		ScorePopUpBase popUp = obj.GetComponent<ScorePopUpBase>();

		obj.transform.parent = Instance.myTransform;
		obj.transform.localPosition = pos;

		float scale = 1f + 0.1f * (score / 1000);
		if (scale >= 3f) scale = 3f;
		obj.transform.localScale = new Vector3(scale, scale, scale);

		popUp.SetScore(score);
		Instance.scorePopupList.Add(popUp);
	}

	public static void Remove(ScorePopUpBase popup)
	{
		Instance.scorePopupList.Remove(popup);
	}
}
