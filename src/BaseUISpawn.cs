using UnityEngine;


/// <summary>
/// Runs its actions side by side, each given the same dt until it is done; its length is the
/// longest of theirs.
/// </summary>
public class BaseUISpawn : BaseUIActionsList {

    public override void init(BaseUIAction[] actions)
	{
		base.init ( actions );

		if ( actions != null ) {
			for (int i = 0;i<actions.Length;i++) {

				myTotalDuration = Mathf.Max( myTotalDuration, actions[i].myTotalDuration);
			}
		}
	}

    public void addAction(BaseUIAction action)
    {
        myActionList.Add(action);
		// Elapsed time plus the new action's length, since that action starts now.
		myTotalDuration = Mathf.Max(myTotalDuration, myCurrDuration + action.myTotalDuration);
    }

	public override void process( float dt ) {

		myCurrDuration += dt;

		if ( myTotalDuration < 0.0f) {
			//error
			return;
		}

		for ( int i = 0;i<myActionList.Count;i++) {
			BaseUIAction action = myActionList[i];
			if ( action.isDone() ) {
				// Only when the whole spawn has zero length do finished children get
				// runAction(1.0), so instant actions still reach their end state.
				if ( myTotalDuration == 0.0f ) {
					
					action.runAction( 1.0f );
				}
				continue;
			}
			else {
				action.process( dt );
			}
		}
	}
}
