using UnityEngine;
using System.Collections.Generic;
using Xunit;

/// <summary>Floors 11-15 played to the open exit, and the wrong moves their puzzles refuse. Each test
/// builds the named objects its stage finds (StageWorld's header tells how), laid out in front of the
/// main camera so that taps and slashes reach them.</summary>
public class Stages011_015
{
	/// <summary>The pieces every floor finds: the monster (named as scenes name it), the exit door with its flame, the exit and its zoom point.</summary>
	static GameObject Room<T>(int floor, out T stage, Vector3 monsterAt) where T : StageManager
	{
		stage = StageWorld.Load<T>(floor);
		GameObject monster = StageWorld.Monster(monsterAt);
		GameObject door = StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open", "s01-door-a01-close");
		StageWorld.Obj("DoorFlame", Vector3.zero, door).AddComponent<ParticleSystem>();
		GameObject exit = StageWorld.Touchable("Exit", new Vector3(2.5f, 4, 10));
		StageWorld.Zoom("ExitZoomController", new Vector3(2, 0, 30), new Vector3(2, 0, 8), exit);
		return monster;
	}

	/// <summary>A part a touch finds through its parent: a unit box child named TouchController.</summary>
	static GameObject Part(string name, Vector3 at, GameObject parent = null)
	{
		GameObject part = StageWorld.Obj(name, at, parent);
		StageWorld.Touchable("TouchController", at, part);
		return part;
	}

	static void Tap(GameObject part) { StageWorld.Tap(part.transform.Find("TouchController").gameObject); }

	static void SlashAcross(GameObject monster)
	{
		StageWorld.Tap(StageWorld.Box(0));
		StageWorld.SlashAcross(monster);
	}

	/// <summary>The chest of three drawers floors 13 and 14 hold (off the path, out of view).</summary>
	static void Drawers()
	{
		GameObject drawer = StageWorld.Obj("Drawer", new Vector3(0, -30, 10));
		StageWorld.Obj("ZoomController", drawer.transform.position, drawer);
		for (int i = 1; i <= 3; i++)
		{
			GameObject d = StageWorld.Obj("Drawer" + i, drawer.transform.position, drawer);
			StageWorld.Obj("ZoomController" + i, d.transform.position, d);
			StageWorld.Obj("TouchController", d.transform.position, StageWorld.Obj("Inside", d.transform.position, d));
		}
		drawer.AddComponent<Drawer>();
	}

