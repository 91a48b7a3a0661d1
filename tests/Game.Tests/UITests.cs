using UnityEngine;
using Xunit;

public class UITests
{
	/// <summary>A screen as the game builds one: a node offset 100 to the right, an image button and an image in it.</summary>
	class TestUI : BaseUI
	{
		public BaseUINode myNode;
		public BaseUIElement myImage;
		public int myPressCount;

		void Start()
		{
			init();
			myNode = BaseUIFactory.addNode(new Vector2(Util.SCREEN_WIDTH / 2 + 100, Util.SCREEN_HEIGHT / 2), TextAnchor.LowerLeft, Util.LAYER_UI);
			myBaseNode.addChild(myNode);
			// 64 x 64 from its PNG, centred on (200, 300) of the node: x 268..332, y 268..332 on screen (GUI, y down).
			myNode.addChild(BaseUIFactory.addButton(new Vector2(200, 300), TextAnchor.UpperLeft, "Texture/UIStage/btn_close", "Texture/UIStage/btn_close_press", "onCloseBtnCallback", Util.LAYER_UI));
			myImage = BaseUIFactory.addTexture(new Vector2(100, 100), TextAnchor.UpperLeft, "Texture/UIStage/btn_close", Util.LAYER_UI);
			myNode.addChild(myImage);
		}

		void Update() { process(Time.deltaTime); }
		void OnGUI() { draw(); }
		void onCloseBtnCallback() { myPressCount++; }
	}

	static TestUI MakeUI()
	{
		World.Fresh();
		TestUI ui = new GameObject("UI").AddComponent<TestUI>();
		Host.Frame(1f / 60);
		return ui;
	}

	[Fact]
	public void AButtonInANodeCallsItsReceiverWhenTappedInsideAndEnabled()
	{
		TestUI ui = MakeUI();
		float y = Screen.height - 300;
		World.Tap(200, y);
		Assert.Equal(0, ui.myPressCount);
		World.Tap(300, y);
		Assert.Equal(1, ui.myPressCount);
		ui.setEnable(false);
		World.Tap(300, y);
		Assert.Equal(1, ui.myPressCount);
	}

	[Fact]
	public void ASequenceFadesAfterItsDelayWhileASecondActionRunsBesideIt()
	{
		TestUI ui = MakeUI();
		BaseUIElement image = ui.myImage;
		image.setAlpha(0);
		image.runAction(BaseUIActionFactory.addSequence(BaseUIActionFactory.addDelayTime(0.5f), BaseUIActionFactory.addFadeTo(0.5f, 1)));
		World.Run(0.25f);
		// The move ends past the sequence's end, and still runs to its end.
		image.runAction(BaseUIActionFactory.addMove(1f, new Vector2(200, 100)));
		World.Run(0.2f);
		Assert.Equal(0, image.getAlpha());
		Assert.InRange(image.getPos().x, 115, 125);
		World.Run(0.35f);
		Assert.InRange(image.getAlpha(), 0.5f, 0.7f);
		World.Run(0.25f);
		Assert.Equal(1, image.getAlpha());
		Assert.InRange(image.getPos().x, 175, 185);
		World.Run(0.25f);
		Assert.Equal(200, image.getPos().x);
		Assert.Null(image.myAction);
	}
}
