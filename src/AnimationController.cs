/*
 * Cross-fades a named clip on the given Animation, waits until it has stopped playing and a
 * further delay has passed, then sends a callback message to a target and destroys its own game
 * object. The two runAnimation overloads differ only in the target type. The MonoBehaviour target
 * receives this controller as the message argument, and the GameObject target receives no
 * argument.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour {

	GameObject	myTargetGameObject	= null;
	MonoBehaviour myTargetObject	= null;
	public Animation myCurrAnimation	= null;
	string myCallback = null;
	float myDelayTime;
	float myTimer;

	public void runAnimation(MonoBehaviour targetObject, Animation animation, string animationName, string callback, float delayTime){
		myTargetObject = targetObject;
		myCurrAnimation = animation;
		myCallback = callback;
		myDelayTime = delayTime;
		if (animation != null) {
			myCurrAnimation.CrossFade (animationName);
		}
	}

	public void runAnimation(GameObject targetGameObject, Animation animation, string animationName, string callback, float delayTime){
		myTargetGameObject = targetGameObject;
		myCurrAnimation = animation;
		myCallback = callback;
		myDelayTime = delayTime;
		if (animation != null) {
			myCurrAnimation.CrossFade (animationName);
		}
	}

	void Update () {
		if (myCurrAnimation == null || (myCurrAnimation != null && !myCurrAnimation.isPlaying) ) {
			// The timer only advances on frames when the animation is null or not playing, so the
			// delay counts from the clip's end. The check runs before the increment, so a delay of
			// 0 fires on the first such frame.
			if( myTimer >= myDelayTime ){
				if (myCallback != null && !myCallback.Trim ().Equals (string.Empty)) {
					if(myTargetObject != null){
						myTargetObject.SendMessage (myCallback, this, SendMessageOptions.DontRequireReceiver);
					}
					else{
						myTargetGameObject.SendMessage (myCallback, SendMessageOptions.DontRequireReceiver);
					}
				}
				Destroy (gameObject);
			} else {
				myTimer += Time.deltaTime;
			}
		}
	}
}
