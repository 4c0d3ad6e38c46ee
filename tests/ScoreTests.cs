/*
 * Tests for the scenes after a match: the per-match stats, the final scoreboard, the team
 * scoreboard and the draw popup. Each test fills Registry the way the earlier scenes would, loads
 * the scene, then drives time and input through Type and checks panels, faces, saved trophies and
 * the next scene. The helpers take 1-based player numbers and map them to the 0-based Registry
 * arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// After the match: match stats, final scores, team scores, draw.
public class ScoreTests : GameTest
{
	// What the brawl menu, the ship selector and a finished match leave in Registry: players 1..n (bots as flagged),
	// round currentMatch of matchs, empty stats for the caller to fill.
	void Brawl(Structures.WinType winType, Structures.GameMode mode, int matchs, int currentMatch, params bool[] bots)
	{
		// The game is started first so that the Registry values set below are the last thing
		// before the scene load.
		StartGame("Credits");
		Registry.tournament = new Structures.TournamentStats();
		Registry.tournament.winType = winType;
		Registry.tournament.gameMode = mode;
		Registry.tournament.matchs = matchs;
		Registry.tournament.currentMatch = currentMatch;
		Registry.tournament.sector = Structures.SectorEnum.Alpha;
		// The survivor list starts empty. Tests that need a survivor add its 0-based index.
		Registry.tournament.lastMatchSurvivor = new List<int>();
		Registry.playerShips = new Structures.ShipPref[4];
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
		// Only the first bots.Length slots are filled. The others stay null, which the scenes show
		// as absent players, as in the hidden panels of unused slots.
		for (int i = 0; i < bots.Length; i++)
		{
			Registry.playerShips[i] = new Structures.ShipPref(Structures.ShipHulls.Tank, Structures.ShipCannons.Laser, bots[i]);
			Registry.lastMatchPlayersStats[i] = new Structures.PlayerStats();
			Registry.tournament.playerMatchStats[i] = new Structures.PlayerMatchStats();
		}
	}

	// The match's scene change (GameSetup.GotoMainMenu and the stats scene load the next scene the same way).
	void Arrive(string scene)
	{
		Application.LoadLevel(scene);
		// Five frames are enough for the scene to load and run its start-up before the asserts.
		Host.RunFrames(5);
	}

	static Structures.PlayerMatchStats Stats(int player)
	{
		// Players are numbered from 1, so player 1 is index 0.
		return Registry.tournament.playerMatchStats[player - 1];
	}

	static Structures.PlayerStats Last(int player)
	{
		return Registry.lastMatchPlayersStats[player - 1];
	}

	static string Text(GameObject go)
	{
		return go.GetComponent<TextMesh>().text;
	}

	static string Text(Component panel, string child)
	{
		return Text(panel.transform.Find(child).gameObject);
	}

	// The expression (child) a pilot avatar shows.
	static string Face(Component pilot)
	{
		// Returns the name of the first active child, since one expression child is shown at a
		// time. It returns null if all are hidden.
		foreach (Transform t in pilot.transform)
			if (t.gameObject.activeSelf)
				return t.name;
		return null;
	}

	static GameScorePanelCtrl ScorePanel(int player)
	{
		return Camera.main.GetComponent<GameScoreSceneCtrl>().panels[player - 1];
	}

	static void Scores(params int[] wins)
	{
		// Wins are set in player order: Scores(5, 9) gives player 1 five wins and player 2 nine.
		for (int i = 0; i < wins.Length; i++)
			Stats(i + 1).wins = wins[i];
	}

	[Fact]
	public void MatchStatsShowEachPlayersStatsAndKillerAndHumansReadyUpForTheNextRound()
	{
		// Two humans and a bot, in round 1 of 2.
		Brawl(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 2, 1, false, false, true);
		Last(1).killedBy = 2;
		Last(1).shotsFired = 10;
		Last(1).shotsToScore = 4;
		Last(1).timeInGame = 20f;
		Last(1).damageTakenFromOtherPlayers = 50f;
		Last(2).killedBy = 2;
		Last(2).damageTakenFromOtherPlayers = 30f;
		Last(3).kills = 2;
		// Bot 3 killed the players at indices 0 and 1, that is players 1 and 2.
		Last(3).playersKilled = new List<int> { 0, 1 };
		Last(3).bountiesCollected = 1;
		Last(3).damageTakenFromOtherPlayers = 10f;
		// Index 2 makes player 3 the survivor.
		Registry.tournament.lastMatchSurvivor.Add(2);
		Stats(3).wins = 1;
		Arrive("GameStats");

		EndGameStatPanelCtrl[] panels = Object.FindObjectsOfType<EndGameStatsSceneCtrl>()[0].panels;
		Assert.Equal("Player 1", panels[0].playerNameTXT.text);
		Assert.Equal("Bot 3", panels[2].playerNameTXT.text);
		Assert.False(panels[3].gameObject.activeSelf);
		// Precision is shotsToScore over shotsFired: 4 / 10 shows as 40.0%.
		Assert.Equal("40.0%", panels[0].shots_precision.text);
		// A game time of 20 seconds is shown as minutes:seconds.
		Assert.Equal("00:20", panels[0].lifetime.text);
		Assert.Equal("2", panels[2].kills_ships.text);
		Assert.Equal("neutro_bot", Face(panels[0].pilotManager));
		Assert.True(panels[0].pilotManager.transform.Find("neutro_bot").GetComponent<PilotAvatarCtrl>().eyes[2].activeSelf);
		Assert.True(panels[2].winnerCrown.activeSelf);
		// The survivor was not killed, so its panel shows no murderer.
		Assert.True(panels[2].murdererNone.activeSelf);
		Assert.True(panels[2].kill2.gameObject.activeSelf);
		// Two kills show two kill icons and not the third.
		Assert.False(panels[2].kill3.gameObject.activeSelf);
		Assert.Equal(Registry.color01, panels[2].kill1.color);
		Assert.True(panels[2].transform.Find("bounty_1").gameObject.activeSelf);
		// One collected bounty shows one bounty icon.
		Assert.False(panels[2].transform.Find("bounty_2").gameObject.activeSelf);
		Assert.Equal("Tank", panels[0].respawnPoint.transform.GetChild(0).name.Replace("(Clone)", ""));
		Assert.Equal(2, Stats(3).kills);
		// The single collected bounty becomes one reward in the player's match stats.
		Assert.Equal(1, Stats(3).rewards);
		Assert.Equal(new List<AchivementPopupCtrl.achivementType> { AchivementPopupCtrl.achivementType.asteroidLover }, Stats(1).achievements);
		Assert.Equal(1, SaveDataManager.Instance.CurrentSave.GetInt("Trophy.BrawlClub.Progression", 0));
		Assert.Empty(Host.Errors);

		// Player 1 readies then backs out, and player 2 readies. One human is not ready, so the
		// scene must not move on.
		Type("1 MenuConfirm", "1 MenuBack", "2 MenuConfirm", "wait 1");
		Assert.Equal(EndGameStatPanelCtrl.endGamePanelStates.Open, panels[0].state);
		Assert.True(panels[1].readyGO.activeSelf);
		Assert.Equal("GameStats", Application.loadedLevelName);
		// Once player 1 readies too, every human is ready. The bot is not waited for, and the next
		// round's selector loads with the round counter moved from 1 to 2.
		Type("1 MenuConfirm", "wait 3");
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		Assert.Equal(2, Registry.tournament.currentMatch);
	}

	/// <summary>
	/// With a two-round tournament, round 1 leads to the next selection and round 2 to the final
	/// scores, which are team scores in team mode. Champion ends after round 1 with player 1 at 2
	/// wins. A final match and co-op both go straight back to the main menu.
	/// </summary>
	[Theory]
	[InlineData(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 1, false, "ShipSelector")]
	[InlineData(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 2, false, "GameEnd")]
	[InlineData(Structures.WinType.Tournament, Structures.GameMode.TeamDeathMatch, 2, false, "TeamGameEnd")]
	[InlineData(Structures.WinType.Champion, Structures.GameMode.FreeForAll, 1, false, "GameEnd")]
	[InlineData(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 1, true, "MainMenu")]
	[InlineData(Structures.WinType.Cooperative, Structures.GameMode.FreeForAll, 1, false, "MainMenu")]
	public void AfterTheStatsTheNextSceneFollowsTheRoundsTheTargetScoreAndTheMode(Structures.WinType winType, Structures.GameMode mode, int currentMatch, bool finalMatch, string next)
	{
		Brawl(winType, mode, 2, currentMatch, false, true);
		Registry.tournament.finalMatch = finalMatch;
		// The teams matter only to the team-mode row. The other rows ignore them.
		Registry.tournament.team1 = new List<int> { 1 };
		Registry.tournament.team2 = new List<int> { 2 };
		Scores(2, 0);
		Arrive("GameStats");
		Type("1 MenuConfirm", "wait 3");
		Assert.Equal(next, Application.loadedLevelName);
	}

	[Fact]
	public void FinalScoresRevealWinsKillsRewardsAndAchievementsThenTheWinnerAndGoBackToTheMainMenu()
	{
		// Last round of two: a human with 2 wins, 3 kills, 1 reward and 1 achievement against a
		// bot.
		Brawl(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 2, 2, false, true);
		Scores(2, 0);
		Stats(1).kills = 3;
		Stats(1).rewards = 1;
		Stats(1).achievements.Add(AchivementPopupCtrl.achivementType.fearless);
		Stats(2).kills = 1;
		Arrive("GameEnd");
		GameScorePanelCtrl p1 = ScorePanel(1);
		Assert.Equal("Player 1", p1.playerNameTXT.text);
		Assert.Equal("Bot 2", ScorePanel(2).playerNameTXT.text);
		Assert.False(ScorePanel(3).gameObject.activeSelf);

		// The columns are revealed one by one on a timer. After 2.5 seconds the wins are shown and
		// the kills are still hidden.
		Type("wait 2.5");
		Assert.Equal("2", Text(p1.winsValue));
		Assert.False(p1.killsValue.activeSelf);
		Type("wait 2");
		Assert.Equal("3", Text(p1.killsValue));
		// The total so far is wins plus kills: 2 + 3 = 5.
		Assert.Equal("5", Text(p1.totValue));
		Type("wait 2");
		Assert.Equal("1", Text(p1.rewardsValue));
		Type("wait 2");
		Assert.Equal("fearless", p1.achievementPopup.spriteRenderer.sprite.name);
		Assert.Equal("fearless_icon", p1.achievementPopup.icon.sprite.name);
		Assert.Equal("1", Text(p1.achivValue));
		// With the reward and the achievement, the total is 2 + 3 + 1 + 1 = 7.
		Assert.Equal("7", Text(p1.totValue));
		Assert.False(GameObject.Find("Winner") != null);

		// The winner popup opens only after every column has been revealed.
		Type("wait 2");
		WinnerPopupCtrl winner = GameObject.Find("Winner").GetComponent<WinnerPopupCtrl>();
		Assert.True(winner.playerSprites[0].activeSelf);
		Assert.False(winner.playerSprites[1].activeSelf);
		Assert.Equal("win", Face(p1.pilotManager));
		Assert.Equal("lose_bot", Face(ScorePanel(2).pilotManager));
		Type("wait 4");
		Assert.True(p1.winnerBadge.activeSelf);
		// The bot's panel readies by itself. Only the human has to confirm.
		Assert.Equal(GameScorePanelCtrl.scoreGamePanelStates.Ready, ScorePanel(2).state);
		Assert.Empty(Host.Errors);
		Type("1 MenuConfirm", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PodiumOrdersByScoreAndATieOnTopOpensTheDrawPopupInsteadOfTheWinner()
	{
		// Round 1 of 1: a human and three bots, with wins 5, 9, 9 and 1.
		Brawl(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 1, 1, false, true, true, true);
		Scores(5, 9, 9, 1);
		Arrive("GameEnd");
		Type("wait 9");
		// The two tied on 9 both show the winning face, the last player the losing one, and player
		// 1, between them, stays neutral.
		Assert.Equal("neutro", Face(ScorePanel(1).pilotManager));
		Assert.Equal("win_bot", Face(ScorePanel(2).pilotManager));
		Assert.Equal("win_bot", Face(ScorePanel(3).pilotManager));
		Assert.Equal("lose_bot", Face(ScorePanel(4).pilotManager));
		DrawGamePopupCtrl draw = Camera.main.GetComponent<GameScoreSceneCtrl>().drawGamePop;
		Assert.True(draw.gameObject.activeSelf);
		// The draw excludes the indices of the players who are not tied for the top: 0 and 3, that
		// is players 1 and 4.
		Assert.Equal(new List<int> { 0, 3 }, draw.exclusedPlayers);
		Assert.True(GameObject.Find("Winner") == null);
		// While the draw is pending, no panel can be closed.
		Assert.False(ScorePanel(1).closeButton.activeSelf);
	}

	[Fact]
	public void TeamScoresAddUpEachPilotAndTheLoneWolfWinnerGetsItsTrophy()
	{
		Brawl(Structures.WinType.Tournament, Structures.GameMode.TeamDeathMatch, 2, 2, false, true, true, true);
		Registry.tournament.team1 = new List<int> { 1 };
		// Orange has one pilot, player 1. Blue has players 2, 3 and 4, so player 4 fills blue's
		// third slot.
		Registry.tournament.team2 = new List<int> { 2, 3, 4 };
		Scores(2, 0, 0, 0);
		Stats(1).kills = 3;
		Stats(1).achievements.Add(AchivementPopupCtrl.achivementType.fearless);
		Stats(2).kills = 1;
		Stats(4).achievements.Add(AchivementPopupCtrl.achivementType.destroyer);
		Arrive("TeamGameEnd");
		TeamScorePanelCtrl orange = GameObject.Find("panel_orange").GetComponent<TeamScorePanelCtrl>();
		TeamScorePanelCtrl blue = GameObject.Find("panel_blue").GetComponent<TeamScorePanelCtrl>();
		Assert.Equal("player1_image", orange.transform.Find("playerSlot1").GetComponent<SpriteRenderer>().sprite.name);
		// A one-pilot team hides its second pilot slot, while the three-pilot team shows its
		// third.
		Assert.False(orange.transform.Find("pilot2").gameObject.activeSelf);
		Assert.True(blue.transform.Find("pilot3").gameObject.activeSelf);

		Type("wait 2");
		Assert.Equal("2", Text(orange, "t_Slot1_Wins"));
		Assert.Equal("0", Text(blue, "t_Score"));
		Type("wait 2");
		Assert.Equal("3", Text(orange, "t_Slot1_Kills"));
		// A team score is the sum of its pilots' revealed columns. After the kills, blue has
		// player 2's single kill.
		Assert.Equal("1", Text(blue, "t_Score"));
		Type("wait 2");
		Assert.Equal("1", Text(blue, "t_Slot3_Achievements"));
		// Orange's total is 2 wins + 3 kills + 1 achievement = 6. Blue's is 1 kill + 1 achievement
		// = 2.
		Assert.Equal("6", Text(orange, "t_Slot1_Total"));
		Assert.Equal("6", Text(orange, "t_Score"));
		Assert.Equal("2", Text(blue, "t_Score"));

		Type("wait 1.5");
		WinnerPopupCtrl winner = GameObject.Find("Winner").GetComponent<WinnerPopupCtrl>();
		Assert.True(winner.team1GO.activeSelf);
		Assert.False(winner.team2GO.activeSelf);
		Assert.Equal("win", Face(orange.transform.Find("pilot1")));
		Assert.Equal("lose_bot", Face(blue.transform.Find("pilot1")));
		// A team of one pilot won, which adds one to the LoneWolf trophy.
		Assert.Equal(1, SaveDataManager.Instance.CurrentSave.GetInt("Trophy.LoneWolf.Progression", 0));
		Assert.True(blue.readyGO.activeSelf);
		Assert.Empty(Host.Errors);
		Type("1 MenuConfirm", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void DrawNoStartsAFinalMatchWithTheTiedPlayersOnly()
	{
		// Players 1 and 2 are tied on 1 win. Player 3 is a human with none, so they must drop out
		// of the final match.
		Brawl(Structures.WinType.Tournament, Structures.GameMode.FreeForAll, 2, 2, false, true, false);
		// Bounties are turned on so the test can check that a final match turns them off.
		Registry.useBounty = true;
		Scores(1, 1, 0);
		Arrive("GameEnd");
		Type("wait 11");
		DrawGamePopupCtrl draw = GameObject.Find("DrawGame").GetComponent<DrawGamePopupCtrl>();
		Assert.Equal(DrawGamePopupCtrl.DrawGameStates.CanInput, draw.state);
		// The popup opens with Yes selected.
		Assert.Equal(DrawGamePopupCtrl.SelectionMenu.B_Yes, draw.currentSelection);
		// The system player pushes the stick right and releases it, which moves the selection from
		// Yes to No.
		Type("0 MenuX 1", "0 MenuX 0");
		Assert.True(draw.B_No.GetComponent<MenuButtonCtrl>().overGO[0].activeSelf);
		Type("0 MenuConfirm");
		// The player who is not in the tie loses their ship slot, so the selector opens only the
		// tied players' panels.
		Assert.Null(Registry.playerShips[2]);
		Assert.True(Registry.tournament.finalMatch);
		// The tie-break is played as an extra round: from 2 to 3.
		Assert.Equal(3, Registry.tournament.currentMatch);
		Assert.False(Registry.useBounty);
		Type("wait 3");
		Assert.Equal("ShipSelector", Application.loadedLevelName);
		SelectorPanelCtrl[] panels = Object.FindObjectsOfType<SelectionSceneCtrl>()[0].panels;
		Assert.NotEqual(SelectorPanelCtrl.SelectionState.Off, panels[0].state);
		Assert.NotEqual(SelectorPanelCtrl.SelectionState.Off, panels[1].state);
		Assert.Equal(SelectorPanelCtrl.SelectionState.Off, panels[2].state);
	}

	[Fact]
	public void TeamDrawYesMakesPeaceAndThePlayersReadyUpForTheMainMenu()
	{
		Brawl(Structures.WinType.Tournament, Structures.GameMode.TeamDeathMatch, 2, 2, false, true, false, true);
		Registry.tournament.team1 = new List<int> { 1, 2 };
		Registry.tournament.team2 = new List<int> { 3, 4 };
		// Team 1 has 1 + 1 = 2 wins and team 2 has 2 + 0 = 2, so the teams are tied.
		Scores(1, 1, 2, 0);
		Arrive("TeamGameEnd");
		Type("wait 9");
		DrawGamePopupCtrl draw = GameObject.Find("DrawGame").GetComponent<DrawGamePopupCtrl>();
		Assert.Equal(DrawGamePopupCtrl.DrawGameStates.CanInput, draw.state);
		Assert.True(GameObject.Find("Winner") == null);
		// Confirming the default Yes accepts the draw, and the popup closes with no winner popup.
		Type("0 MenuConfirm");
		Assert.True(draw.isClosed);
		TeamScorePanelCtrl orange = GameObject.Find("panel_orange").GetComponent<TeamScorePanelCtrl>();
		Assert.True(orange.closeButton.activeSelf);
		// Players 1 and 3 are the humans. After only player 1 confirms, the scene stays.
		Type("1 MenuConfirm", "wait 1");
		Assert.Equal("TeamGameEnd", Application.loadedLevelName);
		Type("3 MenuConfirm", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
