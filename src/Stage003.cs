/*
 * Runs a stage solved by tilting the device. When accelerometer y goes past 0.85, touch is
 * disabled, items are unselected and the player is sent back to the start point. Once there, the
 * monster is lifted and falls; after 0.2 s leaveGround switches to the tilt-up camera. process
 * then moves the monster up until it is above 40, returns the camera, and opens the door once the
 * player is at the start, which leads to the can-end status. Before the tilt, slashing the monster
 * only plays a hit animation.
 */
using UnityEngine;

public class Stage003 : StageManager 
{
	private Item mySwordItem;

	private GameObject myMonsterObject;
	private ZoomObject myTiltUpZoomObj;

	private Monster myMonster;

	/// <summary>
	/// These flags are set in order, each once, and they move the event forward one step per
	/// condition in process.
	/// </summary>
	private bool myFallingEventStarted = false;
	private bool myMonsterHasStartedAnimate = false;
	private bool myMonsterHasLeftGround = false;
	private bool myMonsterHasLeftScreen = false;
	private bool myDoorIsCalledOpen = false;

	/// <summary>
	/// Public, so Unity shows it in the Inspector. When true, the first touch starts the falling
	/// event without a tilt, though unlike the tilt path it does not unselect items.
	/// </summary>
	public bool myTestingOnly = false;
	
	public Stage003() : base()
	{
		
	}
	
	public override void stageSetup()
	{
		myMonsterObject = GameObject.Find("Monster");
		myMonster = myMonsterObject.GetComponent<Monster>();
		myTiltUpZoomObj = GameObject.Find("TiltUpCamera").GetComponent<ZoomObject>();
	}
	
	public override void process()
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			// Checked every frame; myFallingEventStarted makes the trigger fire only once.
			if(Input.acceleration.y > 0.85f && !myFallingEventStarted) 
			{	
				if(!myGameControl.isAtStartPos() && !myGameControl.myIsMovingOrginalPos)
				{
					myGameControl.backToStartPoint();
				}
				myIsEnableTouch = false;
				
				myFallingEventStarted = true;
				myInventoryManager.unselectAllItems();
			}

			if(myFallingEventStarted && myGameControl.isAtStartPos() && !myMonsterHasStartedAnimate)
			{
				myMonsterHasStartedAnimate = true;
				// Translate uses the object's local space by default.
				myMonsterObject.transform.Translate(0, 0.5f, 0);
				myMonster.runAnimation(this.gameObject, Monster.ANIME_FALL2, null, 0, true);

				Util.delayCallback(this.gameObject, "leaveGround", 0.2f);
				myIsEnableTouch = false;
			}
			
			if(myMonsterHasLeftGround)
			{
				// Moves up 20 units per second, so starting from 0 it passes 40 in about 2 s;
				// after that this block no longer runs.
				if(myMonsterObject.transform.position.y <= 40)
				{
					myMonsterObject.transform.Translate(0, 20 * Time.deltaTime, 0);
					if(myMonsterObject.transform.position.y > 40)
					{
						myMonsterHasLeftScreen = true;
						myCameraControl.backToNormal(0.5f);
					}
				}
			}
			
			// The door opens only once, and only after the player is back at the start point.
			if(myMonsterHasLeftScreen && !myDoorIsCalledOpen && myGameControl.isAtStartPos())
			{
				openDoor(myDoorGameObj, "openDoorDone");
				myIsEnableTouch = true;
				myDoorIsCalledOpen = true;
			}
		}
	}
	
	public override bool onStageTouchBegin(Vector3 touchPoint) 
	{
		if( myTestingOnly && !myFallingEventStarted)
		{
			if(!myGameControl.isAtStartPos() && !myGameControl.myIsMovingOrginalPos)
			{
				myGameControl.backToStartPoint();
			}
			myIsEnableTouch = false;
			
			myFallingEventStarted = true;
		}
		
		return true; 
	}
	public override bool onStageTouchMoving(Vector3 touchPoint) { return true; }
	public override bool onStageTouchEnd(Vector3 touchPoint) 
	{
		GameObject touchObject = getTouchItem(touchPoint);
		
		if(touchObject == null)//do nothing.
		{
			return true;
		}
		
		if(myGameStatus == GAME_STATUS_CAN_END)//end rotation.
		{
			if(touchObject == myExitTouchObj)//touch gate
			{
				goToExitAndEndGame();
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
				
				if(aMonster != null && isSlashWholeObject(slashObjectList[i]) && !aMonster.isPlayingAnimation() && myFallingEventStarted == false) 
				{	
					aMonster.runAnimation(this.gameObject, Monster.ANIME_HIT_SP, "monsterHitAnimationDone", 0, true);
				}
			}
		}
	}

	private void monsterHitAnimationDone()
	{
		// Cross-fades back to idle once the hit animation ends.
		myMonsterObject.animation.CrossFade(Monster.ANIME_IDLE);
	}
	
	private void leaveGround()
	{
		myMonsterHasLeftGround = true;
		myCameraControl.moveToCameraObject(myTiltUpZoomObj.myZoomCamObj, myTiltUpZoomObj.gameObject, 0.5f);
	}
	
	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
	}
}
