/*
 * Runs a counting puzzle: each of four coloured monsters in pipes counts the slashes it takes, and
 * a sign shows that count. A slash on an idle monster sends it down, raises its count and, when it
 * comes back up, updates the sign digit. Once all four are idle again, a 0.5-second timer starts.
 * If no new slash cancels it, the counts are compared with ANSWER, and a full match sends every
 * monster down for good and opens the door. A box and two drawers get their own touch and
 * per-frame handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage007 : StageManager
{
	private const float ANSWER_CHECK_TIME = 0.5f;

	private readonly string[] COLOR_STRING = {"Red", "Blue", "Yellow", "Green"};
	/// <summary>
	/// Target counts in the same colour order as COLOR_STRING; counts wrap within 0 to 9.
	/// </summary>
	private readonly int[] ANSWER = {4, 7, 3, 5};

	private const int NUM_OF_MONSTER = 4;
	private const int NUM_OF_DRAWER = 2;

	private Drawer[] myDrawerList = new Drawer[NUM_OF_DRAWER];

	private GameObject[] myMonsterObjList = new GameObject[NUM_OF_MONSTER];
	private GameObject[] myMonsterSignObjList = new GameObject[NUM_OF_MONSTER];
	private Monster[] myMonsterList = new Monster[NUM_OF_MONSTER];

	/// <summary>
	/// The materials of this reference renderer are indexed by slash count, so material k shows the
	/// digit for count k.
	/// </summary>
	private MeshRenderer mySlashNumTxtRef;
	private MeshRenderer[] mySlashNumTxtList = new MeshRenderer[NUM_OF_MONSTER];
	private int[] mySlashCountList = new int[NUM_OF_MONSTER];
	private bool[] myIsIdleMonsterList = new bool[NUM_OF_MONSTER];

	private bool myCanSlashMonster = true;
	/// <summary>
	/// The timer starts as running, so the first check happens 0.5 seconds in, with every count at
	/// 0.
	/// </summary>
	private bool myStartTimer = true;
	private bool myHasOpenedDoor = false;

	private float myTimer = 0.0f;

	private BoxA myBox;

	public override void stageSetup()
	{
		mySlashNumTxtRef = GameObject.Find("SignNumRef").GetComponent<MeshRenderer>();

		for(int i=0; i < NUM_OF_MONSTER; i++)
		{
			myMonsterObjList[i] = GameObject.Find(COLOR_STRING[i] + "Monster");
			myMonsterSignObjList[i] = GameObject.Find("s01-signs-a01-" + COLOR_STRING[i].ToLower());
			myMonsterList[i] = myMonsterObjList[i].GetComponent<Monster>();

			mySlashNumTxtList[i] = myMonsterSignObjList[i].transform.FindChild("s01-signs-a00").GetComponentInChildren<MeshRenderer>();
			mySlashCountList[i] = 0;
			myIsIdleMonsterList[i] = true;
			updateDisplayNum(i);

			// Each monster starts idle in its pipe, and its sign shows 0.
			myMonsterList[i].runAnimation(this.gameObject, Monster.ANIME_PIPE_IDLE);
		}

		for(int i=0; i < NUM_OF_DRAWER; i++)
		{
			myDrawerList[i] = GameObject.Find("Drawer" + (i+1).ToString("D2")).GetComponent<Drawer>();
			myDrawerList[i].init();
		}

		myBox = GameObject.Find("BoxA").GetComponent<BoxA>();
		myBox.init();
	}

	public override void process()
	{
		if(myCanSlashMonster && myStartTimer)
		{
			myTimer += Time.deltaTime;

			// The answer is checked once per quiet period, and myStartTimer is cleared whatever
			// the result.
			if(myTimer >= ANSWER_CHECK_TIME)
			{
				if(isCorrectAnswer())
					killAllMonsterAndOpenDoor();

				myStartTimer = false;
			}
		}

		// Drawers are updated every frame, in any game status.
		for(int i=0; i < NUM_OF_DRAWER; i++)
			myDrawerList[i].process();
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
		// The box gets the touch first; when it returns false, the touch goes no further.
		if(!myBox.onTouch(touchPoint))
			return false;

		GameObject touchItem = getTouchItem(touchPoint);

		if(touchItem == null)
			return true;
		
		if(myGameStatus == GAME_STATUS_CAN_END && touchItem == myExitTouchObj && !myIsZoomItem)
		{
			goToExitAndEndGame();
			return false;
		}

		return true;
	}

	public override void slashTrigger(List<SlashObject> slashObjectList)
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			if(!myCanSlashMonster)
				return;

			bool hasHitMonster = false;

			for(int i=0; i < slashObjectList.Count; i++)
			{
				for(int j=0; j < NUM_OF_MONSTER; j++)
				{
					// The monster's idle flag is cleared on its first match, so other pieces of
					// the same stroke on that monster are ignored; one stroke adds at most one
					// count per monster.
					if(slashObjectList[i].myTargetObject == myMonsterObjList[j] && isSlashWholeObject(slashObjectList[i]) && myIsIdleMonsterList[j])
					{
						// A hit cancels any pending answer check, so counts are judged only after
						// things settle.
						myStartTimer = false;

						hasHitMonster = true;

						myIsIdleMonsterList[j] = false;
						myMonsterList[j].runAnimation(this.gameObject, Monster.ANIME_PIPE_DOWN, "hitMonsterAnimationDone");

						AudioManager.playEff(Random.Range(0, 2) == 0 ? GlobalRes.EFF_DEVIL_HIT_1 : GlobalRes.EFF_DEVIL_HIT_2);

						mySlashCountList[j]++;

						// The count wraps from 9 to 0, so a tenth hit shows 0 again and the digit
						// index stays inside the reference materials.
						if(mySlashCountList[j] > 9)
							mySlashCountList[j] = 0;
					}
				}
			}
		}
	}

	private void killAllMonsterAndOpenDoor()
	{
		myCanSlashMonster = false;
		myInventoryManager.unselectAllItems();

		// With myCanSlashMonster now false, each pipe-down callback hides its monster instead of
		// raising it again.
		for(int i=0; i < NUM_OF_MONSTER; i++)
			myMonsterList[i].runAnimation(this.gameObject, Monster.ANIME_PIPE_DOWN, "hitMonsterAnimationDone");

		AudioManager.playEff(GlobalRes.EFF_DEVIL_DIE);
	}

	/// <summary>
	/// The callback's argument is matched by reference against myMonsterList to find which monster
	/// finished.
	/// </summary>
	private void hitMonsterAnimationDone(Object monster)
	{
		for(int i=0; i < NUM_OF_MONSTER; i++)
		{
			if(myMonsterList[i] == monster)
			{
				if(!myCanSlashMonster)
				{
					myMonsterObjList[i].SetActive(false);
					monsterAnimationDone();
				}
				else
				{
					// The sign shows the new count as the monster rises, even though the count
					// went up when it was struck.
					updateDisplayNum(i);
					myMonsterList[i].runAnimation(this.gameObject, Monster.ANIME_PIPE_UP, "moveUpMonsterAnimationDone");
				}

				return;
			}
		}
	}

	private void moveUpMonsterAnimationDone(Object monster)
	{
		bool isAllIdle = true;

		for(int i=0; i < NUM_OF_MONSTER; i++)
		{
			if(myMonsterList[i] == monster)
			{
				myIsIdleMonsterList[i] = true;
				myMonsterList[i].runAnimation(this.gameObject, Monster.ANIME_PIPE_IDLE);
			}

			if(!myIsIdleMonsterList[i])
				isAllIdle = false;
		}

		// The timer restarts only when every monster is idle; a monster still in its pipe
		// postpones the check.
		if(isAllIdle)
		{
			myTimer = 0.0f;
			myStartTimer = true;
		}
	}

	private void monsterAnimationDone()
	{
		// Four monsters each call this when hidden, so the flag makes the door open only once.
		if(myHasOpenedDoor)
			return;

		myHasOpenedDoor = true;
		openDoor(myDoorGameObj, "openDoorDone");
	}

	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
	}

	private void updateDisplayNum(int index)
	{
		mySlashNumTxtList[index].material = mySlashNumTxtRef.materials[mySlashCountList[index]];
	}

	private bool isCorrectAnswer()
	{
		for(int i=0; i < NUM_OF_MONSTER; i++)
		{
			if(mySlashCountList[i] != ANSWER[i])
				return false;
		}

		return true;
	}
}
