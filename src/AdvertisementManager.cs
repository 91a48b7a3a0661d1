/*
 * Drives three ad kinds that this class shows itself (a full-screen house ad, a rotating corner
 * icon and a native dialog), banner visibility flags, and a rate-the-app prompt. init must be
 * called once before FixedUpdate, Update and OnGUI do anything, and callers then supply images,
 * links and intervals through the setters. Each FixedUpdate sets the banner flags and calls
 * process, which counts down the icon refresh and decides when the house, icon and dialog ads are
 * due, using last-shown times kept as ticks in PlayerPrefs. OnGUI draws the icon and house ads and
 * handles their taps, and Update raises the dialog. myAdsDelay carries a tap over so that
 * isShowingHouseAds still reports it.
 */
using UnityEngine;
using System;
using System.Collections;
using GoogleMobileAds.Api;

public class AdvertisementManager : MonoBehaviour{
    public static AdvertisementManager _instance = null;
    public ApplicationLogin myAppLogin;
    public bool myIsDialogAdsOn = true;
    public string myAppleId = "YOUR_APPLE_APP_ID";
    public string myAndroidAppUrl = "market://details?id=com.jalnotia.escapehell";
    
    private bool  myHideAllAds;
    /// <summary>
    /// Seconds between icon changes; refreshDuration counts down from this in processAds.
    /// </summary>
    private float REFRESH_DURATION = 30;
    private float refreshDuration;
    static string gravity = "top";
    static bool inited = false;

    string    myAdwhirlKey;
    string	  myNendID;
    string    mySpotID;
    string    myAdmobKey;
    string    myAdmobMediationKey;
    
    bool myAdLoaded;
    bool myShowAds;

    //HouseAds
    Texture2D             myHouseImage;
    string                myHouseLink;
    int                   myHouseFreq;
    bool                  myNeedShowHouseAds;
    bool                  myShowHouseAds;
    bool                  myHouseAdsLoaded;
    public GUIStyle btnHouseAdsClose;
    /// <summary>
    /// Persisted as a tick count string under KEY_LAST_HOUSE_ADS_TIME.
    /// </summary>
    DateTime      myLastShowHouseAdsTime;
    public Texture2D myTex_houseClose;

    //IconAds
    static int myIconPosX;
    static int myIconPosY;
    /// <summary>
    /// Size of the icon image and link arrays, so every index passed to setIconImage or setIconLink
    /// must stay below this.
    /// </summary>
    public static int MAXLINKS = 10;
    Texture2D[]   myIconImage;
    string[]      myIconLink;
    Texture2D     myIconAd;
    int           myTotalIcon;
    int           myIconAdNo;
    bool          myChangeIconAd;
    bool          myShowIconAds;
    bool          myIconAdsLoaded;

    //DialogAds
    string        myDialogText;
    string        myDialogLink;
    int           myDialogFreq;
    bool          myShowDialogAds;
    bool          myDialogAdsLoaded;
    string[]      myDialogButton;
    DateTime      myLastShowDialogAdsTime;

    /// <summary>
    /// Indexes into allAdsFreqArray and allAdsboolArray; TYPE_COUNT must stay one more than the
    /// largest index.
    /// </summary>
    static int TYPE_APPBANK   = 0;
    static int TYPE_NEND      = 1;
    static int TYPE_IMOBILE   = 2;
    static int TYPE_ADMOB     = 3;
    static int TYPE_ADWHIRL   = 4;
    static int TYPE_WINGIT    = 5;
    static int TYPE_AMOAD     = 6;
    static int TYPE_ADMEDIATION = 7;
    static int TYPE_SMARTMAD = 8;

    static int TYPE_COUNT     = 9;
    /// <summary>
    /// Static, so the ratio and the registered flag for each ad type are shared by every instance;
    /// any flag set to true turns ShowRotateAds on in FixedUpdate.
    /// </summary>
    static int[] allAdsFreqArray = new int[TYPE_COUNT];
    static bool[] allAdsboolArray = new bool[TYPE_COUNT];

    static bool       ShowRotateAds = false;
    static float      ROTATE_TIME = 0        ;

    int myAdsDelay;
    public Texture imgBG = null;
    public bool myIsBannerTop;

