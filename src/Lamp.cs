/*
 * Switches a lamp by showing or hiding its child "Light". It then passes a MeshRenderer to
 * StageManager.setMeshRenderer with index 0 for on and 1 for off. init runs from Start unless it
 * was called first, and it must run before any setter.
 */
using UnityEngine;

public class Lamp : MonoBehaviour {
	private readonly int LIGHT_ON = 0;
	private readonly int LIGHT_OFF = 1;

	private bool myInitFlag;
	private bool myIsLighting = true;	// フラッシュライト
	private GameObject myLightGameObject;
	private MeshRenderer myMeshRenderer;

	private void Start() {
		if(!myInitFlag) init();
	}
	
	public void init() {
		myInitFlag = true;
		myLightGameObject = this.gameObject.transform.FindChild("Light").gameObject;
		// The renderer comes from the root of the whole hierarchy, not from the lamp object
		// itself.
		this.myMeshRenderer = myLightGameObject.transform.root.GetComponent<MeshRenderer>();
	}
	
	public void setLighting(bool lightOn) {
		myIsLighting = lightOn;
		myLightGameObject.SetActive(lightOn);
		StageManager.getInstance().setMeshRenderer(myMeshRenderer, myIsLighting ? LIGHT_ON : LIGHT_OFF);
	}
	
	public bool isLighting() {
		return myIsLighting;
	}
	
	
	/**********************************
	 * Meshの追加だけ行う
	 **********************************/
	public void setLightingMeshRenderer(bool lightOn) {
		// Unlike setLighting, this leaves the child light and myIsLighting unchanged.
		StageManager.getInstance().setMeshRenderer(myMeshRenderer, lightOn ? LIGHT_ON : LIGHT_OFF);
	}
}
