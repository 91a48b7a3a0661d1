using System;
using System.Buffers.Binary;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Floors 6 to 10 played to the open exit, each on the named objects its stage finds. The
/// wrong moves a stage checks are played on the way: a wrong count (7), a wrong order (10), a clock
/// two minutes off (9).</summary>
public class Stages006_010
{
	[Fact]
	public void Floor6TheBottleUnderARockBreaksTheShieldThenTheSlashKills()
	{
		World.Fresh();
		Stage006 stage = StageWorld.Load<Stage006>(6);
		GameObject monster = StageWorld.Monster(new Vector3(0, 1, 20));
		GameObject shield = StageWorld.Obj("Shield", monster.transform.position, monster);
		GameObject guard = StageWorld.Touchable("ShieldController", new Vector3(0, 1, 19), shield);
		StageWorld.Obj("shield break effect", Vector3.zero, shield).SetActive(false);
		GameObject piece = StageWorld.Obj("s01-shield-a01", Vector3.zero, shield);
		shield.AddComponent<Shield>();
		GameObject[] rocks = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			rocks[i] = StageWorld.Obj("s01-rock-movable0" + (i + 1), new Vector3(i - 3, -2, 10));
			StageWorld.Touchable("rock", rocks[i].transform.position, rocks[i]);
		}
		Item bottle = StageWorld.Item<Item>("RedBottle", new Vector3(-1, -2, 11));
		DoorAndExit(new Vector3(2.5f, 2, 10));
		World.Run(4.2f);

		// The bottle lies behind rock 3: the first tap lifts the rock, the second takes the bottle.
		StageWorld.Tap(bottle.gameObject);
		World.Run(1f);
		Assert.Equal(0f, rocks[2].transform.position.y, 3);
		Assert.False(bottle.getIsGetItem());
		StageWorld.Tap(bottle.gameObject);
		World.Run(2f);
		Assert.Same(bottle, stage.myInventoryManager.myItemList[1]);

		// While the shield holds, a slash only makes the monster jump.
		StageWorld.Tap(StageWorld.Box(0));
		SlashAcross(monster.transform.position);
		World.Run(3f);
		Assert.True(Model(monster).activeSelf);

		StageWorld.Tap(StageWorld.Box(1));
		StageWorld.Tap(guard);
		World.Run(1f);
		Assert.False(piece.activeSelf);
		Assert.False(guard.activeSelf);
		Assert.Null(stage.myInventoryManager.myItemList[1]);

