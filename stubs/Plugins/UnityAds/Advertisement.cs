// Unity Ads (UnityEngine.Advertisements) のスタンドイン: いつでも準備ができていて、動画はすぐに最後まで見終わる (Finished)
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		// ゲームの動く Android は対応している
		public static bool isSupported {
			get { return true; }
		}

		// 初期化はいらない: いつでも準備ができている
		public static void Initialize(string appId, bool testMode)
		{
		}

		public static bool IsReady()
		{
			return true;
		}

		// 何も見せず、すぐに resultCallback へ Finished を返す
		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public string gamerSid { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult
	{
		/// <summary>
		/// Unity Ads also has Failed and Skipped; this stub has only Finished.
		/// </summary>
		Finished,
	}
}
