/*
 * Runs a room puzzle in which two pipe wheels, a wrench, a key, a button box and a sliding magnet
 * are used to drop the monster through a gap in a moving steel floor. Setup finds the scene
 * objects by name and hides the ones that appear later. The touch handlers then send each tap or
 * magnet drag to a story step. Most steps turn touch off and chain timed callbacks, named by
 * method through Util.delayCallback or MoveController, that turn it back on when the animation
 * ends. Shared flags track floor position, water flow, magnet power and whether the monster is
 * held or fallen, and the door opens only after the fall.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage018 : StageManager{
    private GameObject myMonsterObject;
    /// <summary>
    /// buttonAnimeDone reads this to turn the monster by 90 degrees only when its facing has to
    /// change.
    /// </summary>
    private bool myIsMonsterFaceFront = true;
    private GameObject myGuardEffectRightObject;
    private GameObject myGuardEffectFrontObject;
    private GameObject mySteamEffectObject;
    private GameObject mySteelFloorObject;
    
    private GameObject myPipeAWheelObject;
    private GameObject myPipeBWheelObject;
    private GameObject myPipeCWaterEffectObject;

    private GameObject myBtnBoxDoorObject;
    private GameObject myBtnObject;
    private GameObject myMagnetObject;
    private GameObject myMagnetTouchControllerObject;
    private GameObject myExitZoomControllerObject;

    private ButtonPanelA myBtn;
    private Monster myMonster;
    private ZoomObject myExitBlockZoomObject;
    private ZoomObject myWheelBNormalZoomObj;
    
    private Item myKeyItem;
    private Item myWrenchItem;
    private Item myWheelItem;
    /// <summary>
    /// Ids used for the inventory's selection and removal checks.
    /// </summary>
    private readonly int ITEM_KEY_ID = 1;
    private readonly int ITEM_WRENCH_ID = 2;
    private readonly int ITEM_WHEEL_ID = 3;

    /// <summary>
    /// Set by the first pipe B turn; until then the key cannot be picked up.
    /// </summary>
    private bool myCanTouchKey = false;
    /// <summary>
    /// Set once the key opens the button box.
    /// </summary>
    private bool myCanTouchButton = false;

    /// <summary>
    /// True while the steel floor sits shifted 15.2 units along x. The touch handler toggles it
    /// before rotateWheelADone reads it.
    /// </summary>
    private bool myHasMovedSteelFloor = false;
    /// <summary>
    /// Starts true so the first wheel A turn plays the one-time scripted floor slide instead of the
    /// instant shift.
    /// </summary>
    private bool myHasFirstMovedBackSteelFloor = true;
    private bool myHasMovedBackSteelFloor = false;
    /// <summary>
    /// Toggled by each pipe B turn; it blocks the key pickup and keeps the repeating water sound
    /// going.
    /// </summary>
    private bool myIsPouringWater = false;
    /// <summary>
    /// Magnet power, flipped by each button press.
    /// </summary>
    private bool myMagnetOn = false;
    /// <summary>
    /// True only during a magnet drag, from touch begin to touch end.
    /// </summary>
    private bool myHasTouchMagnet = false;
    /// <summary>
    /// Set when the monster drops through the floor; after that it is no longer lifted or
    /// repositioned.
    /// </summary>
    private bool myIsFallMonster = false;
    /// <summary>
    /// Once set, the exit tap is accepted while the status is still GAME_STATUS_START.
    /// </summary>
    private bool myIsDoorOpened = false;

    /// <summary>
    /// Pipe B starts without a wheel because its wheel is hidden here. The player must take pipe
    /// A's wheel off with the wrench and mount it on pipe B to get water flowing.
    /// </summary>
    public override void stageSetup(){
        myMonsterObject = GameObject.Find("Monster");
        myGuardEffectRightObject = myMonsterObject.transform.FindChild("GuardEffect").gameObject;
        myGuardEffectFrontObject = myMonsterObject.transform.FindChild("devil_guard_effect").gameObject;

        mySteamEffectObject = GameObject.Find("steam super hot effect");
        mySteelFloorObject = GameObject.Find("s01-steelwall-a02");

        myPipeAWheelObject = GameObject.Find("PipeA").transform.FindChild("Wheel").gameObject;
        myPipeBWheelObject = GameObject.Find("PipeB").transform.FindChild("Wheel").gameObject;
        myPipeCWaterEffectObject = GameObject.Find("WaterEffect");

        myBtnBoxDoorObject = GameObject.Find("s02-box-a02");
        myBtnObject = GameObject.Find("ButtonPanelA");
        myMagnetObject = GameObject.Find("s02-magnet");
        myMagnetTouchControllerObject = GameObject.Find("MagnetTouchController");
        myExitZoomControllerObject = GameObject.Find("ExitCamZoomController");

        myBtn = myBtnObject.GetComponent<ButtonPanelA>();
        myBtn.init(ButtonPanelA.BTN_COLOR_RED);
        myMonster = myMonsterObject.GetComponent<Monster>();
        myExitBlockZoomObject = myExitZoomControllerObject.GetComponent<ZoomObject>();
        myWheelBNormalZoomObj = GameObject.Find("PipeB").transform.FindChild("NormalZoomController").GetComponent<ZoomObject>();

        myKeyItem = setItem("Key", ITEM_KEY_ID);
        myWrenchItem = setItem("Wrench", ITEM_WRENCH_ID);
        myWheelItem = setItem("WheelItem", ITEM_WHEEL_ID);

        myWheelItem.myTargetObject.SetActive(false);
        mySteamEffectObject.SetActive(false);
        myMagnetTouchControllerObject.SetActive(false);
        myExitZoomControllerObject.SetActive(false);

        myPipeBWheelObject.SetActive(false);
        myPipeCWaterEffectObject.SetActive(false);
        myMagnetObject.SetActive(false);
    }

    public override void process(){
    }

    /// <summary>
    /// Only starts a magnet drag. Touching the magnet in the start state turns off the base move
    /// check and shows the drag controller; every other tap is handled on touch end.
    /// </summary>
    public override bool onStageTouchBegin(Vector3 touchPoint){
        /* -------detect touch object------- */
        GameObject touchItem = getTouchItem(touchPoint);
        if(touchItem == null){
            return true;
        }
        /* -------The Story logic------- */
        if(myGameStatus == GAME_STATUS_START){
            if(hasTouchObject(touchItem, myMagnetObject, false)){
                myHasTouchMagnet = true;
                myIsEnableTouchMoveChecking = false;
                myMagnetTouchControllerObject.SetActive(true);
            }
        }
        return true;
    }

    /// <summary>
    /// The magnet follows only the x of the hit point and keeps its own y and z. A held monster (y
    /// above 0) is moved to the same x so it travels with the magnet.
    /// </summary>
    public override bool onStageTouchMoving(Vector3 touchPoint){
        if(myHasTouchMagnet && myGameStatus == GAME_STATUS_START){
            myMagnetObject.transform.position = new Vector3(getHitPoint(touchPoint).x, myMagnetObject.transform.position.y, myMagnetObject.transform.position.z);
            if(isAttractingMonster()){
                myMonsterObject.transform.position = new Vector3(getHitPoint(touchPoint).x, myMonsterObject.transform.position.y, myMonsterObject.transform.position.z);
            }
        }
        return true;
    }

    /// <summary>
    /// A magnet drag is ended first and returns false, so releasing the magnet never also counts as
    /// a tap. Otherwise taps are sent by game status, and the START branches are tested in order so
    /// the first match wins.
    /// </summary>
    public override bool onStageTouchEnd(Vector3 touchPoint){
        if(myHasTouchMagnet){
            myMagnetTouchControllerObject.SetActive(false);
            myHasTouchMagnet = false;
            myIsEnableTouchMoveChecking = true;
            // A powered magnet dropped over a grounded monster lifts it. For example, a magnet at
            // x 3.0 picks up a monster anywhere from x 1.75 to 4.25. Touch stays off until the
            // move in monsterMagnetUp calls enableTouch.
            if(!isAttractingMonster() && myMagnetOn && !myIsFallMonster){
                if(myMagnetObject.transform.position.x - 1.25f <= myMonsterObject.transform.position.x){
                    if(myMonsterObject.transform.position.x <= myMagnetObject.transform.position.x + 1.25f){
                        myIsEnableTouch = false;
                        myMonster.runAnimation(gameObject, Monster.ANIME_MAGNET_UP, "monsterMagnetUpDone", 0, true);
                        myMonster.changeEmotion(Monster.EMOTION_OOPS, true);
                        AudioManager.playEff(GlobalRes.EFF_DEVIL_UH_OH);
                        Util.delayCallback(gameObject, "monsterMagnetUp", 0.6f);
                        Util.delayCallback(gameObject, "playMonsterMagnetUpSound", 0.7f);
                    }
                }
            }
            return false;
        }
        /* ------------------------------- */
        /* -------detect touch object------- */
        GameObject touchItem = getTouchItem(touchPoint);
        if(touchItem == null){
            return true;
        }
        /* -------The Story logic------- */
        if(myGameStatus == GAME_STATUS_CAN_END){
            if(touchItem == myExitTouchObj && !myIsZoomItem){
                goToExitAndEndGame();
                return false;
            }
        }else if(myGameStatus == GAME_STATUS_START){
            // The key can be taken only after the first pipe B turn and only while no water is
            // pouring.
            if(myCanTouchKey && !myIsPouringWater && hasTouchObject(touchItem, myKeyItem, false) && !myKeyItem.getIsGetItem()){
                myKeyItem.getItem();
                return false;
            }else if(hasTouchObject(touchItem, myWrenchItem, false) && !myWrenchItem.getIsGetItem()){
                myWrenchItem.getItem();
                return false;
            }else if(myPipeAWheelObject.activeSelf && hasTouchObject(touchItem, myPipeAWheelObject.transform.parent.gameObject, false)){
                if(myInventoryManager.isItemSelected(ITEM_WRENCH_ID)){
                    getWheelItem(myPipeAWheelObject);
                }else{
                    myIsEnableTouch = false;
                    MoveController.rotateAround(myPipeAWheelObject, myHasMovedSteelFloor ? Vector3.left : Vector3.right, 180f, 0.5f, this, "rotateWheelADone");
                    AudioManager.playEff(GlobalRes.EFF_METAL_WHEEL_TURN_2);
                    myHasMovedSteelFloor = !myHasMovedSteelFloor;
                }
            }else if(myPipeBWheelObject.activeSelf && hasTouchObject(touchItem, myPipeBWheelObject.transform.parent.gameObject, false)){
                if(myInventoryManager.isItemSelected(ITEM_WRENCH_ID)){
                    getWheelItem(myPipeBWheelObject);
                }else{
                    myIsEnableTouch = false;
                    MoveController.rotateAround(myPipeBWheelObject, myIsPouringWater ? Vector3.left : Vector3.right, 180f, 0.5f, this, "rotateWheelBDone");
                    myIsPouringWater = !myIsPouringWater;
                    if(!myIsPouringWater){
                        AudioManager.stopAllEff();
                    }
                    AudioManager.playEff(GlobalRes.EFF_METAL_WHEEL_TURN_2);
                }
            }else if(myInventoryManager.isItemSelected(ITEM_WHEEL_ID)){
                GameObject targetPipeWheelObject = null;
                if(hasTouchObject(touchItem, myPipeAWheelObject.transform.parent.gameObject, false)){
                    targetPipeWheelObject = myPipeAWheelObject;
                }else if(hasTouchObject(touchItem, myPipeBWheelObject.transform.parent.gameObject, false)){
                    targetPipeWheelObject = myPipeBWheelObject;
                }
                if(targetPipeWheelObject != null){
                    AudioManager.playEff(GlobalRes.EFF_METAL_WHEEL_TURN_1);
                    myInventoryManager.removeItem(ITEM_WHEEL_ID);
                    myWheelItem.reset();
                    myWheelItem.myTargetObject.SetActive(false);
                    targetPipeWheelObject.SetActive(true);
                }
            }else if(hasTouchObject(touchItem, myBtnBoxDoorObject, false) && myInventoryManager.isItemSelected(ITEM_KEY_ID)){
                AudioManager.playEff(GlobalRes.EFF_KEY);
                myInventoryManager.removeItem(ITEM_KEY_ID);
                MoveController.rotateTo(myBtnBoxDoorObject, myBtnBoxDoorObject.transform.localEulerAngles + new Vector3(0, 160, 0), 0.5f, true, this, "openBoxDoorDone");
                AudioManager.playEff(GlobalRes.EFF_SAFE_OPEN);
            }else if(hasTouchObject(touchItem, myBtnObject, false) && myCanTouchButton){
                myIsEnableTouch = false;
                myMagnetOn = !myMagnetOn;
                if(!myMagnetObject.activeSelf){
                    myMagnetObject.SetActive(true);
                    AudioManager.playEff(GlobalRes.EFF_MECHANIC);
                }
                if(myMagnetOn){
                    myBtn.switchOn(true);
                }else{
                    myBtn.switchOff(true);
                }
                Util.delayCallback(gameObject, "buttonAnimeDone", 0.5f);
            }else if(myIsDoorOpened && touchItem.gameObject == myExitTouchObj){
                if(myHasMovedSteelFloor){
                    myIsEnableTouch = false;
                    myCameraControl.zoomToObject(myExitBlockZoomObject.myZoomCamObj, myExitZoomControllerObject, 0.5f);
                    Util.delayCallback(gameObject, "zoomOffExitBlock", 0.7f);
                }else{
                    moveBackSteelFloorDone();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// For a slash on the monster, a whole-object cut plays a hit only when no animation is
    /// running. Otherwise the front guard shows if the monster's local rotation is exactly zero and
    /// that effect is not already on; if not, the side guard shows when it is off. Both guards hide
    /// 0.5 seconds later.
    /// </summary>
    public override void slashTrigger(List<SlashObject> slashObjectList){
        if(myGameStatus == GAME_STATUS_START){
            for(int i = 0;i < slashObjectList.Count;i++){
                if(slashObjectList[i].myTargetObject == myMonsterObject){
                    if(isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation()){
                        myMonster.runAnimation(gameObject, Monster.ANIME_HIT_SP, null);
                    }else if(myMonsterObject.transform.localEulerAngles == Vector3.zero && !myGuardEffectFrontObject.activeSelf){
                        myGuardEffectFrontObject.SetActive(true);
                        Util.delayCallback(gameObject, "hideGuardEffect", 0.5f);
                        AudioManager.playEff(GlobalRes.EFF_SWORD_BLOCK);
                    }else if(!myGuardEffectRightObject.activeSelf){
                        myGuardEffectRightObject.SetActive(true);
                        Util.delayCallback(gameObject, "hideGuardEffect", 0.5f);
                        AudioManager.playEff(GlobalRes.EFF_SWORD_BLOCK);
                    }
                }
            }
        }
    }

    private void playMonsterMagnetUpSound(){
        AudioManager.playEff(GlobalRes.EFF_DEVIL_HIT_1);
    }

    /// <summary>
    /// Plays the water sound and schedules itself again every 8 seconds. The chain stops at the
    /// first call made after the water is off or the status leaves START and CAN_END.
    /// </summary>
    private void playWaterSound(){
        if(myIsPouringWater){
            if(myGameStatus == GAME_STATUS_START || myGameStatus == GAME_STATUS_CAN_END){
                AudioManager.playEff(GlobalRes.EFF_WATER);
                Util.delayCallback(gameObject, "playWaterSound", 8f);
            }
        }
    }

    private void hideGuardEffect(){
        myGuardEffectFrontObject.SetActive(false);
        myGuardEffectRightObject.SetActive(false);
    }

    /// <summary>
    /// Snaps the lifted monster to the magnet's x at height 2.9, which isAttractingMonster counts
    /// as held, and then turns touch back on.
    /// </summary>
    private void monsterMagnetUp(){
        MoveController.moveTo(myMonsterObject, new Vector3(myMagnetObject.transform.position.x, 2.9f, myMonsterObject.transform.position.z), 0.2f, false, this, "enableTouch");
    }

    private void monsterMagnetUpDone(){
        myMonster.runAnimation(gameObject, Monster.ANIME_MAGNET_IDLE, null);
    }

    /// <summary>
    /// Turns a fitted pipe wheel into the wheel item. The pipe's wheel is hidden and the item's
    /// scene object is placed at its position and rotation before it is collected, so it appears to
    /// come off the pipe. Clearing the selection deselects the wrench.
    /// </summary>
    private void getWheelItem(GameObject targetGameObject){
        myInventoryManager.unselectAllItems();
        targetGameObject.SetActive(false);
        myWheelItem.myTargetObject.transform.position = targetGameObject.transform.position;
        myWheelItem.myTargetObject.transform.rotation = targetGameObject.transform.rotation;
        myWheelItem.myTargetObject.SetActive(true);
        myWheelItem.getItem();
    }

    /// <summary>
    /// Turns touch back on, hides the exit zoom controller and lets the next exit tap end the
    /// stage.
    /// </summary>
    private void moveBackSteelFloorDone(){
        myIsEnableTouch = true;
        myExitZoomControllerObject.SetActive(false);
        myGameStatus = GAME_STATUS_CAN_END;
    }
    /* ------------------------------------------------*/
    /* -------------------Delay Function ---------------*/
    /* ------------------------------------------------*/
    private void rotateWheelADone(){
        // The first pipe A turn plays a scripted sequence. The view returns to the start point,
        // the floor slides, and a grounded monster turns and runs scared to x 5.5. Later turns
        // shift the floor at once and place a grounded, unfallen monster either at x 5.5 facing
        // away or at x 0 facing front. Touch returns after 2 seconds.
        if(myHasFirstMovedBackSteelFloor){
            myHasFirstMovedBackSteelFloor = false;
            myGameControl.backToStartPoint();
            Util.delayCallback(gameObject, "moveSteelFloor", 0.5f);
            if(!isAttractingMonster()){
                myIsMonsterFaceFront = false;
                myMonster.changeEmotion(Monster.EMOTION_SCARED, true);
                MoveController.rotateAround(myMonsterObject, Vector3.down, 90f, 0.2f);
                Util.delayCallback(gameObject, "moveMonster", 0.5f);
            }
        }else{
            AudioManager.playEff(GlobalRes.EFF_MECHANIC);
            if(myHasMovedSteelFloor){
                // The floor position is kept in step with myHasMovedSteelFloor: +15.2 along x when
                // shifted, back by 15.2 when not.
                mySteelFloorObject.transform.position = mySteelFloorObject.transform.position + new Vector3(15.2f, 0, 0);
            }else{
                mySteelFloorObject.transform.position = mySteelFloorObject.transform.position - new Vector3(15.2f, 0, 0);
            }
            if(!isAttractingMonster() && !myIsFallMonster){
                if(myHasMovedSteelFloor){
                    AudioManager.playEff(GlobalRes.EFF_DEVIL_SCREAM_2);
                    myMonster.runAnimation(gameObject, Monster.ANIME_SCARED, null);
                    myMonsterObject.transform.position = new Vector3(5.5f, myMonsterObject.transform.position.y, myMonsterObject.transform.position.z);
                    MoveController.rotateAround(myMonsterObject, Vector3.down, 90f, 0.01f);
                    myIsMonsterFaceFront = false;
                }else{
                    myMonster.setIsFaceFixed(false);
                    myMonster.runAnimation(gameObject, Monster.ANIME_IDLE, null, 0, true);
                    myMonster.setLoopIdleAnimation(true);
                    myMonsterObject.transform.position = new Vector3(0, myMonsterObject.transform.position.y, myMonsterObject.transform.position.z);
                    MoveController.rotateAround(myMonsterObject, Vector3.up, 90f, 0.01f);
                    myIsMonsterFaceFront = true;
                }
            }
            Util.delayCallback(gameObject, "enableTouch", 2f);
        }
    }

    /// <summary>
    /// Moves the monster to x 5.5 over 0.8 seconds; runMonsterDone then plays the scared animation.
    /// </summary>
    private void moveMonster(){
        AudioManager.playEff(GlobalRes.EFF_DEVIL_SCREAM_2);
        MoveController.moveTo(myMonsterObject, new Vector3(5.5f, myMonsterObject.transform.position.y, myMonsterObject.transform.position.z), 0.8f, false, this, "runMonsterDone");
    }

    private void moveMonsterDone(){
        myMonster.runAnimation(gameObject, Monster.ANIME_RUN, null, 0, true);
        Util.delayCallback(gameObject, "runMonsterDone", 0.5f);
    }

    private void runMonsterDone(){
        myMonster.runAnimation(gameObject, Monster.ANIME_SCARED, null);
    }

    /// <summary>
    /// First floor shift: the game view rotates 30 degrees while the floor slides 15.2 along x over
    /// 2 seconds. Touch returns when the slide ends.
    /// </summary>
    private void moveSteelFloor(){
        AudioManager.playEff(GlobalRes.EFF_MECHANIC);
        MoveController.rotateAround(myGameControl.gameObject, Vector3.down, 30f, 1.5f);
        MoveController.moveTo(mySteelFloorObject, mySteelFloorObject.transform.position + new Vector3(15.2f, 0, 0), 2, false, this, "enableTouch");
    }

    /// <summary>
    /// Slides the floor back 15.2 along x over 2 seconds and then lets the stage end.
    /// </summary>
    private void moveBackSteelFloor(){
        AudioManager.playEff(GlobalRes.EFF_MECHANIC);
        MoveController.moveTo(mySteelFloorObject, mySteelFloorObject.transform.position - new Vector3(15.2f, 0, 0), 2, false, this, "moveBackSteelFloorDone");
    }

    /// <summary>
    /// The first pipe B turn enables the key, zooms to pipe B's view and, after the 0.5 second
    /// camera move, runs moveKeyAndCamera. Later turns start the water sound when flow begins,
    /// match the water effect to the flag and turn touch back on.
    /// </summary>
    private void rotateWheelBDone(){
        if(!myCanTouchKey){
            myCanTouchKey = true;
            myCameraControl.moveToCameraObject(myWheelBNormalZoomObj.myZoomCamObj, myWheelBNormalZoomObj.gameObject, 0.5f);
            Util.delayCallback(gameObject, "moveKeyAndCamera", 0.5f);
        }else{
            if(myIsPouringWater){
                playWaterSound();
            }
            myPipeCWaterEffectObject.SetActive(myIsPouringWater);
            myIsEnableTouch = true;
        }
    }

    /// <summary>
    /// Starts the water, returns the camera at once, aligns the game view with the rotation of pipe
    /// B's zoom controller, and lowers the key 2.22 units over 0.8 seconds before touch comes back.
    /// </summary>
    private void moveKeyAndCamera(){
        playWaterSound();
        myPipeCWaterEffectObject.SetActive(myIsPouringWater);
        myCameraControl.backToNormal(0);
        myGameControl.transform.eulerAngles = myWheelBNormalZoomObj.gameObject.transform.eulerAngles;
        MoveController.moveTo(myKeyItem.myTargetObject, myKeyItem.myTargetObject.transform.position - new Vector3(0, 2.22f, 0), 0.8f, false, this, "enableTouch");
    }

    private void openBoxDoorDone(){
        myCanTouchButton = true;
    }

    /// <summary>
    /// Applies a button press once its animation ends. With power on and the monster within 1.25 of
    /// the magnet's x, the monster is held at the magnet's x and height 2.9. With power off and the
    /// monster held, it falls into the gap when the floor is shifted and the magnet's x is at most
    /// 2.65. For example, a magnet at x 2.0 drops it into the gap, while one at x 4.0 lands it at x
    /// 5.5.
    /// </summary>
    private void buttonAnimeDone(){
        if(myIsFallMonster){
            myIsEnableTouch = true;
            return;
        }
        if(myMagnetOn){
            if(myMagnetObject.transform.position.x - 1.25f <= myMonsterObject.transform.position.x){
                if(myMonsterObject.transform.position.x <= myMagnetObject.transform.position.x + 1.25f){
                    myMonsterObject.transform.position = new Vector3(myMagnetObject.transform.position.x, 2.9f, myMonsterObject.transform.position.z);
                    myMonster.changeEmotion(Monster.EMOTION_OOPS, true);
                    AudioManager.playEff(GlobalRes.EFF_DEVIL_HIT_1);
                    myMonster.runAnimation(gameObject, Monster.ANIME_MAGNET_IDLE, null);
                }
            }
        }else if(isAttractingMonster()){
            if(myHasMovedSteelFloor){
                if(myMagnetObject.transform.position.x <= 2.65f){
                    myCameraControl.backToNormal(0.5f);
                    Util.delayCallback(gameObject, "moveCameraToMonster", 0.5f);
                    // Returns without turning touch on; the fall chain ends in openDoor, whose
                    // callback turns it back on.
                    return;
                }
            }
            // Otherwise the monster lands at y 0, at x 5.5 if the floor is shifted or at x 0 if
            // not. It is turned only when its facing differs from the one needed there.
            if(myHasMovedSteelFloor){
                AudioManager.playEff(GlobalRes.EFF_DEVIL_SCREAM_2);
                myMonster.runAnimation(gameObject, Monster.ANIME_SCARED, null);
                myMonsterObject.transform.position = new Vector3(5.5f, 0, myMonsterObject.transform.position.z);
                if(myIsMonsterFaceFront){
                    MoveController.rotateAround(myMonsterObject, Vector3.down, 90f, 0.01f);
                }
                myIsMonsterFaceFront = false;
            }else{
                myMonster.setIsFaceFixed(false);
                myMonster.runAnimation(gameObject, Monster.ANIME_IDLE, null, 0, true);
                myMonster.setLoopIdleAnimation(true);
                myMonsterObject.transform.position = new Vector3(0, 0, myMonsterObject.transform.position.z);
                if(!myIsMonsterFaceFront){
                    MoveController.rotateAround(myMonsterObject, Vector3.up, 90f, 0.01f);
                }
                myIsMonsterFaceFront = true;
            }
        }
        myIsEnableTouch = true;
    }

    private void moveCameraToMonster(){
        // Pans to the monster and then calls fallMonster.
        myGameControl.panToGameObject(myMonsterObject, 0.5f, this, "fallMonster");
    }

    /// <summary>
    /// Marks the monster as fallen, drops it straight down to y -5.5 under the magnet, and then
    /// shows steam at its x.
    /// </summary>
    private void fallMonster(){
        myIsFallMonster = true;
        myMonster.runAnimation(gameObject, Monster.ANIME_FALL2, null, 0, true);
        myMonster.changeEmotion(Monster.EMOTION_SCARED, true);
        MoveController.moveTo(myMonsterObject, new Vector3(myMagnetObject.transform.position.x, -5.5f, myMonsterObject.transform.position.z), 0.8f, false, this, "playSteamEffect");
    }

    private void playSteamEffect(){
        AudioManager.playEff(GlobalRes.EFF_STEAM_HOT);
        mySteamEffectObject.transform.position = new Vector3(myMonsterObject.transform.position.x, mySteamEffectObject.transform.position.y, mySteamEffectObject.transform.position.z);
        mySteamEffectObject.SetActive(true);
        Util.delayCallback(gameObject, "openDoor", 0.5f);
    }

    /// <summary>
    /// Turns off looping on every steam particle system so the effect dies out. It then opens the
    /// door, with touch returning when that finishes, shows the exit zoom controller and resets the
    /// view. The status stays START, so the exit tap is handled by the myIsDoorOpened branch.
    /// </summary>
    private void openDoor(){
        ParticleSystem[] steamParticles = mySteamEffectObject.GetComponentsInChildren<ParticleSystem>();
        for(int i = 0;i < steamParticles.Length;i++){
            steamParticles[i].loop = false;
        }
        myIsDoorOpened = true;
        myExitZoomControllerObject.SetActive(true);
        openDoor(myDoorGameObj, "enableTouch");
        myGameControl.backToStartPoint();
    }
    /* ------------------------------------------------*/
    private bool isAttractingMonster(){
        // The monster stands at y 0 on the floor, sits at 2.9 when held and ends at -5.5 after the
        // fall, so any height above 0 counts as held.
        return myMonsterObject.transform.position.y > 0;
    }

    /// <summary>
    /// Backs the camera out of the blocked-exit view; touch returns 0.5 seconds later.
    /// </summary>
    private void zoomOffExitBlock(){
        myCameraControl.back(0.5f);
        Util.delayCallback(gameObject, "enableTouch", 0.5f);
    }

    private void enableTouch(){
        myIsEnableTouch = true;
    }
}
