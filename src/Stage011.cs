/*
 * Runs a stage where three pipe wheels drive three pot meters, and the right combination boils the
 * monster. A tapped wheel changes the shared reading array through setMeterReading, and then every
 * meter is redrawn from that array. When the wheel's spin ends, its callback enableTouch runs
 * checkAnswer. A match zooms to the pot and starts a timed chain: boil, then monsterBoiling, then
 * a 3.5 second countdown in process, then monsterSink, and finally the door opens so the stage can
 * end. Touch stays off while a wheel spins and while that chain runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage011 : StageManager
{
    private const int NUM_OF_PIPE = 3;
    private const int PIPE_RED = 0;
    private const int PIPE_BLUE = 1;
    private const int PIPE_GREEN = 2;

    /// <summary>
    /// When set, checkAnswer skips the reading comparison, so the first finished wheel turn starts
    /// the boiling sequence.
    /// </summary>
    public bool myIsTestOnly;
    
    private GameObject myMonsterObject;
    private Monster myMonster;

    private readonly int METER_A = 0;
    private readonly int METER_B = 1;
    private readonly int METER_C = 2;
	private readonly string[] NAME_STRING = {"A", "B", "C"};
    /// <summary>
    /// Target readings for meters A, B and C; checkAnswer needs all three to match exactly.
    /// </summary>
    private readonly int[] ANSWER = {3, 1, 1};
    
    private int[] myMeterReadingList = new int[NUM_OF_PIPE];
    /// <summary>
    /// Upper bound per meter. A reading above it, or below zero, is reset to 0 rather than clamped.
    /// </summary>
    private readonly int[] MAX_READING = {4, 2, 3};
    
    private List<GameObject> myWheelList = new List<GameObject>();
    private List<GameObject> myMeterList = new List<GameObject>();
    private readonly int[] METER_START_ROTATION = {45, 25, 45};
    /// <summary>
    /// The needle angle is start minus interval times reading. For example, meter A at reading 3
    /// sits at 45 - 22.5 * 3 = -22.5 degrees around Y.
    /// </summary>
    private readonly float[] METER_ROTATE_INTERVAL = {22.5f, 25.0f, 30.0f};

    private readonly float ROTATE_DURATION = 0.3f;
    private readonly int ROTATE_DEGREE = 120;
    
    private ZoomObject myPotZoomObject;
    
    private ParticleSystem mySteamEffect;
    private GameObject mySuperHotEffectObject;
    private ParticleSystem mySuperHotSteamEffect;
    private ParticleSystem mySuperHotSmokeEffect;
    
    private bool myIsBoiling = false;
    /// <summary>
    /// Seconds counted down in process once boiling starts; when it reaches zero the monster sinks.
    /// </summary>
    private float myBoilDuration = 3.5f;

    public override void stageSetup()
    {
		myMonsterObject = GameObject.Find("Monster");
		myMonster = myMonsterObject.GetComponent<Monster>();
        myMonster.setIdleOnly(true);
                 
		for (int i = 0; i < NUM_OF_PIPE; ++i)
        {
			myWheelList.Add(GameObject.Find("Pipe" + NAME_STRING[i]).transform.FindChild("Pipe").transform.Find("Wheel").gameObject);
			myMeterList.Add(GameObject.Find("BoilingPot").transform.FindChild("Pot").transform.FindChild("Meter" + NAME_STRING[i]).gameObject);
            // Readings are all zero at this point, so each needle starts at its
            // METER_START_ROTATION angle.
            rotateMeter(i, 0);
        }
        
        myPotZoomObject = GameObject.Find("PotCamera").GetComponent<ZoomObject>();
        
        mySteamEffect = GameObject.Find("steam effect").transform.FindChild("steam").gameObject.GetComponent<ParticleSystem>();
        
        mySuperHotEffectObject = GameObject.Find("steam super hot effect");
        mySuperHotSteamEffect = mySuperHotEffectObject.transform.FindChild("steam").gameObject.GetComponent<ParticleSystem>();
        mySuperHotSmokeEffect = mySuperHotEffectObject.transform.FindChild("smoke").gameObject.GetComponent<ParticleSystem>();
        // Kept hidden until boil turns it on.
        mySuperHotEffectObject.SetActive(false);
        
        myMonster.runAnimation(gameObject, Monster.ANIME_BATHING, null, 0.0f, true);
        // Starts a self-rescheduling loop that runs every 3 seconds for the rest of the stage.
        yawn();
    }

    public override void process()
    {
        // The duration check makes monsterSink fire once: after the value drops to zero or below,
        // this block no longer runs.
        if (myIsBoiling && myBoilDuration > 0.0f)
        {
            myBoilDuration -= Time.deltaTime;
            Debug.Log(myBoilDuration);
            if (myBoilDuration <= 0.0f)
            {
                monsterSink();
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
        else if (myGameStatus == GAME_STATUS_START)
        {
            for (int i = 0; i < NUM_OF_PIPE; ++i)
            {
                if (hasTouchObject(touchObj, myWheelList[i]))
                {
					// Blocks further taps until the wheel's rotation ends and its enableTouch
					// callback runs.
					myIsEnableTouch = false;
                    rotateWheel(i);
                }
            }
        }
        return true;
    }
    
    public override void slashTrigger(List<SlashObject> slashObjectList)
    {
    }

	private void yawn()
	{
		// Integer Random.Range excludes the upper bound, so values 0 to 9 give a 3 in 10 chance
		// per tick. The sound plays only while the puzzle is unsolved and the monster is not
		// boiling.
		if (!myIsBoiling && myGameStatus == GAME_STATUS_START && Random.Range(0, 10) < 3)
			AudioManager.playEff(GlobalRes.EFF_DEVIL_YAWN);

		// Reschedules itself whether or not the sound played, so the loop keeps running.
		Util.delayCallback(gameObject, "yawn", 3.0f);
	}

    private void monsterAnimationDone()
    {
        openDoor(myDoorGameObj, "openDoorDone");
    }
    
    private void openDoorDone()
    {
        myGameStatus = GAME_STATUS_CAN_END;
        myCameraControl.backToNormal();
        // Copies only the pot camera's yaw, so the control ends up level and facing the same way
        // as the pot view.
        myGameControl.transform.eulerAngles = new Vector3(0.0f, myPotZoomObject.transform.eulerAngles.y, 0.0f);
		myIsEnableTouch = true;
    }
    
    private void rotateWheel(int index)
    {
        AudioManager.playEff(GlobalRes.EFF_METAL_WHEEL_TURN_2);
        
		// Readings change before the needles are redrawn. All three meters are redrawn because one
		// wheel can move two of them.
		setMeterReading(index);
        for (int i = 0; i < NUM_OF_PIPE; ++i)
        {
            rotateMeter(i, myMeterReadingList[i]);
        }

        // The blue wheel is the only one spun around the up axis; the others turn around the left
        // axis. Either way, enableTouch runs when the turn ends.
        if (index != PIPE_BLUE)
            MoveController.rotateAround(myWheelList[index], Vector3.left, ROTATE_DEGREE, ROTATE_DURATION, this, "enableTouch");
        else
            MoveController.rotateAround(myWheelList[index], Vector3.up, ROTATE_DEGREE, ROTATE_DURATION, this, "enableTouch");
    }
    
    private void setMeterReading(int wheelIndex)
    {
        // Wheel 0 raises A, wheel 2 moves one unit from A to B, and wheel 1 moves one unit from B
        // to C. Example from 0,0,0: wheel 2 gives A -1 and B 1, then the reset below turns A back
        // to 0, leaving 0,1,0.
        switch (wheelIndex)
        {
        case 0:        
            myMeterReadingList[METER_A]++;
            break;
        case 2:
            myMeterReadingList[METER_B]++;
            myMeterReadingList[METER_A]--;
            break;
        case 1:
            myMeterReadingList[METER_C]++;
            myMeterReadingList[METER_B]--;
            break;
        default:
            break;
        }
        
        for (int i = 0; i < NUM_OF_PIPE; ++i)
        {
            if (myMeterReadingList[i] < 0 || myMeterReadingList[i] > MAX_READING[i])
                myMeterReadingList[i] = 0;
        }
    }
    
    private void rotateMeter(int index, int reading)
    {
        // Only the Y angle is set; the X and Z local angles are replaced with zero.
        myMeterList[index].transform.localEulerAngles = new Vector3(0.0f, METER_START_ROTATION[index] - METER_ROTATE_INTERVAL[index] * reading, 0.0f);
    }
    
    private void enableTouch()
    {
		myIsEnableTouch = true;
		// The answer is checked only after the wheel animation ends, so the turn that solves the
		// puzzle plays out first.
		checkAnswer();
	}

    private void checkAnswer()
    {
		if (!myIsTestOnly)
        {
			for (int i = 0; i < NUM_OF_PIPE; ++i)
            {
				if (myMeterReadingList[i] != ANSWER[i])
                {
					return;
				}
			}
		}

		myCameraControl.moveToCameraObject(myPotZoomObject.myZoomCamObj, myPotZoomObject.gameObject, 0.4f);
		// Steam starts 0.2 seconds after the 0.4 second camera move toward the pot begins.
		Util.delayCallback(gameObject, "boil", 0.2f);

		// Touch stays off until openDoorDone turns it back on.
		myIsEnableTouch = false;
	}
    
    private void boil()
    {
        // Turning off looping lets the plain steam stop after its current cycle while the super
        // hot effect plays.
        mySteamEffect.loop = false;
		mySuperHotEffectObject.SetActive(true);
		
        AudioManager.playEff(GlobalRes.EFF_STEAM_HOT);
        
        Util.delayCallback(gameObject, "monsterBoiling", 1.2f);
    }
    
    private void monsterBoiling()
    {
        myIsBoiling = true;
        
        AudioManager.playEff(GlobalRes.EFF_DEVIL_BOIL);
        
        // Doubles the boiling clip's playback speed before it runs.
        myMonsterObject.animation[Monster.ANIME_BOILING].speed = 2.0f;
        myMonster.runAnimation(gameObject, Monster.ANIME_BOILING, null, 0.0f, false);
    }
    
    private void monsterSink()
    {
        myMonsterObject.animation[Monster.ANIME_FALL2].speed = 0.4f;
        myMonster.runAnimation(gameObject, Monster.ANIME_FALL2, null, 0.0f, false);
        // Drops the monster 3 units over 1.5 seconds; the callback on arrival opens the door.
        MoveController.moveTo(myMonsterObject, myMonsterObject.transform.position - new Vector3(0.0f, 3.0f, 0.0f), 1.5f, false, this, "monsterAnimationDone");
    }
    
}
