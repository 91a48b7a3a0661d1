using System;
using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class AdsTests : IDisposable
{
	readonly CultureInfo myCulture = CultureInfo.CurrentUICulture;

	public void Dispose() { CultureInfo.CurrentUICulture = myCulture; }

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
		ads.setAdmobMediationKey("", 70);
		game.showBannerAds();
		Assert.Empty(AdView.made);
		ads.setAdmobMediationKey("unit-1", 70);
		BannerView banner = (BannerView)Assert.Single(AdView.made);
		Assert.True(banner.isLoaded);
		Assert.False(banner.isShown);
		game.showBannerAds();
		Assert.True(banner.isShown);
		game.hideBannerAds();
		Assert.False(banner.isShown);

		World.Fresh();
		game = Boot.Start("ja-JP");
		AdstirPlugin adstir = MainCamera();
		game.showBannerAds();
		Assert.True(adstir.shown);
		Assert.Equal(GlobalRes.ADS_ADSTIR_IAB_KEY, adstir.media);
		game.hideBannerAds();
		Assert.False(adstir.shown);
		Assert.False(AdMobManager.Instance.myIsShowBanner);
	}

	[Fact]
	public void InterstitialComesOnEveryThirdCallCountedAcrossRestartsWhileDialogAdsAreOn()
	{
		World.Fresh();
		Game game = Boot.Start("en-US");
		game.showInterstitialAds();
		game.showInterstitialAds();
		World.Fresh(keepSave: true);
		game = Boot.Start("en-US");
		Assert.Empty(Playhaven.requests);
		game.showInterstitialAds();
		Assert.Equal(new[] { GlobalRes.ADS_PLAYHAVEN_INTERS }, Playhaven.requests);
		game.myAdvertisementManager.myIsDialogAdsOn = false;
		for (int i = 0; i < 3; i++) game.showInterstitialAds();
		Assert.Single(Playhaven.requests);
		Assert.Equal(6, DataManager.loadData("KEY_PLAY_COUNT", 0));

		World.Fresh();
		game = Boot.Start("ja-JP");
		AdstirPlugin adstir = MainCamera();
		game.showBannerAds();
		for (int i = 0; i < 3; i++) game.showInterstitialAds();
		Assert.True(game.myAdfurikunManager.isShowingInterstitial());
		Assert.False(adstir.shown);
		Assert.Empty(Playhaven.requests);
	}

	[Fact]
	public void HouseAdShowsInStageSelectOncePerItsFrequencyAndClosesWithItsButton()
	{
		using (new LocalAdServer("<HOUSEAD><IMG_URL>ads.example/house.png</IMG_URL><FREQUENCY>60</FREQUENCY></HOUSEAD>"))
		{
			World.Fresh();
			Boot.Start("en-US");
			AdvertisementManager ads = AdvertisementManager.getInstance();
			Boot.RunUntil(() => Boot.Ads<bool>("myHouseAdsLoaded"));
			ads.setShowBanner(true);
			ads.setShowHouseAds(true);
			Host.Run(0.1f);
			Assert.True(ads.isShowingHouseAds());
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
			PlayerPrefs.SetString("KEY_LAST_HOUSE_ADS_TIME", DateTime.Now.AddMinutes(-61).Ticks.ToString());
			Boot.Start("en-US");
			Boot.RunUntil(() => Boot.Ads<bool>("myHouseAdsLoaded"));
			Host.Frame(1f / 60);
			Assert.True(AdvertisementManager.getInstance().isShowingHouseAds());
		}
	}

	[Fact]
	public void InitAdsMakesTheAdfurikunUtilityWithItsIconHiddenAndItsInterstitial()
	{
		World.Fresh();
		Game game = Boot.Start("en-US");
		AdfurikunUtility utility = GameObject.Find("AdfurikunUtility").GetComponent<AdfurikunUtility>();
		Assert.Equal(AdfurikunUtility.TestMode.testmode, utility.testMode);
		AdfurikunUtility.IconAd icon = Assert.Single(utility.icons);
		Assert.Equal(GlobalRes.ADS_ADFURIKUN_ICON, icon.publishID);
		Assert.False(icon.shown);
		Assert.Equal(GlobalRes.ADS_ADFURIKUN_INTERS_ID, Assert.Single(utility.intersAd).androidAppID);
		game.myAdfurikunManager.showIcon(game.myAdfurikunIconIndex);
		Assert.True(icon.shown);
		Assert.False(game.myAdfurikunManager.isShowingInterstitial());
	}

	[Fact]
	public void RatePromptInTheGamesLanguageComesBackAfterLaterButNeverAfterRateOrNo()
	{
		World.Fresh();
		Boot.Start("en-US");
		AdvertisementManager.getInstance().ShowAppirater();
		Assert.Equal("Rate " + GlobalRes.APP_NAME, MobileNativeRateUs.showing.yes);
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
		const string JAVA = "com.jalnotia.gameengine.CommonFunction.";

		ui.SendMessage("onOsusumeBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.Equal(moreApps, AndroidJavaObject.shownUrl);
		ui.SendMessage("onShareBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.False(called(JAVA + "showGameShare()"));
		Input.PressKey(KeyCode.Escape);
		room.SendMessage("Update", SendMessageOptions.RequireReceiver);
		Assert.True(called(JAVA + "hideWebView()"));
		Assert.False(called(JAVA + "showAidSDKDialog()"));
		room.SendMessage("Update", SendMessageOptions.RequireReceiver);
		Assert.True(called(JAVA + "showAidSDKDialog()"));

		ui.SendMessage("onShareBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.True(called(JAVA + "setGameShareInfo(" + GlobalRes.APP_NAME_JP + ", " + GlobalRes.SHARE_DESC_TITLE_JP + ", " + GlobalRes.SHARE_URL + ", banner1024_500.jpg)"));
		Assert.True(called(JAVA + "showGameShare()"));
		ui.SendMessage("onMoreAppsBtnCallback", SendMessageOptions.RequireReceiver);
		Assert.True(called("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin.loadPopupAd(com.unity3d.player.UnityPlayer.currentActivity, Main Camera)"));

		AndroidJavaObject.calls.Clear();
		Host.SendToAll("OnApplicationPause", true);
		Assert.Equal(new[] { JAVA + "stopAidSDKLoading()" }, AndroidJavaObject.calls);
		Host.SendToAll("OnApplicationPause", false);
		Assert.True(called("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin.activateGF(com.unity3d.player.UnityPlayer.currentActivity, False, True, True)"));
		Assert.Equal(JAVA + "startAidSDKLoading()", AndroidJavaObject.calls[AndroidJavaObject.calls.Count - 1]);
	}
}
