/*
 * Runs the stage-select scene: a camera inside a ring of twelve walls, one every 30 degrees, where
 * yaw (n+1)*30 faces wall n. Wall 5 holds the door, wall 4 is a separate wall type, and the other
 * ten walls carry a menu frame of ten stage buttons each. Start builds the UI components and the
 * scene layout once; Update routes input to the title, stage-select or snack-zoom UI, eases the
 * camera toward its target yaw and reads the first touch. Picking a stage starts a callback chain
 * through moveBtnDone, moveDoorDone, openDoor, playOpenDoorAnimation and openDoorDone to
 * changeScene.
 */
using UnityEngine;

public class StageSelect : MonoBehaviour {

	public const int STATUS_TITLE = 0;
	public const int STATUS_MAIN = 1;
	public const int STATUS_START = 2;

	private const string STAGE_TXT_TITLE = "FLOOR";

	private const int TYPE_MENU = 0;
	private const int TYPE_DOOR = 1;
	private const int TYPE_OTHERS = 2;

	private const int TOTAL_WALL = 12;

	private const int TYPE_DOOR_INDEX = 5;
	private const int TYPE_OTHERS_INDEX = 4;
	private const int START_MENU_INDEX = 6;

	private const int MENU_ROW = 5;
	private const int MENU_COL = 2;

	private readonly float ROTATE_angle = 60.0f;
	private readonly float MOVE_TIME = 0.15f;
	private readonly float BOUNCE_DURATION = 0.15f;

	private readonly float MENU_DISTANCE = 9.25f;

	private readonly float BTN_X_OFFSET = 1.75f;
	private readonly float BTN_Y_OFFSET = 1.05f;

	private readonly Vector3 BTN_START_POS = new Vector3(0,0.9f,2.15f);

	public TitleUI myTitleUI;
	public StageSelectUI myStageSelectUI;
	public SnackZoomUI mySnackZoomUI;

	private GameObject   myCameraObject;
	private GameObject   myDoorObject;
	private TextMesh     myStageSelectTxt;
	private TextMesh     myStageSelectNum;

	/// <summary>
	/// Ten frames, one per menu wall; the button array has ten slots per frame, indexed frame*10+j,
	/// so slot k is stage k+1.
	/// </summary>
	private GameObject[] myMenuObjectList    = new GameObject[TOTAL_WALL-2];
	private GameObject[] myMenuBtnObjectList = new GameObject[(MENU_ROW*MENU_COL)*(TOTAL_WALL-2)];
	/// <summary>
	/// One block per wall; updateWallBlock turns all of them on except the one for the wall index
	/// it is given.
	/// </summary>
	private GameObject[] myWallTouchBlockObjectList = new GameObject[TOTAL_WALL];

	public bool   myIsEnableTouch	 = true;
	private bool  myInitFlag;
	/// <summary>
	/// True while the current touch has stayed within the minimum move distance, so it counts as a
	/// tap rather than a drag.
	/// </summary>
	private bool  myIsMinTouchMove	 = true;
	private bool  myIsBeginTouch;

	private bool  myIsMovingCamera;

	private Vector3 myStartPoint 	 = Vector3.zero;
	private Vector3 myStartRot   	 = Vector3.zero;
	private Vector3 myEndRot   		 = Vector3.zero;
	private float   myTimer;
	private float   myTouchTimer;
	private float   myStartAngle;

	private int[]	myWallType 		 = new int[TOTAL_WALL];
	private int 	myStatus;
	/// <summary>
	/// Wall faced when the current touch began; onTouchEnd compares it with the wall faced at
	/// release to detect a short flick.
	/// </summary>
	private int     myStartWall      = 5;
	private int   	mySelectedStage;

	/// <summary>
	/// False for walls holding a coming-soon frame; moveToWall skips them, while touch snapping
	/// does not check this array.
	/// </summary>
	private bool[]  myIsWallAvailable = new bool[TOTAL_WALL];

	private GameObject[] mySnackCoverObjectList = new GameObject[GlobalRes.TOTAL_SP_ITEM];
	private GameObject[] mySnackObjectList      = new GameObject[GlobalRes.CURR_MAX_SP_ITEM];
	private GameObject[] mySnackZoomObjectList  = new GameObject[GlobalRes.CURR_MAX_SP_ITEM];
	
