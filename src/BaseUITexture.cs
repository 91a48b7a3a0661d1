/*
 * Draws a texture that can be rotated. The group is three times the element's size and centred on
 * it, so rotated corners are not clipped.
 */
using UnityEngine;

public class BaseUITexture : BaseUIElement
{
    public BaseUITexture()
    {
    }

    public override void drawElement()
    {
		//rotate
		GUI.BeginGroup(new Rect(myDrawRectAfterScale.x - myDrawRectAfterScale.width, 
								myDrawRectAfterScale.y - myDrawRectAfterScale.height,
		                        myDrawRectAfterScale.width * 3,
		                        myDrawRectAfterScale.height * 3));
		Matrix4x4 orgMatrix = GUI.matrix;
        Color orgColor = GUI.color;
        GUI.color = myColor;
		
		if (myRotation != 0)
		{
			// The pivot is the group's centre, which is also the texture's centre.
			GUIUtility.RotateAroundPivot(myRotation, new Vector2(myDrawRectAfterScale.width  * 3 / 2, myDrawRectAfterScale.height * 3 / 2));
		}
		
        // Inside the group, (width, height) maps back to the element's own position. For example,
        // a rect of 100,100,50,50 gives a group at 50,50 and a texture at screen position 100,100.
        GUI.DrawTexture(new Rect(myDrawRectAfterScale.width, myDrawRectAfterScale.height, myDrawRectAfterScale.width, myDrawRectAfterScale.height), myTexture);
        GUI.color = orgColor;
        // Resetting the matrix undoes the rotation before the group closes.
        GUI.matrix = orgMatrix;

        GUI.EndGroup();
    }
}
