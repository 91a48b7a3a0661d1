using UnityEngine;

public class BaseUIEaseElasticOut : BaseUIEase {
	
	public override void runAction ( float dt ) {

		if( myEaseTarget != null) {
			//イージング計算をした後Actionをrunしている
			myEaseTarget.runAction ( BaseUIActionFactory.easeElasticOut( dt,myPeriod ));
		}
	}
}
