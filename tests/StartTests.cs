/*
 * Checks start-up and scene handling through StartGame: the first scene, save, controller, tuning
 * data and localized strings; a scene change that keeps the old objects through the transition and
 * then replaces them; a committed save value surviving a second start; and the text for an unknown
 * string key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void StartUpLoadsOptionsTuningStringsAndBuildsTheFirstScene()
	{
		StartGame("MainMenu");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(SaveDataManager.Instance.CurrentSave);
		Assert.NotNull(Registry.controllerCtrl);
		Assert.True(Registry.tuningDB.ContainsKey("CannonConversion"));
		Assert.Equal("Multiplayer", LocalizationDataLoader.GetLocalizatedKey("MAINMENU_MULTIPLAYER"));
		Assert.Empty(Host.Errors);
		// a wait typed without its seconds shows the commands and goes on
		Assert.True(Program.Run("wait"));
		Assert.True(Program.Run("wait soon"));
	}

	[Fact]
	public void SceneChangeRunsTheTransitionAndLeavesOnlyPersistentObjects()
	{
		StartGame("Credits");
		GameObject old = GameObject.Find("credits");
		GameUtils.ChangeScene("Credits");
		Host.RunFrames(2);
		// Two frames in, the old credits object still exists; after three seconds it is gone and
		// exactly one SceneChanger is left.
		Assert.True(old != null);
		Host.RunSeconds(3f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.True(old == null);
		Assert.NotNull(GameObject.Find("credits"));
		Assert.Single(Host.SceneObjects(), g => g.GetComponent<SceneChanger>() != null);
	}

	[Fact]
	public void SavedValuesAreReadBackAfterARestart()
	{
		StartGame("MainMenu");
		SaveDataManager.Instance.CurrentSave.SetInt("Options.SoundVolume", 3);
		SaveDataManager.Instance.CommitUnsavedChanges();
		StartGame("MainMenu");
		// The default of 10 comes back only if the key is missing, so 3 shows the value was read
		// back.
		Assert.Equal(3, SaveDataManager.Instance.CurrentSave.GetInt("Options.SoundVolume", 10));
	}

	[Fact]
	public void AMissingStringKeyShowsTheNotFoundText()
	{
		StartGame("MainMenu");
		Assert.Equal("## LOC NOT FOUND ##", LocalizationDataLoader.GetLocalizatedKey("NO_SUCH_KEY"));
	}
}
