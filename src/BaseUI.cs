/*
 * MonoBehaviour base for a screen that owns one root BaseUINode and forwards draw, process,
 * visibility and enable calls to it. init must run first: it sets the node's full-screen rect and
 * makes this object receive button callbacks.
 */
using UnityEngine;

public class BaseUI : MonoBehaviour {

	protected BaseUINode myBaseNode = new BaseUINode();

	public virtual void init () {
		myBaseNode.myCallBackReceiver = this;
		myBaseNode.setDrawRect( new Rect(0, 0, Util.SCREEN_WIDTH,Util.SCREEN_HEIGHT),TextAnchor.MiddleCenter);
		myBaseNode.enablePositionOffset( false );
	}

	public void draw() {
		myBaseNode.draw();
	}
	
	public virtual void process ( float dt ) {
		myBaseNode.process ( dt );
	}

	public void setVisible( bool flag ) {
		myBaseNode.setVisible( flag );
	}

	public void setEnable( bool flag ) {
		myBaseNode.setEnableFlag ( flag );
	}

}
