/*
 * Gives the wrapped action exponentially eased progress, so 0.5 becomes 0.96875.
 */
using UnityEngine;

public class BaseUIEaseExponentOut : BaseUIEase {

	public override void runAction ( float progress ) {

		if( myEaseTarget != null ) {
			//イージング計算をした後Actionをrunしている
			myEaseTarget.runAction ( BaseUIActionFactory.easeExponentOut ( progress ) );
		}
	}
}
