/*
 * Subclass of Item with its own pickup. getItem checks the inventory and disables touch, then
 * otherEvent turns on a light effect and raises the target 2 units over 1.5 s. While rising, and
 * during the 0.75 s hold that follows, process returns false so the base movement waits. After the
 * hold it marks the item as got and calls moveToFront. The base front phase then adds it to the
 * inventory and re-enables touch.
 */
using UnityEngine;

public class Sword : Item {

	public GameObject myTouchLightEffect;
	
	private static float MOVE_UP_TIME = 1.5f;			// 上に上がっていく時間
	private static float MOVE_UP_DELAY_TIME = 0.75f;	// 上に動いてからの停止時間
	
	private bool myIsMovingUpItem = false;			// 移動中かどうか（画面上へ）
	private bool myIsDelayMove = false;				// 遅延分を待っているかどうか
	private Vector3 myMoveUpStartPos = Vector3.zero; 	// アイテム取得時移動用
	private Vector3 myMoveUpEndPos = Vector3.zero; 	// アイテム取得時移動用
	private float myMovingTimer = 0f; 					// 動作用タイマー

	/**********************************
	 * アイテム入手 
	 **********************************/
	public override void getItem(){
		// There is no center phase here, and myIsGetItem is set only after the rise and hold.
		if(StageManager.getInstance().myInventoryManager.addItem(this, true)){
			StageManager.getInstance().myIsEnableTouch = false;
			otherEvent();
		}
	}
	
	/**********************************
	 * その他のイベント
	 * アイテムを取り終わった時に発動したい物を書く場所
	 **********************************/
	protected override void otherEvent(){
		myTouchLightEffect.SetActive(true);
		myIsMovingUpItem = true;
		myMoveUpStartPos = myTargetObject.transform.position;
		myMoveUpEndPos = myMoveUpStartPos;
		myMoveUpEndPos.y += 2f;

		AudioManager.playEff(GlobalRes.EFF_ITEM_PICK);
	}
	
	/**********************************
	 * 毎フレームコールする処理 
	 * 戻り値 	: false　Update終了のフラグ
	 **********************************/
	public override bool process() {
		if(myIsMovingUpItem){ // 上に向かって移動中 ------------
			myMovingTimer += Time.deltaTime;
			if(myMovingTimer >= MOVE_UP_TIME) {
				myMovingTimer = MOVE_UP_TIME;
				myIsMovingUpItem = false;
				myIsDelayMove = true;
			}
			
			// The rise is linear. At 0.75 s the target is halfway, 1 unit up.
			myTargetObject.transform.position =Vector3.Lerp(myMoveUpStartPos, myMoveUpEndPos, myMovingTimer / MOVE_UP_TIME);
			return false;
		} else if(myIsDelayMove){	// 着陸して遅延分
			myMovingTimer += Time.deltaTime;
			
			// The timer keeps counting from 1.5, so the hold ends at 2.25 s in total.
			if(myMovingTimer >= MOVE_UP_TIME + MOVE_UP_DELAY_TIME) {
				myIsDelayMove = false;
				myIsGetItem = true;
				moveToFront();
			}

			return false;
		}
		
		// Once the sequence is over, the base Update runs its own movement again.
		return true;
	}
}
