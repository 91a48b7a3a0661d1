/*
 * Moves the camera through nested zoom levels, blending position and Euler angles over time.
 * zoomToObject saves the current pose and a parent object in depth-indexed arrays, hides that
 * parent, and starts a blend toward another camera's pose. back and backToNormal run the same
 * blend in reverse by counting the timer down. process must be called every frame to advance any
 * blend. init must run before moveToCameraObject, back or backToNormal, because they write to
 * myGameUI.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {

	public static int STATUS_NORMAL	= 0;
	public static int STATUS_ZOOM		= 1;
	public static int STATUS_MOVING		= 2;
	public static float ZOOM_TIME		= 0.5f;

	public static int MAX_DEPTH		= 5;
	public static int DEPTH_TOP		= 0;	

	StageManager myStageManager;
	GameUI myGameUI;

	Vector3 myOrginalPos = Vector3.zero;
	Vector3 myOrginalRot = Vector3.zero;
	Vector3 myStartPos = Vector3.zero;
	Vector3 myStartRot = Vector3.zero;
	Vector3 myEndPos = Vector3.zero;
	Vector3 myEndRot = Vector3.zero;
	/// <summary>
	/// Slot d holds the pose the camera had at depth d and the parent hidden when zooming from d to
	/// d+1. myCurrDepth is the next free slot.
	/// </summary>
	Vector3[] myPosList = new Vector3[MAX_DEPTH];
	Vector3[] myRotList = new Vector3[MAX_DEPTH];
	GameObject[] myParentGameObjList = new GameObject[MAX_DEPTH];

	public bool myInitFlag = false;
	public bool myIsZoomIn = false;

	float myTimer = 0;
	float myZoomTime = 0;
	public int myStatus = STATUS_NORMAL;
	/// <summary>
	/// myStatus is STATUS_MOVING during a blend and takes myTargetStatus when the blend ends. All
	/// three movement methods return early while the two differ.
	/// </summary>
	int myTargetStatus = STATUS_NORMAL;

	public int myCurrDepth = DEPTH_TOP;

	public void init( StageManager stageManager ){
		myStageManager	= stageManager;
		myGameUI		= myStageManager.myUIManager.myGameUI;
	}

	void Start () {
		// The myInitFlag guard means the starting pose is captured only once.
		if (!myInitFlag) {
			myTargetStatus = myStatus = STATUS_NORMAL;
			myOrginalPos = transform.position;			
			float rotX = Util.normalizeAngle(transform.eulerAngles.x);
			float rotY = Util.normalizeAngle(transform.eulerAngles.y);
			float rotZ = Util.normalizeAngle(transform.eulerAngles.z);
			myOrginalRot = new Vector3(rotX, rotY, rotZ);

			myStartPos = transform.position;

			myInitFlag = true;
		}
	}

	public void moveToCameraObject(GameObject targetCamera, GameObject parentGameObj, float zoomTime = 0.5f){
		myGameUI.myIsEnableZoomOffBtn	= false;
		zoomToObject (targetCamera, parentGameObj, zoomTime);
	}

	public void zoomToObject(GameObject otherCam, GameObject parentGameObj, float zoomTime = 0.5f){
		if (myStatus != myTargetStatus) {
			return;
		}
		// The original pose is recorded only when leaving the normal view, so nested zooms keep
		// the top-level pose for backToNormal.
		if (myStatus == STATUS_NORMAL) {
			myOrginalPos = transform.position;
			float rotX = Util.normalizeAngle (transform.eulerAngles.x);
			float rotY = Util.normalizeAngle (transform.eulerAngles.y);
			float rotZ = Util.normalizeAngle (transform.eulerAngles.z);
			myOrginalRot = new Vector3 (rotX, rotY, rotZ);
		}

		myStatus = STATUS_MOVING;
		myTargetStatus = STATUS_ZOOM;
		myIsZoomIn = true;
		myTimer = 0;
		myZoomTime = zoomTime;

		myStartPos = transform.position;

		float rotXS = Util.normalizeAngle (transform.eulerAngles.x);
		float rotYS = Util.normalizeAngle (transform.eulerAngles.y);
		float rotZS = Util.normalizeAngle (transform.eulerAngles.z);
		myStartRot = new Vector3 (rotXS, rotYS, rotZS);

		myEndPos = otherCam.transform.position;
		rotXS = Util.normalizeAngle (otherCam.transform.eulerAngles.x);
		rotYS = Util.normalizeAngle (otherCam.transform.eulerAngles.y);
		rotZS = Util.normalizeAngle (otherCam.transform.eulerAngles.z);
		myEndRot = new Vector3 (rotXS, rotYS, rotZS);

		// Each start angle is re-expressed as the end angle plus the normalized difference. The
		// per-axis Lerp then covers that normalized difference rather than the raw gap between the
		// stored angles.
		rotXS = Util.normalizeAngle(myStartRot.x - myEndRot.x) + myEndRot.x;
		rotYS = Util.normalizeAngle(myStartRot.y - myEndRot.y) + myEndRot.y;
		rotZS = Util.normalizeAngle(myStartRot.z - myEndRot.z) + myEndRot.z;
		myStartRot = new Vector3 (rotXS, rotYS, rotZS);

		myPosList [myCurrDepth] = myStartPos; 
		myRotList [myCurrDepth] = myStartRot; 
		myParentGameObjList [myCurrDepth] = parentGameObj;
		parentGameObj.SetActive (false);
		myCurrDepth++;
	}

	public void back(float zoomTime = 0.5f){
		if (myStatus != myTargetStatus) {
			return;
		}
		
		myCurrDepth--;
		myStatus = STATUS_MOVING;
		myIsZoomIn = false;
		// Starting the timer at zoomTime makes process count down to 0, blending from myEndPos
		// back to myStartPos.
		myTimer = zoomTime;
		myZoomTime = zoomTime;

		if (myCurrDepth == DEPTH_TOP) {
			myTargetStatus = STATUS_NORMAL;
		}		
		// The parent hidden by the zoom that is being undone is shown again.
		myParentGameObjList [myCurrDepth].SetActive (true);
		myGameUI.myIsEnableZoomOffBtn = true;
	}

	public void backToNormal(float zoomTime = 0.5f){
		if (myStatus != myTargetStatus) {
			return;
		}

		// Every parent hidden at depths 0 to myCurrDepth-1 is re-shown before the stack is reset.
		for (int cc = 0; cc < myCurrDepth; cc++) {
			myParentGameObjList [cc].SetActive (true);
		}

		myCurrDepth	= DEPTH_TOP;
		myStatus	= STATUS_MOVING;
		myIsZoomIn	= false;
		myTimer		= zoomTime;
		myZoomTime	= zoomTime;

		myTargetStatus	= STATUS_NORMAL;
		myStartPos		= myOrginalPos;
		myStartRot		= myOrginalRot;
		float rotX	= Util.normalizeAngle(myStartRot.x - myEndRot.x) + myEndRot.x;
		float rotY	= Util.normalizeAngle(myStartRot.y - myEndRot.y) + myEndRot.y;
		float rotZ	= Util.normalizeAngle(myStartRot.z - myEndRot.z) + myEndRot.z;
		myStartRot	= new Vector3 (rotX, rotY, rotZ);

		myGameUI.myIsEnableZoomOffBtn = true;

		// A zoomTime of 0 snaps straight to the original pose and status. The timer is 0 in that
		// case, so process would not blend.
		if (zoomTime == 0) {			
			myStatus		= STATUS_NORMAL;
			transform.position	= myStartPos;
			transform.eulerAngles	= myStartRot;
		}
	}

	public bool canZoomObj(ZoomObject zoomObj){
		// In the normal view, only depth-1 objects can be zoomed. When zoomed, only objects
		// exactly one level deeper whose parent was hidden by the last zoom qualify. For example,
		// at depth 2 the object needs myDepth 3 and a parent equal to slot 1.
		if (myStatus == STATUS_NORMAL && zoomObj.myDepth == DEPTH_TOP + 1) {
			return true;
		} else if(zoomObj.myDepth == myCurrDepth + 1 && myCurrDepth > DEPTH_TOP && myParentGameObjList[myCurrDepth-1] == zoomObj.myParentGameObject){
			return true;
		}
		
		return false;
	}

	public bool canTouchObj(GameObject gm){
		TouchObject targetTouchObject = null;
		// The TouchObject is found by name. A TouchController carries it directly, and an
		// ItemController is searched through its parent's children.
		if (gm.name.Contains ("TouchController")) {
			targetTouchObject = gm.GetComponent<TouchObject>();
		} else if( gm.name.Contains ("ItemController") ){
			targetTouchObject = gm.transform.parent.GetComponentInChildren<TouchObject>();
		}
		// Objects without a TouchObject can be touched only at the top level.
		if (targetTouchObject == null) {
			return (myCurrDepth == DEPTH_TOP);
		}

		// At the top, only objects bound to no camera object can be touched. Deeper down, the
		// object's myTargetCameraObj must be the last hidden parent.
		if (myCurrDepth == DEPTH_TOP && targetTouchObject.myTargetCameraObj == null) {
			return true;
		} else if (myCurrDepth > DEPTH_TOP && targetTouchObject.myTargetCameraObj != null && targetTouchObject.myTargetCameraObj == myParentGameObjList[myCurrDepth-1] ) {
			return true;
		}

		return false;
	}

	public void process(){
		if (myStatus == STATUS_MOVING) {
			if (myIsZoomIn) {
				if (myTimer < myZoomTime) {
					myTimer += Time.deltaTime;
					// The timer is clamped so the last blended frame lands exactly on the end
					// pose. The status switches on the following call.
					if (myTimer > myZoomTime) {
						myTimer = myZoomTime;
					}
					transform.position = Vector3.Lerp (
						myStartPos,
						myEndPos, 
						myTimer / myZoomTime);

					transform.eulerAngles = Vector3.Lerp (
						myStartRot,
						myEndRot, 
						myTimer / myZoomTime);

				} else {
					myStatus = myTargetStatus;
				}
			} else {
				if (myTimer > 0) {
					myTimer -= Time.deltaTime;
					if (myTimer < 0) {
						myTimer = 0;
					}
					transform.position = Vector3.Lerp (
						myStartPos,
						myEndPos, 
						myTimer / myZoomTime);
					
					transform.eulerAngles = Vector3.Lerp (
						myStartRot,
						myEndRot, 
						myTimer / myZoomTime);
				} else {
					myStatus = myTargetStatus;
					if (myCurrDepth > DEPTH_TOP) {
						// After a reverse ends at depth d > 0, the end points become the saved
						// poses for d-1 and d, so the next back blends from slot d down to slot
						// d-1.
						myStartPos = myPosList [myCurrDepth - 1];
						myStartRot = myRotList [myCurrDepth - 1];
						myEndPos = myPosList [myCurrDepth];
						myEndRot = myRotList [myCurrDepth];
					} else {
						// At the top level the camera snaps exactly to the recorded original pose.
						transform.position = myOrginalPos;
						transform.eulerAngles = myOrginalRot;
					}
				}
			}
		}
	}
}
