/*
 * Draws a brief slash streak between two screen points, fades it and destroys its own game object.
 * init must set the endpoints before Start runs. Start centres the line between them, scales it to
 * twice their distance in UI space, rotates it to their angle and plays the slash sound. Update
 * advances actions and destroys the object after 0.35 s, the delay plus the fade.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;

public class SlashEffectUI : BaseUI
{
	public const float DELAY_TIME = 0.1f;
	public const float FADE_SPEED = 0.25f;
	
	float myTimer;
	
	Vector2 myStartPos;
	Vector2 myEndPos;

	public void init(Vector2 startPos, Vector2 endPos)
	{
		myStartPos = startPos;
		myEndPos = endPos;
	}
	
	void Start()
	{
		base.init();
		BaseUIElement line = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 300f), TextAnchor.UpperLeft, "Texture/UIStage/slash_effect", Util.LAYER_UI);
		myBaseNode.addChild(line);
		line.setPos (Util.getConvertedPoint ((myStartPos + myEndPos) / 2.0f) / Util.myUIScale);
		line.setScale (new Vector2(Vector3.Distance (Util.getConvertedPoint (myStartPos) / Util.myUIScale, Util.getConvertedPoint (myEndPos) / Util.myUIScale) * 2 / line.myDrawRect.width, 1f));
		Vector3 diff = new Vector3(myEndPos.x - myStartPos.x, myEndPos.y - myStartPos.y);
		float deg = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		line.setRotation (-deg);
		line.runAction (BaseUIActionFactory.addSequence (new BaseUIAction[]{
			BaseUIActionFactory.addDelayTime(DELAY_TIME), BaseUIActionFactory.addFadeTo(FADE_SPEED, 0f)
		}));
		AudioManager.playEff(GlobalRes.EFF_SWORD_SLASH);
	}
	
	void Update()
	{
		process (Time.deltaTime);
		myTimer += Time.deltaTime;
		if (myTimer >= DELAY_TIME + FADE_SPEED)
		{
			GameObject.Destroy (gameObject);
		}
	}
	
	void OnGUI()
	{
		draw ();
	}
}
