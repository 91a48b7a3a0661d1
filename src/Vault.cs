/*
 * Drives a four-wheel combination vault. init finds the door, wall, number wheels and twelve
 * buttons among the children, and it must run before onTouch because nothing else sets the stage
 * manager. Each pressed button bounces, turns touch off and has its move call enableTouch. Digits
 * turn the next wheel, C turns the wheels back, and E either forwards to an enter callback or
 * compares the input with the password. A correct code runs unlock, which zooms the camera, opens
 * the door after a delay and then fires an optional callback. closeAndLock turns the door back and
 * relocks.
 */
using UnityEngine;

/**********************************
 * 金庫
 **********************************/
public class Vault : MonoBehaviour {
	/// <summary>
	/// Bounds both the digits accepted and the wheels used. A fifth digit press still bounces and
	/// plays a sound but adds no digit.
	/// </summary>
	private const int NUM_OF_DISPLAY = 4;
	private const int TOTAL_BTN = 12;	// 0～9、C、E

	private readonly int BTN_C = 10;
	private readonly int BTN_E = 11;
	
	// ボタンが１段下がる距離
	private readonly float MOVE_BTN_POS_Y = 0.15f;
	private readonly float ROTATE_SPEED = 0.2f;

	/// <summary>
	/// The index matches the input position, so the first digit typed turns wheel 0 and the second
	/// turns wheel 1.
	/// </summary>
	private GameObject[] myNumDisplayList = new GameObject[NUM_OF_DISPLAY];		// 0～9が書いてある、回転ギミックオブジェクト
	private GameObject[] myTouchControllerBtnList = new GameObject[TOTAL_BTN]; 	// TouchController
	private bool myIsLock = true;
	private string myPassword = string.Empty;
	
	private string myInputNumString = string.Empty;
	
	private StageManager myStageManager;
	
	// ロック解除時の処理
	private MonoBehaviour myTargetObject;
	/// <summary>
	/// Set by unlock and read in openVaultDoorDone. The keypad path calls unlock with no arguments,
	/// so both stay null there.
	/// </summary>
	private string myCallback;
	private GameObject myVaultDoorObject;
	private GameObject myVaultBlockTouchControllerObject;

	private MonoBehaviour myEnterCallbackReceiver;
	private string myEnterCallback;
	
	/// <summary>
	/// No Start method sets this, so init must be called from outside before any touch.
	/// </summary>
	private bool myInitFlag;
	
	private ZoomObject myNormalZoomObj;

	public void init(StageManager stageManager, MonoBehaviour enterCallbackReceiver = null, string enterCallback = null) {
		// Later calls are ignored, so the first receiver and callback are kept.
		if(myInitFlag) return;
		myInitFlag = true;
		
		myStageManager = stageManager;
		myEnterCallbackReceiver = enterCallbackReceiver;
		myEnterCallback = enterCallback;
		
		// Each FindChild here must find its child, or reading gameObject on the null result throws
		// and init stops partway.
		myVaultDoorObject = this.gameObject.transform.FindChild("s02-vault-a02").gameObject;
		myVaultBlockTouchControllerObject = myVaultDoorObject.transform.FindChild("TouchController").gameObject;
		// The blocking touch area starts off and is turned on by unlock while the door sequence
		// runs.
		myVaultBlockTouchControllerObject.SetActive(false);

		// 扉の壁に書いてるゲームオブジェクトを指定 == 扉に付いてる要素 number表記(2桁) & controller
		GameObject wallObject = myVaultDoorObject.transform.FindChild("s01-vault-b").gameObject;
		
		for(int i = 0; i < NUM_OF_DISPLAY; i++) {	// 0～9表記
			// ToString("D2") pads to two digits, so wheel index 0 is named s01-vault-w01.
			myNumDisplayList[i] = wallObject.transform.FindChild("s01-vault-w" + (i+1).ToString("D2")).gameObject;
		}
		for(int i = 0; i < TOTAL_BTN; i++) {	// ボタン
			string buttonName = "s02-vault-b";
			if(i == BTN_C) buttonName += "c";
			else if(i == BTN_E) buttonName += "e";
			else buttonName += i.ToString("D2");
			// Digit buttons are b00 to b09, and C and E use lowercase c and e.
			myTouchControllerBtnList[i] = wallObject.transform.FindChild(buttonName).gameObject;
		}
		
		// The search starts from the root of the hierarchy, not from this vault.
		myNormalZoomObj = myVaultDoorObject.transform.root.FindChild("NormalZoomController").GetComponent<ZoomObject>();
	}
	
	/**********************************
	 * パスワードをセットする 
	 **********************************/
	public void setPassword(string pw) {
		myPassword = pw;
	}
	