    public bool myIsEnableDialog;
    public bool myIsEnableHouse;
    public bool myIsEnableIcon;
    int myAppRateCount;
    public bool myIsShowBanner;
    bool myBannerIsShown;
    int myCurrentAdsId;
    string KEY_APPIRATER = "KEY_APPIRATER_COUNT";
    string KEY_APPIRATER_RATED = "KEY_APPIRATER_RATED";
    string KEY_APPIRATER_DECLINED = "KEY_APPIRATER_DECLINED";
    
    public static AdvertisementManager getInstance()
    {
        return _instance;
    }

    //초기화
    public void init()
    {
        //유일성 유지
        if (inited) return;

        // inited is static, so only the first instance to call init becomes _instance, and later
        // calls return at once.
        _instance = this;
        admobAndroidSDK.addadmobjavaclass();

        // GameObject.Find returns null when no object has this path, and the GetComponent call
        // would then throw, so the scene must contain it.
        GameObject gameCode = GameObject.Find("Code/ApplicationLogin");
		myAppLogin = gameCode.GetComponent<ApplicationLogin>();

        //일체의 광고출력 옵션을 켠다.
        myHideAllAds =false;

        //하우스광고용 초기화
        myHouseImage = new Texture2D(0, 0);
        myHouseLink = string.Empty;
        myShowHouseAds = false;
        myHouseAdsLoaded = false;
        myHouseFreq = 120;
		myAdsDelay = 0;
		
		// A missing key yields tick 0, the earliest DateTime, so the house ad is due as soon as
		// its image has loaded; long.Parse throws if the stored text is not numeric.
		string savedTicks = PlayerPrefs.GetString("KEY_LAST_HOUSE_ADS_TIME","0");
		long longTick = long.Parse(savedTicks);
		myLastShowHouseAdsTime = new DateTime(longTick);

        //아이콘광고용 초기화
        myIconImage = new Texture2D[MAXLINKS];
        myIconPosX = (int)(Screen.width * 0.03125f) ;
        myIconPosY = (int)(Screen.height * 0.020833334f) ;
        myIconLink = new string[MAXLINKS];
        myChangeIconAd = false;
        myShowIconAds = false;
        myIconAdsLoaded = false;

        //대화광고용 초기화
        myShowDialogAds = false;
        myDialogAdsLoaded = false;
        myDialogButton = new string[2];
        myDialogButton[0] = "Cancel";
        myDialogButton[1] = "Install";
        savedTicks = PlayerPrefs.GetString("KEY_LAST_DIALOG_ADS_TIME","0");
		
		// The default of 7 makes the first canAppRateShow call return true.
		myAppRateCount = PlayerPrefs.GetInt(KEY_APPIRATER, 7);
		
        longTick = long.Parse(savedTicks);
        myLastShowDialogAdsTime = new DateTime(longTick);
	
	//광고를 전부 비활성화한다.
	for(int adsType = 0; adsType < TYPE_COUNT; adsType++){
	    allAdsFreqArray[adsType] = 0 ;
	    allAdsboolArray[adsType] = false;
	}

	// Every ad kind stays off until its setShow method enables it; needShowHouseAds(true) lets the
	// first processHouseAds pass check the house ad.
	setShowDialogAds(false);
	setShowIconAds (false);
	setShowHouseAds(false);
	setShowBanner(false);
	needShowHouseAds(true);
	inited = true;
    }
    
    //배너 광고(베너 광고는 삭제불가능함)
    public void hideBannerAds() {
        // Only flags change, and repeat calls do nothing.
        if (!myBannerIsShown) return;

        myShowAds = false;
        myBannerIsShown = false;
    }
    
    public void showBanner()
    {
        if (myBannerIsShown) return;

        myBannerIsShown = true;
        myShowAds = true;
    }

    public void ignoreRefreshAds(bool ignoreRefresh) {
        if (!myShowAds) return;
        if(!myAdLoaded) return;
    }
    
