/*
 * Runs a puzzle stage with three steel walls, each set to one of three heights by its own panel of
 * three buttons, and a monster that opens the door when killed. stageSetup collects the walls,
 * buttons and panels into lists indexed by column, and then places every wall and its lit button
 * at position 0. During play, a button touch moves its wall and pauses touch for two seconds. A
 * slash that cuts the whole monster without touching a wall starts its death animation, which
 * drops all walls, opens the door once and lets the exit be touched.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage005 : StageManager
{
	private readonly int NUM_OF_WALL = 3;
	private readonly int NUM_OF_BTN = 3;

	private readonly int H_LEFT = 0;
	private readonly int H_MID = 1;
	private readonly int H_RIGHT = 2;

	private readonly int V_TOP = 0;
	private readonly int V_MID = 1;
	private readonly int V_BOT = 2;
	
	/// <summary>
	/// Wall heights at button position 0; each later button adds OFFSET_Y, so wall 1 sits at 1.9,
	/// 0.4 and -1.1 for buttons 0, 1 and 2.
	/// </summary>
	private readonly float[] START_Y = {0.4f, 1.9f, 3.4f};
	private readonly float[] OFFSET_Y = {-1.5f, -1.5f, -1.5f};

	private GameObject myMonsterObject;
	private GameObject myMonsterSlashController;

	private List<GameObject> myWallObjectList = new List<GameObject>();
	private List<List<GameObject>> myButtonObjectList = new List<List<GameObject>>();
	private List<ButtonPanelB> myButtonPanelList = new List<ButtonPanelB>();

	private bool myCanDropWall = false;
	private bool myIsDoorOpened = false;

	private Monster myMonster;

	public override void stageSetup()
	{
		myMonsterObject = GameObject.Find("Monster");
		myMonsterSlashController = myMonsterObject.transform.FindChild("SlashController").gameObject;
		myMonster = myMonsterObject.GetComponent<Monster>();

		myWallObjectList.Add(GameObject.Find("s01-steelwall-a01-left"));
		myWallObjectList.Add(GameObject.Find("s01-steelwall-a01-mid"));
		myWallObjectList.Add(GameObject.Find("s01-steelwall-a01-right"));

		for(int col=0; col < NUM_OF_WALL; col++)
		{
			List<GameObject> btnList = new List<GameObject>();

			// Panels are looked up as Panel01 to Panel03 and their buttons as Button01 to
			// Button03, giving myButtonObjectList[col][row].
			GameObject panelObj = GameObject.Find("Panel" + (col+1).ToString("D2"));

			for(int row=0; row < NUM_OF_BTN; row++)
			{
				btnList.Add(panelObj.transform.FindChild("Button" + (row+1).ToString("D2")).transform.gameObject);
			}

			myButtonObjectList.Add(btnList);

			myButtonPanelList.Add(panelObj.GetComponentInChildren<ButtonPanelB>());
			myButtonPanelList[col].init();

			// Each wall starts at position 0 with its panel's first button lit, so the wall and
			// the panel agree from the start.
			moveWall(col, 0);
			myButtonPanelList[col].setButtonOn(0);
		}
	}

	public override void process()
	{
		if(myGameStatus == GAME_STATUS_START)
		{
		}
	}

	public override bool onStageTouchBegin(Vector3 touchPoint)
	{
		return true;
	}

	public override bool onStageTouchMoving(Vector3 touchPoint)
	{
		return true;
	}

	public override bool onStageTouchEnd(Vector3 touchPoint)
	{
		GameObject touchItem = getTouchItem(touchPoint);

		if(touchItem == null)
			return true;
		
		if(myGameStatus == GAME_STATUS_CAN_END)
		{
			if(touchItem == myExitTouchObj)
			{
				goToExitAndEndGame();
				return false;
			}
		}
		else if(myGameStatus == GAME_STATUS_START)
		{
			for(int col=0; col < NUM_OF_WALL; col++)
			{
				for(int row=0; row < NUM_OF_BTN; row++)
				{
					if(hasTouchObject(touchItem, myButtonObjectList[col][row], true))
					{
						// Touch is locked for two seconds; the delayed call reaches enableTouch by
						// its name string, so renaming that method leaves touch disabled.
						myIsEnableTouch = false;
						Util.delayCallback(gameObject, "enableTouch", 2.0f);

						// The button's row is the wall's position, so the third button on a panel
						// sets that wall to position 2.
						moveWall(col, row);
						myButtonPanelList[col].setButtonOn(row);

						AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);

						// Returns false once a button has handled the touch and true when nothing
						// here used it.
						return false;
					}
				}
			}
		}

		return true;
	}

	public override void slashTrigger(List<SlashObject> slashObjectList)
	{
		bool isSlashMonster = false;
		bool canPlaySound = true;

		if(myGameStatus == GAME_STATUS_START)
		{
			for(int i=0; i < slashObjectList.Count; i++)
			{
				Monster monster = slashObjectList[i].GetComponentInParent<Monster>();

				if(monster != null)
				{
					if(isSlashWholeObject(slashObjectList[i]) && !monster.isPlayingAnimation())
						isSlashMonster = true;
				}
				else if(slashObjectList[i].gameObject.transform.parent != null &&
					slashObjectList[i].gameObject.transform.parent.name.Contains("steelwall"))
				{
					if(canPlaySound)
						AudioManager.playEff(GlobalRes.EFF_SWORD_BLOCK);

					canPlaySound = false;
				}
			}

			// A wall hit in the same stroke cancels the kill: a cut through both the monster and a
			// wall only plays the block sound.
			if(isSlashMonster && canPlaySound)
			{
				myInventoryManager.unselectAllItems();
				// The die animation calls dropWall by name when it finishes, and touch stays off
				// until openDoorDone.
				myMonster.runAnimation(this.gameObject, Monster.ANIME_DIE, "dropWall");
				myIsEnableTouch = false;
			}
		}
	}

	private void enableTouch()
	{
		myIsEnableTouch = true;
	}

	private void dropWall()
	{
		myCanDropWall = true;

		AudioManager.playEff(GlobalRes.EFF_WALL_MOVE);

		// Walls slide to the x values used by moveWall (1.68, 0, -1.68) and drop to y -14.93 over
		// five seconds; each wall gets its own callback.
		for(int i=0; i < NUM_OF_WALL; i++)
			MoveController.moveTo(myWallObjectList[i], new Vector3(1.68f - i*1.68f, -14.93f, -6.785f), 5f, false, this, "wallAnimationDone");
	}

	private void wallAnimationDone()
	{
		// wallAnimationDone runs once per wall, three times in all, so this flag makes the door
		// open only on the first call.
		if(!myIsDoorOpened)
		{
			myIsDoorOpened = true;
			openDoor(myDoorGameObj, "openDoorDone");
		}
	}

	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
		myIsEnableTouch = true;
	}

	private void moveWall(int wall, int position)
	{
		if(myGameStatus == GAME_STATUS_START)
			AudioManager.playEff(GlobalRes.EFF_MECHANIC);

		// x spaces the walls 1.68 apart and y steps down per position; for example, wall 2 at
		// position 1 gets 3.4 + 1 × -1.5 = 1.9.
		myWallObjectList[wall].transform.position = new Vector3(1.68f - wall*1.68f, START_Y[wall] + position*OFFSET_Y[wall], -6.785f);
	}
}