		StageWorld.Tap(StageWorld.Box(0));
		SlashAcross(monster.transform.position);
		World.Run(6f);
		Assert.False(Model(monster).activeSelf);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Floor7ThePipeMonstersSlashed4735TimesHideAndOpenTheDoor()
	{
		World.Fresh();
		Stage007 stage = StageWorld.Load<Stage007>(7);
		Faces<MeshRenderer>(StageWorld.Obj("SignNumRef", Vector3.zero), 10);
		// The stage's order; on the wall, left to right: yellow, red, green, blue.
		string[] colors = { "Red", "Blue", "Yellow", "Green" };
		float[] x = { -1, 3, -3, 1 };
		GameObject[] monsters = new GameObject[4];
		MeshRenderer[] signs = new MeshRenderer[4];
		for (int i = 0; i < 4; i++)
		{
			monsters[i] = StageWorld.Monster(new Vector3(x[i], 1, 15));
			monsters[i].name = colors[i] + "Monster";
			GameObject sign = StageWorld.Obj("s01-signs-a01-" + colors[i].ToLower(), Vector3.zero);
			signs[i] = StageWorld.Obj("s01-signs-a00", Vector3.zero, sign).AddComponent<MeshRenderer>();
		}
		StageWorld.Drawer("Drawer01", Vector3.zero);
		StageWorld.Drawer("Drawer02", Vector3.zero);
		GameObject box = StageWorld.Obj("BoxA", Vector3.zero);
		StageWorld.Obj("s02-box-b02", Vector3.zero, StageWorld.Obj("s02-box-b01", Vector3.zero, box));
		box.AddComponent<BoxA>();
		DoorAndExit(new Vector3(2.5f, -2, 10));
		World.Run(4.2f);
		StageWorld.Tap(StageWorld.Box(0));

		// Each slash runs from left of one monster to the right wall: all four 3 times, then from
		// red, from green and from blue: 4, 6, 3, 5, one short.
		foreach (float from in new float[] { -3, -3, -3, -1, 1, 3 })
		{
			SlashAcross(new Vector3(from - 1, 1, 15), new Vector3(4.4f, 1, 15));
			World.Run(4f);
		}
		Assert.Equal(new[] { "4", "6", "3", "5" }, Array.ConvertAll(signs, s => s.material.name));
		Assert.All(monsters, m => Assert.True(m.activeSelf));
		Assert.Equal(1, stage.getStatus());

		SlashAcross(new Vector3(2, 1, 15), new Vector3(4.4f, 1, 15));
		World.Run(7f);
		Assert.All(monsters, m => Assert.False(m.activeSelf));
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Floor8TheKeysTurnedTogetherOpenTheLidAndTheRocketLaunches()
	{
		World.Fresh();
		Stage008 stage = StageWorld.Load<Stage008>(8);
		StageWorld.Drawer("Drawer", Vector3.zero);
		StageWorld.Monster(new Vector3(0, 0, 25));
		Item redKey = StageWorld.Item<Item>("RedKey", new Vector3(-2, -1, 10));
		Item rock = StageWorld.Item<Item>("Rock", new Vector3(2, -1, 10));
		Item blueKey = StageWorld.Item<Item>("BlueKey", new Vector3(0, 2.5f, 13));
		GameObject redHole = StageWorld.Touchable("hole", new Vector3(-1, 0.5f, 10), StageWorld.Obj("RedKeyHole", new Vector3(-1, 0.5f, 10)));
		GameObject blueHole = StageWorld.Touchable("hole", new Vector3(1, 0.5f, 10), StageWorld.Obj("BlueKeyHole", new Vector3(1, 0.5f, 10)));
		StageWorld.Obj("s01-key-a01", redHole.transform.position);
		StageWorld.Obj("s01-key-b01", blueHole.transform.position);
		GameObject lid = StageWorld.Obj("Lid", new Vector3(0, -0.5f, 10));
		GameObject window = StageWorld.Animated("Window", new Vector3(0, 2.5f, 12), 0.5f, "s01-glass-b-break");
		StageWorld.Obj("s01-bg02", window.transform.position, window);
		GameObject pane = StageWorld.Touchable("TouchController", new Vector3(0, 2.5f, 11.5f), window);
		GameObject glass = StageWorld.Obj("BottomGlass", Vector3.zero);
		GameObject broken = StageWorld.Obj("s01-glass-b", Vector3.zero);
		GameObject button = StageWorld.Obj("MainButton", new Vector3(0, -1, 10));
		MeshRenderer light = Faces<MeshRenderer>(button, 2);
		GameObject buttonTop = StageWorld.Touchable("top", button.transform.position, button);
		GameObject rocket = StageWorld.Animated("Rocket", new Vector3(0, 0, 40), 1f, "s01-rocket-a01-launch");
		GameObject flame = StageWorld.Obj("rocket flame effect", rocket.transform.position);
		StageWorld.Obj("flame", Vector3.zero, flame).AddComponent<ParticleSystem>();
		ClockAt("Clock", new Vector3(-3, 4, 14));
		GameObject exit = DoorAndExit(new Vector3(2.5f, 2.5f, 10));
		World.Run(4.2f);

		StageWorld.Tap(redKey.gameObject);
		World.Run(2f);
		StageWorld.Tap(rock.gameObject);
		World.Run(2f);
		StageWorld.Tap(blueKey.gameObject);
		Assert.False(blueKey.getIsGetItem());

		// The rock breaks the window; then the blue key behind it can be taken.
		StageWorld.Tap(StageWorld.Box(2));
		StageWorld.Tap(pane);
		Assert.False(glass.activeSelf);
		Assert.True(broken.activeSelf);
		StageWorld.Tap(blueKey.gameObject);
		World.Run(2f);
		Assert.Same(blueKey, stage.myInventoryManager.myItemList[2]);

		StageWorld.Tap(StageWorld.Box(1));
		StageWorld.Tap(redHole);
		World.Run(1f);
		StageWorld.Tap(StageWorld.Box(2));
		StageWorld.Tap(blueHole);
		World.Run(1f);

		// Two fingers turn both keys in one frame.
		Vector2 red = StageWorld.Screen(redHole.transform.position), blue = StageWorld.Screen(blueHole.transform.position);
		Input.SetTouches(new Touch(red, TouchPhase.Began), new Touch(blue, TouchPhase.Began));
		Host.Frame(1f / 60);
		Input.SetTouches(new Touch(red, TouchPhase.Ended), new Touch(blue, TouchPhase.Ended));
		Host.Frame(1f / 60);
		World.Run(2f);
		Assert.True(Vector3.Distance(Quaternion.Euler(-130, 0, 0) * Vector3.forward, lid.transform.forward) < 0.01f);

		StageWorld.Tap(buttonTop);
		World.Run(7f);
		Assert.Equal("1", Shown(light));
		Assert.True(flame.activeSelf);
		Assert.Equal(2, stage.getStatus());

		StageWorld.Tap(exit);
		World.Run(3f);
		Assert.Equal(4, stage.getStatus());
		Assert.Equal(8, Game.getInstance().myClearStage);
	}

	[Fact]
	public void Floor9TheMiddleClockSetToNowBringsTheGiftAndTheMonsterInIt()
	{
		World.Fresh();
		try
		{
			SetNow(3, 20);
			Stage009 stage = Floor9(out Clock clock, out GameObject gift, out GameObject monster);
			Assert.Equal(0, clock.getHour());
			TurnMinuteHand(clock, 3, 20);
			Assert.True(gift.activeSelf);
			World.Run(1f);

			// The first slash opens the gift and the monster drops into its place; the second kills it.
			StageWorld.Tap(StageWorld.Box(0));
			SlashAcross(gift.transform.position);
			World.Run(2f);
			Assert.Equal(-1f, monster.transform.position.y, 3);
			SlashAcross(gift.transform.position);
			World.Run(7f);
			Assert.False(Model(monster).activeSelf);
			Assert.Equal(2, stage.getStatus());
		}
		finally
		{
			LocalTime();
		}
	}

	[Fact]
	public void Floor9TheClockOneMinuteOffAcross12IsAcceptedAndTwoMinutesOffIsNot()
	{
		World.Fresh();
		try
		{
			// Now 11:59: 12:01 is refused, 12:00 taken. Now 12:00: 11:58 is refused, 11:59 taken.
			foreach (int[] c in new[] { new[] { 11, 59, 0, 1, 0, 0 }, new[] { 0, 0, 11, 58, 11, 59 } })
			{
				Floor9(out Clock clock, out GameObject gift, out _);
				SetNow(c[0], c[1]);
				TurnMinuteHand(clock, c[2], c[3]);
				Assert.False(gift.activeSelf);
				TurnMinuteHand(clock, c[4], c[5]);
				Assert.True(gift.activeSelf);
				World.Fresh();
			}
		}
		finally
		{
			LocalTime();
		}
	}

	[Fact]
	public void Floor10TheButtonsPressed201BringTheAngelDownOnTheMonster()
	{
		World.Fresh();
		Stage010 stage = StageWorld.Load<Stage010>(10);
		GameObject monster = StageWorld.Monster(new Vector3(0, -1, 12));
		StageWorld.Obj("blood splash effect", monster.transform.position, monster).SetActive(false);
		GameObject angel = StageWorld.Animated("Angel", new Vector3(0, 5, 12), 0.5f, "ch01-idle01", "ch01-drop02", "ch01-fly01");
		Faces<SkinnedMeshRenderer>(StageWorld.Obj("ch01-mesh", angel.transform.position, angel), 3);
		StageWorld.Obj("StartPos", new Vector3(0, 5, 12), angel);
		StageWorld.Obj("EndPos", new Vector3(0, 0, 12), angel);
		angel.AddComponent<Angel>();
		StageWorld.Obj("heaven light effect", Vector3.zero);
		SkinnedMeshRenderer[] buttons = new SkinnedMeshRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject panel = StageWorld.Animated("ButtonPanel" + (i + 1), new Vector3(1.5f * i - 1.5f, -2, 10), 0.3f, "s01-button-a01-on", "s01-button-a01-off");
			buttons[i] = Faces<SkinnedMeshRenderer>(StageWorld.Touchable("s01-button-a01", panel.transform.position, panel), 7);
			panel.AddComponent<ButtonPanelA>();
		}
		DoorAndExit(new Vector3(2.5f, 2, 10));
		World.Run(4.2f);

		// In the order 0, 1, 2 the three light, then all go off again.
		foreach (int i in new[] { 0, 1, 2 })
		{
			StageWorld.Tap(buttons[i].gameObject);
			World.Run(0.6f);
		}
		Assert.Equal(new[] { "1", "3", "5" }, Array.ConvertAll(buttons, Shown));
		World.Run(1f);
		Assert.Equal(new[] { "0", "2", "4" }, Array.ConvertAll(buttons, Shown));

		foreach (int i in new[] { 2, 0, 1 })
		{
			StageWorld.Tap(buttons[i].gameObject);
			World.Run(0.6f);
		}
		World.Run(13f);
		Assert.Equal(0f, monster.transform.localScale.y);
		Assert.False(Model(monster).activeSelf);
		Assert.Equal(5f, angel.transform.position.y, 3);
		Assert.Equal(2, stage.getStatus());
	}