    public void process() {
        //배너광고처리
        processAds();
        
        //하우스광고등 표시되어야할 광고가 있는지 검사
        processHouseAds();
        
        if (canShowIcon())   myShowIconAds = true;
        if (canShowDialog()) myShowDialogAds = true;
    }
    private void processAds()
    {
        // In FixedUpdate, Time.deltaTime returns the fixed step, so after about 30 seconds
        // myChangeIconAd asks showIconAds to pick another icon.
        refreshDuration -= Time.deltaTime;
        if(refreshDuration <= 0) {
            myChangeIconAd = true;
            refreshDuration = REFRESH_DURATION;
        }
    }
    private void processHouseAds()
    {
        // myAdsDelay is set to 1 after an ad tap. This step counts it back down, and while it is
        // non-zero isShowingHouseAds reports true.
        if(myAdsDelay > 0) myAdsDelay --;
        
        // An unloaded image returns before the request is consumed, so the request waits for the
        // download.
        if (!myHouseAdsLoaded) return;
        
        if(!myNeedShowHouseAds) return;
        // The request is cleared before the interval check, so a request made too early is spent
        // and needs another needShowHouseAds(true).
        myNeedShowHouseAds = false;
        
        if (myShowHouseAds) return;

        DateTime nextShowTime = new DateTime(myLastShowHouseAdsTime.Ticks);
		// myHouseFreq is in minutes; with the default 120, an ad shown at 10:00 is not due again
		// until 12:00.
		nextShowTime = nextShowTime.AddMinutes(myHouseFreq);
        if(DateTime.Now < nextShowTime)
            return;
        
        myShowHouseAds = true;
        myShowIconAds = false;
        myLastShowHouseAdsTime = DateTime.Now;
		PlayerPrefs.SetString("KEY_LAST_HOUSE_ADS_TIME",myLastShowHouseAdsTime.Ticks.ToString());
    }

    public void randomRotateAds() {
    }

    public void setCurrAds(int pickI) {
        // admob等は一度ロードしたら、削除不可能なので、削除可能なところだけここに描く
        // ↓ データ制御系の処理
        hideBannerAds();
        // The banner flags are cleared before the new id is recorded.
        myCurrentAdsId = pickI;
    }

    public void setBannerTop() {
        myIsBannerTop = true;
    }

    public void setBannerDown() {
        myIsBannerTop = false;
    }

    void FixedUpdate() {
        if (!inited) return;

        //1 paraent only. 1種類の広告のみ表示
        if (ShowRotateAds) {
            ROTATE_TIME -= Time.deltaTime;
            if(ROTATE_TIME <= 0) {
                randomRotateAds();
                ROTATE_TIME = 30;//30秒
                Setgravity(gravity);
            }
        } else {
            for(int i = 0 ; i < TYPE_COUNT ; i++) {
                if (allAdsboolArray[i])
                    ShowRotateAds = true;
            }
        }

        //Banner 正規表示を行う
        if (myShowHouseAds) {
            hideBannerAds();
        }else if (myIsShowBanner) {
            showBanner();
        }else {
            hideBannerAds();
        }

        process();
    }
    
    //Adwhirlの広告を表示、現在は利用してはいけない
    public void setAdwhirlKey(string key, int ratio) {
        // Each key setter records the ratio, marks its type as registered, restarts the refresh
        // countdown and marks ads loaded. This one sets myShowAds to false, while the other key
        // setters set it to true.
        allAdsFreqArray[TYPE_ADWHIRL] = ratio;
        allAdsboolArray[TYPE_ADWHIRL] = true;
        refreshDuration = REFRESH_DURATION;
        myShowAds = false;
        
        if(!myAdLoaded) myAdLoaded = true;
    }
    
    public void defualtads() {
    }

    public void Setgravity(string gra) {
        gravity = gra;
    }
    
    //Smartmad AndroidSDKを利用したスマートマド広告を表示
    public void setSmartMadAndroidKey(string SM_APP_ID, string AdSpaceId, int ratio) {
        allAdsFreqArray[TYPE_SMARTMAD] = ratio;
        allAdsboolArray[TYPE_SMARTMAD] = true;

        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }
    
    //Nend Ads CUSTOM
    public void setNendKey(string NendSpotID, string NendApiKey, int ratio) {
        allAdsFreqArray[TYPE_NEND] = ratio;
        allAdsboolArray[TYPE_NEND] = true;

        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }
    
    //Nend AppBank
    public void setNendAppBankKey(string NendAppBankSpotID, string NendAppBankApiKey, int ratio) {
        allAdsFreqArray[TYPE_APPBANK] = ratio;
        allAdsboolArray[TYPE_APPBANK] = true;

        refreshDuration = REFRESH_DURATION;
        myShowAds = true;
        
        if(!myAdLoaded) myAdLoaded = true;
    }

