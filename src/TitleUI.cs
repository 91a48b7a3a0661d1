/*
 * Plays the opening title sequence over a full-screen black layer. The welcome text fades in, then
 * the backstroke and title name. After a pause everything fades out and the black layer clears. At
 * the end, StageSelect moves to STATUS_MAIN and the stage-select buttons are enabled. The sequence
 * starts only if StageSelect is in STATUS_TITLE when Start runs.
 */
using UnityEngine;

public class TitleUI : BaseUI
{
	public StageSelect myStageSelect;
	
	private BaseUIElement myBlackBgImg;
	private BaseUIElement myTitleBackStrokeImg;
	private BaseUIElement myTitleMsgTxt;
	private BaseUIElement myTitleNameTxt;
	
	void Start () 
	{
		init();

		myBlackBgImg = BaseUIFactory.addTexture(new Vector2(0, 0), TextAnchor.MiddleCenter, "Texture/UIStage/black", Util.LAYER_PAUSE);
		// The black texture is stretched to the full screen width and height.
		myBlackBgImg.setScale(new Vector2(Util.SCREEN_WIDTH, Util.SCREEN_HEIGHT));
		myBaseNode.addChild(myBlackBgImg);
		
		myTitleBackStrokeImg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, Util.SCREEN_CENTER.y + 75), TextAnchor.LowerLeft, "Texture/UIStage/title_backstroke", Util.LAYER_PAUSE + 1);
		myBaseNode.addChild(myTitleBackStrokeImg);
		// The three title parts start at alpha 0 and appear only through fadeInUI.
		myTitleBackStrokeImg.setAlpha(0);
		
		myTitleMsgTxt = BaseUIFactory.addTexture(myTitleBackStrokeImg.getPos() + new Vector2(0, 70), TextAnchor.LowerLeft, "Texture/UITitle/title_welcome_to", Util.LAYER_PAUSE + 5);
		myBaseNode.addChild(myTitleMsgTxt);
		myTitleMsgTxt.setAlpha(0);
		
		myTitleNameTxt = BaseUIFactory.addTexture(myTitleBackStrokeImg.getPos(), TextAnchor.LowerLeft, "Texture/UITitle/title_100_hell", Util.LAYER_PAUSE + 5);
		myBaseNode.addChild(myTitleNameTxt);
		myTitleNameTxt.setAlpha(0);
		
		if (myStageSelect.getStatus() == StageSelect.STATUS_TITLE) {
			fadeInUI ();
		}
	}
	
	public void process()
	{
		base.process(Time.deltaTime);
	}
	
	//UI 개시문 페이드인 시작.
	private void fadeInUI()
	{
		myTitleMsgTxt.runAction(
				BaseUIActionFactory.addFadeTo(2, 1)
				);
				
		// Timeline: the welcome text fades in from 0 to 2 seconds, and the backstroke and name
		// fade in from 2 to 4 seconds. fadeOutUI runs at 5 seconds, leaving a 1-second hold.
		myTitleBackStrokeImg.runAction(
			BaseUIActionFactory.addSequence(BaseUIActionFactory.addDelayTime(2), BaseUIActionFactory.addFadeTo(2, 1)));
			
		myTitleNameTxt.runAction(
			BaseUIActionFactory.addSequence(BaseUIActionFactory.addDelayTime(2), BaseUIActionFactory.addFadeTo(2, 1)));
		
		Util.delayCallback(gameObject, "fadeOutUI", 5);	
	}
	
	//UI개시문 페이드 아웃 시작.
	private void fadeOutUI()
	{
		myTitleMsgTxt.runAction(
				BaseUIActionFactory.addFadeTo(1, 0)
		);
		
		myTitleBackStrokeImg.runAction(
			BaseUIActionFactory.addFadeTo(1, 0));
			
		myTitleNameTxt.runAction(
			BaseUIActionFactory.addFadeTo(1, 0));

		// The black layer waits 1 second while the text fades, then clears from 1 to 2 seconds.
		// The 2-second done callback matches the end of this fade.
		myBlackBgImg.runAction(
			BaseUIActionFactory.addSequence(
				BaseUIActionFactory.addDelayTime(1), 
				BaseUIActionFactory.addFadeTo(1, 0)
			)
		);

		Util.delayCallback(this, "fadeOutUIDone", 2);
	}
	
	//개시문 페이드 아웃 끝.
	private void fadeOutUIDone()
	{
		// Stage-select touch is enabled only here, after the black layer has faded.
		myStageSelect.setStatus(StageSelect.STATUS_MAIN);
		myStageSelect.myStageSelectUI.setEnableTouch(true);
	}

}
