/*
 * Builds and runs the stage-select overlay: arrow buttons that turn between walls, plus sound,
 * share, more-apps and Osusume buttons. Each button has a matching plain texture on a higher layer
 * that shows when touch is disabled, and setEnableTouch swaps which set is visible. Start calls
 * BaseUI's init before adding elements to myBaseNode and needs myStageSelect assigned. Touch
 * starts disabled while StageSelect is in its title status. Button callbacks are named by string
 * and return early while CommonFunction reports something showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectUI : BaseUI
{
	public StageSelect myStageSelect;
		
	private BaseUIElement mySoundBtnSprite;
	private BaseUIElement myShareBtnSprite;
	private BaseUIElement myMoreAppsSprite;
	private BaseUIElement myOsusumeBtnSprite;
	
	private BaseUIElement mySoundBtn;
	private BaseUIElement myShareBtn;
	private BaseUIElement myMoreAppsBtn;
	private BaseUIElement myOsusumeBtn;

	private BaseUIElement myLeftArrowBtn;
	private BaseUIElement myRightArrowBtn;
	
	private bool myIsEnableTouch;
	
	void Start () 
	{
		init();
		
		// Both arrows use the same position and differ only in anchor, lower-left versus
		// lower-right.
		myLeftArrowBtn = BaseUIFactory.addButton(new Vector2(90, Util.SCREEN_CENTER.y + 110), TextAnchor.LowerLeft, "Texture/UITitle/btn_swipe_arrow_l", "Texture/UITitle/btn_swipe_arrow_l_press", "onLeftArrowBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myLeftArrowBtn);
		
		myRightArrowBtn = BaseUIFactory.addButton(new Vector2(90, Util.SCREEN_CENTER.y + 110), TextAnchor.LowerRight, "Texture/UITitle/btn_swipe_arrow_r", "Texture/UITitle/btn_swipe_arrow_r_press", "onRightArrowBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myRightArrowBtn);
		
		mySoundBtn = BaseUIFactory.addButton(new Vector2(90, 310), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_sound", "Texture/UITitle/btn_quick_sound_press", "onSoundBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(mySoundBtn);
		
		// Share sits 110 units below sound. More-apps reuses sound's position with the opposite
		// anchor, and Osusume sits 110 units below more-apps.
		myShareBtn = BaseUIFactory.addButton(mySoundBtn.getPos() - new Vector2(0, 110), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_share", "Texture/UITitle/btn_quick_share_press", "onShareBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myShareBtn);
		
		myMoreAppsBtn = BaseUIFactory.addButton(mySoundBtn.getPos(), TextAnchor.LowerRight, "Texture/UITitle/btn_quick_more_apps", "Texture/UITitle/btn_quick_more_apps_press", "onMoreAppsBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myMoreAppsBtn);
		// This language rule is later replaced: setEnableTouch sets more-apps visibility from the
		// touch flag alone.
		myMoreAppsBtn.setVisible(Game.getInstance().myLanguageID != GlobalRes.LANG_JAP);
		
		myOsusumeBtn = BaseUIFactory.addButton(myMoreAppsBtn.getPos() - new Vector2(0, 110), TextAnchor.LowerRight, "Texture/UITitle/btn_quick_recommend", "Texture/UITitle/btn_quick_recommend_press", "onOsusumeBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myOsusumeBtn);
			
		// Each sprite copies its button's position and normal image at LAYER_UI + 5 and cannot be
		// pressed.
		mySoundBtnSprite = BaseUIFactory.addTexture(mySoundBtn.getPos(), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_sound", Util.LAYER_UI + 5);
		myBaseNode.addChild(mySoundBtnSprite);
		
		myShareBtnSprite = BaseUIFactory.addTexture(myShareBtn.getPos(), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_share", Util.LAYER_UI + 5);
		myBaseNode.addChild(myShareBtnSprite);
		
		myMoreAppsSprite = BaseUIFactory.addTexture(myMoreAppsBtn.getPos(), TextAnchor.LowerRight, "Texture/UITitle/btn_quick_more_apps", Util.LAYER_UI + 5);
		myBaseNode.addChild(myMoreAppsSprite);
		myMoreAppsSprite.setVisible(Game.getInstance().myLanguageID != GlobalRes.LANG_JAP);

		myOsusumeBtnSprite = BaseUIFactory.addTexture(myOsusumeBtn.getPos(), TextAnchor.LowerRight, "Texture/UITitle/btn_quick_recommend", Util.LAYER_UI + 5);
		myBaseNode.addChild(myOsusumeBtnSprite);

		// Runs after every element exists, because setEnableTouch and changeSoundBtnImg use all of
		// them.
		setEnableTouch(myStageSelect.getStatus() != StageSelect.STATUS_TITLE);
		changeSoundBtnImg();
	}
	
	private void changeSoundBtnImg()
	{
		// While sound is on, this also starts the main BGM, so switching sound back on resumes the
		// music. The button's normal and pressed images and the sprite follow the sound state.
		if(AudioManager.isSoundOn()) //현재 사운드가 켜져있으면
		{
			AudioManager.playBGM(GlobalRes.BGM_MAIN);
			
			mySoundBtn.myGUIStyle.normal.background = Resources.Load("Texture/UITitle/btn_quick_sound") as Texture2D;
			mySoundBtn.myGUIStyle.active.background = Resources.Load("Texture/UITitle/btn_quick_sound_press") as Texture2D;
			mySoundBtnSprite.setTexture("Texture/UITitle/btn_quick_sound");
		}
		else
		{
			mySoundBtn.myGUIStyle.normal.background = Resources.Load("Texture/UITitle/btn_quick_sound_off") as Texture2D;
			mySoundBtn.myGUIStyle.active.background = Resources.Load("Texture/UITitle/btn_quick_sound_off_press") as Texture2D;
			mySoundBtnSprite.setTexture("Texture/UITitle/btn_quick_sound_off");
		}
	}
	
	//좌,우 벽 버튼.
	private void onLeftArrowBtnCallback()
	{
		if(CommonFunction.isShowing()) return;
		// The arrows also need StageSelect's own touch flag, which is separate from this class's
		// myIsEnableTouch.
		if(!myStageSelect.myIsEnableTouch) return;
		
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		myStageSelect.moveToPrevWall();
	}
	
	private void onRightArrowBtnCallback()
	{
		if(CommonFunction.isShowing()) return;
		if(!myStageSelect.myIsEnableTouch) return;
		
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		myStageSelect.moveToNextWall();
	}
	
	//사운드 On/off 버튼.
	private void onSoundBtnCallback()
	{
		if(CommonFunction.isShowing()) return;
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		AudioManager.setSound(!AudioManager.isSoundOn()); //사운드 ON/OFF반전.
		changeSoundBtnImg();
	}
	
	//공유 + 기타 버튼. 
	private void onShareBtnCallback()
	{
		if(CommonFunction.isShowing()) return;
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		// Japanese uses the _JP app name and title text. Other languages use the default strings.
		// Both use the same URL and banner file.
		if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
			CommonFunction.setGameShareInfo(GlobalRes.APP_NAME_JP, GlobalRes.SHARE_DESC_TITLE_JP, GlobalRes.SHARE_URL, "banner1024_500.jpg");
		else
			CommonFunction.setGameShareInfo(GlobalRes.APP_NAME, GlobalRes.SHARE_DESC_TITLE, GlobalRes.SHARE_URL, "banner1024_500.jpg");
		CommonFunction.showGameShare();
	}
	private void onMoreAppsBtnCallback()
	{
		if (CommonFunction.isShowing()) return;
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		// Japanese shows CommonFunction's game feature; other languages send a content request
		// instead.
		if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
			CommonFunction.showGameFeat();
		else
			Playhaven.sendContentRequest(GlobalRes.ADS_PLAYHAVEN_MOREAPPS, true, true, null);
	}
	private void onOsusumeBtnCallback()
	{
		if(CommonFunction.isShowing()) return;
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		// A preloaded page is shown if one exists. Otherwise the URL is opened with %s replaced by
		// ja or en.
		if(CommonFunction.isUrlPreLoaded())
		{
			CommonFunction.showPreLoadedUrl();
		}
		else
		{
			CommonFunction.openUrl(GlobalRes.MOREAPP_URL.Replace("%s", (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP) ? "ja" : "en" ), true);
		}
	}
	
	public void process()
	{
		base.process(Time.deltaTime);
	}
	
	public void setEnableTouch(bool flag)
	{
		myIsEnableTouch = flag;
		
		mySoundBtn.setVisible(myIsEnableTouch);
		myShareBtn.setVisible(myIsEnableTouch);
		myOsusumeBtn.setVisible(myIsEnableTouch);
		myLeftArrowBtn.setVisible(myIsEnableTouch);
		myRightArrowBtn.setVisible(myIsEnableTouch);
		
		mySoundBtnSprite.setVisible(!myIsEnableTouch);
		myShareBtnSprite.setVisible(!myIsEnableTouch);
		myOsusumeBtnSprite.setVisible(!myIsEnableTouch);
		
		// More-apps visibility comes only from the flag here, with no language check.
		myMoreAppsBtn.setVisible(myIsEnableTouch);
		myMoreAppsSprite.setVisible(!myIsEnableTouch);
	}
	
	public void fadeOut()
	{
		// Touch is disabled first so the plain sprites show. Then every child fades to alpha 0
		// over 0.6 seconds.
		setEnableTouch(false);
		
		List<BaseUIElement> list = myBaseNode.getAllChildren();
		for(int i = 0; i < list.Count; i++)
		{
			list[i].runAction(
				BaseUIActionFactory.addFadeTo(0.6f, 0)
			);
		}
	
	}
	
	public bool isTouchMenu(Vector3 touchPoint)
	{
		Vector2 convertedPoint = Util.getConvertedPoint(touchPoint);
		
		// The screen touch is converted with Util.getConvertedPoint before the rect test.
		// Visibility is not checked, so the six button rects count even while hidden.
		if(mySoundBtn.getScaledDrawRect().Contains(convertedPoint) ||
			myShareBtn.getScaledDrawRect().Contains(convertedPoint) ||
			myMoreAppsBtn.getScaledDrawRect().Contains(convertedPoint) ||
			myOsusumeBtn.getScaledDrawRect().Contains(convertedPoint) ||
			myLeftArrowBtn.getScaledDrawRect().Contains(convertedPoint) ||
			myRightArrowBtn.getScaledDrawRect().Contains(convertedPoint)
		)
		{
			return true;
		}

		return false;
	}
}
