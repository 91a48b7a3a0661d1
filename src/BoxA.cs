/*
 * Opens a box door once when a touch hits it: onTouch asks StageManager which object was touched
 * and, if it is the door child, rotates that child and plays a sound. init must run first.
 */
using UnityEngine;

public class BoxA : MonoBehaviour
{
	private GameObject myDoorObj;
	
	private StageManager myStageManager;
	
	private bool myIsDoorOpened;
	
	public void init()
	{
		myDoorObj = transform.gameObject.transform.FindChild("s02-box-b01").FindChild("s02-box-b02").gameObject;
		
		myStageManager = StageManager.getInstance();
	}
	
	public bool onTouch(Vector3 touchPoint)
	{
		GameObject obj = myStageManager.getTouchItem(touchPoint);
		
		// Returns false only when the door was hit; a touch on nothing or on anything else returns
		// true.
		if(obj == null) return true;	
		if(myStageManager.hasTouchObject(obj, myDoorObj, false))
		{
			openDoor();
			return false;
		}
		
		return true;
	}
	
	private void openDoor()
	{
		// The flag makes the door open only once; later door touches still return false but do
		// nothing.
		if(myIsDoorOpened) return;
		myIsDoorOpened = true;
		MoveController.rotateAround(myDoorObj, Vector3.left, -90, 0.5f, this, null);
		AudioManager.playEff(GlobalRes.EFF_SAFE_OPEN);
	}
}
