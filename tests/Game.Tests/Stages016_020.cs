using UnityEngine;
using Xunit;

/// <summary>Floors 16 to 20 played to the open exit, with the named objects each stage finds. The
/// room: the monster at z 20, the door, and the exit (with its zoom point) at the right; objects
/// a touch must meet get a unit box on layer 8, those the code finds through a parent get it on a
/// "TouchController" child.</summary>
public class Stages016_020
{
	static GameObject O(string name, float x, float y, float z = 10, GameObject parent = null)
	{
		return StageWorld.Obj(name, new Vector3(x, y, z), parent);
	}

	/// <summary>An object with a touch box on a child, as the scenes' TouchControllers are.</summary>
	static GameObject Touched(string name, float x, float y, float z = 10, GameObject parent = null)
	{
		GameObject go = O(name, x, y, z, parent);
		StageWorld.Touchable("TouchController", go.transform.position, go);
		return go;
	}

	/// <summary>Objects the code only finds and switches, out of the way behind the room.</summary>
	static void Far(params string[] names)
	{
		foreach (string name in names) O(name, 0, 0, 60);
	}

	/// <summary>A box a slash meets (layer 9), with the SlashObject that names its parent as the target.</summary>
	static SlashObject Cut(GameObject target, float z)
	{
		GameObject cut = O("SlashController", target.transform.position.x, target.transform.position.y, z, target);
		cut.layer = 9;
		cut.AddComponent<BoxCollider>();
		return cut.AddComponent<SlashObject>();
	}

	/// <summary>The object at a path of names under root, made where missing.</summary>
	static GameObject Child(GameObject root, string path)
	{
		GameObject at = root;
		foreach (string part in path.Split('/'))
		{
			Transform t = at.transform.Find(part);
			at = t != null ? t.gameObject : StageWorld.Obj(part, at.transform.position, at);
		}
		return at;
	}

	/// <summary>A renderer holding n materials (the face or colour slots the code switches between).</summary>
	static T Mats<T>(GameObject go, int n) where T : Renderer
	{
		T r = go.AddComponent<T>();
		Material[] m = new Material[n];
		for (int i = 0; i < n; i++) m[i] = new Material("m" + i);
		r.materials = m;
		return r;
	}

	/// <summary>A ZoomObject under root whose camera point is the main camera's own pose.</summary>
	static ZoomObject NormalZoom(GameObject root, string name = "NormalZoomController")
	{
		ZoomObject zoom = O(name, 0, 0, -50, root).AddComponent<ZoomObject>();
		zoom.myZoomCamObj = O(name + " camera", 0, 0, 0, zoom.gameObject);
		return zoom;
	}

	/// <summary>A pickup item, its target (the parent it moves and hides) set as a scene sets it.</summary>
	static Item Item(string name, float x, float y, float z = 10)
	{
		Item item = StageWorld.Item<Item>(name, new Vector3(x, y, z));
		item.myTargetObject = item.transform.parent.gameObject;
		return item;
	}

	/// <summary>The monster, the door with its flame, the exit and its zoom point.</summary>
	static GameObject Room()
	{
		GameObject door = StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open");
		StageWorld.Obj("DoorFlame", Vector3.zero, door).AddComponent<ParticleSystem>();
		GameObject exit = StageWorld.Touchable("Exit", new Vector3(2.6f, 0.4f, 10));
		StageWorld.Zoom("ExitZoomController", new Vector3(2.6f, 0.4f, 30), new Vector3(2, 0, 8), exit);
		return StageWorld.Monster(new Vector3(0, 0, 20));
	}

	/// <summary>The Drawer and DeskA as their init finds them; their zoom controllers stay on, so no drawer opens.</summary>
	static void Furniture()
	{
		GameObject drawer = O("Drawer", 0, 0, 60);
		drawer.AddComponent<Drawer>();
		Child(drawer, "ZoomController");
		for (int i = 1; i <= 3; i++) Child(drawer, "Drawer" + i + "/Inside/TouchController");
		for (int i = 1; i <= 3; i++) Child(drawer, "Drawer" + i + "/ZoomController" + i);
		GameObject desk = O("DeskA", 0, 0, 60);
		desk.AddComponent<DeskA>();
		Child(desk, "ZoomController");
		foreach (string side in new[] { "Left", "Right" }) Child(desk, "s02-desk-a01/Drawer" + side + "/Inside/TouchController");
		foreach (string side in new[] { "Left", "Right" }) Child(desk, "s02-desk-a01/Drawer" + side + "/ZoomController" + side);
	}

