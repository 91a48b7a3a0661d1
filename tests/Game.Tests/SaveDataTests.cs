/*
 * Checks that progress saved by one Game is read back by a fresh Game after a restart that keeps
 * the save. It also checks that the clear stage never drops, that it is not stored as the plain
 * number, and that a stored value which fails to decrypt loads as 0.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void ClearedStageIsReadBackByTheNextRunAndNeverLowered()
	{
		World.Fresh();
		Game game = new GameObject("Game").AddComponent<Game>();
		game.myCurrStage = 3;
		game.updateClearStage();
		game.myCurrStage = 2;
		game.updateClearStage();
		game.saveSpecialItem(4);

		World.Fresh(keepSave: true);
		Game next = new GameObject("Game").AddComponent<Game>();
		next.load();
		Assert.Equal(3, next.myClearStage);
		Assert.True(next.myHasSpecialItemList[4]);
		Assert.False(next.myHasSpecialItemList[3]);
		Assert.NotEqual("3", PlayerPrefs.GetString("KEY_CLEAR_STAGE", ""));
	}

	[Fact]
	public void AStoredValueThatDoesNotDecryptFallsBackToTheDefault()
	{
		World.Fresh();
		PlayerPrefs.SetString("KEY_CLEAR_STAGE", "not DES at all");
		Game game = new GameObject("Game").AddComponent<Game>();
		game.load();
		Assert.Equal(0, game.myClearStage);
	}
}
