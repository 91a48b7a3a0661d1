/*
 * Base class for one stage scene: it makes sure the shared Game, SceneManager and AudioManager
 * singletons exist, creates the UI, game, camera, light and item-camera controllers, and then runs
 * the stage each frame. Start calls init once, which publishes the static instance first, then
 * builds managers, finds pickup items, the exit and the door, and calls the subclass's stageSetup
 * last. Update moves the UI, then, while the status allows play, runs game and camera control,
 * routes touches through the UI menu check, GameControl and the stage hooks, and calls the
 * subclass's process. The end sequence begins in goToExitAndEndGame and finishes in Update once
 * the player is back at the start and the camera has reached the exit.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class StageManager : MonoBehaviour
{
    /// <summary>
    /// Update skips all game logic in INIT, IS_END_DONE and PAUSE, and UIManager uses the same
    /// value to pick which UI draws.
    /// </summary>
    public const int GAME_STATUS_INIT = 0;
    public const int GAME_STATUS_START = 1;
    public const int GAME_STATUS_CAN_END = 2;
    public const int GAME_STATUS_IS_END = 3;
    public const int GAME_STATUS_IS_END_DONE = 4;
    public const int GAME_STATUS_PAUSE = 5;

    /// <summary>
    /// Set in init, so the most recently initialised stage is the one returned.
    /// </summary>
    private static StageManager _instance;

    protected int myGameStatus;

    public UIManager myUIManager;
    public InventoryManager myInventoryManager;
    public SlashManager mySlashManager;
    public GameControl myGameControl;
    public CameraControl myCameraControl;
    public LightControl myLightControl;
    public ItemCameraControl myItemCameraControl;
    public BaseUINode myInGameUIBackNode; //for other sheet background node
    public BaseUINode myInGameUIFrontNode; //for other sheet foreground node

    protected GameObject myExitTouchObj;
    protected GameObject myDoorGameObj;

    /// <summary>
    /// Found by tag; setItem matches them by their parent's name.
    /// </summary>
    protected GameObject[] myPickupItems;

    public bool myIsZoomItem;
    public bool myIsEnableTouch = true;
    public bool myIsEnableMultiTouch;
    public bool myIsEnableTouchMoveChecking = true; //touch not moving during slash

    /// <summary>
    /// Filled by goToExitAndEndGame and used by Update to aim the end-of-game camera.
    /// </summary>
    private ZoomObject myExitZoomObj;
    /// <summary>
    /// These two hold openDoor's arguments so that playOpenDoorAnimation can run later from a
    /// delayed callback.
    /// </summary>
    private GameObject myTmpDoorGameObject;
    private string myTmpCallback;
    private bool myInitFlag;
    private bool myIsBeginTouch;
    private bool myIsEnableMainMenu = true;
    /// <summary>
    /// The end sequence takes two flags: reset is set once the return to the start point has been
    /// ordered, and moving once the camera move to the exit has begun.
    /// </summary>
    private bool myIsEndGameResetCamera;
    private bool myIsEndGameMovingCamera;
    private Vector3 myTouchBeginPt;
    private Vector3 myTouchEndPt;

    public static StageManager getInstance()
    {
        return _instance;
    }

    // Use this for initialization
    void Start()
    {
        if (myInitFlag)
            return;

        myInitFlag = true;

        init();

        // init has assigned Game's instance by this point when none existed before.
        Game.getInstance().showBannerAds();
    }

    void init()
    {
        _instance = this;

        // When no Game instance exists yet, the scene's Game object is adopted; otherwise another
        // instance is already in charge and the scene's copy is deactivated.
        GameObject gameObj = GameObject.Find("Game");
        if (Game.getInstance() == null)
        {
            Game._instance = gameObj.GetComponent<Game>();
        }
        else
        {
            gameObj.SetActive(false);
        }

        if (SceneManager.getInstance() == null)
        {
            Game.loadGameObject("Code/SceneManager", true);
        }

        if (AudioManager.getInstance() == null)
        {
            Game.loadGameObject("Code/AudioManager", true);
        }

        // Managers are built before items and game objects, and stageSetup runs last so the
        // subclass finds everything in place.
        initManager();

        setupItems();
        setupGameObject();
        stageSetup();
    }

    //initialise single manager
    void initManager()
    {
        // GameController carries the UI, game and camera components as children, and each one is
        // handed this stage through init.
        GameObject gameController = Game.loadGameObject("Code/GameController");
        myUIManager = gameController.GetComponentInChildren<UIManager>();
        myUIManager.init(this);
        myGameControl = gameController.GetComponentInChildren<GameControl>();
        myGameControl.init(this);
        myCameraControl = gameController.GetComponentInChildren<CameraControl>();
        myCameraControl.init(this);

        gameController = Game.loadGameObject("Code/LightController");
        myLightControl = gameController.GetComponent<LightControl>();

        gameController = Game.loadGameObject("Code/ItemCameraController");
        myItemCameraControl = gameController.GetComponent<ItemCameraControl>();
        myItemCameraControl.init(this);

        // Inventory and slash managers are plain objects created with new, not scene components.
        myInventoryManager = new InventoryManager();
        myInventoryManager.init();

        mySlashManager = new SlashManager();
    }

    //init items
    void setupItems()
    {
        //init pickup items
        myPickupItems = GameObject.FindGameObjectsWithTag(GlobalRes.TAG_PICKUP_ITEM);

        //for stage 2 and more, player already has sword
        if (Game.getInstance().myCurrStage > 1)
        {
            //setup sword
            GameObject swordGameObject = Game.loadGameObject("Prefab/Item/Sword");
            Item sword = swordGameObject.GetComponentInChildren<Item>();
            sword.myItemID = GlobalRes.ITEM_SWORD_ID;
            sword.getItem();
        }
    }

    //init game objects
    void setupGameObject()
    {
        // Both are looked up by exact scene name and are null when no object has that name.
        myExitTouchObj = GameObject.Find("Exit");
        myDoorGameObj = GameObject.Find("s01-door-a01");
    }

    void OnGUI()
    {
        //draw UI after render
        myUIManager.draw();
    }

    // Update is called once per frame
    void Update()
    {
        //update UI first
        myUIManager.process();

        //skip when init or end
        if ((myGameStatus == GAME_STATUS_INIT)
            || (myGameStatus == GAME_STATUS_IS_END_DONE)
            || (myGameStatus == GAME_STATUS_PAUSE))
            return;

        // These two run in every status that gets past the check above, including IS_END.
        myGameControl.process();
        myCameraControl.process();

        if (myIsZoomItem)
            myItemCameraControl.process();

        if (myGameStatus == GAME_STATUS_IS_END)
        {
            // Only after both conditions hold does the first pass start a 2 s camera move to the
            // exit's zoom camera and stop music and sounds. Later passes wait for the camera to
            // stop moving, then set IS_END_DONE, which makes Update return early from then on, so
            // updateClearStage is called once.
            if (myGameControl.myIsAtStartPos == true &&
                myIsEndGameResetCamera == true)
            {
                if (myIsEndGameMovingCamera)
                {
                    //check moving done
                    if (myCameraControl.myStatus !=
                        CameraControl.STATUS_MOVING)
                    {
                        myGameStatus = GAME_STATUS_IS_END_DONE;

                        //game done, update stage
                        Game.getInstance().updateClearStage();
                    }
                }
                else
                {
                    myIsEndGameMovingCamera = true;
                    myCameraControl.moveToCameraObject(myExitZoomObj.myZoomCamObj,
                        myExitZoomObj.gameObject, 2f);

                    //bgm off
                    AudioManager.stopBGM(true, 2);
                    AudioManager.mySoundManager.StopAllSound();
                }
            }
        }
        else if (myIsEnableTouch && myCameraControl.myStatus != CameraControl.STATUS_MOVING)
        {
            // Only device touches are read here; mouse input has its own handler.
            touchControlOnDevice();
        }
        else
        {
            // Clearing the flag drops a gesture that was in progress when touch was disabled or
            // the camera began moving, so its later move and end events are ignored.
            myIsBeginTouch = false;
        }

        // The subclass's per-frame logic runs after input in every status not skipped above.
        process();
    }

    //proccess editor mouse control
    protected void touchControlOnEditor()
    {
        // The mouse position is wrapped as a one-point list so the multi-touch handlers can be
        // driven by a mouse.
        List<Vector3> touchesPoint = new List<Vector3>();
        touchesPoint.Add(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            if (myIsEnableMultiTouch)
            {
                myIsBeginTouch = onTouchesBegin(touchesPoint);
            }
            else
            {
                myIsBeginTouch = onTouchBegin(Input.mousePosition);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if (myIsBeginTouch)
            {
                if (myIsEnableMultiTouch)
                {
                    onTouchesMoving(touchesPoint);
                }
                else
                {
                    onTouchMoving(Input.mousePosition);
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (myIsBeginTouch)
            {
                if (myIsEnableMultiTouch)
                {
                    onTouchesEnd(touchesPoint);
                }
                else
                {
                    onTouchEnd(Input.mousePosition);
                }
            }
        }
    }

    //precess mult touch
    protected void touchControlOnDevice()
    {
        // With no touches nothing changes, so a gesture begun earlier stays open.
        if (Input.touches.Length <= 0)
            return;

        if (!myIsEnableMultiTouch)
        {
            //get first touch
            Touch mTouch = Input.touches[0];
            // Only the first touch counts; Stationary and Canceled phases trigger nothing.
            Vector3 touchPosition = mTouch.position;

            if (mTouch.phase == TouchPhase.Began)
            {
                myIsBeginTouch = onTouchBegin(touchPosition);
            }
            else if (mTouch.phase == TouchPhase.Moved)
            {
                if (myIsBeginTouch)
                {
                    onTouchMoving(touchPosition);
                }
            }
            else if (mTouch.phase == TouchPhase.Ended)
            {
                if (myIsBeginTouch)
                {
                    onTouchEnd(touchPosition);
                }
            }
        }
        else
        {
            // The list grows during the loop, so touch i's handler sees points 0 to i, and two
            // touches beginning in the same frame call onTouchesBegin twice, the second time with
            // both points. Handlers read touchesPoint[0], which is always the first touch.
            List<Vector3> touchesPoint = new List<Vector3>();
            
            for (int i = 0; i < Input.touchCount; i++)
            {
                touchesPoint.Add(Input.touches[i].position);

                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    myIsBeginTouch = onTouchesBegin(touchesPoint);
                }
                else if (Input.touches[i].phase == TouchPhase.Moved)
                {
                    if (myIsBeginTouch)
                    {
                        onTouchesMoving(touchesPoint);
                    }
                }
                else if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    if (myIsBeginTouch)
                    {
                        onTouchesEnd(touchesPoint);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns whether this gesture is captured; move and end events are only delivered for a
    /// captured gesture. A touch on the item or main menu is never captured. In slash mode
    /// GameControl keeps the gesture, except that a touch on the exit object is decided by the
    /// stage hook. Since the base hooks return false, a stage that does not override them captures
    /// only slash gestures.
    /// </summary>
    bool onTouchBegin(Vector3 touchPoint)
    {
        myTouchBeginPt = touchPoint;

        //check game ui for item menu or main menu
        if (myUIManager.myGameUI.isTouchItemMenu(touchPoint) ||
            myUIManager.myGameUI.isTouchMainMenu(touchPoint))
        {
            return false;
        }

        //check valid tap
        if (myGameControl.onTouchBegin(touchPoint))
        {
            //for game control
            if (myGameControl.myIsSlash)
            {
                GameObject touchObj = getTouchItem(touchPoint);

                if (touchObj == myExitTouchObj)
                {
                    return onStageTouchBegin(touchPoint);
                }

                return true;
            }

            return onStageTouchBegin(touchPoint);
        }

        return false;
    }

    /// <summary>
    /// In slash mode every move goes to GameControl; otherwise both the stage hook and
    /// GameControl's touch-move flag must accept it.
    /// </summary>
    void onTouchMoving(Vector3 touchPoint)
    {
        if (myGameControl.myIsSlash)
        {
            myGameControl.onTouchMoving(touchPoint);
            return;
        }

        if (onStageTouchMoving(touchPoint))
        {
            //check valid touch move
            if (myGameControl.myIsTouchMove)
            {
                myGameControl.onTouchMoving(touchPoint);
            }
        }
    }

    void onTouchEnd(Vector3 touchPoint)
    {
        // Recorded before the branch so that isTouchMoved can compare it with the begin point.
        myTouchEndPt = touchPoint;

        if (myGameControl.myIsSlash)
        {
            myGameControl.onTouchEnd(touchPoint);
            return;
        }

        //check not moving
        if (!isTouchMoved())
        {
            if (onStageTouchEnd(touchPoint))
            {
                myGameControl.onTouchEnd(touchPoint);
            }
        }
    }

    /// <summary>
    /// Stage hooks for single touches; a subclass returns true to accept the event.
    /// </summary>
    public virtual bool onStageTouchBegin(Vector3 touchPoint)
    {
        return false;
    }

    public virtual bool onStageTouchMoving(Vector3 touchPoint)
    {
        return false;
    }

    public virtual bool onStageTouchEnd(Vector3 touchPoint)
    {
        return false;
    }

    /// <summary>
    /// These mirror the single-touch handlers, using the first point for the UI and GameControl
    /// checks and passing the whole list to the stage hooks.
    /// </summary>
    bool onTouchesBegin(List<Vector3> touchesPoint)
    {
        myTouchBeginPt = touchesPoint[0];

        //check game ui for item menu or main menu
        if (myUIManager.myGameUI.isTouchItemMenu(touchesPoint[0]) ||
            myUIManager.myGameUI.isTouchMainMenu(touchesPoint[0]))
        {
            return false;
        }

        //check valid tap
        if (myGameControl.onTouchBegin(touchesPoint[0]))
        {
            //for game control
            if (myGameControl.myIsSlash)
            {
                GameObject touchObj = getTouchItem(touchesPoint[0]);

                if (touchObj == myExitTouchObj)
                {
                    return onStageTouchesBegin(touchesPoint);
                }

                return true;
            }

            return onStageTouchesBegin(touchesPoint);
        }

        return false;
    }

    void onTouchesMoving(List<Vector3> touchesPoint)
    {
        if (myGameControl.myIsSlash)
        {
            myGameControl.onTouchMoving(touchesPoint[0]);
            return;
        }

        if (onStageTouchesMoving(touchesPoint))
        {
            //check valid touch move
            if (myGameControl.myIsTouchMove)
            {
                myGameControl.onTouchMoving(touchesPoint[0]);
            }
        }
    }

    void onTouchesEnd(List<Vector3> touchesPoint)
    {
        myTouchEndPt = touchesPoint[0];

        if (myGameControl.myIsSlash)
        {
            myGameControl.onTouchEnd(touchesPoint[0]);
            return;
        }

        //check not moving
        if (!isTouchMoved())
        {
            if (onStageTouchesEnd(touchesPoint))
            {
                myGameControl.onTouchEnd(touchesPoint[0]);
            }
        }
    }

    public virtual bool onStageTouchesBegin(List<Vector3> touchesPoint)
    {
        return false;
    }

    public virtual bool onStageTouchesMoving(List<Vector3> touchesPoint)
    {
        return false;
    }

    public virtual bool onStageTouchesEnd(List<Vector3> touchesPoint)
    {
        return false;
    }

    /// <summary>
    /// With checking off, every gesture counts as a tap. Otherwise the distance must exceed the
    /// minimum, so begin (100,100) and end (100,130) is a move only when MIN_TOUCH_MOVE_DIST is
    /// below 30.
    /// </summary>
    bool isTouchMoved()
    {
        //just handle sor slash moving
        if (!myIsEnableTouchMoveChecking)
            return false;

        if (Vector3.Distance(myTouchBeginPt, myTouchEndPt) > GlobalRes.MIN_TOUCH_MOVE_DIST)
        {
            return true;
        }

        return false;
    }

    //kill game
    public void goToExitAndEndGame()
    {
        // Setting IS_END at once moves Update onto the end branch, which waits for the reset flag
        // set below.
        myGameStatus = GAME_STATUS_IS_END;

        myInventoryManager.unselectAllItems();

        fadeMainUI(0.5f, 0.0f);
        setEnableMainUI(false);

        ZoomObject zoomObj = myExitTouchObj.GetComponentInChildren<ZoomObject>();

        // Without a ZoomObject under the exit, only a log is written, the reset flag stays false,
        // and Update never reaches IS_END_DONE.
        if (zoomObj != null)
        {
            myExitZoomObj = zoomObj;
            // Update waits for GameControl to report it is back at the start before the camera
            // moves.
            myGameControl.backToStartPoint();
            myIsEndGameResetCamera = true;
        }
        else
        {
            Debug.Log("Exit zoom camera not found!!!");
        }
    }

    /// <summary>
    /// If the door has a flame child, that particle system stops looping and the door animation
    /// starts 0.5 s later through a callback by name; without a flame it starts at once.
    /// </summary>
    public void openDoor(GameObject doorGameObject, string callback)
    {
        myTmpDoorGameObject = doorGameObject;
        myTmpCallback = callback;

        //play door particle
        Transform doorFlameTransform = doorGameObject.transform.FindChild(GlobalRes.PREFAB_FLAME_EFFECT_NAME);
        GameObject doorFlame = (doorFlameTransform != null) ? doorFlameTransform.gameObject : null;

        if (doorFlame != null)
        {
            ParticleSystem doorFlamePS = doorFlame.GetComponent<ParticleSystem>();
            doorFlamePS.loop = false;
            Util.delayCallback(gameObject, "playOpenDoorAnimation", 0.5f);
        }
        else
        {
            playOpenDoorAnimation();
        }
    }

    public void playOpenDoorAnimation()
    {
        // Runs on the door's Animation, with this object and the stored callback passed to
        // Util.runAnimation.
        Util.runAnimation(gameObject, myTmpDoorGameObject.animation, GlobalRes.ANIME_DOOR_OPEN, myTmpCallback, 0.0f);

        //play open door sound
        AudioManager.playEff(GlobalRes.EFF_DOOR_OPEN);
    }

    /// <summary>
    /// Other components read and write the status through these two methods, which is how START is
    /// reached after INIT.
    /// </summary>
    public int getStatus()
    {
        return myGameStatus;
    }

    public void setStatus(int status)
    {
        myGameStatus = status;
    }

    public Vector3 getHitPoint(Vector3 touchPoint)
    {
        return myGameControl.getHitPoint(touchPoint);
    }

    public GameObject getTouchItem(Vector3 touchPoint)
    {
        return myGameControl.getTouchItem(touchPoint);
    }

    //get slash item
    public GameObject getSlashItem(Vector3 touchPoint)
    {
        return mySlashManager.getSlashItem(touchPoint);
    }

    public bool isSlashWholeObject(SlashObject slashObject)
    {
        return mySlashManager.isSlashWholeObject(myGameControl.myStartPoint,
            myGameControl.myEndPoint, slashObject);
    }

    /// <summary>
    /// Any object whose name contains ZoomController never counts. With the depth check, the touch
    /// must also happen while no item is zoomed and pass the camera's canTouchObj test.
    /// </summary>
    public bool hasTouchObject(GameObject touchItem, Item item, bool checkCameraDepth = false)
    {
        if (touchItem.name.Contains("ZoomController"))
            return false;

        if (checkCameraDepth)
        {
            return ((!myIsZoomItem) && (touchItem == item.gameObject) && myCameraControl.canTouchObj(touchItem));
        }
        else
        {
            return (touchItem == item.gameObject);
        }
    }

    public bool hasTouchObject(GameObject touchItem, GameObject targetObject, bool checkCameraDepth = false)
    {
        if (touchItem.name.Contains("ZoomController"))
            return false;

        // This overload matches when the touched object's parent is the target, not the target
        // itself, and never while an item is zoomed, whatever the depth flag.
        bool result = ((!myIsZoomItem) && (touchItem.transform.parent != null) && 
            (touchItem.transform.parent.gameObject == targetObject));

        if (checkCameraDepth)
            return (result && myCameraControl.canTouchObj(touchItem));

        return result;
    }

    /// <summary>
    /// Same test as the overload below, with the matched object discarded.
    /// </summary>
    public bool hasTouchObject(GameObject touchItem, GameObject[] gameObjectList, bool checkCameraDepth)
    {
        GameObject out_GameObject = null;
        return hasTouchObject(touchItem, gameObjectList, checkCameraDepth, ref out_GameObject);
    }

    public bool hasTouchObject(GameObject touchItem, GameObject[] gameObjectList, bool checkCameraDepth, ref GameObject touchedGameObject)
    {
        if (touchItem.name.Contains("ZoomController"))
            return false;

        // The first matching entry wins and is written to touchedGameObject; with no match the ref
        // value is left unchanged.
        for (int i = 0; i < gameObjectList.Length; i++)
        {
            if (hasTouchObject(touchItem, gameObjectList[i], checkCameraDepth))
            {
                touchedGameObject = gameObjectList[i];
                return true;
            }
        }

        return false;
    }

    //find item
    public Item setItem(string name, int itemID)
    {
        // Matches the parent name exactly and case-sensitively; the first match gets the id, and
        // null is returned when none matches.
        for (int i = 0; i < myPickupItems.Length; i++)
        {
            if (string.Compare(myPickupItems[i].transform.parent.name, name) == 0)
            {
                Item item = myPickupItems[i].GetComponentInChildren<Item>();
                item.myItemID = itemID;

                return item;
            }
        }

        Debug.Log("Item " + name + " not found!!!");

        return null;
    }

    /// <summary>
    /// The item camera object is active only while zoomed, and enabling it shows the currently
    /// selected inventory item.
    /// </summary>
    public void setZoomItem(bool flag)
    {
        myIsZoomItem = flag;

        if (myItemCameraControl != null)
        {
            myItemCameraControl.gameObject.SetActive(flag);

            if (flag)
            {
                myItemCameraControl.showItem(myInventoryManager.getSelectedItemIndex());
            }
        }
    }

    public void setMeshRenderer(MeshRenderer renderer, int index)
    {
        // Renderer.materials returns a copy of the array, so it must be assigned back. The
        // material at index is copied into the last slot: with [normal, oops, shown] and index 1
        // the result is [normal, oops, oops].
        Material[] myMaterials = renderer.materials;
        myMaterials[myMaterials.Length - 1] = myMaterials[index];
        renderer.materials = myMaterials;
    }

    public void setMeshRenderer(SkinnedMeshRenderer renderer, int index)
    {
        Material[] myMaterials = renderer.materials;
        myMaterials[myMaterials.Length - 1] = myMaterials[index];
        renderer.materials = myMaterials;
    }

    /// <summary>
    /// The menu is enabled at once, but touch and the main-UI flag come back only when enableMainUI
    /// fires after the fade.
    /// </summary>
    public void fadeInMainUI(float duration)
    {
        myUIManager.setEnableMainMenu(true);

        Util.delayCallback(gameObject, "enableMainUI", duration);
        myUIManager.myGameUI.fade(duration, 1);
    }

    public void fadeOutMainUI(float duration)
    {
        // Touch and the menu are disabled before the fade starts.
        setEnableMainUI(false);
        myUIManager.myGameUI.fade(duration, 0);
    }

    /// <summary>
    /// One switch covers both the main menu and stage touch handling.
    /// </summary>
    public void setEnableMainUI(bool flag)
    {
        myIsEnableMainMenu = flag;
        myIsEnableTouch = flag;
        myUIManager.setEnableMainMenu(flag);
    }

    public bool isEnableMainUI()
    {
        return myIsEnableMainMenu;
    }

    /// <summary>
    /// Parameterless target for the delayed callback in fadeInMainUI.
    /// </summary>
    void enableMainUI()
    {
        setEnableMainUI(true);
    }

    void fadeMainUI(float duration, float alpha)
    {
        myUIManager.myGameUI.fade(duration, alpha);
    }

    /// <summary>
    /// Called once at the end of init.
    /// </summary>
    public abstract void stageSetup();

    /// <summary>
    /// Called every frame after input while the status allows play.
    /// </summary>
    public abstract void process();

    public abstract void slashTrigger(List<SlashObject> slashObjectList);
}
