/*
 * Boots the game to the main menu and checks the save: a generated id that a second boot keeps and
 * the starting car unlocked.
 */
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void BootReachesTheMenuAndASecondRunSeesTheSave()
	{
		Boot();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(Logged("championshipToGenerate: 2"));
		string id = PlayerPrefs.GetString("mmr_generated_id");
		Assert.NotEqual("", id);
		Assert.Equal(1, CryptoManager.GetInt("BigRig_unlocked"));
		Assert.Equal(0, Engine.ErrorCount);

		Boot();
		Assert.Equal(id, PlayerPrefs.GetString("mmr_generated_id"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
