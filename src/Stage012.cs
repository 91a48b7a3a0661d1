/*
 * Runs a stage where the monster stands at one of four lamps and flees when its own lamp is
 * switched on. Each lamp tap toggles that lamp. If the monster's lamp becomes lit while some lamp
 * is still dark, it runs to a random dark lamp through moveMonsterToLamp, moveMonster and
 * moveMonsterDone, with touch off until it arrives. Lighting all four lamps traps it and stops
 * lamp taps. After that, a whole-body slash kills it, returns the view to the start point and
 * opens the door so the stage can end.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage012 : StageManager
{
    private const int TOTAL_LAMP = 4;
    
	private GameObject myMonsterObject;
    private Monster myMonster;
	private readonly float MOVE_TIME = 1.2f;

    /// <summary>
    /// Pos1 child of each lamp: the spot where the monster stands, and the direction it faces,
    /// while at that lamp.
    /// </summary>
    private GameObject[] myMonsterLampPos = new GameObject[TOTAL_LAMP];
    /// <summary>
    /// Pos2 child of each lamp: the point the monster runs to when it leaves that lamp.
    /// </summary>
    private GameObject[] myMonsterLeavePos = new GameObject[TOTAL_LAMP];
    private int myMonsterPosIndex = 0;
    /// <summary>
    /// Destination held while the camera pans and the monster runs; it is copied into
    /// myMonsterPosIndex in moveMonsterDone.
    /// </summary>
    private int myMonsterFinalPosIndex;
    private Lamp[] myLampList = new Lamp[TOTAL_LAMP];
	/// <summary>
	/// Cleared once all lamps are lit; slashTrigger kills the monster only after that.
	/// </summary>
	private bool myCanTouchLamp = true;
    
    public override void stageSetup()
    {
		myMonsterObject = GameObject.Find("Monster");
        for (int i = 0; i < TOTAL_LAMP; ++i)
        {
            GameObject lamp = GameObject.Find("Lamp" + (i + 1));
            myMonsterLampPos[i] = lamp.transform.FindChild("Pos1").gameObject;
            myMonsterLeavePos[i] = lamp.transform.FindChild("Pos2").gameObject;
            myLampList[i] = lamp.GetComponent<Lamp>();
            myLampList[i].init();
            myLampList[i].setLighting(false);
        }
        
        myMonster = myMonsterObject.GetComponent<Monster>();
        // The monster starts at lamp index 0 with every lamp unlit.
        myMonsterObject.transform.position = myMonsterLampPos[myMonsterPosIndex].transform.position;
        myMonsterObject.transform.eulerAngles = myMonsterLampPos[myMonsterPosIndex].transform.eulerAngles;

        myLightControl.lightOff();
    }

    public override void process()
    {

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
        GameObject touchObj = getTouchItem(touchPoint);
        if (touchObj == null)
            return true;
		
        if (myGameStatus == GAME_STATUS_CAN_END)
        {
            if (touchObj == myExitTouchObj && !myIsZoomItem)
            {
                goToExitAndEndGame();
                return false;
            }
        }
        else if (myGameStatus == GAME_STATUS_START && myCanTouchLamp)
        {
            for (int i = 0; i < TOTAL_LAMP; ++i)
            {
                if (hasTouchObject(touchObj, myLampList[i].gameObject))
                {
                    AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);
                    int leftLampIndex = i - 1 < 0 ? 3 : i - 1;
                    int rightLampIndex = i + 1 == 4 ? 0 : i + 1;
                    
                    myLampList[i].setLighting(!myLampList[i].isLighting());

                    // Checked after the toggle, so the tap that lights the fourth lamp is the one
                    // that traps the monster.
                    if (isAllLightOn())
                    {// monster in focus
						myCanTouchLamp = false;
						// The camera pans to the monster only when the tapped lamp is not the one
						// it stands at.
						if (myMonsterPosIndex != i)
							myGameControl.panToGameObject(myMonsterLampPos[myMonsterPosIndex], 0.25f);
                        myMonster.setIdleOnly(true);
						myMonster.changeEmotion(Monster.EMOTION_OOPS, true);
                        AudioManager.playEff(GlobalRes.EFF_DEVIL_UH_OH);
                    }
                    else
                    {
                        List<int> darkLampNum = new List<int>();
                        for (int j = 0; j < TOTAL_LAMP; ++j)
                        {
                            if (!myLampList[j].isLighting())
                                darkLampNum.Add(j);
                        }
                        
                        // Turning a lamp off, or lighting a lamp the monster is not at, leaves the
                        // monster in place. darkLampNum cannot be empty here because not every
                        // lamp is lit. The monster's own lamp is now lit, so it is never picked.
                        if (myMonsterPosIndex == i && myLampList[i].isLighting())
                        {
                            moveMonsterToLamp(darkLampNum[Random.Range(0, darkLampNum.Count)]);
                        }
                    }
                    return false;
                }
            }
            
        }
        return true;
    }

    public override void slashTrigger(List<SlashObject> slashObjectList)
    {
        if (myGameStatus == GAME_STATUS_START)
        {
			for (int i = 0; i < slashObjectList.Count; ++i)
			{
				// myCanTouchLamp being false means all lamps were lit. The animation check ignores
				// slashes while the monster is still animating.
				if (!myCanTouchLamp && slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation())
				{
					myInventoryManager.unselectAllItems();
                    myMonster.setIsFaceFixed(false);
					myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
				}
			}
        }
    }
    
    private void monsterAnimationDone()
    {
        myGameControl.backToStartPoint();
		// The parameterless openDoor below supplies this stage's door and callback for the delayed
		// call made by name.
		Util.delayCallback(this, "openDoor", 0.5f);
    }
    
	private void openDoor()
	{
		openDoor(myDoorGameObj, "openDoorDone");
	}

    private void openDoorDone()
    {
        myGameStatus = GAME_STATUS_CAN_END;
    }
    
    private bool isAllLightOn()
    {
        for (int i = 0; i < TOTAL_LAMP; ++i)
        {
            if (!myLampList[i].isLighting())
                return false;
        }
        return true;
    }
    
    private void moveMonsterToLamp(int index)
    {
		// A move to the lamp the monster already holds does nothing and leaves touch enabled.
		if (myMonsterPosIndex == index)
			return;
		
		myIsEnableTouch = false;
        myMonsterFinalPosIndex = index;
		// Pans to the monster's current lamp first; moveMonster runs when the pan ends.
		myGameControl.panToGameObject(myMonsterLampPos[myMonsterPosIndex], 0.25f, this, "moveMonster");
    }

	private void moveMonster()
	{
		// Runs to the current lamp's leave point over 0.5 seconds while turning 90 degrees around
		// up in 0.2 seconds.
		MoveController.moveTo(myMonsterObject, myMonsterLeavePos[myMonsterPosIndex].transform.position, 0.5f, false, this, "moveMonsterDone");
		MoveController.rotateAround(myMonsterObject, Vector3.up, 90.0f, 0.2f);
		myMonster.runAnimation(gameObject, Monster.ANIME_RUN, null, 0.0f, true);
		// Integer Random.Range(0, 2) yields 0 or 1, so each scream has an even chance.
		AudioManager.playEff(Random.Range(0, 2) == 0 ? GlobalRes.EFF_DEVIL_SCREAM_1 : GlobalRes.EFF_DEVIL_SCREAM_2);
	}

	private void moveMonsterDone()
	{
		myMonster.runAnimation(gameObject, Monster.ANIME_IDLE, null, 0.0f, true);
        myMonster.setLoopIdleAnimation(true);
        myMonsterPosIndex = myMonsterFinalPosIndex;
        // The monster is placed straight at the new lamp's Pos1 rather than moved there.
        myMonsterObject.transform.position = myMonsterLampPos[myMonsterPosIndex].transform.position;
        myMonsterObject.transform.eulerAngles = myMonsterLampPos[myMonsterPosIndex].transform.eulerAngles;
		myIsEnableTouch = true;
	}
}
