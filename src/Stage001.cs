/*
 * Runs the first stage's tutorial and its single monster kill. A swipe hint slides back and forth
 * until the player first drags far enough. Picking up the sword pans the camera to the monster and
 * then shows a pulsing tap hint. Selecting an item switches that to a slash hint, where a circle
 * travels a line of segments. A whole-object slash on the monster kills it, opens the door and
 * moves status to can-end, after which tapping the exit ends the game. Steps are chained by named
 * delayed callbacks and per-frame flag checks in process, which uses sprites created in
 * stageSetup.
 */
using UnityEngine;

public class Stage001 : StageManager 
{
	private Item mySwordItem;

	private GameObject myTapHintObject;

	/// <summary>
	/// Set on touch begin; onStageTouchMoving measures the drag from this point.
	/// </summary>
	private Vector3 myTouchStartPt;

	// tutor
	private bool myIsTapCircleMovingRight = true;
	
	/// <summary>
	/// Cleared by the first drag longer than GlobalRes.MIN_TOUCH_MOVE_DIST; nothing here sets it
	/// back, so the swipe hint is shown only until then.
	/// </summary>
	private bool myIsShowingSwipeTutor = true;
	private BaseUIElement mySwipeArrowSprite;
	private BaseUIElement mySwipeTextSprite;
	private BaseUIElement mySwipeCircleSprite;
	
	/// <summary>
	/// Current scale of the pulsing tap circle; process grows it and wraps it from above 1.3 back
	/// to 0.5.
	/// </summary>
	private float myTapCircleScale = 1;
	private BaseUIElement myTapCircleSprite;
	/// <summary>
	/// Drawn at 1.3, the largest scale of the pulse, so the pulsing circle grows out to meet it.
	/// </summary>
	private BaseUIElement myTapCircleSpriteFixed;
	private BaseUIElement myTapTextSprite;
	/// <summary>
	/// Set by showTapTutor after the camera pan, then swapped with myCanShowTutorSlashLine as the
	/// player selects or unselects an item.
	/// </summary>
	private bool myCanShowTapCircle = false;

	/// <summary>
	/// The count of 20 is repeated as a literal in stageSetup, process and drawTutorSlashLoine, so
	/// all of them must change together.
	/// </summary>
	private BaseUIElement[] myTutorSlashLineSprite = new BaseUIElement[20];
	/// <summary>
	/// Y values are scaled from a 1136-pixel reference height; on a screen 1136 high they stay 500
	/// and 600.
	/// </summary>
	private Vector2 mySlashLineStartPt= new Vector2((120), 500 * Util.SCREEN_HEIGHT / 1136);
	private Vector2 mySlashLineEndPt = new Vector2(Util.SCREEN_WIDTH - 80, 600 * Util.SCREEN_HEIGHT / 1136);
	private BaseUIElement myTutorSlashCircleSprite;
	/// <summary>
	/// Seconds the segments are shown before the circle starts moving along them; the wait repeats
	/// after each pass.
	/// </summary>
	private float myTutorSlashLineDelay = 1.0f;
	private float myTutorSlashLineTimer = 0;
	private bool myCanShowTutorSlashLine = false;

	private GameObject myExitTapHintObject;

	//status
	private bool myHasGotSword = false;
	private bool myHasMonsterDied = false;
	private ZoomObject myMonsterZoomObj;

	public Stage001() : base()
	{

	}

