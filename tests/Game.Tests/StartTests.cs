using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>How many live objects carry a T (every object here keeps the default tag).</summary>
	static int Count<T>() where T : Component
	{
		return GameObject.FindGameObjectsWithTag("Untagged").Count(go => go.GetComponent<T>() != null);
	}

	static void Boot()
	{
		new GameObject("bootstrap").AddComponent<s_bootstrap>();
		World.Run(0.2f);
	}

	static void AssertOneManagerEach()
	{
		Assert.Equal(1, Count<Game>());
		Assert.Equal(1, Count<SceneManager>());
		Assert.Equal(1, Count<AudioManager>());
		Assert.Equal(1, Count<ApplicationLogin>());
		Assert.Equal(1, Count<AdvertisementManager>());
		Assert.Equal(0, Count<s_bootstrap>());
	}

	[Fact]
	public void BootMakesEachManagerOnceAndHandsOverToTheTitleThroughLoading()
	{
		World.Fresh();
		// The login's server is pointed at a closed loopback port: it fails and the start goes on.
		Environment.SetEnvironmentVariable("WWW_BASE_URL", "http://127.0.0.1:9");
		DataManager.saveData("KEY_CLEAR_STAGE", 7);
		Boot();

		Assert.Equal(1, Host.loadedLevel);
		Assert.Equal(GlobalRes.SCENE_SELECT, Game.getInstance().myTargetSceneID);
		Assert.Equal(7, Game.getInstance().myClearStage);
		AssertOneManagerEach();

		// A second start in the same process (the boot scene loaded again) makes no manager twice.
		Boot();
		AssertOneManagerEach();
	}
}
