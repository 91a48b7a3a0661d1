// Stand-ins for the smaller plug-ins: Adstir (banner on the main camera), Playhaven (content
// placements), Prime31 Etcetera for Android (alert dialog) and Mobile Native Pop-ups (rate-us
// dialog). No network or phone UI is reached: each keeps the state its calls set and logs it. A
// dialog waits until the host or a test presses one of its buttons, then raises the plug-in's own
// event with that button.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdstirPlugin : MonoBehaviour
{
	public enum Layout { BOTTOM, BOTTOM_RIGHT, CENTER }

	public bool shown;
	public string media;
	public int spot;
	public Layout layout;

	public void ShowAd(string media, int spot, int width, int height, Layout layout)
	{
		shown = true;
		this.media = media;
		this.spot = spot;
		this.layout = layout;
		Debug.Log("[Adstir] show " + media + " spot " + spot + " " + width + "x" + height + " " + layout);
	}

	public void HideAd() { shown = false; Debug.Log("[Adstir] hide"); }
}

public static class Playhaven
{
	public static string token;
	/// <summary>Every content request, by placement, in order.</summary>
	public static List<string> requests = new List<string>();
	public static int appOpens;

	public static void init(string token, string secret, object unknown) { Playhaven.token = token; Debug.Log("[Playhaven] init"); }
	public static void requestAppOpen() { appOpens++; Debug.Log("[Playhaven] app open"); }

	public static void sendContentRequest(string placement, bool b1, bool b2, object unknown)
	{
		requests.Add(placement);
		Debug.Log("[Playhaven] content request " + placement);
	}
}

public static class EtceteraAndroid
{
	/// <summary>The alert showing: title, message, positive and negative button; null when none.</summary>
	public static string[] alert;

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		alert = new[] { title, message, positiveButton, negativeButton };
		Debug.Log("[Etcetera] alert \"" + message + "\" [" + positiveButton + "] [" + negativeButton + "]");
	}

	/// <summary>The host or a test presses a button of the alert showing.</summary>
	public static void pressAlertButton(string button)
	{
		alert = null;
		EtceteraAndroidManager.raiseAlertButtonClicked(button);
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action webViewCancelledEvent;

	internal static void raiseAlertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null) alertButtonClickedEvent(button);
	}
}

public enum MNDialogResult { RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
	/// <summary>The rate dialog showing, null when none.</summary>
	public static MobileNativeRateUs showing;

	public string title, message, yes, later, no, androidAppUrl, appleId;

	public event Action<MNDialogResult> OnComplete;

	public MobileNativeRateUs(string title, string message, string yes, string later, string no)
	{
		this.title = title;
		this.message = message;
		this.yes = yes;
		this.later = later;
		this.no = no;
	}

	public void SetAndroidAppUrl(string url) { androidAppUrl = url; }
	public void SetAppleId(string appleId) { this.appleId = appleId; }

	public void Start()
	{
		showing = this;
		Debug.Log("[RateUs] \"" + title + "\" [" + yes + "] [" + later + "] [" + no + "]");
	}

	/// <summary>The host or a test presses a button of the dialog showing.</summary>
	public static void press(MNDialogResult result)
	{
		MobileNativeRateUs d = showing;
		showing = null;
		if (d != null && d.OnComplete != null) d.OnComplete(result);
	}
}
