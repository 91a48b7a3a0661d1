/*
 * Runs a door-and-safe stage. On the first frame of play, the monster runs away and the open exit
 * door slams shut and starts burning, with touch blocked until then. When the safe is unlocked,
 * touching the other door turns the view toward it, opens it and drops the monster out. Slashing
 * the monster turns the view back to the start and opens the door, which sets GAME_STATUS_CAN_END
 * so the exit touch can end the stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage015 : StageManager
{
    GameObject myMonsterObject;
    Monster myMonster;
    Safe mySafe;
    GameObject myCorrectDoorObject;
    ParticleSystem myCorrectDoorFlameEffect;
    GameObject myExitDoorObject;
    ParticleSystem myExitDoorFlameEffect;

    /// <summary>
    /// Latches the intro so it runs on the first process call in GAME_STATUS_START and never again.
    /// </summary>
    bool myIsStageFirstStart = false;
    /// <summary>
    /// Makes sure the correct door opens only once, even when it is touched again while it is still
    /// turning or opening.
    /// </summary>
    bool myIsDoorOpened = false;

    public override void stageSetup()
    {
        myMonsterObject = GameObject.Find("Monster");
        myMonster = myMonsterObject.GetComponent<Monster>();

        mySafe = GameObject.Find("Safe").GetComponent<Safe>();
        mySafe.init(this, "b", true, 3);
        mySafe.setPassword("837");

        myCorrectDoorObject = GameObject.Find("s01-door-e01");
        // Each door's flame is its child named DoorFlame.
        myCorrectDoorFlameEffect = myCorrectDoorObject.transform.FindChild("DoorFlame").gameObject.GetComponent<ParticleSystem>();

        myExitDoorObject = GameObject.Find("s01-door-a01");
        myExitDoorFlameEffect = myExitDoorObject.transform.FindChild("DoorFlame").gameObject.GetComponent<ParticleSystem>();
        // The exit door starts open with a non-looping flame. closeExit plays its close animation,
        // and switchExitFireOn turns the flame back on and makes it loop.
        myExitDoorObject.animation.Play(GlobalRes.ANIME_DOOR_OPEN);
        myExitDoorFlameEffect.loop = false;
    }

    public override void process()
    {
        if (!myIsStageFirstStart && myGameStatus == GAME_STATUS_START)
        {
            myIsEnableTouch = false;
            myIsStageFirstStart = true;
            // Moves the monster 20 units back along z over 1 second while turning it 180 degrees
            // in 0.2 seconds. The exit closes at 0.5 seconds, and touch returns another 0.5
            // seconds later in switchExitFireOn.
            MoveController.moveTo(myMonsterObject, myMonsterObject.transform.position - new Vector3(0f, 0f, 20f), 1f, true, this, null);
            MoveController.rotateAround(myMonsterObject, Vector3.up, 180f, 0.2f, null, null);

            myMonster.runAnimation(gameObject, Monster.ANIME_RUN, null, 0f, true);
            AudioManager.playEff(GlobalRes.EFF_DEVIL_LAUGH_LONG);

            Util.delayCallback(gameObject, "closeExit", 0.5f);
        }
    }

    void closeExit()
    {
        AudioManager.playEff(GlobalRes.EFF_TRAP_CLOSE);
        myExitDoorObject.animation.Play("s01-door-a01-close");
        Util.delayCallback(gameObject, "switchExitFireOn", 0.5f);
    }

    void switchExitFireOn()
    {
        myMonster.setLoopIdleAnimation(true);
        myExitDoorFlameEffect.Play();
        myExitDoorFlameEffect.loop = true;
        myIsEnableTouch = true;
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
        GameObject touchedObj = getTouchItem(touchPoint);
        if (touchedObj == null) // didn't touch anything
        {
            return true;
        }

        if (myGameStatus == GAME_STATUS_CAN_END)
        {
            if (touchedObj == myExitTouchObj && !myIsZoomItem)
            {
                goToExitAndEndGame();
                return false;
            }
        }
        else if (myGameStatus == GAME_STATUS_START)
        {
            if (!mySafe.onTouch(touchPoint))
            {
                return false;
            }

            // Needs the safe to be unlocked. The target yaw is chosen by which half of the circle
            // the current yaw falls in; for example, yaw 200 aims at 360 and yaw 90 aims at 0.
            // Both targets face the same way, and openCorrectDoor runs when the turn ends.
            if (hasTouchObject(touchedObj, myCorrectDoorObject, false) && !mySafe.isLocked() && !myIsDoorOpened)
            {
                myIsEnableTouch = false;
                myIsDoorOpened = true;
                if (myGameControl.transform.eulerAngles.y <= 180f)
                {
                    MoveController.rotateTo(myGameControl.gameObject, new Vector3(0f, 0f, 0f), 0.5f, false, this, "openCorrectDoor");
                }
                else
                {
                    MoveController.rotateTo(myGameControl.gameObject, new Vector3(0f, 360f, 0f), 0.5f, false, this, "openCorrectDoor");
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
                // Only a slash across the whole monster while no animation is playing starts the
                // death. Its callback turns the view to yaw 180 and then opens the door.
                if (slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation())
                {
                    myInventoryManager.unselectAllItems();
                    myMonster.setIsFaceFixed(false);
                    myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 0f, true);
                }
            }
        }
    }

    void openCorrectDoor()
    {
        AudioManager.playEff(GlobalRes.EFF_DOOR_OPEN);
        myCorrectDoorObject.animation.Play(GlobalRes.ANIME_DOOR_OPEN);
        myCorrectDoorFlameEffect.loop = false;
        Util.delayCallback(gameObject, "monsterAppear", 0.5f);
    }

    void monsterAppear()
    {
        // Puts the monster at a fixed spot facing 180. It hops forward to z 9 in 0.1 seconds, and
        // fall then drops it to y 0, z 6 in 0.25 seconds; the landing animation calls
        // monsterLanded, which restores touch.
        myMonsterObject.transform.eulerAngles = new Vector3(0f, 180f, 0f);
        myMonsterObject.transform.position = new Vector3(0f, 4f, 10.5f);
        myMonster.runAnimation(gameObject, Monster.ANIME_LAND_TYPE1, "monsterLanded", 0f, true);
        myMonster.changeEmotion(Monster.EMOTION_OOPS, true);
        AudioManager.playEff(GlobalRes.EFF_DEVIL_HIT_2);

        MoveController.moveTo(myMonsterObject, new Vector3(0f, 4f, 9f), 0.1f, false, this, "fall");
    }

    void fall()
    {
        MoveController.moveTo(myMonsterObject, new Vector3(0f, 0f, 6f), 0.25f, false, null, null);
    }

    void monsterLanded()
    {
        myIsEnableTouch = true;
        myMonster.setLoopIdleAnimation(true);
        myMonster.setIdleOnly(true);
    }

    void monsterAnimationDone()
    {
        MoveController.rotateTo(myGameControl.gameObject, new Vector3(0f, 180f, 0f), 0.5f, false, this, "finishPanToStart");
    }

    void finishPanToStart()
    {
        openDoor(myDoorGameObj, "openDoorDone");
    }

    void openDoorDone()
    {
        myGameStatus = GAME_STATUS_CAN_END;
    }
}