	/// <summary>Floor 9 with the three clocks, the gift, the monster hidden above it, and the
	/// middle clock zoomed to.</summary>
	static Stage009 Floor9(out Clock clock, out GameObject gift, out GameObject monster)
	{
		Stage009 stage = StageWorld.Load<Stage009>(9);
		ClockAt("Clock01", new Vector3(-2, 2, 10));
		clock = ClockAt("Clock02", new Vector3(0, 2, 10));
		ClockAt("Clock03", new Vector3(2, 2, 10));
		ZoomObject zoom = StageWorld.Zoom("ClockZoomController", new Vector3(0, 2, 9.4f), new Vector3(0, 2, 6));
		gift = StageWorld.Animated("s01-gift-a01", new Vector3(0, -1, 15), 1f, "s01-gift-a01-open", "s01-gift-a01-shake");
		GameObject lid = StageWorld.Obj("SlashController", gift.transform.position, gift);
		lid.layer = 9;
		lid.AddComponent<BoxCollider>();
		lid.AddComponent<SlashObject>();
		monster = StageWorld.Monster(new Vector3(0, -1, 16));
		DoorAndExit(new Vector3(2.5f, -2, 10));
		World.Run(4.2f);
		StageWorld.Tap(zoom.gameObject);
		World.Run(1f);
		return stage;
	}