	/// <summary>A safe as its init finds it: keypad, panel zoom, door and six displays (not on the floors' paths here).</summary>
	static void Safe()
	{
		GameObject safe = StageWorld.Animated("Safe", new Vector3(0, 0, 60), 1, "s02-safe-a01-close", "s02-safe-a01-open");
		safe.AddComponent<Safe>();
		foreach (char c in "0123456789CE") Child(safe, "TouchController" + c);
		Child(safe, "TouchControllerDoor");
		Child(safe, "ZoomControllerPanel");
		for (int i = 1; i <= 6; i++) Child(safe, "DisplayNumber" + i).AddComponent<TextMesh>();
	}

	static void Tap(GameObject go, float wait = 0.3f)
	{
		StageWorld.Tap(go);
		World.Run(wait);
	}

	static void Box(int i) { StageWorld.Tap(StageWorld.Box(i)); }

	/// <summary>The HUD's back button, out of a zoomed view.</summary>
	static void Back()
	{
		StageWorld.Tap(StageWorld.Center(StageWorld.Ui(StageManager.getInstance().myUIManager.myGameUI, "myZoomOffBtn")));
		World.Run(0.7f);
	}

	/// <summary>The sword selected and a slash across the object, from left of it to right of it.</summary>
	static void Slash(GameObject go)
	{
		Box(0);
		Vector2 at = StageWorld.Screen(go.transform.position);
		StageWorld.Slash(at - new Vector2(120, 0), at + new Vector2(120, 0));
	}

	/// <summary>A slash across the monster, and the time its death and the door take.</summary>
	static void SlashMonster(GameObject monster)
	{
		Slash(monster);
		World.Run(7f);
	}

	/// <summary>From the open exit (status 2), a tap on it ends the floor (status 4).</summary>
	static void LeaveBy(StageManager stage)
	{
		Assert.Equal(2, stage.getStatus());
		Tap(GameObject.Find("Exit"), 3f);
		Assert.Equal(4, stage.getStatus());
	}

	[Fact]
	public void Stage016_BoxesButtonsCorrosiveAndGemsOpenTheGate()
	{
		World.Fresh();
		Stage016 stage = StageWorld.Load<Stage016>(16);
		GameObject monster = Room();
		GameObject boxes = O("s02-box-c", 0, 0);
		GameObject box1 = null;
		for (int i = 0; i < 9; i++)
		{
			GameObject b = O("s02-box-c0" + (i + 1), -1.2f + i % 3 * 1.2f, 3.5f - i / 3 * 1.2f, 9, boxes);
			if (i == 1) box1 = StageWorld.Touchable("TouchController", b.transform.position, b);
		}
		Item powder = Item("YellowPowder", 0, 3.5f);
		Mats<MeshRenderer>(O("s02-box-tmp", 0, 0), 4);
		Mats<MeshRenderer>(O("s02-gem-tmp", 0, 0), 4);
		GameObject[] buttons = { Touched("s02-box-b03", -2, -0.8f), Touched("s02-box-b04", -0.9f, -0.8f) };
		foreach (GameObject b in buttons) b.AddComponent<MeshRenderer>();
		GameObject lidRoot = O("lid box", 0, 0);
		NormalZoom(lidRoot);
		StageWorld.Touchable("s02-box-b02", new Vector3(1.2f, -0.8f, 9), lidRoot);
		Item liquid = Item("LiquidBottle", 1.2f, -0.8f);
		Item("CorrosiveBottle", 0, 0, 60);
		GameObject[] sockets = new GameObject[3];
		for (int i = 0; i < 3; i++) (sockets[i] = Touched("s02-gem-a0" + (i + 1), -1.2f + i * 1.2f, 1.5f)).AddComponent<MeshRenderer>();
		GameObject gateRoot = O("gate", 0, 0, 15);
		NormalZoom(gateRoot);
		GameObject gate = O("s02-gate-a02", 0, 0, 15, gateRoot);
		O("SmokeEffect", 0, 0);
		GameObject[] slimes = new GameObject[2];
		for (int i = 0; i < 2; i++) StageWorld.Touchable("s02-slime01", new Vector3(-0.8f + 1.4f * i, -2.3f, 9), slimes[i] = O("Slime0" + (i + 1), -0.8f + 1.4f * i, -2.3f, 9)).AddComponent<Animation>();
		Item[] gems = { Item("Gem1", -2.2f, -2.3f), Item("Gem2", -0.8f, -2.3f), Item("Gem3", 2.2f, -2.3f) };
		World.Run(4.2f);

		// The powder lies behind box 2 (id 1): the box slides into the empty slot, then the powder is taken.
		Tap(box1, 0.5f);
		Tap(powder.gameObject, 1.5f);
		Assert.Same(powder, stage.myInventoryManager.myItemList[1]);

		// Cyan (one press) and magenta (two presses) open the lid over the liquid.
		Tap(buttons[0]);
		Tap(buttons[1]);
		Tap(buttons[1], 1.5f);
		Tap(liquid.gameObject, 1.5f);
		Assert.Same(liquid, stage.myInventoryManager.myItemList[2]);

		// Powder and liquid combine into the corrosive bottle, which melts the slime over gem 2.
		Box(1);
		Box(2);
		Assert.Equal(6, stage.myInventoryManager.getItemIdByIndex(1));
		Box(1);
		Tap(slimes[0], 4.5f);
		Assert.False(slimes[0].activeSelf);

		foreach (Item gem in new[] { gems[0], gems[2], gems[1] }) Tap(gem.gameObject, 1.5f);
		// Gems 3, 1, 2 into the sockets in order: the gate slides away.
		for (int i = 0; i < 3; i++)
		{
			Box(new[] { 2, 1, 3 }[i]);
			Tap(sockets[i]);
		}
		World.Run(2.5f);
		Assert.False(gate.activeSelf);

		SlashMonster(monster);
		LeaveBy(stage);
	}

