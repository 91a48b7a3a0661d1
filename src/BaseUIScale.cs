/*
 * Scales linearly from the element's scale when the action starts to the target; each step calls
 * setScale, which rebuilds the scaled draw rect.
 */
using UnityEngine;

public class BaseUIScale : BaseUIAction {
	public Vector2 myStartScale;
	public Vector2 myTargetScale;
	public Vector2 myDeltaScale;
	
	public void init( float duration, Vector2 target) {
		
		base.init ( duration );
		myTargetScale = target;
	}
	
	public override void startAction (BaseUIElement target) {
		
		base.startAction (target);
		myStartScale = target.myScale;
		myDeltaScale = myTargetScale - myStartScale;
	}
	
	public override void runAction (float progress) {

        myTarget.setScale(myStartScale + myDeltaScale * progress);
	}
}
