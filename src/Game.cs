/*
 * Keeps one shared game object that holds the language, stage progress, play count and
 * special-item flags. The first instance to reach Start detects the language, loads saved values
 * through DataManager, and sets up the ad SDKs. Other code reaches it through getInstance to
 * change scenes, record progress and show banner or interstitial ads. The ad provider used is
 * chosen by whether the language is Japanese.
 */
using UnityEngine;

public class Game : MonoBehaviour {
	/// <summary>
	/// Set in init, not in Start, so getInstance returns null until the first init completes.
	/// </summary>
	public static Game _instance = null;

	public	bool	myInitFlag							= false;
	public	int		myLanguageID						= 0;
	public	int		myTargetSceneID						= 0;
	public	int		myCurrStage							= 0;
	public	int		myClearStage						= 0;
			int		myPlayCount							= 0;
	public	float	myLoadingImgRotation				= 0.0f;
	public	bool	myFirstInit							= true;

	public	AdfurikunManager	myAdfurikunManager			= null;
	public	AdvertisementManager myAdvertisementManager		= null;
	public	int		myAdfurikunIconIndex				= -1;

	public bool[] myHasSpecialItemList						= new bool[GlobalRes.TOTAL_SP_ITEM];

	public static Game getInstance(){
		return _instance;
	}

	public static GameObject loadGameObject( string objString, bool dontDestroy = false ){
		// The instance is named after its resource path and sent "Init" without requiring a
		// receiver. It is kept across scene loads only on request.
		GameObject objInstance	= (GameObject)Instantiate( Resources.Load( objString ) );
		objInstance.name		= objString;
		objInstance.SendMessage( "Init", SendMessageOptions.DontRequireReceiver );
		if( dontDestroy ){
			DontDestroyOnLoad( objInstance );
		}
		
		return objInstance;
	}

	void Start () {
		if (getInstance () == null) {
			init();
		}
	}
	
	public void init(){
		if (myInitFlag) {
			return;
		}

		_instance = this ;

		detectLanguage();
		load();
		initAds();

		myInitFlag = true;
	}

	private void detectLanguage(){
		string sysLang = Application.systemLanguage.ToString ();		
		// Japanese selects LANG_JAP, and every other system language falls back to LANG_ENG.
		if (sysLang.CompareTo (SystemLanguage.Japanese.ToString()) == 0) {
			myLanguageID = GlobalRes.LANG_JAP;
		} else {
			myLanguageID = GlobalRes.LANG_ENG;
		}
	}

	void OnApplicationPause( bool pauseStatus ){
		// On resume the app-rater check runs. The loading calls are stopped on pause and started
		// on resume.
		if (!pauseStatus){
			if( AdvertisementManager.getInstance() != null ){
				AdvertisementManager.getInstance().processAppRater();
			}
		}		
		CommonFunction.processGameFeat( pauseStatus );
		if (pauseStatus) {
			CommonFunction.stopAidSDKLoading();
		} else {
			CommonFunction.startAidSDKLoading();
		}
	}

	public void save(){
	}

	public void load(){
		myPlayCount		= DataManager.loadData ( GlobalRes.KEY_PLAY_COUNT, 0);
		myClearStage	= DataManager.loadData ( GlobalRes.KEY_CLEAR_STAGE, 0);

		for (int cc = 0; cc < myHasSpecialItemList.Length; cc++) {
			// Each flag has its own key, made by replacing "%d" with the index. A missing key
			// loads as false.
			myHasSpecialItemList [cc] = DataManager.loadData (GlobalRes.KEY_SP_ITEM.Replace ("%d", cc.ToString ()), false);
		}
	}