	/// <summary>Drags the minute hand the short way round to hour:minute, 10 minutes a move at
	/// most, so each pass over 12 moves the hour hand.</summary>
	static void TurnMinuteHand(Clock clock, int hour, int minute)
	{
		Vector2 centre = StageWorld.Screen(clock.transform.position);
		int from = clock.getHour() * 60 + clock.getMinute();
		int turn = ((hour * 60 + minute - from) % 720 + 1080) % 720 - 360;
		Input.SetTouches(new Touch(Hand(centre, from), TouchPhase.Began));
		Host.Frame(1f / 60);
		for (int d = 10; d < Math.Abs(turn); d += 10)
		{
			Input.SetTouches(new Touch(Hand(centre, from + Math.Sign(turn) * d), TouchPhase.Moved));
			Host.Frame(1f / 60);
		}
		Input.SetTouches(new Touch(Hand(centre, from + turn), TouchPhase.Ended));
		Host.Frame(1f / 60);
	}

	/// <summary>A finger on the minute hand at minute m: 60 px from the centre, mid-minute.</summary>
	static Vector2 Hand(Vector2 centre, int m)
	{
		float a = (87 - 6 * m) * Mathf.Deg2Rad;
		return centre + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 60;
	}

	/// <summary>The phone's clock set to hour:minute through its time zone: a TZif file of one
	/// fixed offset, named by TZ. Offsets are whole minutes, so a minute about to turn is waited out.</summary>
	static void SetNow(int hour, int minute)
	{
		if (DateTime.UtcNow.Second >= 58) Thread.Sleep(3000);
		DateTime utc = DateTime.UtcNow;
		int offset = ((hour * 60 + minute - utc.Hour * 60 - utc.Minute) % 1440 + 1440 + 720) % 1440 - 720;
		// Header (counts at 20-43: one type, 4 name bytes), then the type: offset in s, no DST, "XX".
		byte[] zone = new byte[54];
		"TZif"u8.CopyTo(zone);
		zone[39] = 1;
		zone[43] = 4;
		BinaryPrimitives.WriteInt32BigEndian(zone.AsSpan(44), offset * 60);
		"XX"u8.CopyTo(zone.AsSpan(50));
		LocalTime();
		theZone = Path.GetTempFileName();
		File.WriteAllBytes(theZone, zone);
		Environment.SetEnvironmentVariable("TZ", theZone);
		TimeZoneInfo.ClearCachedData();
	}

