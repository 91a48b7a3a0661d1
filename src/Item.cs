/*
 * Runs the pickup of an object whose visible part is the parent GameObject. For non-special items,
 * getItem first calls addItem(this, true), and a false result aborts the pickup. It then disables
 * stage touch and flies the object to the screen center, then toward the bottom front after a
 * short pause. When that ends, Update hides special items or calls addItem(this, false) for the
 * rest, then re-enables touch. Subclasses hook in through otherEvent, and through process, whose
 * false return skips the base movement for that frame.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public GameObject myTargetObject; 				// 目標となるオブジェクト
	public Texture2D myTex_ItemIcon; 				// アイテムのアイコン
	public int myItemID = -1;						// ID
	public Vector3 myItemCameraRotation = Vector3.zero; //オブジェのウィンドウ表示時のカメラの角度
	public int myGetItemAnimationZoomDepth = 0;		//オブジェの入手アニメーション時に、どのくらいズームするか,(リストのどこにあるかでズーム率が気になる）

	public bool myIsSelect = false;					// インベントリで、アイテムが選択されているかどうか
	public bool myIsSpecialItem = false;			// アイテムの種別（true:対物用アイテム、false:対人用アイテム）
	public bool myHasGetItemAnimation = true;		// 入手アニメーションがあるかどうか
	protected bool myIsGetItem = false;				// アイテムを入手したかどうか
	protected string myItemObjPath = string.Empty;	// 初期化用

	private StageManager myStageManager;
	private bool myIsMovingCenter = false;			// 移動中かどうか（画面中央へ）
	private bool myIsMovingFront = false;			// 移動中かどうか（画面手前へ）
	private Vector3 myMoveStartPos = Vector3.zero; 	// アイテム取得時移動用
	private Vector3 myMoveEndPos = Vector3.zero; 	// アイテム取得時移動用
	private float myTimer = 0f; 					// 動作用タイマー

	private static float MOVE_CENTER_TIME = 0.6f;		// 画面中央に移動する速さ
	private static float MOVE_CENTER_DELAY_TIME = 0.2f; //	中心から移動するとき1拍かんかく
	private static float MOVE_FRONT_TIME = 0.5f;		// 画面手前に移動する速さ
	private static float MOVE_CENTER_DISTANCE = 7f;		// 	中心から飛び出す距離


	void Start () {
		myStageManager = StageManager.getInstance();
		// The parent, not this object, is what moves and gets hidden, so an Item must sit under a
		// parent.
		myTargetObject = this.transform.parent.gameObject;	
	}

	/**********************************
	 * アイテムを入手したかどうか取得
	 **********************************/
	public bool getIsGetItem() {
		return myIsGetItem;
	}

	/**********************************
	 * アイテム入手 
	 **********************************/
	public virtual void getItem(){
		// getItem can run before Start, so the stage manager is fetched here when still missing.
		if(myStageManager == null) myStageManager = StageManager.getInstance();
		// Special items skip the inventory check. For the others, a false result from
		// addItem(this, true) ends the pickup with no animation and no otherEvent.
		if(myIsSpecialItem || myStageManager.myInventoryManager.addItem(this, true)){
			
			if(myHasGetItemAnimation) {	// アニメーションありの場合
				myStageManager.myIsEnableTouch = false;
				myIsGetItem = true;
				moveToCenter();
				AudioManager.playEff(GlobalRes.EFF_ITEM_PICK);
			} else {	// アニメーションなしの場合
				// Without an animation, a non-special item goes straight into the inventory. A
				// special item gets only otherEvent.
				if(!myIsSpecialItem) myStageManager.myInventoryManager.addItem(this, false);
			}
			
			otherEvent();	//アイテムを取り終わった時に挙動したい物を書く場所
		}
	}

	/**********************************
	 * リセット
	 **********************************/
	public void reset() {
		myIsGetItem = false;
		myIsSelect = false;
		myTargetObject.SetActive(true);
	}
	