	private GameObject mySnackZoomControlObject;
	private GameObject mySnackZoomObject;
	private bool       myIsZoomCamera;
	private Vector3    mySnackZoomStartRot;
	private float      mySnackZoomTimer;

	private int myCurrSnackZoomIndex = -1;
		
	// Use this for initialization
	void Start () {
	
		// Guards against running setup twice.
		if(myInitFlag) return;
		myInitFlag = true;

		init();

		AudioManager.playBGM(GlobalRes.BGM_MAIN);

	}

	private void init(){
		
		myTitleUI = gameObject.AddComponent<TitleUI>();
		myTitleUI.myStageSelect = this;

		myStageSelectUI = gameObject.AddComponent<StageSelectUI>();
		myStageSelectUI.myStageSelect = this;

		mySnackZoomUI = gameObject.AddComponent<SnackZoomUI>();
		mySnackZoomUI.myStageSelect = this;

		myCameraObject = GameObject.Find("Camera");
		myDoorObject = GameObject.Find ("s01-door-a01");
		myStageSelectTxt = GameObject.Find ("StageText").GetComponentInChildren<TextMesh> ();
		myStageSelectNum = GameObject.Find ("StageNum").GetComponentInChildren<TextMesh> ();
		
		GameObject managerObject = GameObject.Find ("Game");
		
		// On the first scene load the Game component found in the scene becomes the singleton and
		// is initialized; on later loads the existing one is kept and this scene's copy is
		// deactivated.
		if(Game.getInstance() == null){
			Game._instance = managerObject.GetComponent<Game>();
			Game.getInstance().init();
		}else{
			managerObject.SetActive(false);
		}
		
		if(SceneManager.getInstance() == null){
			Game.loadGameObject("Code/SceneManager", true);
		}
		
		if(AudioManager.getInstance() == null){
			managerObject = Game.loadGameObject("Code/AudioManager", true);
			managerObject.GetComponent<AudioManager>().init();
		}
		
		// Starts on the last cleared stage index, wrapping to 0 past the final stage; it is
		// displayed 1-based with two digits, so 0 shows as 01.
		mySelectedStage = Game.getInstance().myClearStage;
		
		if(mySelectedStage >= GlobalRes.TOTAL_STAGE){
			mySelectedStage = 0;
		}
		
		// Only the first load stays on the title screen, since myStatus starts at STATUS_TITLE;
		// later loads go straight to the main menu.
		if(!Game.getInstance().myFirstInit){
			setStatus(STATUS_MAIN);
		}
		
		Game.getInstance ().myFirstInit = false;
		
		myStageSelectTxt.text = STAGE_TXT_TITLE;
		myStageSelectNum.text = (mySelectedStage + 1).ToString("D2");
		
		for(int i=0;i<TOTAL_WALL;i++){
			switch(i){
			case TYPE_DOOR_INDEX:
				myWallType[i] = TYPE_DOOR;
				break;
			case TYPE_OTHERS_INDEX:
				myWallType[i] = TYPE_OTHERS;
				break;
			default:
				myWallType[i] = TYPE_MENU;
				break;
			}
			
			myWallTouchBlockObjectList[i] = Game.loadGameObject("Prefab/StageSelect/WallTouchBlock", false);
			// Block i sits at yaw 30*i, pushed MENU_DISTANCE outward; the door's block starts
			// inactive.
			myWallTouchBlockObjectList[i].transform.eulerAngles += new Vector3(0,(30*i),0);
			myWallTouchBlockObjectList[i].transform.Translate(Vector3.left*MENU_DISTANCE);
			
			if(myWallType[i] == TYPE_DOOR) myWallTouchBlockObjectList[i].SetActive(false);
			
			myIsWallAvailable[i] = true;
			
		}
		
		// Menu frames go on menu walls only, starting at wall 6 and wrapping: 6, 7, 8, 9, 10, 11,
		// 0, 1, 2, 3, skipping 4 and 5.
		int wallPos = START_MENU_INDEX;

		for(int i=0;i<myMenuObjectList.Length;i++){
			
			// Frame i covers stages i*10+1 to (i+1)*10; a frame whose first stage is past
			// TOTAL_STAGE becomes a coming-soon frame and its wall is marked unavailable.
			if((i*(MENU_ROW*MENU_COL)) < GlobalRes.TOTAL_STAGE){
				myMenuObjectList[i] = Game.loadGameObject("Prefab/StageSelect/MenuFrame", false);
			}else{
				myMenuObjectList[i] = Game.loadGameObject("Prefab/StageSelect/ComingSoonFrame", false);
				myIsWallAvailable[wallPos] = false;
			}
			
			myMenuObjectList[i].transform.eulerAngles += new Vector3(0,(30*wallPos),0);
			myMenuObjectList[i].transform.Translate(Vector3.left*MENU_DISTANCE);
			
			NumTxt numTxt = myMenuObjectList[i].GetComponentInChildren<NumTxt>();
			numTxt.setText(((i*(MENU_ROW*MENU_COL))+1).ToString("D2") 
			               	+ ":" + (((i+1)*(MENU_ROW*MENU_COL))).ToString("D2"));
			
			for(int j=0;j<MENU_ROW*MENU_COL;j++){
				int btnIndex = i*(MENU_ROW*MENU_COL)+j;
				myMenuBtnObjectList[btnIndex] = Game.loadGameObject("Prefab/StageSelect/MenuButton", false);
				myMenuBtnObjectList[btnIndex].transform.parent = myMenuObjectList[i].transform;
				// Button j goes in column j%2 and row j/2, offset from BTN_START_POS along local y
				// and z; for j=3 that is (0, 0.9-1.75, 2.15-1.05) = (0, -0.85, 1.1). The first two
				// rows get a small extra turn.
				myMenuBtnObjectList[btnIndex].transform.localPosition = BTN_START_POS - new Vector3(0,BTN_X_OFFSET*(j%MENU_COL),BTN_Y_OFFSET*(j/MENU_COL));
				myMenuBtnObjectList[btnIndex].transform.localEulerAngles = Vector3.zero;
				if(j == 0 || j == 1){
					myMenuBtnObjectList[btnIndex].transform.RotateAroundLocal(Vector3.up,0.15f);
				}else if(j == 2 || j == 3){
					myMenuBtnObjectList[btnIndex].transform.RotateAroundLocal(Vector3.up,0.08f);
				}
				
				myMenuBtnObjectList[btnIndex].GetComponentInChildren<NumTxt>().setText((btnIndex+1).ToString("D2"));
				// A button is shown only up to the last cleared stage index and within
				// TOTAL_STAGE; with myClearStage 3, slots 0 to 3 (stages 1 to 4) appear.
				myMenuBtnObjectList[btnIndex].SetActive(btnIndex <= Game.getInstance().myClearStage && btnIndex < GlobalRes.TOTAL_STAGE);
			}
			
			wallPos = getNextMenuWallIndex(wallPos);
		}
		
		for(int i=0;i<mySnackCoverObjectList.Length;i++){
			mySnackCoverObjectList[i] = GameObject.Find ("SnackCabinet").transform.FindChild(
				       "Cover" + (i+1).ToString("D2")).gameObject;
			
			// Covers are hidden on the first CURR_MAX_SP_ITEM cabinet slots and shown on the rest;
			// each snack appears only if the player owns that item.
			if(i < GlobalRes.CURR_MAX_SP_ITEM){
				mySnackCoverObjectList[i].SetActive(false);
			}else{
				mySnackCoverObjectList[i].SetActive(true);
			}
		}

		for(int i=0;i<mySnackObjectList.Length;i++){
			mySnackObjectList[i] = GameObject.Find ("SnackCabinet").transform.FindChild(
				       "Snack" + (i+1).ToString("D2")).gameObject;

			if(Game.getInstance().myHasSpecialItemList[i]){
				mySnackObjectList[i].SetActive(true);
			}else{
				mySnackObjectList[i].SetActive(false);
			}
		}
		
		mySnackZoomControlObject = GameObject.Find("SnackZoomControl");
		mySnackZoomObject = mySnackZoomControlObject.transform.FindChild("ZoomItem").gameObject;
		
		for(int i=0;i<mySnackZoomObjectList.Length;i++){
			mySnackZoomObjectList[i] = mySnackZoomObject.transform.FindChild(
				       "SnackZoomItem" + (i+1).ToString("D2")).gameObject;
			
			mySnackZoomObjectList[i].SetActive(false);
		}
		
		// The zoom camera stays off until zoomInSnack.
		mySnackZoomControlObject.transform.GetComponent<Camera>().enabled = false;
		
	}
	
