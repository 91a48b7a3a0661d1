/*
 * Draws its children inside a clipped view that scrolls over myContentRect. The returned position
 * is stored so that scrolling persists from frame to frame, and GUIStyle.none hides the scrollbars
 * and the background.
 */
using UnityEngine;

public class BaseUIScrollView : BaseUINode
{
    public Rect myContentRect;
    public Vector2 myScrollPos;
    public BaseUIScrollView()
    {
    }

    public override void drawElement()
    {
        reorderElement();
        myScrollPos = GUI.BeginScrollView(myDrawRectAfterScale, myScrollPos, myContentRect, GUIStyle.none, GUIStyle.none);
        for (int i = 0; i < myElementList.Count; i++)
        {
            BaseUIElement childElement = myElementList[i];
            childElement.draw();
        }
        GUI.EndScrollView();

    }
}
