/*
 * Wraps an AdfurikunUtility object made from a prefab and exposes icon and interstitial calls
 * through a static instance. initAdfurikun must run before any other call. Until then, each method
 * returns early: addIcon gives -1, isShowingInterstitial gives false, and the rest do nothing.
 * Icons are added hidden and are addressed by the index that addIcon returns.
 */
using UnityEngine;

public class AdfurikunManager : MonoBehaviour {
	public GameObject myAdfurikunUtilityGameObject;
	private AdfurikunUtility myAdfurikunUtility;

	bool myInitFlag;

	public int myIconCount;
	
	private static AdfurikunManager _instance = null;

	/// <summary>
	/// Each component sets _instance once in its own Start, so the last one to start wins; this
	/// returns null before any Start has run.
	/// </summary>
	public static AdfurikunManager getInstance() {
		return _instance;
	}
	
	// Use this for initialization
	void Start () {
		if(myInitFlag) {
			return;
		}
		myInitFlag = true;
		
		_instance = this;
	}

	public void initAdfurikun() {
		// The copy is kept across scene loads, and calling initAdfurikun again makes a second copy
		// and replaces myAdfurikunUtility.
		GameObject gm = Instantiate(myAdfurikunUtilityGameObject) as GameObject;
		if(gm != null) {
			gm.name = "AdfurikunUtility";
			DontDestroyOnLoad(gm);
			
			myAdfurikunUtility = gm.GetComponent<AdfurikunUtility>();
			// Interstitials and icons are created in test mode in debug builds; a release build
			// keeps the prefab's mode.
			if(Debug.isDebugBuild)
				myAdfurikunUtility.testMode = AdfurikunUtility.TestMode.testmode;
			myAdfurikunUtility.initAndroidDensity();
		}
	}

	// Icon
	public int addIcon(string publishID, float posX, float posY, int numOfIcon) {
		if(myAdfurikunUtility == null) {
			return -1;
		}
		
		myAdfurikunUtility.addCustomSizeAd(publishID, posX, posY, AdfurikunUtility.AdSize.S, AdfurikunBannerAd.AndroidTransition.none, false, numOfIcon);
		// The post-increment passes the old count as the index but raises myIconCount first, so
		// hideIcon's range check passes. For example, with a count of 0 the icon is hidden as
		// index 0, the count becomes 1, and 0 is returned.
		hideIcon(myIconCount ++);
		return myIconCount - 1;
	}
	
	public void showIcon(int index) {
		// Valid indices run from 0 to myIconCount - 1, the values earlier addIcon calls returned.
		if(myAdfurikunUtility == null || index < 0 || index >= myIconCount) {
			return;
		}
		myAdfurikunUtility.showCustomSizeAd(index);
	}
	
	public void hideIcon(int index) {
		if(myAdfurikunUtility == null || index < 0 || index >= myIconCount) {
			return;
		}
		myAdfurikunUtility.hideCustomSizeAd(index);
	}
	
	public void hideAllIcons() {
		if(myAdfurikunUtility == null) {
			return;
		}
		for(int i = 0; i < myIconCount; i ++) {
			hideIcon(i);
		}
	}

	// Interstitial
	public void initInterstitial(string appID) {
		if(myAdfurikunUtility == null) {
			return;
		}

		// Replaces the utility's interstitial array with a single entry, which is the slot 0 that
		// showInterstitial shows.
		AdfurikunIntersAd intersAd = new AdfurikunIntersAd();
		intersAd.androidAppID = appID;
		intersAd.frequency = 1;
		intersAd.max = 100;
		intersAd.titleBarText = string.Empty;
		myAdfurikunUtility.intersAd = new AdfurikunIntersAd[1];
		myAdfurikunUtility.intersAd[0] = intersAd;
	}
	
	public void showInterstitial() {
		if(myAdfurikunUtility == null) {
			return;
		}
		
		myAdfurikunUtility.showIntersAd(gameObject, 0);
	}

	public bool isShowingInterstitial() {
		if(myAdfurikunUtility == null) {
			return false;
		}
		
		return myAdfurikunUtility.isShowingIntersAd();
	}

	// Update is called once per frame
	void Update () {
	}
}