	class Floor17
	{
		public Stage017 stage;
		public GameObject monster, fuseBox, fuse, block;
		public GameObject[] keys = new GameObject[12];
		public Vault vault;
		public Item key, peanuts;
	}

	/// <summary>Floor 17: the vault keypad (0-9, C, E) above, the fuse box at the left, the key at the right.</summary>
	static Floor17 Build017()
	{
		Floor17 f = new Floor17();
		f.stage = StageWorld.Load<Stage017>(17);
		f.monster = Room();
		GameObject angel = StageWorld.Animated("Angel", new Vector3(0, 0, 40), 1, "ch01-peanuts01", "ch01-stun02");
		angel.AddComponent<Angel>();
		Mats<SkinnedMeshRenderer>(Child(angel, "ch01-mesh"), 3);
		Far("PurpleLight", "wall paint", "drawer paint", "s01-room017b", "s01-room017c");
		f.fuseBox = Touched("FuseBox", -2, -1.5f);
		Child(f.fuseBox, "hinge/s02-box-a02");
		f.fuse = O("s02-fuse-a00", -2, -1.5f, 10, f.fuseBox);
		Cut(f.fuse, 10);
		StageWorld.Animated("s01-peanuts-a02", Vector3.zero, 1, "Take 001");
		for (int i = 1; i <= 2; i++) Mats<MeshRenderer>(O("s02-lamp-b01-" + i, 0, 0, 60), 2);
		Furniture();
		GameObject vault = O("Vault", 0, 2.2f);
		f.vault = vault.AddComponent<Vault>();
		NormalZoom(vault);
		f.block = Child(vault, "s02-vault-a02/TouchController");
		for (int i = 0; i < 12; i++)
		{
			GameObject b = Child(vault, "s02-vault-a02/s01-vault-b/s02-vault-b" + (i == 10 ? "c" : i == 11 ? "e" : i.ToString("D2")));
			b.transform.position = new Vector3(-1.5f + i % 4, 3.2f - i / 4, 10);
			f.keys[i] = StageWorld.Touchable("TouchController", b.transform.position, b);
		}
		for (int i = 1; i <= 4; i++) Child(vault, "s02-vault-a02/s01-vault-b/s01-vault-w0" + i);
		f.key = Item("Key", 1.5f, -1.5f);
		f.peanuts = Item("Peanuts", 0, -1);
		World.Run(4.2f);
		return f;
	}

	/// <summary>The digits of a code on the vault's keypad, then E.</summary>
	static void Code(Floor17 f, string code)
	{
		foreach (char c in code) Tap(f.keys[c - '0']);
		Tap(f.keys[11]);
	}

	[Fact]
	public void Stage017_KeyFuseAndVaultCodeLetTheMonsterBeSlashed()
	{
		World.Fresh();
		Floor17 f = Build017();
		Tap(f.key.gameObject, 1.5f);
		Box(1);
		Tap(f.fuseBox, 1f);
		// The fuse slashed: the lights go off and the codes on the walls show.
		Slash(f.fuse);
		Assert.False(f.stage.myLightControl.myIsLighting);
		Assert.NotNull(GameObject.Find("wall paint"));
		Code(f, "4357");
		World.Run(7f);
		SlashMonster(f.monster);
		LeaveBy(f.stage);
	}

