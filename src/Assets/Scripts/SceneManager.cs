using UnityEngine;
using System.Collections;

//----------------------------------------------------------------------
/// シーン名 (FaceHipBook のメニューが使う)
//----------------------------------------------------------------------
public enum SceneName {
	/// <summary>
	/// Names must match scene names exactly, because NextScene loads them by ToString().
	/// </summary>
	OSR_HomeMenu,
	OSR_ClubMenu,
	OSR_FaceHipBook,
	OSR_FHBMyInfoMenu,
	OSR_FHBSignUpListMenu,
	OSR_FHBFriendPageMenu,
}

//----------------------------------------------------------------------
/// シーン遷移管理クラス
/// すべてのシーン遷移はここを通る。読み込み中は NowLoading を表示し、
/// 新しいシーンが IsContinueLoading を立てたら、その表示を消すのは新しいシーンに任せる
//----------------------------------------------------------------------
public class SceneManager : MonoBehaviour {

	public const string TITLE_SCENE = "OSR_MenuTitle";

	// 新しいシーンが自分で NowLoading を消す
	public static bool IsContinueLoading = false;

	[SerializeField] private SpriteHolder spriteHolder = null;

	private static SceneManager _instance;
	public static SceneManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// Only the first instance survives. Copies placed in later scenes destroy themselves.
	/// </summary>
	void Awake()
	{
		if (_instance != null)
		{
			Destroy(this.gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}

	void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	public static SpriteHolder GetSpriteHolder()
	{
		return Instance.spriteHolder;
	}

	public static void GoToTitle()
	{
		NextScene(TITLE_SCENE, true);
	}

	public static void NextScene(SceneName _scene, bool _isNowLoading, bool _isFade)
	{
		NextScene(_scene.ToString(), _isNowLoading, _isFade);
	}

	// _isNowLoading: 読み込み中の表示を出す、_isFade: フェードする (描画は無い)
	public static void NextScene(string _scene, bool _isNowLoading = false, bool _isFade = false)
	{
		// Throws if no SceneManager has run Awake yet, since Instance is only set there.
		Instance.StartCoroutine(Instance.ChangeScene(_scene, _isNowLoading));
	}

	private IEnumerator ChangeScene(string _scene, bool _isNowLoading)
	{
		// Reset before loading, so a flag left by the previous scene cannot keep the overlay up.
		IsContinueLoading = false;
		if (_isNowLoading) SystemManager.DispNowLoading(true);
		Application.LoadLevel(_scene);
		// 読み込みはフレームの終わり。新しいシーンの Start が済むまで待つ
		yield return null;
		yield return null;
		if (_isNowLoading && !IsContinueLoading) SystemManager.DispNowLoading(false);
	}
}