	private void initAds(){
		CommonFunction.initWebView ();
		CommonFunction.preLoadUrl( GlobalRes.MOREAPP_URL.Replace( "%s", myLanguageID == GlobalRes.LANG_JAP ? "ja" : "en" ));


		CommonFunction.initWebViewIcon ();
		CommonFunction.setWebViewIconGravity (0);

		GameObject managerObject = Instantiate( Resources.Load( "Code/AdfurikunManager" ) ) as GameObject;
		if (managerObject != null) {
			managerObject.name = "AdfurikunManager";
			DontDestroyOnLoad (managerObject);
			myAdfurikunManager = managerObject.GetComponent<AdfurikunManager>();
			myAdfurikunManager.initAdfurikun();
			myAdfurikunManager.initInterstitial( GlobalRes.ADS_ADFURIKUN_INTERS_ID );
		}
		// The icon is centered horizontally and raised from screen center by 250 on iPad-sized
		// screens or 350 otherwise, each scaled by Util.myUIScale.
		myAdfurikunIconIndex = myAdfurikunManager.addIcon ( GlobalRes.ADS_ADFURIKUN_ICON, Screen.width/2, Screen.height/2 - ( (Util.isIPadSize ())? 250 : 350 )*Util.myUIScale, 4 );

		CommonFunction.startAidSDKLoading ();

		CommonFunction.initGameFeat ();

		Playhaven.init ( GlobalRes.ADS_PLAYHAVEN_TOKEN, GlobalRes.ADS_PLAYHAVEN_SECRET, null );
		Playhaven.requestAppOpen();

		// The AdvertisementManager is looked up in the scene rather than created. If it is not
		// found, the field stays null.
		managerObject = GameObject.Find ("Code/AdvertisementManager");
		if (managerObject != null) {
			myAdvertisementManager = managerObject.GetComponent<AdvertisementManager>();
		}

	}

	public void updateClearStage(){
		// Progress only moves up and is saved only when it rises. With myClearStage 3 and
		// myCurrStage 5, 5 is stored; with myCurrStage 2, nothing changes.
		if (myClearStage < myCurrStage) {
			myClearStage = myCurrStage;
		    DataManager.saveData ( GlobalRes.KEY_CLEAR_STAGE, myClearStage );
		}
	}

	public void saveSpecialItem( int index ){
		DataManager.saveData (GlobalRes.KEY_SP_ITEM.Replace ("%d", index.ToString ()), true );
		myHasSpecialItemList [index] = true;
		Debug.Log ("saved special item " + index);
	}

	public void loadSceneBySceneID( int scene ){
		// Only the target ID is stored here; the scene actually loaded is always SCENE_LOADING.
		myTargetSceneID = scene;
		SceneManager.getInstance().loadScene( GlobalRes.SCENE_LOADING );
	}

	public void goToNextStage(){
		myCurrStage ++;
		// The stage is capped at TOTAL_STAGE, so calling this from the last stage reloads that
		// stage. Stage n maps to scene SCENE_STAGE + n - 1; from stage 0 the next scene is
		// SCENE_STAGE.
		if (myCurrStage > GlobalRes.TOTAL_STAGE) {
			myCurrStage = GlobalRes.TOTAL_STAGE;
		}
		loadSceneBySceneID( GlobalRes.SCENE_STAGE + myCurrStage-1 );
	}
	private void Update(){
	}

	private void FixedUpdate(){

	}

	public void showBannerAds(){

		// Japanese players get the Adstir banner on the main camera, and everyone else gets AdMob.
		if (myLanguageID == GlobalRes.LANG_JAP) {
			AdstirPlugin adStir = Camera.main.GetComponent<AdstirPlugin> ();
			if (adStir != null) {
				adStir.ShowAd (GlobalRes.ADS_ADSTIR_IAB_KEY, 1, 320, 50, AdstirPlugin.Layout.BOTTOM);
			}
		} else {
			AdMobManager.Instance.ShowBanner ();
		}
	}
	public void hideBannerAds(){
		if (myLanguageID == GlobalRes.LANG_JAP) {
			AdstirPlugin adStir = Camera.main.GetComponent<AdstirPlugin> ();
			if (adStir != null) {
				adStir.HideAd ();
			}
		}else{
			AdMobManager.Instance.HideBanner ();
		}
	}

	public void showInterstitialAds(){
		myPlayCount++;
		// An interstitial can show on every third call, at counts 3, 6, 9 and so on, when dialog
		// ads are on. The count is saved on every call and reloaded in load, so this cadence
		// carries across sessions.
		if (myPlayCount % 3 == 0 && myAdvertisementManager.myIsDialogAdsOn) {
			if (getInstance().myLanguageID == GlobalRes.LANG_JAP) {
				getInstance ().myAdfurikunManager.showInterstitial();
				AdstirPlugin adStir = Camera.main.GetComponent<AdstirPlugin> ();
				adStir.HideAd();
			} else {		
				Playhaven.sendContentRequest (GlobalRes.ADS_PLAYHAVEN_INTERS, true, true, null);
			}
		}
		DataManager.saveData (GlobalRes.KEY_PLAY_COUNT, myPlayCount);
	}
}