	[Fact]
	public void Stage017_AWrongCodeIsClearedAndTheSnackCodeWorksOnce()
	{
		World.Fresh();
		Floor17 f = Build017();
		Code(f, "1234");
		Assert.Equal("", f.vault.getInputtedPassword());
		Assert.False(f.block.activeSelf);

		// 6687 opens the bonus room; the snack is taken, saved as special item 0, and the vault shuts.
		Code(f, "6687");
		Assert.True(f.block.activeSelf);
		World.Run(8f);
		Tap(f.peanuts.gameObject, 5f);
		Assert.True(Game.getInstance().myHasSpecialItemList[0]);
		Code(f, "6687");
		Assert.False(f.block.activeSelf);

		// A second run loads the saved snack: the code stays refused.
		World.Fresh(keepSave: true);
		f = Build017();
		Assert.True(Game.getInstance().myHasSpecialItemList[0]);
		Code(f, "6687");
		Assert.False(f.block.activeSelf);
	}

	[Fact]
	public void Stage018_WheelsKeyMagnetAndFloorDropTheMonsterIntoTheSteam()
	{
		World.Fresh();
		Stage018 stage = StageWorld.Load<Stage018>(18);
		GameObject monster = Room();
		Child(monster, "GuardEffect");
		Far("steam super hot effect", "WaterEffect", "MagnetTouchController");
		GameObject floor = O("s01-steelwall-a02", 0, -5, 20);
		GameObject pipeA = Touched("PipeA", -1.3f, -1.8f), pipeB = Touched("PipeB", 0.3f, -1.8f);
		Child(pipeA, "Wheel");
		Child(pipeB, "Wheel");
		NormalZoom(pipeB);
		GameObject boxDoor = Touched("s02-box-a02", 1.5f, -2.8f);
		GameObject button = Touched("ButtonPanelA", -2.6f, 1.5f);
		button.AddComponent<Animation>();
		button.AddComponent<ButtonPanelA>();
		Mats<SkinnedMeshRenderer>(Child(button, "s01-button-a01"), 3);
		GameObject buttonZoom = StageWorld.Zoom("ButtonZoomController", new Vector3(-2.6f, 1.5f, 9), Vector3.zero).gameObject;
		buttonZoom.GetComponent<ZoomObject>().myZoomCamObj.transform.eulerAngles = new Vector3(0, -15, 0);
		O("s02-magnet", 0, 3, 20);
		NormalZoom(null, "ExitCamZoomController");
		Item key = Item("Key", 1.5f, 1.5f), wrench = Item("Wrench", -0.5f, 2.8f);
		Item("WheelItem", 0, 0, 60);
		World.Run(4.2f);

		// The wrench takes pipe A's wheel to pipe B; its first turn drops the key and lets the water
		// run, the second stops it; then the wheel goes back to pipe A.
		Tap(wrench.gameObject, 1.5f);
		Box(1);
		Tap(pipeA, 1.5f);
		Box(2);
		Tap(pipeB);
		Tap(pipeB, 2f);
		Tap(pipeB, 1f);
		Tap(key.gameObject, 1.5f);
		Assert.Same(key, stage.myInventoryManager.myItemList[2]);
		Box(1);
		Tap(pipeB, 1.5f);
		Box(3);
		Tap(pipeA);

		// The key opens the button box; its button (seen zoomed in) switches the magnet on over the monster.
		Box(2);
		Tap(boxDoor, 1f);
		Tap(buttonZoom, 0.7f);
		Tap(button, 1f);
		Assert.Equal(2.9f, monster.transform.position.y, 3);
		Back();
		// Wheel A moves the floor; the magnet off drops the monster into the steam and the door opens.
		Tap(pipeA, 3.5f);
		Assert.Equal(15.2f, floor.transform.position.x, 3);
		Tap(buttonZoom, 0.7f);
		Tap(button, 6f);
		Assert.Equal(-5.5f, monster.transform.position.y, 3);
		// With the floor moved the exit is only looked at; wheel A moves it back and the exit opens.
		Tap(GameObject.Find("Exit"), 1.5f);
		Assert.Equal(1, stage.getStatus());
		Tap(pipeA, 3f);
		Tap(GameObject.Find("Exit"));
		LeaveBy(stage);
	}

