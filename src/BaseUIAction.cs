/*
 * Base for timed UI animations: init sets the length, startAction binds the element and restarts
 * the clock, and process adds dt and passes progress clamped to 0..1 to runAction. For example, a
 * 0.5 s action gets progress 0.4 after 0.2 s.
 */
using UnityEngine;

public class BaseUIAction {

	public enum UIActionType {
		ACTION_MOVE = 1
	}

	public float myTotalDuration;
	public float myCurrDuration;

	public BaseUIElement myTarget;

	public virtual void init( float duration ) {
		myTotalDuration = duration;
		myCurrDuration = 0.0f;
	}

	public virtual void startAction ( BaseUIElement target ) {
		myCurrDuration = 0.0f;
		myTarget = target;
	}

	public virtual void process ( float dt ) {
		
		myCurrDuration += dt;
		
		// With a zero or negative length runAction is never called, and isDone is already true at
		// time 0.
		if ( myTotalDuration <= 0.0f ) {
			//error
			return;
		}
		
		float progress = Mathf.Max( 0.0f, Mathf.Min ( myCurrDuration / myTotalDuration,1.0f ) );
		
		runAction( progress );
	}

	public virtual void runAction( float progress ) {

	}

	public virtual bool isDone() {
		return ( myCurrDuration >= myTotalDuration);
	}

}