//アイテムを取り終わった時に発動したい物を書く場所
	protected virtual void otherEvent(){
	}

	/**********************************
	 * アイコン画像を取得する
	 **********************************/
	public virtual Texture2D getItemIcon() {
		return this.myTex_ItemIcon;
	}
	
	/**********************************
	 * 画面中央へ移動
	 **********************************/
	public void moveToCenter() {
		float tmpCenterDistance = MOVE_CENTER_DISTANCE;
		// Example: with a camera depth of 2 and a zoom depth of 1, the distance becomes 7 / 3 ≈
		// 2.33. At a camera depth of 0 or below, the full 7 is used.
		if(myStageManager.myCameraControl.myCurrDepth > 0) tmpCenterDistance /= (myStageManager.myCameraControl.myCurrDepth + myGetItemAnimationZoomDepth);
		moveToCenter(tmpCenterDistance);
	}
	
	/**********************************
	 * 指定した位置に移動して、ズーム
	 **********************************/
	public void moveToCenter(float centerDistance) {
		myTimer = 0f;
		myIsMovingCenter = true;
		myMoveStartPos = myTargetObject.transform.position;
		// ScreenToWorldPoint takes z as the distance from the camera, so this is the screen center
		// at that depth.
		myMoveEndPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, Screen.height/2, centerDistance));
	}
	
	/**********************************
	 * 画面手前へ移動 
	 **********************************/
	public void moveToFront() {
		myTimer = 0f;
		myIsMovingFront = true;
		myMoveStartPos = myTargetObject.transform.position;
		// The target is the bottom center of the screen, 3 units from the camera.
		myMoveEndPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width/2, 0, 3));
	}

	/**********************************
	 * 毎フレームコールする処理 
	 * 戻り値 	: false　Update終了のフラグ
	 **********************************/
	public virtual bool process() {
		return true;
	}

	/**********************************
	 * Update 
	 **********************************/
	void Update () {
		// When a subclass returns false, no movement happens this frame and the timers do not
		// advance.
		if(!process()) return;
		if(myIsMovingCenter){ // 中心に向かって移動中 ------------
			myTimer += Time.deltaTime;
			if(myTimer >= MOVE_CENTER_TIME) {
				myTimer = MOVE_CENTER_TIME;
				myIsMovingCenter = false;
			}
			// The square root makes the move ease out. At a timer of 0.36, sqrt gives 0.6 and t =
			// 1, and Lerp clamps larger values. The object therefore arrives at about 0.36 s and
			// holds until the phase ends at 0.6 s.
			myTargetObject.transform.position = Vector3.Lerp(myMoveStartPos, myMoveEndPos, Mathf.Sqrt(myTimer) / MOVE_CENTER_TIME);
			// The front phase follows only for a picked-up item. A bare moveToCenter call stops at
			// the center.
			if(!myIsMovingCenter && myIsGetItem) {
				moveToFront();
			}
		} else if(myIsMovingFront){	// 手前に向かって移動中 ------------
			myTimer += Time.deltaTime;
			// The front phase lasts 0.7 s. For the first 0.2 s the object does not move, and then
			// it moves for 0.5 s.
			if(myTimer >= MOVE_FRONT_TIME + MOVE_CENTER_DELAY_TIME) {
				myTimer = MOVE_FRONT_TIME + MOVE_CENTER_DELAY_TIME;
				myIsMovingFront = false;
				if(myIsGetItem) { 
					if(myIsSpecialItem) {
						myTargetObject.SetActive(false);
					} else {
						myStageManager.myInventoryManager.addItem(this, false);
					}
					// For animated pickups, touch is re-enabled only here, at the end of the
					// sequence.
					myStageManager.myIsEnableTouch = true;
				}
				
			} else if(myTimer > MOVE_CENTER_DELAY_TIME) {
				// Example: at a timer of 0.45, t = (0.45 - 0.2) / 0.5 = 0.5, so the object is
				// halfway.
				myTargetObject.transform.position =Vector3.Lerp(myMoveStartPos, myMoveEndPos, (myTimer - MOVE_CENTER_DELAY_TIME) / MOVE_FRONT_TIME);
			}
		}
	}
}
