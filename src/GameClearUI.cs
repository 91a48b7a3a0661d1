/*
 * Builds and runs the stage-clear screen. Start lays out a title and five buttons with the buttons
 * hidden, and pairs each button with a sprite of the same texture on a higher layer at alpha 0.
 * playAnimation fades the title and those sprites in, then animationDone swaps the sprites for the
 * real clickable buttons. Ad state is shared through myIsShowingAds: showAds sets it, the next,
 * retry and home callbacks clear it through hideAds, and process checks it every frame to show a
 * rectangle ad once no interstitial is up.
 */
using UnityEngine;
using System;

public class GameClearUI : BaseUI {
	//======================
	// member values
	
	private BaseUIElement myTitleBackStrokeImg;
	private BaseUIElement myTitleEscapedTxt;
	/// <summary>
	/// Sprite fields are copies of the buttons used only for the fade-in. The matching button
	/// fields below are the clickable versions, which stay hidden until animationDone.
	/// </summary>
	private BaseUIElement myNextBtnSprite;
	private BaseUIElement myRetryBtnSprite;
	private BaseUIElement myHomeBtnSprite;
	private BaseUIElement myOsusumeBtnSprite;
	private BaseUIElement myShareBtnSprite;
	
	private BaseUIElement myNextBtn;
	private BaseUIElement myRetryBtn;
	private BaseUIElement myHomeBtn;
	private BaseUIElement myOsusumeBtn;
	private BaseUIElement myShareBtn;
	
    /// <summary>
    /// Set by showAds and cleared by hideAds. process shows the rectangle ad only while this is
    /// true.
    /// </summary>
    private bool myIsShowingAds = false;
    /// <summary>
    /// Cleared the first time process shows the rectangle ad and never set back, so that ad is
    /// requested at most once per instance of this screen.
    /// </summary>
    private bool myIsFirstShowingAdstirAds = true;
  
