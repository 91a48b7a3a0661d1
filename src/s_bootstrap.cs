/*
 * Performs one-time startup and then hands off to the select scene. The first instance to wake
 * sets up the common services and the ad SDK, sets 60 frames per second, and loads any core
 * managers not already present. Every instance then finds the Game, loads the select scene and
 * destroys itself.
 */
using UnityEngine;

/// <summary>
/// Bootstrap.
/// </summary>
public class s_bootstrap : MonoBehaviour
{
	/// <summary>
	/// Static, so the setup block runs only once per application run, even if the scene holding
	/// this object loads again.
	/// </summary>
	static bool myStarted =	false;

	public Game myGame;
	public string myLanguage = string.Empty;

	// Called once on first load, when an instance awakens in the game.
	void Awake()
	{
		if (!myStarted)
		{	
			CommonFunction.init();
			CommonFunction.initAidSDK(GlobalRes.ADS_AID_ID);

			myStarted = true;
			Application.targetFrameRate = 60;
		
			if (Game.getInstance() == null)
			{
				Game.loadGameObject("Code/Game", true);
			}
			if (SceneManager.getInstance() == null)
			{
				Game.loadGameObject("Code/SceneManager", true);
			}
			if (AudioManager.getInstance() == null)
			{
				Game.loadGameObject("Code/AudioManager", true);
			}
			
			AdvertisementManager _advertisementMan = null;
			ApplicationLogin appLogin = null;
			
			// startLogin is called only after the AdvertisementManager has loaded and been set up.
			GameObject _obj = Game.loadGameObject("Code/ApplicationLogin", true);
			if (_obj != null)
			{
				appLogin = _obj.GetComponent <ApplicationLogin>();
			}
			_obj = Game.loadGameObject("Code/AdvertisementManager", true);
			if (_obj != null)
			{
				_advertisementMan = _obj.GetComponent <AdvertisementManager>();
				_advertisementMan.init();
				_advertisementMan.Setgravity("bottom");
				appLogin.startLogin();
			}
		}
		if (Game.getInstance() == null)
		{
			myGame = GameObject.Find("Code/Game").GetComponent<Game>();
			myGame.myFirstInit = true;
		}
		else
		{
			myGame = Game.getInstance();
		}
		myGame.loadSceneBySceneID(GlobalRes.SCENE_SELECT);
		Destroy(gameObject);
	}

	public void reset()
	{
	}
}
