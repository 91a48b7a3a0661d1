/*
 * Runs a room built around a vault that accepts two codes. The normal code unlocks the vault and
 * lets a whole-object slash on the monster play its death, open the door and allow the exit. The
 * special code, accepted only while this stage's special item is unsaved, shows an alternate room
 * where the angel reacts and the peanuts become collectable. Separately, the key opens a fuse box,
 * and slashing the fuse while the light is on breaks it, switches to purple light and shows the
 * paint objects. process drives the drawer and desk every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage017 : StageManager {

	private UnityEngine.GameObject myMonsterObject;
    private UnityEngine.GameObject myAngelObject;
    private UnityEngine.GameObject myPurpleLight;
    private UnityEngine.GameObject myWallPaint;
    private UnityEngine.GameObject myDrawerPaint;
    private UnityEngine.GameObject myFuseBoxDoorObject;
	private UnityEngine.GameObject myFuseObject;
    private UnityEngine.GameObject myRoomNormalObject;
    private UnityEngine.GameObject myRoomSPObject;
    private UnityEngine.GameObject myPeanutObject;

    private UnityEngine.MeshRenderer[] myLampMeshRendererList = new UnityEngine.MeshRenderer[2];
    
    private Monster myMonster;
    private Angel myAngel;
	private Drawer myDrawer;
	private Vault myVault;
    private DeskA myDesk;
    private Item myKeyItem;
    private Item mySpecialItem;
    /// <summary>
    /// Stays true until VAULT_PW is entered, and the monster cannot be slashed while it is true.
    /// </summary>
    private bool myIsVaultLock = true;
    private bool myIsOpenedFuseBox;
    private bool myIsOpenedVaultSP;
    private bool myCanTouchAngel;

    private readonly int ITEM_KEY_ID = 1;

    private readonly int TOTAL_LAMP = 2;
    /// <summary>
    /// Index into Game's special item list for this stage's peanuts.
    /// </summary>
    private readonly int SP_ITEM_ID = 0;
    private readonly string VAULT_PW = "4357";
    private readonly string VAULT_SP_PW = "6687";
    
    public override void stageSetup() {

        // Create instances
		myMonsterObject = UnityEngine.GameObject.Find("Monster");
        myAngelObject = UnityEngine.GameObject.Find("Angel");
        myPurpleLight = UnityEngine.GameObject.Find("PurpleLight");
        myWallPaint = UnityEngine.GameObject.Find("wall paint");
        myDrawerPaint = UnityEngine.GameObject.Find("drawer paint");
		myFuseBoxDoorObject = UnityEngine.GameObject.Find("s02-box-a02");
        myFuseObject = UnityEngine.GameObject.Find("s02-fuse-a00");
        myRoomNormalObject = UnityEngine.GameObject.Find("s01-room017b");
        myRoomSPObject = UnityEngine.GameObject.Find("s01-room017c");
        myPeanutObject = UnityEngine.GameObject.Find("s01-peanuts-a02");

        for (int i = 0; i < TOTAL_LAMP; i++) {

            myLampMeshRendererList[i] = UnityEngine.GameObject.Find("s02-lamp-b01-" + (i + 1)).GetComponent<UnityEngine.MeshRenderer>();
        }

        myMonster = myMonsterObject.GetComponent<Monster>();
		myAngel = myAngelObject.GetComponent<Angel>();
        // The angel starts on its eating animation.
        myAngel.runAnimation(this.gameObject, Angel.ANIME_EAT, null, 0);
        myDrawer = UnityEngine.GameObject.Find("Drawer").GetComponent<Drawer>();
        myDrawer.init();
		myVault = UnityEngine.GameObject.Find("Vault").GetComponent<Vault>();
        // Registers checkPassword by name with the vault.
        myVault.init(this, this, "checkPassword");
        myDesk = UnityEngine.GameObject.Find("DeskA").GetComponent<DeskA>();
        myDesk.init();

        myKeyItem = setItem("Key", ITEM_KEY_ID);
        // The peanuts use item ID -1 and stay hidden until angelFlyDone.
        mySpecialItem = setItem("Peanuts", -1);
        mySpecialItem.gameObject.SetActive(false);

        myPurpleLight.SetActive(false);
        myWallPaint.SetActive(false);
        myDrawerPaint.SetActive(false);
	}
	
	public override void process() {

        myDrawer.process();
        myDesk.process();
    }
	
	public override bool onStageTouchBegin(UnityEngine.Vector3 touchPoint) {

		return true;
	}
	
	public override bool onStageTouchMoving(UnityEngine.Vector3 touchPoint) {

		return true;
	}

    public override bool onStageTouchEnd(UnityEngine.Vector3 touchPoint) {

        UnityEngine.GameObject hitObject = getTouchItem(touchPoint);

        if (hitObject == null) {

            return true;
        }

        if (myGameStatus == GAME_STATUS_CAN_END) {

            if (hitObject == myExitTouchObj && !myIsZoomItem) {

                goToExitAndEndGame();
                return false;
            }
        }
        else if (myGameStatus == GAME_STATUS_START) {

            // The vault sees each touch first; when onTouch returns false, handling stops here.
            if (!myVault.onTouch(touchPoint)) {

                return false;
            }

            if (hasTouchObject(hitObject, myKeyItem, false) && !myKeyItem.getIsGetItem()) {

                myKeyItem.getItem();
                return false;
            }
            else if (hasTouchObject(hitObject, mySpecialItem, false) && !mySpecialItem.getIsGetItem()) {

                // Taking the peanuts stops their animation and saves the special item, which makes
                // checkPassword refuse the special code afterwards. The vault closes 2 s later.
                myPeanutObject.animation.Stop();
                mySpecialItem.getItem();
                Game.getInstance().saveSpecialItem(SP_ITEM_ID);
                Util.delayCallback(this.gameObject, "closeVaultDoor", 2.0f);

                return false;
            }
            else if (hasTouchObject(hitObject, myFuseBoxDoorObject.transform.parent.parent.gameObject, false) && myInventoryManager.isItemSelected(ITEM_KEY_ID)) {

                myInventoryManager.removeItem(ITEM_KEY_ID);
                MoveController.rotateTo(myFuseBoxDoorObject, myFuseBoxDoorObject.transform.localEulerAngles + new UnityEngine.Vector3(0, 160, 0), 0.5f, true, this, "openBoxDoorDone");
                AudioManager.playEff(GlobalRes.EFF_SAFE_OPEN);
            }
        }

		return true;
	}

	public override void slashTrigger(List<SlashObject> slashObjectList) {
		
		if(myGameStatus == GAME_STATUS_START) {

			for(int i=0; i<slashObjectList.Count; i++) {

				// The monster can be slashed only after the normal code has been entered.
				if(myIsVaultLock == false && slashObjectList[i].myTargetObject == myMonsterObject) {

					if(isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation()) {
							
						myInventoryManager.unselectAllItems();
						myMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
						return;	
					}
				}
				else if(myIsOpenedFuseBox && myLightControl.myIsLighting && isSlashWholeObject(slashObjectList[i]) && slashObjectList[i].myTargetObject == myFuseObject) {

					myFuseObject.SetActive(false);
                    Util.runAnimation(myFuseObject.transform.root.gameObject, myFuseObject.transform.root.gameObject.animation, "s01-box-a01-break", null, 0);
					myLightControl.lightOff();
                    myPurpleLight.SetActive(true);
                    myWallPaint.SetActive(true);
                    // The drawer paint is shown only while the special item has not been saved.
                    myDrawerPaint.SetActive(!Game.getInstance().myHasSpecialItemList[SP_ITEM_ID]);

					myInventoryManager.unselectAllItems();

                    for (int lampIndex = 0; lampIndex < TOTAL_LAMP; lampIndex++) {
                        setMeshRenderer(myLampMeshRendererList[lampIndex], 1);
                    }

                    AudioManager.playEff(GlobalRes.EFF_FUSE_BREAK);
                    return;
				}
			}
		}
	}
	
	private void monsterAnimationDone() {
		
		openDoor(myDoorGameObj, "openDoorDone");
	}
	
	private void openDoorDone() {
		
		myGameStatus = GAME_STATUS_CAN_END;
	}

    private void openBoxDoorDone() {

        myIsOpenedFuseBox = true;
    }

    private void checkPassword() {

        bool isCorrect = false;

        // The special code is accepted once and only while the special item is unsaved. Otherwise
        // the entry is compared with the normal code.
        if (!myIsOpenedVaultSP && myVault.getInputtedPassword().Equals(VAULT_SP_PW) && !Game.getInstance().myHasSpecialItemList[SP_ITEM_ID]) {

            myIsOpenedVaultSP = true;
            isCorrect = true;
            myCanTouchAngel = true;
        }
        else if (myVault.getInputtedPassword().Equals(VAULT_PW)) {

            myIsVaultLock = false;
            isCorrect = true;
        }

        if (isCorrect) {

            // The special code leaves myIsVaultLock true, so the special room is shown and the
            // normal room hidden. The normal code does the reverse.
            myRoomNormalObject.SetActive(!myIsVaultLock);
            myRoomSPObject.SetActive(myIsVaultLock);

            if (myRoomSPObject.activeSelf) {

                AudioManager.playEff(GlobalRes.EFF_ANGEL_APPEAR);
                AudioManager.stopBGM(true, 0.5f);
                // The BGM stops now. stopHeavenSound at 14.5 s waits a further 1 s, so game music
                // resumes at about 15.5 s.
                Util.delayCallback(this.gameObject, "stopHeavenSound", 14.5f);
            }

            myVault.unlock(this, "openVaultDone");
        } 
        else {

            // A wrong entry only clears the display.
            myVault.clearInputDisplay();
        }
    }

    private void stopHeavenSound() {

        Util.delayCallback(this.gameObject, "resumeBGM", 1.0f);
    }

    private void resumeBGM() {

        AudioManager.playBGM(GlobalRes.BGM_GAME);
    }

    private void openVaultDone() {

        // Only the special room continues here, and touch stays off until angelFlyDone.
        if (myRoomSPObject.activeSelf) {

            myIsEnableTouch = false;
            AudioManager.playEff(GlobalRes.EFF_ANGEL_SURPRISE);
            myCanTouchAngel = false;
            // Detaches the peanuts' target object from its parent before the angel's animation
            // runs.
            mySpecialItem.myTargetObject.transform.parent = null;
            myAngel.runAnimation(this.gameObject, Angel.ANIME_STUN2, "angelFlyDone", 0);

            myPeanutObject.animation["Take 001"].wrapMode = WrapMode.Loop;
            myPeanutObject.animation.CrossFade("Take 001");
        }
    }

    private void closeVaultDoor() {

        myVault.closeAndLock();
    }

    private void angelFlyDone() {

        mySpecialItem.gameObject.SetActive(true);
        myIsEnableTouch = true;
    }
}
