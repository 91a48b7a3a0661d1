/*
 * Fades alpha linearly from its value when the action starts to the target; from 1.0 to 0.0,
 * progress 0.25 gives 0.75.
 */
using UnityEngine;

public class BaseUIFadeTo : BaseUIAction {

	public float myStartAlpha;
	public float myTargetAlpha;
	public float myDeltaAlpha;

	public void init ( float duration,float target ) {

		base.init ( duration );

		myTargetAlpha = target;
	}

	public override void startAction ( BaseUIElement target) {

		 base.startAction ( target );
		
		myStartAlpha = target.getAlpha();
		myDeltaAlpha = myTargetAlpha - myStartAlpha;
	}

	public override void runAction ( float progress ) {

		myTarget.setAlpha ( myStartAlpha + myDeltaAlpha * progress );
	}
}
