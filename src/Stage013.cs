/*
 * Runs a stage built on a 3 by 3 sliding puzzle whose piece 6 acts as the empty slot, followed by
 * a picture, a shield and a kill. myPuzzleIndexList maps each grid cell to the piece id in it;
 * canSwapPuzzle, swapPuzzle and isCorrectPuzzle all read or write it, so the grid and the piece
 * positions must change together. Setup shuffles the pieces using legal moves. The player slides
 * pieces by drag or tap, then, with the grid solved and the puzzle piece item selected, taps the
 * slot to fill it. That makes a picture piece tappable; after it slides aside, the red bottle
 * removes the shield and a whole-body slash kills the monster and opens the door.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage013 : StageManager
{
    private const int TOTAL_PUZZLE_PIECE = 9;
    private const int TOTAL_PUZZLE_PIECE_ROW = 3;
    private const int TOTAL_PUZZLE_PIECE_COL = 3;
    private readonly int ITEM_PUZZLE_PIECE_ID = 1;
    private readonly int ITEM_RED_BOTTLE_ID = 2;
    
    private GameObject[] myPuzzlePieceObjectList = new GameObject[TOTAL_PUZZLE_PIECE];
    /// <summary>
    /// Grid of piece ids by row then column. It is solved when every cell [r][c] holds r * 3 + c.
    /// </summary>
    private int[][] myPuzzleIndexList = new int[TOTAL_PUZZLE_PIECE_ROW][];
    /// <summary>
    /// Id of the piece treated as the blank: its mesh is hidden at setup, and every swap exchanges
    /// some piece with it.
    /// </summary>
    private readonly int PUZZLE_PIECE_INDEX = 6;
    private readonly float PUZZLE_MOVE_TIME = 0.25f;
    
    private GameObject myMonsterObject;
    private GameObject myPicturePieceObject;
    private MeshRenderer myPuzzlePieceMeshRenderer;
    private Monster myMonster;
    private Shield myShield;
    private Drawer myDrawer;
    private Item myPuzzlePieceItem;
    private Item myRedBottleItem;
    
    private bool myCanMovePiece = true;
    /// <summary>
    /// Set when the last piece is placed; cleared when the picture is tapped and starts to slide.
    /// </summary>
    private bool myCanTouchPicture;
    
    /// <summary>
    /// The piece a touch began on, if it can slide, or -1 for none. Reset at each touch begin and
    /// after a slide.
    /// </summary>
    private int mySlidingPuzzle = -1;
    private Vector3 myTouchStartPt;
    
    public override void stageSetup()
    {
		myMonsterObject = GameObject.Find("Monster");
        // Stores the parent of the first TouchObject under Picture; that parent is the object
        // moved later.
        myPicturePieceObject = GameObject.Find("Picture").GetComponentInChildren<TouchObject>().transform.parent.gameObject;

        GameObject puzzlePicture = GameObject.Find("Puzzle");
        for (int i = 0; i < TOTAL_PUZZLE_PIECE_ROW; ++i)
        {
            myPuzzleIndexList[i] = new int[TOTAL_PUZZLE_PIECE_COL];
            for (int j = 0; j < TOTAL_PUZZLE_PIECE_COL; ++j)
            {
                // Row-major index: cell [1][2] gets 1 * 3 + 2 = 5 and object Piece6, so the grid
                // starts out solved.
                int index = i * TOTAL_PUZZLE_PIECE_COL + j;
                myPuzzleIndexList[i][j] = index;
                myPuzzlePieceObjectList[index] = puzzlePicture.transform.FindChild("Piece" + (index + 1)).gameObject;
            }
        }

        myMonster = myMonsterObject.GetComponent<Monster>();

        GameObject shield = myMonsterObject.transform.FindChild("Shield").gameObject;
        shield.SetActive(true);
        myShield = shield.GetComponent<Shield>();

        myDrawer = GameObject.Find("Drawer").GetComponent<Drawer>();
        myDrawer.init();

        myPuzzlePieceItem = setItem("PuzzlePiece", ITEM_PUZZLE_PIECE_ID);
        myRedBottleItem = setItem("RedBottle", ITEM_RED_BOTTLE_ID);

        myPuzzlePieceMeshRenderer = myPuzzlePieceObjectList[PUZZLE_PIECE_INDEX].GetComponentInChildren<MeshRenderer>();
        // Hidden so piece 6's cell looks like an empty slot until the puzzle piece item is placed
        // there.
        myPuzzlePieceMeshRenderer.enabled = false;
        
        // Shuffles with 100 random picks, each swapping only a piece next to the blank. This keeps
        // the layout reachable from the solved grid by legal moves. Picks that are not adjacent,
        // including the blank itself, are skipped.
        for (int i = 0; i < 100; ++i)
        {
            int pieceIndex = Random.Range(0, TOTAL_PUZZLE_PIECE);
            if (canSwapPuzzle(pieceIndex))
                swapPuzzle(pieceIndex, PUZZLE_PIECE_INDEX, false);
        }
    }

	public override void process()
    {
        // The drawer's per-frame update is driven from here.
        myDrawer.process();
	}

	public override bool onStageTouchBegin(Vector3 touchPoint)
    {
        // Cleared first so a touch that misses every piece leaves no stale piece for touch end.
        mySlidingPuzzle = -1;
        GameObject touchObj = getTouchItem(touchPoint);
        if (touchObj == null)
            return true;

        if (myGameStatus == GAME_STATUS_START && myCanMovePiece)
        {
            for (int i = 0; i < TOTAL_PUZZLE_PIECE; ++i)
            {
                if (canSwapPuzzle(i) && hasTouchObject(touchObj, myPuzzlePieceObjectList[i]))
                {
                    mySlidingPuzzle = i;
                    // Turns off move checking for the drag; it is set back to true when the last
                    // piece is placed.
                    myIsEnableTouchMoveChecking = false;
                    myTouchStartPt = touchPoint;
                }
            }
        }
        return true;
	}
	
	public override bool onStageTouchMoving(Vector3 touchPoint)
    {
		return true;
	}
	
	public override bool onStageTouchEnd(Vector3 touchPoint)
    {
        GameObject touchObj = getTouchItem(touchPoint);

        if (myGameStatus == GAME_STATUS_START && mySlidingPuzzle >= 0)
        {
            // A drag counts once it exceeds 100 units on either axis, and the larger axis picks
            // the direction. Example: from (500, 300) to (380, 320) gives dx 120 and dy 20, so the
            // direction is left and the blank must sit at col - 1.
            if (Mathf.Abs(myTouchStartPt.x - touchPoint.x) > 100.0f || Mathf.Abs(myTouchStartPt.y - touchPoint.y) > 100.0f)
            {
                Vector3 direction;
                if (Mathf.Abs(myTouchStartPt.x - touchPoint.x) > Mathf.Abs(myTouchStartPt.y - touchPoint.y))
                {
                    if (myTouchStartPt.x > touchPoint.x)
                    {
                        // left
                        direction = Vector3.left;
                    }
                    else
                    {
                        // right
                        direction = Vector3.right;
                    }
                }
                else
                {
                    if (myTouchStartPt.y > touchPoint.y)
                    {
                        // down
                        direction = Vector3.down;
                    }
                    else
                    {
                        // up
                        direction = Vector3.up;
                    }
                }
                
                // A drag in the wrong direction, or a short drag, falls through to the tap
                // handling below.
                if (canSwapPuzzle(mySlidingPuzzle, direction))
                {
                    swapPuzzle(mySlidingPuzzle, PUZZLE_PIECE_INDEX, true);
                    AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
                    mySlidingPuzzle = -1;
                    return false;
                }
            }
        }
        
        if (touchObj == null)
            return true;

        if (myGameStatus == GAME_STATUS_CAN_END)
        {
            if (touchObj == myExitTouchObj && !myIsZoomItem)
            {
                goToExitAndEndGame();
                return false;
            }
        }
        else if (myGameStatus == GAME_STATUS_START)
        {
            // Item pickups are checked before puzzle pieces and return as soon as one is taken.
            if (hasTouchObject(touchObj, myPuzzlePieceItem) && !myPuzzlePieceItem.getIsGetItem())
            {
                myPuzzlePieceItem.getItem();
                return false;
            }
            else if (hasTouchObject(touchObj, myRedBottleItem) && !myRedBottleItem.getIsGetItem())
            {
                myRedBottleItem.getItem();
                return false;
            }
            
            if (myCanMovePiece)
            {
                for (int i = 0; i < TOTAL_PUZZLE_PIECE; ++i)
                {
                    if (hasTouchObject(touchObj, myPuzzlePieceObjectList[i]))
                    {
                        // While the puzzle piece item is selected, taps on pieces only try to
                        // place it and never slide a piece.
                        if (myInventoryManager.isItemSelected(ITEM_PUZZLE_PIECE_ID))
                        {
                            // Placement needs the solved grid and a tap on piece 6 itself, the
                            // empty slot. On success, sliding is locked and the picture becomes
                            // tappable.
                            if (isCorrectPuzzle() && i == PUZZLE_PIECE_INDEX)
                            {
                                myCanMovePiece = false;
                                myCanTouchPicture = true;
                                myPuzzlePieceMeshRenderer.enabled = true;
                                myInventoryManager.removeItem(ITEM_PUZZLE_PIECE_ID);
                                
                                AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);
                                Util.delayCallback(gameObject, "playLeverSound", 0.5f);
                                myIsEnableTouchMoveChecking = true;
                            }
                        }
                        else if (canSwapPuzzle(i) && i == mySlidingPuzzle)
                        {
                            // A tap slides a piece only when the touch began on that same piece
                            // and the piece is next to the blank.
                            swapPuzzle(i, PUZZLE_PIECE_INDEX, true);
                            AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
                        }
                        
                        mySlidingPuzzle = -1;
                        return false;
                    }
                }
            }
            else if (myCanTouchPicture)
            {
                if (hasTouchObject(touchObj, myPicturePieceObject))
                {
                    myIsEnableTouch = false;
                    myCanTouchPicture = false;
                    // Moves the picture 0.12 along local z over 0.3 seconds. moveRightPicturePiece
                    // then continues the slide, and touch stays off until its callback runs.
                    MoveController.moveTo(myPicturePieceObject, myPicturePieceObject.transform.localPosition + new Vector3(0.0f, 0.0f, 0.12f), 0.3f, true, this, "moveRightPicturePiece");
                    AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
                    return false;
                }
            }
            else if (hasTouchObject(touchObj, myShield.gameObject) && myShield.isVisible() && myInventoryManager.isItemSelected(ITEM_RED_BOTTLE_ID))
            {
                // Reached only when sliding is locked and the picture has already been moved, so
                // the shield can be removed only after the picture step, with the red bottle
                // selected.
                myInventoryManager.removeItem(ITEM_RED_BOTTLE_ID);
                myShield.remove();
                return false;
            }
        }
		return true;
	}

    private void playLeverSound()
    {
        AudioManager.playEff(GlobalRes.EFF_LEVER);
    }
    
	public override void slashTrigger(List<SlashObject> slashObjectList)
    {
		if (myGameStatus == GAME_STATUS_START)
        {
            for (int i = 0; i < slashObjectList.Count; ++i)
			{
				if (slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i]) && !myMonster.isPlayingAnimation())
				{
					// While the shield is visible, a slash only plays a hit animation; the monster
					// can die only after the shield is removed.
					if (myShield.isVisible())
					{
						myMonster.runAnimation(gameObject, Monster.ANIME_HIT_SP, null, 0.0f, true);
					}
					else
					{
						myInventoryManager.unselectAllItems();
                        myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
					}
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

    /// <summary>
    /// Linear scan of the grid; it returns false and leaves row and col untouched when the id is
    /// absent.
    /// </summary>
    private bool findPuzzleIndex(int puzzleID, ref int row, ref int col)
    {
        for (int i = 0; i < TOTAL_PUZZLE_PIECE_ROW; ++i)
        {
            for (int j = 0; j < TOTAL_PUZZLE_PIECE_COL; ++j)
            {
                if (myPuzzleIndexList[i][j] == puzzleID)
                {
                    row = i;
                    col = j;
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// True when the piece has the blank directly above, below, left or right of it; 0 and 2 are
    /// the first and last indexes of the 3 by 3 grid. The blank itself gets false, since it cannot
    /// sit next to its own cell.
    /// </summary>
    private bool canSwapPuzzle(int puzzleID)
    {
        int row = -1;
        int col = -1;
        
        if (!findPuzzleIndex(puzzleID, ref row, ref col))
            return false;
        
        if (row > 0 && myPuzzleIndexList[row - 1][col] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (row < 2 && myPuzzleIndexList[row + 1][col] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (col > 0 && myPuzzleIndexList[row][col - 1] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (col < 2 && myPuzzleIndexList[row][col + 1] == PUZZLE_PIECE_INDEX)
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Same check as the one-argument version, but the blank must lie in the given direction: up
    /// means the row above (row - 1) and down means the row below.
    /// </summary>
    private bool canSwapPuzzle(int puzzleID, Vector3 direction)
    {
        int row = -1;
        int col = -1;
        
        if (!findPuzzleIndex(puzzleID, ref row, ref col))
            return false;
        
        if (row > 0 && direction == Vector3.up && myPuzzleIndexList[row - 1][col] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (row < 2 && direction == Vector3.down && myPuzzleIndexList[row + 1][col] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (col > 0 && direction == Vector3.left && myPuzzleIndexList[row][col - 1] == PUZZLE_PIECE_INDEX)
            return true;
        
        if (col < 2 && direction == Vector3.right && myPuzzleIndexList[row][col + 1] == PUZZLE_PIECE_INDEX)
            return true;
        
        return false;
    }
    
    /// <summary>
    /// Swaps the two ids in the grid, then the pieces' world positions, either at once or through
    /// two simultaneous moves. Both ids must be present in the grid, because the lookup results are
    /// used as found.
    /// </summary>
    private void swapPuzzle(int puzzleID1, int puzzleID2, bool hasAnimation)
    {
        int row1 = -1;
        int col1 = -1;
        int row2 = -1;
        int col2 = -1;
        
        findPuzzleIndex(puzzleID1, ref row1, ref col1);
        findPuzzleIndex(puzzleID2, ref row2, ref col2);
        
        myPuzzleIndexList[row1][col1] = puzzleID2;
        myPuzzleIndexList[row2][col2] = puzzleID1;
        
        if (hasAnimation)
        {
            // Only the first move carries the movePuzzleDone callback, which turns touch back on;
            // both moves share PUZZLE_MOVE_TIME.
            myIsEnableTouch = false;
            
            MoveController.moveTo(myPuzzlePieceObjectList[puzzleID1], myPuzzlePieceObjectList[puzzleID2].transform.position, PUZZLE_MOVE_TIME, false, this, "movePuzzleDone");
            MoveController.moveTo(myPuzzlePieceObjectList[puzzleID2], myPuzzlePieceObjectList[puzzleID1].transform.position, PUZZLE_MOVE_TIME, false, this, null);
        }
        else
        {
            Vector3 temp = myPuzzlePieceObjectList[puzzleID1].transform.position;
            myPuzzlePieceObjectList[puzzleID1].transform.position = myPuzzlePieceObjectList[puzzleID2].transform.position;
            myPuzzlePieceObjectList[puzzleID2].transform.position = temp;
        }
    }
    
    private void movePuzzleDone()
    {
        myIsEnableTouch = true;
    }

    private void moveRightPicturePiece()
    {
        // Second leg of the picture slide: 0.7 down in local y over 0.3 seconds, after which
        // movePuzzleDone turns touch back on.
        MoveController.moveTo(myPicturePieceObject, myPicturePieceObject.transform.localPosition - new Vector3(0.0f, 0.7f, 0.0f), 0.3f, true, this, "movePuzzleDone");
    }

    /// <summary>
    /// For example, the grid counts as solved only when cell [2][0] holds 6, the blank's home cell.
    /// </summary>
    private bool isCorrectPuzzle()
    {
        for (int i = 0; i < TOTAL_PUZZLE_PIECE_ROW; ++i)
        {
            for (int j = 0; j < TOTAL_PUZZLE_PIECE_COL; ++j)
            {
                if (myPuzzleIndexList[i][j] != i * TOTAL_PUZZLE_PIECE_COL + j)
                    return false;
            }
        }
        return true;
    }
}
