/*
 * Runs a timed stage. A countdown clock starts at TIME_LIMIT; once half the time is gone a lid
 * swings open and a reset button rises, and pressing that button refills the clock and closes the
 * lid again. A pause button stops the clock from ticking. If the clock reaches zero, a time-out
 * popup fades in over several seconds; its close button fades the popup out and drops the monster
 * into the room. Slashing the whole monster plays its death, opens the door and lets the exit
 * touch end the stage. Most steps are chained through callbacks passed by method name to
 * MoveController, Util.delayCallback and Monster animations, so each string must match a method
 * below.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage014 : StageManager
{
    BaseUIElement myFailUIBg;
    BaseUIElement myTitleBackStrokeImg;
    BaseUIElement myTitleTimeOutTxt;
    /// <summary>
    /// Each popup button has a plain texture twin one layer band higher (LAYER_UI + 10). The twins
    /// carry every fade, and visibility is swapped with the real buttons when a fade ends, so the
    /// popup only becomes clickable once it is fully shown.
    /// </summary>
    BaseUIElement myRetryBtnSprite;
    BaseUIElement myQuitBtnSprite;
    BaseUIElement myOsusumeBtnSprite;
    BaseUIElement myShareBtnSprite;
    BaseUIElement myCloseBtnSprite;
    BaseUIElement myRetryBtn;
    BaseUIElement myQuitBtn;
    BaseUIElement myOsusumeBtn;
    BaseUIElement myShareBtn;
    BaseUIElement myCloseBtn;
    /// <summary>
    /// Seconds the close sprite waits after the other buttons go live before its 0.5-second fade
    /// starts; fadeInCloseBtnDone is scheduled at this value plus 0.5 so it lines up with the end
    /// of that fade.
    /// </summary>
    readonly float CLOSE_BUTTON_DELAY_TIME = 3f;

    GameObject myMonsterObject;
    Monster myMonster;
    DigitalClock myDigitalClock;
    /// <summary>
    /// Seconds on the clock at stage start and after each reset press. The lid opens at
    /// TIME_LIMIT/2, which with integer division is 30.
    /// </summary>
    readonly int TIME_LIMIT = 60;
    /// <summary>
    /// Gates the lid opening in process(); the reset button responds only once it has finished
    /// rising (myIsResetBtnUp).
    /// </summary>
    bool myIsButtonReset = false;
    /// <summary>
    /// True only from the moment the rise animation ends until the next press, so the reset button
    /// cannot be pressed while it is still moving up or down.
    /// </summary>
    bool myIsResetBtnUp = false;
    /// <summary>
    /// Latches when time runs out, so the fail sequence starts once and later reset or pause
    /// touches are ignored.
    /// </summary>
    bool myIsPopupShown = false;
    GameObject myPanelLidObject;
    GameObject myResetButtonObject;
    GameObject myPauseButtonObject;

    ButtonPanelA myPauseButton;
    /// <summary>
    /// Flipped by the pause button; while true, process skips myDigitalClock.process, so the
    /// remaining time holds its value.
    /// </summary>
    bool myIsTimerPaused = false;

    Safe mySafe;
    Drawer myDrawer;

    /// <summary>
    /// Objects are looked up by scene name, and GameObject.Find returns null when no active object
    /// has that name, so the scene must contain lid, panelButton, PauseTimerButton, Monster,
    /// DigitalClock, Safe and Drawer.
    /// </summary>
    public override void stageSetup()
    {
        myPanelLidObject = GameObject.Find("lid");
        myResetButtonObject = GameObject.Find("panelButton");

        myPauseButtonObject = GameObject.Find("PauseTimerButton");
        myPauseButton = myPauseButtonObject.GetComponent<ButtonPanelA>();
        myPauseButton.init(ButtonPanelA.BTN_COLOR_RED);

        myMonsterObject = GameObject.Find("Monster");
        myMonster = myMonsterObject.GetComponent<Monster>();
        // The monster starts 15 units above its place; moveMonster later subtracts the same 15
        // units to bring it down.
        myMonster.transform.position += new Vector3(0f, 15f, 0f);

        myDigitalClock = GameObject.Find("DigitalClock").GetComponent<DigitalClock>();
        myDigitalClock.init(DigitalClock.TYPE_COUNT_DOWN);
        myDigitalClock.setTimeRemain(TIME_LIMIT);

        // Full-screen black backdrop scaled to the screen size and kept transparent until
        // fadeInGameFailUI fades it in.
        myFailUIBg = BaseUIFactory.addTexture(new Vector2(0f, 0f), TextAnchor.MiddleCenter, "Texture/UIStage/black", Util.LAYER_BG);
        myFailUIBg.setScale(new Vector2(Util.SCREEN_WIDTH, Util.SCREEN_HEIGHT));
        myInGameUIFrontNode.addChild(myFailUIBg);
        myFailUIBg.setAlpha(0f);

        myTitleBackStrokeImg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, Util.SCREEN_CENTER.y + 430f), TextAnchor.LowerLeft, "Texture/UIStage/title_backstroke", Util.LAYER_UI);
        myInGameUIFrontNode.addChild(myTitleBackStrokeImg);
        myTitleBackStrokeImg.setAlpha(0f);
        // On iPad-sized screens the title and the retry button are moved down by 100. The title
        // text, the other buttons and all twin sprites are placed relative to these two, so they
        // follow the shift.
        if (Util.isIPadSize())
        {
            myTitleBackStrokeImg.setPos(myTitleBackStrokeImg.getPos() - new Vector2(0f, 100f));
        }

        myTitleTimeOutTxt = BaseUIFactory.addTexture(myTitleBackStrokeImg.getPos(), TextAnchor.LowerLeft, "Texture/UIStage/title_time_out", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myTitleTimeOutTxt);
        myTitleTimeOutTxt.setAlpha(0f);

        myRetryBtn = BaseUIFactory.addButton(new Vector2(Util.SCREEN_CENTER.x - 100f, Util.SCREEN_CENTER.y + 180f), TextAnchor.LowerLeft,
            "Texture/UIStage/btn_retry", "Texture/UIStage/btn_retry_press", "onRetryBtnCallback", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myRetryBtn);
        myRetryBtn.myCallBackReceiver = this;
        myRetryBtn.setVisible(false);
        if (Util.isIPadSize())
        {
            myRetryBtn.setPos(myRetryBtn.getPos() - new Vector2(0f, 100f));
        }

        myQuitBtn = BaseUIFactory.addButton(myRetryBtn.getPos() + new Vector2(180f, 0f), TextAnchor.LowerLeft,
            "Texture/UIStage/btn_menu", "Texture/UIStage/btn_menu_press", "onQuitBtnCallback", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myQuitBtn);
        myQuitBtn.myCallBackReceiver = this;
        myQuitBtn.setVisible(false);

        // Recommend is placed 110 below retry, and share 180 to the right of recommend, which
        // gives a two-by-two grid with retry and quit.
        myOsusumeBtn = BaseUIFactory.addButton(myRetryBtn.getPos() - new Vector2(0f, 110f), TextAnchor.LowerLeft,
            "Texture/UIStage/btn_recommend", "Texture/UIStage/btn_recommend_press", "onOsusumeBtnCallback", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myOsusumeBtn);
        myOsusumeBtn.setVisible(false);

        myShareBtn = BaseUIFactory.addButton(myOsusumeBtn.getPos() + new Vector2(180f, 0f), TextAnchor.LowerLeft,
            "Texture/UIStage/btn_share", "Texture/UIStage/btn_share_press", "onShareBtnCallback", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myShareBtn);
        myShareBtn.myCallBackReceiver = this;
        myShareBtn.setVisible(false);

        // Anchored UpperRight at an offset of 65, so it sits in a screen corner apart from the
        // grid.
        myCloseBtn = BaseUIFactory.addButton(new Vector2(65f, 65f), TextAnchor.UpperRight,
            "Texture/UIStage/btn_close", "Texture/UIStage/btn_close_press", "onCloseBtnCallback", Util.LAYER_UI + 5);
        myInGameUIFrontNode.addChild(myCloseBtn);
        myCloseBtn.myCallBackReceiver = this;
        myCloseBtn.setVisible(false);

        // Twins take their position from the already placed buttons and start fully transparent.
        myRetryBtnSprite = BaseUIFactory.addTexture(myRetryBtn.getPos(), TextAnchor.LowerLeft, "Texture/UIStage/btn_retry", Util.LAYER_UI + 10);
        myInGameUIFrontNode.addChild(myRetryBtnSprite);
        myRetryBtnSprite.setAlpha(0f);

        myQuitBtnSprite = BaseUIFactory.addTexture(myQuitBtn.getPos(), TextAnchor.LowerLeft, "Texture/UIStage/btn_menu", Util.LAYER_UI + 10);
        myInGameUIFrontNode.addChild(myQuitBtnSprite);
        myQuitBtnSprite.setAlpha(0f);

        myOsusumeBtnSprite = BaseUIFactory.addTexture(myOsusumeBtn.getPos(), TextAnchor.LowerLeft, "Texture/UIStage/btn_recommend", Util.LAYER_UI + 10);
        myInGameUIFrontNode.addChild(myOsusumeBtnSprite);
        myOsusumeBtnSprite.setAlpha(0f);

        myShareBtnSprite = BaseUIFactory.addTexture(myShareBtn.getPos(), TextAnchor.LowerLeft, "Texture/UIStage/btn_share", Util.LAYER_UI + 10);
        myInGameUIFrontNode.addChild(myShareBtnSprite);
        myShareBtnSprite.setAlpha(0f);

        myCloseBtnSprite = BaseUIFactory.addTexture(myCloseBtn.getPos(), TextAnchor.UpperRight, "Texture/UIStage/btn_close", Util.LAYER_UI + 10);
        myInGameUIFrontNode.addChild(myCloseBtnSprite);
        myCloseBtnSprite.setAlpha(0f);

        mySafe = GameObject.Find("Safe").GetComponent<Safe>();
        // The safe's combination is fixed here. During play, onStageTouchEnd hands every touch to
        // mySafe.onTouch before it checks anything else.
        mySafe.init(this, "a", false, 6);
        mySafe.setPassword("000000");

        myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
        myDrawer.init();
    }

    public override void process()
    {
        // Escape goes to the back handler and ends the frame early, so the drawer and the clock
        // are not updated on that frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CommonFunction.handleWebViewBackButton();
            return;
        }

        // The drawer is updated every frame, whatever the game status.
        myDrawer.process();

        if (myGameStatus == GAME_STATUS_START)
        {
            if (!myIsTimerPaused)
            {
                myDigitalClock.process();
            }

            // Fires once when the clock reaches half time. For example, at 29.9 remaining the flag
            // is set, and the lid rotates 130 degrees about Vector3.left over 1 second before
            // openLidDone runs. The flag is cleared only by a reset press, so the rotation is not
            // restarted on every frame.
            if (myDigitalClock.getTimeRemain() <= TIME_LIMIT/2 && !myIsButtonReset)
            {
                myIsButtonReset = true;
                MoveController.rotateAround(myPanelLidObject, Vector3.left, 130f, 1f, this, "openLidDone");
            }

            // At zero, touch is locked and any selected item is cleared. The main UI and the music
            // fade over 0.5 seconds, and the popup fade-in starts right after that. Touch comes
            // back only in monsterLanded.
            if (myDigitalClock.getTimeRemain() <= 0f && !myIsPopupShown)
            {
                myIsPopupShown = true;
                myIsEnableTouch = false;
                myInventoryManager.unselectAllItems();
                fadeOutMainUI(0.5f);
                AudioManager.stopBGM(true, 0.5f);
                Util.delayCallback(gameObject, "fadeInGameFailUI", 0.5f);
            }
        }
    }

    /// <summary>
    /// Called when the lid has opened. It switches the button's mesh renderer and moves the button
    /// to its raised position over 0.5 seconds; resetBtnUpDone then allows it to be pressed.
    /// </summary>
    void openLidDone()
    {
        setMeshRenderer(myResetButtonObject.GetComponent<MeshRenderer>(), 0);
        MoveController.moveTo(myResetButtonObject, new Vector3(0f, 2.29f, 0.21f), 0.5f, true, this, "resetBtnUpDone");
        AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
    }

    void resetBtnUpDone()
    {
        myIsButtonReset = true;
        myIsResetBtnUp = true;
    }

    public override bool onStageTouchBegin(Vector3 touchPoint)
    {
        return true;
    }

    public override bool onStageTouchMoving(Vector3 touchPoint)
    {
        return true;
    }

    /// <summary>
    /// Returns false after a touch is handled here and true when the touch falls through.
    /// </summary>
    public override bool onStageTouchEnd(Vector3 touchPoint)
    {
        GameObject touchedObj = getTouchItem(touchPoint);
        if (touchedObj == null) // didn't touch anything
        {
            return true;
        }

        if (myGameStatus == GAME_STATUS_CAN_END && touchedObj == myExitTouchObj && !myIsZoomItem)
        {
            goToExitAndEndGame();
            return false;
        }
        else if (myGameStatus == GAME_STATUS_START)
        {
            // If the safe's onTouch returns false, handling stops here and neither the reset
            // button nor the pause button is checked.
            if (!mySafe.onTouch(touchPoint))
            {
                return false;
            }

            // After time-out, the reset and pause buttons no longer respond.
            if (myIsPopupShown)
            {
                return false;
            }
            // A reset press lowers the button to its rest position and refills the clock to
            // TIME_LIMIT. It also clears myIsButtonReset, so the lid opens again when the clock
            // next reaches half time; resetBtnDownDone closes the lid once the button is down.
            if (hasTouchObject(touchedObj, myResetButtonObject, false) && myIsResetBtnUp)
            {
                myIsResetBtnUp = false;
                MoveController.moveTo(myResetButtonObject, new Vector3(0f, 2.16f, 0.13f), 0.5f, true, this, "resetBtnDownDone");
                AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
                myDigitalClock.setTimeRemain(TIME_LIMIT);
                myIsButtonReset = false;
                return false;
            }
            else if (hasTouchObject(touchedObj, myPauseButtonObject, false))
            {
                // Toggles pause. When switched off, the clock resumes from the same remaining
                // time.
                if (!myIsTimerPaused)
                {
                    myPauseButton.switchOn(true);
                    myIsTimerPaused = true;
                }
                else
                {
                    myPauseButton.switchOff(true);
                    myIsTimerPaused = false;

                }
                return false;
            }
        }


        return true;
    }

    /// <summary>
    /// Rotates the lid back 130 degrees about Vector3.right, which reverses the opening turn, and
    /// switches the button's mesh renderer back.
    /// </summary>
    void resetBtnDownDone()
    {
        MoveController.rotateAround(myPanelLidObject, Vector3.right, 130f, 1f, this, null);
        setMeshRenderer(myResetButtonObject.GetComponent<MeshRenderer>(), 1);
    }

    /// <summary>
    /// A kill counts only when a slash covers the whole monster and no animation is playing. The
    /// death animation then leads to monsterAnimationDone, which opens the door; openDoorDone sets
    /// GAME_STATUS_CAN_END, which enables the exit touch.
    /// </summary>
    public override void slashTrigger(List<SlashObject> slashObjectList)
    {
        if (myGameStatus == GAME_STATUS_START)
        {
            for (int i = 0; i < slashObjectList.Count; ++i)
            {
    			if (slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation())
                {
    				myInventoryManager.unselectAllItems();
    				myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
    			}
    		}
    	}
    }

    void monsterAnimationDone()
    {
        openDoor(myDoorGameObj, "openDoorDone");
    }

    void openDoorDone()
    {
        myGameStatus = GAME_STATUS_CAN_END;
    }

    /// <summary>
    /// Reached from the landing animation started in moveMonster. It sets myIsEnableTouch back to
    /// true after time-out had turned it off.
    /// </summary>
    void monsterLanded()
    {
        myMonster.runAnimation(gameObject, Monster.ANIME_IDLE, null, 0f, true);
        myMonster.setLoopIdleAnimation(true);
        myIsEnableTouch = true;
    }

    void onRetryBtnCallback()
    {
        AudioManager.stopAllEff();
        AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
        hideAds();
        // Scene IDs for stages start at SCENE_STAGE, so stage N loads scene SCENE_STAGE + N - 1.
        Game.getInstance().loadSceneBySceneID(GlobalRes.SCENE_STAGE + Game.getInstance().myCurrStage - 1);
    }

    void onQuitBtnCallback()
    {
        AudioManager.stopAllEff();
        AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
        hideAds();
        Game.getInstance().loadSceneBySceneID(GlobalRes.SCENE_SELECT);
    }

    void onShareBtnCallback()
    {
        AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
        if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
            CommonFunction.setGameShareInfo(GlobalRes.APP_NAME_JP, GlobalRes.SHARE_DESC_TITLE_JP, GlobalRes.SHARE_URL, "banner1024_500.jpg");
        else
            CommonFunction.setGameShareInfo(GlobalRes.APP_NAME, GlobalRes.SHARE_DESC_TITLE, GlobalRes.SHARE_URL, "banner1024_500.jpg");
        CommonFunction.showGameShare();
    }

    /// <summary>
    /// Shows the twin sprites and hides the real buttons, so nothing can be clicked during the
    /// fade-out. The title and the twins fade out over 1 second; the backdrop waits 1 second and
    /// then fades over 1 second. The fade therefore ends at 2 seconds, which is when
    /// fadeOutGameFailUIDone is scheduled.
    /// </summary>
    void onCloseBtnCallback()
    {
        AudioManager.stopAllEff();
        AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
        myGameControl.backToStartPoint();

        myRetryBtnSprite.setVisible(true);
        myQuitBtnSprite.setVisible(true);
        myOsusumeBtnSprite.setVisible(true);
        myShareBtnSprite.setVisible(true);
        myCloseBtnSprite.setVisible(true);

        myRetryBtn.setVisible(false);
        myQuitBtn.setVisible(false);
        myOsusumeBtn.setVisible(false);
        myShareBtn.setVisible(false);
        myCloseBtn.setVisible(false);

        myTitleBackStrokeImg.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myTitleTimeOutTxt.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myRetryBtnSprite.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myQuitBtnSprite.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myOsusumeBtnSprite.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myShareBtnSprite.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myCloseBtnSprite.runAction(BaseUIActionFactory.addFadeTo(1f, 0f));
        myFailUIBg.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
        {
            BaseUIActionFactory.addDelayTime(1f),
            BaseUIActionFactory.addFadeTo(1f, 0f)
        }));
        Util.delayCallback(gameObject, "fadeOutGameFailUIDone", 2f);

        hideAds();
    }

    /// <summary>
    /// Timeline from the call: the backdrop fades in over 0 to 1 s; the sound and the title start
    /// at 1 s and the title is done at 3 s; the button twins fade over 3 to 3.5 s; at 3.5 s
    /// fadeInGameFailUIDone swaps in the live buttons.
    /// </summary>
    void fadeInGameFailUI()
    {
        Util.delayCallback(gameObject, "playStageClearSound", 1f);

        myFailUIBg.runAction(BaseUIActionFactory.addFadeTo(1f, 1f));
        myTitleBackStrokeImg.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
           {
                BaseUIActionFactory.addDelayTime(1f),
                BaseUIActionFactory.addFadeTo(2f, 1f)
            }));
        myTitleTimeOutTxt.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
            {
                BaseUIActionFactory.addDelayTime(1f),
                BaseUIActionFactory.addFadeTo(2f, 1f)
            }));
        myRetryBtnSprite.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
            {
                BaseUIActionFactory.addDelayTime(3f),
                BaseUIActionFactory.addFadeTo(0.5f, 1f)
            }));
        myQuitBtnSprite.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
            {
                BaseUIActionFactory.addDelayTime(3f),
                BaseUIActionFactory.addFadeTo(0.5f, 1f)
            }));
        myOsusumeBtnSprite.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
            {
                BaseUIActionFactory.addDelayTime(3f),
                BaseUIActionFactory.addFadeTo(0.5f, 1f)
            }));
        myShareBtnSprite.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
            {
                BaseUIActionFactory.addDelayTime(3f),
                BaseUIActionFactory.addFadeTo(0.5f, 1f)
            }));
        Util.delayCallback(gameObject, "fadeInGameFailUIDone", 3.5f);

        Game.getInstance().hideBannerAds();
    }

    void playStageClearSound()
    {
        AudioManager.playEff(GlobalRes.EFF_UI_STAGE_CLEAR);
    }

    /// <summary>
    /// The grid buttons become clickable now. The close button appears only after
    /// CLOSE_BUTTON_DELAY_TIME plus its 0.5-second fade, which is 3.5 seconds later.
    /// </summary>
    void fadeInGameFailUIDone()
    {
        showAds();

        myRetryBtn.setVisible(true);
        myQuitBtn.setVisible(true);
        myOsusumeBtn.setVisible(true);
        myShareBtn.setVisible(true);

        myRetryBtnSprite.setVisible(false);
        myQuitBtnSprite.setVisible(false);
        myOsusumeBtnSprite.setVisible(false);
        myShareBtnSprite.setVisible(false);

        myCloseBtnSprite.runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
        {
            BaseUIActionFactory.addDelayTime(CLOSE_BUTTON_DELAY_TIME),
            BaseUIActionFactory.addFadeTo(0.5f, 1f),
        }));
        Util.delayCallback(gameObject, "fadeInCloseBtnDone", CLOSE_BUTTON_DELAY_TIME + 0.5f);
    }

    void fadeInCloseBtnDone()
    {
        myCloseBtn.setVisible(true);
        myCloseBtnSprite.setVisible(false);
    }

    /// <summary>
    /// Once the popup is gone, the game music and the main UI come back. After the 0.5-second UI
    /// fade, the monster drops in.
    /// </summary>
    void fadeOutGameFailUIDone()
    {
        AudioManager.playBGM(GlobalRes.BGM_GAME);
        fadeInMainUI(0.5f);

        Util.delayCallback(gameObject, "moveMonster", 0.5f);

        Game.getInstance().showBannerAds();
    }

    /// <summary>
    /// Drops the monster 15 units over 0.3 seconds, undoing the offset from stageSetup. The landing
    /// animation ends in monsterLanded.
    /// </summary>
    void moveMonster()
    {
        AudioManager.playEff(GlobalRes.EFF_DEVIL_LAUGH);
        MoveController.moveTo(myMonsterObject, myMonster.transform.position - new Vector3(0f, 15f, 0f), 0.3f, false, null, null);
        myMonster.runAnimation(gameObject, Monster.ANIME_LAND_TYPE2, "monsterLanded", 0f, true);
    }

    /// <summary>
    /// Shows the ad icon at the game's stored index, and a 300 by 250 ad at the bottom right using
    /// the ad component on the main camera. hideAds removes both.
    /// </summary>
    void showAds()
    {
        Game.getInstance().myAdfurikunManager.showIcon(Game.getInstance().myAdfurikunIconIndex);

        AdstirPlugin ad = Camera.main.GetComponent<AdstirPlugin>();
        ad.ShowAd (GlobalRes.ADS_ADSTIR_IAB_KEY, GlobalRes.ADS_ADSTIR_IAB_ID, 300, 250, AdstirPlugin.Layout.BOTTOM_RIGHT);
    }

    void hideAds()
    {
        AdstirPlugin ad = Camera.main.GetComponent<AdstirPlugin>();
        ad.HideAd ();

        Game.getInstance().myAdfurikunManager.hideIcon(Game.getInstance().myAdfurikunIconIndex);
    }
}