    //imovile
    public void setImoileKey(string IMobilepublisherID, string IMobilemediaID, string IMobilespotID, int ratio) {
        allAdsFreqArray[TYPE_IMOBILE] = ratio;
        allAdsboolArray[TYPE_IMOBILE] = true;

        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }
    
    //Am@Ad
    public void setAmoadKey(string key, int ratio) {
        allAdsFreqArray[TYPE_AMOAD] = ratio;
        allAdsboolArray[TYPE_AMOAD] = true;
        
        refreshDuration = REFRESH_DURATION;
        myShowAds = true;
        
        if(!myAdLoaded) myAdLoaded = true;
    }
    
    // WingIt
    public void setWingItKey(string key, int ratio) {
        allAdsFreqArray[TYPE_WINGIT] = ratio;
        allAdsboolArray[TYPE_WINGIT] = true;
        
        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }
    
    //Admob
    public void setAdmobKey(string key, int ratio) {
        allAdsFreqArray[TYPE_ADMOB] = ratio;
        allAdsboolArray[TYPE_ADMOB] = true;
        
        // The key is passed to admobAndroidSDK.adMobInit here.
        admobAndroidSDK.adMobInit(key);
        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }
    
    public void setAdmobMediationKey(string key, int ratio) {
        // Sets up a bottom-positioned banner through AdMobManager with the given id.
        AdMobManager.Instance.InitBannerWithID(key, AdPosition.Bottom);
        Debug.Log("TEST: "+key+", ratio: "+ratio);
        allAdsFreqArray[TYPE_ADMEDIATION] = ratio;
        allAdsboolArray[TYPE_ADMEDIATION] = true;
        
        refreshDuration = REFRESH_DURATION;
        myShowAds = true;

        if(!myAdLoaded) myAdLoaded = true;
    }

    bool canShowAds()
    {
        // True only when an ad is loaded and none is being shown.
        if (myAdLoaded && !myShowAds) return true;
        return false;
    }

    public IEnumerator setHouseImage(string imageURL)
    {
        //広告の画像をリンク先からダウンロードして取得する
        WWW image = new WWW("http://" + imageURL);
        yield return image;//まで

        //読み込みが正常に行われるまで待つ(ブロックされる)
        while(true)
        {
            if (image.isDone)
            {
                myHouseImage = new Texture2D(image.texture.width, image.texture.height, TextureFormat.ARGB32, false);
                image.LoadImageIntoTexture(myHouseImage);
                myHouseImage = image.texture;
                // The image is written to persistentDataPath/ads/houseAd.png, and setting
                // myHouseAdsLoaded then lets processHouseAds schedule the house ad.
                saveAdImage("houseAd.png", myHouseImage);

                if (!myHouseAdsLoaded)
                    myHouseAdsLoaded = true;
                break;
            }
        }
    }

    // リンク先のリンクをセットする
    public void setHouseLink(string linkURL) {
        myHouseLink = linkURL;
        PlayerPrefs.SetString("ADS_HOUSE_ADS_LINK", linkURL);
    }

    //表示間隔をセットする
    public void setHouseFreq(int freq) {
        // Minutes between house ads, read by processHouseAds through AddMinutes.
        myHouseFreq = freq;
    }

    //ハウス広告の表示
    public void showHouseAds()
    {
        if (myHideAllAds) return;
        if (!myHouseAdsLoaded) return;

        if (myShowHouseAds)
        {

            //この比率で考えると手持ちのAndroid/iPadはY方向でドットが約2,15ドットづつずれる
            float ratio = 1f;

            // 閉じるボタン用のバウンズ指定
            Rect rectBtnHouseClose = new Rect(0, 0,50*ratio,50*ratio);

            // imgBG covers the whole screen, and the ad image fills a centred box at 80% of the
            // screen, so a 1000x800 screen gives a rect at (100, 80) sized 800x640.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), imgBG);
            GUI.DrawTexture(new Rect((Screen.width-Screen.width*0.8f)/2f, (Screen.height-Screen.height*0.8f)/2f, Screen.width*0.8f, Screen.height*0.8f) ,myHouseImage, ScaleMode.ScaleToFit);

            // The 50x50 close button sits at the top-left; closing the ad brings the icon back.
            if (GUI.Button(rectBtnHouseClose, "",btnHouseAdsClose))
            {
                myShowHouseAds = false;
                myShowIconAds = true;
            }
            else if (!rectBtnHouseClose.Contains(Util.getConvertedPoint(Input.mousePosition)))
            {
                // A press anywhere outside the close button counts as a tap on the ad.
                if (detectHouseAds()) myAdsDelay = 1;
            }
        }
    }

