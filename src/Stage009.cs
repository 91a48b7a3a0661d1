/*
 * Runs a clock puzzle stage. Three clocks show the time two hours ago, a preset time and two hours
 * ahead, and the player drags the middle clock to the real current time. A match within a minute
 * brings out a gift that shakes at random intervals until it is slashed open, which drops the
 * hidden monster into view. Slashing the monster plays its death, then the door opens and an exit
 * touch can end the game. Touch events go to the middle clock, and timed steps chain through
 * Util.delayCallback and animation callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Stage009 : StageManager {
  GameObject myMonsterObject;
  GameObject myGiftGameObject;
  GameObject myGiftSlashControllerGameObject;

  Monster myMonster;
  bool myIsGiftOpened = false;
  bool myHasKilledMonster = false;
  
  Clock myClockPast;
  Clock myClockPresent;
  Clock myClockFuture;

  bool myHasStartedTicking = false;

  public Stage009 () : base () {
  }

  public override void stageSetup() {
    // Move checking stays off until the clock is solved and the gift appears.
    myIsEnableTouchMoveChecking = false;
    myMonsterObject = GameObject.Find("Monster");
    // The monster is lifted 15 units out of view; slashing the gift open moves it back down by the
    // same amount.
    myMonsterObject.transform.position = myMonsterObject.transform.position + new Vector3(0, 15, 0);
    myGiftGameObject = GameObject.Find(GlobalRes.PREFAB_GIFT_NAME);
    myGiftSlashControllerGameObject = myGiftGameObject.transform.FindChild("SlashController").gameObject;
    myGiftGameObject.SetActive(false);
    foreach (AnimationState myState in myGiftGameObject.animation) {
      // Every gift clip is set to play once, so the open animation ends instead of repeating.
      myState.wrapMode = WrapMode.Once;
    }
    myMonster = myMonsterObject.GetComponent<Monster>();

    myClockPast = GameObject.Find("Clock01").GetComponent<Clock>();
    myClockPast.init(this);
    myClockPast.setTime(DateTime.Now.Hour - 2, DateTime.Now.Minute);
    myClockPresent = GameObject.Find("Clock02").GetComponent<Clock>();
    myClockPresent.init(this);
    // The dragged clock starts at 6:00 when the hour mod 12 is 11, 0 or 1, and at 12:00 otherwise.
    // This puts it at least an hour from the current time on the dial; for example 10:59 against
    // 12:00 is 61 minutes.
    myClockPresent.setTime((DateTime.Now.Hour % 12 >= 11 || DateTime.Now.Hour % 12 <= 1) ? 6 : 12, 0);
    myClockPresent.myIsEnableTouch = true;
    myClockFuture = GameObject.Find("Clock03").GetComponent<Clock>();
    myClockFuture.init(this);
    myClockFuture.setTime(DateTime.Now.Hour + 2, DateTime.Now.Minute);
  }

  public override void process() {
    myClockPast.setTime(DateTime.Now.Hour - 2, DateTime.Now.Minute);
    myClockFuture.setTime(DateTime.Now.Hour + 2, DateTime.Now.Minute);
    myClockPresent.process();

    // Starts the once-a-second tick loop on the first frame the status is START; the flag stops a
    // second loop from starting.
    if (myGameStatus == GAME_STATUS_START && !myHasStartedTicking) {
      playClockTickSound();
      myHasStartedTicking = true;
    }
  }

  public override bool onStageTouchBegin(Vector3 touchPoint) {
    GameObject myTouchItem = getTouchItem(touchPoint);
    if (myTouchItem == null) { return true; }

    if (myGameStatus == GAME_STATUS_START) {
      if (myClockPresent.myIsEnableTouch && myClockPresent.onTouchBegin(touchPoint)) {
        return true;
      }
    }
    else if (myGameStatus == GAME_STATUS_CAN_END) {
      if (myTouchItem == myExitTouchObj && !myIsZoomItem) {
        goToExitAndEndGame();
        return false;
      }
    }
    
    return true;
  }

  public override bool onStageTouchMoving(Vector3 touchPoint) {
    if (myGameStatus == GAME_STATUS_START) {
      if (myClockPresent.myIsEnableTouch && myClockPresent.onTouchMoving(touchPoint)) {
        return true;
      }
    }

    return true;
  }

  public override bool onStageTouchEnd(Vector3 touchPoint) {
    if (myGameStatus == GAME_STATUS_START) {
      if (myClockPresent.myIsEnableTouch && myClockPresent.onTouchEnd(touchPoint)) {
        int myTimeDiff = myClockPresent.compareTimeInMin(DateTime.Now.Hour, DateTime.Now.Minute);
        // A set time within a minute of now counts as a match, also across 12 o'clock, where the
        // difference is near ±720: 719 is the clock at 11:59 when it is 12:00, -719 the clock at
        // 12:00 when it is 11:59.
        if ((myTimeDiff >= -1 && myTimeDiff <= 1) || (myTimeDiff >= 719 || myTimeDiff <= -719)) {
          // Once solved, the clock is locked and shows the current time, and the gift is brought
          // out and starts shaking.
          myClockPresent.myIsEnableTouch = false;
          myClockPresent.myShowCurrTime = true;
          myGameControl.backToStartPoint();
          myGiftGameObject.SetActive(true);
          // The int overload of Random.Range leaves out the upper bound, so the shake delay is 1
          // to 4 whole seconds.
          Util.delayCallback(this.gameObject, "shakeGift", UnityEngine.Random.Range(1, 5));
          myIsEnableTouchMoveChecking = true;
          AudioManager.playEff(GlobalRes.EFF_PRESENT_BELL);
        }
        return true;
      }
    }

    return true;
  }

  public override void slashTrigger(List<SlashObject> slashObjectList) {
    if (myGameStatus == GAME_STATUS_START) {
      for (int i = 0; i < slashObjectList.Count; ++i) {
        if (isSlashWholeObject(slashObjectList[i])) {
          // Each target reacts once. The gift opens and the monster moves back into view; the
          // monster plays its die animation, and when that ends the door opens.
          if (slashObjectList[i].myTargetObject == myGiftGameObject && !myIsGiftOpened) {
            myIsGiftOpened = true;
            myMonsterObject.transform.position = myMonsterObject.transform.position - new Vector3(0, 15, 0);
            Util.runAnimation(this.gameObject, myGiftGameObject.animation, GlobalRes.ANIME_GIFT_OPEN, "giftOpenDone");
            AudioManager.playEff(GlobalRes.EFF_PRESENT_OPEN);
          }
          else if (slashObjectList[i].myTargetObject == myMonsterObject && !myHasKilledMonster) {
            myInventoryManager.unselectAllItems();
            myHasKilledMonster = true;
            myMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f);
          }
        }
      }
    }
  }

  /// <summary>
  /// Reschedules itself until the gift is opened, which ends the loop.
  /// </summary>
  void shakeGift() {
    if (!myIsGiftOpened) {
      myGiftGameObject.gameObject.animation.CrossFade(GlobalRes.ANIME_GIFT_SHAKE);
      Util.delayCallback(this.gameObject, "shakeGift", UnityEngine.Random.Range(1, 5));
    }
  }

  void giftOpenDone() {
    // Turns off the gift's SlashController child once the open animation ends.
    myGiftSlashControllerGameObject.SetActive(false);
  }

  void monsterAnimationDone() {
    openDoor(myDoorGameObj, "openDoorDone");
  }

  void openDoorDone() {
    myGameStatus = GAME_STATUS_CAN_END;
  }

  void playClockTickSound() {
    // The loop stops by itself once the status leaves START, for example after the door opens.
    if (myGameStatus == GAME_STATUS_START) {
      AudioManager.playEff(GlobalRes.EFF_CLOCK_TICK);
      Util.delayCallback(this.gameObject, "playClockTickSound", 1.0f);
    }
  }
}