	static string theZone;
	static readonly string theTz = Environment.GetEnvironmentVariable("TZ");

	static void LocalTime()
	{
		if (theZone != null) File.Delete(theZone);
		theZone = null;
		Environment.SetEnvironmentVariable("TZ", theTz);
		TimeZoneInfo.ClearCachedData();
	}

	static GameObject Model(GameObject monster) { return monster.transform.Find("ch02-a01").gameObject; }

	static Clock ClockAt(string name, Vector3 at)
	{
		GameObject clock = StageWorld.Obj(name, at);
		StageWorld.Obj("s01-clock-a01c", at, clock);
		StageWorld.Touchable("hand", at, StageWorld.Obj("s01-clock-a01b", at, clock));
		return clock.AddComponent<Clock>();
	}

	/// <summary>The door (behind the room) and the exit with its zoom point.</summary>
	static GameObject DoorAndExit(Vector3 at)
	{
		StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open");
		GameObject exit = StageWorld.Touchable("Exit", at);
		StageWorld.Zoom("ExitZoomController", at + new Vector3(0, 0, 20), at - new Vector3(0, 0, 2), exit);
		return exit;
	}

	/// <summary>A renderer holding n materials named by index; the last slot is the face shown.</summary>
	static T Faces<T>(GameObject go, int n) where T : Renderer
	{
		T renderer = go.AddComponent<T>();
		Material[] materials = new Material[n];
		for (int i = 0; i < n; i++) materials[i] = new Material(i.ToString());
		renderer.materials = materials;
		return renderer;
	}

	static string Shown(Renderer renderer)
	{
		Material[] materials = renderer.materials;
		return materials[materials.Length - 1].name;
	}

	static void SlashAcross(Vector3 at) { SlashAcross(at - new Vector3(2, 0, 0), at + new Vector3(2, 0, 0)); }

	static void SlashAcross(Vector3 from, Vector3 to) { StageWorld.Slash(StageWorld.Screen(from), StageWorld.Screen(to)); }
}
