/*
 * Runs a rocket-launch puzzle stage. The player picks up a red key and a rock, breaks the window
 * with the selected rock to reach a blue key, and puts both keys into the launch panel, then turns
 * them together to open its lid. Touch handlers change flags such as the inserted, rotating and
 * lid states. Animations started through MoveController, Util.delayCallback and Util.runAnimation
 * name a method of this class to call when done, and that method carries the chain on. Pressing
 * the main button under the open lid launches the rocket, and the finished launch opens the door
 * so an exit touch can end the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stage008 : StageManager {
  Drawer myDrawer;
  Monster myMonster;

  Item myRedKeyItem;
  Item myRockItem;
  Item myBlueKeyItem;

  /// <summary>
  /// Ids passed to setItem and used to check, select and remove the matching items in the
  /// inventory.
  /// </summary>
  readonly int ITEM_RED_KEY_ID = 1;
  readonly int ITEM_ROCK_ID = 2;
  readonly int ITEM_BLUE_KEY_ID = 3;

  /// <summary>
  /// Set when the rock breaks the window; the blue key can only be picked up after that.
  /// </summary>
  bool myIsWindowBroken = false;

  GameObject myWindowObject;
  GameObject myBgObject;
  GameObject myBotFullGlassObject;
  GameObject myBotBreakGlassObject;
  GameObject myPanelObject;
  GameObject myRedKeyHoleObject;
  GameObject myBlueKeyHoleObject;
  GameObject myPanelRedKeyObject;
  GameObject myPanelBlueKeyObject;
  GameObject myPanelLidObject;
  GameObject myMainBtnObject;

  /// <summary>
  /// Seconds since the touch that started the first key turn. It grows in process and is compared
  /// with 0.3 in onStageTouchesBegin.
  /// </summary>
  float myKeyRotateDifferenceTime;
  bool myIsRedKeyInserted = false;
  bool myIsBlueKeyInserted = false;
  bool myIsRedKeyRotating = false;
  bool myIsBlueKeyRotating = false;
  /// <summary>
  /// Guards the lid rotation so only the first of the two key-turn callbacks starts it.
  /// </summary>
  bool myIsLidOpening = false;
  /// <summary>
  /// Set once both keys turn close enough in time. Nothing here clears it, so every later end of a
  /// key turn takes the lid branch.
  /// </summary>
  bool myCanOpenLid = false;
  bool myIsPanelLidOpened = false;
  bool myIsbuttonClicked = false;

  GameObject myRocketObject;
  GameObject myRocketFlameEffectObject;
  Clock myClock;

  public Stage008 () : base () {
  }

  public override void stageSetup() {
    // Multi-touch lets both key holes be touched at once, and onStageTouchesBegin walks every
    // touch point.
    StageManager.getInstance().myIsEnableMultiTouch = true;
    myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
    myDrawer.init();
    myMonster = GameObject.Find("Monster").GetComponent<Monster>();
    myRedKeyItem = setItem("RedKey", ITEM_RED_KEY_ID);
    myRockItem = setItem("Rock", ITEM_ROCK_ID);
    myBlueKeyItem = setItem("BlueKey", ITEM_BLUE_KEY_ID);
    
    myPanelRedKeyObject = GameObject.Find("s01-key-a01");
    myPanelBlueKeyObject = GameObject.Find("s01-key-b01");
    myPanelLidObject = GameObject.Find("Lid");
    // The panel keys stay hidden until they are inserted.
    myPanelRedKeyObject.SetActive(false);
    myPanelBlueKeyObject.SetActive(false);

    myWindowObject = GameObject.Find("Window");
    myBgObject = myWindowObject.transform.FindChild("s01-bg02").transform.gameObject;
    myBotFullGlassObject = GameObject.Find("BottomGlass");
    myBotBreakGlassObject = GameObject.Find("s01-glass-b");
    // The broken glass stays hidden until the rock breaks the window.
    myBotBreakGlassObject.SetActive(false);

    myPanelObject = GameObject.Find("LaunchPanel");
    myRedKeyHoleObject = GameObject.Find("RedKeyHole");
    myBlueKeyHoleObject = GameObject.Find("BlueKeyHole");

    myMainBtnObject = GameObject.Find("MainButton");
    
    myRocketObject = GameObject.Find("Rocket");
    // Every rocket clip is set to play once, so the launch animation stops at its end instead of
    // repeating.
    foreach (AnimationState myState in myRocketObject.animation) {
      myState.wrapMode = WrapMode.Once;
    }
    myRocketFlameEffectObject = GameObject.Find("rocket flame effect");
    // The flame effect stays off until launchRocket turns it on.
    myRocketFlameEffectObject.SetActive(false);
    myClock = GameObject.Find("Clock").GetComponent<Clock>();
    myClock.init(this);
    myClock.setTime(DateTime.Now.Hour, DateTime.Now.Minute);
  }

  public override void process() {
    myDrawer.process();
    // The clock follows the wall-clock time on every frame.
    myClock.setTime(DateTime.Now.Hour, DateTime.Now.Minute);
    myKeyRotateDifferenceTime += Time.deltaTime;
  }

  public override bool onStageTouchesBegin(List<Vector3> touchesPoint) {
    List<GameObject> myTouchItemList = new List<GameObject>();
    bool myTouchConsumed = false;
    for (int i = 0; i < touchesPoint.Count; ++i) {
      myTouchItemList.Add(getTouchItem(touchesPoint[i]));
    }

    // The timer is zeroed only while both keys are idle and the lid is closed, so a second touch
    // during the first key's turn does not restart it.
    if (!myIsRedKeyRotating && !myIsBlueKeyRotating && !myIsPanelLidOpened) {
      myKeyRotateDifferenceTime = 0.0f;
    }

    for (int i = 0; i < touchesPoint.Count; ++i) {
      if (myTouchItemList[i] != null) {
        // A key in its hole turns 180 degrees over 0.3 s, then redKeyRotateDone runs. The
        // not-rotating test stops a key that is turning or turning back from starting again.
        if (hasTouchObject(myTouchItemList[i], myRedKeyHoleObject) && myIsRedKeyInserted && !myIsRedKeyRotating) {
          myIsRedKeyRotating = true;
          MoveController.rotateAround(myPanelRedKeyObject, Vector3.left, 180, 0.3f, this, "redKeyRotateDone");
          AudioManager.playEff(GlobalRes.EFF_KEY);
          myTouchConsumed = true;
        }

        if (hasTouchObject(myTouchItemList[i], myBlueKeyHoleObject) && myIsBlueKeyInserted && !myIsBlueKeyRotating) {
          Debug.Log("Start Rotate Blue Key");
          myIsBlueKeyRotating = true;
          // The blue key turns about the opposite axis to the red one.
          MoveController.rotateAround(myPanelBlueKeyObject, Vector3.right, 180, 0.3f, this, "blueKeyRotateDone");
          AudioManager.playEff(GlobalRes.EFF_KEY);
          myTouchConsumed = true;
        }
      }
    }

    // Both keys count as turned together only if they are rotating and the timer has run under 0.3
    // s, before the first key's turn ends and is judged. The timer is zeroed on any touch while no
    // key is rotating, so it measures from the touch that started the first key.
    if (myIsRedKeyRotating && myIsBlueKeyRotating && myKeyRotateDifferenceTime < 0.3f) {
      myCanOpenLid = true;
    }

    return !myTouchConsumed;
  }

  /// <summary>
  /// Runs when the red key finishes its turn. Example: red touched at 0 s and blue at 0.2 s sets
  /// myCanOpenLid, so at 0.3 s this turns the lid to -130 degrees over 1 s. If blue came at 0.35 s
  /// the flag would still be false, so red turns back and stays marked rotating until
  /// redKeyResetDone, and both keys must be touched again.
  /// </summary>
  void redKeyRotateDone() {
    if (myCanOpenLid) {
      if (!myIsLidOpening) {
        myIsLidOpening = true;
        MoveController.rotateTo(myPanelLidObject, new Vector3(-130, 0, 0), 1.0f, true, this, "openLidDone");
      }
    }
    else {
      // Turns back about the opposite axis, undoing the 180-degree turn. The rotating flag clears
      // only when this finishes.
      MoveController.rotateAround(myPanelRedKeyObject, Vector3.right, 180, 0.3f, this, "redKeyResetDone");
    }
  }

  /// <summary>
  /// Mirrors redKeyRotateDone for the blue key. Whichever key finishes first opens the lid; the
  /// other's callback finds myIsLidOpening set and leaves both keys turned.
  /// </summary>
  void blueKeyRotateDone() {
    if (myCanOpenLid) {
      if (!myIsLidOpening) {
        myIsLidOpening = true;
        MoveController.rotateTo(myPanelLidObject, new Vector3(-130, 0, 0), 1.0f, true, this, "openLidDone");
      }
    }
    else {
      MoveController.rotateAround(myPanelBlueKeyObject, Vector3.left, 180, 0.3f, this, "blueKeyResetDone");
    }
  }

  void redKeyResetDone() {
    myIsRedKeyRotating = false;
  }

  void blueKeyResetDone() {
    myIsBlueKeyRotating = false;
  }

  /// <summary>
  /// Once the lid is open, the main button responds and onStageTouchesBegin stops zeroing the
  /// timer.
  /// </summary>
  void openLidDone() {
    myIsPanelLidOpened = true;
  }

  public override bool onStageTouchesMoving(List<Vector3> touchesPoint) {
    return true;
  }

  public override bool onStageTouchesEnd(List<Vector3> touchesPoint) {
    // On every touch end, before the hit test below, the window's TouchController child is made
    // active only if the rock is selected.
    if (myInventoryManager.isItemSelected(ITEM_ROCK_ID)) {
      myWindowObject.transform.FindChild("TouchController").gameObject.SetActive(true);
    }
    else {
      myWindowObject.transform.FindChild("TouchController").gameObject.SetActive(false);
    }

    List<GameObject> myTouchObjectList = new List<GameObject>();
    for (int i = 0; i < touchesPoint.Count; ++i) {
      myTouchObjectList.Add(getTouchItem(touchesPoint[i]));
    }
    // Only the first touch point is tested. Each matched case does one action and returns false.
    if (myTouchObjectList[0] != null) {
      if (myGameStatus == GAME_STATUS_START) {
        if (hasTouchObject(myTouchObjectList[0], myRedKeyItem) && !myRedKeyItem.getIsGetItem()) {
          myRedKeyItem.getItem();
          return false;
        }
        if (hasTouchObject(myTouchObjectList[0], myRockItem) && !myRockItem.getIsGetItem()) {
          myRockItem.getItem();
          return false;
        }

        // Breaking the window uses up the rock, swaps the background and the whole bottom glass
        // for the broken glass, and plays the break animation.
        if (hasTouchObject(myTouchObjectList[0], myWindowObject) && !myIsWindowBroken && myInventoryManager.isItemSelected(ITEM_ROCK_ID)) {
          myInventoryManager.removeItem(ITEM_ROCK_ID);
          myIsWindowBroken = true;
          myBgObject.SetActive(false);
          myBotFullGlassObject.SetActive(false);
          myBotBreakGlassObject.SetActive(true);
          myWindowObject.animation.Play("s01-glass-b-break");
          AudioManager.playEff(GlobalRes.EFF_GLASS_BREAK);
          return false;
        }

        if (myIsWindowBroken && hasTouchObject(myTouchObjectList[0], myBlueKeyItem) && !myBlueKeyItem.getIsGetItem()) {
          myBlueKeyItem.getItem();
          return false;
        }

        // Inserting removes the red key from the inventory and blocks stage touches until
        // insertRedKey's move, delayed 0.3 s, ends in enableTouch. The inserted flag is set at
        // once, so from now on the hole can be turned in onStageTouchesBegin.
        if (hasTouchObject(myTouchObjectList[0], myRedKeyHoleObject) && myInventoryManager.isItemSelected(ITEM_RED_KEY_ID)) {
          myIsEnableTouch = false;
          myInventoryManager.removeItem(ITEM_RED_KEY_ID);
          Util.delayCallback(this.gameObject, "playKeyInsertSound", 0.3f);
          myIsRedKeyInserted = true;
          myPanelRedKeyObject.SetActive(true);
          Util.delayCallback(this.gameObject, "insertRedKey", 0.3f);
          return false;
        }

        if (hasTouchObject(myTouchObjectList[0], myBlueKeyHoleObject) && myInventoryManager.isItemSelected(ITEM_BLUE_KEY_ID)) {
          myIsEnableTouch = false;
          myInventoryManager.removeItem(ITEM_BLUE_KEY_ID);
          Util.delayCallback(this.gameObject, "playKeyInsertSound", 0.3f);
          myIsBlueKeyInserted = true;
          myPanelBlueKeyObject.SetActive(true);
          Util.delayCallback(this.gameObject, "insertBlueKey", 0.3f);
          return false;
        }

        // The button reacts once, and only after the lid is open. Its press move ends in
        // buttonLightOn, which leads into the launch.
        if (hasTouchObject(myTouchObjectList[0], myMainBtnObject) && myIsPanelLidOpened && !myIsbuttonClicked) {
          MoveController.moveTo(myMainBtnObject, new Vector3(10, 2.17f, -13.45f), 0.3f, true, this, "buttonLightOn");
          AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
          myIsbuttonClicked = true;
          return false;
        }
      }
      else if (myGameStatus == GAME_STATUS_CAN_END) {
        // After the door opens, touching the exit object ends the game unless an item is zoomed.
        if (myTouchObjectList[0] == myExitTouchObj && !myIsZoomItem) {
          goToExitAndEndGame();
          return false;
        }
      }
    }
    return true;
  }

  void playKeyInsertSound() {
    AudioManager.playEff(GlobalRes.EFF_KEY_INSERT);
  }

  /// <summary>
  /// Calls setMeshRenderer with 1 on the button's renderer, then starts zoomToRocket 0.2 s later.
  /// </summary>
  void buttonLightOn() {
    setMeshRenderer(myMainBtnObject.GetComponent<MeshRenderer>(), 1);
    Util.delayCallback(this.gameObject, "zoomToRocket", 0.2f);
  }

  void insertRedKey() {
    MoveController.moveTo(myPanelRedKeyObject, new Vector3(0.8f, -0.09f, 2.07f), 0.5f, true, this, "enableTouch");
  }

  void insertBlueKey() {
    MoveController.moveTo(myPanelBlueKeyObject, new Vector3(-0.8f, -0.09f, 2.07f), 0.5f, true, this, "enableTouch");
  }

  void enableTouch() {
    myIsEnableTouch = true;
  }

  /// <summary>
  /// Slashing an object whose parent's name contains Rocket only plays a blocked sound and changes
  /// no state.
  /// </summary>
  public override void slashTrigger(List<SlashObject> slashObjectList) {
    if (myGameStatus == GAME_STATUS_START) {
      for (int i = 0; i < slashObjectList.Count; ++i) {
        if (slashObjectList[i].gameObject.transform.parent != null && slashObjectList[i].gameObject.transform.parent.name.Contains("Rocket")) {
          AudioManager.playEff(GlobalRes.EFF_SWORD_BLOCK);
        }
      }
    }
  }

  /// <summary>
  /// Looping is turned off so the flame particles end instead of repeating; then the door opens.
  /// </summary>
  void rocketLaunched() {
    ParticleSystem[] myParticleSystemList = myRocketFlameEffectObject.GetComponentsInChildren<ParticleSystem>();
    for (int i = 0; i < myParticleSystemList.Length; ++i) {
      myParticleSystemList[i].loop = false;
    }
    openDoor(myDoorGameObj, "openDoorDone");
  }

  void openDoorDone() {
    myGameStatus = GAME_STATUS_CAN_END;
  }

  /// <summary>
  /// Timeline from here: launch after 1 s, the monster's wave and laugh at 3.5 s, and the game BGM
  /// back in place of the rocket BGM after 22 s.
  /// </summary>
  void zoomToRocket() {
    myGameControl.backToStartPoint();
    Util.delayCallback(this.gameObject, "launchRocket", 1);

    AudioManager.stopBGM(false, 0f);
    AudioManager.playBGM(GlobalRes.BGM_ROCKET);
    Util.delayCallback(this.gameObject, "switchBGM", 22);

    myMonster.runAnimation(this.gameObject, Monster.ANIME_IDLE, null, 0);
    Util.delayCallback(this.gameObject, "wave", 3.5f);
    Util.delayCallback(this.gameObject, "playLaughSound", 3.5f);
  }

  void playRocketfireEff() {
    AudioManager.playEff(GlobalRes.EFF_ROCKET_FIRE);
  }

  void switchBGM() {
    // The BGM swap is skipped if the status is neither START nor CAN_END when the 22 s delay
    // fires.
    if (myGameStatus == GAME_STATUS_START || myGameStatus == GAME_STATUS_CAN_END) {
      AudioManager.stopBGM(true, 0.5f);
      AudioManager.playBGM(GlobalRes.BGM_GAME);
    }
  }

  void playLaughSound() {
    AudioManager.playEff(GlobalRes.EFF_DEVIL_LAUGH_LONG);
  }

  void wave() {
    myMonster.runAnimation(this.gameObject, Monster.ANIME_WAVE, "wave");
    myMonster.changeEmotion(Monster.EMOTION_EVIL, true);
  }

  /// <summary>
  /// Plays the fire sound after 0.5 s, turns the flame on and runs the launch clip at half speed;
  /// rocketLaunched runs when the clip ends.
  /// </summary>
  void launchRocket() {
    Util.delayCallback(this.gameObject, "playRocketfireEff", 0.5f);
    myRocketFlameEffectObject.SetActive(true);
    myRocketObject.animation["s01-rocket-a01-launch"].speed = 0.5f;
    Util.runAnimation(this.gameObject, myRocketObject.animation, "s01-rocket-a01-launch", "rocketLaunched");
  }
}