    //ハウス広告が表示中に最終的に判定するためのメソッド
    bool detectHouseAds()
    {
        //表示指示がなければ判定しない
        if (!myShowHouseAds) return false;

        //ハウスアド画面を1回以上タッチしたら判定（アイコン広告の判定を防止する)
        if(Input.GetMouseButtonDown(0)) {
			// Application.OpenURL is running fine on iOS/Andriod/WebGL.
            //リンクを開く
            Application.OpenURL ("http://" + myHouseLink);
            //オフにする
            myShowHouseAds = false;
            myShowIconAds = true;

            return true;
        }

        return false;
    }
    // ハウス広告を表示してよいかどうか
    public void needShowHouseAds(bool show) {
        myNeedShowHouseAds = show;
    }
    //ハウス広告を表示中かどうか
    public bool isShowingHouseAds() {
        if (myAdsDelay != 0) return true;
        return myShowHouseAds;
    }

    public IEnumerator setIconImage(string imageURL,int index)
    {
        //広告の画像をリンク先からダウンロードして取得する
        WWW image = new WWW("http://" + imageURL);
        yield return image;//まで

        //読み込みが正常に行われるまで待つ(ブロックされる)
        while (true)
        {
            if (image.isDone) {
                myIconImage[index] = new Texture2D(image.texture.width, image.texture.height, TextureFormat.ARGB32, false);
                image.LoadImageIntoTexture(myIconImage[index]);
                myIconImage[index] = image.texture;
                saveAdImage("iconAd" + index + ".png", myIconImage[index]);

                // Icons count as loaded only when the image at index myTotalIcon - 1 finishes, so
                // setTotalIcon must be called before the downloads start.
                if((index+1) == myTotalIcon)
                    myIconAdsLoaded = true;
                break;
            }
        }
    }
    
    //すべてのリンク先をセットする
    public void setIconLink(string linkURL, int index) {
        myIconLink[index] = linkURL;
        PlayerPrefs.SetString("ADS_ICON_ADS_LINK_"+index, linkURL);
    }
    //ロードしなければいけない全部の個数
    public void setTotalIcon(int total) {
        myTotalIcon = total;
    }
    /// <summary>
    /// The dialog is raised from Update, while icon and house ads are drawn in OnGUI because they
    /// use GUI calls.
    /// </summary>
    void Update()
    {
        if (!inited) return;
        if (myIsEnableDialog) showDialogAds();
    }

