/*
 * Runs a button-order puzzle stage. The player presses three button panels, each once, and after
 * the third press the order is checked against ANSWER. A wrong order switches every button off for
 * another try. The right order drops an angel onto the monster from StartPos to EndPos, flies it
 * back, opens the door and lets an exit touch end the game. Each press turns stage touch off until
 * its delayed buttonClickDone decides what comes next, and the angel scene is a chain of delayed
 * and move-finished callbacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage010 : StageManager {
  const int TOTAL_BUTTONS = 3;
  const int COLOR_RED = 0;
  const int COLOR_BLUE = 1;
  const int COLOR_GREEN = 2;
  readonly float FALL_TIME = 0.15f;
  readonly float FLY_TIME = 1.5f;
  readonly float STOP_TIME = 4f;
  readonly float APPEAR_DELAY_TIME = 3f;
  /// <summary>
  /// Panel indices in the required order. Index i is the object named ButtonPanel(i+1), so the
  /// order is ButtonPanel3, ButtonPanel1, ButtonPanel2.
  /// </summary>
  readonly int[] ANSWER = { 2, 0, 1 };

  GameObject myMonsterObject;
  GameObject myMonsterAngelObject;
  GameObject myBloodEffectObject;
  GameObject myDeadEffectObject;
  GameObject myAngelLightEffectObject;

  GameObject[] myButtonObjectList = new GameObject[TOTAL_BUTTONS];
  ButtonPanelA[] myButtonList = new ButtonPanelA[TOTAL_BUTTONS];

  /// <summary>
  /// Which panels are pressed, and their indices in press order. myPressButtonIndex counts presses
  /// and is the next slot in myAnswer; the one-press-per-panel check keeps it at most
  /// TOTAL_BUTTONS.
  /// </summary>
  bool[] myHasPressButtonList = new bool[TOTAL_BUTTONS];
  int[] myAnswer = new int[TOTAL_BUTTONS];
  int myPressButtonIndex;
  
  Monster myMonster;
  Angel myAngel;

  bool myHasFallMonsterAngel = false;
  Vector3 myMonsterAngelStartPos;
  Vector3 myMonsterAngelEndPos;

  public Stage010 () : base () {
  }

  public override void stageSetup() {
    myMonsterObject = GameObject.Find("Monster");
    myMonsterAngelObject = GameObject.Find("Angel");
    myBloodEffectObject = myMonsterObject.transform.FindChild("blood splash effect").gameObject;
    myDeadEffectObject = myMonsterObject.transform.FindChild("devil dead effect").gameObject;
    myAngelLightEffectObject = GameObject.Find("heaven light effect");

    myMonster = myMonsterObject.GetComponent<Monster>();
    myAngel = myMonsterAngelObject.GetComponent<Angel>();

    for (int i = 0; i < TOTAL_BUTTONS; ++i) {
      myButtonObjectList[i] = GameObject.Find("ButtonPanel" + (i + 1));
      myHasPressButtonList[i] = false;
      myButtonList[i] = myButtonObjectList[i].GetComponent<ButtonPanelA>();
      myButtonList[i].init(i);
    }

    // Unparented so that later scaling of the monster does not scale the blood effect.
    myBloodEffectObject.transform.parent = null;
    myAngelLightEffectObject.SetActive(false);
    myMonsterAngelStartPos = myMonsterAngelObject.transform.FindChild("StartPos").position;
    myMonsterAngelEndPos = myMonsterAngelObject.transform.FindChild("EndPos").position;
    // The angel waits out of view at StartPos until the right order is pressed.
    myMonsterAngelObject.transform.position = myMonsterAngelStartPos;
  }

  public override void process() {
    
  }

  public override bool onStageTouchBegin(Vector3 touchPoint) {
    return true;
  }

  public override bool onStageTouchMoving(Vector3 touchPoint) {
    return true;
  }

  public override bool onStageTouchEnd(Vector3 touchPoint) {
    GameObject myTouchItem = getTouchItem(touchPoint);
    if (myTouchItem == null) { return true; }
    
    if (myGameStatus == GAME_STATUS_CAN_END) {
      if (myTouchItem == myExitTouchObj) {
        goToExitAndEndGame();
        return false;
      }
    }
    else if (myGameStatus == GAME_STATUS_START) {
      // Once the right order is found, the buttons stop responding.
      if (!myHasFallMonsterAngel) {
        for (int i = 0; i < TOTAL_BUTTONS; ++i) {
          if (!myHasPressButtonList[i] && hasTouchObject(myTouchItem, myButtonObjectList[i])) {
            myButtonList[i].switchOn(true);
            Util.delayCallback(this.gameObject, "buttonClickDone", 0.5f);
            myHasPressButtonList[i] = true;
            myAnswer[myPressButtonIndex++] = i;
            // Touch stays off until buttonClickDone runs 0.5 s later.
            myIsEnableTouch = false;
            return false;
          }
        }
      }
    }
    
    return true;
  }

  public override void slashTrigger(List<SlashObject> slashObjectList) {
    if (myGameStatus == GAME_STATUS_START) {
      for (int i = 0; i < slashObjectList.Count; ++i) {
        // Slashing the whole monster only plays its hit animation, and not while another animation
        // is playing; it does not move the stage forward.
        if (slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation()) {
          myMonster.runAnimation(this.gameObject, Monster.ANIME_HIT_SP);
        }
      }
    }
  }


  void monsterAnimationDone() {
    openDoor(myDoorGameObj, "openDoorDone");
  }

  /// <summary>
  /// Fewer than three presses just turns touch back on. With three, the presses are compared slot
  /// by slot. Pressing panels 1, 3, 2 stores 0, 2, 1, which fails at slot 0, so the buttons reset
  /// 0.5 s later.
  /// </summary>
  void buttonClickDone() {
    if (myPressButtonIndex == TOTAL_BUTTONS) {
      for (int i = 0; i < TOTAL_BUTTONS; ++i) {
        if (myAnswer[i] != ANSWER[i]) {
          Util.delayCallback(this.gameObject, "resetAllButtons", 0.5f);
          return;
        }
      }
      // Timeline of the right answer, with APPEAR_DELAY_TIME of 3: uh-oh at 0.5 s, the angel drop
      // at 4 s and the monster squash at 4.2 s.
      myGameControl.backToStartPoint();
      myHasFallMonsterAngel = true;
      myMonster.changeEmotion(Monster.EMOTION_OOPS, true);
      myMonster.runAnimation(this.gameObject, Monster.ANIME_IDLE, null, 0);
      myMonster.setIdleOnly(true);
      myAngelLightEffectObject.SetActive(true);
      AudioManager.stopBGM(true, 0.5f);
      AudioManager.playEff(GlobalRes.EFF_ANGEL_APPEAR);
      Util.delayCallback(this.gameObject, "uhoh", 0.5f);
      Util.delayCallback(this.gameObject, "moveDownMonsterAngel", 1 + APPEAR_DELAY_TIME);
      Util.delayCallback(this.gameObject, "scaleMonster", 1.2f + APPEAR_DELAY_TIME);
    }
    else {
      myIsEnableTouch = true;
    }
  }

  void uhoh() {
    AudioManager.playEff(GlobalRes.EFF_DEVIL_UH_OH);
  }

  void moveDownMonsterAngel() {
    myAngel.runAnimation(this.gameObject, Angel.ANIME_DROP);
    // The fall lasts FALL_TIME, 0.15 s, and ends in killMonster.
    MoveController.moveTo(myMonsterAngelObject, myMonsterAngelEndPos, FALL_TIME, false, this, "killMonster");
  }

  void scaleMonster() {
    // Scales to zero height over 0.10 s, starting at 4.2 s, just after the 0.15 s drop has landed.
    MoveController.scaleTo(myMonsterObject, new Vector3(0.8f, 0, 0.8f), FALL_TIME - 0.05f);
  }

  void killMonster() {
    myBloodEffectObject.SetActive(true);
    Util.delayCallback(this.gameObject, "playMonsterAngelSurprisedSound", 1.0f);
    // The angel waits STOP_TIME, 4 s, on the monster before flying back.
    Util.delayCallback(this.gameObject, "moveUpMonsterAngel", STOP_TIME);
    AudioManager.playEff(GlobalRes.EFF_BLOOD);
  }

  void playMonsterAngelSurprisedSound() {
    AudioManager.playEff(GlobalRes.EFF_ANGEL_SURPRISE);
  }

  /// <summary>
  /// Hides the monster model, stops the light effect from looping and flies the angel back to
  /// StartPos over FLY_TIME. The game BGM returns 6 s later if the status allows.
  /// </summary>
  void moveUpMonsterAngel() {
    Util.delayCallback(this.gameObject, "resumeBGM", 6f);
    myMonster.myMonsterModel.SetActive(false);
    ParticleSystem[] myParticleSystemList = myAngelLightEffectObject.GetComponentsInChildren<ParticleSystem>();
    for (int i = 0; i < myParticleSystemList.Length; ++i) {
      myParticleSystemList[i].loop = false;
    }
    myAngel.runAnimation(this.gameObject, Angel.ANIME_FLY);
    MoveController.moveTo(myMonsterAngelObject, myMonsterAngelStartPos, FLY_TIME, false, this, "moveMonsterAngelDone");
  }

  void resumeBGM() {
    if (myGameStatus == GAME_STATUS_START || myGameStatus == GAME_STATUS_CAN_END) {
      AudioManager.playBGM(GlobalRes.BGM_GAME);
    }
  }

  void moveMonsterAngelDone() {
    openDoor(myDoorGameObj, "openDoorDone");
  }

  /// <summary>
  /// Touch is turned back on here because it stayed off after the last button press.
  /// </summary>
  void openDoorDone() {
    myGameStatus = GAME_STATUS_CAN_END;
    myIsEnableTouch = true;
  }

  /// <summary>
  /// Switches every panel off and clears the press record so the order starts again; touch returns
  /// through buttonResetDone.
  /// </summary>
  void resetAllButtons() {
    for (int i = 0; i < TOTAL_BUTTONS; ++i) {
      myButtonList[i].switchOff(true);
      Util.delayCallback(this.gameObject, "buttonResetDone", 0.3f);
      myHasPressButtonList[i] = false;
      myPressButtonIndex = 0;
      AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
    }
  }

  void buttonResetDone() {
    myIsEnableTouch = true;
  }
}
