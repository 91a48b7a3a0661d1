/*
 * Runs the overlay for the zoomed snack view, with a share button and a back button. Back asks
 * StageSelect to zoom out. Share locks both buttons, captures a screenshot in a coroutine, and if
 * the file exists after 1.5 seconds opens the share sheet with snack text in the player's
 * language, then unlocks. While locked, static copies of both buttons are drawn over them.
 * isTouchMenu tells the caller whether a touch hit the share button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;

public class SnackZoomUI : BaseUI
{
	public StageSelect myStageSelect;
	BaseUIElement myShareSnackBtn;
	BaseUIElement myZoomOutBtn;

	BaseUIElement myShareSnackBtnSprite;
	BaseUIElement myZoomOutBtnSprite;

	bool myIsEnableTouch = true;
	
	void Start()
	{
		init();
		
		myShareSnackBtn = BaseUIFactory.addButton(new Vector2(90, 200), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_share", "Texture/UITitle/btn_quick_share_press", "onShareSnackBtnCallback", Util.LAYER_UI - 5);
		myBaseNode.addChild(myShareSnackBtn);
		
		myZoomOutBtn = BaseUIFactory.addButton(new Vector2(Util.SCREEN_CENTER.x, 200), TextAnchor.LowerLeft, "Texture/UIStage/btn_go_back", "Texture/UIStage/btn_go_back_press", "onZoomOutBtnCallback", Util.LAYER_UI - 5);
		myBaseNode.addChild(myZoomOutBtn);

		myShareSnackBtnSprite = BaseUIFactory.addTexture(myShareSnackBtn.getPos (), TextAnchor.LowerLeft, "Texture/UITitle/btn_quick_share", Util.LAYER_UI + 5);
		myBaseNode.addChild(myShareSnackBtnSprite);
		myShareSnackBtnSprite.setVisible (false);

		myZoomOutBtnSprite = BaseUIFactory.addTexture(myZoomOutBtn.getPos (), TextAnchor.LowerLeft, "Texture/UIStage/btn_go_back", Util.LAYER_UI + 5);
		myBaseNode.addChild(myZoomOutBtnSprite);
		myZoomOutBtnSprite.setVisible (false);
	}

	void onShareSnackBtnCallback()
	{
		// Repeated taps while a capture is running return early, before a second coroutine can
		// start.
		if(!myIsEnableTouch)
		{
			return;
		}
		setIsEnableTouch (false);
		AudioManager.playEff (GlobalRes.EFF_UI_CLICK);
		// Stopping by name first drops any capture still in progress. setIsEnableTouch(true) at
		// the end of Screenshot releases the lock.
		StopCoroutine ("Screenshot");
		StartCoroutine ("Screenshot");
	}
		
	void onZoomOutBtnCallback()
	{
		AudioManager.playEff (GlobalRes.EFF_UI_CLICK);
		myStageSelect.zoomOutSnack ();
	}

	public void process()
	{
		base.process (Time.deltaTime);
	}

	public bool isTouchMenu(Vector3 touchPoint)
	{
		Vector2 point = Util.getConvertedPoint (touchPoint);
		// Only the share button's scaled rect is tested, and the back button is not part of this
		// check.
		if (myShareSnackBtn.getScaledDrawRect().Contains(point))
		{
			return true;
		}
		return false;
	}

	IEnumerator Screenshot () 
	{
		string screenshotFilename = "Screenshot.png";
		string pathToImage = Application.persistentDataPath + "/" + screenshotFilename;
		if (File.Exists (pathToImage))
			File.Delete (pathToImage);
		
		Application.CaptureScreenshot (screenshotFilename);
		float startTime = Time.time;
		bool isCapturedScreen = true;
		while ((Time.time - startTime) < 1.5f)
		{
			if ((Time.time - startTime) > 5.0f)
			{
				// error to save the image
				isCapturedScreen = false;
				yield break;
			}
			yield return null;
		}
		
		if (!File.Exists(pathToImage))
		{
			isCapturedScreen = false;
		}
		if (isCapturedScreen)
		{
			if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
			{
				CommonFunction.setGameShareInfo (GlobalRes.APP_NAME_JP, GlobalRes.SHARE_DESC_SNACK_JP, GlobalRes.SHARE_URL, Application.persistentDataPath + "/Screenshot.png");
			}
			else
			{
				CommonFunction.setGameShareInfo (GlobalRes.APP_NAME, GlobalRes.SHARE_DESC_SNACK, GlobalRes.SHARE_URL, Application.persistentDataPath + "/Screenshot.png");
			}
			
			CommonFunction.showGameShare ();
		}
		setIsEnableTouch (true);
	}
	
	/// <summary>
	/// Keeps the flag, both buttons' enabled state and the sprite copies in step. The copies are
	/// visible exactly when the buttons are disabled.
	/// </summary>
	void setIsEnableTouch(bool flag)
	{
		myIsEnableTouch = flag;
		myShareSnackBtn.setEnableFlag (flag);
		myZoomOutBtn.setEnableFlag (flag);
		myShareSnackBtnSprite.setVisible (!flag);
		myZoomOutBtnSprite.setVisible (!flag);
	}
}
