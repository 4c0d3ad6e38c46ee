/*
 * Tests for the scenes before a match: the ship selector with its bots, bounty and team popups,
 * then the map and the rules scenes. Each test sets Registry as the brawl menu or a finished round
 * would, loads a scene through StartAt, then drives it with scripted input and waits from Type.
 * Sticks are pushed and released so that each push counts as one step. The tests check the panel
 * states and what ends up in Registry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Before the match: ship selector, bots, bounties, teams, map, rules.
public class SelectionTests : GameTest
{
	// Starts at a scene with Registry as the previous scene leaves it (the brawl menu, a finished round...).
	void StartAt(string scene, System.Action handOver)
	{
		// Registry is filled after the start and before the scene load, so the scene sees the
		// values the earlier scene would have left.
		StartGame("Credits");
		handOver();
		Application.LoadLevel(scene);
		Host.RunFrames(5);
	}

	// What the brawl menu's launch leaves in Registry.
	static void Brawl(Structures.WinType winType, Structures.GameMode mode = Structures.GameMode.FreeForAll, bool bounty = false)
	{
		Registry.useBounty = bounty;
		Registry.tournament = new Structures.TournamentStats();
		Registry.tournament.currentMatch = 1;
		Registry.tournament.matchs = 3;
		Registry.tournament.winType = winType;
		Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
		Registry.tournament.gameMode = mode;
		// No ships yet: the selector opens with empty panels as in a first round.
		Registry.playerShips = null;
	}

	static SelectorPanelCtrl Panel(int player)
	{
		return Object.FindObjectsOfType<SelectionSceneCtrl>()[0].panels[player - 1];
	}

	void Stick(int player, string axis, int value)
	{
		// Each push is followed by a release to 0, so one call moves the selection by exactly one
		// step.
		Type(player + " " + axis + " " + value, player + " " + axis + " 0");
	}

	// The bots popup (open at the countdown's end) closed by the system player with that many bots fewer than it offers.
	void CloseBots(int fewer)
	{
		for (int i = 0; i < fewer; i++)
			Stick(0, "MenuX", -1);
		// The system player is 0. Lowering the count and confirming closes the popup, and the
		// short wait lets it close.
		Type("0 MenuConfirm", "wait 0.2");
	}

	// Joins and readies a player with the first hull and cannon shown.
	void JoinReady(params int[] players)
	{
		foreach (int p in players)
			Type(p + " MenuConfirm");
		// Panels take a moment to open after joining. The two confirms per player then pick the
		// first hull and the first cannon.
		Type("wait 0.6");
		foreach (int p in players)
			Type(p + " MenuConfirm", p + " MenuConfirm");
	}

	[Fact]
	public void PlayersJoinPickHullAndCannonAndReadyThenTheMatchGoesToTheMap()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Tournament));
		Assert.True(Panel(1).joinButton.activeInHierarchy);
		Type("1 MenuConfirm", "2 MenuConfirm", "wait 0.6");
		Assert.Equal("Player 1", Panel(1).txt_playerName.text);
		// Thief is the first hull shown. One step right gives Tank.
		Assert.Equal(Structures.ShipHulls.Thief.Name(), Panel(1).txt_title.text);
		Stick(1, "MenuX", 1);
		Assert.Equal(Structures.ShipHulls.Tank.Name(), Panel(1).txt_title.text);
		Assert.Equal(0.4f, Panel(1).shipStat.accelerationValue, 3);
		Type("1 MenuConfirm");
		// After the hull is confirmed, the stick moves through cannons instead, and one step right
		// shows Shotgun.
		Stick(1, "MenuX", 1);
		Assert.Equal(Structures.ShipCannons.Shotgun.Name(), Panel(1).txt_title.text);
		// Player 2 picks at random twice, first the hull and then the cannon, with a wait after
		// each.
		Type("1 MenuConfirm", "2 MenuRandom", "wait 1.2", "2 MenuRandom", "wait 1.2");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ready, Panel(1).state);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ready, Panel(2).state);
		Assert.True(Panel(1).readyUp.activeInHierarchy);

		// Once every joined panel is ready, a countdown runs and then the bots popup opens.
		Type("wait 3.2");
		Assert.True(GameObject.Find("addBotsWin") != null);
		// Two fewer bots than offered leaves no bots, so slot 3 stays empty while both players get
		// stats.
		CloseBots(2);
		Assert.Equal(Structures.ShipHulls.Tank, Registry.playerShips[0].hullType);
		Assert.Equal(Structures.ShipCannons.Shotgun, Registry.playerShips[0].cannonType);
		Assert.Equal(Panel(2).shipType, Registry.playerShips[1].hullType);
		Assert.Null(Registry.playerShips[2]);
		Assert.NotNull(Registry.lastMatchPlayersStats[1]);
		Type("wait 5");
		Assert.Equal("Map", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheBotsPopupAddsBotsWithRandomShipsAndTheChosenSkill()
	{
		StartAt("ShipSelector", () =>
		{
			Brawl(Structures.WinType.Champion);
			Registry.botSkill = BotsSkill.Medium;
		});
		JoinReady(1);
		Type("wait 3.2");
		// With one human, the popup offers three bots.
		Assert.Equal("3", Object.FindObjectsOfType<AddBotsPopupCtrl>()[0].txt_botsNum.text);
		// The system player lowers this to two bots, and player 2 pushes up twice to raise the
		// skill from Medium to Madness. Player 3 then confirms.
		Stick(0, "MenuX", -1);
		Stick(2, "MenuY", 1);
		Stick(2, "MenuY", 1);
		Type("3 MenuConfirm", "wait 0.2");
		Assert.Equal(BotsSkill.Madness, Registry.botSkill);
		Assert.Equal("Bot 2", Panel(2).txt_playerName.text);
		Assert.Equal("Bot 3", Panel(3).txt_playerName.text);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Off, Panel(4).state);
		Assert.True(Registry.playerShips[1].isBot && Registry.playerShips[2].isBot);
		Assert.False(Registry.playerShips[0].isBot);
		// Each bot's cannon is one of these four.
		Assert.Contains(Registry.playerShips[1].cannonType, new[] { Structures.ShipCannons.Hydra, Structures.ShipCannons.Vulcan, Structures.ShipCannons.Shotgun, Structures.ShipCannons.Sniper });
		Type("wait 5");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void WithBountiesEachPlayerPicksATargetByStickDirection()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Tournament, bounty: true));
		JoinReady(1, 2);
		Type("wait 3.2");
		// No bots are removed. Bounty selection follows the bots popup.
		CloseBots(0);
		Assert.True(GameObject.Find("bountyGO") != null);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Bounty, Panel(1).state);
		Stick(1, "MenuX", 1);
		// Player 1 pushes right and player 2 pushes down. The asserts below show these as targets
		// 1 and 2.
		Stick(2, "MenuY", -1);
		// A chosen target puts the panel in the bounty-ready state at once.
		Assert.Equal(SelectorPanelCtrl.SelectionState.BountyReady, Panel(1).state);
		Type("wait 3.2");
		Assert.Equal(1, Registry.lastMatchPlayersStats[0].bountedPlayer);
		Assert.Equal(2, Registry.lastMatchPlayersStats[1].bountedPlayer);
		Assert.True(Registry.useBounty);
		Type("wait 5");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void InTeamModeThreePlayersChooseTheirTeams()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Champion, Structures.GameMode.TeamDeathMatch));
		JoinReady(1, 2, 3);
		Type("wait 3.2");
		// With three players, one bot fewer than offered. Team choice follows the bots popup.
		CloseBots(1);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Team, Panel(1).state);
		Assert.True(GameObject.Find("teamGO") != null);
		Stick(1, "MenuX", -1);
		Stick(2, "MenuX", 1);
		Stick(3, "MenuX", -1);
		// Left is the team called UltraNova Squadron, which becomes team 1. Players 1 and 3 chose
		// it and player 2 went right.
		Assert.Equal("UltraNova Squadron", Panel(1).txt_title.text);
		Type("1 MenuConfirm", "2 MenuConfirm", "3 MenuConfirm", "wait 0.1");
		Assert.Equal(new List<int> { 1, 3 }, Registry.tournament.team1);
		Assert.Equal(new List<int> { 2 }, Registry.tournament.team2);
		Assert.Equal(Structures.GameMode.TeamDeathMatch, Registry.tournament.gameMode);
		Type("wait 5");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void AnEmptyTeamMakesEveryoneRandomAndTheTeamsAreBalanced()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Champion, Structures.GameMode.TeamDeathMatch));
		JoinReady(1, 2, 3);
		Type("wait 3.2");
		CloseBots(1);
		foreach (int p in new[] { 1, 2, 3 })
			Stick(p, "MenuX", -1);
		Type("1 MenuConfirm", "2 MenuConfirm", "3 MenuConfirm", "wait 0.2");
		// An empty team makes every panel fall back to a random team.
		Assert.All(new[] { 1, 2, 3 }, p => Assert.True(Panel(p).randomizeThis));
		Type("wait 2.6");
		List<int> team1 = Registry.tournament.team1, team2 = Registry.tournament.team2;
		Assert.Equal(new[] { 1, 2, 3 }, team1.Concat(team2).OrderBy(p => p));
		// Three players split as 2 and 1, so the team sizes differ by exactly one.
		Assert.Equal(1, System.Math.Abs(team1.Count - team2.Count));
	}

	[Fact]
	public void SingleAllowsOnePlayerAndGoesToTheRules()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Single));
		Type("1 MenuConfirm", "wait 0.1");
		// In Single, once player 1 has joined, the second panel no longer offers joining.
		Assert.False(Panel(2).joinButton.activeInHierarchy);
		Type("2 MenuConfirm", "wait 0.6");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Off, Panel(2).state);
		Type("1 MenuConfirm", "1 MenuConfirm", "wait 3.2");
		// Three fewer bots than offered leaves player 1 alone.
		CloseBots(3);
		Type("wait 5");
		Assert.Equal(Structures.GameMode.FreeForAll, Registry.tournament.gameMode);
		// Single skips the map and goes from the selector straight to the rules.
		Assert.Equal("Rules", Application.loadedLevelName);
	}

	[Fact]
	public void LaterRoundsPreFillThePanelsAndForbidJoiningAndLeaving()
	{
		StartAt("ShipSelector", () =>
		{
			Brawl(Structures.WinType.Tournament);
			Registry.tournament.currentMatch = 2;
			// Round 2 arrives with ships already chosen: a human in slot 1, a bot in slot 3, and
			// slots 2 and 4 empty.
			Registry.playerShips = new Structures.ShipPref[] { new Structures.ShipPref(Structures.ShipHulls.Mage, Structures.ShipCannons.Laser), null, new Structures.ShipPref(Structures.ShipHulls.Tank, Structures.ShipCannons.Vulcan, true), null };
		});
		// The human's panel reopens on the hull choice with last round's hull, and the bot's panel
		// is already ready.
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ship, Panel(1).state);
		Assert.Equal(Structures.ShipHulls.Mage, Panel(1).shipType);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ready, Panel(3).state);
		Assert.Equal("Bot 3", Panel(3).txt_playerName.text);
		Assert.False(Panel(2).joinButton.activeInHierarchy);
		// A new player cannot join, and player 1 backing out of the hull choice does not leave the
		// panel or the scene.
		Type("2 MenuConfirm", "2 MenuBack", "1 MenuBack", "wait 0.6");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Off, Panel(2).state);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ship, Panel(1).state);
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Type("1 MenuConfirm");
		Assert.Equal(Structures.ShipCannons.Laser, Panel(1).cannonType);
		Type("1 MenuConfirm", "wait 3.2");
		// Later rounds show no bots popup, so no active popup is found.
		Assert.Null(Object.FindObjectsOfType<AddBotsPopupCtrl>().FirstOrDefault(w => w.gameObject.activeSelf));
		Type("wait 5");
		Assert.Equal("Map", Application.loadedLevelName);
	}

	[Fact]
	public void ALockedPeaGunIsSkippedAndAnUnlockedOneCanBeChosen()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Tournament));
		Type("1 MenuConfirm", "wait 0.6", "1 MenuConfirm");
		// Ten steps right from the first cannon reach Hydra. The next step skips the locked PeaGun
		// and lands on Deployer.
		for (int i = 0; i < 10; i++)
			Stick(1, "MenuX", 1);
		Assert.Equal(Structures.ShipCannons.Hydra, Panel(1).cannonType);
		Stick(1, "MenuX", 1);
		Assert.Equal(Structures.ShipCannons.Deployer, Panel(1).cannonType);

		GameProgression.Unlock(Structures.ShipCannons.PeaGun);
		// Once unlocked, PeaGun sits between Hydra and Deployer, so one step left from Deployer
		// reaches it.
		Stick(1, "MenuX", -1);
		Assert.Equal(Structures.ShipCannons.PeaGun, Panel(1).cannonType);
		Type("1 MenuConfirm");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ready, Panel(1).state);
	}

	[Fact]
	public void MenuBackStepsBackToAnEmptyPanelAndThenToTheTitle()
	{
		StartAt("ShipSelector", () => Brawl(Structures.WinType.Tournament));
		JoinReady(1);
		// Each MenuBack undoes one step: ready to cannon, cannon to hull, hull to an empty panel.
		Type("1 MenuBack");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Cannon, Panel(1).state);
		Type("1 MenuBack");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Ship, Panel(1).state);
		Type("1 MenuBack", "wait 0.6");
		Assert.Equal(SelectorPanelCtrl.SelectionState.Off, Panel(1).state);
		// Backing out of an empty panel leaves the selector for the title menu.
		Type("1 MenuBack", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheMapSetsLocationSectorAndSizeFromTheSectorFile()
	{
		StartAt("Map", () =>
		{
			Brawl(Structures.WinType.Tournament);
			Registry.playerShips = new Structures.ShipPref[] { new Structures.ShipPref(Structures.ShipHulls.Mage, Structures.ShipCannons.Laser), null, null, null };
		});
		// The map opens on Uruk Belt. One step right gives Galaxy Core, which shows a solar wind
		// hazard.
		Assert.Equal("Uruk Belt", GameObject.Find("locationName").GetComponent<TextMesh>().text);
		Stick(0, "MenuX", 1);
		Assert.Equal("Galaxy Core", GameObject.Find("locationName").GetComponent<TextMesh>().text);
		Assert.True(GameObject.Find("hazardSolarWind") != null);
		Type("0 MenuConfirm");
		// After the location is confirmed, the stick moves through its sectors. Down reaches
		// Gamma, a Huge sector.
		Stick(0, "MenuY", -1);
		Assert.Equal("Gamma", GameObject.Find("sectorName").GetComponent<TextMesh>().text);
		Assert.Equal("Huge", GameObject.Find("mapSize").GetComponent<TextMesh>().text);
		Type("0 MenuConfirm", "wait 3");
		Assert.Equal(Structures.LocationEnum.GalaxyCore, Registry.tournament.location);
		Assert.Equal(Structures.SectorEnum.Gamma, Registry.tournament.sector);
		// The map size comes from the sector file: Huge is stored as 6.
		Assert.Equal(6f, Registry.tournament.mapSize);
		Assert.Equal("Rules", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheMapRollsARandomLocationAndSector()
	{
		StartAt("Map", () => Brawl(Structures.WinType.Gladiator));
		// Pressing random rolls a location and a sector, and the wait lets the roll finish.
		Type("0 MenuRandom", "wait 2.2");
		Assert.NotEqual(default(Structures.SectorEnum), Registry.tournament.sector);
		// Whatever was rolled, the map size must match that sector's file.
		Assert.Equal((float)SectorDataLoader.LoadSetting(Registry.tournament.location, Registry.tournament.sector).mapSize, Registry.tournament.mapSize);
		Type("wait 3");
		Assert.Equal("Rules", Application.loadedLevelName);
	}

	[Fact]
	public void TheRulesShowATipAndConfirmStartsTheMatch()
	{
		StartAt("Rules", () =>
		{
			Brawl(Structures.WinType.Champion);
			Registry.playerShips = new Structures.ShipPref[] { new Structures.ShipPref(Structures.ShipHulls.Mage, Structures.ShipCannons.Laser), null, null, null };
		});
		Assert.StartsWith("tip", GameObject.Find("tip").GetComponent<SpriteRenderer>().sprite.name);
		// Player 2 has no ship here, yet its confirm still starts the match.
		Type("2 MenuConfirm", "wait 3");
		Assert.Equal("Game", Application.loadedLevelName);
	}

	[Fact]
	public void TheCoopRulesLeaveByThemselvesForTheCoopMatch()
	{
		StartAt("Rules", () =>
		{
			Brawl(Structures.WinType.Cooperative);
			Registry.playerShips = new Structures.ShipPref[4];
		});
		// The co-op rules take no input. They are still shown after 4.5 seconds and have moved to
		// the co-op match 3 seconds later.
		Type("wait 4.5");
		Assert.Equal("Rules", Application.loadedLevelName);
		Type("wait 3");
		Assert.Equal("Game_Coop", Application.loadedLevelName);
	}
}
