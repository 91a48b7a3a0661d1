/*
 * Runs its actions one after another; its length is the sum of theirs, and time left over from a
 * finished action carries into the next within the same call.
 */
using UnityEngine;

public class BaseUISequence : BaseUIActionsList {

	private int myCurrAction;

	private float myFinishedDuration;

	public override void init( BaseUIAction[] actions) {
		base.init( actions );

		// actions must not be null here, unlike in the base init.
		for( int i = 0;i<actions.Length;i++) {
			
			myTotalDuration += actions[i].myTotalDuration;
		}
		myCurrAction = 0;
		myFinishedDuration = 0.0f;
	}

	public override void process(float dt)
	{
		myCurrDuration += dt;

		if ( myTotalDuration <= 0.0f)
		{
			//error
			return;
		}

		if (myCurrAction >= myActionList.Count) {
			return;
		}

		for ( ; ; )
		{
			// For children of 1 s and 2 s, a first call with dt 1.5 finishes the first, starts the
			// second and gives it the remaining 0.5.
			float newDt = myCurrDuration - myFinishedDuration;
			BaseUIAction action = myActionList[myCurrAction];

			// Each child is brought up to the time left over from the ones before it.
			action.process ( newDt - action.myCurrDuration );
			if ( !action.isDone() )
			{
				break;
			}

			myFinishedDuration += action.myTotalDuration;
			myCurrAction++;

			if ( myCurrAction >= myActionList.Count )
			{
				break;
			}
			// The base startAction already started every child; starting this one again makes it
			// read the element state left by the previous action.
			myActionList[myCurrAction].startAction( myTarget );
		}
	}
}
