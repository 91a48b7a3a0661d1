using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Floors 0 to 5 played to the open door, on only the named objects each stage finds.</summary>
public class Stages000_005
{
	static void Door() { StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open"); }

	/// <summary>Through the loading cover, while the sword given from floor 2 on comes to item box 0, then it is selected.</summary>
	static void TakeSword()
	{
		World.Run(4.2f);
		StageWorld.Tap(StageWorld.Box(0));
	}

	static float Y(GameObject go) { return go.transform.position.y; }

	[Fact]
	public void Stage000TheMonsterSlashedWholeOpensTheDoor()
	{
		World.Fresh();
		// A template no scene id reaches: played in floor 2's scene, where the player has the sword.
		Stage000 stage = StageWorld.Load<Stage000>(2);
		GameObject monster = StageWorld.Monster(new Vector3(0, 0, 20));
		Door();
		TakeSword();

		// A slash that starts on the monster does not cut it whole.
		Vector2 at = StageWorld.Screen(monster.transform.position);
		StageWorld.Slash(at, at + new Vector2(170, 0));
		World.Run(2f);
		Assert.True(monster.transform.Find("ch02-a01").gameObject.activeSelf);

		StageWorld.SlashAcross(monster);
		World.Run(6f);
		Assert.False(monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage001TheCameraPansToTheMonsterOnceTheSwordIsTakenAndComesBackAtTheKill()
	{
		World.Fresh();
		StageEngineTests.Tutorial t = new StageEngineTests.Tutorial();
		World.Run(4.2f);
		Transform camera = t.stage.myCameraControl.transform;
		StageWorld.Tap(t.sword.gameObject);
		World.Run(3f);
		Assert.Equal(0f, Vector3.Distance(camera.position, Vector3.zero), 3);

		World.Run(1f);
		Assert.Equal(0f, Vector3.Distance(camera.position, t.monsterZoom.myZoomCamObj.transform.position), 3);
		Assert.False(t.monsterZoom.gameObject.activeSelf);

		StageWorld.Tap(StageWorld.Box(0));
		t.SlashMonster();
		Assert.Equal(0f, Vector3.Distance(camera.position, Vector3.zero), 3);
		Assert.True(t.monsterZoom.gameObject.activeSelf);
	}

	[Fact]
	public void Stage002TheButtonDropsTheMonsterThroughTheTrapAndOpensTheDoor()
	{
		World.Fresh();
		Stage002 stage = StageWorld.Load<Stage002>(2);
		StageWorld.Monster(new Vector3(0, 0, 20));
		Door();
		StageWorld.Animated("s01-trap-a01", new Vector3(0, -1, 20), 0.5f, "s01-trap-a01-open", "s01-trap-a01-close");
		GameObject hint = StageWorld.Obj("hints tap effect", Vector3.zero);
		GameObject panel = StageWorld.Animated("ButtonPanelA", new Vector3(1.5f, -1, 8), 0.3f,
			"s01-button-a01-on", "s01-button-a01-on-idle", "s01-button-a01-off", "s01-button-a01-off-idle");
		panel.AddComponent<ButtonPanelA>();
		SkinnedMeshRenderer face = StageWorld.Obj("s01-button-a01", Vector3.zero, panel).AddComponent<SkinnedMeshRenderer>();
		face.materials = new[] { new Material("red"), new Material("red lit"), new Material("shown") };
		GameObject button = StageWorld.Touchable("button", panel.transform.position, panel);
		StageWorld.Drawer("Drawer", new Vector3(-2, -2, 8));
		World.Run(7f);
		Assert.Equal(1, stage.getStatus());
		Assert.True(hint.activeSelf);

		// The view turned a little: the press sends it back before the trap opens.
		World.Drag(new Vector2(300, 700), new Vector2(360, 700));
		StageWorld.Tap(button);
		World.Run(6f);
		Assert.Equal("red lit", face.materials[2].name);
		Assert.False(hint.activeSelf);
		Assert.Equal(0f, stage.myGameControl.transform.eulerAngles.y, 3);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage003TiltingThePhoneUpLaunchesTheMonsterAndOpensTheDoor()
	{
		World.Fresh();
		Stage003 stage = StageWorld.Load<Stage003>(3);
		GameObject monster = StageWorld.Monster(new Vector3(0, 0, 20));
		Door();
		StageWorld.Zoom("TiltUpCamera", new Vector3(0, 6, 20), new Vector3(0, 4, 12));
		World.Run(4.2f);

		Input.acceleration = new Vector3(0, 0.85f, 0);
		World.Run(2f);
		Assert.Equal(0f, Y(monster), 3);

		Input.acceleration = new Vector3(0, 0.9f, 0);
		Host.Frame(1f / 60);
		Input.acceleration = Vector3.zero;
		World.Run(5f);
		Assert.True(Y(monster) > 40);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage004KillsBringNewMonstersUntilTheRopeIsCutAndThePipeClosed()
	{
		World.Fresh();
		Stage004 stage = StageWorld.Load<Stage004>(4);
		GameObject monster = StageWorld.Monster(new Vector3(0, 0, 20));
		Door();
		GameObject weight = StageWorld.Animated("Weight", new Vector3(-2, 3, 10), 1f, "s01-weight-a01-action");
		GameObject rope = StageWorld.Obj("SlashController", weight.transform.position, weight);
		rope.layer = 9;
		rope.AddComponent<BoxCollider>();
		rope.AddComponent<SlashObject>();
		GameObject pipe = StageWorld.Animated("s01-pipe-a01", new Vector3(2, 3, 20), 1f, "s01-pipe-a01-action");
		StageWorld.Obj("MonsterEmitter", new Vector3(2, 2, 20));
		StageWorld.Zoom("PipeCamera", new Vector3(2, 3, 20), new Vector3(2, 3, 14));
		TakeSword();

		// Two kills before the rope is cut: each time a new monster falls from the pipe, stands where
		// the first stood and plays its 2 s idle, while it cannot be slashed.
		for (int kill = 0; kill < 2; kill++)
		{
			StageWorld.SlashAcross(monster);
			World.Run(6f);
			Assert.True(monster == null);
			monster = GameObject.Find("Monster(Clone)");
			Assert.Equal(0f, Vector3.Distance(monster.transform.position, new Vector3(0, 0, 20)), 3);
			Assert.Equal(1, stage.getStatus());
		}

		StageWorld.SlashAcross(rope);
		World.Run(2.5f);
		Assert.True(pipe.animation.isPlaying);
		World.Run(1.5f);
		StageWorld.Tap(StageWorld.Box(0));
		StageWorld.SlashAcross(monster);
		World.Run(4.5f);
		Assert.True(monster != null);
		Assert.Equal(2, stage.getStatus());
	}

	[Fact]
	public void Stage005TheMonsterDiesOnlyWhenNoWallIsInTheWayThenTheWallsDrop()
	{
		World.Fresh();
		Stage005 stage = StageWorld.Load<Stage005>(5);
		// The walls stand at z -6.785 (left at +x): the room lies behind the player's start view.
		GameObject monster = StageWorld.Monster(new Vector3(0, 3.7f, -10));
		Door();
		List<GameObject> walls = new List<GameObject>();
		foreach (string side in new[] { "left", "mid", "right" })
		{
			GameObject wall = StageWorld.Obj("s01-steelwall-a01-" + side, Vector3.zero);
			GameObject box = StageWorld.Obj("SlashController", Vector3.zero, wall);
			box.layer = 9;
			box.AddComponent<BoxCollider>().size = new Vector3(1.68f, 3, 0.2f);
			box.AddComponent<SlashObject>();
			walls.Add(wall);
		}
		GameObject[,] buttons = new GameObject[3, 3];
		for (int col = 0; col < 3; col++)
		{
			GameObject panel = StageWorld.Obj("Panel0" + (col + 1), new Vector3(1.8f - col * 1.8f, 0, -9));
			panel.AddComponent<ButtonPanelB>().myMaterialList = new List<Material> { new Material("top"), new Material("mid"), new Material("low") };
			for (int row = 0; row < 3; row++)
			{
				GameObject button = StageWorld.Obj("Button0" + (row + 1), panel.transform.position - new Vector3(0, row + 1, 0), panel);
				button.AddComponent<MeshRenderer>();
				buttons[col, row] = StageWorld.Touchable("touch", button.transform.position, button);
			}
		}
		World.Run(4.2f);
		Assert.Equal(new[] { 0.4f, 1.9f, 3.4f }, walls.ConvertAll(Y).ToArray());

		// The player turns round, lowers the mid wall one step, and slashes: the right wall is still crossed.
		World.Drag(new Vector2(560, 700), new Vector2(80, 700));
		World.Drag(new Vector2(560, 700), new Vector2(80, 700));
		StageWorld.Tap(buttons[1, 1]);
		World.Run(2.1f);
		Assert.Equal(0.4f, Y(walls[1]), 3);
		Assert.Equal("mid", buttons[1, 0].transform.parent.gameObject.renderer.material.name);
		StageWorld.Tap(StageWorld.Box(0));
		StageWorld.SlashAcross(monster);
		World.Run(4f);
		Assert.True(monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(1, stage.getStatus());

		// The right wall lowered too: the slash meets the monster alone.
		StageWorld.Tap(StageWorld.Box(0));
		StageWorld.Tap(buttons[2, 2]);
		World.Run(2.1f);
		StageWorld.Tap(StageWorld.Box(0));
		StageWorld.SlashAcross(monster);
		World.Run(9f);
		Assert.False(monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(-14.93f, Y(walls[2]), 3);
		Assert.Equal(2, stage.getStatus());
	}
}