	void OnGUI() {
		// While on the title screen the title UI is drawn after the other UI.
		if(!myIsZoomCamera){
			myStageSelectUI.draw();
		}else{
			mySnackZoomUI.draw();
		}

		if(myStatus == STATUS_TITLE){
			myTitleUI.draw();
		}
	}
	
	// Update is called once per frame
  void Update () {
		
		// Escape is handled before anything else and ends the frame; while
		// CommonFunction.isShowing() is true all other input is skipped.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(CommonFunction.isShowing())
				CommonFunction.handleWebViewBackButton();
			else
				CommonFunction.showAidSDKDialog();
					
			return;			
		}
		
		if(CommonFunction.isShowing())
			return;
		
		if(myStatus == STATUS_TITLE){
			myTitleUI.process();
		}else{

			if(!myIsZoomCamera){
				myStageSelectUI.process();
			}else{
				mySnackZoomUI.process();
			}

			if(myStatus == STATUS_MAIN){

				myTouchTimer += Time.deltaTime;

				if(myIsMovingCamera){

					myTimer += Time.deltaTime;
					// Clamping the timer to MOVE_TIME makes the last lerp land exactly on
					// myEndRot. The target yaw may be below 0 or above 360 after the shortest-path
					// adjustment, so it is normalized before mapping; for example -30 becomes 330,
					// which is wall 10.
					if(myTimer >= MOVE_TIME){
						myTimer           = MOVE_TIME;
						myIsMovingCamera  = false;
						updateWallBlock(getSelectedWallIndex((myEndRot.y + 360.0f) % 360.0f));
					}  

					myCameraObject.transform.eulerAngles = Vector3.Lerp(myStartRot,myEndRot,myTimer/MOVE_TIME);
				}

				// Clearing myIsBeginTouch drops a touch in progress, so it gets no move or end
				// handling after touch is disabled.
				if(!myIsEnableTouch){
					myIsBeginTouch = false;
					return;
				}

				touchControlOnDevice();
			}
		}
		
