using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : IDisposable
{
	/// <summary>
	/// Taken when xUnit builds the class for a test, and put back in Dispose after that test, so a
	/// test that changes the UI culture does not leave it changed for the next.
	/// </summary>
	readonly CultureInfo myCulture = CultureInfo.CurrentUICulture;

	public void Dispose() { CultureInfo.CurrentUICulture = myCulture; }

	/// <summary>How many times the action opened the URL (Application.OpenURL logs each one).</summary>
	static int Opened(string url, Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		// Lines are split on '\n' and TrimEnd drops a trailing '\r', and each line must match
		// whole, so a URL that only begins with url is not counted; a tap that opens the link
		// twice gives 2.
		return log.ToString().Split('\n').Count(line => line.TrimEnd() == "OpenURL " + url);
	}

	/// <summary>Runs the ad manager's OnGUI once more in the same frame, as Unity does for each GUI event.</summary>
	class SecondGuiPass : MonoBehaviour
	{
		/// <summary>
		/// RequireReceiver makes the test fail if the ad manager's object has no OnGUI, rather than
		/// passing without a second pass.
		/// </summary>
		void OnGUI() { AdvertisementManager.getInstance().gameObject.SendMessage("OnGUI", SendMessageOptions.RequireReceiver); }
	}

	/// <summary>The stage's main camera, holding the Adstir banner as the Japanese scenes do.</summary>
	static AdstirPlugin MainCamera()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera.AddComponent<AdstirPlugin>();
	}

	[Fact]
	public void BannerIsTheMediationBannerButAdstirOnTheMainCameraInJapanese()
	{
		World.Fresh();
		Game game = Boot.Start("en-US");
		AdvertisementManager ads = AdvertisementManager.getInstance();
		// An empty key makes no banner, even when showBannerAds is called.
		ads.setAdmobMediationKey("", 70);
		game.showBannerAds();
		Assert.Empty(AdView.made);
		// A real key makes exactly one banner, loaded but hidden until showBannerAds.
		ads.setAdmobMediationKey("unit-1", 70);
		BannerView banner = (BannerView)Assert.Single(AdView.made);
		Assert.True(banner.isLoaded);
		Assert.False(banner.isShown);
		game.showBannerAds();
		Assert.True(banner.isShown);
		game.hideBannerAds();
		Assert.False(banner.isShown);
		// Changing the gravity destroys the current banner and makes a new one at the new place.
		// Banner count: 1 from the key, 2 here, 3 from InitBannerWithID, 4 from the Bottom
		// gravity.
		AdMobManager.Instance.setBannerWithGravity(AdPosition.Top);
		Assert.True(banner.isDestroyed);
		Assert.Equal(AdPosition.Top, ((BannerView)AdView.made.Last()).position);
		AdMobManager.Instance.InitBannerWithID("unit-2", AdPosition.Top);
		AdMobManager.Instance.setBannerWithGravity(AdPosition.Bottom);
		Assert.Equal(AdPosition.Bottom, ((BannerView)AdView.made.Last()).position);
		Assert.Equal(4, AdView.made.Count);

		World.Fresh();
		game = Boot.Start("ja-JP");
		AdstirPlugin adstir = MainCamera();
		game.showBannerAds();
		Assert.True(adstir.shown);
		Assert.Equal(GlobalRes.ADS_ADSTIR_IAB_KEY, adstir.media);
		game.hideBannerAds();
		Assert.False(adstir.shown);
		// In Japanese, showing and hiding go to the AdstirPlugin, and the AdMob banner flag stays
		// off.
		Assert.False(AdMobManager.Instance.myIsShowBanner);
	}

	[Fact]
	public void InterstitialComesOnEveryThirdCallCountedAcrossRestartsWhileDialogAdsAreOn()
	{
		World.Fresh();
		Game game = Boot.Start("en-US");
		game.showInterstitialAds();
		game.showInterstitialAds();
		// The first two calls are counted before the restart, so the third call after it brings
		// the first interstitial. That means the count is saved, not kept in memory.
		World.Fresh(keepSave: true);
		game = Boot.Start("en-US");
		Assert.Empty(Playhaven.requests);
		game.showInterstitialAds();
		Assert.Equal(new[] { GlobalRes.ADS_PLAYHAVEN_INTERS }, Playhaven.requests);
		// With dialog ads off, three more calls make no request, yet KEY_PLAY_COUNT still goes
		// from 3 to 6, so the counting goes on while showing is held back.
		game.myAdvertisementManager.myIsDialogAdsOn = false;
		for (int i = 0; i < 3; i++) game.showInterstitialAds();
		Assert.Single(Playhaven.requests);
		Assert.Equal(6, DataManager.loadData("KEY_PLAY_COUNT", 0));

		World.Fresh();
		game = Boot.Start("ja-JP");
		AdstirPlugin adstir = MainCamera();
		game.showBannerAds();
		for (int i = 0; i < 3; i++) game.showInterstitialAds();
		// In Japanese, the third call shows the AdfurikunManager interstitial in place of
		// Playhaven and hides the Adstir banner.
		Assert.True(game.myAdfurikunManager.isShowingInterstitial());
		Assert.False(adstir.shown);
		Assert.Empty(Playhaven.requests);
	}

	[Fact]
	public void HouseAdShowsInStageSelectOncePerItsFrequencyAndClosesWithItsButton()
	{
		// LocalAdServer answers with this XML. The test treats FREQUENCY 60 as minutes: a restart
		// right after a showing shows nothing, while a last time 61 minutes back shows the ad
		// again.
		using (new LocalAdServer("<HOUSEAD><IMG_URL>ads.example/house.png</IMG_URL><LINK_URL>ads.example/app</LINK_URL><FREQUENCY>60</FREQUENCY></HOUSEAD>"))
		{
			World.Fresh();
			Boot.Start("en-US");
			AdvertisementManager ads = AdvertisementManager.getInstance();
			Boot.RunUntil(() => Boot.Ads<bool>("myHouseAdsLoaded"));
			ads.setShowBanner(true);
			ads.setShowHouseAds(true);
			Host.Run(0.1f);
			Assert.True(ads.isShowingHouseAds());
			// While the house ad is up, the banner is hidden. A tap 25 pixels from the bottom-left
			// corner closes the ad, and the banner comes back one frame later.
			Assert.False(Boot.Ads<bool>("myBannerIsShown"));
			World.Tap(25, Screen.height - 25);
			Assert.False(ads.isShowingHouseAds());
			Host.Frame(1f / 60);
			Assert.True(Boot.Ads<bool>("myBannerIsShown"));

			World.Fresh(keepSave: true);
			Boot.Start("en-US");
			Boot.RunUntil(() => Boot.Ads<bool>("myHouseAdsLoaded"));
			Host.Frame(1f / 60);
			Assert.False(AdvertisementManager.getInstance().isShowingHouseAds());

			World.Fresh(keepSave: true);
			// The saved time is in DateTime ticks: now minus 61 minutes, one minute past the
			// 60-minute frequency.
			PlayerPrefs.SetString("KEY_LAST_HOUSE_ADS_TIME", DateTime.Now.AddMinutes(-61).Ticks.ToString());
			Boot.Start("en-US");
			Boot.RunUntil(() => Boot.Ads<bool>("myHouseAdsLoaded"));
			Host.Frame(1f / 60);
			Assert.True(AdvertisementManager.getInstance().isShowingHouseAds());
			// Asking again while the ad is already up must not stack a second one. One tap at the
			// centre of the default 640x1136 screen opens the link once and closes the ad.
			AdvertisementManager.getInstance().setShowHouseAds(true);
			Assert.Equal(1, Opened("http://ads.example/app", () => World.Tap(320, 568)));
			Assert.False(AdvertisementManager.getInstance().isShowingHouseAds());
		}
	}

	[Fact]
	public void IconAdOfAnAppNotInstalledOpensItsOwnLinkOncePerTapOnABiggerScreen()
	{
		// {0} is the icon's index. com.example.app1 is marked installed, so the test expects the
		// tap to open app2's link, not app1's.
		const string ICON = "<IMG{0}_URL>ads.example/house.png</IMG{0}_URL><LINK{0}_URL>ads.example/app{0}</LINK{0}_URL><URL_SCHEME{0}>com.example.app{0}</URL_SCHEME{0}>";
		using (new LocalAdServer("<ICONAD>" + string.Format(ICON, 1) + string.Format(ICON, 2) + "</ICONAD>"))
		{
			World.Fresh();
			AndroidJavaObject.installedPackages.Add("com.example.app1");
			// A screen twice the default size. Screen is static, so the finally block puts back
			// 640x1136 for later tests.
			Screen.width = 1280;
			Screen.height = 2272;
			try
			{
				Boot.Start("en-US");
				Boot.RunUntil(() => Boot.Ads<bool>("myIconAdsLoaded"));
				AdvertisementManager.getInstance().setShowIconAds(true);
				// OnGUI then runs twice in the frame, and the count of 1 below checks that one tap
				// is not acted on in both passes.
				new GameObject("second GUI pass").AddComponent<SecondGuiPass>();
				Host.Frame(1f / 60);
				// The 30x20 icon is drawn twice its size from (40, 47), 1/32 and 1/48 of the screen.
				Assert.Equal(1, Opened("http://ads.example/app2", () => World.Tap(90, 2272 - 80)));
			}
			finally
			{
				Screen.width = 640;
				Screen.height = 1136;
			}
		}
	}

	[Fact]
	public void InitAdsMakesTheAdfurikunUtilityWithItsIconHiddenAndItsInterstitial()
	{
		World.Fresh();
		Game game = Boot.Start("en-US");
		AdfurikunUtility utility = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
		// A debug build puts the utility in test mode; the second half shows a release build gives
		// none.
		Assert.Equal(AdfurikunUtility.TestMode.testmode, utility.testMode);
		AdfurikunUtility.IconAd icon = Assert.Single(utility.icons);
		Assert.Equal(GlobalRes.ADS_ADFURIKUN_ICON, icon.publishID);
		Assert.False(icon.shown);
		Assert.Equal(GlobalRes.ADS_ADFURIKUN_INTERS_ID, Assert.Single(utility.intersAd).androidAppID);
		game.myAdfurikunManager.showIcon(game.myAdfurikunIconIndex);
		Assert.True(icon.shown);
		Assert.False(game.myAdfurikunManager.isShowingInterstitial());

		World.Fresh();
		// isDebugBuild is static, so it is set back in the finally block even if Boot.Start
		// throws.
		Debug.isDebugBuild = false;
		try { Boot.Start("en-US"); }
		finally { Debug.isDebugBuild = true; }
		Assert.Equal(AdfurikunUtility.TestMode.none, GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>().testMode);
	}

	[Fact]
	public void RatePromptInTheGamesLanguageComesBackAfterLaterButNeverAfterRateOrNo()
	{
		World.Fresh();
		Boot.Start("en-US");
		AdvertisementManager.getInstance().ShowAppirater();
		Assert.Equal("Rate " + GlobalRes.APP_NAME, MobileNativeRateUs.showing.yes);
		// REMIND (later) lets the prompt come back on the next call. DECLINED stops it for good,
		// even after a restart that keeps the save.
		MobileNativeRateUs.press(MNDialogResult.REMIND);
		AdvertisementManager.getInstance().ShowAppirater();
		MobileNativeRateUs.press(MNDialogResult.DECLINED);
		World.Fresh(keepSave: true);
		Boot.Start("en-US");
		AdvertisementManager.getInstance().ShowAppirater();
		Assert.Null(MobileNativeRateUs.showing);

		World.Fresh();
		Boot.Start("ja-JP");
		AdvertisementManager.getInstance().ShowAppirater();
		Assert.Equal(GlobalRes.APP_NAME_JP + "を評価する", MobileNativeRateUs.showing.yes);
		// RATED stops the prompt too; the button text follows the game's language.
		MobileNativeRateUs.press(MNDialogResult.RATED);
		AdvertisementManager.getInstance().ShowAppirater();
		Assert.Null(MobileNativeRateUs.showing);
	}

	[Fact]
	public void WebViewBackKeyShareAidDialogGameFeatAndResumeGoThroughTheJavaSide()
	{
		World.Fresh();
		Boot.Start("ja-JP");
		AudioManager.setSound(false);
		string moreApps = GlobalRes.MOREAPP_URL.Replace("%s", "ja");
		GameObject room = new GameObject("StageSelect");
		room.AddComponent<StageSelect>();
		GameObject ui = new GameObject("StageSelectUI");
		ui.AddComponent<StageSelectUI>();
		Func<string, bool> called = c => AndroidJavaObject.calls.Contains(c);
		// Java calls are recorded as class-qualified method strings with their arguments, and
		// called matches them exactly.
		const string JAVA = "com.jalnotia.gameengine.CommonFunction.";

		ui.SendMessage("onOsusumeBtnCallback", SendMessageOptions.RequireReceiver);
		// The more-apps page opens in the web view with "ja" put in place of %s. While that page
		// is open, the share button does nothing.
		Assert.Equal(moreApps, AndroidJavaObject.shownUrl);
		ui.SendMessage("onShareBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.False(called(JAVA + "showGameShare()"));
		Input.PressKey(KeyCode.Escape);
		room.SendMessage("Update", SendMessageOptions.RequireReceiver);
		// The first Update after Escape only hides the web view, and the aid dialog comes with the
		// next Update. So the back key closes the page before it opens the dialog.
		Assert.True(called(JAVA + "hideWebView()"));
		Assert.False(called(JAVA + "showAidSDKDialog()"));
		room.SendMessage("Update", SendMessageOptions.RequireReceiver);
		Assert.True(called(JAVA + "showAidSDKDialog()"));

		ui.SendMessage("onShareBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.True(called(JAVA + "setGameShareInfo(" + GlobalRes.APP_NAME_JP + ", " + GlobalRes.SHARE_DESC_TITLE_JP + ", " + GlobalRes.SHARE_URL + ", banner1024_500.jpg)"));
		Assert.True(called(JAVA + "showGameShare()"));
		ui.SendMessage("onMoreAppsBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.True(called("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin.loadPopupAd(com.unity3d.player.UnityPlayer.currentActivity, Main Camera)"));

		// Cleared, so the pause below is seen to make exactly one Java call.
		AndroidJavaObject.calls.Clear();
		Host.SendToAll("OnApplicationPause", true);
		Assert.Equal(new[] { JAVA + "stopAidSDKLoading()" }, AndroidJavaObject.calls);
		Host.SendToAll("OnApplicationPause", false);
		Assert.True(called("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin.activateGF(com.unity3d.player.UnityPlayer.currentActivity, False, True, True)"));
		// On resume, GameFeat is activated, and startAidSDKLoading is the last call made.
		Assert.Equal(JAVA + "startAidSDKLoading()", AndroidJavaObject.calls[AndroidJavaObject.calls.Count - 1]);
	}
}
