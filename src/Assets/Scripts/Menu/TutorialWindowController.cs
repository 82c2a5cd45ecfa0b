using UnityEngine;
using Net;

//----------------------------------------------------------------------
/// チュートリアルの窓
/// 見たかどうかはユーザーデータのチュートリアルフラグ (サーバーに ApiTutorial で記録する)
//----------------------------------------------------------------------
public class TutorialWindowController : MonoBehaviour {

	// フラグの番号 (ApiTutorial.SetFlag の 0..15)
	public enum TutorialKind {
		/// <summary>
		/// Each member's value is the flag index sent to ApiTutorial.SetFlag, so the order must not
		/// change. SetFlag ignores indices outside 0..15.
		/// </summary>
		Home,
		Game,
		GameEnd,
		PowerUp,
		HipClub,
	}

	[SerializeField] private TutorialKind kind;
	private System.Action closeCallBack = null;

	public static bool GetTutorialFlag(TutorialKind _kind)
	{
		DD_UserData.Param user = DD_UserData.GetUserData();
		// If there is no user record, the tutorial counts as not seen. The index must lie within
		// tutorialFlag.
		return user != null && user.tutorialFlag[(int)_kind];
	}

	public static void SetTutorialFlag(TutorialKind _kind)
	{
		SetTutorialFlag(_kind, null);
	}

	public static void SetTutorialFlag(TutorialKind _kind, System.Action _callback)
	{
		ApiTutorial api = new ApiTutorial();
		api.SetFlag((int)_kind, true);
		api.RequestAsync((result, dbBase, userData) => {
			if (_callback != null) _callback();
		});
	}

	// 窓を開く。閉じたら _callback
	public static void Open(TutorialKind _kind, System.Action _callback)
	{
		GameObject loadObj = Resources.Load("Menu/Prefab/TutorialWindow") as GameObject;
		GameObject windowObj = Instantiate(loadObj) as GameObject;
		TutorialWindowController controller = windowObj.GetComponent<TutorialWindowController>();
		controller.kind = _kind;
		controller.closeCallBack = _callback;
	}

	public void OnPressedCloseButton()
	{
		SoundManager.PlaySEWithSeNo(SeNo._02_CANCEL);
		// Destroy takes effect at the end of the frame, so the callback below still runs.
		Destroy(this.gameObject);
		if (closeCallBack != null) closeCallBack();
	}
}
