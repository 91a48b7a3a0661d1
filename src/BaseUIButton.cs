/*
 * Draws an IMGUI button tinted with myColor and, when clicked, sends myCallBackMessage to the
 * receiver with the button as argument; a receiver lacking that method is ignored.
 */
using UnityEngine;

public class BaseUIButton : BaseUIElement {

    public override void drawElement()
    {
		Color bkColor = GUI.color;
		
		GUI.color = myColor;
		
		bool isPush = false;
		if(myGUIStyle==null){
			if (GUI.Button(myDrawRectAfterScale, myText)){
				isPush = true;
			}
		} else {
			if (GUI.Button(myDrawRectAfterScale, myText, myGUIStyle)){
				isPush = true;
			}
		}
		if(isPush && myCallBackReceiver!=null){
			myCallBackReceiver.SendMessage( myCallBackMessage,this,SendMessageOptions.DontRequireReceiver);
		}

		GUI.color = bkColor;
	}

}
