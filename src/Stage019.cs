/*
 * Runs a room where the player collects a match box and an unlit match, ends up with a lit match
 * in the inventory, and lights three candles to drop the monster into a trap. A safe, desk and
 * drawer are set up here and driven by their own components, and process forwards per-frame
 * updates to the drawer and desk. Lighting the last candle starts a timed chain of animation
 * callbacks named by method: the trap opens and the monster falls, the trap closes, the door
 * opens, and the stage moves to GAME_STATUS_CAN_END.
 */
using UnityEngine;

public class Stage019 : StageManager {
	//have candles
	private const int NUM_OF_CANDLE = 3;
    private GameObject myDeskZoomControllerObject;
	
	//The Game objects
	private GameObject myMonsterObject;
    private GameObject myMatchInnerBoxObject;
    /// <summary>
    /// Indexed in step: candle i uses the object CandleN with N = i + 1, and its flame is that
    /// object's child.
    /// </summary>
    private GameObject[] myCandleTouchObjectList = new GameObject[NUM_OF_CANDLE];
    private GameObject[] myCandleFlameObjectList = new GameObject[NUM_OF_CANDLE];
    private GameObject myTrapGameObject;
    
    //Others
    private Monster myMonster;
    private Drawer myDrawer;
    private Safe mySafe;
    private DeskA myDesk;	
    
    //Other object
    private ZoomObject myZoomDoor;
    private ZoomObject myZoomMonster;
    
    //The Items
    private Item myMatchBoxItem;
    private Item myUnlightedMatchItem;
    private Item myLightedMatchItem;
    private readonly int ITEM_MATCH_BOX_ID = 1;
    private readonly int ITEM_UNLIGHT_MATCH_ID = 2;
    private readonly int ITEM_LIGHT_MATCH_ID = 3;
    /// <summary>
    /// Set once a lit match is found in an inventory slot, so the light-up sound plays once and the
    /// scan stops.
    /// </summary>
    private bool myHasLightedMatch = false;
    
    private readonly int CANDLE_ON_MESH;
	
	public override void stageSetup () {
        myDeskZoomControllerObject = GameObject.Find("DeskA").transform.FindChild("ZoomController").gameObject;
		/* -------Search GameObjects, Logics------- */
		myMonsterObject = GameObject.Find("Monster");
		
		
		/* -------Initial GameObjects------- */
		myMonster = myMonsterObject.GetComponent<Monster>();
		myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
		myDrawer.init();
		
        /* -------The Items------- */
        myMatchBoxItem = setItem("MatchBox", ITEM_MATCH_BOX_ID);
        myMatchInnerBoxObject = GameObject.Find("MatchBox").transform.FindChild("Inner").gameObject;
        myUnlightedMatchItem = setItem("Match-Unlighted", ITEM_UNLIGHT_MATCH_ID);
        myLightedMatchItem = setItem("Match-Lighted", ITEM_LIGHT_MATCH_ID);
        // Gives the three match items to the inventory's multi-select setup; process later finds
        // the lit match by scanning inventory slots for its id.
        myInventoryManager.setMultiSelectItem(myMatchBoxItem, myUnlightedMatchItem, myLightedMatchItem, false, true);
        
		//Initial Puzzle
		mySafe = GameObject.Find("Safe").GetComponent<Safe>();
		mySafe.init(this, "a", false, 6);
        // The safe's code is set to 216.
        mySafe.setPassword("216");
		
        myDesk = GameObject.Find("DeskA").GetComponent<DeskA>();
        myDesk.init();
        
        // Flames start hidden, and a candle counts as lit when its flame is active.
        for(int i = 0;i < NUM_OF_CANDLE;i++){
            myCandleTouchObjectList[i] = GameObject.Find("Candle" + (i + 1));
            myCandleFlameObjectList[i] = GameObject.Find("Candle" + (i + 1)).transform.FindChild("candle flame").gameObject;
            myCandleFlameObjectList[i].SetActive(false);
        }
        myTrapGameObject = GameObject.Find("s01-trap-a01");
	}
	
	/// <summary>
	/// Until a lit match appears, each frame checks every inventory slot for its id. After that, at
	/// top camera depth, the desk's zoom controller is hidden while the lit match is selected and
	/// shown otherwise.
	/// </summary>
	public override void process () {
		myDrawer.process();
		myDesk.process();
        if(myGameStatus == GAME_STATUS_START){
            if(!myHasLightedMatch){
                for(int i = 0;i < GlobalRes.TOTAL_ITEM_BOX;i++){
                    if(myInventoryManager.getItemIdByIndex(i) == ITEM_LIGHT_MATCH_ID){
                        myHasLightedMatch = true;
                        AudioManager.playEff(GlobalRes.EFF_MATCH_LIGHT_UP);
                    }
                }
            }else{
                if(myCameraControl.myCurrDepth == CameraControl.DEPTH_TOP){
                    myDeskZoomControllerObject.SetActive(!myInventoryManager.isItemSelected(ITEM_LIGHT_MATCH_ID));
                }
            }
        }
	}

