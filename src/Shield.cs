/*
 * Runs the break of a shield. Start sorts the direct children into controllers (a name containing
 * "Controller"), the break effect (the exact name) and shield pieces (everything else). remove
 * shows the effect, hides the pieces, and after 0.5 s removeDone hides the controllers and
 * optionally sends the given callback message. myIsVisible lets the removal happen only once.
 */
using UnityEngine;
using System.Collections.Generic;

/**********************************
 * 盾
 **********************************/
public class Shield : MonoBehaviour {
	private List<GameObject> myShieldGameObjectList = new List<GameObject>();
	private List<GameObject> myControllerGameObjectList = new List<GameObject>();
	private GameObject myBreakEffectObject;
	private bool myIsVisible = true;

	private MonoBehaviour myCallbackReceiver;
	private string myCallback;
	
	private readonly float REMOVE_TIME = 0.5f;	// 破壊されるまでの時間

	void Start () {
		// Only direct children are sorted. Deeper descendants are not considered.
		foreach(Transform t in this.transform){
		    if(t.name.Contains("Controller")) {
		    	myControllerGameObjectList.Add(t.gameObject);
		    } else if(t.name.Equals("shield break effect")){
		    	myBreakEffectObject = t.gameObject;
		    } else {
		    	myShieldGameObjectList.Add(t.gameObject);
			}
		}
	}
	
	/**********************************
	 * 盾の削除開始
	 **********************************/
	public void remove(MonoBehaviour callbackReceiver = null, string callback = null) {
		if(!myIsVisible) return; // 終了してるなら処理しない
		myIsVisible = false;
		myCallbackReceiver = callbackReceiver;
		myCallback = callback;
		
		myBreakEffectObject.SetActive(true);
		AudioManager.playEff(GlobalRes.EFF_SHIELD_BREAK);
		for(int i = 0; i < myShieldGameObjectList.Count; i++) {
			myShieldGameObjectList[i].SetActive(false);
		}
		// removeDone is invoked by its name after REMOVE_TIME.
		Util.delayCallback(this.gameObject, "removeDone", REMOVE_TIME);
	}

	/**********************************
	 * 盾の削除完了
	 **********************************/
	private void removeDone() {
		for(int i = 0; i < myControllerGameObjectList.Count; i++) {
			myControllerGameObjectList[i].SetActive(false);
		}

		// The callback is skipped when its name is null, empty or whitespace, or when there is no
		// receiver. DontRequireReceiver means a missing method raises no error.
		if(myCallback != null && !myCallback.Trim().Equals(string.Empty) && myCallbackReceiver != null) {
			myCallbackReceiver.SendMessage(myCallback, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	
	/**********************************
	 * 盾が表示されているかどうか
	 **********************************/
	public bool isVisible() {
		return myIsVisible;
	}
}
