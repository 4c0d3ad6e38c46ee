/*
 * Boots the title scene and steers its menus with typed stick taps and confirms. The tests check
 * the selected button, the camera position, detail labels, the tournament written to Registry,
 * saved settings and which scene loads next. Push releases the axis and waits after each tap, so
 * every call is a separate tap. Confirm waits long enough for a camera pan or a scene change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The title menus: MainMenu and its legacy version, driven by typed input.
public class MenuTests : GameTest
{
	static T Find<T>() where T : UnityEngine.Object
	{
		// Single throws if there are no instances or more than one, so a duplicated controller
		// fails the test.
		return UnityEngine.Object.FindObjectsOfType<T>().Single();
	}

	static string DetailValue(int button, int detail)
	{
		// button indexes the menu's buttons and detail indexes that button's MenuDetailCtrl
		// children in hierarchy order.
		return Find<MultiplayerMainMenuCtrl>().buttons[button].GetComponentsInChildren<MenuDetailCtrl>()[detail].valueLabel.text;
	}

	// A short push of the stick, as the player types it.
	void Push(string axis, int direction, int times = 1)
	{
		// For example, times = 3 types three press, release and 0.3-second wait cycles.
		for (int i = 0; i < times; i++)
			Type("1 " + axis + " " + direction, "1 " + axis + " 0", "wait 0.3");
	}

	void Confirm(float wait = 0.5f)
	{
		// InvariantCulture keeps the decimal point a dot whatever the machine's culture, matching
		// the other typed waits.
		Type("1 MenuConfirm", "wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	void StartTitle()
	{
		StartGame("MainMenu");
		Type("wait 1");
	}

	// ---- title menu ----

	[Fact]
	public void TitleMenuPlaysItsMusicMovesTheSelectionPansToTheChosenMenuAndChangesScene()
	{
		// The console is redirected while the title boots so that the audio log can be searched.
		// The finally block restores it even if StartTitle throws.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		Host.LogAudio = true;
		try
		{
			StartTitle();
		}
		finally
		{
			Host.LogAudio = false;
			Console.SetOut(console);
		}
		Assert.Contains("menuLoop (loop)", output.ToString());
		Assert.Equal("Multiplayer", Find<NewMainMenuCtrl>().buttons[0].pressedLabel.text);
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<AsteroidCtrl>().Length);

		// Two taps down from button 0 select button 2. Confirming pans the camera to the options
		// menu, and MenuBack pans it back; one tap up then selects button 1, which loads
		// SelectChallenge.
		Push("MenuY", -1, 2);
		Assert.Equal(2, Find<NewMainMenuCtrl>().selectedButton);
		Confirm(1f);
		Assert.Equal(Find<OptionMainMenuCtrl>().cameraOrigin.position, Camera.main.transform.position);
		Type("1 MenuBack", "wait 1");
		Assert.Equal(Find<NewMainMenuCtrl>().cameraOrigin.position, Camera.main.transform.position);
		Push("MenuY", 1);
		Confirm(3f);
		Assert.Equal("SelectChallenge", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	// ---- from the title ----

	[Fact]
	public void LeavingTheTitleForCreditsKeepsOnlyThePersistentObjects()
	{
		StartTitle();
		GameObject[] title = Host.SceneObjects().ToArray();
		Push("MenuY", -1, 3);
		Confirm(3f);
		Assert.Equal("Credits", Application.loadedLevelName);
		// Objects destroyed by the scene change compare as null, so only survivors remain. Each of
		// them must have a persistent root.
		GameObject[] left = title.Where(g => g != null).ToArray();
		Assert.NotEmpty(left);
		Assert.All(left, g => Assert.True(g.transform.root.gameObject.persistent, g.name));
		Assert.Null(GameObject.Find("Director"));
	}

	// ---- multiplayer menu ----

	[Fact]
	public void ATournamentSetUpThroughItsDetailsLandsInTheShipSelector()
	{
		StartTitle();
		// The first confirm opens the multiplayer menu and the next ones enter Tournament. The tap
		// right sets detail 1 to "4" and turns the bounty to YES. The save then keeps Rounds as 3
		// while tournament.matchs is 4.
		Confirm(1f);
		Confirm();
		Confirm();
		Push("MenuX", 1);
		Assert.Equal("4", DetailValue(0, 1));
		Confirm();
		Push("MenuX", 1);
		Assert.Equal("YES", Find<MultiplayerMainMenuCtrl>().buttons[0].GetComponentsInChildren<MenuDetailCtrl>()[2].valueLabel.GetComponent<LanguageSwitch>().localizationID);
		Confirm(3f);
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Assert.Equal(Structures.WinType.Tournament, Registry.tournament.winType);
		Assert.Equal(4, Registry.tournament.matchs);
		Assert.Equal(Structures.GameMode.FreeForAll, Registry.tournament.gameMode);
		Assert.True(Registry.useBounty);
		Assert.Equal(3, SaveDataManager.Instance.CurrentSave.GetInt("Menu.Tournament.Rounds", 0));
		Assert.True(SaveDataManager.Instance.CurrentSave.GetBool("Menu.Tournament.Bounty", false));
	}

	[Fact]
	public void TeamModeSkipsTheBountyAndForcesItOffEvenWhenSavedOn()
	{
		StartTitle();
		// Bounty is saved on before the menu opens, to prove that team mode overrides it.
		SaveDataManager.Instance.CurrentSave.SetBool("Menu.Championship.Bounty", true);
		Confirm(1f);
		Push("MenuY", -1);
		Confirm();
		Push("MenuX", 1);
		Confirm();
		// MenuBack hides the target score, MenuConfirm shows it again
		Type("1 MenuBack", "wait 0.5");
		Confirm();
		Confirm(3f);
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Assert.Equal(Structures.WinType.Champion, Registry.tournament.winType);
		Assert.Equal(Structures.GameMode.TeamDeathMatch, Registry.tournament.gameMode);
		Assert.Equal(10, Registry.tournament.matchs);
		Assert.False(Registry.useBounty);
	}

	[Fact]
	public void GladiatorWithUnlimitedLivesGetsADurationOfAtLeastThirtySeconds()
	{
		StartTitle();
		Confirm(1f);
		Push("MenuY", -1, 2);
		Confirm();
		Confirm();
		// Three taps left on Gladiator's lives detail reach Unlimited. That gives 0 matchs and a
		// duration of at least 30, and the later tap right turns random respawn on.
		Push("MenuX", -1, 3);
		Assert.Equal("Unlimited", DetailValue(2, 1));
		Confirm();
		Confirm();
		Push("MenuX", 1);
		Confirm(3f);
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Assert.Equal(Structures.WinType.Gladiator, Registry.tournament.winType);
		Assert.Equal(0, Registry.tournament.matchs);
		Assert.True(Registry.tournament.customMatchDuration >= 30);
		Assert.True(Registry.tournament.randomRespawn);
	}

	// ---- options ----

	[Fact]
	public void AnOptionChangedAndLeftWithBackIsKeptAfterARestart()
	{
		StartTitle();
		Push("MenuY", -1, 2);
		Confirm(1f);
		// One tap left drops the sound volume from its starting value to 9. On the next page, the
		// two settings below the first are switched on and off.
		Push("MenuX", -1);
		MenuButtonOptions sound = (MenuButtonOptions)Find<OptionMainMenuCtrl>().buttons[0];
		Assert.Equal("9", sound.valueLabel.text);
		Type("1 MenuPageLeft", "wait 1");
		Push("MenuY", -1);
		Push("MenuX", 1);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Push("MenuY", -1);
		Push("MenuX", 1);
		Type("1 MenuBack", "wait 1");

		Screen.fullScreen = true; // a new run's, until the kept mode is read back
		StartTitle();
		// After the restart, both values are read back from the save and shown again in the menu
		// labels.
		Assert.Equal(9, SaveDataManager.Instance.CurrentSave.GetInt("Options.SoundVolume", 10));
		Assert.True(SaveDataManager.Instance.CurrentSave.GetBool("Options.PC_VSync", false));
		Push("MenuY", -1, 2);
		Confirm(1f);
		Assert.Equal("9", ((MenuButtonOptions)Find<OptionMainMenuCtrl>().buttons[0]).valueLabel.text);
		Type("1 MenuPageLeft", "wait 1");
		Assert.Equal("No", ((MenuButtonOptions)Find<OptionMainMenuCtrl>().buttons[2]).valueLabel.text);
	}

	// ---- quit window ----

	[Fact]
	public void TheQuitWindowPausesAnswersNoAndQuitsOnYes()
	{
		StartTitle();
		// MenuBack on the title opens the quit window and pauses time. Confirming at once answers
		// no; the answer is yes only after a tap left.
		Type("1 MenuBack", "wait 1");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Registry.isPause);
		Confirm(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Registry.isPause);
		Assert.False(Host.QuitRequested);
		Type("1 MenuBack", "wait 1");
		Push("MenuX", -1);
		Confirm(1f);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void MenuInputIsIgnoredWhilePaused()
	{
		StartTitle();
		// Registry.isPause is set directly. While it is set, neither the tap nor the confirm moves
		// the selection or the camera, and one tap works again once it is cleared.
		Registry.isPause = true;
		Push("MenuY", -1);
		Confirm(1f);
		Assert.Equal(0, Find<NewMainMenuCtrl>().selectedButton);
		Assert.Equal(Find<NewMainMenuCtrl>().cameraOrigin.position, Camera.main.transform.position);
		Registry.isPause = false;
		Push("MenuY", -1);
		Assert.Equal(1, Find<NewMainMenuCtrl>().selectedButton);
	}

	// ---- legacy menu ----

	[Fact]
	public void TheLegacyMenuSetsUpACooperativeGame()
	{
		StartGame("MainMenuLegacy");
		Type("wait 1");
		// Two taps right pick a mode that has no "matchs" object. The tap down and confirm then
		// start a cooperative game with the bounty off.
		Push("MenuX", 1, 2);
		Assert.Null(GameObject.Find("matchs"));
		Push("MenuY", -1);
		Confirm(3f);
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Assert.Equal(Structures.WinType.Cooperative, Registry.tournament.winType);
		Assert.False(Registry.useBounty);
	}
}