		// The zoomed snack spins only while the timer is positive; a drag sets it below zero, so the
		// spin pauses until it climbs above zero again.
		if(myIsZoomCamera){
			if(mySnackZoomTimer > 0){
				mySnackZoomObject.transform.eulerAngles += new Vector3(0,0.3f,0);
			}else{
				mySnackZoomTimer += Time.deltaTime;
			}
		}
		
	}


	/// <summary>
	/// Mouse version of touchControlOnDevice, with the same begin, move and end routing.
	/// </summary>
	protected void touchControlOnEditor()
	{

		if(Input.GetMouseButtonDown(0))
		{
			myIsBeginTouch = onTouchBegin(Input.mousePosition);
		}else 
		if(Input.GetMouseButton(0))
		{
			if(myIsBeginTouch)
				onTouchMoving(Input.mousePosition);
		}else if(Input.GetMouseButtonUp(0))
		{
			if(myIsBeginTouch)
				onTouchEnd(Input.mousePosition);
			
		}
	}
	
	protected void touchControlOnDevice()
	{
		
		// Only the first touch is read; other fingers are ignored.
		if(Input.touches.Length > 0)
		{

			Touch t = Input.touches[0];
			Vector3 touchPos = t.position;

			if(t.phase == TouchPhase.Began)
			{
				
				myIsBeginTouch = onTouchBegin(touchPos);
			}else 
			if(t.phase == TouchPhase.Moved)
			{
				if(myIsBeginTouch)
					onTouchMoving(touchPos);
			}else if(t.phase == TouchPhase.Ended)
			{
				if(myIsBeginTouch)
					onTouchEnd(touchPos);
			}
			
		}
	}
	
	private bool onTouchBegin(Vector3 touchPoint){
		// Touches within 100 pixels of the screen bottom, or over a UI menu, are rejected and
		// never arm the drag.
		if(touchPoint.y <= 100) return false;
		
		if(myStageSelectUI.isTouchMenu(touchPoint)
		   || mySnackZoomUI.isTouchMenu(touchPoint)){
			return false;
		}
		
		myStartPoint = touchPoint;
		
		if(!myIsZoomCamera){
			myIsMovingCamera = false;
			myStartAngle = myCameraObject.transform.eulerAngles.y;
			myIsMinTouchMove = true;
			
			myTouchTimer = 0.0f;
			myStartWall = getSelectedWallIndex(myCameraObject.transform.eulerAngles.y);
		
		}else{
			mySnackZoomStartRot = mySnackZoomObject.transform.eulerAngles;
		}
		
		return true;		
	}
	
	private void onTouchMoving(Vector3 touchPoint){
		if(!myIsZoomCamera){
			Vector3 touchDistance = touchPoint - myStartPoint;
			// A drag across the full screen width turns the camera 60 degrees; dragging right
			// lowers the yaw.
			float deltaX = -touchDistance.x/Screen.width*ROTATE_angle;
			
			myCameraObject.transform.eulerAngles = new Vector3(0,myStartAngle + deltaX,0);
			
			// Once the finger gets MIN_TOUCH_MOVE_DIST, scaled by the UI scale, away from its
			// start, the touch is no longer a tap.
			if(Vector3.Distance(touchPoint,myStartPoint) >= GlobalRes.MIN_TOUCH_MOVE_DIST * Util.myUIScale){
				myIsMinTouchMove = false;
			}
		}else{
			Vector3 touchDistance = touchPoint - myStartPoint;
			// In zoom mode a full-width drag spins the snack 120 degrees, and setting the timer to
			// -0.5 pauses the automatic spin for about half a second after the last move.
			float deltaX = -touchDistance.x/Screen.width*120.0f;
			
			mySnackZoomTimer = -0.5f;
			
			mySnackZoomObject.transform.eulerAngles = mySnackZoomStartRot + new Vector3(0,deltaX,0);
		}
	}
	
	private void onTouchEnd(Vector3 touchPoint){
		
		if(!myIsZoomCamera){
			myTimer = 0.0f;
			
			myStartRot = myCameraObject.transform.eulerAngles;
			
			int nextIndex = getSelectedWallIndex(myCameraObject.transform.eulerAngles.y);
			
			// A flick is a drag under one second that still leaves the camera nearest its starting
			// wall; it steps one wall in the drag direction. From yaw 210 (wall 6), a small left
			// drag to 213 still maps to wall 6, so the target becomes wall 7 at 240.
			if(myTouchTimer < 1.0f && !myIsMinTouchMove){
				if(myStartWall == nextIndex){
					if(myStartPoint.x - touchPoint.x > 0){
						nextIndex++;
						if(nextIndex >= TOTAL_WALL){
							nextIndex = 0;
						}
					}else{
						nextIndex--;
						if(nextIndex < 0){
							nextIndex = TOTAL_WALL-1;
						}
					}
				}
			}
			
			// Target yaw is (n+1)*30; adding or subtracting 360 keeps the turn under 180 degrees,
			// so going from 350 to wall 0 turns the target 30 into 390, a 40-degree turn.
			myEndRot = new Vector3(0,(nextIndex+1)*30,0);
			
			if(myStartRot.y > myEndRot.y && myStartRot.y - myEndRot.y >= 180.0f){
				myEndRot +=  new Vector3(0,360.0f,0);
			}else if(myEndRot.y > myStartRot.y && myEndRot.y - myStartRot.y >= 180.0f){
				myEndRot -=  new Vector3(0,360.0f,0);
			}
			
			myIsMovingCamera = true;

			// A tap still snaps the camera, then casts a ray and matches the hit object's parent
			// against the door, the stage buttons and the snacks.
			if(myIsMinTouchMove){
				GameObject gm = getTouchItem(touchPoint);
				
				if(gm != null && gm.transform.parent != null){
			
					int selectedBtnIndex = getSelectedBtnIndex(gm.transform.parent.gameObject);
				
					if(gm.transform.parent.gameObject == myDoorObject){
						myIsEnableTouch = false;
						openDoor();
					}else if(selectedBtnIndex != -1){
						
						AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
						myIsEnableTouch = false;
						mySelectedStage = selectedBtnIndex;
						
						myStageSelectTxt.text = "-- --";
						myStageSelectNum.text = "--";
						
						// The button is pushed 0.1 back along local x, then moveTo returns it over
						// 0.2 seconds and calls moveBtnDone.
						myMenuBtnObjectList[mySelectedStage].transform.localPosition = myMenuBtnObjectList[mySelectedStage].transform.localPosition
																						- new Vector3(0.1f,0,0);
						
						MoveController.moveTo(gm.transform.parent.gameObject,myMenuBtnObjectList[mySelectedStage].transform.localPosition + new Vector3(0.1f,0,0),0.2f,true,this,"moveBtnDone");
					}
					
					for(int i=0;i<mySnackObjectList.Length;i++){
						if(gm.transform.parent.gameObject == mySnackObjectList[i]){
							zoomInSnack(i);
						}
					}
				}
			}else{
				// After a drag every block is turned on; Update turns off the target wall's block
				// when the camera arrives.
				updateWallBlock(-1);
			}
				
		}

	}

	private void updateWallBlock(int selectedWallIndex){
		for(int i=0;i<TOTAL_WALL;i++){
			myWallTouchBlockObjectList[i].SetActive(i != selectedWallIndex);
		}
	}
	
	/// <summary>
	/// Maps a camera yaw to the wall it faces, the inverse of (n+1)*30; yaws within 15 degrees of 0
	/// or 360 give wall 11, and an angle exactly between two walls gives the later one.
	/// </summary>
	private int getSelectedWallIndex(float angle){
		for(int i=0;i<=TOTAL_WALL;i++){
			if(angle >= (i-0.5f)*30.0f && angle < (i+0.5f)*30.0f){
				if(i-1 < 0) return 11;
				return i-1;
			}
		}
		
		// Reached only for angles outside -15 to 375 degrees.
		return 0;
	}
	
	private int getMenuIndex(int wallIndex){
		
		// Counts steps from wall 6 along menu walls, giving the frame index, so wall 0 gives 6;
		// non-menu or out-of-range walls give -1.
		if(wallIndex < 0 || wallIndex >= TOTAL_WALL || myWallType[wallIndex] != TYPE_MENU) return -1;

		int count = 0;
		int i = START_MENU_INDEX;
		while(i != wallIndex){
			i = getNextMenuWallIndex(i);
			count++;
		}
		
		return count;
	}
	
	private int getNextMenuWallIndex(int wallIndex){
		int nextWallPos = wallIndex;
		
		// Steps forward with wrap until it reaches a menu wall, so 3 gives 6, skipping walls 4 and
		// 5.
		do{
			nextWallPos++;
			if(nextWallPos > TOTAL_WALL-1){
				nextWallPos = 0;
			}
			
		}while(myWallType[nextWallPos] != TYPE_MENU);
		
		
		return nextWallPos;
	}
	
	private int getSelectedBtnIndex(GameObject gm){
		for(int i=0;i<myMenuBtnObjectList.Length;i++){
			if(gm == myMenuBtnObjectList[i]){
				return i;
			}
		}
		
		return -1;
	}
	private GameObject getTouchItem(Vector3 touchPoint){
		Ray ray = Camera.main.ScreenPointToRay (touchPoint);
		RaycastHit hit;
        // The ray starts at the main camera, reaches up to 1000 units and hits only the touch
        // layer.
        if(Physics.Raycast (ray, out hit, 1000, GlobalRes.LAYER_TOUCH)){
            return hit.transform.gameObject;
		}
		
		return null;
	}
	
	private void moveBtnDone(){
		AudioManager.playEff(GlobalRes.EFF_LIFT_ARRIVE);
      
		// Yaw 180 is (5+1)*30, the door wall; moveDoorDone runs after 1.7 seconds.
		MoveController.rotateTo(myCameraObject,new Vector3(0.0f,180.0f,0.0f),0.3f,true,null,null);
      
		Util.delayCallback(gameObject,"moveDoorDone",1.7f);
	}
	
	private void moveDoorDone(){
		myStageSelectTxt.text = STAGE_TXT_TITLE;
		myStageSelectNum.text = (mySelectedStage+1).ToString("D2");
		updateWallBlock(TYPE_DOOR_INDEX);
		openDoor();
	}

	private void openDoor(){
		GameObject gmFlamEff = myDoorObject.transform.FindChild(GlobalRes.PREFAB_FLAME_EFFECT_NAME).gameObject;
		
		if(gmFlamEff != null){
			ParticleSystem particle = gmFlamEff.GetComponent<ParticleSystem> ();
			// Turning loop off lets the flame burn out before the door animation starts half a
			// second later.
			particle.loop = false;
			Util.delayCallback(gameObject,"playOpenDoorAnimation",0.5f);
		}
	}
	
	private void playOpenDoorAnimation(){
		AudioManager.playEff(GlobalRes.EFF_DOOR_OPEN);
		Util.runAnimation(gameObject,myDoorObject.animation,GlobalRes.ANIME_DOOR_OPEN,"openDoorDone",0.0f);
		
		myStageSelectUI.fadeOut();
		AudioManager.stopBGM(true,1.5f);
	}
	
	private void openDoorDone(){
		setStatus(STATUS_START);
		
		// The camera moves 24 units along negative z over 1.5 seconds before the scene changes.
		MoveController.moveTo(myCameraObject,myCameraObject.transform.position - new Vector3(0,0,24),1.5f,false,this,"changeScene");
	}
	
	private void changeScene(){
		// The stage is stored 1-based and the scene ID is offset from it, so stage index 0 loads
		// scene 3.
		Game.getInstance().myCurrStage = mySelectedStage+1;
		Game.getInstance().loadSceneBySceneID(2+mySelectedStage+1);
	}
	
	public int getStatus(){
		return myStatus;
	}
	
	public void setStatus(int status){
		myStatus = status;
		
		// House ads and the web view icon are shown only in STATUS_MAIN.
		if(AdvertisementManager.getInstance() != null)
			AdvertisementManager.getInstance().setShowHouseAds(myStatus == STATUS_MAIN);
		
		if(myStatus == STATUS_MAIN)
			CommonFunction.showWebViewIcon();
		else
			CommonFunction.hideWebViewIcon();
		
	}
	
	private void zoomInSnack(int index){
		// Only the chosen snack model stays active in the zoom view, and its spin is reset to
		// zero.
		for(int i=0;i<mySnackZoomObjectList.Length;i++){
			mySnackZoomObjectList[i].SetActive(false);
		}

		mySnackZoomControlObject.transform.GetComponent<Camera>().enabled = true;
		mySnackZoomObjectList[index].SetActive(true);
		myIsZoomCamera = true;
		
		myCurrSnackZoomIndex = index;
		
		mySnackZoomObject.transform.eulerAngles = new Vector3(0,0,0);
	}
	
	public void zoomOutSnack(){
		mySnackZoomControlObject.transform.GetComponent<Camera>().enabled = false;
		myIsZoomCamera = false;
		
		myCurrSnackZoomIndex = -1;
	}
	
	public void moveToPrevWall(){
		// Ignored while the camera is turning or touch is disabled.
		if(!myIsMovingCamera && myIsEnableTouch){
			moveToWall(false,-1);
		}
	}
	public void moveToNextWall(){
		if(!myIsMovingCamera && myIsEnableTouch){
			moveToWall(true,-1);
		}
		
	}
	public void moveToWall(bool isMoveToNext,int currIndex){
		
		if(!myIsZoomCamera){
		
			myTimer = 0.0f;
			
			myStartRot = myCameraObject.transform.eulerAngles;
			
			int nextIndex = currIndex;
			if(nextIndex == -1){
				nextIndex = getSelectedWallIndex(myCameraObject.transform.eulerAngles.y);
			}
			
			if(isMoveToNext){
				nextIndex++;
				if(nextIndex >= TOTAL_WALL){
					nextIndex = 0;
				}
			}else{			
				nextIndex--;
				if(nextIndex < 0){
					nextIndex = TOTAL_WALL-1;
				}
			}
			
		
			myEndRot = new Vector3(0,(nextIndex+1)*30,0);
			
			if(myStartRot.y > myEndRot.y && myStartRot.y - myEndRot.y >= 180.0f){
				myEndRot +=  new Vector3(0,360.0f,0);
			}else if(myEndRot.y > myStartRot.y && myEndRot.y - myStartRot.y >= 180.0f){
				myEndRot -=  new Vector3(0,360.0f,0);
			}

			// Unavailable walls are skipped by recursing from them in the same direction; if walls
			// 10 and 11 held coming-soon frames, moving next from wall 9 lands on wall 0. Walls 4
			// and 5 are always available.
			if(!myIsWallAvailable[nextIndex]){
				moveToWall(isMoveToNext,nextIndex);
			}else{
				myIsMovingCamera = true;
			}
		}
	}
}
