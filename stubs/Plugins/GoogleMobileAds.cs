// Stand-in for the Google Mobile Ads Unity plug-in (GoogleMobileAds.Api). No ad network is
// reached: a banner or interstitial keeps whether it was loaded and shown, logs each call, and
// raises AdLoaded when LoadAd is called. AdView.made lists every one made.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds { }

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static AdSize Banner = new AdSize();
		public static AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	/// <summary>What banners and interstitials share: the unit id, the events, loaded and shown.</summary>
	public abstract class AdView
	{
		/// <summary>Every banner and interstitial made, in order.</summary>
		public static List<AdView> made = new List<AdView>();

		public string adUnitId { get; private set; }
		public bool isLoaded { get; protected set; }
		public bool isShown { get; protected set; }
		public bool isDestroyed { get; protected set; }

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		protected AdView(string adUnitId) { this.adUnitId = adUnitId; made.Add(this); }

		protected void Log(string what) { Debug.Log("[AdMob] " + GetType().Name + " " + adUnitId + " " + what); }

		public void LoadAd(AdRequest request)
		{
			isLoaded = true;
			Log("loaded");
			if (AdLoaded != null) AdLoaded(this, EventArgs.Empty);
		}

		public void Destroy() { isDestroyed = true; isShown = false; Log("destroyed"); }
	}

	public class BannerView : AdView
	{
		public AdPosition position { get; private set; }

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId) { this.position = position; }

		public void Show() { isShown = true; Log("shown"); }
		public void Hide() { isShown = false; Log("hidden"); }
	}

	public class InterstitialAd : AdView
	{
		public InterstitialAd(string adUnitId) : base(adUnitId) { }

		public bool IsLoaded() { return isLoaded; }
		public void Show() { isShown = true; Log("shown"); }
	}
}
