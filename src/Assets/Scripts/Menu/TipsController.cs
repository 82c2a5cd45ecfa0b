using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Net;

//----------------------------------------------------------------------
/// ホームのTipsウィンドウ
/// Tipsボタン (TipsButtonController) を押すと開き、Tipsテキストのマスタ (SD_TipsText) から一つ出す
//----------------------------------------------------------------------
public class TipsController : MonoBehaviour
{
	// 女性のテキスト
	[SerializeField]
	private Text WomanText;
	// 男性のテキスト
	[SerializeField]
	private Text ManText;

	// フェードにかける時間
	private const float FADE_TIME = 0.5f;

	// Tipsを選んでフェードインする
	public void FadeCR()
	{
		SetTips();
		// Stops any running fade so two coroutines never write alpha at once. The new fade starts
		// again from zero.
		StopAllCoroutines();
		StartCoroutine(FadeInCR(FADE_TIME));
	}

	// Tipsをランダムに一つ選ぶ
	void SetTips()
	{
		SD_TipsText sd = DBManager.Instance.GetSD(DBManager.SDDef.TipsText) as SD_TipsText;
		// Leaves the previous texts in place when the master is missing, not loaded or empty.
		if (sd == null || !sd.isLoaded || sd.GetTipsNum() <= 0)
		{
			return;
		}
		int index = Random.Range(0, sd.GetTipsNum());
		WomanText.text = sd.GetWomanText(index);
		ManText.text = sd.GetManText(index);
	}

	IEnumerator FadeInCR(float _time)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (group == null)
		{
			yield break;
		}
		float elapsedTime = 0f;
		while (elapsedTime < _time)
		{
			group.alpha = Mathf.Lerp(0.0f, 1.0f, elapsedTime / _time);
			yield return null;
			// Elapsed time is added after the yield, so the first frame shows alpha 0. Unscaled
			// time keeps the fade running even when timeScale is zero.
			elapsedTime += Time.unscaledDeltaTime;
		}
		group.alpha = 1.0f;
	}
}