	/**********************************
	 * タッチ処理 
	 **********************************/
	public bool onTouch(Vector3 touchPoint){
		if(!myIsLock) return true;
		GameObject touchObject = myStageManager.getTouchItem(touchPoint);
		if(touchObject == null) return true;
		
		for(int i = 0; i < TOTAL_BTN; i++) {
			if(myStageManager.hasTouchObject(touchObject, myTouchControllerBtnList[i], false)) {
				myStageManager.myIsEnableTouch = false;
				// The button jumps up 0.15, then moves back down over 0.2 s. Touch comes back on
				// when that move ends.
				myTouchControllerBtnList[i].transform.localPosition = myTouchControllerBtnList[i].transform.localPosition + new Vector3(0, MOVE_BTN_POS_Y, 0);
				MoveController.moveTo(myTouchControllerBtnList[i], myTouchControllerBtnList[i].transform.localPosition - new Vector3(0, MOVE_BTN_POS_Y, 0), ROTATE_SPEED, true, this, "enableTouch");
				
				AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);
				if(i == BTN_C){	// 入力をクリアする
					clearInputDisplay();
				} else if(i == BTN_E){ // パスワードを確認、もしくは防衛イベントを進行させる
					// With an enter callback set, E goes to that receiver and the code is not
					// checked here.
					if(myEnterCallbackReceiver != null && myEnterCallback != null) {
						myEnterCallbackReceiver.SendMessage(myEnterCallback, SendMessageOptions.DontRequireReceiver);
					} else {
						if(myInputNumString.Equals(myPassword)){
							unlock();
						} else {
							// A wrong code turns the wheels back and empties the input, the same
							// as pressing C.
							clearInputDisplay();
						}
					}
				} else if(myInputNumString.Length < NUM_OF_DISPLAY) {
					// Appending the int adds its digit text, so "12" plus 3 gives "123".
					myInputNumString += i;
					// Each digit is 36 degrees, with an offset of 18. Digit 3 turns 36*2+18 = 90
					// degrees. Digit 0 gives -18.
					MoveController.rotateAround(myNumDisplayList[myInputNumString.Length - 1], Vector3.left, (360 / 10) * (i - 1) + 360/20, ROTATE_SPEED);
				}
				// False tells the caller that a button used the touch.
				return false;
			}
		}
		return true;
	}
	
	public string getInputtedPassword() { return myInputNumString; }
	
	/**********************************
	 * 入力ディスプレイをクリアする
	 **********************************/
	public void clearInputDisplay() {
		myStageManager.myIsEnableTouch = false;
		// Only the wheels that were turned are turned back, one per entered character.
		for(int i = 0; i < myInputNumString.Length; i++) {
			// This uses the same angle in the other direction. Subtracting 48 turns a char '0' to
			// '9' into 0 to 9.
			MoveController.rotateAround(myNumDisplayList[i], Vector3.right, (360 / 10) * (myInputNumString[i] - 48 - 1) + 360/20, ROTATE_SPEED);
		}
		// The input is emptied only after the loop, because the loop reads each character to know
		// how far to turn back.
		myInputNumString = string.Empty;
		// Touch comes back once the 0.2 s rotations end.
		Util.delayCallback(this.gameObject, "enableTouch", ROTATE_SPEED);
	}
	
	/**********************************
	 * 金庫を解除
	 **********************************/
	public void unlock(MonoBehaviour targetObject = null, string callback = null) {
		myTargetObject = targetObject;
		myCallback = callback;
		
		myStageManager.myIsEnableTouch = false;
		// Clearing the lock first makes onTouch return at once, so no button works while the door
		// sequence runs.
		myIsLock = false;
		myStageManager.myCameraControl.moveToCameraObject(myNormalZoomObj.myZoomCamObj, myNormalZoomObj.gameObject, 0.5f);
		myVaultBlockTouchControllerObject.SetActive(true);
		// The door opens after the 0.5 s camera move plus a 2 s wait.
		Util.delayCallback(this.gameObject, "openVaultDoor", 0.5f + 2f);
		AudioManager.playEff(GlobalRes.EFF_VAULT_UNLOCK);
	}
	
	/**********************************
	 * 金庫の扉を開ける
	 **********************************/
	private void openVaultDoor() {
		myStageManager.myCameraControl.backToNormal(0f);
		// The game control takes the zoom object's rotation, so its facing matches the zoom
		// object's after the camera reset.
		myStageManager.myGameControl.transform.eulerAngles = myNormalZoomObj.gameObject.transform.eulerAngles;
		// The door turns 160 degrees on Z over 4 s, and closeAndLock turns it back over 2.5 s.
		MoveController.rotateTo(myVaultDoorObject, myVaultDoorObject.transform.localEulerAngles + new Vector3(0, 0, 160f), 4f, true, this, "openVaultDoorDone");
		AudioManager.playEff(GlobalRes.EFF_VAULT_OPEN);
	}
	
	/**********************************
	 * 金庫の扉が開けられた後の処理
	 **********************************/
	private void openVaultDoorDone() {
		myVaultBlockTouchControllerObject.SetActive(true);
		enableTouch();
		// The vault itself is passed as the message argument. A null, empty or blank name sends
		// nothing.
		if(myTargetObject != null && myCallback != null && !myCallback.Trim().Equals(string.Empty)) {
			myTargetObject.SendMessage(myCallback, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/**********************************
	 * 扉を閉めてロックさせる
	 **********************************/
	public void closeAndLock() {
		AudioManager.playEff(GlobalRes.EFF_VAULT_CLOSE);
		// This turns the wheels back and schedules enableTouch for 0.2 s later.
		clearInputDisplay();
		myIsLock = true;
		myStageManager.myGameControl.backToStartPoint();
		MoveController.rotateTo(myVaultDoorObject, myVaultDoorObject.transform.localEulerAngles - new Vector3(0, 0, 160f), 2.5f, true, this, "closeVaultDoorDone");
	}
	
	/**********************************
	 * 扉が閉まり切った時の処理
	 **********************************/
	private void closeVaultDoorDone() {
		// The blocking area goes off again, back to its state after init.
		myVaultBlockTouchControllerObject.SetActive(false);
		enableTouch();
	}

	private void enableTouch() {
		myStageManager.myIsEnableTouch = true;
	}
}
