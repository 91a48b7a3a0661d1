/*
 * Runs a puzzle room where several linked puzzles must be solved before the monster can be slain.
 * stageSetup finds scene objects by name and fills the state arrays. onStageTouchEnd then routes
 * each touch through item pickup, dissolving the slimes with the corrosive bottle, placing gems in
 * the gate sockets, sliding boxes in a 3x3 grid, and cycling two colour buttons that open a lid.
 * Many steps continue later through Util.delayCallback, which is given method names as strings, so
 * those strings must stay in step with the private methods below. Once the gate is gone, a
 * whole-object slash on the monster plays its death, opens the door and sets GAME_STATUS_CAN_END
 * so the exit can be touched.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage016 : StageManager {

	/// <summary>
	/// Two slime objects. Index 0 is hidden at setup and shown one second later by activeBlob.
	/// </summary>
	private UnityEngine.GameObject[] myBlobObjectList = new UnityEngine.GameObject[2];
	/// <summary>
	/// Box objects indexed by puzzle ID 0 to 8. ID 0 (BOX_EMPTY_INDEX) is the box that a movable
	/// neighbour trades places with.
	/// </summary>
	private UnityEngine.GameObject[] myBoxObjectList = new UnityEngine.GameObject[9];
	private UnityEngine.GameObject myMonsterObject;
	private UnityEngine.GameObject myLidObject;
	private UnityEngine.GameObject myGateObject;
	private UnityEngine.GameObject mySmokeEffectObject;
	/// <summary>
	/// Each button shows a material taken from the hidden template renderer, picked by that
	/// button's entry in myColorButtonIndex.
	/// </summary>
	private UnityEngine.MeshRenderer[] myColorButtonMeshRenderer = new UnityEngine.MeshRenderer[2];
	private UnityEngine.MeshRenderer myTmpColorButtonMeshRenderer;
	/// <summary>
	/// Gate sockets. Like the buttons, they take materials from a hidden template, picked by the
	/// colour stored in myGateGemColorIndex.
	/// </summary>
	private UnityEngine.MeshRenderer[] myGateGemMeshRenderer = new UnityEngine.MeshRenderer[3];
	private UnityEngine.MeshRenderer myTmpGateGemMeshRenderer;
    /// <summary>
    /// Gem i has item ID i + 1, and that same number is the colour value written into a socket when
    /// the gem is placed.
    /// </summary>
    private Item[] myGemItemList = new Item[3];
    private Monster myMonster;
    private ZoomObject myGateNormalZoomObj;
    private ZoomObject myLidNormalZoomObj;
    private Item myYellowPowderItem;
    private Item myLiquidBottleItem;
    private Item myCorrosiveBottleItem;
    private bool myIsLidOpened;
    private bool myHasCorrosiveLiquid;
    /// <summary>
    /// Cleared once the gems are in the right order. The gem handling in onStageTouchEnd runs only
    /// while it is set, and slashTrigger runs only after it is cleared.
    /// </summary>
    private bool myHasGate = true;
    /// <summary>
    /// Cleared when the slimes are dissolved, which ends the repeating slime sound.
    /// </summary>
    private bool myHasBlob = true;
    private bool myHasStartedTicking;

    private readonly int ITEM_YELLOW_POWDER_ID = 4;
    private readonly int ITEM_LIQUID_BOTTLE_ID = 5;
    private readonly int ITEM_CORROSIVE_BOTTLE_ID = 6;

    private readonly float BOX_MOVE_TIME = 0.25f;
    private readonly int TOTAL_BLOB = 2;
	private readonly int TOTAL_BOX = 9;
    private readonly int TOTAL_BOX_ROW = 3;
    private readonly int TOTAL_BOX_COL = 3;
    /// <summary>
    /// Grid of puzzle IDs by [row][col]. The box objects move in the scene, but canSwapBox and
    /// swapBox work only from the IDs in this grid.
    /// </summary>
    private readonly int[][] myBoxIndexList = new int[3][] { new int[3], new int[3], new int[3] };

	private readonly int TOTAL_COLOR_BUTTON = 2;
	/// <summary>
	/// Current colour per button, from 0 to 3.
	/// </summary>
	private readonly int[] myColorButtonIndex = new int[2];

    private readonly int TOTAL_GEM = 3;
    private readonly int[] myGateGemColorIndex = new int[3];
    /// <summary>
    /// Required colour per socket: socket 0 needs gem 3, socket 1 needs gem 1, and socket 2 needs
    /// gem 2.
    /// </summary>
    private readonly int[] GATE_ANSWER = new int[] { 3, 1, 2 };

    private readonly int BOX_EMPTY_INDEX = 0;
    /// <summary>
    /// Button colours cycle through 0 to 3, so the button template's materials array must hold at
    /// least four entries.
    /// </summary>
    private readonly int TOTAL_COLOR = 4;
    private readonly int COLOR_NONE = 0;
    private readonly int COLOR_CYAN = 1;
    private readonly int COLOR_MEAGENTA = 2;
    private readonly int COLOR_YELLOW = 3;
    
    public override void stageSetup() {

        // Create instances
		myMonsterObject = UnityEngine.GameObject.Find("Monster");
		myLidObject = UnityEngine.GameObject.Find("s02-box-b02");
		myGateObject = UnityEngine.GameObject.Find("s02-gate-a02");
		mySmokeEffectObject = UnityEngine.GameObject.Find("SmokeEffect");

		// Find blob object
		for(int i=0; i<TOTAL_BLOB; i++) {

			// Objects are found as Slime01 and Slime02. The loop wrap mode keeps each slime's
			// animations repeating.
			myBlobObjectList[i] = UnityEngine.GameObject.Find("Slime0" + (i + 1));
			foreach (UnityEngine.AnimationState animState in myBlobObjectList[i].transform.FindChild("s02-slime01").gameObject.animation) {
                animState.wrapMode = WrapMode.Loop;
			}
		}

		// Find box object
        UnityEngine.GameObject s02BoxC= UnityEngine.GameObject.Find("s02-box-c");

        for(int row=0; row<TOTAL_BOX_ROW; row++) {

            for(int col=0; col<TOTAL_BOX_COL; col++) {

                // For row 1, col 2 this gives 1*3+2 = 5, the sixth box, named s02-box-c06. The
                // stride uses TOTAL_BOX_ROW, which equals TOTAL_BOX_COL here.
                int index = row * TOTAL_BOX_ROW + col;
                // The grid starts with each cell holding its own ID. Swaps only exchange entries,
                // so it always stays a permutation of 0 to 8.
                myBoxIndexList[row][col] = index;
                myBoxObjectList[index] = s02BoxC.transform.FindChild("s02-box-c0" + (index + 1)).gameObject;
            }
        }

		// Find button
		myTmpColorButtonMeshRenderer = UnityEngine.GameObject.Find("s02-box-tmp").GetComponent<UnityEngine.MeshRenderer>();
		// The template renderers are hidden; only their materials are used.
		myTmpColorButtonMeshRenderer.gameObject.SetActive(false);

        myTmpGateGemMeshRenderer = UnityEngine.GameObject.Find("s02-gem-tmp").GetComponent<UnityEngine.MeshRenderer>();
        myTmpGateGemMeshRenderer.gameObject.SetActive(false);

		for(int i=0; i<TOTAL_COLOR_BUTTON; i++) {
            
			myColorButtonMeshRenderer[i] = UnityEngine.GameObject.Find("s02-box-b0" + (i + 3)).GetComponent<UnityEngine.MeshRenderer>();
			myColorButtonIndex[i] = COLOR_NONE;
			// Every button starts at COLOR_NONE, which is material 0.
			myColorButtonMeshRenderer[i].material = myTmpColorButtonMeshRenderer.materials[myColorButtonIndex[i]];
		}

		myMonster = myMonsterObject.GetComponent<Monster>();
		myGateNormalZoomObj = myGateObject.transform.root.Find("NormalZoomController").GetComponent<ZoomObject>();
		myLidNormalZoomObj = myLidObject.transform.root.Find("NormalZoomController").GetComponent<ZoomObject>();
        myYellowPowderItem = setItem("YellowPowder", ITEM_YELLOW_POWDER_ID);
        myLiquidBottleItem = setItem("LiquidBottle", ITEM_LIQUID_BOTTLE_ID);
        myCorrosiveBottleItem = setItem("CorrosiveBottle", ITEM_CORROSIVE_BOTTLE_ID);

        // Setup color
        for (int i = 0; i < TOTAL_GEM; i++) {

            myGateGemMeshRenderer[i] = UnityEngine.GameObject.Find("s02-gem-a0" + (i + 1)).GetComponent<UnityEngine.MeshRenderer>();
            myGateGemColorIndex[i] = COLOR_NONE;
            myGateGemMeshRenderer[i].material = myTmpGateGemMeshRenderer.materials[myGateGemColorIndex[i]];
            // Empty sockets stay invisible until a gem is placed.
            myGateGemMeshRenderer[i].enabled = false;
            myGemItemList[i] = setItem("Gem" + (i + 1), i + 1);
        }

        // Slime 0 starts hidden and is shown by activeBlob after one second.
        myBlobObjectList[0].SetActive(false);
        mySmokeEffectObject.SetActive(false);

        Util.delayCallback(this.gameObject, "activeBlob", 1);

        myInventoryManager.setMultiSelectItem(myYellowPowderItem, myLiquidBottleItem, myCorrosiveBottleItem, true, true);
    }
	
	public override void process() {

        // Starts the slime sound loop on the first frame in GAME_STATUS_START. The flag stops
        // process from starting a second loop.
        if (myGameStatus == GAME_STATUS_START && !myHasStartedTicking) {

            playSlimeSound();  
            myHasStartedTicking = true;
        }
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

        // In GAME_STATUS_CAN_END only the exit responds. Every other touch falls through to return
        // true.
        if (myGameStatus == GAME_STATUS_CAN_END) {

            if (hitObject == myExitTouchObj && !myIsZoomItem) {

                goToExitAndEndGame();
                return false;
            }
        }
        else if (myGameStatus == GAME_STATUS_START) {

            // Branches are tried in order, and the first match returns false, so one touch does
            // one thing.
            if (hasTouchObject(hitObject, myYellowPowderItem, false) && !myYellowPowderItem.getIsGetItem()) {

                myYellowPowderItem.getItem();
                return false;
            }
            else if (hasTouchObject(hitObject, myLiquidBottleItem, false) && !myLiquidBottleItem.getIsGetItem()) {

                myLiquidBottleItem.getItem();
                return false;
            }
            else if (hasTouchObject(hitObject, myBlobObjectList, false) && myInventoryManager.isItemSelected(ITEM_CORROSIVE_BOTTLE_ID)) {

                myInventoryManager.removeItem(ITEM_CORROSIVE_BOTTLE_ID);
                mySmokeEffectObject.SetActive(true);
                myGemItemList[1].myTargetObject.SetActive(false);
                myHasBlob = false;

                AudioManager.playEff(GlobalRes.EFF_STEAM_HOT);

                // removeBlob starts at 0.5 s and shrinks the slimes over 3.5 s. They reach zero
                // scale at about 4.0 s, when removeBlobDone hides them.
                Util.delayCallback(this.gameObject, "removeBlob", 0.5f);
                Util.delayCallback(this.gameObject, "removeBlobDone", 4.0f);
                return false;
            }
            else if (myHasGate) {
                
                // For each gem i, the touch first tries to pick gem i up. Otherwise, if gem i is
                // the selected item, it tries to place it in whichever empty socket was touched.
                for (int i = 0; i < TOTAL_GEM; i++) {

                    if (hasTouchObject(hitObject, myGemItemList[i], false) && !myGemItemList[i].getIsGetItem()) {

                        myGemItemList[i].getItem();
                        myGemItemList[i].myHasGetItemAnimation = false;
                        return false;
                    }
                    else if (myInventoryManager.isItemSelected(i + 1)) {
   
                        for (int gemIndex = 0; gemIndex < TOTAL_GEM; gemIndex++) {
                            
                            // A socket accepts a gem only while it holds COLOR_NONE; a filled
                            // socket must be emptied first.
                            if (hasTouchObject(hitObject, myGateGemMeshRenderer[gemIndex].gameObject, false) && myGateGemColorIndex[gemIndex] == COLOR_NONE) {

                                AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);

                                myGateGemColorIndex[gemIndex] = i + 1;
                                myGateGemMeshRenderer[gemIndex].material = myTmpGateGemMeshRenderer.materials[myGateGemColorIndex[gemIndex]];
                                myGateGemMeshRenderer[gemIndex].enabled = true;

                                myInventoryManager.removeItem(i + 1);

                                // Checked after every placement. With GATE_ANSWER {3,1,2}, this
                                // passes only when the sockets hold gems 3, 1 and 2 in that order.
                                if (isCorrectAnswer()) {
                                    
                                    // Touch stays off until moveGateDone, about 1.8 s later: a 1.0
                                    // s delay plus the 0.8 s slide.
                                    myIsEnableTouch = false;
                                    myCameraControl.moveToCameraObject(myGateNormalZoomObj.myZoomCamObj, myGateNormalZoomObj.gameObject, 0.5f);
                                    Util.delayCallback(this.gameObject, "playGateSound", 0.3f);
                                    Util.delayCallback(this.gameObject, "moveGate", 1.0f);
                                    // Cleared here so later touches skip the gem branch and
                                    // slashTrigger starts accepting monster slashes.
                                    myHasGate = false;
                                }

                                return false;
                            }
                        }
                    }
                    // Not an else: a held gem that was not placed still lets socket i be emptied.
                    if (hasTouchObject(hitObject, myGateGemMeshRenderer[i].gameObject, false) && myGateGemColorIndex[i] != COLOR_NONE) {

                        // The socket value is the gem's item ID, so subtracting 1 gives its list
                        // index. reset and then getItem hand that gem back so it can be placed
                        // again.
                        myGemItemList[myGateGemColorIndex[i] - 1].reset();
                        myGemItemList[myGateGemColorIndex[i] - 1].getItem();
                        myGateGemColorIndex[i] = COLOR_NONE;
                        myGateGemMeshRenderer[i].enabled = false;
                        myGateGemMeshRenderer[i].material = myTmpGateGemMeshRenderer.materials[myGateGemColorIndex[i]];
                        return false;
                    }
                }
            }

            // Boxes are checked before the colour buttons. A touched box returns false even when
            // it cannot move.
            for (int i = 0; i < TOTAL_BOX; i++) {

                if (hasTouchObject(hitObject, myBoxObjectList[i], false)) {

                    // Only a box next to ID 0 in the grid may move, and it trades places with box
                    // 0.
                    if (canSwapBox(i)) {
                        
                        swapBox(i, BOX_EMPTY_INDEX, true);
                        AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
                    }

                    return false;
                }
            }

            if (!myIsLidOpened) {

                for (int i = 0; i < TOTAL_COLOR_BUTTON; i++) {

                    if (hasTouchObject(hitObject, myColorButtonMeshRenderer[i].gameObject, false)) {

                        // Each tap advances the colour through 0, 1, 2, 3 and back to 0.
                        myColorButtonIndex[i]++;

                        if (myColorButtonIndex[i] == TOTAL_COLOR) {

                            myColorButtonIndex[i] = COLOR_NONE;
                        }

                        myColorButtonMeshRenderer[i].material = myTmpColorButtonMeshRenderer.materials[myColorButtonIndex[i]];

                        AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);

                        // The lid opens when button 0 is cyan (1) and button 1 is magenta (2).
                        // myIsLidOpened then stops the buttons from responding.
                        if (myColorButtonIndex[0] == COLOR_CYAN && myColorButtonIndex[1] == COLOR_MEAGENTA) {

                            myIsLidOpened = true;
                            myCameraControl.moveToCameraObject(myLidNormalZoomObj.myZoomCamObj, myLidNormalZoomObj.gameObject, 0.5f);
                            // openLid runs after the 0.5 s camera move, and the lid sound plays at
                            // 0.7 s.
                            Util.delayCallback(this.gameObject, "openLid", 0.5f);
                            Util.delayCallback(this.gameObject, "playOpenLidSound", 0.7f);
                        }

                        return false;
                    }
                }
            }
        }

		return true;
	}

    private void playOpenLidSound() {

        AudioManager.playEff(GlobalRes.EFF_SAFE_OPEN);
    }

	public override void slashTrigger(List<SlashObject> slashObjectList) {
		
		// Slashes are ignored until the gate has been opened.
		if(myGameStatus == GAME_STATUS_START && !myHasGate) {

			for(int i=0; i<slashObjectList.Count; i++) {

				if(slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i])) {

                    // A slash while the monster is already animating does nothing.
                    if (!myMonster.isPlayingAnimation()) {
							
					    myInventoryManager.unselectAllItems();
					    // monsterAnimationDone then opens the door, and openDoorDone switches the
					    // stage to GAME_STATUS_CAN_END.
					    myMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);  
                    }
				}
			}
		}
	}

	private void activeBlob() {

		myBlobObjectList[0].SetActive(true);
	}

	private void monsterAnimationDone() {

		openDoor(myDoorGameObj, "openDoorDone");
	}
	
	private void openDoorDone() {
		
		myGameStatus = GAME_STATUS_CAN_END;
	}

    private void openLid() {

        myCameraControl.backToNormal(0);
        // Matches the game control's rotation to the zoom view that was just left.
        myGameControl.transform.eulerAngles = myLidNormalZoomObj.gameObject.transform.eulerAngles;

		myLidObject.GetComponentInChildren<BoxCollider>().enabled = false;
		MoveController.rotateTo(myLidObject, new UnityEngine.Vector3(360, 0, 0), 0.5f, true, this, "openBoxDoorDone");
    }

    /// <summary>
    /// Linear search of the grid for a puzzle ID. It returns false with -1, -1 when the ID is
    /// absent, which the permutation kept by swapBox rules out for IDs 0 to 8.
    /// </summary>
    private bool findBoxIndex(int puzzleID, out int row, out int col) {
        
        for (int r = 0; r < TOTAL_BOX_ROW; r++) {

            for (int c = 0; c < TOTAL_BOX_COL; c++) {

                if (myBoxIndexList[r][c] == puzzleID) {
                    
                    row = r;
                    col = c;
                    return true;
                }
            }
        }

        row = -1;
        col = -1;
        return false;
    }

    /// <summary>
    /// Example: with the empty ID at [0,0], box 1 at [0,1] has col &gt; 0 and [0,0] holds 0, so it
    /// returns true. The bounds checks keep every neighbour inside the grid.
    /// </summary>
    private bool canSwapBox(int puzzleID) {

        int row;
        int col;

        if (!findBoxIndex(puzzleID, out row, out col)) {

            return false;
        }

        if (row > 0 && myBoxIndexList[row - 1][col] == BOX_EMPTY_INDEX) {

            return true;
        }
        else if (row < TOTAL_BOX_ROW - 1 && myBoxIndexList[row + 1][col] == BOX_EMPTY_INDEX) {

            return true;
        }
        else if (col > 0 && myBoxIndexList[row][col - 1] == BOX_EMPTY_INDEX) {

            return true;
        }
        else if (col < TOTAL_BOX_COL - 1 && myBoxIndexList[row][col + 1] == BOX_EMPTY_INDEX) {

            return true;
        }

        return false;
    }

    /// <summary>
    /// Swaps two IDs in the grid and the two objects' positions. findBoxIndex results are not
    /// checked, so both IDs must already be in the grid.
    /// </summary>
    private void swapBox(int puzzleID1, int puzzleID2, bool hasAnimation) {

        int row1;
        int col1;
        int row2;
        int col2;

        findBoxIndex(puzzleID1, out row1, out col1);
        findBoxIndex(puzzleID2, out row2, out col2);

        myBoxIndexList[row1][col1] = puzzleID2;
        myBoxIndexList[row2][col2] = puzzleID1;

        if (hasAnimation) {

            // Touch stays off until the first move calls enableTouch. Both moves last
            // BOX_MOVE_TIME, so they end together.
            myIsEnableTouch = false;
            MoveController.moveTo(myBoxObjectList[puzzleID1], myBoxObjectList[puzzleID2].transform.position, BOX_MOVE_TIME, false, this, "enableTouch");
            MoveController.moveTo(myBoxObjectList[puzzleID2], myBoxObjectList[puzzleID1].transform.position, BOX_MOVE_TIME, false, this, null);
        }
        else {

            // Instant swap, with no animation and no change to touch state.
            UnityEngine.Vector3 tmpPosition = myBoxObjectList[puzzleID1].transform.position;
            myBoxObjectList[puzzleID1].transform.position = myBoxObjectList[puzzleID2].transform.position;
            myBoxObjectList[puzzleID2].transform.position = tmpPosition;
        }
    }

    private void enableTouch() {

        myIsEnableTouch = true;
    }

    private void removeBlob() {

        for(int i = 0; i < TOTAL_BLOB; i++) {
            MoveController.scaleTo(myBlobObjectList[i], new UnityEngine.Vector3(0, 0, 0), 3.5f, null, null);
        }
    }

    private void removeBlobDone() {

        for (int i = 0; i < TOTAL_BLOB; i++) {
            myBlobObjectList[i].SetActive(false);
        }

        // Gem 2 reappears and moves to y = 0.2 over 0.2 s, keeping its x and z.
        myGemItemList[1].myTargetObject.SetActive(true);
        MoveController.moveTo(myGemItemList[1].myTargetObject, new UnityEngine.Vector3(myGemItemList[1].transform.position.x, 0.2f, myGemItemList[1].transform.position.z), 0.2f, false, null, null);

    }

    private void playGateSound() {

        AudioManager.playEff(GlobalRes.EFF_METAL_GATE_OPEN);
    }

    private void moveGate() {

        myCameraControl.backToNormal(0);
        myGameControl.transform.eulerAngles = myGateNormalZoomObj.gameObject.transform.eulerAngles;
        // Slides the gate 4.6 units along its local z over 0.8 s.
        MoveController.moveTo(myGateObject, myGateObject.transform.localPosition + new UnityEngine.Vector3(0, 0, 4.6f), 0.8f, true, this, "moveGateDone");
    }

    private void moveGateDone() {

        myGateObject.SetActive(false);
        myIsEnableTouch = true;
    }

    /// <summary>
    /// Returns false at the first socket that differs from GATE_ANSWER.
    /// </summary>
    private bool isCorrectAnswer() {

        for (int i = 0; i < TOTAL_GEM; i++) {

            if (myGateGemColorIndex[i] != GATE_ANSWER[i]) {
                return false;
            }
        }

        return true;
    }

    private void playSlimeSound() {

        // Reschedules itself every 10 s while the slimes remain and the stage is in
        // GAME_STATUS_START. Clearing myHasBlob or leaving that status ends the loop.
        if (myGameStatus == GAME_STATUS_START && myHasBlob) {

            AudioManager.playEff(GlobalRes.EFF_SLIME);
            Util.delayCallback(this.gameObject, "playSlimeSound", 10);
        }
    }
}
