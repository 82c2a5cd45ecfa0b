// Chartboost SDK (ChartboostSDK) のスタンドイン: 報酬動画はいつでも用意ができていて、見せると何も映さずに 1 秒 (60 フレーム) で見終わる
using System;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		// 動画の長さ: 表示の知らせで呼び手が始めた通信が終わってから、見終わりの知らせを送る
		const int VideoFrames = 60;
		const int Reward = 1;

#pragma warning disable CS0067
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
#pragma warning restore CS0067
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;

		// 動画の報酬を受け取るユーザー: 報酬はゲームのサーバーが渡すので、ここでは使わない
		public static void setCustomId(string customId)
		{
		}

		// 先読みはすぐに終わる
		public static void cacheRewardedVideo(CBLocation location)
		{
			if (didCacheRewardedVideo != null) didCacheRewardedVideo(location);
		}

		/// <summary>
		/// Always true in this stub, even before cacheRewardedVideo. The real SDK returns true only
		/// when a rewarded video is cached for the location.
		/// </summary>
		public static bool hasRewardedVideo(CBLocation location)
		{
			return true;
		}

		// shouldDisplayRewardedVideo がどれも true なら表示を知らせ、動画の長さのあとで見終わり・閉じたことを知らせる
		public static void showRewardedVideo(CBLocation location)
		{
			if (shouldDisplayRewardedVideo != null)
				foreach (Func<CBLocation, bool> f in shouldDisplayRewardedVideo.GetInvocationList())
					if (!f(location)) return;
			if (didDisplayRewardedVideo != null) didDisplayRewardedVideo(location);
			PluginCallbacks.After(VideoFrames, () => {
				if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, Reward);
				if (didDismissRewardedVideo != null) didDismissRewardedVideo(location);
				if (didCloseRewardedVideo != null) didCloseRewardedVideo(location);
			});
		}
	}

	public sealed class CBLocation
	{
		static readonly CBLocation s_MainMenu = new CBLocation("Main Menu");

		readonly string m_Name;

		CBLocation(string name)
		{
			m_Name = name;
		}

		public static CBLocation MainMenu {
			get { return s_MainMenu; }
		}

		public override string ToString()
		{
			return m_Name;
		}
	}

	public enum CBImpressionError
	{
	}
}
