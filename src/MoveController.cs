/*
 * Runs one timed tween per instance on another GameObject: a move, a rotation, a spin about its
 * own axis or a scale. When the tween ends, it reports completion by message and destroys itself.
 * Each static helper spawns a fresh controller from a prefab and configures it through the
 * matching set method, and Update then advances it every frame. myStartPoint and myEndPoint hold a
 * position, Euler angles or a scale depending on myType, while the rotate-around mode tracks
 * angles instead.
 */
using UnityEngine;

public class MoveController : MonoBehaviour {
	
	public static MoveController create() {
		GameObject obj = Game.loadGameObject("Code/MoveController", false);
		return obj.GetComponent<MoveController>();		
	}
	
	//------------------------------------------ member ------------------------------------------
	private GameObject myTargetGameObject;
	
	private Vector3 myStartPoint;
	private Vector3 myEndPoint;
	
	private float myMoveTime;
	
	/// <summary>
	/// Chooses local or world values, both for the start captured at setup and for the value
	/// written each frame.
	/// </summary>
	private bool myIsInLocal;
	
	private MonoBehaviour myCallbackReceiver;
	private string myCallback;
	
	private float myRotateAroundAngle;
	private Vector3 myRotateAroundDirection;
	/// <summary>
	/// Amount already applied by earlier frames, so each frame rotates only the remainder.
	/// </summary>
	private float myTotalRotatedAroundAngle;
	
	/// <summary>
	/// Selects which Update branch runs; only the set methods assign it.
	/// </summary>
	private int myType;
	
	private static int TYPE_MOVE = 0;
	private static int TYPE_ROTATE = 1;
	private static int TYPE_ROTATE_AROUND = 2;
	private static int TYPE_SCALE = 3;
	
	
	//------------------------------------------ static - move - ------------------------------------------
	public static void moveTo(GameObject targetGameObject, Vector3 targetPosition, float duration, bool isInLocal, MonoBehaviour callbackReceiver = null, string callback = null) {
		MoveController moveController = create();
		moveController.setMove(targetGameObject, targetPosition, duration, isInLocal, callbackReceiver, callback);
	}
	
	public static void rotateTo(GameObject targetGameObject, Vector3 targetRotation, float duration, bool isInLocal, MonoBehaviour callbackReceiver = null, string callback = null) {
		MoveController moveController = create();
		moveController.setRotate(targetGameObject, targetRotation, duration, isInLocal, callbackReceiver, callback);
	}
	
	public static void rotateAround(GameObject targetGameObject, Vector3 direction, float angle, float duration, MonoBehaviour callbackReceiver = null, string callback = null) {
		MoveController moveController = create();
		moveController.setRotateAround(targetGameObject, direction, angle, duration, callbackReceiver, callback);
	}
	
	public static void scaleTo(GameObject targetGameObject, Vector3 targetScale, float duration, MonoBehaviour callbackReceiver = null, string callback = null) {
		MoveController moveController = create();
		moveController.setScale(targetGameObject, targetScale, duration, callbackReceiver, callback);
	}
	
	//------------------------------------------ member - init - ------------------------------------------
	
	public void setMove(GameObject targetGameObject, Vector3 targetPosition, float duration, bool isInLocal, MonoBehaviour callbackReceiver, string callback) {
		myType = TYPE_MOVE;
		
		myTargetGameObject = targetGameObject;
		
		myIsInLocal = isInLocal;
		if(myIsInLocal) {
			// The start value is captured at this call, so the tween begins from wherever the
			// target stands now.
			myStartPoint = targetGameObject.transform.localPosition;
		} else {
			myStartPoint = targetGameObject.transform.position;
		}
		
		myEndPoint = targetPosition;
		
		myMoveTime = duration;
		
		myCallbackReceiver = callbackReceiver;
		myCallback = callback;
	}
	
	public void setRotate(GameObject targetGameObject, Vector3 targetRotation, float duration, bool isInLocal, MonoBehaviour callbackReceiver, string callback) {
		myType = TYPE_ROTATE;
		
		myTargetGameObject = targetGameObject;
		
		myIsInLocal = isInLocal;
		if(myIsInLocal) {
			// Euler angles are blended per component: 350 to 370 turns 20 degrees, while 350 to 10
			// turns 340 degrees the other way.
			myStartPoint = targetGameObject.transform.localEulerAngles;
		} else {
			myStartPoint = targetGameObject.transform.eulerAngles;
		}
		myEndPoint = targetRotation;
		
		myMoveTime = duration;
		
		myCallbackReceiver = callbackReceiver;
		myCallback = callback;
	}
	