	//============================
	// functions
	private void Start()
	{
		init();

		myTitleBackStrokeImg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, Util.SCREEN_CENTER.y + 430), TextAnchor.LowerLeft,
			"Texture/UIStage/title_backstroke", Util.LAYER_UI);
		myBaseNode.addChild(myTitleBackStrokeImg);
		// Starts invisible; playAnimation fades it to full alpha over 2 seconds.
		myTitleBackStrokeImg.setAlpha(0);
		// On iPad-sized screens the title and the button row move down 100 units. The other
		// buttons follow because their positions are built from the next button's position.
		if (Util.isIPadSize())
		{
			myTitleBackStrokeImg.setPos(myTitleBackStrokeImg.getPos() - new Vector2(0, 100));
		}

		// Placed at the back-stroke image's position after any iPad shift, on a layer 5 higher so
		// the text is drawn in front of it.
		myTitleEscapedTxt = BaseUIFactory.addTexture(myTitleBackStrokeImg.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/title_you_escaped", Util.LAYER_UI + 5);
		myBaseNode.addChild(myTitleEscapedTxt);
		myTitleEscapedTxt.setAlpha(0);

		//InitNextButton
		myNextBtn = BaseUIFactory.addButton(new Vector2(Util.SCREEN_CENTER.x - 180, Util.SCREEN_CENTER.y + 180), 
			TextAnchor.LowerLeft, "Texture/UIStage/btn_next_stage", "Texture/UIStage/btn_next_stage_press",
			"onNextBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myNextBtn);
		// The real buttons stay hidden through the animation, and animationDone makes them
		// visible.
		myNextBtn.setVisible(false);
		if (Util.isIPadSize())
		{
			myNextBtn.setPos(myNextBtn.getPos() - new Vector2(0, 100));
		}

		// Each button is placed relative to the previous one: retry is 180 to the right of next,
		// and home is 180 further right.
		myRetryBtn = BaseUIFactory.addButton(myNextBtn.getPos() + new Vector2(180, 0), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_retry", "Texture/UIStage/btn_retry_press",
			"onRetryBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myRetryBtn);
		myRetryBtn.setVisible(false);

		myHomeBtn = BaseUIFactory.addButton(myRetryBtn.getPos() + new Vector2(180, 0), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_menu", "Texture/UIStage/btn_menu_press",
			"onHomeBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myHomeBtn);
		myHomeBtn.setVisible(false);

		// Second row: 280 left and 110 down from home, which puts it 100 left of screen centre and
		// 70 above it (30 below on iPad). Share goes 180 to its right.
		myOsusumeBtn = BaseUIFactory.addButton(myHomeBtn.getPos() - new Vector2(280, 110), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_recommend", "Texture/UIStage/btn_recommend_press",
			"onOsusumeBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myOsusumeBtn);
		myOsusumeBtn.setVisible(false);

		myShareBtn = BaseUIFactory.addButton(myOsusumeBtn.getPos() + new Vector2(180, 0), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_share", "Texture/UIStage/btn_share_press",
			"onShareBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myShareBtn);
		myShareBtn.setVisible(false);


		//InitNextButton for animation preview
		myNextBtnSprite = BaseUIFactory.addTexture(myNextBtn.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_next_stage", Util.LAYER_UI + 5);
		// Each preview sprite copies its button's texture and position, on layer +5, and starts
		// fully transparent.
		myBaseNode.addChild(myNextBtnSprite);
		myNextBtnSprite.setAlpha(0);

		//InitRetryButton for animation preview
		myRetryBtnSprite = BaseUIFactory.addTexture(myRetryBtn.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_retry", Util.LAYER_UI + 5);
		myBaseNode.addChild(myRetryBtnSprite);
		myRetryBtnSprite.setAlpha(0);

		//InitHomeButton  for animation preview
		myHomeBtnSprite = BaseUIFactory.addTexture(myHomeBtn.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_menu", Util.LAYER_UI + 5);
		myBaseNode.addChild(myHomeBtnSprite);
		myHomeBtnSprite.setAlpha(0);

		//InitOsusumeButton  for animation preview
		myOsusumeBtnSprite = BaseUIFactory.addTexture(myOsusumeBtn.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_recommend", Util.LAYER_UI + 5);
		myBaseNode.addChild(myOsusumeBtnSprite);
		myOsusumeBtnSprite.setAlpha(0);

		//InitShareButton  for animation preview
		myShareBtnSprite = BaseUIFactory.addTexture(myShareBtn.getPos(), TextAnchor.LowerLeft,
			"Texture/UIStage/btn_share", Util.LAYER_UI + 5);
		myBaseNode.addChild(myShareBtnSprite);
		myShareBtnSprite.setAlpha(0);
	}

	private void onNextBtnCallback()
	{
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		hideAds();
		// The UI is turned off before the stage switch. hideAds has already cleared the flag that
		// process uses to show the rectangle ad.
		setEnable(false);
		Game.getInstance().goToNextStage();
	}	

	private void onRetryBtnCallback()
	{
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		hideAds();
		setEnable(false);
		// Scene IDs for stages are consecutive from SCENE_STAGE, so stage 5 reloads SCENE_STAGE + 4.
		Game.getInstance().loadSceneBySceneID(GlobalRes.SCENE_STAGE + Game.getInstance().myCurrStage - 1);
	}

	private void onHomeBtnCallback()
	{
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		hideAds();
		setEnable(false);
		Game.getInstance().loadSceneBySceneID(GlobalRes.SCENE_SELECT);
	}

	private void onOsusumeBtnCallback()
	{
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
        // Uses the page loaded in advance when there is one. Otherwise it opens the more-apps URL
        // with "%s" replaced by "ja" for Japanese and "en" for any other language.
        if (CommonFunction.isUrlPreLoaded())
        {
            CommonFunction.showPreLoadedUrl();
        }
        else
        {
            CommonFunction.openUrl(GlobalRes.MOREAPP_URL.Replace("%s", Game.getInstance().myLanguageID == GlobalRes.LANG_JAP ? "ja" : "en"), true);
        }
	}

	private void onShareBtnCallback()
	{
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);

		// Picks the Japanese or the default strings. "%d" becomes the current stage number, so
		// clearing stage 12 puts "12" into the description.
		if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
		{
			CommonFunction.setGameShareInfo(GlobalRes.APP_NAME_JP, GlobalRes.SHARE_DESC_CLEAR_JP.Replace("%d", Game.getInstance().myCurrStage.ToString()), GlobalRes.SHARE_URL, "banner1024_500.jpg");
		}
		else
		{
			CommonFunction.setGameShareInfo(GlobalRes.APP_NAME, GlobalRes.SHARE_DESC_CLEAR.Replace("%d", Game.getInstance().myCurrStage.ToString()), GlobalRes.SHARE_URL, "banner1024_500.jpg");
		}
		
		// Called after setGameShareInfo, since it takes no arguments of its own.
		CommonFunction.showGameShare();
	}

	public void process()
	{
		// Delta time
		base.process(Time.deltaTime);

		// Escape is passed to the web view's back handling. The ad check below runs only on frames
		// without it.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			CommonFunction.handleWebViewBackButton();
		}
        else
        {
            AdstirPlugin adStir = Camera.main.GetComponent<AdstirPlugin>();
            // The rectangle ad appears only after showAds, only while no interstitial is showing,
            // and only once. HideAd clears any ad already displayed before a 300 by 250 ad is
            // placed in the centre.
            if (myIsShowingAds && !Game.getInstance().myAdfurikunManager.isShowingInterstitial() && myIsFirstShowingAdstirAds)
            {
                myIsFirstShowingAdstirAds = false;
                adStir.HideAd();
                adStir.ShowAd(GlobalRes.ADS_ADSTIR_IAB_KEY, GlobalRes.ADS_ADSTIR_IAB_ID, 300, 250, AdstirPlugin.Layout.CENTER);
            }
        }
		
	}	

	public void playAnimation()
	{
		float buttonDelay = 2.2F;	// frame after victory sound're done

		AudioManager.playEff(GlobalRes.EFF_UI_STAGE_CLEAR);

		// The title fades in over 2 seconds. The buttons wait 2.2 seconds and then fade in over
		// 0.5, so every preview reaches full alpha at 2.7 seconds, which is when animationDone is
		// scheduled.
		myTitleBackStrokeImg.runAction(BaseUIActionFactory.addFadeTo(2f, 1f));
		myTitleEscapedTxt.runAction(BaseUIActionFactory.addFadeTo(2f, 1f));

		// On the last stage there is no next button, so the next preview is never faded in. Retry
		// moves to 80 right of the next button's spot instead of 180, and home is placed relative
		// to it.
		if (Game.getInstance().myCurrStage == GlobalRes.TOTAL_STAGE)	// final stage positioning
		{
			myRetryBtnSprite.setPos(myNextBtn.getPos() + new Vector2(80, 0));
		}
		else
		{
			myNextBtnSprite.runAction(BaseUIActionFactory.addSequence(
				BaseUIActionFactory.addDelayTime(buttonDelay),
				BaseUIActionFactory.addFadeTo(0.5f, 1f)));
			myRetryBtnSprite.setPos(myNextBtn.getPos() + new Vector2(180, 0));
		}

		myHomeBtnSprite.setPos(myRetryBtnSprite.getPos() + new Vector2(180, 0));
		// The real retry and home buttons are moved to match their previews, so they appear in the
		// same place when animationDone swaps them in.
		myRetryBtn.setPos(myRetryBtnSprite.getPos());
		myHomeBtn.setPos(myHomeBtnSprite.getPos());
		
		myRetryBtnSprite.runAction(BaseUIActionFactory.addSequence(
			BaseUIActionFactory.addDelayTime(buttonDelay),
			BaseUIActionFactory.addFadeTo(0.5f, 1f)));
		
		myHomeBtnSprite.runAction(BaseUIActionFactory.addSequence(
			BaseUIActionFactory.addDelayTime(buttonDelay),
			BaseUIActionFactory.addFadeTo(0.5f, 1f)));

		myOsusumeBtnSprite.runAction(BaseUIActionFactory.addSequence(
				BaseUIActionFactory.addDelayTime(buttonDelay),
				BaseUIActionFactory.addFadeTo(0.5f, 1f)));
		
		myShareBtnSprite.runAction(BaseUIActionFactory.addSequence(
			BaseUIActionFactory.addDelayTime(buttonDelay),
			BaseUIActionFactory.addFadeTo(0.5f, 1f)));

		// 2.2 + 0.5 = 2.7 seconds, the end of the button fades.
		Util.delayCallback(gameObject, "animationDone", buttonDelay + 0.5f);

		//Show ads
		showAds();

        // Runs on stages 3, 6, 9 and so on, where the stage number divides by 3 with no remainder.
        if (Game.getInstance().myCurrStage % 3 == 0)
        {
            Debug.Log("show appirater");
            Game.getInstance().myAdvertisementManager.ShowAppirater();
        }
	}

	public void animationDone()
	{
		// Next stays hidden on the final stage, which matches the layout chosen in playAnimation.
		myNextBtn.setVisible(Game.getInstance().myCurrStage != GlobalRes.TOTAL_STAGE);
		myRetryBtn.setVisible(true);
		myHomeBtn.setVisible(true);
		myOsusumeBtn.setVisible(true);
		myShareBtn.setVisible(true);

		// The previews are hidden once their buttons appear, so only one copy of each is drawn.
		myNextBtnSprite.setVisible(false);
		myRetryBtnSprite.setVisible(false);
		myHomeBtnSprite.setVisible(false);
		myOsusumeBtnSprite.setVisible(false);
		myShareBtnSprite.setVisible(false);
	}

	private void showAds()
	{
		// Banner ads are hidden while the clear screen shows the icon and interstitial ads.
		// Setting myIsShowingAds lets process add the rectangle ad after the interstitial closes.
		Game.getInstance().hideBannerAds();
		Game.getInstance().myAdfurikunManager.showIcon(Game.getInstance().myAdfurikunIconIndex);
        Game.getInstance().showInterstitialAds();
		myIsShowingAds = true;
	}
	
	private void hideAds()
	{
		// Cleared before the rectangle ad is hidden, so later process frames cannot show it again.
		// The icon at the same index that showAds used is hidden too.
		myIsShowingAds = false;
        Camera.main.GetComponent<AdstirPlugin>().HideAd();
		Game.getInstance().myAdfurikunManager.hideIcon(Game.getInstance().myAdfurikunIconIndex);
	}

}
