// Stand-in for the Adfurikun ad plug-in (AdfurikunUtility, AdfurikunIntersAd, AdfurikunBannerAd).
// No ad network is reached: the utility keeps the icon ads it was given and whether each is shown,
// and whether its interstitial is showing, and logs each call.
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunBannerAd
{
	public enum AndroidTransition { none }
}

public class AdfurikunIntersAd
{
	public string androidAppID;
	public string titleBarText;
	public int frequency;
	public int max;
}

public class AdfurikunUtility : MonoBehaviour
{
	public enum AdSize { S }
	public enum TestMode { none, testmode }

	public class IconAd
	{
		public string publishID;
		public float x, y;
		public int count;
		public bool shown;
	}

	public TestMode testMode;
	public AdfurikunIntersAd[] intersAd;
	public readonly List<IconAd> icons = new List<IconAd>();
	public bool intersShowing;

	public void initAndroidDensity() { Debug.Log("[Adfurikun] initAndroidDensity"); }

	public void addCustomSizeAd(string publishID, float x, float y, AdSize size, AdfurikunBannerAd.AndroidTransition transition, bool b, int count)
	{
		icons.Add(new IconAd { publishID = publishID, x = x, y = y, count = count, shown = b });
		Debug.Log("[Adfurikun] icon " + (icons.Count - 1) + " " + publishID + " at " + x + "," + y);
	}

	public void showCustomSizeAd(int index) { icons[index].shown = true; Debug.Log("[Adfurikun] show icon " + index); }
	public void hideCustomSizeAd(int index) { icons[index].shown = false; Debug.Log("[Adfurikun] hide icon " + index); }

	public void showIntersAd(GameObject callbackReceiver, int index)
	{
		intersShowing = true;
		Debug.Log("[Adfurikun] show interstitial " + intersAd[index].androidAppID);
	}

	public bool isShowingIntersAd() { return intersShowing; }
}
