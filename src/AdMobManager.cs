/*
 * Wraps Google Mobile Ads behind a lazily created single instance that owns one banner and one
 * interstitial. InitBannerWithID builds a SmartBanner at the given position, subscribes its event
 * handlers, starts loading it with the shared request and leaves it hidden. setBannerWithGravity
 * later rebuilds that banner at another position and reapplies the last requested visibility.
 * InitInterstitialWithID replaces and loads the interstitial, and ShowInterstitial displays it
 * only once loading has finished.
 */
using UnityEngine;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdMobManager
{
	/// <summary>
	/// Set only after InitBannerWithID gets a non-empty id; setBannerWithGravity does nothing until
	/// then.
	/// </summary>
	private bool myInitFlag = false;
	/// <summary>
	/// Built once in the constructor and reused by the first banner load and every interstitial
	/// load; a position change builds a fresh request instead.
	/// </summary>
	private AdRequest myAdRequest;
	
	private string myAdMobID = string.Empty;
	private BannerView myAdMobView;
	private AdPosition myCurrentGravity;
	/// <summary>
	/// Records the last visibility asked for through ShowBanner or HideBanner, not whether an ad is
	/// actually on screen; a rebuilt banner takes its state from here.
	/// </summary>
	public bool myIsShowBanner = false;

	private string myAdMobIntID = string.Empty;
	private InterstitialAd myAdInterstitial;
		
	private AdMobManager(){
		myAdRequest = new AdRequest.Builder().Build();
	}

	private static AdMobManager _instance = null;
	public static AdMobManager Instance
	{
		get {
			if ( _instance == null ) {
				_instance = new AdMobManager();
			}
			
			if ( _instance == null ) {
				Debug.Log("Error to create AdMobManager.");
			}
			
			return _instance;
		}
	}
	
	public void InitBannerWithID(string id, AdPosition pos)
	{
		// An empty id only logs, leaving the banner unbuilt and myInitFlag false.
		if(id.Length == 0){
			Debug.Log("Init Error! NO AdMobID!!");
			return;
		}
		
		myAdMobID = id;
		myCurrentGravity = pos;
		
		myAdMobView = new BannerView(myAdMobID, AdSize.SmartBanner, pos);

		myAdMobView.AdClosed += HandleAdClosed;
		myAdMobView.AdClosing += HandleAdClosing;
		myAdMobView.AdLoaded += HandleAdLoaded;
		myAdMobView.AdFailedToLoad += HandleAdFailedToLoad;
		myAdMobView.AdOpened += HandleAdOpened;
		myAdMobView.AdLeftApplication += HandleAdLeftApplication;
		
		myAdMobView.LoadAd(myAdRequest);
		myInitFlag = true;
		
		Debug.Log("AdMobManager Inited!!");
		// The new banner always starts hidden and the flag is reset, so a ShowBanner call made
		// before init has no lasting effect; callers show it afterwards.
		myAdMobView.Hide();
		myIsShowBanner = false;
	}
	
	public void setBannerWithGravity(AdPosition pos)
	{
		// Nothing to move until InitBannerWithID has built the banner.
		if(!myInitFlag) return;
		
		// The same position returns early, so no destroy or reload happens.
		if(pos == myCurrentGravity) return;
		
		if(myAdMobID.Length == 0){
			Debug.Log("SET Gravity Error!!! NO AdMobID!!");
			return;
		}
		
		myCurrentGravity = pos;
		
		// The old view is destroyed first, and the handlers are attached again because they were
		// subscribed on that old object.
		myAdMobView.Destroy();
		
		myAdMobView = new BannerView(myAdMobID, AdSize.SmartBanner, pos);
		
		myAdMobView.AdClosed += HandleAdClosed;
		myAdMobView.AdClosing += HandleAdClosing;
		myAdMobView.AdLoaded += HandleAdLoaded;
		myAdMobView.AdFailedToLoad += HandleAdFailedToLoad;
		myAdMobView.AdOpened += HandleAdOpened;
		myAdMobView.AdLeftApplication += HandleAdLeftApplication;
		
		myAdMobView.LoadAd(new AdRequest.Builder().Build());
		
		if(myIsShowBanner){
			ShowBanner();
		}else{
			HideBanner();
		}
	}
	
	public void ShowBanner(){
		if(myAdMobView != null)
			myAdMobView.Show();
		// The flag is set even when no banner exists yet.
		myIsShowBanner = true;
	}
	
	public void HideBanner(){
		if(myAdMobView != null)
			myAdMobView.Hide();
		myIsShowBanner = false;
	}

	void HandleAdLeftApplication (object sender, EventArgs e)
	{
	}

	void HandleAdOpened (object sender, EventArgs e)
	{
	}

	void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
	}

	void HandleAdLoaded (object sender, EventArgs e)
	{
	}

	void HandleAdClosing (object sender, EventArgs e)
	{
	}

	void HandleAdClosed (object sender, EventArgs e)
	{
	}

	
	
		
	public void InitInterstitialWithID(string id)
	{
		myAdMobIntID = id;
		
		// Each call builds and loads a new interstitial; the old one is destroyed first.
		if(myAdInterstitial != null) myAdInterstitial.Destroy();
		myAdInterstitial = new InterstitialAd(myAdMobIntID);
		myAdInterstitial.AdLoaded += HandleInterstitialLoaded;
		myAdInterstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		myAdInterstitial.AdOpened += HandleInterstitialOpened;
		myAdInterstitial.AdClosing += HandleInterstitialClosing;
		myAdInterstitial.AdClosed += HandleInterstitialClosed;
		myAdInterstitial.AdLeftApplication += HandleInterstitialLeftApplication;

		myAdInterstitial.LoadAd(myAdRequest);
		
	}
	
	
	public void ShowInterstitial()
	{
		if(myAdInterstitial == null) return;
		
		if(myAdMobIntID.Length == 0) return;
		
		// A call before loading finishes only logs; nothing retries, so a new load needs another
		// InitInterstitialWithID.
		if(myAdInterstitial.IsLoaded())
		{
			myAdInterstitial.Show();
		}
		else
		{
			Debug.Log("Interstitial is not ready yet.");
		}
	}
	
	public void HideInterstitial()
	{
		if(myAdInterstitial == null) return;
		// The reference is kept, so another InitInterstitialWithID is needed before a new ad can
		// be shown.
		myAdInterstitial.Destroy();
	}
	
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		Debug.Log("HandleInterstitialLoaded event received.");
	}
	
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
	}
	
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		Debug.Log("HandleInterstitialOpened event received");
	}
	
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		Debug.Log("HandleInterstitialClosing event received");
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		Debug.Log("HandleInterstitialClosed event received");
	}
	
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		Debug.Log("HandleInterstitialLeftApplication event received");
	}

	
}
