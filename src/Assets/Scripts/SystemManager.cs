using UnityEngine;

//----------------------------------------------------------------------
/// システム UI 管理クラス
/// 共通ダイアログ、通信中、読み込み中、画面のマスクを持ち、シーンをまたいで残る
//----------------------------------------------------------------------
public class SystemManager : MonoBehaviour {

	public SystemUIDialog gSystemDialog;
	public SystemUIDisplay gSystemConnecting;
	public SystemUIDisplay gSystemNowLoading;
	public SystemUIDisplay gSystemMask;

	private static SystemManager _instance;
	public static SystemManager Instance {
		get { return _instance; }
	}

	void Awake()
	{
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this.gameObject);

		// All overlays start hidden, so the first scene never shows leftover loading or mask.
		gSystemConnecting.EnableDisplay(false);
		gSystemNowLoading.EnableDisplay(false);
		gSystemMask.EnableDisplay(false);
	}

	void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	// 読み込み中の表示 (マスク付き)
	public static void DispNowLoading(bool _disp)
	{
		// Mask and loading always toggle together. Throws if no SystemManager exists yet.
		Instance.gSystemMask.EnableDisplay(_disp);
		Instance.gSystemNowLoading.EnableDisplay(_disp);
	}
}
