/*
 * Wraps another action for easing: it copies that action's length and starts it on the same
 * element, leaving subclasses to drive it.
 */
using UnityEngine;

public class BaseUIEase : BaseUIAction
{
	protected BaseUIAction myEaseTarget;
	protected float myPeriod;

	public virtual void init ( BaseUIAction target,float period = 0.0f ) {
		
		base.init ( target.myTotalDuration );

		myPeriod = period;
		myEaseTarget = target;
	}

	public override void startAction (BaseUIElement target) {
		base.startAction (target);
		myEaseTarget.startAction (target);
	}
}
