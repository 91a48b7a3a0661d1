using System.Linq;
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
		public GameObject monster, exit;
		public ZoomObject monsterZoom;

		public Tutorial(int floor = 1)
		{
			stage = StageWorld.Load<Stage001>(floor);
			sword = StageWorld.Item<Sword>("s01-sword-a01", new Vector3(0, -2, 10));
			sword.myTouchLightEffect = StageWorld.Obj("sword light", Vector3.zero);
			StageWorld.Obj("hints tap effect", Vector3.zero);
			StageWorld.Obj("exit hints tap effect", Vector3.zero);
			monster = StageWorld.Prefab("Prefab/Character/Monster", new Vector3(0, 0, 20));
			monsterZoom = StageWorld.Zoom("MonsterZoomController", new Vector3(-2, 3, 10), new Vector3(0, 0, 14));
			GameObject door = StageWorld.Animated("s01-door-a01", new Vector3(0, 0, 30), 1.5f, "s01-door-a01-open");
			StageWorld.Obj("DoorFlame", Vector3.zero, door).AddComponent<ParticleSystem>();
			exit = StageWorld.Touchable("Exit", new Vector3(2, 0, 10));
			StageWorld.Zoom("ExitZoomController", new Vector3(2, 0, 30), new Vector3(2, 0, 8), exit);
		}

		/// <summary>Past the loading cover (2 s, then 2 s of fading).</summary>
		public void Start() { World.Run(4.2f); }

		/// <summary>The sword picked up (it rises, then flies to the front) and selected in item box 0.</summary>
		public void TakeSword()
		{
			StageWorld.Tap(sword.gameObject);
			World.Run(4f);
			StageWorld.Tap(StageWorld.Box(0));
		}

		/// <summary>A slash across the monster, from left of it to right of it, by the given half length.</summary>
		public void SlashMonster(float half = 170)
		{
			Vector2 at = StageWorld.Screen(monster.transform.position);
			StageWorld.Slash(at - new Vector2(half, 0), at + new Vector2(half, 0));
		}

		/// <summary>From the open door (status 2, as openDoorDone sets it): the exit tapped, the camera at the exit.</summary>
		public void Escape()
		{
			stage.setStatus(2);
			StageWorld.Tap(exit);
			World.Run(3f);
		}
	}

	static float Yaw(StageManager stage) { return Util.normalizeAngle(stage.myGameControl.transform.eulerAngles.y); }

	[Fact]
	public void TheLoadingCoverHoldsStatusZeroAndIgnoresTouchUntilItHasFaded()
	{
		World.Fresh();
		Tutorial t = new Tutorial();
		World.Run(2f);
		StageWorld.Tap(t.sword.gameObject);
		World.Run(1.8f);
		Assert.Equal(0, t.stage.getStatus());
		Assert.Equal(new Vector3(0, -2, 10), t.sword.transform.position);
		World.Run(0.3f);
		Assert.Equal(1, t.stage.getStatus());
	}

	[Fact]
	public void ADragTurnsTheViewAndZoomObjectsZoomInNestedUntilTheBackButton()
	{
		World.Fresh();
		Tutorial t = new Tutorial();
		t.Start();
		World.Drag(new Vector2(320, 700), new Vector2(160, 700));
		Assert.Equal(30, Yaw(t.stage), 2);

		World.Drag(new Vector2(160, 700), new Vector2(320, 700));
		Assert.Equal(0, Yaw(t.stage), 2);
		// Back to the start point, and a pan to the sword in front, both turn the short way from -30.
		World.Drag(new Vector2(160, 700), new Vector2(320, 700));
		t.stage.myGameControl.backToStartPoint();
		World.Run(0.15f);
		Assert.InRange(Yaw(t.stage), -30, 0);
		World.Run(0.2f);
		Assert.Equal(0, Yaw(t.stage), 2);
		World.Drag(new Vector2(160, 700), new Vector2(320, 700));
		t.stage.myGameControl.panToGameObject(t.sword.gameObject, 0.3f);
		World.Run(0.15f);
		Assert.InRange(Yaw(t.stage), -30, 0);
		World.Run(0.2f);
		Assert.Equal(0, Yaw(t.stage), 2);
		// A release more than 25 px from where the touch began is no tap: no zoom.
		Vector2 at = StageWorld.Screen(t.monsterZoom.transform.position);
		World.Drag(at, at + new Vector2(30, 0), 1);
		World.Run(1f);
		Assert.Equal(CameraControl.STATUS_NORMAL, t.stage.myCameraControl.myStatus);

		StageWorld.Tap(t.monsterZoom.gameObject);
		World.Run(1f);
		Assert.Equal(new Vector3(0, 0, 14), Camera.main.transform.position);
		ZoomObject inner = StageWorld.Zoom("BoxZoomController", new Vector3(0, 1, 18), new Vector3(0, 1, 16), null, 2);
		inner.myParentGameObject = t.monsterZoom.gameObject;
		StageWorld.Tap(inner.gameObject);
		World.Run(1f);
		Assert.Equal(2, t.stage.myCameraControl.myCurrDepth);
		Assert.Equal(new Vector3(0, 1, 16), Camera.main.transform.position);

		BaseUIElement back = StageWorld.Ui(t.stage.myUIManager.myGameUI, "myZoomOffBtn");
		StageWorld.Tap(StageWorld.Center(back));
		World.Run(1f);
		Assert.Equal(new Vector3(0, 0, 14), Camera.main.transform.position);
		StageWorld.Tap(StageWorld.Center(back));
		World.Run(1f);
		Assert.Equal(CameraControl.STATUS_NORMAL, t.stage.myCameraControl.myStatus);
		Assert.Equal(Vector3.zero, Camera.main.transform.position);
		Assert.True(t.monsterZoom.gameObject.activeSelf);
	}

	[Fact]
	public void ItemsGoToTheBoxesAndTwoRegisteredItemsCombineThroughThem()
	{
		World.Fresh();
		Tutorial t = new Tutorial();
		t.Start();
		t.TakeSword();
		InventoryManager inventory = t.stage.myInventoryManager;
		Assert.Same(t.sword, inventory.myItemList[0]);
		Assert.True(inventory.isItemSelected(50));
		Assert.True(StageWorld.Ui<BaseUINode[]>(t.stage.myUIManager.myGameUI, "myItemBoxSelectNodeList")[0].isVisible());

		Item[] items = new Item[6];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = StageWorld.Item<Item>("item" + i, new Vector3(0, 0, 50));
			items[i].myItemID = i + 1;
			items[i].myHasGetItemAnimation = false;
		}
		Host.Frame(1f / 60);
		items[0].getItem();
		items[1].getItem();
		// Item 1 leaves the inventory when combined, item 2 stays; the result takes the first free box.
		inventory.setMultiSelectItem(items[0], items[1], items[2], true, false);
		StageWorld.Tap(StageWorld.Box(1));
		StageWorld.Tap(StageWorld.Box(2));
		Assert.Equal(new[] { 50, 3, 2, -1, -1 }, new[] { 0, 1, 2, 3, 4 }.Select(inventory.getItemIdByIndex));
		Assert.False(items[0].myTargetObject.activeSelf);
		Assert.False(inventory.hasSelectedItem());

		items[3].getItem();
		items[4].getItem();
		items[5].getItem();
		Assert.Equal(new[] { 50, 3, 2, 4, 5 }, new[] { 0, 1, 2, 3, 4 }.Select(inventory.getItemIdByIndex));
		Assert.True(items[5].myTargetObject.activeSelf);
	}

	[Fact]
	public void ASlashAcrossTheMonsterOpensTheDoorAndTheExitRecordsTheClear()
	{
		World.Fresh();
		Tutorial t = new Tutorial();
		t.Start();
		t.TakeSword();
		// Shorter than the minimum distance (50 px): no slash, no effect; the sword stays selected.
		t.SlashMonster(20);
		Assert.Null(GameObject.Find("SlashEffect(Clone)"));
		Assert.True(t.stage.myInventoryManager.isItemSelected(50));

		t.SlashMonster();
		Assert.NotNull(GameObject.Find("SlashEffect(Clone)"));
		Assert.True(t.monster.GetComponent<Monster>().isPlayingAnimation());
		World.Run(7f);
		Assert.Null(GameObject.Find("SlashEffect(Clone)"));
		Assert.False(t.monster.transform.Find("ch02-a01").gameObject.activeSelf);
		Assert.Equal(2, t.stage.getStatus());

		// The view turned away is walked back before the camera goes to the exit.
		World.Drag(new Vector2(320, 900), new Vector2(240, 900));
		Assert.Equal(15, Yaw(t.stage), 2);
		StageWorld.Tap(t.exit);
		World.Run(0.5f);
		Assert.Equal(3, t.stage.getStatus());
		Assert.Equal(0, Yaw(t.stage), 2);
		World.Run(2f);
		Assert.Equal(4, t.stage.getStatus());
		Assert.Equal(new Vector3(2, 0, 8), Camera.main.transform.position);
		Assert.Equal(1, Game.getInstance().myClearStage);
		Assert.Equal(1, DataManager.loadData("KEY_CLEAR_STAGE", 0));
	}
}
