/*
 * Shows a slash guide made of two spinning dots at the drag ends and a line stretched between
 * them. drawLine converts both points into UI space, puts the line at their midpoint, scales it to
 * their distance over the texture width and rotates it by the negated angle between them. reset
 * parks all three at (-100, -100) and restores the line scale. Start ends with reset, so nothing
 * shows before a drag.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;

public class SlashUI : BaseUI
{
	BaseUIElement myStartDot;
	BaseUIElement myEndDot;
	BaseUIElement myCutLine;
	
	void Start()
	{
		init();
		
		myStartDot = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 300f), TextAnchor.UpperLeft, "Texture/UIStage/slash_point", Util.LAYER_UI);
		myBaseNode.addChild(myStartDot);
		
		myEndDot= BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 400f), TextAnchor.UpperLeft, "Texture/UIStage/slash_point", Util.LAYER_UI);
		myBaseNode.addChild(myEndDot);
		
		myCutLine= BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 350f), TextAnchor.UpperLeft, "Texture/UIStage/slash_line_1", Util.LAYER_UI);
		myBaseNode.addChild(myCutLine);
		
		reset ();
	}

	public void process()
	{
		// Guards against process running before Start has created the dots.
		if (myStartDot != null && myEndDot != null)
		{
			myStartDot.setRotation (myStartDot.myRotation + 60f * Time.deltaTime);
			myEndDot.setRotation (myEndDot.myRotation + 60f * Time.deltaTime);
		}
	}

	public void drawLine(Vector3 startPoint, Vector3 endPoint)
	{
		myStartDot.setPos (Util.getConvertedPoint (startPoint) / Util.myUIScale);
		myEndDot.setPos (Util.getConvertedPoint (endPoint) / Util.myUIScale);
		myCutLine.setPos (Util.getConvertedPoint ((startPoint + endPoint) / 2.0f) / Util.myUIScale);
		// For example, points 200 apart in UI space with a 100-wide texture give an x scale of 2.
		myCutLine.setScale (new Vector2(Vector3.Distance (Util.getConvertedPoint (startPoint) / Util.myUIScale, Util.getConvertedPoint (endPoint) / Util.myUIScale) / myCutLine.myDrawRect.width, 1f));
		Vector3 diff = new Vector3(endPoint.x - startPoint.x, endPoint.y - startPoint.y);
		float deg = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		myCutLine.setRotation (-deg);
	}
	
	public void reset()
	{
		myStartDot.setPos (new Vector2(-100, -100));
		myEndDot.setPos (new Vector2(-100, -100));
		myCutLine.setPos (new Vector2(-100, -100));
		myCutLine.setScale (new Vector2(1f, 1f));
	}
}