	public void setRotateAround(GameObject targetGameObject, Vector3 direction, float angle, float duration, MonoBehaviour callbackReceiver, string callback) {
		myType = TYPE_ROTATE_AROUND;
		
		myTargetGameObject = targetGameObject;
		
		myRotateAroundDirection = direction;
		// Reset so the incremental rotation in Update starts from zero.
		myTotalRotatedAroundAngle = 0;
		myRotateAroundAngle = angle;
		
		myMoveTime = duration;
		
		myCallbackReceiver = callbackReceiver;
		myCallback = callback;
	}
	
	public void setScale(GameObject targetGameObject, Vector3 targetScale, float duration, MonoBehaviour callbackReceiver, string callback) {
		myType = TYPE_SCALE;
		
		myTargetGameObject = targetGameObject;
		
		// Scale always works on localScale; there is no world option.
		myStartPoint = targetGameObject.transform.localScale;
		myEndPoint = targetScale;
		
		myMoveTime = duration;
		
		myCallbackReceiver = callbackReceiver;
		myCallback = callback;
	}
	
	//------------------------------------------ Update() ------------------------------------------
	private float myTimer;
	
	private void Update() {

		myTimer += Time.deltaTime;
		
		// The timer is clamped to the duration, so the final frame uses a fraction of exactly 1
		// and the equality test below fires.
		if(myTimer >= myMoveTime) {
			myTimer = myMoveTime;
		}
		
		if(myType == TYPE_MOVE) {
			if(myIsInLocal) {
				myTargetGameObject.transform.localPosition = Vector3.Lerp(myStartPoint, myEndPoint, myTimer/myMoveTime);
			} else {
				myTargetGameObject.transform.position = Vector3.Lerp(myStartPoint, myEndPoint, myTimer/myMoveTime);
			}
			
		} else if(myType == TYPE_ROTATE) {			
			if(myIsInLocal) {
				myTargetGameObject.transform.localEulerAngles = Vector3.Lerp(myStartPoint, myEndPoint, myTimer/myMoveTime);
				
			} else {
				myTargetGameObject.transform.eulerAngles = Vector3.Lerp(myStartPoint, myEndPoint, myTimer/myMoveTime);
			}
			
		} else if(myType == TYPE_ROTATE_AROUND) {
			// The pivot is the target's own position and the axis is read in its local space, so
			// the target spins in place. For 90 degrees over 1 second, it turns 22.5 by t = 0.25
			// and another 22.5 by t = 0.5, and the total ends at exactly 90 however the frames
			// fall.
			myTargetGameObject.transform.RotateAround(myTargetGameObject.transform.position, myTargetGameObject.transform.TransformDirection(myRotateAroundDirection), myRotateAroundAngle*(myTimer/myMoveTime)-myTotalRotatedAroundAngle);
			myTotalRotatedAroundAngle = myRotateAroundAngle*(myTimer/myMoveTime);
			
		} else if(myType == TYPE_SCALE) {
			// The fraction is clamped to 0..1 before the linear blend from the start scale to the
			// end scale.
			float gap = Mathf.Max(0f, Mathf.Min(myTimer/myMoveTime, 1f));
			myTargetGameObject.transform.localScale = myStartPoint + (myEndPoint-myStartPoint) * gap; 
		}



		// A null or blank callback name skips the message. Otherwise the message goes to the
		// receiver, or to the target when no receiver was given. The controller is destroyed in
		// that frame either way.
		if(myTimer == myMoveTime) {
			if(myCallback != null && !myCallback.Trim().Equals(string.Empty)) {
				if(myCallbackReceiver == null) {
					myTargetGameObject.SendMessage(myCallback, SendMessageOptions.DontRequireReceiver);
				} else {
					myCallbackReceiver.SendMessage(myCallback, SendMessageOptions.DontRequireReceiver);
				}
				
			}
			Destroy(gameObject);
		}
		
	}
}
