/*
 * Exercises the front of the game: the loading screen going on to its target scene, then the
 * stage-select room. Room builds that room from the named objects it looks up. The tests cover its
 * title intro, stage buttons and door, wall turning by drag and arrow taps, the snack viewer and
 * the side buttons. Taps are screen pixels with y up. Private fields are read through Field by
 * reflection, and native calls are checked against the call strings AndroidJavaObject records.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The loading screen, the title intro, the stage-select room and its snack viewer, as scenes 1 and 2 join them.</summary>
public class FrontTests
{
	/// <summary>Scene 2's named objects that StageSelect finds, then StageSelect itself; the camera faces the door (wall 5).</summary>
	public static StageSelect Room(bool firstVisit = false)
	{
		// The room finds its camera by the MainCamera tag. Yaw 180 faces the door, and the arrow
		// taps in these tests step 30 degrees at a time (180 to 210, 180 to 150).
		GameObject cam = new GameObject("Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.eulerAngles = new Vector3(0, 180, 0);
		GameObject door = new GameObject("s01-door-a01");
		door.AddComponent<Animation>().AddClip("s01-door-a01-open", 1);
		Child(door, "DoorFlame").AddComponent<ParticleSystem>();
		new GameObject("StageText").AddComponent<TextMesh>();
		new GameObject("StageNum").AddComponent<TextMesh>();
		// myFirstInit is what lets the title intro play on this visit.
		new GameObject("Game").AddComponent<Game>().myFirstInit = firstVisit;
		GameObject cabinet = new GameObject("SnackCabinet");
		// D2 gives the two-digit names Cover01 to Cover10.
		for (int i = 1; i <= 10; i++) Child(cabinet, "Cover" + i.ToString("D2"));
		GameObject snack = Child(cabinet, "Snack01");
		GameObject box = Child(snack, "Box");
		// A touch meets only box colliders on layer 8, so this box is what makes the snack
		// tappable.
		box.layer = 8;
		box.AddComponent<BoxCollider>();
		snack.transform.position = new Vector3(4.5f, 0, -7.8f); // 9 ahead at yaw 150, behind wall 4's touch block
		GameObject zoom = new GameObject("SnackZoomControl");
		zoom.AddComponent<Camera>();
		Child(Child(zoom, "ZoomItem"), "SnackZoomItem01");
		return new GameObject("StageSelect").AddComponent<StageSelect>();
	}

	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Field<T>(object o, string name)
	{
		// GetField returns null when no private instance field has that name, and the GetValue
		// call then throws, so a misspelt name fails the test.
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	static float Yaw() { return Camera.main.transform.eulerAngles.y; }

	static void TapAt(GameObject go)
	{
		// WorldToScreenPoint gives y up, which is the frame World.Tap takes.
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		World.Tap(p.x, p.y);
	}

	/// <summary>
	/// Matching ".name(" keeps, for example, setGameShareInfo from counting as a showGameShare
	/// call.
	/// </summary>
	static bool Called(string method) { return AndroidJavaObject.calls.Exists(c => c.Contains("." + method + "(")); }

	[Fact]
	public void LoadingScreenTurnsItsSpinnerAndLoadsTheTargetScene()
	{
		World.Fresh();
		Game game = Game.loadGameObject("Code/Game", true).GetComponent<Game>();
		Game.loadGameObject("Code/SceneManager", true);
		Host.Frame(1f / 60);
		// The request goes first to the loading scene 1. Scene 4 loads only once a LoadingUI
		// exists there, as the next step shows.
		game.loadSceneBySceneID(4);
		Host.Frame(1f / 60);
		Assert.Equal(1, Host.loadedLevel);

		new GameObject("Loading").AddComponent<LoadingUI>();
		Host.Frame(1f / 60);
		Assert.Equal(4, Host.loadedLevel);
		Assert.Equal(1f, game.myLoadingImgRotation, 3);
	}

	[Fact]
	public void TitleIntroPlaysOnTheFirstVisitOnly()
	{
		World.Fresh();
		Game.loadGameObject("Code/Game", true);
		StageSelect room = Room(firstVisit: true);
		World.Run(1);
		World.Tap(550, 678); // right arrow, not shown yet
		World.Run(5.5f);
		Assert.Equal(StageSelect.STATUS_TITLE, room.getStatus());
		Assert.Equal(180, Yaw(), 1);

		// The intro ends between 6.5 and 7.5 s. Only then does the right arrow turn the view, from
		// 180 to 210.
		World.Run(1);
		Assert.Equal(StageSelect.STATUS_MAIN, room.getStatus());
		World.Tap(550, 678);
		World.Run(0.3f);
		Assert.Equal(210, Yaw(), 1);

		// The new room's Game object again has myFirstInit set, yet the room starts in
		// STATUS_MAIN, so a second visit does not replay the intro.
		Game.getInstance().loadSceneBySceneID(2);
		Host.Frame(1f / 60);
		room = Room(firstVisit: true);
		Host.Frame(1f / 60);
		Assert.Equal(StageSelect.STATUS_MAIN, room.getStatus());
	}

	[Fact]
	public void StageButtonsFollowTheClearStageAndOpenTheDoorToTheStage()
	{
		World.Fresh();
		// A clear stage of 3 shows buttons 0 to 3 and hides button 4. The number shows the next
		// stage, 04.
		DataManager.saveData("KEY_CLEAR_STAGE", 3);
		StageSelect room = Room();
		Host.Frame(1f / 60);
		GameObject[] buttons = Field<GameObject[]>(room, "myMenuBtnObjectList");
		Assert.True(buttons[0].activeSelf && buttons[3].activeSelf);
		Assert.False(buttons[4].activeSelf);
		TextMesh num = GameObject.Find("StageNum").GetComponent<TextMesh>();
		Assert.Equal("04", num.text);
		// A label drawn up to a character it has no digit for is still aligned, and realigned.
		NumTxt label = Field<GameObject[]>(room, "myMenuObjectList")[0].GetComponentInChildren<NumTxt>();
		label.setText("1-");
		label.setAlignType(0);
		Host.Frame(1f / 60);
		Assert.Equal(new Vector3(0, 0, 0.2f), label.transform.Find("n01(Clone)").localPosition);

		World.Drag(new Vector2(400, 600), new Vector2(300, 600), 2); // a left flick that stays inside the door wall
		World.Run(0.3f);
		Assert.Equal(210, Yaw(), 1);

		// Button 4 is hidden, so a tap where it stands does nothing: touch stays enabled and the
		// number stays 04.
		TapAt(buttons[4]);
		World.Run(1);
		Assert.True(room.myIsEnableTouch);
		Assert.Equal("04", num.text);

		// A shown button starts the door sequence: the number reads -- until it settles on 02. The
		// game then enters loading scene 1 with target scene 2 + 2 = 4 and current stage 2.
		TapAt(buttons[1]);
		Assert.Equal("--", num.text);
		World.Run(6);
		Assert.Equal("02", num.text);
		Assert.Equal(1, Host.loadedLevel);
		Assert.Equal(4, Game.getInstance().myTargetSceneID);
		Assert.Equal(2, Game.getInstance().myCurrStage);
	}

	[Fact]
	public void ADragEndingExactlyBetweenTwoWallsSettlesOnOneOfThem()
	{
		World.Fresh();
		Room();
		Host.Frame(1f / 60);
		World.Drag(new Vector2(400, 600), new Vector2(300, 600), 2);
		World.Run(0.3f);
		Assert.Equal(210, Yaw(), 1);

		World.Drag(new Vector2(560, 600), new Vector2(80, 600)); // 480 px: 45 degrees, to 255
		World.Run(0.3f);
		// 480 px turns 45 degrees, so from 210 the view ends at 255, exactly halfway between the
		// walls at 240 and 270. Either wall is accepted.
		Assert.Contains(System.Math.Round(Yaw()), new double[] { 240, 270 });
	}

	[Fact]
	public void SnackViewerZoomsTurnsByDragPausingItsSpinSharesAndGoesBack()
	{
		World.Fresh();
		// Owning snack item 0 is what lets SnackZoomItem01 show in the viewer.
		DataManager.saveData("KEY_SP_ITEM_0", true);
		StageSelect room = Room();
		Host.Frame(1f / 60);
		World.Tap(90, 678); // left arrow: the snack wall
		World.Run(0.3f);
		Assert.Equal(150, Yaw(), 1);

		// 320, 568 is the centre of the 640 x 1136 screen, where the snack box lies at yaw 150.
		// The tap enables the viewer's camera.
		World.Tap(320, 568);
		GameObject zoom = GameObject.Find("SnackZoomControl");
		Transform item = zoom.transform.Find("ZoomItem");
		Assert.True(zoom.GetComponent<Camera>().enabled);
		Assert.True(item.Find("SnackZoomItem01").gameObject.activeSelf);
		World.Run(1);
		float before = item.eulerAngles.y;
		Assert.True(before > 10);

		// A 160 px drag turns the item 30 degrees and pauses its spin. The angle is unchanged 0.4
		// s later, and the spin resumes by 0.9 s.
		World.Drag(new Vector2(400, 600), new Vector2(240, 600), 4);
		Assert.Equal(before + 30, item.eulerAngles.y, 2);
		World.Run(0.4f);
		Assert.Equal(before + 30, item.eulerAngles.y, 2);
		World.Run(0.5f);
		Assert.True(item.eulerAngles.y > before + 31);

		World.Tap(90, 200); // share
		World.Run(1.6f);
		Assert.True(Called("showGameShare"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Screenshot.png")));

		// Back disables the viewer camera at once. Afterwards the right arrow turns the room
		// again, from 150 to 180.
		World.Tap(320, 200); // back
		Assert.False(zoom.GetComponent<Camera>().enabled);
		Host.Frame(1f / 60);
		World.Tap(550, 678);
		World.Run(0.3f);
		Assert.Equal(180, Yaw(), 1);
	}

	[Fact]
	public void SideButtonsTurnPastComingSoonWallsSwitchSoundShareAndTheBackKeyShowsTheDialog()
	{
		World.Fresh();
		Room();
		Host.Frame(1f / 60);
		for (int i = 0; i < 3; i++)
		{
			World.Tap(550, 678); // right arrow: walls 6, 7, then past the coming-soon walls to 4
			World.Run(0.3f);
		}
		Assert.Equal(150, Yaw(), 1);

		// Turning sound off also stops the music at once, and the setting is saved, as the restart
		// at the end checks.
		World.Tap(90, 310); // sound
		Assert.False(AudioManager.isSoundOn());
		Assert.False(AudioManager.isPlayingBGM());
		World.Tap(90, 200); // share
		Assert.True(Called("showGameShare"));
		World.Tap(550, 310); // more apps
		Assert.Single(Playhaven.requests);
		World.Tap(550, 200); // recommend: the preloaded page shows in the web view
		Assert.NotNull(AndroidJavaObject.shownUrl);
		// The back key first closes the recommended page's web view, then shows the exit dialog.
		Input.PressKey(KeyCode.Escape);
		Host.Frame(1f / 60);
		Assert.True(Called("hideWebView"));
		Assert.False(Called("showAidSDKDialog"));
		Input.PressKey(KeyCode.Escape);
		Host.Frame(1f / 60);
		Assert.True(Called("showAidSDKDialog"));

		World.Fresh(keepSave: true);
		Assert.False(AudioManager.isSoundOn());
	}
}
