/*
 * Turns screen touches into camera yaw, sword slashes or item taps, and eases the camera back to
 * its scene-start pose. onTouchBegin picks the mode for the whole touch: slash mode when the sword
 * alone is selected and no item is zoomed, otherwise drag-to-rotate. onTouchMoving and onTouchEnd
 * then follow that mode, and they send drags to the item camera while an item is zoomed. process
 * must run every frame for a return started by backToStartPoint to advance. init has to come
 * before any touch call, because the handlers read the stage manager and slash UI that it stores.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameControl : MonoBehaviour {


	//stageManager
	private StageManager myStageManager;

	//slashUI
	private SlashUI mySlashUI;

	/// <summary>
	/// Screen position where the current touch began. Slash mode uses it as the anchor of the line,
	/// and drag mode uses it as the origin of the rotation offset.
	/// </summary>
	public Vector3 myStartPoint = Vector3.zero;
	/// <summary>
	/// Set only when a slash is long enough to count, then passed to the slash manager and the
	/// effect.
	/// </summary>
	public Vector3 myEndPoint = Vector3.zero;
	
	
	private const float SLASH_MIN_DISTANCE = GlobalRes.SLASH_DIST;
	private const float TOUCH_MIN_MOVE_DISTANCE = GlobalRes.MIN_TOUCH_MOVE_DIST;
	
	/// <summary>
	/// True from a slash-mode touch begin until its touch end; while it is set, moves redraw the
	/// slash line instead of rotating.
	/// </summary>
	public bool myIsSlash = false;
	
	public void init(StageManager stageManager) {
		myStageManager = stageManager;
		mySlashUI = myStageManager.myUIManager.mySlashUI;
	}
	
	//------------------------------------------ TouchControl on Editor ------------------------------------------


	protected void touchControlOnEditor() {
		
		// Editor arrow control: left and right turn the yaw at myCameraMoveSpeed degrees per
		// second (50 × a 0.02 s frame = 1 degree) and clear the at-start flag; up and down do
		// nothing.
		if(Input.GetKey(KeyCode.UpArrow)) {
			
		} else if(Input.GetKey(KeyCode.LeftArrow)) {
			
			myIsAtStartPos = false;
			//rotate left
			transform.Rotate(new Vector3(0, myCameraMoveSpeed*Time.deltaTime, 0));
			
		} else if(Input.GetKey(KeyCode.RightArrow)) {
			
			myIsAtStartPos = false;
			//rotate right
			transform.Rotate(new Vector3(0, -myCameraMoveSpeed*Time.deltaTime, 0));
			
		} else if(Input.GetKey(KeyCode.DownArrow)) {
			
		}
		
	}
	
	//------------------------------------------ On touch ------------------------------------------
	private float myCameraMoveSpeed = 50f;
	
	/// <summary>
	/// Decided once per touch in onTouchBegin. Dragging rotates when the camera is in normal status
	/// and not easing home, or when an item is zoomed.
	/// </summary>
	public bool myIsTouchMove;
	private float myStartAngle;

	public bool myIsAtStartPos = true;
	
	/// <summary>
	/// Stays true while the drag is shorter than the move threshold, so onTouchEnd treats the touch
	/// as a tap.
	/// </summary>
	private bool myIsMinTouchMove = true;
	
	//--------------------
	
	public GameObject getTouchItem(Vector3 touchPoint) {
		//받은 좌표의 Item을 찾는다.
		Ray r = Camera.main.ScreenPointToRay(touchPoint);
		
		RaycastHit hit;
		
		// Only colliders on the touch layer within 1000 units count; a miss returns null.
		if(Physics.Raycast(r, out hit, 1000f, GlobalRes.LAYER_TOUCH)) {
			return hit.transform.gameObject;
		}
		
		return null;
	}
	
	public Vector3 getHitPoint(Vector3 touchPoint) {
		//받은 좌표의 Hit Point을 찾는다.
		Ray r = Camera.main.ScreenPointToRay(touchPoint);
		
		RaycastHit hit;
		
		// A miss returns Vector3.zero, which is the same value as a hit at the world origin.
		if(Physics.Raycast(r, out hit, 1000f, GlobalRes.LAYER_TOUCH)) {
			return hit.point;
		}
		
		return Vector3.zero;
	}
	
	public bool onTouchBegin(Vector3 touchPoint) {
		
		myStartPoint = touchPoint;

		// Slash mode needs exactly one selected item, and that item must be the sword.
		if(myStageManager.myInventoryManager.getSelectedItems().Count == 1 && myStageManager.myInventoryManager.isItemSelected(GlobalRes.ITEM_SWORD_ID)) {
			if(!myStageManager.myIsZoomItem) {
				myIsSlash = true;
				
				// Drawing a zero-length line first places the line at the touch point before it is
				// shown.
				mySlashUI.drawLine(myStartPoint, myStartPoint);
				mySlashUI.setVisible(true);
				
				
			}
			
		} else {
			myIsTouchMove = myStageManager.myCameraControl.myStatus == CameraControl.STATUS_NORMAL && !myIsMovingOrginalPos;
			
			// The yaw at touch start is kept, so each move sets an absolute angle from it instead
			// of adding per-frame deltas.
			myStartAngle = transform.eulerAngles.y;
			
			myIsMinTouchMove = true;
		} 

		// This check runs after either branch, so while an item is zoomed, drags go to the item
		// camera even with the sword selected.
		if(myStageManager.myIsZoomItem) {
			myIsTouchMove = true;
			
			myStageManager.myItemCameraControl.onTouchBegin();
		}
		

		
		return true;
	}
	
	
	
	
	public void onTouchMoving(Vector3 touchPoint) {

		if(myIsSlash) {
			mySlashUI.drawLine(myStartPoint, touchPoint);
		} else if(myIsTouchMove) {
			Vector3 screenMovePoint = (touchPoint - myStartPoint);
			
			// A drag across the full screen width turns 120 degrees, opposite to the finger. On a
			// 1000-pixel-wide screen, 250 pixels to the right gives -30 degrees.
			float rotateAngle = (-screenMovePoint.x/Screen.width*120);
			
			if(myStageManager.myIsZoomItem) {
				myStageManager.myItemCameraControl.onTouchMoving(rotateAngle);
				return;
			}
			
			// With touch disabled the drag is ignored and myIsMinTouchMove stays true, so the
			// touch can still end as a tap.
			if(!myStageManager.myIsEnableTouch) {
				return;
			}
			
			myIsAtStartPos = false;
			
			transform.eulerAngles = new Vector3(0, myStartAngle + rotateAngle, 0);
			
			// The threshold is scaled by the UI scale; once the drag passes it, the touch can no
			// longer become a tap.
			if(Vector3.Distance(touchPoint, myStartPoint) >= TOUCH_MIN_MOVE_DISTANCE*Util.myUIScale) {
				myIsMinTouchMove = false;
			}

		}
		
	}
	
	public void onTouchEnd(Vector3 touchPoint) {
		
		if(myIsSlash) {
			myIsSlash = false;
			
			// Short strokes are dropped, but the slash line is hidden and reset either way.
			if(Vector3.Distance(touchPoint, myStartPoint) > SLASH_MIN_DISTANCE*Util.myUIScale) {
				
				myEndPoint = touchPoint;

				// The stage is told only when at least one slash object was hit; the effect still
				// plays on a miss.
				List<SlashObject> slashObjectList = myStageManager.mySlashManager.slash(myStartPoint, myEndPoint);
				
				if(slashObjectList.Count > 0) {
					myStageManager.slashTrigger(slashObjectList);
				}

				// Each slash loads a new effect object from Resources and gives it the stroke
				// endpoints.
				GameObject slashEffectPanelObj = (GameObject)Instantiate(Resources.Load("Code/SlashEffect"));
				
				SlashEffectUI slashEffectPanel = slashEffectPanelObj.GetComponent<SlashEffectUI>();
				slashEffectPanel.init(myStartPoint, myEndPoint);
				
			}
			
			mySlashUI.setVisible(false);
			mySlashUI.reset();
			
		} else {
			if(myStageManager.myIsZoomItem) {
				//zoom item이 나온 상태에서는 Item touch가 불가능 하다.
				return;
			}

			// A tap reaches an item only if it hits a touch-tagged object that has a ZoomObject
			// the camera can zoom to. That object then gets otherEvent by message, and no error is
			// raised if nothing handles it.
			if(myIsMinTouchMove) {

				GameObject touchObj = getTouchItem(touchPoint);
				
				if(touchObj != null && touchObj.tag.Equals(GlobalRes.TAG_TOUCH_ITEM)) {
					ZoomObject zoomObject = touchObj.GetComponent<ZoomObject>();
					if(zoomObject != null) {
						if(myStageManager.myCameraControl.canZoomObj(zoomObject)) {
							touchObj.SendMessage("otherEvent", SendMessageOptions.DontRequireReceiver);
						}
					}
				}
				
			}
		}
		
	}
	
	public void processTouch() {
		
		if(myIsMovingOrginalPos) {
			//back to orginal pos
			return;
		}
	}
	
	
	//--------------------
	
	private float myTimer = 0f;
	/// <summary>
	/// Length in seconds of the ease back to the start pose.
	/// </summary>
	private static float MOVE_TIME = 0.3f;
	
	public bool myIsMovingOrginalPos = false;
	
	/// <summary>
	/// Captured in Start, so the return target is the pose the object had when the scene began.
	/// </summary>
	private Vector3 myOrginalPos = Vector3.zero;
	private Vector3 myOrginalRot = Vector3.zero;
	
	private void Start() {
		myOrginalPos = transform.position;
		myOrginalRot = transform.eulerAngles;
	}
	
	public void process() {
		// The return pauses while the camera is not in normal status, which lets backToNormal
		// finish first.
		if(myIsMovingOrginalPos && myStageManager.myCameraControl.myStatus == CameraControl.STATUS_NORMAL && myTimer < MOVE_TIME) {
			myTimer += Time.deltaTime;
			// Clamping gives the last step a fraction of exactly 1, so the object lands on the
			// original pose before the flags clear.
			if(myTimer > MOVE_TIME) {
				myTimer = MOVE_TIME;
				
				myIsMovingOrginalPos = false;
				
				myIsAtStartPos = true;
			}
			transform.position = Vector3.Lerp(myStartPos, myOrginalPos, myTimer/MOVE_TIME);
			// The rotation is blended as a quaternion, so a 350 to 10 degree move turns the short
			// way through 0.
			transform.rotation = Quaternion.Lerp(Quaternion.Euler(myStartRot), Quaternion.Euler(myOrginalRot), myTimer/MOVE_TIME);
		}
	}
	
	/// <summary>
	/// Pose captured when the return starts; blending from this pose and not from the live
	/// transform keeps the ease linear in time.
	/// </summary>
	private Vector3 myStartPos = Vector3.zero;
	private Vector3 myStartRot = Vector3.zero;
	
	//-------------------- public --------------------
	
	public void backToStartPoint() {
		myStartPos = transform.position;
		myStartRot = transform.eulerAngles;
		
		myTimer = 0f;
		myIsMovingOrginalPos = true;
		
		//back on pull zoom 
		if(myStageManager.myCameraControl.myStatus != CameraControl.STATUS_NORMAL) {
			myStageManager.myCameraControl.backToNormal(0.5f);
		}
	}
	
	/// <summary>
	/// A zoomed camera is not at the start position even if the yaw never changed.
	/// </summary>
	public bool isAtStartPos() {
		return myIsAtStartPos && myStageManager.myCameraControl.myStatus == CameraControl.STATUS_NORMAL; 
	}
	
	
	public void panToGameObject(GameObject targetGameObject, float duration, MonoBehaviour callbackReceiver = null, string callback = null) {
		
		Vector3 targetDirection = targetGameObject.transform.position - gameObject.transform.position;
		
		// Turns forward toward the target by at most 3 radians, about 172 degrees, with its length
		// unchanged. Only the yaw of the result is used, so pitch and roll become 0.
		Vector3 targetRotatedDirection = Vector3.RotateTowards(gameObject.transform.forward, targetDirection, 3f, 0f);
		
		float targetY = Quaternion.LookRotation(targetRotatedDirection).eulerAngles.y;
		
		//the turn from the current yaw stays within -180~180
		if(targetY - gameObject.transform.eulerAngles.y > 180) {
			// Example: a current yaw of 350 and a target of 10 differ by -340, so the target
			// becomes 370. rotateTo blends raw Euler numbers, so the camera then turns 20 degrees
			// forward through 360.
			targetY -= 360;
		} else if(targetY - gameObject.transform.eulerAngles.y < -180) {
			targetY += 360;
		}
		
		
		MoveController.rotateTo(gameObject, new Vector3(0, targetY, 0), duration, false, callbackReceiver, callback);
	}
	
}
