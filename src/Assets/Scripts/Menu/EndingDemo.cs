/*
 * Plays an ending screen behind a black overlay that starts fully opaque. Start repeats
 * FadeInScene every 0.1 s after 0.5 s, lowering the alpha by 0.05 each tick, so the fade takes
 * about 20 ticks. A touch is ignored while _isFade is set during a fade, or once _isExclusive is
 * set. Otherwise it starts FadeOutScene, which resets the alpha to 0, raises it to 1, and then
 * loads the title scene. Each fade cancels the other's repeating call so only one changes the
 * alpha at a time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エンディングのクラス
/// </summary>
public class EndingDemo : MonoBehaviour
{

	[SerializeField]
	public Image BlackBG;

	private bool _isFade = false;
	/// <summary>
	/// Set by the first accepted touch and never cleared, so only one fade-out can start.
	/// </summary>
	private bool _isExclusive = false;

	void Awake()
	{
		if (!BlackBG.gameObject.activeSelf)
		{
			BlackBG.gameObject.SetActive(true);
		}
		
		SetBgAlpha(1f);
	}

	// Use this for initialization
	void Start()
	{
		InvokeRepeating("FadeInScene", 0.5f, 0.1f);
	}
	
	/// <summary>
	/// エンディングデモで、暗転開始
	/// </summary>
	private void FadeInScene()
	{
		//フェードアウトが始まっていたら終了させる
		if (IsInvoking("FadeOutScene"))
		{
			CancelInvoke("FadeOutScene");
		}
		
		if (!_isFade)
		{	//フェードイン開いたさせる
			_isFade = true;
		}
		
		AddBgAlpha(-0.05f);

		//α値が0.0f以下になったら
		if (BlackBG.color.a <= 0.0f)
		{
			// Clearing this after the fade-in lets touches through again.
			_isFade = false;

			if (IsInvoking("FadeInScene"))
			{
				CancelInvoke("FadeInScene");
			}
		}
	}
	
	/// <summary>
	/// エンディングデモで、明転開始
	/// </summary>
	private void FadeOutScene()
	{
		//フェードインが始まっていたら終了させる
		if (IsInvoking("FadeInScene"))
		{
			CancelInvoke("FadeInScene");
		}
		
		if (!_isFade)
		{	//フェードイン開かせる
			_isFade = true;
			
			// Only on the first tick; after that the alpha climbs by 0.05 per call until it
			// reaches 1.
			SetBgAlpha(0.0f);
		}
		
		AddBgAlpha(0.05f);
		
		//α値が1.0f以上になったら
		if (BlackBG.color.a >= 1.0f)
		{
			_isFade = false;
			
			if (IsInvoking("FadeOutScene"))
			{
				CancelInvoke("FadeOutScene");
			}

			SceneManager.NextScene("OSR_MenuTitle");
		}
	}
	
	private void AddBgAlpha(float addAlpha)
	{
		Color c = BlackBG.color;

		//α値を上げる
		c.a += addAlpha;

		BlackBG.color = c;
	}
	
	private void SetBgAlpha(float setAlpha)
	{
		Color c = BlackBG.color;
		
		//α値を設定する
		c.a = setAlpha;
		
		BlackBG.color = c;
	}
	
	//--------------------------------------
	// 以下、ボタン挙動
	//--------------------------------------
	public void OnTouchAllWindow()
	{
		print ("OnTouch!!");

		// エンディングデモの時
		if (_isExclusive || _isFade) return;
		
		_isExclusive = true;
		
		//フェードアウトする
		InvokeRepeating("FadeOutScene", 0f, 0.1f);
	}
}
