// nend (NendUnityPlugin.AD) のスタンドイン: インタースティシャル広告。読み込みはすぐに終わり、表示は何も映さずに表示の知らせだけを送る
using System;

namespace NendUnityPlugin.AD
{
	public class NendAdInterstitial
	{
		static readonly NendAdInterstitial s_Instance = new NendAdInterstitial();

		public static NendAdInterstitial Instance {
			get { return s_Instance; }
		}

		public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
		public event EventHandler<NendAdInterstitialShowEventArgs> AdShown;
#pragma warning disable CS0067
		public event EventHandler<NendAdInterstitialClickEventArgs> AdClicked;
#pragma warning restore CS0067

		NendAdInterstitial() { }

		/// <summary>
		/// apiKey and spotId are ignored and AdLoaded fires at once, where the real plugin first
		/// fetches the ad.
		/// </summary>
		public void Load(string apiKey, string spotId)
		{
			if (AdLoaded != null) AdLoaded(this, new NendAdInterstitialLoadEventArgs());
		}

		public void Show()
		{
			if (AdShown != null) AdShown(this, new NendAdInterstitialShowEventArgs());
		}
	}

	public class NendAdInterstitialLoadEventArgs : EventArgs
	{
		internal NendAdInterstitialLoadEventArgs() { }
	}

	public class NendAdInterstitialShowEventArgs : EventArgs
	{
		internal NendAdInterstitialShowEventArgs() { }
	}

	public class NendAdInterstitialClickEventArgs : EventArgs
	{
		internal NendAdInterstitialClickEventArgs() { }
	}
}