	/// <summary>A safe: keys 0-9, C and E one unit apart at z = 14 (seen whole from its zoom point at
	/// z = 8), the panel's zoom box in front of them, the door's touch box, six displays.</summary>
	static Safe Safe(string clips, Vector3 at)
	{
		GameObject safe = StageWorld.Animated("Safe", at, 1, "s02-safe-" + clips + "01-close", "s02-safe-" + clips + "01-open");
		string[] keys = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "C", "0", "E" };
		for (int i = 0; i < 12; i++) StageWorld.Touchable("TouchController" + keys[i], at + new Vector3(i % 3 - 1, 1.5f - i / 3, 14), safe);
		StageWorld.Zoom("ZoomControllerPanel", at + new Vector3(0, 0, 12), at + new Vector3(0, 0, 8), safe);
		StageWorld.Touchable("TouchControllerDoor", at + new Vector3(3, 0, 14), safe);
		for (int i = 1; i <= 6; i++) StageWorld.Obj("DisplayNumber" + i, at, safe).AddComponent<TextMesh>();
		return safe.AddComponent<Safe>();
	}

	[Fact]
	public void Stage011TheValvesBoilTheMonsterAndOpenTheDoor()
	{
		World.Fresh();
		GameObject monster = Room(11, out Stage011 stage, new Vector3(0, -3, 20));
		GameObject[] wheels = new GameObject[3];
		GameObject pot = StageWorld.Obj("BoilingPot", new Vector3(0, -3, 20));
		GameObject potBody = StageWorld.Obj("Pot", pot.transform.position, pot);
		for (int i = 0; i < 3; i++)
		{
			string n = "ABC".Substring(i, 1);
			GameObject pipe = StageWorld.Obj("Pipe", new Vector3(-2 + 2 * i, 2, 10), StageWorld.Obj("Pipe" + n, Vector3.zero));
			wheels[i] = Part("Wheel", pipe.transform.position, pipe);
			StageWorld.Obj("Meter" + n, pot.transform.position, potBody);
		}
		StageWorld.Zoom("PotCamera", pot.transform.position, new Vector3(0, -2, 15));
		StageWorld.Obj("steam", Vector3.zero, StageWorld.Obj("steam effect", Vector3.zero)).AddComponent<ParticleSystem>();
		GameObject hot = StageWorld.Obj("steam super hot effect", Vector3.zero);
		StageWorld.Obj("steam", Vector3.zero, hot).AddComponent<ParticleSystem>();
		StageWorld.Obj("smoke", Vector3.zero, hot).AddComponent<ParticleSystem>();
		World.Run(4.2f);
		// Wheel 0 raises A, wheel 2 moves one from A to B, wheel 1 one from B to C: 3, 1, 1.
		foreach (int w in new[] { 0, 0, 2, 1, 2, 0, 0, 0 })
		{
			Tap(wheels[w]);
			World.Run(0.5f);
		}
		Assert.Equal(45 - 22.5f * 3 + 360, potBody.transform.Find("MeterA").localEulerAngles.y, 2);
		World.Run(10f);
		Assert.True(hot.activeSelf);
		Assert.Equal(-6, monster.transform.position.y, 2);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage012AllFourLampsCornerTheMonster()
	{
		World.Fresh();
		GameObject monster = Room(12, out Stage012 stage, Vector3.zero);
		Lamp[] lamps = new Lamp[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject lamp = Part("Lamp" + (i + 1), new Vector3(-3 + 2 * i, 1, 20));
			StageWorld.Obj("Pos1", new Vector3(-3 + 2 * i, -2, 18), lamp);
			StageWorld.Obj("Pos2", new Vector3(-2 + 2 * i, -2, 18), lamp);
			StageWorld.Obj("Light", lamp.transform.position, lamp);
			lamp.AddComponent<MeshRenderer>().materials = new[] { new Material("lit"), new Material("dark"), new Material("shown") };
			lamps[i] = lamp.AddComponent<Lamp>();
		}
		World.Run(4.2f);
		// Its own lamp lit, the monster runs to a dark one; the others lit, its own lamp last.
		Tap(lamps[0].gameObject);
		World.Run(2f);
		int at = System.Array.FindIndex(lamps, l => l.transform.Find("Pos1").position == monster.transform.position);
		Assert.True(at > 0 && !lamps[at].isLighting());
		for (int i = 1; i < 4; i++)
		{
			if (i != at) { Tap(lamps[i].gameObject); World.Run(0.5f); }
		}
		Assert.Equal(at, System.Array.FindIndex(lamps, l => l.transform.Find("Pos1").position == monster.transform.position));
		Tap(lamps[at].gameObject);
		World.Run(3f);
		Assert.True(System.Array.TrueForAll(lamps, l => l.isLighting() && l.transform.Find("Light").gameObject.activeSelf));

		SlashAcross(monster);
		World.Run(7f);
		Assert.False(monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(2, stage.getStatus());
	}

	/// <summary>Floor 13: the 3x3 picture (Piece7, the gap, hidden until the missing piece is in), the
	/// picture piece to pull, the drawers, the two items, the shield on the monster.</summary>
	static GameObject[] Puzzle(out Stage013 stage, out Vector3[] cells, out GameObject picture, out GameObject shield)
	{
		GameObject monster = Room(13, out stage, new Vector3(0, -4, 20));
		GameObject puzzle = StageWorld.Obj("Puzzle", Vector3.zero);
		GameObject[] pieces = new GameObject[9];
		cells = new Vector3[9];
		for (int i = 0; i < 9; i++)
		{
			cells[i] = new Vector3(-1.2f + 1.2f * (i % 3), 3.2f - 1.2f * (i / 3), 10);
			pieces[i] = Part("Piece" + (i + 1), cells[i], puzzle);
		}
		pieces[6].AddComponent<MeshRenderer>();
		picture = StageWorld.Obj("PicturePiece", new Vector3(-2.5f, -1, 10), StageWorld.Obj("Picture", Vector3.zero));
		StageWorld.Touchable("TouchController", picture.transform.position, picture).AddComponent<TouchObject>();
		StageWorld.Item<Item>("PuzzlePiece", new Vector3(2.5f, -1, 10));
		StageWorld.Item<Item>("RedBottle", new Vector3(0.5f, -1, 10));
		Drawers();
		shield = StageWorld.Obj("Shield", monster.transform.position, monster);
		StageWorld.Touchable("ShieldController", new Vector3(0, -3, 18), shield);
		StageWorld.Obj("shield break effect", Vector3.zero, shield).SetActive(false);
		StageWorld.Obj("shield", Vector3.zero, shield);
		shield.AddComponent<Shield>();
		return pieces;
	}

	/// <summary>Which piece stands in each cell, as the player sees the picture.</summary>
	static string Grid(GameObject[] pieces, Vector3[] cells)
	{
		char[] grid = new char[9];
		for (int i = 0; i < 9; i++) grid[System.Array.FindIndex(cells, c => Vector3.Distance(c, pieces[i].transform.position) < 0.1f)] = (char)('0' + i);
		return new string(grid);
	}

	/// <summary>The pieces to slide into the gap (piece 6), in order, to put the picture right.</summary>
	static List<int> Solve(string start)
	{
		Dictionary<string, string> from = new Dictionary<string, string> { [start] = null };
		Queue<string> queue = new Queue<string>();
		queue.Enqueue(start);
		while (!from.ContainsKey("012345678"))
		{
			string s = queue.Dequeue();
			int g = s.IndexOf('6');
			foreach (int c in new[] { g - 3, g + 3, g % 3 > 0 ? g - 1 : -1, g % 3 < 2 ? g + 1 : -1 })
			{
				if (c < 0 || c > 8) continue;
				char[] n = s.ToCharArray();
				n[g] = s[c];
				n[c] = '6';
				string t = new string(n);
				if (!from.ContainsKey(t)) { from[t] = s; queue.Enqueue(t); }
			}
		}
		List<int> moves = new List<int>();
		for (string s = "012345678"; from[s] != null; s = from[s]) moves.Insert(0, s[from[s].IndexOf('6')] - '0');
		return moves;
	}

	[Fact]
	public void Stage013ThePictureSolvedThePieceInTheBottleBreaksTheShield()
	{
		World.Fresh();
		GameObject[] pieces = Puzzle(out Stage013 stage, out Vector3[] cells, out GameObject picture, out GameObject shield);
		World.Run(4.2f);
		StageWorld.Tap(GameObject.Find("PuzzlePiece item"));
		World.Run(2f);
		foreach (int piece in Solve(Grid(pieces, cells)))
		{
			Tap(pieces[piece]);
			World.Run(0.4f);
		}
		Assert.Equal("012345678", Grid(pieces, cells));
		StageWorld.Tap(StageWorld.Box(1));
		Tap(pieces[6]);
		Assert.True(pieces[6].GetComponent<MeshRenderer>().enabled);
		Assert.Null(stage.myInventoryManager.myItemList[1]);
		Tap(picture);
		World.Run(1f);
		Assert.Equal(-1.7f, picture.transform.position.y, 3);

		StageWorld.Tap(GameObject.Find("RedBottle item"));
		World.Run(2f);
		StageWorld.Tap(StageWorld.Box(1));
		StageWorld.Tap(shield.transform.Find("ShieldController").gameObject);
		World.Run(1f);
		Assert.False(shield.GetComponent<Shield>().isVisible());
		Assert.False(shield.transform.Find("ShieldController").gameObject.activeSelf);
		SlashAcross(shield.transform.parent.gameObject);
		World.Run(7f);
		Assert.Equal(2, stage.getStatus());
	}

	/// <summary>Floor 14: the countdown's panel (lid, reset and pause buttons, clock), a safe and the drawers.</summary>
	static GameObject Countdown(out Stage014 stage)
	{
		GameObject monster = Room(14, out stage, new Vector3(0, -3, 20));
		StageWorld.Obj("lid", new Vector3(0, 3, 12));
		Part("panelButton", new Vector3(0, 2, 12)).AddComponent<MeshRenderer>().materials = new[] { new Material("up"), new Material("down"), new Material("shown") };
		GameObject pause = Part("PauseTimerButton", new Vector3(-2, 2, 12));
		StageWorld.Obj("s01-button-a01", pause.transform.position, pause).AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material("off"), new Material("on"), new Material("shown") };
		pause.AddComponent<Animation>();
		pause.AddComponent<ButtonPanelA>();
		GameObject clock = StageWorld.Obj("DigitalClock", Vector3.zero);
		StageWorld.Obj("TimeText", Vector3.zero, clock).AddComponent<TextMesh>();
		clock.AddComponent<DigitalClock>();
		Safe("a", new Vector3(0, 40, 0));
		Drawers();
		return monster;
	}

	/// <summary>Floor 14 run until its countdown is out and the fail screen's buttons show.</summary>
	static GameObject FailScreen(out Stage014 stage)
	{
		GameObject monster = Countdown(out stage);
		GameObject clock = GameObject.Find("DigitalClock");
		World.Run(64.2f);
		Assert.Equal("00:00:00", clock.transform.Find("TimeText").GetComponent<TextMesh>().text);
		World.Run(4.5f);
		return monster;
	}

	[Fact]
	public void Stage014TheCountdownRunsOutTheFailScreenClosesTheMonsterDrops()
	{
		World.Fresh();
		GameObject monster = FailScreen(out Stage014 stage);
		Assert.Equal(12, monster.transform.position.y, 3);
		Assert.False(stage.myIsEnableTouch);
		AndroidJavaObject.calls.Clear();
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(stage, "myShareBtn")));
		Assert.Contains(AndroidJavaObject.calls, c => c.Contains("showGameShare"));
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(stage, "myOsusumeBtn")));
		Assert.StartsWith(GlobalRes.MOREAPP_URL.Substring(0, 40), AndroidJavaObject.shownUrl);
		World.Run(4f);
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(stage, "myCloseBtn")));
		World.Run(6f);
		Assert.Equal(-3, monster.transform.position.y, 3);
		Assert.True(stage.myIsEnableTouch);

		SlashAcross(monster);
		World.Run(7f);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage014TheResetButtonWorksOnceItHasRisenAndTheLidOpensAgainAtHalfTime()
	{
		World.Fresh();
		Countdown(out Stage014 stage);
		DigitalClock clock = GameObject.Find("DigitalClock").GetComponent<DigitalClock>();
		GameObject button = GameObject.Find("panelButton");
		World.Run(34.5f); // 30 s left at 34.2 s: the lid swings open for 1 s, then the button rises for 0.5 s
		Tap(button);
		Assert.InRange(clock.getTimeRemain(), 29f, 30f);
		World.Run(1.5f);
		Tap(button);
		Assert.Equal(60f, clock.getTimeRemain(), 1);
		World.Run(32f);
		Tap(button);
		Assert.Equal(60f, clock.getTimeRemain(), 1);
	}

	[Fact]
	public void Stage014FailScreenRetryReloadsTheFloorAndQuitGoesToTheMenu()
	{
		World.Fresh();
		FailScreen(out Stage014 stage);
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(stage, "myRetryBtn")));
		ThroughTheLoadingScene();
		Assert.Equal(16, Host.loadedLevel);

		World.Fresh();
		FailScreen(out stage);
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(stage, "myQuitBtn")));
		ThroughTheLoadingScene();
		Assert.Equal(2, Host.loadedLevel);
	}

	/// <summary>The loading scene (1) loaded, its object made as that scene holds it, and the scene it was asked for loaded from it.</summary>
	static void ThroughTheLoadingScene()
	{
		Host.Frame(1f / 60);
		Assert.Equal(1, Host.loadedLevel);
		new GameObject("Loading").AddComponent<LoadingUI>();
		Host.Frame(1f / 60);
		Host.Frame(1f / 60);
	}

	/// <summary>Floor 15: the safe in front, the door it opens to the left, the monster behind.</summary>
	static Safe SafeRoom(out Stage015 stage, out GameObject monster, out GameObject door)
	{
		monster = Room(15, out stage, new Vector3(0, 0, 25));
		door = StageWorld.Animated("s01-door-e01", new Vector3(-2.5f, -2, 10), 1.5f, "s01-door-a01-open");
		StageWorld.Obj("DoorFlame", door.transform.position, door).AddComponent<ParticleSystem>();
		StageWorld.Touchable("TouchController", door.transform.position, door);
		Safe safe = Safe("b", Vector3.zero);
		World.Run(5.7f);
		StageWorld.Tap(safe.transform.Find("ZoomControllerPanel").gameObject);
		World.Run(1f);
		return safe;
	}

	static void Key(Safe safe, string keys)
	{
		foreach (char k in keys) StageWorld.Tap(safe.transform.Find("TouchController" + k).gameObject);
	}

	static string Display(Safe safe)
	{
		string shown = "";
		for (int i = 1; i <= 3; i++) shown += safe.transform.Find("DisplayNumber" + i).GetComponent<TextMesh>().text;
		return shown;
	}

	[Fact]
	public void Stage015TheSafeCodeOpensTheDoorTheMonsterLandsTheExitReopens()
	{
		World.Fresh();
		Safe safe = SafeRoom(out Stage015 stage, out GameObject monster, out GameObject door);
		Key(safe, "837E");
		World.Run(3f);
		Assert.False(safe.isLocked());
		Assert.False(safe.transform.Find("TouchControllerDoor").gameObject.activeSelf);
		Tap(door);
		World.Run(3f);
		Assert.Equal(new Vector3(0, 0, 6), monster.transform.position);
		SlashAcross(monster);
		World.Run(6f);
		Assert.Equal(180, stage.myGameControl.transform.eulerAngles.y, 2);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void WrongMovesAWrongSafeCodeIsClearedAndThePictureStaysShutOnAnUnsolvedPuzzle()
	{
		World.Fresh();
		Safe safe = SafeRoom(out _, out GameObject monster, out GameObject door);
		Key(safe, "836");
		Assert.Equal("836", Display(safe));
		Key(safe, "E");
		World.Run(3f);
		Assert.Equal("", Display(safe));
		Assert.True(safe.isLocked());
		Tap(door);
		World.Run(3f);
		Assert.Equal(new Vector3(0, 0, 5), monster.transform.position);

		World.Fresh();
		GameObject[] pieces = Puzzle(out Stage013 puzzle, out Vector3[] cells, out GameObject picture, out _);
		World.Run(4.2f);
		StageWorld.Tap(GameObject.Find("PuzzlePiece item"));
		World.Run(2f);
		if (Grid(pieces, cells) == "012345678") { Tap(pieces[3]); World.Run(0.4f); }
		StageWorld.Tap(StageWorld.Box(1));
		Tap(pieces[6]);
		Tap(picture);
		World.Run(1f);
		Assert.False(pieces[6].GetComponent<MeshRenderer>().enabled);
		Assert.True(puzzle.myInventoryManager.isItemSelected(1));
		Assert.Equal(-1, picture.transform.position.y, 3);
	}
}
