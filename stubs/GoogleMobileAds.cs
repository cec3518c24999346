// Stand-in for the Google Mobile Ads API, written from the scripts' calls.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Top = 0 }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/// <summary>
	/// No ad service: LoadAd only records the request, nothing loads and no event fires by itself.
	/// A test raises the events with RaiseLoaded, RaiseFailedToLoad and RaiseClosed.
	/// </summary>
	public class BannerView
	{
		/// <summary>
		/// The banner made last.
		/// </summary>
		public static BannerView Last;

		public string AdUnitId { get; private set; }
		public bool LoadRequested { get; private set; }
		public bool IsShown { get; private set; }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			AdUnitId = adUnitId;
			Last = this;
		}

		public void LoadAd(AdRequest request) { LoadRequested = true; }
		public void Show() { IsShown = true; }
		public void Hide() { IsShown = false; }

		public void RaiseLoaded()
		{
			if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}
		public void RaiseFailedToLoad()
		{
			if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, EventArgs.Empty);
		}
		public void RaiseClosed()
		{
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
