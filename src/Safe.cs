/*
 * Runs a keypad safe. init finds twelve buttons and six digit displays by child name, hides the
 * displays beyond the max input count and plays the close animation. onTouch maps a touched button
 * to a digit, C (clear) or E (enter). Digits append up to the max. E compares the input with the
 * password and, on a match, unlocks, pulls the camera back and calls unlock 1.5 s later. unlock
 * plays the open animation, whose end hides the door controller. onTouch returns false when a
 * button took the touch, otherwise true.
 */
using UnityEngine;

/**********************************
 * 金庫
 **********************************/
public class Safe : MonoBehaviour {
	private const int TOTAL_BTN = 12;	// 0～9、C、E
	private const int NUM_OF_DISPLAY = 6;

	private readonly int BTN_C = 10;
	private readonly int BTN_E = 11;

	private GameObject[] myTouchControllerBtnList = new GameObject[TOTAL_BTN]; 	// TouchController
	private TextMesh[] myDisplayTxtList = new TextMesh[NUM_OF_DISPLAY];
	private bool myIsLock = true;
	private string myPassword = string.Empty;
	private string myInputNumString = string.Empty;
	private string myAnimeCloseName;
	private string myAnimeOpenName;

	private StageManager myStageManager;
	private GameObject myPanelZoomControllerGameObject;
	private GameObject myDoorTouchControllerGameObject;

	private bool myIsAlignToLeft;	// 文字を左揃えにするかどうか
	private int myMaxInputCount;	// 文字の最大入力数
	private bool myInitFlag;

	void Start () {
		// This fallback uses the name "a", right alignment and all six digits. An explicit init
		// before the first frame skips it.
		if(!myInitFlag) init(StageManager.getInstance(), "a", false, NUM_OF_DISPLAY);
	}
	
	/**********************************
	 * 初期化 
	 **********************************/
	public void init(StageManager stageManager, string name, bool isAlignToLeft, int maxInputCount) {
		myInitFlag = true;
		
		myStageManager = stageManager;
		myIsAlignToLeft = isAlignToLeft;
		myMaxInputCount = maxInputCount;
		// An out-of-range count, such as 0 or 7, is logged and replaced with 6.
		if(maxInputCount > NUM_OF_DISPLAY || maxInputCount <= 0) {
			Debug.Log("Max Input Count Error!!!!!");
			myMaxInputCount = NUM_OF_DISPLAY;
		}
		
		// Example: the name "b" gives "s02-safe-b01-close".
		myAnimeCloseName = "s02-safe-" + name + "01-close";
		myAnimeOpenName = "s02-safe-" + name + "01-open";
		
		for(int i = 0; i < TOTAL_BTN; i++) {	// ボタン
			string buttonName = "TouchController";
			if(i == BTN_C) buttonName += "C";
			else if(i == BTN_E) buttonName += "E";
			else buttonName += i;
			myTouchControllerBtnList[i] = this.gameObject.transform.FindChild(buttonName).gameObject;
			
		}

		myPanelZoomControllerGameObject = this.gameObject.transform.FindChild("ZoomControllerPanel").gameObject;
		myDoorTouchControllerGameObject = this.gameObject.transform.FindChild("TouchControllerDoor").gameObject;
		
		for(int i = 0; i < NUM_OF_DISPLAY; i++ ) {	// 表示用ディスプレイ
			// Children DisplayNumber1 to DisplayNumber6 fill indices 0 to 5.
			myDisplayTxtList[i] = this.gameObject.transform.FindChild("DisplayNumber" + (i + 1)).GetComponentInChildren<TextMesh>();
		}

		// Setting every clip to play once keeps the open and close animations from looping.
		foreach(AnimationState state in this.gameObject.animation){
			state.wrapMode = WrapMode.Once;
		}
		
		// Example: a max of 4 hides DisplayNumber5 and DisplayNumber6.
		for(int i = myMaxInputCount; i < NUM_OF_DISPLAY; i++) {
			myDisplayTxtList[i].transform.gameObject.SetActive(false);
		}
		Util.runAnimation(this.gameObject, this.gameObject.animation, myAnimeCloseName);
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
		// Once unlocked, every touch passes through untouched.
		if(!myIsLock) return true;
		if(myStageManager.myIsZoomItem) return true;
		
		GameObject touchObject = myStageManager.getTouchItem(touchPoint);
		if(touchObject == null) return true;
		
		for(int i = 0; i < TOTAL_BTN; i++) {
			if(touchObject == myTouchControllerBtnList[i]) {
				AudioManager.playEff(GlobalRes.EFF_BUTTON_SMALL);
				if(i == BTN_C) {	// 入力をクリアする
					myInputNumString = string.Empty;
					clearInputDisplay();
				} else if(i == BTN_E){ // パスワードを確かめて開け閉めする
					// A wrong code clears the input with no other feedback.
					if(myInputNumString.Equals(myPassword)){
						myIsLock = false;
					
						AudioManager.playEff(GlobalRes.EFF_SAFE_UNLOCK);
						
						myStageManager.myCameraControl.back(0.5f);
						myPanelZoomControllerGameObject.SetActive(false);
						// unlock is called by its name, so renaming that method breaks the delayed
						// call.
						Util.delayCallback(this.gameObject, "unlock", 1.5f);
					}
					// The input is cleared after every E, whether or not it matched.
					myInputNumString = string.Empty;
					clearInputDisplay();
					
				} else { // 入力処理
					// Digits beyond the max are ignored.
					if(myInputNumString.Length < myMaxInputCount) {
						myInputNumString += i;
					}
				}
				
				// Only positions holding a character are rewritten. After C or E the string is
				// empty, so clearInputDisplay does the blanking.
				if(myIsAlignToLeft) { // 左揃え
					for(int j = 0; j < myInputNumString.Length; j++) {
						myDisplayTxtList[j].text = myInputNumString.Substring(j, 1);
					}
				} else { // 右揃え
					for(int j = 0; j < myInputNumString.Length; j++) {
						// Example: with a max of 6 and input "42", '4' goes to index 4 and '2' to
						// index 5. Each new digit shifts all of them left and rewrites every used
						// slot.
						myDisplayTxtList[myMaxInputCount - myInputNumString.Length + j].text = myInputNumString.Substring(j, 1);
					}
				}
				return false;
			}
		}
		return true;
	}
	
	/**********************************
	 * 入力ディスプレイをクリアする
	 **********************************/
	private void clearInputDisplay() {
		for(int i = 0; i < myMaxInputCount; i++) {
			myDisplayTxtList[i].text = string.Empty;
		}
	}
	
	/**********************************
	 * 金庫を解除
	 **********************************/
	public void unlock() {
		AudioManager.playEff(GlobalRes.EFF_SAFE_OPEN);
		// "openDone" is also a callback name, so it must match the private method below.
		Util.runAnimation(this.gameObject, this.gameObject.animation, myAnimeOpenName, "openDone");
	}
	
	private void openDone() {
		myDoorTouchControllerGameObject.SetActive(false);
	}
	
	/**********************************
	 * ロックされているか取得する
	 **********************************/
	public bool isLocked() {
		return myIsLock;
	}
}
