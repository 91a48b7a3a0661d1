/*
 * Boots the game against a local HTTP server that serves ad settings and a house-ad image, then
 * checks the login that follows. The first start saves a new 32-character id, and the next start
 * sends it back. The settings set per-network flags and ratios, the house-ad image and link are
 * saved, and the dialog-ad switch follows its block. Other cases cover an installed house-ad app,
 * an empty answer and incomplete blocks. LocalAdServer owns the temp files and the WWW_BASE_URL
 * variable for one test, and Boot pumps frames until a condition holds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The ad-settings server stand-in on a free loopback port, serving a 30x20 image as /house.png; WWW_BASE_URL points at it until disposed.</summary>
public sealed class LocalAdServer : IDisposable
{
	/// <summary>
	/// The server reads the settings from this file on each request, so a test can rewrite it
	/// between boots to change the answer.
	/// </summary>
	public readonly string settingsFile = Path.GetTempFileName();
	/// <summary>
	/// A new GUID folder per instance, so instances never share the image.
	/// </summary>
	readonly string myFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	public readonly AdServer server;

	public LocalAdServer(string settings)
	{
		File.WriteAllText(settingsFile, settings);
		Directory.CreateDirectory(myFolder);
		// A blank 30x20 texture; a test later checks that the saved copy decodes to the same size.
		File.WriteAllBytes(Path.Combine(myFolder, "house.png"), new Texture2D(30, 20).EncodeToPNG());
		// Port 0 makes the OS pick a free port. The probe is stopped so AdServer can bind that
		// port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = new AdServer(port, settingsFile, myFolder);
		// The game's web requests go to this server until Dispose unsets the variable.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		server.Dispose();
		Environment.SetEnvironmentVariable("WWW_BASE_URL", null);
		File.Delete(settingsFile);
		Directory.Delete(myFolder, true);
	}
}

/// <summary>Starts the game as scene 0 does, in a UI language, and waits for what a download brings.</summary>
public static class Boot
{
	public static Game Start(string culture)
	{
		// The UI culture decides the language the login sends; en-US sends "en".
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		new GameObject("bootstrap").AddComponent<s_bootstrap>();
		// Waits until the login's connection flag is set. RunUntil fails the test if it never is.
		RunUntil(() => GameObject.Find("Code/ApplicationLogin").GetComponent<ApplicationLogin>().connection);
		return Game.getInstance();
	}

	/// <summary>Runs frames until done, for at most 10 s of real time.</summary>
	public static void RunUntil(Func<bool> done)
	{
		// Up to 2000 frames, with a 5 ms sleep after each, so the network work on other threads
		// can progress between frames.
		for (int i = 0; i < 2000 && !done(); i++)
		{
			Host.Frame(1f / 60);
			Thread.Sleep(5);
		}
		// Checked after the loop, so a timeout fails here rather than in a later assertion.
		Assert.True(done());
	}

	/// <summary>A private field of the ad manager (its settings are not public).</summary>
	public static T Ads<T>(string field)
	{
		// Both static and instance flags, so the field is found whichever kind it is.
		return (T)typeof(AdvertisementManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(AdvertisementManager.getInstance());
	}
}

public class LoginTests : IDisposable
{
	/// <summary>
	/// Kept so Dispose can restore the culture that Boot.Start changes.
	/// </summary>
	readonly CultureInfo myCulture = CultureInfo.CurrentUICulture;

	public void Dispose() { CultureInfo.CurrentUICulture = myCulture; }

	/// <summary>
	/// Three networks with their ratios, plus a house ad with frequency 60 and an app scheme. The
	/// tests append a dialog-ad block or a second house-ad block to it.
	/// </summary>
	const string SETTINGS =
		"<ADMOB><PUBLISHERID>pub-1</PUBLISHERID><RATIO>30</RATIO></ADMOB>\n" +
		"<ADMEDIATION><KEY>unit-1</KEY><RATIO>70</RATIO></ADMEDIATION>\n" +
		"<NEND><APIKEY>nend-1</APIKEY><SPOTID>11</SPOTID><RATIO>20</RATIO></NEND>\n" +
		"<HOUSEAD><IMG_URL>ads.example/house.png</IMG_URL><LINK_URL>ads.example/first</LINK_URL><FREQUENCY>60</FREQUENCY><URL_SCHEME>com.example.other</URL_SCHEME></HOUSEAD>\n";

	static bool HouseLoaded() { return Boot.Ads<bool>("myHouseAdsLoaded"); }

	[Fact]
	public void LoginSavesTheNewIdAppliesTheSettingsAndSendsTheIdNextTime()
	{
		using (LocalAdServer ads = new LocalAdServer(SETTINGS + "<DIALOGAD><TEXT>Play</TEXT><FREQUENCY>5</FREQUENCY></DIALOGAD>"))
		{
			World.Fresh();
			Boot.Start("en-US");
			Boot.RunUntil(HouseLoaded);
			string id = PlayerPrefs.GetString("KEY_SPALS_ID");
			Assert.Equal(32, id.Length);
			// The first login sends no id; the 32-character id checked above was saved afterwards.
			Assert.Null(ads.server.logins[0]["id"]);
			Assert.Equal("en", ads.server.logins[0]["lang"]);

			bool[] configured = Boot.Ads<bool[]>("allAdsboolArray");
			int[] ratios = Boot.Ads<int[]>("allAdsFreqArray");
			// APPBANK, NEND, IMOBILE, ADMOB, ADWHIRL, WINGIT, AMOAD, ADMEDIATION, SMARTMAD (fixed, for "en")
			Assert.Equal(new[] { false, true, false, true, false, false, false, true, true }, configured);
			// NEND 20, ADMOB 30 and ADMEDIATION 70 come from the RATIO tags. Networks with no
			// block stay 0.
			Assert.Equal(new[] { 0, 20, 0, 30, 0, 0, 0, 70, 100 }, ratios);
			Assert.Contains("com.jalnotia.admob.MainAdmob.setupAdmobAds(pub-1)", AndroidJavaObject.calls);
			Texture2D saved = new Texture2D(0, 0);
			saved.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/ads/houseAd.png"));
			Assert.Equal(new[] { 30, 20 }, new[] { saved.width, saved.height });
			Assert.Equal("ads.example/first", PlayerPrefs.GetString("ADS_HOUSE_ADS_LINK"));
			// 60 is the FREQUENCY of the HOUSEAD block.
			Assert.Equal(60, Boot.Ads<int>("myHouseFreq"));
			Assert.True(AdvertisementManager.getInstance().myIsDialogAdsOn);

			// The save is kept, so the second login sends the stored id and the id stays
			// unchanged.
			World.Fresh(keepSave: true);
			Boot.Start("en-US");
			Assert.Equal(id, ads.server.logins[1]["id"]);
			Assert.Equal(id, PlayerPrefs.GetString("KEY_SPALS_ID"));
		}
	}

	[Fact]
	public void InstalledHouseAdAppFallsBackToTheSecondNoDialogAdTurnsThemOffAndAnEmptyAnswerAppliesNothing()
	{
		using (LocalAdServer ads = new LocalAdServer(SETTINGS + "<HOUSEAD2><IMG_URL>ads.example/house.png</IMG_URL><LINK_URL>ads.example/second</LINK_URL></HOUSEAD2>"))
		{
			World.Fresh();
			// The app named by URL_SCHEME counts as installed, so the HOUSEAD2 link is used. That
			// block has no FREQUENCY, and 120 is read back.
			AndroidJavaObject.installedPackages.Add("com.example.other");
			Boot.Start("en-US");
			Boot.RunUntil(HouseLoaded);
			Assert.Equal("ads.example/second", PlayerPrefs.GetString("ADS_HOUSE_ADS_LINK"));
			Assert.Equal(120, Boot.Ads<int>("myHouseFreq"));
			// No DIALOGAD block in the answer turns dialog ads off.
			Assert.False(AdvertisementManager.getInstance().myIsDialogAdsOn);

			World.Fresh();
			PlayerPrefs.SetString("KEY_SPALS_ID", "known");
			// With an empty answer, the known id stays and no network is flagged. No house ad
			// loads, the link stays empty, dialog ads stay on and no banner view is made.
			File.WriteAllText(ads.settingsFile, "");
			Boot.Start("en-US");
			Assert.Equal("known", PlayerPrefs.GetString("KEY_SPALS_ID"));
			Assert.DoesNotContain(true, Boot.Ads<bool[]>("allAdsboolArray"));
			Assert.False(HouseLoaded());
			Assert.Equal("", PlayerPrefs.GetString("ADS_HOUSE_ADS_LINK"));
			Assert.True(AdvertisementManager.getInstance().myIsDialogAdsOn);
			Assert.Empty(GoogleMobileAds.Api.AdView.made);

			// An empty key and a block with no ratio leave the settings after them in force.
			World.Fresh();
			// The NEND block has an empty APIKEY and stays off. ADMOB comes on without a RATIO,
			// and the HOUSEAD block after both still loads.
			File.WriteAllText(ads.settingsFile, "<NEND><APIKEY/><SPOTID>11</SPOTID><RATIO>20</RATIO></NEND><ADMOB><PUBLISHERID>pub-1</PUBLISHERID></ADMOB>\n" + SETTINGS.Substring(SETTINGS.IndexOf("<HOUSEAD>")));
			Boot.Start("en-US");
			Boot.RunUntil(HouseLoaded);
			Assert.Equal(new[] { false, false, false, true }, Boot.Ads<bool[]>("allAdsboolArray").Take(4));
		}
	}
}
