/*
 * Shows or hides the light's whole GameObject and records the state in myIsLighting; stage-test
 * mode starts it off.
 */
using UnityEngine;

public class LightControl : MonoBehaviour {
	public bool myIsStageTest;
	public bool myIsLighting = true;
	
	private void Start() {
		if(myIsStageTest) {
			lightOff();
		}
	}
	
	public void lightOn() {
		gameObject.SetActive(true);
		myIsLighting = true;
	}
	
	public void lightOff() {
		gameObject.SetActive(false);
		myIsLighting = false;
	}
}
