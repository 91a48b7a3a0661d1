/*
 * Runs one stage where several touch puzzles share the scene: papers dragged on a desk, two lamp
 * buttons that swap the papers' mesh, a safe, a flashlight that shows a draggable torch glow over
 * a brick-wall hint, and a 49-brick wall. Lighting the right three bricks slides the wall away.
 * Slashing the monster then opens the door, and the next exit tap ends the game. Touch handlers
 * share per-drag flags and grab offsets, process updates the torch and the brick pulse every
 * frame, and delayed callbacks chain the wall and monster sequences.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage020 : StageManager
{

	private const int NUM_OF_PAPER = 5;
	private const int NUM_OF_LAMP_BTN = 2;
	private const int NUM_OF_ANSWER = 3;
	private const int NUM_OF_GLOW_OBJ = 49;

	/// <summary>
	/// Mesh indexes passed to setMeshRenderer. Turning the lamp on gives every paper the hint mesh,
	/// and turning it off gives the normal mesh.
	/// </summary>
	private readonly int PAPER_NORMAL_MESH = 0;
	private readonly int PAPER_HINT_MESH = 1;

	/// <summary>
	/// Indexes into myLampBtnList, which is filled from ButtonTouchController0 and
	/// ButtonTouchController1.
	/// </summary>
	private readonly int LAMP_ON = 0;
	private readonly int LAMP_OFF = 1;

	private readonly int ITEM_FLASH_LIGHT_ID = 1;
	/// <summary>
	/// Zero-based brick indexes, so the right bricks are glow14, glow24 and glow41 (touched through
	/// TouchController14, 24 and 41). checkAnswer does not care about order.
	/// </summary>
	private readonly int[] CORRECT_ANSWER = {13, 23, 40};

	private GameObject myMonsterObject;
	private Monster myMonster;

	private DeskA myDesk;
	private Drawer myDrawer;
	private Safe mySafe;
	private LampB myLamp;

	/// <summary>
	/// Offset from the touch hit point to the held paper. Dragging keeps the paper where it was
	/// grabbed instead of snapping its centre to the finger.
	/// </summary>
	private float myTouchPaperDifferenceX;
	private float myTouchPaperDifferenceZ;

	private GameObject myDeskTouchObject;

	private GameObject[] myPaperList = new GameObject[NUM_OF_PAPER];
	/// <summary>
	/// One drag flag per paper. onStageTouchEnd clears the first set flag it finds.
	/// </summary>
	private bool[] myHasTouchPaperList = new bool[NUM_OF_PAPER];

	private GameObject[] myLampBtnList = new GameObject[NUM_OF_LAMP_BTN];

	private Item myFlashLightItem;

	private GameObject myWallObject;
	private GameObject myWallZoomControllerObj;
	private GameObject[] myGlowEffectObjectList = new GameObject[NUM_OF_GLOW_OBJ];
	private GameObject myWallOpenEffectObject;
	private GameObject myWallSlashControllerObject;
	private ZoomObject myMonsterZoomObj;
	/// <summary>
	/// Number of lit bricks, from 0 to NUM_OF_ANSWER. Wall taps are ignored while it equals 3.
	/// </summary>
	private int mySelectBrickCount;

	private GameObject myWallHintObject;
	private GameObject myTorchGlowEffectObject;

	private bool myHasTouchWallHint;
	/// <summary>
	/// Same idea as the paper offsets, but in x and y, with the glow's z kept.
	/// </summary>
	private float myTouchTorchGlowDifferenceX;
	private float myTouchTorchGlowDifferenceY;

	/// <summary>
	/// Clamp box for the torch glow. Its centre, (0, 4.55), is where the glow starts and where the
	/// hint mask offset is zero.
	/// </summary>
	private readonly float TORCH_GLOW_MIN_X = -4.6F;
	private readonly float TORCH_GLOW_MAX_X = 4.6F;

	private readonly float TORCH_GLOW_MIN_Y = 1.9F;
	private readonly float TORCH_GLOW_MAX_Y = 7.2F;

	private GameObject[] myWallTouchObjList = new GameObject[NUM_OF_GLOW_OBJ];

	private Material myWallHintMaterial;
	/// <summary>
	/// One alpha shared by every brick glow, pulsed between 0 and 0.5 by brickFlashing.
	/// </summary>
	private float myBrickGlowAplha = 0.5F;
	private float myBrickShowTimer;
	private bool isMyBrickGlowAlphaDecreasing = true; 

	private bool myIsLampOn;
	/// <summary>
	/// Set when the wall finishes moving, which stops process from turning the torch glow and hint
	/// on again.
	/// </summary>
	private bool myIsWallOpen;

	public override void stageSetup ()
	{
		myMonsterObject = GameObject.Find("Monster");
		myMonster = myMonsterObject.GetComponent<Monster>();
		
		myDesk = GameObject.Find("DeskA").GetComponent<DeskA>();
		myDesk.init();
		
		myDeskTouchObject = GameObject.Find("DeskTopTouchController");
		myDeskTouchObject.SetActive(false);
		
		myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
		myDrawer.init();
		
		myLamp = GameObject.Find("LampB").GetComponent<LampB>();
		myLamp.init(true, false);
		
		mySafe = GameObject.Find("Safe").GetComponent<Safe>();
		mySafe.init(this, "a", false, 6);
		mySafe.setPassword("6294");
		
		for (int i = 0; i < NUM_OF_PAPER; i++)
		{
			// Objects are looked up by numbered names: i = 0 finds s01-paper-a01 and i = 4 finds
			// s01-paper-a05.
			myPaperList[i] = GameObject.Find("s01-paper-a"+(i + 1).ToString("D2"));
			myHasTouchPaperList[i] = false;
		}
		
		for (int i = 0; i < NUM_OF_LAMP_BTN; i++)
		{
			myLampBtnList[i] = GameObject.Find("ButtonTouchController"+i);
		}
		
		myFlashLightItem = setItem("FlashLight", ITEM_FLASH_LIGHT_ID);
		
		myWallObject = GameObject.Find("s01-brick-wall-a01");
		myWallZoomControllerObj = myWallObject.transform.FindChild("ZoomController").gameObject;
		
		for (int i = 0; i < NUM_OF_GLOW_OBJ; i++)
		{
			// Glow i and touch controller i share the suffix i + 1, so both arrays use the same
			// index for a brick. Every glow starts off.
			myGlowEffectObjectList[i] = GameObject.Find("brick glow effect").transform.FindChild("glow"+(i + 1).ToString("D2")).gameObject;
			myWallTouchObjList[i] = myWallObject.transform.FindChild("TouchController"+(i + 1).ToString("D2")).gameObject;
			myGlowEffectObjectList[i].SetActive(false);
		}
		
		myWallOpenEffectObject = GameObject.Find("brick wall open effect");
		myWallOpenEffectObject.SetActive(false);
		
		myWallSlashControllerObject = myWallObject.transform.FindChild("SlashController").gameObject;
		myMonsterZoomObj = GameObject.Find("MonsterZoomController").GetComponent <ZoomObject>();
		
		myWallHintObject = GameObject.Find("brick wall hints");
		// The hint and torch glow start hidden. Only process turns them on, while the flashlight
		// is selected.
		myWallHintObject.SetActive(false);
		myWallHintMaterial = myWallHintObject.transform.FindChild("plane").GetComponent <MeshRenderer>().material;
		// An offset of (0, 0) matches the torch glow's centred start position.
		myWallHintMaterial.SetTextureOffset("_Mask", new Vector2(0, 0));
		
		myTorchGlowEffectObject = GameObject.Find("torch glow effect");
		myTorchGlowEffectObject.SetActive(false);
	}

	// called each frame
	public override void process()
	{
		myDesk.process();
		myDrawer.process();

		// The torch and hint show only while the flashlight is selected and the wall's
		// ZoomController child is inactive. Otherwise both are hidden every frame.
		if (myInventoryManager.isItemSelected(ITEM_FLASH_LIGHT_ID) && !myWallZoomControllerObj.activeSelf)
		{
			// Only on the frame they first appear, and never after the wall has opened, is the
			// glow put back at (0, 4.55) with the mask offset at zero.
			if (!myTorchGlowEffectObject.activeSelf && !myIsWallOpen)
			{
				myTorchGlowEffectObject.SetActive(true);
				myWallHintObject.SetActive(true);
				myTorchGlowEffectObject.transform.position = new Vector3((TORCH_GLOW_MIN_X + TORCH_GLOW_MAX_X) / 2, (TORCH_GLOW_MIN_Y + TORCH_GLOW_MAX_Y) / 2, myTorchGlowEffectObject.transform.position.z);
				myWallHintMaterial.SetTextureOffset("_Mask", new Vector2(0, 0));
			}
		}
		else
		{
			myTorchGlowEffectObject.SetActive(false);
			myWallHintObject.SetActive(false);
		}
		
		brickFlashing();
	}

	public override bool onStageTouchBegin(Vector3 touchPoint)
	{
		GameObject touchItem = getTouchItem(touchPoint);
		
		if (touchItem == null)
		{
			return true;
		}
		
		// Grabs are taken only in GAME_STATUS_START. Touch-move checking stays off while a paper
		// or the torch glow is held.
		if (myGameStatus == GAME_STATUS_START)
		{
			for (int i = 0; i < NUM_OF_PAPER; i++)
			{
				if (hasTouchObject(touchItem, myPaperList[i]))
				{
					myHasTouchPaperList[i] = true;
					myIsEnableTouchMoveChecking = false;
					myDeskTouchObject.SetActive(true);
					// Hit point minus position gives the grab offset that onStageTouchMoving
					// subtracts again.
					myTouchPaperDifferenceX = getHitPoint(touchPoint).x - myPaperList[i].transform.position.x;
					myTouchPaperDifferenceZ = getHitPoint(touchPoint).z - myPaperList[i].transform.position.z;
				}
			}
			
			// The torch glow can be grabbed only by touching the hint while the flashlight is
			// selected.
			if (hasTouchObject(touchItem, myWallHintObject) && myInventoryManager.isItemSelected(ITEM_FLASH_LIGHT_ID))
			{
				myHasTouchWallHint = true;
				myIsEnableTouchMoveChecking = false;
				myTouchTorchGlowDifferenceX = getHitPoint(touchPoint).x - myTorchGlowEffectObject.transform.position.x;
				myTouchTorchGlowDifferenceY = getHitPoint(touchPoint).y - myTorchGlowEffectObject.transform.position.y;
			}
		}
		return true;
	}

	private void moveTorchGlow(Vector3 touchPoint)
	{
		// Position follows the finger minus the grab offset, clamped to x in [-4.6, 4.6] and y in
		// [1.9, 7.2].
		float _x = getHitPoint(touchPoint).x - myTouchTorchGlowDifferenceX;
		
		if (_x < TORCH_GLOW_MIN_X)
		{
			_x = TORCH_GLOW_MIN_X;
		}
		else if (_x > TORCH_GLOW_MAX_X)
		{
			_x = TORCH_GLOW_MAX_X;
		}
		
		float _y = getHitPoint(touchPoint).y - myTouchTorchGlowDifferenceY;
		
		if (_y < TORCH_GLOW_MIN_Y)
		{
			_y = TORCH_GLOW_MIN_Y;
		}
		else if (_y > TORCH_GLOW_MAX_Y)
		{
			_y = TORCH_GLOW_MAX_Y;
		}
		
		myTorchGlowEffectObject.transform.position = new Vector3(_x, _y, myTorchGlowEffectObject.transform.position.z); 
		// Maps the glow position in its box to a mask offset, with x in [-0.25, 0.25] and y from
		// 0.35 to -0.35. Example: x = 2.3 gives 2.3 / 4.6 * 0.25 = 0.125, and y = 7.2 (the top)
		// gives 2.65 / 2.65 * -0.35 = -0.35.
		myWallHintMaterial.SetTextureOffset("_Mask", new Vector2( (_x - ((TORCH_GLOW_MAX_X + TORCH_GLOW_MIN_X) / 2)) / (TORCH_GLOW_MAX_X - ((TORCH_GLOW_MAX_X + TORCH_GLOW_MIN_X) / 2)) * 0.25F, (_y - ((TORCH_GLOW_MAX_Y + TORCH_GLOW_MIN_Y) / 2)) / (TORCH_GLOW_MAX_Y - ((TORCH_GLOW_MAX_Y + TORCH_GLOW_MIN_Y) / 2)) * -0.35F));
		// The offset is taken again from the clamped position. If the finger runs past an edge,
		// the glow starts moving back as soon as the finger reverses, not only after it returns to
		// the edge.
		myTouchTorchGlowDifferenceX = getHitPoint(touchPoint).x - myTorchGlowEffectObject.transform.position.x;
		myTouchTorchGlowDifferenceY = getHitPoint(touchPoint).y - myTorchGlowEffectObject.transform.position.y;
	}

	public override bool onStageTouchMoving(Vector3 touchPoint)
	{
		if (myGameStatus == GAME_STATUS_START)
		{
			for (int i = 0; i < NUM_OF_PAPER; i++)
			{
				if (myHasTouchPaperList[i])
				{
					// Keeps the paper on the desk: x is held to [-1.33, 1.35], z to [8.2, 9.2],
					// and its height is left unchanged.
					float _x = getHitPoint(touchPoint).x - myTouchPaperDifferenceX;
					
					if (_x < -1.33F)
					{
						_x = -1.33F;
					}
					else if (_x > 1.35F)
					{
						_x = 1.35F;
					}
					
					float _z = getHitPoint(touchPoint).z - myTouchPaperDifferenceZ;
					
					if (_z < 8.2F)
					{
						_z = 8.2F;
					}
					else if (_z > 9.2F)
					{
						_z = 9.2F;
					}
					
					myPaperList[i].transform.position = new Vector3(_x, myPaperList[i].transform.position.y, _z);
				}
			}
			
			if (myHasTouchWallHint)
			{
				moveTorchGlow(touchPoint);
			}
		}
		
		return true;
	}

	public override bool onStageTouchEnd(Vector3 touchPoint)
	{
		// A release first ends any paper or torch drag and returns false at once, so the release
		// is not also handled as a tap below.
		for (int i = 0; i < NUM_OF_PAPER; i++)
		{
			if (myHasTouchPaperList[i])
			{
				myHasTouchPaperList[i] = false;
				myIsEnableTouchMoveChecking = true;
				myDeskTouchObject.SetActive(false);
				return false;
			}
		}
		
		if (myHasTouchWallHint)
		{
			myHasTouchWallHint = false;
			myIsEnableTouchMoveChecking = true;
			return false;
		}
		
		GameObject touchItem = getTouchItem(touchPoint);
		
		if (touchItem == null)
		{
			return true;
		}
		
		// Once the door is open, only the exit touch counts, and only when no item is being
		// zoomed.
		if (myGameStatus == GAME_STATUS_CAN_END)
		{
			if (touchItem == myExitTouchObj && !myIsZoomItem)
			{
				goToExitAndEndGame();
				return false;
			}
		}
		else if (myGameStatus == GAME_STATUS_START)
		{
			// When the safe's onTouch returns false, nothing else handles this touch.
			if (!mySafe.onTouch(touchPoint))
			{
				return false;
			}
			
			for (int i = 0; i < NUM_OF_LAMP_BTN; i++)
			{
				if (touchItem == myLampBtnList[i])
				{
					// Each lamp button acts only when it changes the state. Pressing off while
					// already off, or on while already on, returns before the sound plays.
					if (i == LAMP_OFF)
					{
						if (!myIsLampOn)
						{
							return false;
						}
						myLamp.setLight(false);
						myIsLampOn = false;
						for (int k = 0; k < NUM_OF_PAPER; k++)
						{
							setMeshRenderer(myPaperList[k].GetComponent<MeshRenderer>(), PAPER_NORMAL_MESH);
						}
					}
					else if (i == LAMP_ON)
					{
						if (myIsLampOn)
						{
							return false;
						}
						myLamp.setLight(true);
						myIsLampOn = true;
						for (int k = 0; k < NUM_OF_PAPER; k++)
						{
							setMeshRenderer(myPaperList[k].GetComponent<MeshRenderer>(), PAPER_HINT_MESH);
						}
					}
					AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);
				}
			}

			// The flashlight can be picked up only once. Later touches on it fall through to the
			// wall check.
			if (hasTouchObject(touchItem, myFlashLightItem) && !myFlashLightItem.getIsGetItem())
			{
				myFlashLightItem.getItem();
				return false;
			}
			
			for (int i = 0; i < NUM_OF_GLOW_OBJ; i++)
			{
				// Bricks toggle only while fewer than three are lit. Once the third lights,
				// checkAnswer runs, and every later wall tap is ignored, even on lit bricks, until
				// resetBricks sets the count back to 0.
				if (touchItem == myWallTouchObjList[i] && mySelectBrickCount < NUM_OF_ANSWER)
				{
					if (!myGlowEffectObjectList[i].activeSelf)
					{
						myGlowEffectObjectList[i].SetActive(true);
						mySelectBrickCount++;
						
						switch (mySelectBrickCount)
						{
							case 1 : AudioManager.playEff(GlobalRes.EFF_WALL_CLICK_1); break;
							case 2 : AudioManager.playEff(GlobalRes.EFF_WALL_CLICK_2); break;
							case 3 : AudioManager.playEff(GlobalRes.EFF_WALL_CLICK_3); break;
							default : break;
						}
						if (mySelectBrickCount >= NUM_OF_ANSWER)
						{
							checkAnswer();
						}
					}
					else
					{
						myGlowEffectObjectList[i].SetActive(false);
						mySelectBrickCount--;
					}
				}
			}
		}
		
		return true;
	}

	public override void slashTrigger(List <SlashObject> slashObjectList)
	{
		if (myGameStatus == GAME_STATUS_START)
		{
			for (int i = 0; i < slashObjectList.Count; i++)
			{
				// A slash counts only if it crosses the whole monster while no monster animation
				// is playing. monsterAnimationDone is named as the die animation's callback; it
				// opens the door, and openDoorDone then sets GAME_STATUS_CAN_END.
				if (slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation())
				{
					myInventoryManager.unselectAllItems();
					myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5F);
				}
			}
		}
	}

	private void monsterAnimationDone()
	{
		openDoor(myDoorGameObj, "openDoorDone");
	}

	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
	}

	private void checkAnswer()
	{
		// Exactly three bricks are lit here, so finding all three answer bricks lit proves the
		// choice is exactly that set. Any miss resets every brick after 0.2 seconds.
		for (int i = 0; i < NUM_OF_ANSWER; i++)
		{
			if (!myGlowEffectObjectList[CORRECT_ANSWER[i]].activeSelf)
			{
				Util.delayCallback(gameObject, "resetBricks", 0.2F);
				return;
			}
		}
		
		// Touch stays off through the wall move and the camera zoom, until unzoomCamera turns it
		// back on.
		myIsEnableTouch = false;
		Util.delayCallback(gameObject, "openWall", 0.2F);
		myWallOpenEffectObject.SetActive(true);
	}

	private void resetBricks()
	{
		mySelectBrickCount = 0;
		for (int i = 0; i < NUM_OF_GLOW_OBJ; i++)
		{
			myGlowEffectObjectList[i].SetActive(false);
		}
	}

	private void openWall()
	{
		for (int i = 0; i < NUM_OF_GLOW_OBJ; i++)
		{
			myGlowEffectObjectList[i].SetActive(false);
		}
		
		// The wall slides to (0.026, -5, -10.5) over 5 seconds, and then openWallDone runs.
		MoveController.moveTo(myWallObject, new Vector3(0.026F, -5F, -10.5F), 5F, true, this, "openWallDone");
		AudioManager.playEff(GlobalRes.EFF_WALL_MOVE);
	}

	private void openWallDone()
	{
		myIsWallOpen = true;
		ParticleSystem smoke = myWallOpenEffectObject.transform.FindChild("smoke").GetComponent<ParticleSystem>();
		// Turning off looping lets the smoke and rocks particles finish instead of repeating.
		smoke.loop = false;
		ParticleSystem rocks = myWallOpenEffectObject.transform.FindChild("rocks").GetComponent<ParticleSystem>();
		rocks.loop = false;
		
		myWallSlashControllerObject.SetActive(false);
		// The camera moves to the monster zoom point over 0.5 seconds, and unzoomCamera is called
		// after the same 0.5 seconds.
		myCameraControl.moveToCameraObject(myMonsterZoomObj.myZoomCamObj, myMonsterZoomObj.gameObject, 0.5F);
		Util.delayCallback(gameObject, "unzoomCamera", 0.5F);
	}

	private void unzoomCamera()
	{
		myCameraControl.backToNormal(0);
		// The game control takes the monster zoom object's y rotation, with x and z set to zero.
		myGameControl.transform.eulerAngles = new Vector3(0f, myMonsterZoomObj.transform.eulerAngles.y, 0f);
		myIsEnableTouch = true;
		myWallObject.transform.FindChild("ZoomController").gameObject.SetActive(false);
	}

	private void brickFlashing()
	{
		// Alpha falls at 1 per second from 0.5 to 0 (0.5 s), then rises at 2 per second back to
		// 0.5 (0.25 s). It then holds: each frame the rise overshoots, is clamped, and adds to
		// myBrickShowTimer until that passes 0.5 s and the fall starts again. One cycle takes
		// about 1.25 seconds.
		if (isMyBrickGlowAlphaDecreasing)
		{
			myBrickGlowAplha -= Time.deltaTime;
		}
		else
		{
			myBrickGlowAplha += Time.deltaTime * 2F;
		}
		
		if (myBrickGlowAplha > 0.5F)
		{
			myBrickGlowAplha = 0.5F;
			myBrickShowTimer += Time.deltaTime;
		}
		
		if (myBrickShowTimer > 0.5F)
		{
			isMyBrickGlowAlphaDecreasing = true;
			myBrickShowTimer = 0;
		}
		
		if (myBrickGlowAplha < 0.0F)
		{
			myBrickGlowAplha = 0.0F;
			isMyBrickGlowAlphaDecreasing = false;
		}
		
		// The same alpha goes to all 49 glow materials, lit or not, so every lit brick pulses in
		// step.
		for (int i = 0; i < NUM_OF_GLOW_OBJ; i++)
		{
			Color c = myGlowEffectObjectList[i].GetComponent<MeshRenderer>().material.GetColor("_TintColor");
			c.a = myBrickGlowAplha;
			myGlowEffectObjectList[i].GetComponent<MeshRenderer>().material.SetColor("_TintColor", c);
		}
	}
}
