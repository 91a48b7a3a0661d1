/*
 * Plays the in-stage HUD and the clear screen on a started floor. It covers retry and home,
 * leaving a cleared floor for the stage-select room, and the share-hint screenshot share. It also
 * covers the item zoom viewer, the clear screen's next and share buttons, and the rating prompt
 * with an ad request on the third clear. Buttons are pressed at the centre of their drawn
 * rectangle, found by field name through StageWorld. Share text is read back from the last
 * recorded setGameShareInfo call.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HudTests
{
	static StageEngineTests.Tutorial Started(int floor)
	{
		StageEngineTests.Tutorial t = new StageEngineTests.Tutorial(floor);
		// Start runs 4.2 s, past the loading cover and its fade, so the floor takes touch.
		t.Start();
		return t;
	}

	static void Press(object screen, string button)
	{
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(screen, button)));
	}

	static string ShareCall()
	{
		// Null when no setGameShareInfo call was recorded since the list was last cleared.
		return AndroidJavaObject.calls.LastOrDefault(c => c.Contains(".setGameShareInfo("));
	}

	[Fact]
	public void RetryReloadsTheFloorsSceneAndMenuGoesToTheSelectScene()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = Started(3);
		Press(t.stage.myUIManager.myGameUI, "myRetryBtn");
		// Retry targets the floor's own scene, 3 + 2 = 5, and goes through the loading scene 1.
		// Home targets the select scene 2.
		Assert.Equal(5, Game.getInstance().myTargetSceneID);
		Assert.Equal(1, Host.loadedLevel);

		World.Fresh();
		t = Started(1);
		Press(t.stage.myUIManager.myGameUI, "myHomeBtn");
		Assert.Equal(2, Game.getInstance().myTargetSceneID);
		Assert.Equal(1, Host.loadedLevel);
	}

	[Fact]
	public void AClearedFloorLeftByHomeLeavesNoControllerAndTheRoomAnswersThroughItsOwnCamera()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = Started(1);
		// Escape puts the floor at status 2 and walks to the exit. After 3 s more, the clear
		// screen's buttons respond.
		t.Escape();
		World.Run(3f);
		Press(t.stage.myUIManager.myGameClearUI, "myHomeBtn");
		Host.Frame(1f / 60);
		new GameObject("Loading").AddComponent<LoadingUI>();
		Host.Frame(1f / 60);
		Assert.Equal(2, Host.loadedLevel);
		StageSelect room = FrontTests.Room();
		Host.Frame(1f / 60);
		// Nothing from the floor is carried over and only one MainCamera exists, so Camera.main is
		// the room's own camera.
		Assert.Null(GameObject.Find("Code/GameController"));
		Assert.Single(GameObject.FindGameObjectsWithTag("MainCamera"));

		World.Run(7.5f); // the title intro: this run reached the floor without the room
		World.Tap(550, 678); // right arrow: the first menu wall
		World.Run(0.3f);
		StageWorld.Tap(StageWorld.Ui<GameObject[]>(room, "myMenuBtnObjectList")[1]); // floor 2 (floor 1's button lies under the arrow)
		World.Run(6);
		Assert.Equal(4, Game.getInstance().myTargetSceneID);
	}

	[Fact]
	public void ShareHintSharesTheScreenshotWithTheFloorThenGivesTouchBack()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = Started(3);
		// The Japanese language picks the _JP help text, and %d becomes the floor number 3.
		Game.getInstance().myLanguageID = GlobalRes.LANG_JAP;
		World.Run(3f);
		AndroidJavaObject.calls.Clear();
		Press(t.stage.myUIManager.myGameUI, "myShareHintBtn");
		string shot = Application.persistentDataPath + "/Screenshot.png";
		Assert.True(File.Exists(shot));
		// Touch is off while the capture is pending and is given back once the share runs after
		// 1.6 s.
		Assert.False(t.stage.myIsEnableTouch);
		World.Run(1.6f);
		Assert.EndsWith(GlobalRes.SHARE_DESC_HELP_JP.Replace("%d", "3") + ", " + GlobalRes.SHARE_URL + ", " + shot + ")", ShareCall());
		Assert.Contains(AndroidJavaObject.calls, c => c.EndsWith(".showGameShare()"));
		Assert.True(t.stage.myIsEnableTouch);

		// The capture never written: nothing is shared, touch still comes back.
		AndroidJavaObject.calls.Clear();
		Press(t.stage.myUIManager.myGameUI, "myShareHintBtn");
		// Deleting the capture right after the press means the share finds no file.
		File.Delete(shot);
		World.Run(1.6f);
		Assert.Null(ShareCall());
		Assert.True(t.stage.myIsEnableTouch);
	}

	[Fact]
	public void TheItemZoomButtonsOpenAndCloseTheItemViewerWhichTurnsByDrag()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = Started(1);
		t.TakeSword();
		GameUI ui = t.stage.myUIManager.myGameUI;
		// Tapped in its upper part: the button's lower half lies over item box 0.
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(ui, "myZoomItemInBtn")) + new Vector2(0, 20));
		Assert.True(t.stage.myIsZoomItem);
		Assert.True(t.stage.myItemCameraControl.gameObject.activeSelf);
		World.Drag(new Vector2(320, 700), new Vector2(160, 700));
		// A 160 px drag turns the item 30 degrees, the same ratio the view turn uses.
		Assert.Equal(30, Util.normalizeAngle(t.sword.myTargetObject.transform.eulerAngles.y), 2);
		World.Run(1f);
		Assert.True(Util.normalizeAngle(t.sword.myTargetObject.transform.eulerAngles.y) > 40);

		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(ui, "myZoomItemOutBtn")) + new Vector2(0, 20));
		Assert.False(t.stage.myIsZoomItem);
		Assert.False(t.stage.myItemCameraControl.gameObject.activeSelf);
	}

	[Fact]
	public void TheClearScreenGoesToTheNextFloorButNotPastTwentyAndSharesTheFloor()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = Started(1);
		t.Escape();
		Assert.Equal(4, t.stage.getStatus());
		World.Run(3f);
		// A phone (640 x 1136 at 326 dpi) gets the phone layout, not the tablet's lower one.
		Assert.Equal(Util.SCREEN_CENTER.y + 180, StageWorld.Ui(t.stage.myUIManager.myGameClearUI, "myNextBtn").getPos().y, 3);
		Press(t.stage.myUIManager.myGameClearUI, "myNextBtn");
		Assert.Equal(2, Game.getInstance().myCurrStage);
		Assert.Equal(4, Game.getInstance().myTargetSceneID);

		World.Fresh();
		// Floor 20 has no next floor: the stage stays 20 and the loaded scene is still 20 + 2 =
		// 22.
		t = Started(20);
		t.Escape();
		World.Run(3f);
		GameClearUI clear = t.stage.myUIManager.myGameClearUI;
		Press(clear, "myNextBtn");
		Assert.Equal(20, Game.getInstance().myCurrStage);
		Assert.Equal(22, Host.loadedLevel);
		Press(clear, "myShareBtn");
		Assert.Contains(GlobalRes.SHARE_DESC_CLEAR.Replace("%d", "20"), ShareCall());
	}

	[Fact]
	public void EveryThirdClearAsksForTheRatingAndShowsTheInterstitial()
	{
		World.Fresh();
		for (int floor = 1; floor <= 3; floor++)
		{
			// Keeping the save lets the clear count build up over the three floors. Only the third
			// clear shows the rating prompt and makes one ad request.
			World.Fresh(keepSave: true);
			StageEngineTests.Tutorial t = Started(floor);
			t.Escape();
			World.Run(1f);
			Assert.Equal(floor == 3, MobileNativeRateUs.showing != null);
			Assert.Equal(floor == 3 ? 1 : 0, Playhaven.requests.Count);
		}
	}
}
