using UnityEngine;
using Xunit;

public class StageEngineTests
{
	/// <summary>Floor 1, the tutorial, with the objects Stage001 finds: the sword in front, the
	/// monster behind it with its zoom point, the door and the exit to the right.</summary>
	internal class Tutorial
	{
		public Stage001 stage;
		public Sword sword;
		public GameObject monster, exit, door;
		public ZoomObject monsterZoom;

		public Tutorial(int floor = 1)
		{
			stage = StageWorld.Load<Stage001>(floor);
			sword = StageWorld.Item<Sword>("s01-sword-a01", new Vector3(0, -2, 10));
			sword.myTouchLightEffect = StageWorld.Obj("sword light", Vector3.zero);
			sword.myTouchLightEffect.SetActive(false);
			StageWorld.Obj("hints tap effect", Vector3.zero);
			StageWorld.Obj("exit hints tap effect", Vector3.zero);
			monster = StageWorld.Prefab("Prefab/Character/Monster", new Vector3(0, 0, 20));
			monsterZoom = StageWorld.Zoom("MonsterZoomController", new Vector3(-2, 3, 10), new Vector3(0, 0, 14));
			door = StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open");
			StageWorld.Obj("DoorFlame", Vector3.zero, door).AddComponent<ParticleSystem>();
			exit = StageWorld.Touchable("Exit", new Vector3(2, 0, 10));
			StageWorld.Zoom("ExitZoomController", new Vector3(2, 0, 30), new Vector3(2, 0, 8), exit);
		}

		/// <summary>Through the loading cover, then the sword picked up and selected in item box 0.</summary>
		public void TakeSword()
		{
			World.Run(4.2f);
			StageWorld.Tap(sword.gameObject);
			World.Run(4f);
			StageWorld.Tap(StageWorld.Box(0));
		}

		/// <summary>A slash across the monster, from left of it to right of it.</summary>
		public void SlashMonster()
		{
			Vector2 at = StageWorld.Screen(monster.transform.position);
			StageWorld.Slash(at - new Vector2(170, 0), at + new Vector2(170, 0));
		}
	}

	[Fact]
	public void TheTutorialPlaysFromTheLoadingCoverToTheClearRecord()
	{
		World.Fresh();
		Tutorial t = new Tutorial();
		World.Run(2f);
		Assert.Equal(0, t.stage.getStatus());

		t.TakeSword();
		Assert.Equal(1, t.stage.getStatus());
		Assert.Same(t.sword, t.stage.myInventoryManager.myItemList[0]);
		Assert.True(t.stage.myInventoryManager.isItemSelected(50));

		t.SlashMonster();
		World.Run(7f);
		Assert.False(t.monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(2, t.stage.getStatus());

		StageWorld.Tap(t.exit);
		World.Run(3f);
		Assert.Equal(4, t.stage.getStatus());
		Assert.Equal(1, Game.getInstance().myClearStage);
	}
}