	public override void stageSetup()
	{
		mySwordItem = setItem("s01-sword-a01", GlobalRes.ITEM_SWORD_ID);
		
		// Hidden once the sword is collected.
		myTapHintObject = GameObject.Find("hints tap effect");

		// tutor
		mySwipeArrowSprite = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, Util.SCREEN_CENTER.y + 200 * Util.SCREEN_HEIGHT / 1136), TextAnchor.LowerLeft, "Texture/UIStage/tutor_swipe_arrow", Util.LAYER_UI);
		myInGameUIFrontNode.addChild (mySwipeArrowSprite);
		mySwipeTextSprite = BaseUIFactory.addTexture(new Vector2(0, 0) , TextAnchor.LowerLeft, "Texture/UIStage/tutor_text_swipe", Util.LAYER_UI);
		// Puts the text above the arrow, offset by half the arrow's height plus half the text's
		// height.
		mySwipeTextSprite.setPos(mySwipeArrowSprite.getPos() + new Vector2(0, mySwipeArrowSprite.myDrawRect.height/2 + mySwipeTextSprite.myDrawRect.height/2));
		myInGameUIFrontNode.addChild (mySwipeTextSprite);
		// Starts at the arrow's position and draws five layers above it; process slides it
		// sideways.
		mySwipeCircleSprite = BaseUIFactory.addTexture(mySwipeArrowSprite.getPos() , TextAnchor.LowerLeft, "Texture/UIStage/tutor_tap_circle", Util.LAYER_UI + 5);
		myInGameUIFrontNode.addChild (mySwipeCircleSprite);

		myMonsterZoomObj = GameObject.Find("MonsterZoomController").GetComponent<ZoomObject>();
		
		// tap
		myTapCircleSprite = BaseUIFactory.addTexture(new Vector2(80, 185), TextAnchor.LowerLeft, "Texture/UIStage/tutor_tap_circle", Util.LAYER_UI + 10);
		myInGameUIFrontNode.addChild (myTapCircleSprite);
		myTapCircleSprite.setScale(new Vector2(0.5f, 0.5f));
		myTapCircleSprite.setVisible(false);

		myTapCircleSpriteFixed = BaseUIFactory.addTexture(new Vector2(80, 185), TextAnchor.LowerLeft, "Texture/UIStage/tutor_tap_circle", Util.LAYER_UI + 10);
		myInGameUIFrontNode.addChild (myTapCircleSpriteFixed);
		myTapCircleSpriteFixed.setScale(new Vector2(1.3f, 1.3f));
		myTapCircleSpriteFixed.setVisible(false);
		
		myTapTextSprite = BaseUIFactory.addTexture(new Vector2(0, 0) , TextAnchor.LowerLeft, "Texture/UIStage/tutor_text_tap", Util.LAYER_UI + 10);
		// Keeps the tap text 65 units above the pulsing circle.
		myTapTextSprite.setPos(myTapCircleSprite.getPos() + new Vector2(0, 65));
		myInGameUIFrontNode.addChild (myTapTextSprite);
		myTapTextSprite.setScale(new Vector2(0.6f, 0.6f));
		myTapTextSprite.setVisible(false);

		// slashTutor
		for(int i = 0 ; i < 20 ; i ++)
		{
			myTutorSlashLineSprite[i] = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 350), TextAnchor.LowerLeft, "Texture/UIStage/tutor_slash_line", Util.LAYER_UI + 15);
			myInGameUIFrontNode.addChild (myTutorSlashLineSprite[i]);
			myTutorSlashLineSprite[i].setVisible(false);
			myTutorSlashLineSprite[i].setScale(new Vector2(0.5f, 1));
		}
		myTutorSlashCircleSprite = BaseUIFactory.addTexture( mySlashLineStartPt, TextAnchor.LowerLeft, "Texture/UIStage/tutor_tap_circle", Util.LAYER_UI + 10);
		myInGameUIFrontNode.addChild (myTutorSlashCircleSprite);
		myTutorSlashCircleSprite.setVisible(false);

		// GameObject.Find returns only active objects, so this object must be active in the scene
		// at setup; openDoorDone enables it again.
		myExitTapHintObject = GameObject.Find("exit hints tap effect");
		myExitTapHintObject.SetActive(false);
	}
	
	public override void process()
	{
		// tutor
		if(myIsShowingSwipeTutor)
		{
			// Moves the circle at 300 units per second between center−170 and center+170, clamping
			// at each end before reversing; at 60 fps that is 5 units per frame.
			if(myIsTapCircleMovingRight)
			{
				mySwipeCircleSprite.setPos( mySwipeCircleSprite.getPos() + new Vector2(300 * Time.deltaTime, 0));
				if(mySwipeCircleSprite.getPos().x	> Util.SCREEN_CENTER.x + 170)
				{
					mySwipeCircleSprite.setPos( new Vector2(Util.SCREEN_CENTER.x + 170 ,mySwipeCircleSprite.getPos().y));
					myIsTapCircleMovingRight = false;
				}
			}
			else
			{
				mySwipeCircleSprite.setPos( mySwipeCircleSprite.getPos() - new Vector2(300 * Time.deltaTime, 0));
				if(mySwipeCircleSprite.getPos().x < Util.SCREEN_CENTER.x - 170)
				{
					mySwipeCircleSprite.setPos( new Vector2(Util.SCREEN_CENTER.x - 170 ,mySwipeCircleSprite.getPos().y));
					myIsTapCircleMovingRight = true;
				}
			}
		}

		// tap
		if(myCanShowTapCircle && myHasGotSword && !myHasMonsterDied)
		{
			myTapCircleSprite.setVisible(true);
			myTapCircleSpriteFixed.setVisible(true);
			myTapTextSprite.setVisible(true);

			myTapCircleScale += 1.5f * Time.deltaTime;
			
			if(myTapCircleScale > 1.3f)
			{
				myTapCircleScale = 0.5f;
			}
			myTapCircleSprite.setScale(new Vector2(myTapCircleScale, myTapCircleScale));
			
			// Selecting an item hands over from the tap hint to the slash hint.
			if(myInventoryManager.hasSelectedItem())
			{
				myCanShowTutorSlashLine = true;
				myCanShowTapCircle = false;
			}
		}
		else
		{
			myTapCircleSprite.setVisible(false);
			myTapCircleSpriteFixed.setVisible(false);
			myTapTextSprite.setVisible(false);


			// Unselecting an item while the slash hint is up goes back to the tap hint and resets
			// the circle to the line's start.
			if(!myInventoryManager.hasSelectedItem() && myCanShowTutorSlashLine)
			{
				myTutorSlashCircleSprite.setPos(mySlashLineStartPt);
				myCanShowTutorSlashLine = false;
				myCanShowTapCircle = true;
			}
		}
		
		// The slash hint is hidden while an item is zoomed in or once the monster has died.
		if( myCanShowTutorSlashLine && !myHasMonsterDied && !myIsZoomItem)
		{
			myTutorSlashLineTimer += Time.deltaTime;
			
			if(myTutorSlashLineTimer > myTutorSlashLineDelay)
			{
				myTutorSlashCircleSprite.setVisible(true);
				// The step is the full start-to-end displacement times deltaTime, so one pass
				// takes about one second.
				myTutorSlashCircleSprite.setPos(myTutorSlashCircleSprite.getPos() + new Vector2((mySlashLineEndPt.x - mySlashLineStartPt.x) * Time.deltaTime , (mySlashLineEndPt.y - mySlashLineStartPt.y) * Time.deltaTime));
				
				// Once the circle's draw rect passes the end x, the timer resets, so the circle
				// waits out the delay again before restarting from the start.
				if(myTutorSlashCircleSprite.myDrawRect.x > mySlashLineEndPt.x)
				{
					myTutorSlashLineTimer = 0;
					myTutorSlashCircleSprite.setPos(mySlashLineStartPt);
					myTutorSlashCircleSprite.setVisible(false);
				}
			}

			// Runs every frame while the hint is active, so segments appear only behind the
			// circle's current position.
			drawTutorSlashLoine(mySlashLineStartPt, mySlashLineEndPt);
		}
		else
		{
			myTutorSlashCircleSprite.setVisible(false);
			for(int i = 0 ; i < 20 ; i ++)
			{
				myTutorSlashLineSprite[i].setVisible(false);
			}
		}
	}

	public override bool onStageTouchBegin(Vector3 touchPoint) 
	{
		myTouchStartPt = touchPoint;
		
		return true;
	}
	
	public override bool onStageTouchMoving(Vector3 touchPoint) 
	{
		// Returns true whether or not the drag counts as a swipe.
		if(Vector3.Distance(myTouchStartPt, touchPoint) > GlobalRes.MIN_TOUCH_MOVE_DIST)
		{
			myIsShowingSwipeTutor = false;
			mySwipeArrowSprite.setVisible(false);
			mySwipeTextSprite.setVisible(false);
			mySwipeCircleSprite.setVisible(false);
		}
		return true;
	}
	
	public override bool onStageTouchEnd(Vector3 touchPoint) 
	{
		Debug.Log("onStageTouchEnd");
		
		GameObject touchObject = getTouchItem(touchPoint);
		
		if(touchObject == null)//do nothing.
		{
			return true;
		}
		
		// The exit tap works only in the can-end status and not while an item is zoomed in.
		if(myGameStatus == GAME_STATUS_CAN_END)//end rotation.
		{
			if(touchObject == myExitTouchObj && myIsZoomItem == false)//touch gate
			{
				goToExitAndEndGame();
				myExitTapHintObject.SetActive(false);
				return false;
			}
		}
		else if(myGameStatus == GAME_STATUS_START)
		{
			// getIsGetItem stops later taps on the sword from picking it up again.
			if(hasTouchObject(touchObject, mySwordItem, false) == true && mySwordItem.getIsGetItem() == false)
			{
				
				//item sword
				mySwordItem.getItem();

				myTapHintObject.SetActive(false);
				// panToMonster runs after 3.2 s, and then showTapTutor runs 0.7 s later, so the
				// tap hint appears about 3.9 s after the pickup.
				Util.delayCallback(this.gameObject, "panToMonster", 3.2f);
				myHasGotSword = true;
				
				return false;
			}
		}
		
		return true;
	}
	
	public override void slashTrigger(System.Collections.Generic.List<SlashObject> slashObjectList)
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			for(int i = 0 ; i < slashObjectList.Count ; i ++)
			{
				Monster aMonster = slashObjectList[i].GetComponentInParent<Monster>();
				
				// Counts only slashes whose object has a Monster above it, that cover the whole
				// object and that come while the monster is not animating.
				if(aMonster != null && isSlashWholeObject(slashObjectList[i]) && !aMonster.isPlayingAnimation()) 
				{
					// With myHasMonsterDied set, the next process call hides both the tap hint and
					// the slash hint.
					myInventoryManager.unselectAllItems();

					myHasMonsterDied = true;
					myCameraControl.backToNormal(0);
					// Snaps the camera back at once and gives the game control the zoom object's
					// yaw, so the view keeps facing the way the zoom view did.
					myGameControl.transform.eulerAngles = new Vector3(0, myMonsterZoomObj.transform.eulerAngles.y, 0);
					// monsterAnimationDone opens the door, and openDoorDone then enables the exit.
					aMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
				}
			}
		}
	}

	private void panToMonster()
	{
		myCameraControl.moveToCameraObject(myMonsterZoomObj.myZoomCamObj, myMonsterZoomObj.gameObject, 0.5f);

		Util.delayCallback(this.gameObject, "showTapTutor", 0.7f);
	}

	private void showTapTutor()
	{
		myCanShowTapCircle = true;
	}
	
	private void monsterAnimationDone()
	{
		openDoor(myDoorGameObj, "openDoorDone");
	}
	
	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;

		myExitTapHintObject.SetActive(true);
	}

	/// <summary>
	/// Places segment i at start plus i/20 of the displacement, so segments span from the start to
	/// 95% of the path. Example: start x 120 and end x 560 give steps of 22, with the last segment
	/// at 538.
	/// </summary>
	public void drawTutorSlashLoine(Vector2 startPoint, Vector2 endPoint) {				
		for (int i = 0;  i < 20; i ++) {
			// get the angle

			Vector3 aDisplacement = new Vector3(endPoint.x - startPoint.x, endPoint.y - startPoint.y, 0.0f);
			float anAngle = Mathf.Atan2(aDisplacement.y, aDisplacement.x) * 180.0f / Mathf.PI;

			myTutorSlashLineSprite[i].setRotation(-anAngle);
			myTutorSlashLineSprite[i].setPos(new Vector3(startPoint.x + ((endPoint.x - startPoint.x)/20) * i, startPoint.y + ((endPoint.y - startPoint.y) / 20)*i));
			// A segment is visible only when its draw rect lies left of the circle's draw rect.
			if(myTutorSlashLineSprite[i].myDrawRect.x < myTutorSlashCircleSprite.myDrawRect.x)
			{
				myTutorSlashLineSprite[i].setVisible(true);
			}
			else
			{
				myTutorSlashLineSprite[i].setVisible(false);
			}
		}
	}
}
