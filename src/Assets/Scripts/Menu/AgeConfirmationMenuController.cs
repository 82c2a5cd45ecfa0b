/*
 * Age menu shown before the jewel shop. The child and junior buttons hide the menu and ask for a
 * guardian's consent in a yes/no dialog. Yes stores the age index in JewelMenuController.AgeIndex
 * and loads the jewel menu, and no brings the menu back. The adult button stores its index and
 * goes straight to the jewel menu, and the back button returns to the club menu.
 */
using UnityEngine;

public class AgeConfirmationMenuController : MonoBehaviour {

	[SerializeField]
	private GameObject Menu;

	/// <summary>
	/// 0 for child, 1 for junior and 2 for adult; it stays -1 until a button is pressed. The dialog
	/// callback reads it, so each button sets it before the dialog opens.
	/// </summary>
	private int ageIndex = -1;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickChildButton()
	{
		Menu.SetActive(false);
		ageIndex = 0;
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
		SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.TOP_CENTER,
			"ジュエルを買うには保護者（ほごしゃ)の\nおゆるしが必要です。\nおゆるしはもらいましたか？\n", "未成年の方へ", new DialogCallBack(this.AgeConfirmationDialog), true);
	}

	public void OnClickJuniorButton()
	{
		Menu.SetActive(false);
		ageIndex = 1;
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
		SystemManager.Instance.gSystemDialog.OpenDialog("Window01", SystemUIDialog.TYPE.YESNO, SystemUIDialog.POSITION.TOP_CENTER,
			"ジュエルを買うには保護者（ほごしゃ)の\nおゆるしが必要です。\nおゆるしはもらいましたか？\n", "未成年の方へ", new DialogCallBack(this.AgeConfirmationDialog), true);
	}

	private void AgeConfirmationDialog(SystemUIDialog.BUTTON _button)
	{
		switch(_button)
		{
			case SystemUIDialog.BUTTON.YES:
				JewelMenuController.AgeIndex = ageIndex;
				SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
				SceneManager.NextScene("OSR_JewelMEnu", true, false);
				break;
			case SystemUIDialog.BUTTON.NO:
				Menu.SetActive(true);
				SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
				break;
		}
	}


	public void OnClickAdultButton()
	{
		ageIndex = 2;
		JewelMenuController.AgeIndex = ageIndex;
		SoundManager.PlaySEWithSeNo(SeNo._01_NEXT, 0f, 1f, false, false);
		SceneManager.NextScene("OSR_JewelMEnu", true, false);
	}
	
	public void OnClickBackButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL, 0f, 1f, false, false);
		SceneManager.NextScene("OSR_ClubMenu", true, false);
	}
}