    //アイコン広告を表示
    void OnGUI()
    {
        if (!inited) return;
        if (myIsEnableIcon) showIconAds();
        if (myIsEnableHouse) showHouseAds();
    }
    public void showIconAds()
    {
        if (myHideAllAds) return;
        if (!myIconAdsLoaded) return;

        if (myShowIconAds)
        {

            if (myChangeIconAd && myTotalIcon>0)
            {
                //0から全個数までの範囲でランダムに選ぶが、ロードされてない場合(int.maxかも）には現在のまま
                myIconAdNo = UnityEngine.Random.Range(0, myTotalIcon);
                // If the chosen slot has no image yet, the icon on screen stays the same.
                if (myIconImage[myIconAdNo] != null) myIconAd = myIconImage[myIconAdNo];
                myChangeIconAd = false;
            }

            //アイコン広告が1個表示されている場合
            if (myIconAd != null)
            {
                // Screens 640 or more pixels wide draw the icon at double size. The hit test flips
                // Input.mousePosition, whose origin is bottom-left, into GUI space with
                // Screen.height - y. For example, a 64x64 icon at (20, 20) accepts GUI x and y
                // from 20 to 148.
                if (Screen.width >= 640)
                {
                    GUI.DrawTexture(new Rect(myIconPosX, myIconPosY, myIconAd.width*2, myIconAd.height*2), myIconAd);
                    //タップ判定
                    if (Input.mousePosition.x >= (myIconPosX))
                    {
                        if (Input.mousePosition.x <= (myIconPosX + myIconAd.width*2))
                        {
                            if ((Screen.height - Input.mousePosition.y) >= (myIconPosY))
                            {
                                if ((Screen.height - Input.mousePosition.y) <= (myIconPosY + myIconAd.height*2))
                                {
                                    if (detectIconAds()) myAdsDelay = 1;
                                }
                            }
                        }
                    }
                }else{
                    GUI.DrawTexture(new Rect(myIconPosX, myIconPosY, myIconAd.width, myIconAd.height), myIconAd);
                    //タップ判定
                    if (Input.mousePosition.x >= (myIconPosX))
                    {
                        if (Input.mousePosition.x <= (myIconPosX + myIconAd.width))
                        {
                            if ((Screen.height - Input.mousePosition.y) >= (myIconPosY))
                            {
                                if ((Screen.height - Input.mousePosition.y) <= (myIconPosY + myIconAd.height))
                                {
                                    if (detectIconAds()) myAdsDelay = 1;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //アイコン広告が表示中に最終的に判定するためのメソッド
    bool detectIconAds()
    {
        // 割り込みが無ければ判定しない
        if (!myShowIconAds) return false;

        // OnGUI runs several times a frame; myAdsDelay, set by the first, keeps the link to one
        // opening per tap.
        if (Input.GetMouseButtonDown(0) && myAdsDelay == 0) {
			// Application.OpenURL is running fine on iOS/Andriod/WebGL.
            Application.OpenURL("http://" + myIconLink[myIconAdNo]);
            // The link opened is the one at the most recently picked index.
            return true;
        }
        return false;
    }

    bool canShowIcon()
    {
        // Icons switch on only after all icons have loaded, when they are not already on, and
        // while no house ad is showing.
        if (!myShowIconAds && myIconAdsLoaded && !myShowHouseAds) return true;
        return false;
    }
    
    public void setDialogText(string text) { myDialogText = text; }
    /// <summary>
    /// The dialog link is stored with its scheme already added, unlike the house and icon links.
    /// </summary>
    public void setDialogLink(string link) { myDialogLink = "http://"+link; }
    /// <summary>
    /// Setting the frequency is what marks the dialog as ready, so set the text and link first, or
    /// the dialog can appear with empty values.
    /// </summary>
    public void setDialogFreq(int freq) { myDialogFreq = freq;  myDialogAdsLoaded = true; }
    //ダイアログ広告の表示
    public void showDialogAds()
    {
        if (myHideAllAds) return;
        if (!myDialogAdsLoaded) return;

        if (myShowDialogAds)
        {
            // The handlers are added every time the dialog is shown. alertButtonClicked and the
            // cancel handler each remove only their own subscription, so the cancel handler left
            // from an answered dialog is taken off before it is added again.
            EtceteraAndroid.showAlert("", myDialogText, myDialogButton[1], myDialogButton[0]);
			EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
			EtceteraAndroidManager.webViewCancelledEvent -= dismissingViewControllerEvent;
			EtceteraAndroidManager.webViewCancelledEvent += dismissingViewControllerEvent;
            myShowDialogAds = false; 
        }
    }

   private void alertButtonClicked( string text )
   {
		// Application.OpenURL is running fine on iOS/Andriod/WebGL.
	   if(text == "Install") { Application.OpenURL(myDialogLink); }
	   EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;	
   }
 
 	private void dismissingViewControllerEvent()
	{
		EtceteraAndroidManager.webViewCancelledEvent -= dismissingViewControllerEvent;
	}

    bool canShowDialog()
    {
        if (!myDialogAdsLoaded) return false;
        //時間のチェック
        DateTime nextShowTime = new DateTime(myLastShowDialogAdsTime.Ticks);
        // When the interval in minutes has passed, the current time is saved and true is returned,
        // so each true starts a new interval. A frequency of 0 makes the dialog due on every
        // process call.
        nextShowTime = nextShowTime.AddMinutes(myDialogFreq);
        if (DateTime.Now < nextShowTime) return false;

        myLastShowDialogAdsTime = DateTime.Now;
        PlayerPrefs.SetString("KEY_LAST_DIALOG_ADS_TIME", myLastShowDialogAdsTime.Ticks.ToString());
        return true;
    }

    private bool isAdImageExist(string name)
    {
        // Every ad image lives under persistentDataPath/ads/, and each helper creates that folder
        // if it is missing.
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/ads/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/ads/");
        }

        if (System.IO.File.Exists(Application.persistentDataPath + "/ads/" + name))
        {
            return true;
        }
        return false;
    }

    private void saveAdImage(string name, Texture2D image)
    {
        byte[] bytes = image.EncodeToPNG();
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/ads/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/ads/");
        }

        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/ads/" + name, bytes);
    }

    private Texture2D loadAdImage(string name)
    {
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/ads/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/ads/");
        }
        // File.ReadAllBytes throws when the file is absent, so check with isAdImageExist first;
        // LoadImage then resizes the 0x0 texture to the image.
        byte[] bytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/ads/" + name);
        Texture2D tex = new Texture2D(0, 0);
        tex.LoadImage(bytes);
        return tex;
    }

    public void hideAllAds(bool hide)
    {
        // This stops the house, icon and dialog ads from drawing or showing; the banner flags are
        // left as they are.
        myHideAllAds = hide;
    }

    public void setShowBanner(bool isEnable)
    {
        // These flags are read every frame; init sets all four to false.
        myIsShowBanner = isEnable;
    }

    public void setShowDialogAds(bool isEnable)
    {
        myIsEnableDialog = isEnable;
    }

    public void setShowHouseAds(bool isEnable)
    {
        myIsEnableHouse = isEnable;
    }

    public void setShowIconAds(bool isEnable)
    {
        myIsEnableIcon = isEnable;
    }

    public void processAppRater() {
    }

    private bool canAppRateShow() {
		// The count is saved on every call. Starting from 0, six calls return false and the
		// seventh reaches 7, resets to 0 and returns true.
		myAppRateCount ++;
		
		if(myAppRateCount >= 7) {
			myAppRateCount = 0;
			PlayerPrefs.SetInt(KEY_APPIRATER, myAppRateCount);
			return true;
		} else {
			PlayerPrefs.SetInt(KEY_APPIRATER, myAppRateCount);
			return false;
		}
    }
        
    public void ShowAppirater() {
    	// The prompt stops for good once OnRatePopUpClose has stored a rated or declined result;
    	// it reads myAppLogin, which init sets.
    	if(PlayerPrefs.GetInt(KEY_APPIRATER_DECLINED, 0) == 1) {
    		return;
    	}
    	
    	if(PlayerPrefs.GetInt(KEY_APPIRATER_RATED, 0) == 1) {
    		return;
    	}
    	
		string message = string.Empty;
		string title = string.Empty;
		string noButton = string.Empty;
		string cancelButton = string.Empty;
		string yesButton = string.Empty;
		
		// Japanese text is used only when the language is exactly "ja", and every other language
		// gets English.
		if(myAppLogin.myLanguage.CompareTo("ja") == 0) {// 日本語
			message = "楽しんでいただけたならば簡単なご意見をお願いします。";
		    title = GlobalRes.APP_NAME_JP + "を評価しますか？";
		    yesButton = GlobalRes.APP_NAME_JP + "を評価する";
		    cancelButton = "後で見る";
		    noButton = "いいえ";
		} else {// English
		    message = "If you enjoy using " + GlobalRes.APP_NAME + ", would you mind taking a moment to rate it?";
		    title = "It won't take more than a minute. Thanks for your support!";
		    yesButton = "Rate " + GlobalRes.APP_NAME;
		    cancelButton = "Remind me later";
		    noButton = "No, Thanks";
		}
		
		//create rate us instance
		MobileNativeRateUs _rateUsPopUp = new MobileNativeRateUs (message, title, yesButton, cancelButton, noButton);
		
		_rateUsPopUp.SetAppleId(myAppleId);
		_rateUsPopUp.SetAndroidAppUrl(myAndroidAppUrl);
		
		//event handling pattern should be used only for mobile native pop-ups
		//subscribe to get get proper event result callback from native code
		_rateUsPopUp.OnComplete += OnRatePopUpClose;
		_rateUsPopUp.Start();
	}
	
	private void OnRatePopUpClose(MNDialogResult result) {
		switch (result) {
            case MNDialogResult.RATED:
            	PlayerPrefs.SetInt(KEY_APPIRATER_RATED, 1);
                break;
            // REMIND stores nothing, so the prompt can appear again later.
            case MNDialogResult.REMIND:
                break;
            case MNDialogResult.DECLINED:
            	PlayerPrefs.SetInt(KEY_APPIRATER_DECLINED, 1);
                break;
        }
	}
}
