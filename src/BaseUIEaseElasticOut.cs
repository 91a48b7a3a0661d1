/*
 * Gives the wrapped action elastic progress that overshoots 1 and oscillates with myPeriod before
 * settling.
 */
using UnityEngine;

public class BaseUIEaseElasticOut : BaseUIEase {
	
	public override void runAction ( float progress ) {

		if( myEaseTarget != null) {
			//イージング計算をした後Actionをrunしている
			myEaseTarget.runAction ( BaseUIActionFactory.easeElasticOut( progress,myPeriod ));
		}
	}
}
