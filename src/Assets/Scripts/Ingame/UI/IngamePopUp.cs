/*
 * Reports whether its popup root is currently shown and hides that root in Awake; the popup is
 * never opened or closed from here.
 */
using UnityEngine;

//----------------------------------------------------------------------
/// インゲームのポップアップ。popUpRoot (ポップアップ本体) が出ている間は isPopupPlaying が true
/// (StageManager.SpawnStageData がステージを出す前に見る)。本体は最初は隠しておく
//----------------------------------------------------------------------
public class IngamePopUp : MonoBehaviour
{
	[SerializeField]
	private GameObject popUpRoot;	// ポップアップ本体

	private static IngamePopUp _instance = null;
	public static IngamePopUp Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<IngamePopUp>();

				if (_instance == null)
				{
					throw new System.Exception("IngamePopUpオブジェクトがシーン中に存在しません");
				}
			}
			return _instance;
		}
	}

	public bool isPopupPlaying
	{
		get
		{
			// activeSelf ignores parent objects, so this reports only the root's own flag; a
			// missing root counts as not playing.
			return popUpRoot != null && popUpRoot.activeSelf;
		}
	}

	private void Awake()
	{
		if (popUpRoot != null)
		{
			popUpRoot.SetActive(false);
		}
	}
}
