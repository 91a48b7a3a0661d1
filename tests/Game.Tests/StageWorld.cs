using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds a stage scene for a test and plays it as a player would. Scenes are not written, so a
/// test makes only the named objects the stage finds (StageManager finds "Game", "Exit",
/// "s01-door-a01" and the PickupItem tags; stageSetup the rest), e.g. (see StageEngineTests.Tutorial):
///
///   Stage001 stage = StageWorld.Load&lt;Stage001&gt;(1);       // boot, loading scene, scene 3, the stage's object
///   Sword sword = StageWorld.Item&lt;Sword&gt;("s01-sword-a01", new Vector3(0, -2, 10));
///   StageWorld.Zoom("MonsterZoomController", new Vector3(-2, 3, 10), new Vector3(0, 0, 14));
///   StageWorld.Touchable("Exit", new Vector3(2, 0, 10));
///   World.Run(4.2f);                             // the loading cover (2 s, then a 2 s fade): status 0 -> 1
///   StageWorld.Tap(sword.gameObject);            // a tap where the object shows through the main camera
///   StageWorld.Tap(StageWorld.Box(0));           // item box 0 of the HUD (selects the item in it)
///   StageWorld.Slash(from, to);                  // a drag; a slash while the sword alone is selected
///   World.Run(seconds);                          // frames of 1/60 s
///
/// The room: the main camera comes with Code/GameController (under the GameControl pivot that drags
/// turn); it stands at the origin looking along +z, 60 degrees high, on a 640 x 1136 screen, so at
/// z = 10 the view is about 6.5 wide and 11.5 high. A touch meets the box colliders on layer 8 (a
/// slash those on layer 9), so each object a touch must find gets a unit box where it stands. The
/// stage's object is made first: its Start (which builds the managers) then runs before the items'
/// Start, which reads the stage.
/// </summary>
public static class StageWorld
{
	/// <summary>Starts the game as scene 0 does, loads the loading scene and from it the floor's scene, then adds the stage's object.</summary>
	public static T Load<T>(int floor) where T : StageManager
	{
		// The ad-settings login goes to a closed loopback port: it fails and the game goes on.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:9");
		new GameObject("bootstrap").AddComponent<s_bootstrap>();
		World.Run(0.1f);
		Game.getInstance().myCurrStage = floor;
		Game.getInstance().loadSceneBySceneID(floor + 2);
		Host.Frame(1f / 60);
		new GameObject("Loading").AddComponent<LoadingUI>();
		Host.Frame(1f / 60);
		Host.Frame(1f / 60);
		if (Host.loadedLevel != floor + 2) throw new InvalidOperationException("scene " + (floor + 2) + " not loaded");
		T stage = new GameObject("Stage").AddComponent<T>();
		new GameObject("Game").AddComponent<Game>();
		return stage;
	}

	public static GameObject Obj(string name, Vector3 position, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = position;
		return go;
	}

	/// <summary>An object a touch finds: a unit box collider on layer 8.</summary>
	public static GameObject Touchable(string name, Vector3 position, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = Obj(name, position, parent);
		go.layer = 8;
		go.tag = tag;
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>A ZoomObject (tagged TouchItem, so a tap zooms) with its camera point, looking along +z.</summary>
	public static ZoomObject Zoom(string name, Vector3 position, Vector3 camera, GameObject parent = null, int depth = 1)
	{
		ZoomObject zoom = Touchable(name, position, parent, "TouchItem").AddComponent<ZoomObject>();
		zoom.myZoomCamObj = Obj(name + " camera", camera, zoom.gameObject);
		zoom.myDepth = depth;
		return zoom;
	}

	/// <summary>A pickup item as scenes hold them: a named parent and a PickupItem child with the Item (T) on it.</summary>
	public static T Item<T>(string name, Vector3 position) where T : Item
	{
		GameObject parent = Obj(name, position);
		return Touchable(name + " item", position, parent, "PickupItem").AddComponent<T>();
	}

	/// <summary>An object with an Animation holding the named clips, each of the given length.</summary>
	public static GameObject Animated(string name, Vector3 position, float length, params string[] clips)
	{
		GameObject go = Obj(name, position);
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in clips) animation.AddClip(clip, length);
		return go;
	}

	/// <summary>The devil from its prefab, named as the scenes name it (stages find it as "Monster").</summary>
	public static GameObject Monster(Vector3 position)
	{
		GameObject monster = Prefab("Prefab/Character/Monster", position);
		monster.name = "Monster";
		return monster;
	}

	/// <summary>A slash across an object, from left of it to right of it.</summary>
	public static void SlashAcross(GameObject go)
	{
		Vector2 at = Screen(go.transform.position);
		Slash(at - new Vector2(170, 0), at + new Vector2(170, 0));
	}

	/// <summary>A chest of three drawers, shut (its zoom controllers active).</summary>
	public static void Drawer(string name, Vector3 position)
	{
		GameObject drawer = Obj(name, position);
		Obj("ZoomController", Vector3.zero, drawer);
		for (int i = 1; i <= 3; i++)
		{
			GameObject d = Obj("Drawer" + i, Vector3.zero, drawer);
			Obj("ZoomController" + i, Vector3.zero, d);
			Obj("TouchController", Vector3.zero, Obj("Inside", Vector3.zero, d));
		}
		drawer.AddComponent<global::Drawer>();
	}

	/// <summary>Copies a prefab into the scene at a position, as a scene holds a prefab's instance.</summary>
	public static GameObject Prefab(string path, Vector3 position)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
		go.transform.position = position;
		return go;
	}

	/// <summary>Where a world point shows on the screen through the main camera (y up).</summary>
	public static Vector2 Screen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return new Vector2(p.x, p.y);
	}

	public static void Tap(Vector2 point) { World.Tap(point.x, point.y); }

	public static void Tap(GameObject go) { Tap(Screen(go.transform.position)); }

	/// <summary>A drag; with the sword (item 50) selected alone it is a slash.</summary>
	public static void Slash(Vector2 from, Vector2 to) { World.Drag(from, to); }

	/// <summary>A field of one of the stage's screens (they keep their UI elements private).</summary>
	public static T Ui<T>(object screen, string field)
	{
		return (T)screen.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(screen);
	}

	public static BaseUIElement Ui(object screen, string field) { return Ui<BaseUIElement>(screen, field); }

	/// <summary>The screen point (y up) at the centre of a drawn UI element.</summary>
	public static Vector2 Center(BaseUIElement element)
	{
		Rect r = element.getScaledDrawRect();
		return new Vector2(r.x + r.width / 2, UnityEngine.Screen.height - (r.y + r.height / 2));
	}

	/// <summary>Item box i of the HUD. The placeholder bar art is 64 px wide, the real bar spans the
	/// screen behind the five boxes: it is widened so a tap on a box reaches the box.</summary>
	public static Vector2 Box(int i)
	{
		GameUI ui = StageManager.getInstance().myUIManager.myGameUI;
		BaseUIElement bar = Ui(ui, "myItemListBg");
		bar.setDrawRect(new Rect(bar.myDrawRect.x, bar.myDrawRect.y, Util.SCREEN_WIDTH, bar.myDrawRect.height), bar.myAlignment);
		return Center(Ui<BaseUIElement[]>(ui, "myItemBoxObjectList")[i]);
	}
}
