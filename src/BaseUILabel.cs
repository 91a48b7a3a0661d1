/*
 * Draws a text label tinted by the element's colour.
 */
using UnityEngine;

public class BaseUILabel : BaseUIElement
{
    public BaseUILabel()
    {
    }

    public override void drawElement()
    {
        Color orgColor = GUI.color;
        GUI.color = myColor;
        GUI.Label(myDrawRectAfterScale, myText, myGUIStyle);
        // Restores the previous tint so that elements drawn later are not coloured too.
        GUI.color = orgColor;
    }
}
