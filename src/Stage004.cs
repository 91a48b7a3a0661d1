/*
 * Runs a stage with two routes. Killing the monster before the rope is cut destroys it and spawns
 * a new one at the emitter. On the first kill the player is returned to the start and the pipe
 * camera is shown first. The new monster falls for 0.2 s, then rolls for 1 s into the original
 * standing pose. Cutting the weight's rope drops the weight; 2 s later the camera zooms to the
 * pipe and its lid closes. Killing the monster after the cut opens the door and leads to the
 * can-end status.
 */
using UnityEngine;

public class Stage004 : StageManager 
{
	private Item mySwordItem;
	
	private GameObject myMonsterObject;
	private Monster myMonster;
	
	private GameObject myMonsterSlashController;
	private GameObject myWeightObject;
	private GameObject myWeightSlashController;
	private GameObject myPipeObject;
	
	private GameObject myMonsterEmitterObject;
	
	private bool myIsRopeCut = false;
	private bool myIsPipeClosed = false;
	private bool myIsZoomToPipe = false;

	/// <summary>
	/// True until the first spawned monster has stood up. It makes the first kill return the player
	/// to the start and zoom to the pipe before spawning.
	/// </summary>
	private bool isFirstKill = true;
	/// <summary>
	/// Seconds from the rope cut until the camera zooms to the pipe.
	/// </summary>
	private float myWeightDropTime = 2;
	private float myTimer = 0;
	private float myWeightDropTimer = 0;
	
	/// <summary>
	/// Phases of a spawned monster, in order: birthed (falling), landed (rolling), stood.
	/// </summary>
	private bool myIsMonsterBirthed = false;
	private bool myIsMonsterLanded = false;
	private bool myIsMonsterStood = false;
	private float myFallToGroundTime = 0.2f;
	private float myRollTime = 1;
	private ZoomObject myClosePipeZoomObj;
	private Vector3 myMonsterBirthPos;
	private Vector3 myMonsterLandPos;
	private Vector3 myMonsterStandPos; 	
	private Vector3 myMonsterBirthRot = new Vector3(0, -90, 0);
	private Vector3 myMonsterStandRot = new Vector3(0, 0, 0);

	public Stage004() : base()
	{
		
	}
	
	public override void stageSetup()
	{
		myMonsterObject = GameObject.Find("Monster");
		myMonster  = myMonsterObject.GetComponent<Monster>();
		myMonsterSlashController = myMonsterObject.transform.FindChild("SlashController").gameObject;
		
		myWeightObject = GameObject.Find("Weight");
		myWeightSlashController =  myWeightObject.transform.FindChild("SlashController").gameObject;
		
		myPipeObject = GameObject.Find("s01-pipe-a01");

		// Taken from the monster placed in the scene, so every spawned monster rolls to where it
		// stood.
		myMonsterStandPos = myMonsterObject.transform.position;

		myMonsterEmitterObject = GameObject.Find("MonsterEmitter");

		myClosePipeZoomObj = GameObject.Find("PipeCamera").GetComponent<ZoomObject>();
	}
	
	public override void process()
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			// myTimer is shared: 0.2 s falling from the emitter, then 1 s rolling to the standing
			// pose; after the rope cut myWeightDropTimer counts the weight drop.
			if(myIsMonsterBirthed && myTimer < myFallToGroundTime)
			{
				myTimer += Time.deltaTime;
				if(myTimer >= myFallToGroundTime)
				{
					myTimer = 0;
					myIsMonsterBirthed = false;
					myIsMonsterLanded = true;

					if(isFirstKill)
					{
						myCameraControl.backToNormal(myRollTime);
					}
				}
				myMonsterObject.transform.localPosition= Vector3.Lerp(myMonsterBirthPos, myMonsterLandPos, myTimer / myFallToGroundTime);
			}

			if(myIsMonsterLanded && myTimer < myRollTime)
			{
				myTimer += Time.deltaTime;
				// Because the check is >, the timer is clamped to myRollTime; for example 1.01
				// becomes 1, so the lerps below finish exactly at the standing pose.
				if(myTimer > myRollTime)
				{
					myMonster.runAnimation(this.gameObject, Monster.ANIME_IDLE, null, 0, true);
					myMonster.setLoopIdleAnimation(true);
					
					myIsEnableTouch = true;
	
					myTimer = myRollTime;
					myIsMonsterLanded = false;
					myIsMonsterStood = true;

					isFirstKill = false;
					
					myIsEnableTouch = true;
				}
				myMonsterObject.transform.localPosition= Vector3.Lerp(myMonsterLandPos, myMonsterStandPos, myTimer / myRollTime);
				myMonsterObject.transform.localEulerAngles = Vector3.Lerp(myMonsterBirthRot, myMonsterStandRot, myTimer / myRollTime);
			}
			