	[Fact]
	public void Stage019_TheLitMatchLightsThreeCandlesAndTheTrapDropsTheMonster()
	{
		World.Fresh();
		Stage019 stage = StageWorld.Load<Stage019>(19);
		Room();
		Furniture();
		Safe();
		Item box = Item("MatchBox", -1.5f, -2), match = Item("Match-Unlighted", 1.5f, -2);
		Child(box.transform.parent.gameObject, "Inner");
		Item("Match-Lighted", 0, 0, 60);
		GameObject[] flames = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject candle = Touched("Candle" + (i + 1), -1.5f + i * 1.5f, 1.5f);
			Mats<MeshRenderer>(candle, 2);
			flames[i] = Child(candle, "candle flame");
		}
		StageWorld.Animated("s01-trap-a01", new Vector3(0, -1, 20), 1, "s01-trap-a01-open", "s01-trap-a01-close");
		World.Run(4.2f);

		Tap(box.gameObject, 2f);
		Tap(match.gameObject, 1.5f);
		// The match struck on the box: the box stays, the match becomes the lit one.
		Box(1);
		Box(2);
		Assert.Equal(1, stage.myInventoryManager.getItemIdByIndex(1));
		Assert.Equal(3, stage.myInventoryManager.getItemIdByIndex(2));
		Box(2);
		for (int i = 0; i < 3; i++)
		{
			Tap(flames[i].transform.parent.gameObject);
			Assert.True(flames[i].activeSelf);
		}
		World.Run(7.5f);
		LeaveBy(stage);
	}

	[Fact]
	public void Stage020_LampFlashlightAndThreeBricksOpenTheWall()
	{
		World.Fresh();
		Stage020 stage = StageWorld.Load<Stage020>(20);
		GameObject monster = Room();
		Furniture();
		Safe();
		Far("DeskTopTouchController", "torch glow effect", "brick glow effect", "brick wall open effect", "brick wall hints");
		GameObject lamp = O("LampB", 0, 0, 60);
		lamp.AddComponent<LampB>();
		Mats<MeshRenderer>(Child(lamp, "Lamp"), 4);
		foreach (string name in new[] { "PurpleSpotlight", "WhiteSpotlight", "ButtonPanel/Button" }) Child(lamp, name);
		MeshRenderer[] papers = new MeshRenderer[5];
		for (int i = 0; i < 5; i++) papers[i] = Mats<MeshRenderer>(O("s01-paper-a0" + (i + 1), 0, 0, 60), 3);
		GameObject lampOn = StageWorld.Touchable("ButtonTouchController0", new Vector3(-2.2f, -2.8f, 10));
		StageWorld.Touchable("ButtonTouchController1", new Vector3(-1.1f, -2.8f, 10));
		Item light = Item("FlashLight", 1.5f, -2.8f);
		GameObject wall = O("s01-brick-wall-a01", 0, 0);
		GameObject wallZoom = StageWorld.Zoom("ZoomController", new Vector3(0, 0.8f, 9), Vector3.zero, wall).gameObject;
		GameObject[] bricks = new GameObject[49];
		for (int i = 0; i < 49; i++)
		{
			bricks[i] = StageWorld.Touchable("TouchController" + (i + 1).ToString("D2"), new Vector3(-2.4f + i % 7 * 0.8f, 3.2f - i / 7 * 0.8f, 10), wall);
			bricks[i].transform.localScale = Vector3.one * 0.7f;
			Child(GameObject.Find("brick glow effect"), "glow" + (i + 1).ToString("D2")).AddComponent<MeshRenderer>();
		}
		// The wall's slash box blocks a slash at the monster behind it until the wall has moved away.
		SlashObject cut = Cut(wall, 15);
		cut.myIsBlockSlash = true;
		cut.transform.localScale = new Vector3(6, 6, 1);
		foreach (string name in new[] { "smoke", "rocks" }) Child(GameObject.Find("brick wall open effect"), name).AddComponent<ParticleSystem>();
		NormalZoom(null, "MonsterZoomController");
		Child(GameObject.Find("brick wall hints"), "plane").AddComponent<MeshRenderer>();
		World.Run(4.2f);

		// The UV lamp on: the papers show their hints.
		Tap(lampOn);
		Assert.Equal("m1", papers[0].materials[2].name);
		// Zoomed in on the wall with the flashlight, the torch shows the wall's hints.
		Tap(light.gameObject, 1.5f);
		Tap(wallZoom, 0.7f);
		Box(1);
		Assert.NotNull(GameObject.Find("brick wall hints"));
		foreach (int i in new[] { 13, 23, 40 }) Tap(bricks[i]);
		World.Run(6.5f);
		Assert.Equal(-10.5f, wall.transform.position.z, 3);
		SlashMonster(monster);
		LeaveBy(stage);
	}
}
