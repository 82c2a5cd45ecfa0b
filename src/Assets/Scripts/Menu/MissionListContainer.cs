/*
 * Fills one row of the mission list: Initialize stores the mission's number, kind, category,
 * reward amount and flag, then shows the reward count, loads the icon and applies the state. Kind
 * selects both the reward display and the icon, and the flag decides whether the row stays usable.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionListContainer : MonoBehaviour
{
	[SerializeField]
	private	Text Name;
	[SerializeField]
	private	GameObject Reward;
	[SerializeField]
	private	Image Icon;
	[SerializeField]
	private	GameObject Settled;

	public	int Kind
	{
		get { return _kind; }
	}
	public int Category
	{
		get { return _category; }
	}
	public	int RewardNum
	{
		get { return _rewardNum; }
	}
	public bool Flag
	{
		get { return _flag; }
	}
	public	int Number
	{
		get { return _number; }
	}

	int	_kind;
	int	_category;
	int	_rewardNum;
	bool	_flag;
	int	_number;

	void Start()
	{
	}

	void Update()
	{
	}

	public	void	Initialize(string name,int number,int kind,int reward,int category,bool flag)
	{
		Name.text = name;
		_number = number;
		_kind = kind;
		_category = category;
		_rewardNum = reward;
		_flag = flag;

		SetReward (reward);
		SetIcon ();
		MissionState ();
	}

	private	void	SetReward(int reward)
	{
		// Kind 2 shows the Jewel reward and kind 1 the Money reward; any other kind shows neither.
		if (Kind == 2) {
			GameObject obj = Reward.transform.FindChild ("Jewel").gameObject;
			obj.SetActive (true);
			obj.transform.FindChild ("Num").GetComponent<Text> ().text = reward.ToString();
		} else if (Kind == 1) {
			GameObject obj = Reward.transform.FindChild ("Money").gameObject;
			obj.SetActive (true);
			obj.transform.FindChild ("Num").GetComponent<Text> ().text = reward.ToString();
		}
	}
	private void SetIcon()
	{
		string fileName = "ui_mission_icon_";
		// Only kind 1 gets the den icon; every other kind, including kinds with no reward shown,
		// gets the juwel icon.
		fileName += Kind == 1 ? "den" : "juwel";
		Texture2D texture = Resources.Load ("Menu/Icon/" + fileName) as Texture2D;
		Rect rect = new Rect (0, 0, texture.width, texture.height);
		Sprite sprite = Sprite.Create (texture, rect, new Vector2 (0.5f, 0f));

		Icon.sprite = sprite;
    }

	private	void	MissionState()
	{
		// With the flag false, the Settled object is hidden and the row's Button is disabled; with
		// it true, neither is changed here.
		if (!Flag) {
			Settled.SetActive (false);
			this.gameObject.GetComponent<Button> ().enabled = false;
		}
	}

}
