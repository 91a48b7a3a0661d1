/*
 * Base for actions that hold child actions: it starts at length 0 for subclasses to set, and
 * starting it starts every child on the same element.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIActionsList : BaseUIAction {

	public List<BaseUIAction> myActionList = new List<BaseUIAction>();

	public virtual void init (BaseUIAction[] actions) {
        base.init(0.0f);

		if ( actions != null) {
			for (int i=0; i<actions.Length; i++) {
				myActionList.Add( actions[i] );
			}
		}
	}

	public override void startAction (BaseUIElement target) {
		base.startAction (target);

		for ( int i = 0;i<myActionList.Count;i++) {
			myActionList[i].startAction( target );
		}
	}
}
