/*
 * Moves linearly from the position when the action starts to the target, keeping the element's
 * alignment; progress 0.5 puts it halfway.
 */
using UnityEngine;

public class BaseUIMove : BaseUIAction {

	public Vector2 myStartPos;
	public Vector2 myTargetPos;
	public Vector2 myDeltaPos;

	public void init( float duration, Vector2 target) {
		
		base.init ( duration );
		myTargetPos = target;
	}

	public override void startAction (BaseUIElement target) {
		
		base.startAction (target);

		myStartPos = target.getPos();
		myDeltaPos = myTargetPos - myStartPos;
	}

	public override void runAction (float progress) {
		myTarget.setPos ( myStartPos + myDeltaPos * progress );
	}
}