	public override bool onStageTouchBegin (Vector3 touchPoint) {
		// Each touch goes to the safe first; when the safe returns false, the stage handles
		// nothing more.
		if(!mySafe.onTouch(touchPoint)){return false;}
		return true;
	}

	public override bool onStageTouchMoving (Vector3 touchPoint) {
		return true;
	}

	public override bool onStageTouchEnd (Vector3 touchPoint) {
        // Every touch end first enables the candle touch controllers only while the lit match is
        // selected, using the selection as it stands before this tap is handled.
        bool isLightedMatch = myInventoryManager.isItemSelected(ITEM_LIGHT_MATCH_ID);
        for(int i = 0;i < NUM_OF_CANDLE;i++){
            myCandleTouchObjectList[i].transform.FindChild("TouchController").gameObject.SetActive(isLightedMatch);
        }
        /* ------------------------------------------- */
        /* -------detect touch object------- */
        GameObject touchItem = getTouchItem(touchPoint);
        if(touchItem == null){
            return true;
        }
        /* ------------------------------------------- */
        /* -------The Story Logic------- */
        if(myGameStatus == GAME_STATUS_CAN_END){
            if(touchItem == myExitTouchObj && !myIsZoomItem){
                goToExitAndEndGame();
                return false;
            }
        }else if(myGameStatus == GAME_STATUS_START){
            // Taking the match box also opens its inner box 1.5 seconds later.
            if(hasTouchObject(touchItem, myMatchBoxItem, false) && !myMatchBoxItem.getIsGetItem()){
                myMatchBoxItem.getItem();
                Util.delayCallback(gameObject, "openMatchBox", 1.5f);
                return false;
            }else if(hasTouchObject(touchItem, myUnlightedMatchItem, false) && !myUnlightedMatchItem.getIsGetItem()){
                myUnlightedMatchItem.getItem();
                return false;
            }else if(isLightedMatch){
                for(int i = 0;i < NUM_OF_CANDLE;i++){
                    if(hasTouchObject(touchItem, myCandleTouchObjectList[i]) && !myCandleFlameObjectList[i].activeSelf){
                        myCandleFlameObjectList[i].SetActive(true);
                        AudioManager.playEff(GlobalRes.EFF_MATCH_LIGHT_UP);
                        setMeshRenderer(myCandleTouchObjectList[i].GetComponent<MeshRenderer>(), CANDLE_ON_MESH);
                        checkCandle();
                        return false;
                    }
                }
            }
        }/* ------------------------------------------- */
        return true;
	}

	/// <summary>
	/// Only whole-object cuts on the monster get a reaction, and only when it is not already
	/// animating.
	/// </summary>
	public override void slashTrigger (System.Collections.Generic.List<SlashObject> slashObjectList) {
        if(myGameStatus == GAME_STATUS_START){
            for(int i = 0;i < slashObjectList.Count;i++){
                if(slashObjectList[i].myTargetObject == myMonsterObject){
                    if(isSlashWholeObject(slashObjectList[i])){
                        if(!myMonster.isPlayingAnimation()){
                            myMonster.runAnimation(gameObject, Monster.ANIME_HIT_SP, null);
                        }
                    }
                }
            }
        }
	}
    private void openMatchBox(){
        MoveController.moveTo(myMatchInnerBoxObject, new Vector3(0, -0.15f, -0.1f), 0.1f, true, this, null);
    }
    
	private void monsterAnimationDone(){
		Util.runAnimation(gameObject, myTrapGameObject.animation, GlobalRes.ANIME_TRAP_CLOSE, "trapAnimationDone");
        AudioManager.playEff(GlobalRes.EFF_TRAP_CLOSE);
	}
    
	private void trapAnimationDone(){
        openDoor(myDoorGameObj, "openDoorDone");
	}
    
    private void openDoorDone(){
        myGameStatus = GAME_STATUS_CAN_END;
        myIsEnableTouch = true;
    }
	
    /// <summary>
    /// Returns at the first unlit candle. With all three lit, touch and item selection are cleared,
    /// the view returns to the start point and the trap opens 0.9 seconds later.
    /// </summary>
    private void checkCandle(){
        for(int i = 0;i < NUM_OF_CANDLE;i++){
            if(!myCandleFlameObjectList[i].activeSelf){
                return;
            }
        }
        myGameControl.backToStartPoint();
        Util.delayCallback(gameObject, "playFallAnimation", 0.9f);
        myInventoryManager.unselectAllItems();
        myIsEnableTouch = false;
    }

    /// <summary>
    /// Opens the trap while the monster plays its fall. monsterAnimationDone then closes the trap,
    /// the end of that animation opens the door, and openDoorDone allows the exit and turns touch
    /// back on.
    /// </summary>
    private void playFallAnimation(){
        Util.runAnimation(gameObject, myTrapGameObject.animation, GlobalRes.ANIME_TRAP_OPEN, null);
        AudioManager.playEff(GlobalRes.EFF_TRAP_OPEN);
        myMonster.runAnimation(gameObject, Monster.ANIME_FALL, "monsterAnimationDone", 0, true);
    }
}
