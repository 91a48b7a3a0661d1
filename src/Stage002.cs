/*
 * Runs a stage where one press of a red button drops the monster through a trap. A tap on the
 * button switches it on and disables touch; after 0.5 s buttonClickDone sets the flag. process
 * then brings the player back to the start point if needed, and once there opens the trap and
 * plays the monster's fall. Animation callbacks then close the trap, open the door, re-enable
 * touch and finally set the can-end status, after which tapping the exit ends the game. Before the
 * press, slashing the monster only plays a hit animation.
 */
using UnityEngine;

public class Stage002 : StageManager 
{
	private GameObject myMonsterObject;
	
	private GameObject myTrapGameObject;
	private GameObject myHintsTapEffectObject;
	private GameObject myButtonGameObject;
	
	private ButtonPanelA myButton;
	private Monster myMonster;
	private Drawer myDrawer;
	
	private bool myHasClickedButton = false;
	/// <summary>
	/// One-shot guard, so the trap opens only once even though process keeps polling.
	/// </summary>
	private bool myCanMonsterFall = true;
	
	public Stage002() : base()
	{
		
	}
	
	public override void stageSetup()
	{
		myMonsterObject = GameObject.Find("Monster");
		myTrapGameObject = GameObject.Find(GlobalRes.PREFAB_TRAP_NAME);
		
		myHintsTapEffectObject = GameObject.Find("hints tap effect");
		
		myButtonGameObject = GameObject.Find(GlobalRes.PREFAB_BUTTON_NAME);
		
		myButton =  myButtonGameObject.GetComponent<ButtonPanelA>();
		myButton.init(ButtonPanelA.BTN_COLOR_RED);

		myMonster = myMonsterObject.GetComponent<Monster>();
		
		myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
		myDrawer.init();
	}
	
	public override void process()
	{
		// The drawer is updated every frame, whatever the game status.
		myDrawer.process();
		
		if(myGameStatus == GAME_STATUS_START)
		{
			// Waits until the player is at the start point. backToStartPoint is only called when
			// no return is already in progress, so it is not restarted every frame.
			if(myHasClickedButton && myCanMonsterFall)
			{
				if(myGameControl.isAtStartPos())
				{
					if(myCanMonsterFall)
					{
						myCanMonsterFall = false;
						Util.runAnimation(this.gameObject, myTrapGameObject.animation, GlobalRes.ANIME_TRAP_OPEN, null, 0);
						AudioManager.playEff(GlobalRes.EFF_TRAP_OPEN);
						myMonster.runAnimation(this.gameObject, Monster.ANIME_FALL, "monsterAnimationDone", 0, true);
					}
				}
				else if(!myGameControl.myIsMovingOrginalPos)
				{
					myGameControl.backToStartPoint();
				}
			}
			// The tap hint shows only before the button is pressed and while the camera is not
			// zoomed in.
			myHintsTapEffectObject.SetActive(myHasClickedButton == false && !myCameraControl.myIsZoomIn);
		}
	}
	
	public override bool onStageTouchBegin(Vector3 touchPoint) { return true; }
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
		else if(myGameStatus == GAME_STATUS_START)
		{
			if(myHasClickedButton == false && hasTouchObject(touchObject, myButtonGameObject, true))
			{
				myButton.switchOn(true);
				// The flag is set after a 0.5 s delay so the button animation can play first.
				// Touch stays disabled until trapAnimationDone.
				Util.delayCallback(this.gameObject, "buttonClickDone", 0.5f);	//wait for the anime play 'button hit'
				myIsEnableTouch = false;
				AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
								
				return false;
			}
		}
		
		return true;
	}
	
	public override void slashTrigger(System.Collections.Generic.List<SlashObject> slashObjectList)
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			// Once the button is pressed, slashes are ignored.
			if(myHasClickedButton)
			{
				return;
			}
			for(int i = 0 ; i < slashObjectList.Count ; i ++)
			{
				if(slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation()) 
				{
					myMonster.runAnimation(this.gameObject, Monster.ANIME_HIT_SP, null, 0, true);
				}
			}
		}
	}
	
	private void buttonClickDone()
	{
		myHasClickedButton = true;
	}
	
	private void monsterAnimationDone()
	{
		// Runs after the monster's fall; the trap closes, and trapAnimationDone then opens the
		// door.
		Util.runAnimation(this.gameObject, myTrapGameObject.animation, GlobalRes.ANIME_TRAP_CLOSE, "trapAnimationDone",0);
		AudioManager.playEff(GlobalRes.EFF_TRAP_CLOSE);
	}
	
	private void trapAnimationDone()
	{
		openDoor(myDoorGameObj, "openDoorDone");
		// Touch comes back at the start of the door opening, before the status becomes can-end.
		myIsEnableTouch = true;
	}
	
	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
	}
}
