/*
 * Runs a stage where a shielded monster can be killed only after the shield is removed with a red
 * bottle found among seven movable rocks. Touching a rock lifts or lowers it, and lifting one rock
 * lowers any other rock that is up. Touch is blocked during the move until the touched rock's
 * callback re-enables it. Picking up the bottle, selecting it and touching the shield uses up the
 * bottle and removes the shield. After that, a slash across the whole monster plays its death,
 * opens the door and allows the exit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage006 : StageManager
{
	private const int NUM_OF_ROCK = 7;

	private readonly int ITEM_RED_BOTTLE_ID = 1;

	private GameObject myMonsterObject;
	private GameObject myMonsterSlashController;

	private GameObject[] myRockObjectList = new GameObject[NUM_OF_ROCK];
	/// <summary>
	/// Up or down state per rock; after any handled touch, at most one entry is true.
	/// </summary>
	private bool[] myIsPickedUpRock = new bool[NUM_OF_ROCK];

	private float myRockMoveTime = 0.3f;

	private Vector3 myRockUpPos = new Vector3(1.0f, -6.35f, 1.55f);
	private Vector3 myRockUpRot = new Vector3(0, 30, 180);

	private Vector3 myRockLandPos = new Vector3(0.3f, -6.35f, 0.05f);
	private Vector3 myRockLandRot = new Vector3(0, 0, 180);

	private Item myBottleItem;

	private GameObject myShieldObject;
	private Shield myShield;
	private bool myIsShieldDestroyed = false;

	private float myTimer = 0.0f;

	public override void stageSetup()
	{
		myMonsterObject = GameObject.Find("Monster");
		myMonsterSlashController = myMonsterObject.transform.FindChild("SlashController").gameObject;

		// Rocks are looked up as s01-rock-movable01 to 07, in index order.
		for(int i=0; i < NUM_OF_ROCK; i++)
			myRockObjectList[i] = GameObject.Find("s01-rock-movable" + (i+1).ToString("D2"));

		myShieldObject = myMonsterObject.transform.FindChild("Shield").gameObject;
		myShieldObject.SetActive(true);
		myShield = myShieldObject.GetComponent<Shield>();

		myBottleItem = setItem("RedBottle", ITEM_RED_BOTTLE_ID);
	}

	public override void process()
	{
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
			for(int i=0; i < NUM_OF_ROCK; i++)
			{
				if(hasTouchObject(touchItem, myRockObjectList[i]))
				{
					// The flag is flipped before moving, so it already shows the state the rock is
					// moving into.
					myIsPickedUpRock[i] = !myIsPickedUpRock[i];
					myIsEnableTouch = false;

					if(myIsPickedUpRock[i])
					{
						// The rise scales with the rock's size: a rock with localScale.x 1.5 moves
						// up 3.0 units over 0.5 seconds.
						MoveController.moveTo(myRockObjectList[i], myRockObjectList[i].transform.position + new Vector3(0, 2.0f * myRockObjectList[i].transform.localScale.x, 0), 0.5f, false, this, "moveRockDone");

						// Any other raised rock is flipped back and lowered by the same scaled
						// distance; these moves have no callback, so only the touched rock
						// re-enables touch.
						for(int j=0; j < NUM_OF_ROCK; j++)
						{
							if(i != j && myIsPickedUpRock[j])
							{
								myIsPickedUpRock[j] = !myIsPickedUpRock[j];

								MoveController.moveTo(myRockObjectList[j], myRockObjectList[j].transform.position + new Vector3(0, -2.0f * myRockObjectList[j].transform.localScale.x, 0), 0.5f, false);
							}
						}
					}
					else
						MoveController.moveTo(myRockObjectList[i], myRockObjectList[i].transform.position + new Vector3(0, -2.0f * myRockObjectList[i].transform.localScale.x, 0), 0.5f, false, this, "moveRockDone");

					return false;
				}
			}

			// The bottle can be picked up only once; after that, touching it falls through to the
			// shield check.
			if(hasTouchObject(touchItem, myBottleItem) && !myBottleItem.getIsGetItem())
			{
				myBottleItem.getItem();
				return false;
			}
			
			// The shield reacts only while the red bottle is the selected item; using it removes
			// the bottle from the inventory.
			if(hasTouchObject(touchItem, myShieldObject) && !myIsShieldDestroyed && myInventoryManager.isItemSelected(ITEM_RED_BOTTLE_ID))
			{
				myInventoryManager.removeItem(ITEM_RED_BOTTLE_ID);

				// The flag is set before remove is called, so the shield check never passes again.
				myIsShieldDestroyed = true;
				myShield.remove(this);
				return false;
			}
		}

		return true;
	}

	private void moveRockDone()
	{
		myIsEnableTouch = true;
	}

	public override void slashTrigger(List<SlashObject> slashObjectList)
	{
		if(myGameStatus == GAME_STATUS_START)
		{
			for(int i=0; i < slashObjectList.Count; i++)
			{
Debug.Log(slashObjectList[i].myTargetObject);
				Monster monster = slashObjectList[i].GetComponentInParent<Monster>();
	
				// A hit counts only when the slash cuts the whole monster and no monster animation
				// is playing, which stops repeat hits during a reaction.
				if(monster != null && isSlashWholeObject(slashObjectList[i]) && !monster.isPlayingAnimation())
				{
					// Until the shield is gone, the monster only plays a hit reaction; once it is
					// gone, death leads to monsterDieAnimationDone, then openDoor, then
					// openDoorDone.
					if(myIsShieldDestroyed)
					{
						myInventoryManager.unselectAllItems();
						monster.runAnimation(this.gameObject, Monster.ANIME_DIE, "monsterDieAnimationDone");
						myIsEnableTouch = false;
					}
					else
					{
						monster.runAnimation(this.gameObject, Monster.ANIME_HIT_SP);
					}
				}
			}
		}
	}

	private void monsterDieAnimationDone()
	{
		openDoor(myDoorGameObj, "openDoorDone");
	}

	private void openDoorDone()
	{
		myGameStatus = GAME_STATUS_CAN_END;
		myIsEnableTouch = true;
	}
}