			// The timer runs only until the zoom starts, so closePipe is scheduled once.
			if(myIsRopeCut && !myIsZoomToPipe)
			{
				myWeightDropTimer += Time.deltaTime;
				if(myWeightDropTimer > myWeightDropTime)
				{
					myIsZoomToPipe = true;
					myCameraControl.moveToCameraObject(myClosePipeZoomObj.myZoomCamObj, myClosePipeZoomObj.gameObject, 0.4f );
					Util.delayCallback(this.gameObject, "closePipe", 0.2f);
				}
			}
		}
	}
	
	public override bool onStageTouchBegin(Vector3 touchPoint) 
	{
		return true;
	}
	public override bool onStageTouchMoving(Vector3 touchPoint) 
	{
		return true;
	}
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
				// The rope can be cut only once, and only by a whole slash through the weight's
				// SlashController.
				if(slashObjectList[i] != null && myIsRopeCut == false && slashObjectList[i].gameObject == myWeightSlashController && isSlashWholeObject(slashObjectList[i])) 
				{
					myIsRopeCut = true;
					myWeightObject.animation.CrossFade("s01-weight-a01-action");
					AudioManager.playEff(GlobalRes.EFF_ROPE_CUT);
					Util.delayCallback(this.gameObject, "playWeightSound", 0.3f);
					
					myIsEnableTouch = false;
					myWeightDropTimer = 0;
				
					myInventoryManager.unselectAllItems();
				}
				
				// The same slash entry is also checked for a monster, so one slash can both cut
				// the rope and kill.
				Monster aMonster = slashObjectList[i].GetComponentInParent<Monster>();
				
				if(aMonster != null && isSlashWholeObject(slashObjectList[i]) && !aMonster.isPlayingAnimation()) 
				{
					// On the first kill before the cut, touch stays off until the spawned monster
					// stands up.
					if(!myIsRopeCut)
					{
						if(isFirstKill)
						{
							myGameControl.backToStartPoint();
						myIsEnableTouch = false;
						}
					}
					// Resets the shared timer so the spawned monster's fall starts from 0.
					myTimer = 0;

					aMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterDieAnimationDone", 0, true);

					if(myIsRopeCut)
					{
						myInventoryManager.unselectAllItems();
					}
				}
			}
		}
	}
	
	
	private void playWeightSound()
	{
		AudioManager.playEff(GlobalRes.EFF_WEIGHT_FALL);
	}
	
	private void monsterDieAnimationDone()
	{
		// Before the cut a kill spawns another monster; after it, the kill opens the door.
		if(!myIsRopeCut)
		{
			if(isFirstKill)
			{
				myCameraControl.moveToCameraObject(myClosePipeZoomObj.myZoomCamObj, myClosePipeZoomObj.gameObject, 0.3f );
				Util.delayCallback(this.gameObject, "bornNewMonster", 0.3f);
			}
			else
			{
				bornNewMonster();
			}
		}
		else 
		{
			openDoor(myDoorGameObj, "openDoorDone");
		}
	}
	
	private	void bornNewMonster()
	{
		// destroy old monster
		Destroy (myMonsterObject);
		// instantiate a new monster object
		myMonsterObject = (GameObject)Instantiate(Resources.Load("Prefab/Character/Monster"));
		myMonsterObject.transform.position = myMonsterEmitterObject.transform.position;
		myMonsterBirthPos = myMonsterEmitterObject.transform.position;
		// The landing point is 1 unit toward −x from the emitter, at ground height 0.
		myMonsterLandPos =  new Vector3(myMonsterBirthPos.x - 1,0, myMonsterBirthPos.z);
		myMonsterObject.transform.localEulerAngles = myMonsterBirthRot;
		// find the monster script
		myMonster = myMonsterObject.GetComponentInParent<Monster>();
		myMonster.runAnimation(this.gameObject, Monster.ANIME_LAND_TYPE1, null, 0, true);
		AudioManager.playEff (GlobalRes.EFF_DEVIL_LAUGH);
		myIsMonsterBirthed = true;	
	}
	
	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;		
	}
	
	private void closePipe()
	{
		myPipeObject.animation.CrossFade("s01-pipe-a01-action");
		Util.delayCallback(this.gameObject, "playCloseLidSound", 0.3f);
		// The lid sound plays at 0.3 s, and the camera and touch are restored at 1 s.
		Util.delayCallback(this.gameObject, "closePipeFinished",1f);
	}
	
	private void playCloseLidSound()
	{
		AudioManager.playEff(GlobalRes.EFF_PIPE_LID_CLOSE);
	}
	
	private void closePipeFinished()
	{
			myCameraControl.backToNormal(0);
			// Gives the game control the pipe camera's yaw, so the view keeps facing the pipe's
			// direction.
			myGameControl.transform.eulerAngles = new Vector3(0, myClosePipeZoomObj.transform.eulerAngles.y, 0);
			myIsEnableTouch = true;
	}
}
