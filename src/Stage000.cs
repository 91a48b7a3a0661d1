/*
 * Runs this stage's sequence: a whole-object slash on the monster plays its death animation, the
 * end of that animation opens the door, and the door then lets a tap on the exit end the game.
 * Each step names the next method as a string callback, so renaming monsterAnimationDone or
 * openDoorDone breaks the chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage000 : StageManager {
	
	
	private GameObject myMonsterObject;
	private Monster myMonster;
	
	public override void stageSetup() {
		
		myMonsterObject = GameObject.Find("Monster");
		myMonster = myMonsterObject.GetComponent<Monster>();

	}
	
	public override void process() {

	}
	
	public override bool onStageTouchBegin(Vector3 touchPoint) {
		return true;
	}
	
	public override bool onStageTouchMoving(Vector3 touchPoint) {
		return true;
	}
	
	public override bool onStageTouchEnd(Vector3 touchPoint) {

		GameObject touchObj = getTouchItem(touchPoint);
		
		if(touchObj == null) {
			return true;
		}

		if(myGameStatus == GAME_STATUS_CAN_END) {
			//exit~
			
			if(touchObj == myExitTouchObj && !myIsZoomItem) {
				goToExitAndEndGame();
				// Returns false only when the exit is taken.
				return false;
			}
			
		} else if(myGameStatus == GAME_STATUS_START) {
			
		}
		
		return true;
	}
	
	
	
	
	
	
	
	public override void slashTrigger(List<SlashObject> slashObjectList) {
		
		if(myGameStatus == GAME_STATUS_START) {
			
			for(int i=0 ; i<slashObjectList.Count ; i++) {
				if(slashObjectList[i].myTargetObject == myMonsterObject && isSlashWholeObject(slashObjectList[i])) {
					// This check keeps a second slashed piece, or a slash during the animation,
					// from restarting the death animation.
					if(!myMonster.isPlayingAnimation()) {
						
						myInventoryManager.unselectAllItems();
						
						myMonster.runAnimation(gameObject, Monster.ANIME_DIE, "monsterAnimationDone", 1.5f, true);
						
					}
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
	
}
