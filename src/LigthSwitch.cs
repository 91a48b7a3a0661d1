/*
 * Subclass of Item whose private SetLightON shows or hides the target object. It sets the switch's
 * local y to 0.1 when on or 0.3 when off, keeping x and z.
 */
using UnityEngine;

public class LigthSwitch : Item {
	public GameObject mySwitchObj;
	public bool myLightON = true;

	private void SetLightON(bool flag){
		myLightON = flag;
		myTargetObject.SetActive(myLightON);
		if(myLightON){
			mySwitchObj.transform.localPosition = new Vector3(mySwitchObj.transform.localPosition.x, 0.1f, mySwitchObj.transform.localPosition.z);
		}else{
			mySwitchObj.transform.localPosition = new Vector3(mySwitchObj.transform.localPosition.x, 0.3f, mySwitchObj.transform.localPosition.z);
		}
	}

}
