/*
 * Shows a black full-screen loading screen with a spinning symbol and a label, in one of two modes
 * chosen by myIsInGameScene. As a standalone scene it builds itself in Start, draws and spins in
 * OnGUI and Update, stores the spin angle on Game, and asks SceneManager to load the target scene.
 * In the game scene, init and process are called by the owner. There, process spins the symbol and
 * fades everything out once enough time has passed, then sets the stage status to start.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Security.Cryptography;

public class LoadingUI : BaseUI
{
	public const float TOTAL_LOADING_TIME = 2.0f;
	public const float FADE_OUT_TIME = 1f;

	BaseUIElement myLoadingBg;
	public BaseUIElement myLoadingImg;
	BaseUIElement myLoadingLabel;
	
	bool myIsFadingOut;
	float myTimer;
	public bool myIsInGameScene = false;
	
	/// <summary>
	/// Only standalone mode builds itself here. In the game scene the owner calls init.
	/// </summary>
	void Start()
	{
		if(myIsInGameScene == false)
		{
			init();
		}		
	}
	
	public override void init() 
	{
		base.init();
		
		//UI
		myLoadingBg = BaseUIFactory.addTexture(new Vector2(0, 0), TextAnchor.MiddleCenter, "Texture/UIStage/black", Util.LAYER_BG);
		myLoadingBg.setScale (new Vector2(Util.SCREEN_WIDTH, Util.SCREEN_HEIGHT));
		myBaseNode.addChild(myLoadingBg);
		
		myLoadingImg = BaseUIFactory.addTexture(new Vector2(165, 260f), TextAnchor.LowerRight, "Texture/UILoading/loading_symbol", Util.LAYER_BG + 5);
		myBaseNode.addChild(myLoadingImg);
		
		myLoadingLabel = BaseUIFactory.addLabel (new Rect(myLoadingImg.myDrawRect.x, myLoadingImg.myDrawRect.y - 110, 200, 50), TextAnchor.LowerRight, "Loading", "font/IMPRISHA", 40, Util.LAYER_BG + 5);
		myLoadingLabel.myGUIStyle.normal.textColor = new Color32(240, 2, 0, 255);
		myBaseNode.addChild (myLoadingLabel);		
		
		//Start Loading (Scene Exchange)
		if(myIsInGameScene == false)
		{
			if(SceneManager.getInstance() != null)
			{
				SceneManager.getInstance().loadScene(Game.getInstance().myTargetSceneID);
			}
			else
			{
				Debug.Log ("Error: SceneManager Not Here!!");
			}
		}
	}
	
	//Normal Scene
	void OnGUI()
	{
		if(myIsInGameScene)
		{
			return;
		}
		
		draw();
	}
		
	void Update()
	{
		if(myIsInGameScene)
		{
			return;
		}
		
		myLoadingImg.setRotation (myLoadingImg.myRotation + 60 * Time.deltaTime);
		Game.getInstance().myLoadingImgRotation = myLoadingImg.myRotation;
	}
	
	//Game Scene
	public void process()
	{
		if(myIsInGameScene == false)
		{
			return;
		}
		
		base.process(Time.deltaTime);
		myLoadingImg.setRotation (myLoadingImg.myRotation + 60 * Time.deltaTime);
		
		if(!myIsFadingOut)
		{
			myTimer += Time.deltaTime;
			// The threshold includes time already counted by SceneManager. For example, 1.2 s
			// there leaves 0.8 s here before fading starts. myIsFadingOut makes this block run
			// only once.
			if(myTimer + SceneManager.getInstance().myTimer >= TOTAL_LOADING_TIME)
			{
				myIsFadingOut = true;
				myLoadingImg.runAction (BaseUIActionFactory.addFadeTo (FADE_OUT_TIME, 0.0f));
				myLoadingLabel.runAction (BaseUIActionFactory.addFadeTo (FADE_OUT_TIME, 0.0f));
				// The background waits one second and then fades for one, so it outlasts the
				// symbol and label. The callback at 2 s therefore fires as it finishes.
				myLoadingBg.runAction (BaseUIActionFactory.addSequence(new BaseUIAction[]{
					BaseUIActionFactory.addDelayTime (FADE_OUT_TIME), BaseUIActionFactory.addFadeTo (FADE_OUT_TIME, 0f)
				}));
				Util.delayCallback(gameObject, "fadeOutAnimationDone", TOTAL_LOADING_TIME);
				
				AudioManager.playBGM (GlobalRes.BGM_GAME);
			}
		}
	}
	
	void fadeOutAnimationDone()
	{
		StageManager.getInstance().setStatus(StageManager.GAME_STATUS_START);
	}
}
