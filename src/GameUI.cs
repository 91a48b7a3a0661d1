/*
 * Builds and runs the in-stage overlay: a top bar with a floor label and retry, home and share
 * buttons, a bottom inventory strip of item slots with blinking selection frames, and buttons for
 * leaving camera zoom and toggling item zoom. init must run first with the stage manager, because
 * it creates the two in-game nodes that manager keeps, and every callback reads that manager's
 * touch flag, camera or inventory. The stage manager is expected to call process each frame, to
 * route touches through isTouchMainMenu and isTouchItemMenu, and to push inventory changes in
 * through addItem, removeItem and setSelectItem. Sharing captures a screenshot in a coroutine and
 * keeps touch and the top buttons locked until that coroutine finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;

public class GameUI : BaseUI
{
	StageManager myStageManager;

	//Main Menu
	BaseUIElement myMainMenuBg;
	BaseUIElement myItemListBg;
	BaseUIElement myFooterBg;
	BaseUIElement myRetryBtn;
	BaseUIElement myHomeBtn;
	BaseUIElement myShareHintBtn;
	BaseUIElement myZoomOffBtn;
	BaseUIElement myZoomItemInBtn;
	BaseUIElement myZoomItemOutBtn;
	
	/// <summary>
	/// Static, non-interactive copies of the three top buttons. They sit on the same spot one layer
	/// higher and are shown only while setEnableMainMenu has disabled the real buttons.
	/// </summary>
	BaseUIElement myRetryBtnSprite;
	BaseUIElement myHomeBtnSprite;
	BaseUIElement myShareHintBtnSprite;
	
	/// <summary>
	/// Parallel arrays indexed by slot, from 0 to TOTAL_ITEM_BOX - 1. They hold the slot
	/// backgrounds, the item icons drawn over them, a per-slot node holding the selection frames,
	/// and the glow frame that blinks.
	/// </summary>
	BaseUIElement[] myItemBoxBtnList = new BaseUIElement[GlobalRes.TOTAL_ITEM_BOX];
	BaseUIElement[] myItemBoxObjectList = new BaseUIElement[GlobalRes.TOTAL_ITEM_BOX];
	BaseUINode[] myItemBoxSelectNodeList = new BaseUINode[GlobalRes.TOTAL_ITEM_BOX];
	BaseUIElement[] myItemBoxSelectWithAnimeList = new BaseUIElement[GlobalRes.TOTAL_ITEM_BOX];
	
	//Manage UI
	public bool myIsEnableZoomOffBtn = true;
	
	/// <summary>
	/// Must be called before process or any callback. It first creates the back and front nodes on
	/// the stage manager. It then builds the top bar, the bottom strip, the zoom buttons and one
	/// slot per inventory index, and finally starts the repeating glow animation.
	/// </summary>
	public void init(StageManager stageManager)
	{
		base.init ();
		myStageManager = stageManager;
		// The back node uses the background layer and the front node uses the pause layer, so
		// anything later added to them is ordered on those layers relative to this UI.
		myStageManager.myInGameUIBackNode = BaseUIFactory.addNode(new Vector2(Util.SCREEN_WIDTH / 2.0f, Util.SCREEN_HEIGHT / 2.0f), TextAnchor.LowerLeft, Util.LAYER_BG);
		myStageManager.myInGameUIBackNode.enablePositionOffset (false);
		myBaseNode.addChild (myStageManager.myInGameUIBackNode);
		
		myStageManager.myInGameUIFrontNode = BaseUIFactory.addNode(new Vector2(Util.SCREEN_WIDTH / 2.0f, Util.SCREEN_HEIGHT / 2.0f), TextAnchor.LowerLeft, Util.LAYER_PAUSE);
		myStageManager.myInGameUIFrontNode.enablePositionOffset (false);
		myBaseNode.addChild (myStageManager.myInGameUIFrontNode);
		
		//Main Menu
		myMainMenuBg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 58f), TextAnchor.UpperLeft, "Texture/UIStage/frame_upper", Util.LAYER_BG + 1);
		myBaseNode.addChild(myMainMenuBg);
		
		//Stage Name Label
		BaseUIElement stageDisplayName = BaseUIFactory.addLabel(new Rect(myMainMenuBg.myDrawRect.x + 10f, myMainMenuBg.myDrawRect.y, 340f, 80f), TextAnchor.UpperLeft, "Floor " + Game.getInstance().myCurrStage, "font/IMPRISHA", 60, Util.LAYER_OBJ);
		stageDisplayName.myGUIStyle.normal.textColor = new Color32(248, 196, 69, 255);
		myBaseNode.addChild(stageDisplayName);
		
		myRetryBtn = BaseUIFactory.addButton(myMainMenuBg.getPos() - new Vector2(250, 0), TextAnchor.UpperLeft, "Texture/UIStage/btn_quick_retry", "Texture/UIStage/btn_quick_retry_press", "onRetryBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myRetryBtn);
		
		myHomeBtn = BaseUIFactory.addButton(myRetryBtn.getPos() + new Vector2(90, 0), TextAnchor.UpperLeft, "Texture/UIStage/btn_quick_menu", "Texture/UIStage/btn_quick_menu_press", "onHomeBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myHomeBtn);
		myShareHintBtn = BaseUIFactory.addButton(myMainMenuBg.getPos() + new Vector2(215, 0), TextAnchor.UpperLeft, "Texture/UITitle/btn_quick_share", "Texture/UITitle/btn_quick_share_press", "onShareHintBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myShareHintBtn);
		
		// All three sprite copies start hidden. setEnableMainMenu(false) reveals them over the
		// disabled buttons.
		myRetryBtnSprite = BaseUIFactory.addTexture(myRetryBtn.getPos(), TextAnchor.UpperLeft, "Texture/UIStage/btn_quick_retry", Util.LAYER_UI + 1);
		myBaseNode.addChild(myRetryBtnSprite);
		myRetryBtnSprite.setVisible(false);
		
		myHomeBtnSprite = BaseUIFactory.addTexture(myHomeBtn.getPos(), TextAnchor.UpperLeft, "Texture/UIStage/btn_quick_menu", Util.LAYER_UI + 1);
		myBaseNode.addChild(myHomeBtnSprite);
		myHomeBtnSprite.setVisible(false);
		
		myShareHintBtnSprite = BaseUIFactory.addTexture(myShareHintBtn.getPos(), TextAnchor.UpperLeft, "Texture/UITitle/btn_quick_share", Util.LAYER_UI + 1);
		myBaseNode.addChild(myShareHintBtnSprite);
		myShareHintBtnSprite.setVisible(false);
		
		//Item List Bg
		myItemListBg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 100), TextAnchor.LowerLeft, "Texture/UIStage/frame_lower", Util.LAYER_BG + 2);
		// Raises the strip by half its drawn height above y 100. This step needs the created
		// element's draw rect, so it happens after creation.
		myItemListBg.setPos (myItemListBg.getPos() + new Vector2(0, myItemListBg.myDrawRect.height / 2.0f));
		myBaseNode.addChild(myItemListBg);

		myFooterBg = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x, 0), TextAnchor.LowerLeft, "Texture/UIStage/frame_lower_back", Util.LAYER_BG + 1);
		// The footer is raised by only a quarter of its height, so it sits lower than the item
		// strip on the layer beneath it.
		myFooterBg.setPos (myFooterBg.getPos() + new Vector2(0, myFooterBg.myDrawRect.height / 4.0f));
		myBaseNode.addChild(myFooterBg);
		
		//Manage Menu
		//Zoom Off
		myZoomOffBtn = BaseUIFactory.addButton (new Vector2(Util.SCREEN_CENTER.x, 320), TextAnchor.LowerLeft, "Texture/UIStage/btn_go_back", "Texture/UIStage/btn_go_back_press", "onZoomOffBtnCallback", Util.LAYER_UI);
		myBaseNode.addChild(myZoomOffBtn);
		myZoomOffBtn.setVisible (false);
		
		//Zoom Item
		myZoomItemInBtn = BaseUIFactory.addButton (new Vector2(0, 0), TextAnchor.LowerLeft, "Texture/UIStage/btn_item_zoom", "Texture/UIStage/btn_item_zoom_press", "onZoomItemOffBtnCallback", Util.LAYER_UI + 5);
		myBaseNode.addChild(myZoomItemInBtn);
		myZoomItemInBtn.setVisible (false);
		
		// Pressing the zoom-in button above calls onZoomItemOffBtnCallback, which turns item zoom
		// on. This zoom-out button calls onZoomItemOnBtnCallback, which turns it off. Both start
		// hidden at the origin until setSelectItem places them.
		myZoomItemOutBtn = BaseUIFactory.addButton (new Vector2(0, 0), TextAnchor.LowerLeft, "Texture/UIStage/btn_item_zoom_out", "Texture/UIStage/btn_item_zoom_out_press", "onZoomItemOnBtnCallback", Util.LAYER_UI + 5);
		myBaseNode.addChild(myZoomItemOutBtn);
		myZoomItemOutBtn.setVisible (false);
		
		//Manager Inventory UI
		for(int i = 0; i < GlobalRes.TOTAL_ITEM_BOX; i++)
		{
			//Items
			myItemBoxBtnList[i] = BaseUIFactory.addTexture(new Vector2(Util.SCREEN_CENTER.x - 230f + i * 115, myItemListBg.getPos ().y), TextAnchor.LowerLeft, "Texture/UIStage/ItemIcon/item_back", Util.LAYER_UI);
			// Slot backgrounds are spaced 115 apart starting 230 left of center, all at the
			// strip's y. For example, slots 0 to 2 land at -230, -115 and 0 from center.
			myBaseNode.addChild(myItemBoxBtnList[i]);
			
			// Only slot 0 is nudged 10 further left. Its icon and frames, created below, copy this
			// adjusted position.
			if(i == 0)
			{
				//Align Center
				myItemBoxBtnList[0].setPos (myItemBoxBtnList[0].getPos () - new Vector2(10, 0));
			}

			myItemBoxObjectList[i] = BaseUIFactory.addTexture(myItemBoxBtnList[i].getPos (), TextAnchor.LowerLeft, "Texture/UIStage/ItemIcon/item_back", Util.LAYER_UI + 5);
			myBaseNode.addChild(myItemBoxObjectList[i]);
			myItemBoxObjectList[i].setVisible (false);
			
			//Frame
			myItemBoxSelectNodeList[i] = BaseUIFactory.addNode(new Vector2(Util.SCREEN_WIDTH / 2.0f, Util.SCREEN_HEIGHT / 2.0f), TextAnchor.LowerLeft, Util.LAYER_UI + 10);
			myItemBoxSelectNodeList[i].enablePositionOffset (false);
			myBaseNode.addChild (myItemBoxSelectNodeList[i]);
			
			BaseUIElement selectWithoutAnime = BaseUIFactory.addTexture(myItemBoxBtnList[i].getPos (), TextAnchor.LowerLeft, "Texture/UIStage/frame_select_item", 5);
			myItemBoxSelectNodeList[i].addChild(selectWithoutAnime);

			myItemBoxSelectWithAnimeList[i] = BaseUIFactory.addTexture(myItemBoxBtnList[i].getPos(), TextAnchor.LowerLeft, "Texture/UIStage/frame_select_item_glow", 2);
			myItemBoxSelectNodeList[i].addChild(myItemBoxSelectWithAnimeList[i]);

			// If the stage manager has no inventory manager yet, setSelectItem skips the sound and
			// takes its else branch. That branch turns item zoom off and hides both zoom buttons,
			// and every slot frame starts hidden.
			setSelectItem(i, false, true);
		}
		playItemBoxAnimation();
	}
	
	/// <summary>
	/// Runs one two-second blink on the glow of every slot whose frame node is visible: fade in
	/// over 0.5 s, hold 0.5 s, fade out over 0.5 s, hold 0.5 s. It then schedules itself again
	/// after 2 seconds, so slots selected later join on the next cycle.
	/// </summary>
	void playItemBoxAnimation()
	{
		for(int i = 0; i < GlobalRes.TOTAL_ITEM_BOX; i++)
		{
			if(myItemBoxSelectNodeList[i].isVisible ())
			{
				myItemBoxSelectWithAnimeList[i].runAction(BaseUIActionFactory.addSequence(new BaseUIAction[]
				{BaseUIActionFactory.addFadeTo(0.5f, 1f), BaseUIActionFactory.addDelayTime(0.5f),
					BaseUIActionFactory.addFadeTo(0.5f, 0f), BaseUIActionFactory.addDelayTime(0.5f)
				}));
			}
		}
		Util.delayCallback(gameObject, "playItemBoxAnimation", 2.0f);
	}
	
	//BUTTON CALLBACK
	//Manage Menu
	void onRetryBtnCallback()
	{
		// Running effects are stopped first, so only the click plays while the scene changes.
		AudioManager.stopAllEff ();
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		Game.getInstance().hideBannerAds ();
		// Stage scene IDs are taken as consecutive from SCENE_STAGE. Stage 1 maps to SCENE_STAGE
		// and stage 3 maps to SCENE_STAGE + 2, so this reloads the current stage.
		Game.getInstance().loadSceneBySceneID (GlobalRes.SCENE_STAGE + Game.getInstance().myCurrStage - 1);
	}
	
	void onHomeBtnCallback()
	{
		AudioManager.stopAllEff ();
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		Game.getInstance().hideBannerAds ();
		Game.getInstance().loadSceneBySceneID (GlobalRes.SCENE_SELECT);
	}

	void onShareHintBtnCallback()
	{
		AudioManager.playEff (GlobalRes.EFF_UI_CLICK);
		// Stopping by name first drops any capture still running before a new one starts. Touch
		// and the top buttons are locked here and released at the end of Screenshot.
		StopCoroutine ("Screenshot");
		StartCoroutine ("Screenshot");
		myStageManager.myIsEnableTouch = false;
		setEnableMainMenu (false);
	}
	
	//Manage Menu
	void onZoomOffBtnCallback()
	{
		// Ignored while touch is disabled, for example while a share capture is running.
		if (myStageManager.myIsEnableTouch == false) return;
		AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		myStageManager.myCameraControl.back (0.5f);
	}
	
	//Manage Menu
	void onZoomItemOffBtnCallback()
	{
		// Turns item zoom on and swaps the visible button to the zoom-out one, which sits at the
		// same position.
		if (myStageManager.myIsEnableTouch == false) return;
		AudioManager.playEff(GlobalRes.EFF_ITEM_ZOOM);
		myStageManager.setZoomItem(true);
		myZoomItemOutBtn.setVisible (true);
		myZoomItemInBtn.setVisible (false);
	}
	
	//Manage Menu
	void onZoomItemOnBtnCallback()
	{
		// Turns item zoom off and brings the zoom-in button back in place of the zoom-out one.
		if (myStageManager.myIsEnableTouch == false) return;
		AudioManager.playEff(GlobalRes.EFF_ITEM_ZOOM);
		myStageManager.setZoomItem(false);
		myZoomItemOutBtn.setVisible (false);
		myZoomItemInBtn.setVisible (true);
	}
	
	/// <summary>
	/// Advances base UI actions by the frame time, then recomputes the zoom-off button's visibility
	/// every frame. The button shows only when myIsEnableZoomOffBtn is true, touch is enabled, the
	/// camera is in zoom status and item zoom is off. isTouchItemMenu relies on this visibility.
	/// </summary>
	public void process()
	{
		base.process (Time.deltaTime);

		myZoomOffBtn.setVisible (myIsEnableZoomOffBtn && myStageManager.myIsEnableTouch && myStageManager.myCameraControl.myStatus == CameraControl.STATUS_ZOOM && myStageManager.myIsZoomItem == false);
	}
	
	/// <summary>
	/// The index must lie in 0 to TOTAL_ITEM_BOX - 1, because it indexes the slot arrays directly.
	/// The slot's icon takes the item's texture and is shown.
	/// </summary>
	public void addItem(Item item, int index)
	{
		myItemBoxObjectList[index].setTexture (item.myTex_ItemIcon);
		myItemBoxObjectList[index].setVisible (true);
	}
	
	/// <summary>
	/// Hides the slot's icon and frame, then calls setSelectItem silently so the zoom buttons
	/// refresh against the inventory's current selection.
	/// </summary>
	public void removeItem(int index)
	{
		myItemBoxObjectList[index].setVisible (false);
		myItemBoxSelectNodeList[index].setVisible (false);
		setSelectItem (index, false, false);
	}
	
	/// <summary>
	/// Shows or hides the frame for one slot, but refreshes the zoom buttons from the inventory
	/// manager's selection rather than from the arguments. Exactly one selected item places zoom-in
	/// above that item's slot and hides zoom-out at the same spot. Zero or several selected items,
	/// or no inventory manager, turn item zoom off and hide both. The click sound needs
	/// hasSoundEff, an audio manager and an inventory manager.
	/// </summary>
	public void setSelectItem(int index, bool isSelected, bool hasSoundEff = true)
	{
		if (hasSoundEff && AudioManager.getInstance() != null && myStageManager.myInventoryManager != null)
		{
			AudioManager.playEff(GlobalRes.EFF_UI_CLICK);
		}
		if(myStageManager.myInventoryManager != null && myStageManager.myInventoryManager.getSelectedItems().Count == 1)
		{
			// With slot 2 as the only selection, the button goes to slot 2's position plus (0,
			// half the strip height).
			myZoomItemInBtn.setPos (myItemBoxBtnList[myStageManager.myInventoryManager.getSelectedItemIndex()].getPos () + new Vector2(0, myItemListBg.myDrawRect.height / 2.0f));
			myZoomItemInBtn.setVisible (true);
			myZoomItemOutBtn.setPos (myZoomItemInBtn.getPos());
			myZoomItemOutBtn.setVisible (false);
		}
		else
		{
			// Any change away from a single selection cancels item zoom, so the zoomed view never
			// stays on an item that is no longer the only one selected.
			myStageManager.setZoomItem (false);
			myZoomItemOutBtn.setVisible (false);
			myZoomItemInBtn.setVisible (false);
		}
		myItemBoxSelectNodeList[index].setVisible (isSelected);
	}
	
	//Manager UI Check Route
	public bool isTouchMainMenu(Vector3 touchPoint)
	{
		// The touch is converted by Util.getConvertedPoint into the same space as the scaled draw
		// rect before it is tested against the top bar.
		return myMainMenuBg.getScaledDrawRect().Contains(Util.getConvertedPoint (touchPoint));
	}
	
	//Manager UI Check Route
	public bool isTouchItemMenu(Vector3 touchPoint)
	{
		// Returns true when the touch lands on the bottom strip, the zoom-in button or the visible
		// zoom-off button, so the caller can tell the overlay consumed it. A touch anywhere on the
		// strip counts as consumed even if it misses every slot.
		Vector2 point = Util.getConvertedPoint (touchPoint);
		
		if(myItemListBg.getScaledDrawRect().Contains(point))
		{
			for(int i = 0; i < GlobalRes.TOTAL_ITEM_BOX; i++)
			{
				// Slots are tested in index order by their icon rect, and only the first hit is
				// passed to selectItemByIndex.
				if(myItemBoxObjectList[i].getScaledDrawRect().Contains(point))
				{
					myStageManager.myInventoryManager.selectItemByIndex(i);
					break;
				}
			}
			return true;
		}
		
		//Select Item Zoom Button
		if (myStageManager.myInventoryManager.hasSelectedItem ())
		{
			// Only the zoom-in rect is tested, and only when an item is selected. setSelectItem
			// puts zoom-out at the same position, so this rect covers both buttons.
			if (myZoomItemInBtn.getScaledDrawRect().Contains(point))
			{
				return true;
			}
		}
		
		//Manage UI
		if (myZoomOffBtn.isVisible ())
		{
			// Uses the visibility that process set this frame, so a hidden zoom-off button never
			// consumes a touch.
			if (myZoomOffBtn.getScaledDrawRect().Contains(point))
			{
				return true;
			}	
		}
		return false;
	}
	
	//Scene Manager
	public void fade(float duration, float alpha)
	{
		// Fades every element to alpha over duration, first the base node's children and then each
		// slot selection node's children. For example, fade(1f, 0f) fades the whole overlay out
		// over one second.
		List<BaseUIElement> elementList = myBaseNode.getAllChildren();
		for(int i = 0; i < elementList.Count; i++)
		{
			elementList[i].runAction(BaseUIActionFactory.addFadeTo (duration, alpha));
		}
		
		for(int i = 0; i < myItemBoxSelectNodeList.Length; i++)
		{
			elementList = myItemBoxSelectNodeList[i].getAllChildren();
			for(int j = 0; j < elementList.Count; j++)
			{
				elementList[j].runAction(BaseUIActionFactory.addFadeTo (duration, alpha));
			}
		}
	}
	
	/// <summary>
	/// Enables or disables retry, home and share together, and shows their static copies while
	/// disabled so the bar still looks complete. Share calls it with false, and Screenshot calls it
	/// with true at the end.
	/// </summary>
	public void setEnableMainMenu(bool flag)
	{
		myRetryBtn.setEnableFlag (flag);
		myHomeBtn.setEnableFlag (flag); 
		myShareHintBtn.setEnableFlag (flag);
		myRetryBtnSprite.setVisible (!flag);
		myHomeBtnSprite.setVisible (!flag);
		myShareHintBtnSprite.setVisible (!flag);
	}
		
	/// <summary>
	/// Deletes any earlier Screenshot.png in persistent data, requests a capture, then waits 1.5
	/// seconds of game time one frame at a time for the file to be written. If the file exists,
	/// share text is picked by language and the share sheet opens. Touch and the top menu are
	/// re-enabled afterwards whether or not the capture succeeded.
	/// </summary>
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
				// The Japanese help text gets the current stage substituted for %d, so on stage 4
				// "%d" becomes "4".
				CommonFunction.setGameShareInfo (GlobalRes.APP_NAME_JP, GlobalRes.SHARE_DESC_HELP_JP.Replace ("%d", Game.getInstance().myCurrStage.ToString ()), GlobalRes.SHARE_URL, Application.persistentDataPath + "/Screenshot.png");
			}
			else
			{
				CommonFunction.setGameShareInfo (GlobalRes.APP_NAME, GlobalRes.SHARE_DESC_HELP, GlobalRes.SHARE_URL, Application.persistentDataPath + "/Screenshot.png");
			}
			
			CommonFunction.showGameShare ();
		}
		myStageManager.myIsEnableTouch = true;
		setEnableMainMenu (true);
	}
}
