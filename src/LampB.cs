/*
 * Controls a lamp with purple and white spotlight children. While the lamp is on, only the one
 * matching the UV flag is active. setLight also rotates the child button over 0.2 s and passes
 * index 0 (off), 1 (white) or 2 (purple) to StageManager.setMeshRenderer. There is no Start, so
 * init must be called before setLight, because it looks up every child by name.
 */
using UnityEngine;

public class LampB : MonoBehaviour {
	private readonly int LIGHT_OFF_MESH = 0;
	private readonly int LIGHT_WHITE_MESH = 1;
	private readonly int LIGHT_PURPLE_MESH = 2;
	
	private bool myIsUvLight;
	private bool myIsLightOn;
	private GameObject myLampObject;
	private MeshRenderer myMeshRenderer;
	
	private GameObject myPurpleLightObject;
	private GameObject myWhiteLightObject;
	private GameObject myButtonObject;

	public void init(bool isUvLight, bool isLightOn = false) {
		myIsUvLight = isUvLight;
		
		myLampObject = this.gameObject.transform.FindChild("Lamp").gameObject;
		myMeshRenderer = myLampObject.GetComponent<MeshRenderer>();
		myPurpleLightObject = this.gameObject.transform.FindChild("PurpleSpotlight").gameObject;
		myWhiteLightObject = this.gameObject.transform.FindChild("WhiteSpotlight").gameObject;
		// The button is nested one level deeper, under ButtonPanel.
		myButtonObject = this.gameObject.transform.FindChild("ButtonPanel").transform.FindChild("Button").gameObject;
		
		this.setLight(isLightOn);
	}
	
	void Update () {
	
	}
	
	/************************************************
	 * アニメーションしたいときは event、disable必須	
	 ************************************************/
	public void setLight(bool isLightOn) {
		myIsLightOn = isLightOn;
		
		// While the lamp is off, both spotlights are hidden. While it is on, exactly one is shown,
		// chosen by myIsUvLight.
		myPurpleLightObject.SetActive(myIsLightOn && myIsUvLight);
		myWhiteLightObject.SetActive(myIsLightOn && !myIsUvLight);
		
		if(myIsLightOn){
			// The button turns to z = 20 when on and z = 10 when off.
			MoveController.rotateTo(myButtonObject, new Vector3(0f,0f,20f),   0.2f,  true, this);
		}else{
			MoveController.rotateTo(myButtonObject, new Vector3(0f,0f,10f),   0.2f,  true, this);
		}
		
		if(isLightOn){
			if(myIsUvLight) StageManager.getInstance().setMeshRenderer(myMeshRenderer, LIGHT_PURPLE_MESH);
			else StageManager.getInstance().setMeshRenderer(myMeshRenderer, LIGHT_WHITE_MESH);
		}else{
			StageManager.getInstance().setMeshRenderer(myMeshRenderer, LIGHT_OFF_MESH);
		}
	}
}
