/*
 * Shows one inventory item at the item camera and lets the player spin it. A drag sets the item's
 * yaw from where the touch began, and after 0.5 seconds without a drag the item turns slowly on
 * its own. showItem must pick an item before onTouchBegin or onTouchMoving run, because they use
 * that object directly.
 */
using UnityEngine;

public class ItemCameraControl : MonoBehaviour {

	//---

	public const float ROTATE_DELAY_TIME = 0.5f;
	
	public GameObject myItemPosGameObject;
	
	//--------------------
	
	private StageManager myStageManager;
	
	private bool myInitFlag = false;
	
	public void init(StageManager stageManager) {
		if(myInitFlag) {
			return;
		}
		myInitFlag = true;
		
		myStageManager = stageManager;
	}
	
	
	public void addToItemCamera(Item item) {
		item.myTargetObject.transform.parent = null;
		item.myTargetObject.transform.position = myItemPosGameObject.transform.position;
		
		resetItemCameraRotation(item);
	}
	
	public void showItem(int index) {
		myItemObject = null;
		
		for(int i=0 ; i<myStageManager.myInventoryManager.myItemList.Length ; i++) {
			Item item = myStageManager.myInventoryManager.myItemList[i];

			if(item != null) {
				resetItemCameraRotation(item);
				item.myTargetObject.SetActive(i == index);
				
				if(i == index) {
					myItemObject = item.myTargetObject;
				}
			}
		}
	}
	
	public void resetItemCameraRotation(Item item) {
		item.myTargetObject.transform.eulerAngles = item.myItemCameraRotation;
	}
	
	//----------
	
	private GameObject myItemObject;
	
	private float myTimer;

	private Vector3 myStartRot;

	public void onTouchBegin() {
		myStartRot = myItemObject.transform.eulerAngles;
	}
	
	public void onTouchMoving(float rotAngle) {
		// Setting the timer to -0.5 restarts the idle countdown, so the auto-spin resumes 0.5
		// seconds after the last drag.
		myTimer = -ROTATE_DELAY_TIME;
		
		myItemObject.transform.eulerAngles = myStartRot + new Vector3(0f, rotAngle, 0f);
	}

	public void process() {
		if(myItemObject != null && myTimer > 0f) {
			// 0.4 degrees per frame, so the spin speed follows the frame rate.
			myItemObject.transform.eulerAngles += new Vector3 (0f, 0.4f, 0);
		} else {
			myTimer += Time.deltaTime;
		}
	}
}
