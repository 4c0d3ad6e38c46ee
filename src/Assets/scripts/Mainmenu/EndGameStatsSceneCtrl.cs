/*
 * Runs the post-match statistics screen. On start it opens one stat panel for each occupied player
 * slot and hides the rest, then updates use counts and trophy progress and saves. Outside
 * competitive matches it also shows the wave count. If the shared Registry holds no player ships,
 * it is first filled with a fixed four-player sample so the scene can run by itself. Each frame,
 * human players close or reopen their own panel. Once every human panel is Ready or Off, the
 * tournament's win type and game mode choose the next scene, and the component disables itself.
 */
using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndGameStatsSceneCtrl : MonoBehaviour 
{
	/// <summary>
	/// Indexed by player slot, with the same index as Registry.playerShips in Start and as Rewired
	/// player ids 0 to 3 in Update, so it needs at least four entries and as many as playerShips
	/// has.
	/// </summary>
	public EndGameStatPanelCtrl[] panels;
	
	public TextMesh waveCountTxt;
	
	/// <summary>
	/// Recomputed from scratch every unpaused frame in Update; it is never read before that.
	/// </summary>
	bool canStart = false;
	
	void Start()
	{
		// Puts time back to normal speed and removes 2D gravity, so this scene does not keep any
		// scale or gravity left in place beforehand.
		Time.timeScale = 1f;
		Physics2D.gravity = Vector2.zero;

		SoundUtils.PlayMusic("introGame1"); 

		// Only playerShips is tested, so when it is set, tournament and lastMatchPlayersStats are
		// assumed to be set as well.
		if(Registry.playerShips == null){
			SimulateData();
		}
		
		// Holds the longest timeInGame among players who are not in the survivor list. For
		// example, eliminated players who lasted 1.5 s and 2.4 s give 2.4, which is under 3 and
		// counts toward InstantDead. If every player survived, the value stays 0 and also counts.
		float maxLastTimeInGame = 0f;
		for (int i = 0; i < Registry.playerShips.Length; i++)
		{
			if (Registry.playerShips[i] != null)
			{
				if (!Registry.tournament.lastMatchSurvivor.Contains(i))
					maxLastTimeInGame = Mathf.Max(maxLastTimeInGame, Registry.lastMatchPlayersStats[i].timeInGame);
				// The bot flag is copied before Open, and Update reads it to ignore bot input and
				// to keep bots from blocking the start.
				panels[i].isBot = Registry.playerShips[i].isBot;						
				panels[i].Open();
			}
			else
			{
				panels[i].gameObject.SetActive(false);	
			}
		}

		// Trophy deferral ends before this screen adds its own progress and runs its checks.
		Trophies.Instance.StopDeferringTrophies();
		GameProgression.IncrementUseCount(Registry.tournament.location, Registry.tournament.sector);

		Trophies.Instance.Check_AllLocations();

		if(maxLastTimeInGame < 3){
			Trophies.Instance.IncrementTrophyProgression(Trophy.InstantDead,1);
		}

		// A competitive match hides the wave text. Any other match shows the number of waves
		// reached.
		if (!Registry.isCompetitiveMatch){
			waveCountTxt.gameObject.SetActive(true);
			waveCountTxt.text = Registry.tournament.currentWaveCount.ToString() + " Wave Cleaned!";
		}else
			waveCountTxt.gameObject.SetActive(false);

		Trophies.Instance.IncrementTrophyProgression(Trophy.BrawlClub,1);

		// Writes all the progress and trophy changes made above in one commit.
		SaveDataManager.Instance.CommitUnsavedChanges();
	}
	
	/// <summary>
	/// Builds sample data: slot 0 is human and slots 1 to 3 are bots. Kills run in a cycle (0
	/// killed 1, 1 killed 2, 2 killed 3, 3 killed 0), so each player has one kill. The tournament
	/// is on match 1 of 4 with win type Tournament, and slot 2 is the only survivor.
	/// </summary>
	void SimulateData()
	{
		// Players config
		Registry.playerShips = new Structures.ShipPref[4];
		Registry.playerShips[0] = new Structures.ShipPref(Structures.ShipHulls.Leviathan, Structures.ShipCannons.LightSaber, false);
		Registry.playerShips[1] = new Structures.ShipPref(Structures.ShipHulls.Thief, Structures.ShipCannons.GuidedMissile, true);
		Registry.playerShips[2] = new Structures.ShipPref(Structures.ShipHulls.Tank, Structures.ShipCannons.Laser, true);
		Registry.playerShips[3] = new Structures.ShipPref(Structures.ShipHulls.Goliath, Structures.ShipCannons.Hydra, true);

		// Last Match
		// Kills
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
		Registry.lastMatchPlayersStats [0] = new Structures.PlayerStats ();
		Registry.lastMatchPlayersStats [1] = new Structures.PlayerStats ();
		Registry.lastMatchPlayersStats [2] = new Structures.PlayerStats ();
		Registry.lastMatchPlayersStats [3] = new Structures.PlayerStats ();

		Registry.lastMatchPlayersStats [0].killedBy = 3;
		Registry.lastMatchPlayersStats [1].killedBy = 0;
		Registry.lastMatchPlayersStats [2].killedBy = 1;
		Registry.lastMatchPlayersStats [3].killedBy = 2;

		Registry.lastMatchPlayersStats [0].playersKilled = new List<int> ();
		Registry.lastMatchPlayersStats [1].playersKilled = new List<int> ();
		Registry.lastMatchPlayersStats [2].playersKilled = new List<int> ();
		Registry.lastMatchPlayersStats [3].playersKilled = new List<int> ();

		Registry.lastMatchPlayersStats [0].playersKilled.Add (1);
		Registry.lastMatchPlayersStats [1].playersKilled.Add (2);
		Registry.lastMatchPlayersStats [2].playersKilled.Add (3);
		Registry.lastMatchPlayersStats [3].playersKilled.Add (0);

		// Kill counts come from the list lengths, so each one is 1 here.
		Registry.lastMatchPlayersStats [0].kills = Registry.lastMatchPlayersStats [0].playersKilled.Count;
		Registry.lastMatchPlayersStats [1].kills = Registry.lastMatchPlayersStats [1].playersKilled.Count;
		Registry.lastMatchPlayersStats [2].kills = Registry.lastMatchPlayersStats [2].playersKilled.Count;
		Registry.lastMatchPlayersStats [3].kills = Registry.lastMatchPlayersStats [3].playersKilled.Count;

		// Tournament Status
		Registry.tournament = new Structures.TournamentStats();
		Registry.tournament.currentMatch = 1;
		Registry.tournament.enemies = 2;
		Registry.tournament.finalMatch = false;
		Registry.tournament.matchs = 4;
		Registry.tournament.winType = Structures.WinType.Tournament;
		Registry.tournament.gameMode = Structures.GameMode.FreeForAll;

		// Record Survivors first
		Registry.tournament.lastMatchSurvivor = new List<int>();
		// With slot 2 listed as a survivor, Start leaves it out of the InstantDead timing.
		Registry.tournament.lastMatchSurvivor.Add(2);
		
		// Teams Config
		Registry.botSkill = BotsSkill.Madness;
		Registry.tournament.team1 = new List<int>();
		Registry.tournament.team1.Add(3);
		Registry.tournament.team1.Add(2);
		Registry.tournament.team2 = new List<int>();
		Registry.tournament.team2.Add(1);
		Registry.tournament.team2.Add(4);
		
		// Match Stats ----------------------------------
		Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
		Registry.tournament.playerMatchStats [0] = new Structures.PlayerMatchStats ();
		Registry.tournament.playerMatchStats [1] = new Structures.PlayerMatchStats ();
		Registry.tournament.playerMatchStats [2] = new Structures.PlayerMatchStats ();
		Registry.tournament.playerMatchStats [3] = new Structures.PlayerMatchStats ();
		Registry.tournament.playerMatchStats [0].achievements = new List<AchivementPopupCtrl.achivementType>();
		Registry.tournament.playerMatchStats [1].achievements = new List<AchivementPopupCtrl.achivementType>();
		Registry.tournament.playerMatchStats [2].achievements = new List<AchivementPopupCtrl.achivementType>();
		Registry.tournament.playerMatchStats [3].achievements = new List<AchivementPopupCtrl.achivementType>();
		// Player 1
		Registry.tournament.playerMatchStats [0].wins = 4;
		Registry.tournament.playerMatchStats [0].lifeLost = 5;
		Registry.tournament.playerMatchStats [0].kills = 2;
		Registry.tournament.playerMatchStats [0].rewards = -10;
		Registry.tournament.playerMatchStats [0].achievements.Add (AchivementPopupCtrl.achivementType.oldSchool);
		Registry.tournament.playerMatchStats [0].achievements.Add (AchivementPopupCtrl.achivementType.specialist);
		Registry.tournament.playerMatchStats [0].achievements.Add (AchivementPopupCtrl.achivementType.asteroidHater);
		Registry.tournament.playerMatchStats [0].achievements.Add (AchivementPopupCtrl.achivementType.asteroidHater);
		Registry.tournament.playerMatchStats [0].achievements.Add (AchivementPopupCtrl.achivementType.bountyHunter);
		// Player 2
		Registry.tournament.playerMatchStats [1].wins = 3;
		Registry.tournament.playerMatchStats [1].lifeLost = 10;
		Registry.tournament.playerMatchStats [1].kills = 4;
		Registry.tournament.playerMatchStats [1].rewards = 2;
		Registry.tournament.playerMatchStats [1].achievements.Add (AchivementPopupCtrl.achivementType.fearless);
		// Player 3
		Registry.tournament.playerMatchStats [2].wins = 2;
		Registry.tournament.playerMatchStats [2].lifeLost = 1;
		Registry.tournament.playerMatchStats [2].kills = 3;
		Registry.tournament.playerMatchStats [2].rewards = 4;
		Registry.tournament.playerMatchStats [2].achievements.Add (AchivementPopupCtrl.achivementType.fearless);
		// Player 4
		Registry.tournament.playerMatchStats [3].wins = 0;
		Registry.tournament.playerMatchStats [3].lifeLost = 2;
		Registry.tournament.playerMatchStats [3].kills = 3;
		Registry.tournament.playerMatchStats [3].rewards = -0;
		Registry.tournament.playerMatchStats [3].achievements.Add (AchivementPopupCtrl.achivementType.destroyer);
		Registry.tournament.playerMatchStats [3].achievements.Add (AchivementPopupCtrl.achivementType.bountyHunter);


		Registry.useBounty = true;
		
		// Last Match Stats - Bounty
		Registry.lastMatchPlayersStats[0].bountiesCollected = 1;
		Registry.lastMatchPlayersStats[1].bountiesCollected = 1;
		Registry.lastMatchPlayersStats[2].bountiesCollected = 1;
		Registry.lastMatchPlayersStats[3].bountiesCollected = 1;
	}
	
	
	/// <summary>
	/// Pausing freezes both panel input and the scene change.
	/// </summary>
	void Update () {
		if (!Registry.isPause) {
			// Rewired players 0 to 3 map directly onto panels 0 to 3.
			for (int i = 0; i < 4; i++) {
				var player = ReInput.players.GetPlayer (i);
				// Releasing Confirm on an Open panel closes it, and releasing Back on a Ready
				// panel reopens it. Each release acts once, and only for human players.
				if (!panels [i].isBot && player.GetButtonUp (GamePadAction.Menu.Button.Confirm) && panels [i].state == EndGameStatPanelCtrl.endGamePanelStates.Open) {
					panels [i].Close ();
				}
				if (!panels [i].isBot && player.GetButtonUp (GamePadAction.Menu.Button.Back) && panels [i].state == EndGameStatPanelCtrl.endGamePanelStates.Ready) {
					panels [i].ReadyToOpen ();
				}
			}


			// Starts from true each frame and is cleared by the first human panel that is neither
			// Ready nor Off. Bot panels never block, so if every panel is a bot, the next scene is
			// chosen on the first unpaused frame.
			canStart = true;

			foreach (var panel in panels) {
				if (!panel.isBot &&
				    panel.state != EndGameStatPanelCtrl.endGamePanelStates.Ready &&
				                      panel.state != EndGameStatPanelCtrl.endGamePanelStates.Off) {
					canStart = false;
					break;
				}
			}
			
			if (canStart) {
				// Defaults to continuing the tournament. Cooperative, Single and Gladiator stop
				// it. Tournament continues while currentMatch is below matchs: match 1 of 4
				// continues, and match 4 of 4 stops. Win types with no case keep the default.
				bool gotoTournament = true;
                switch (Registry.tournament.winType)
                {
                    case (Structures.WinType.Cooperative):
					    gotoTournament = false;
					    break;
				    case (Structures.WinType.Single):
						gotoTournament = false;
					    break;			
				    case (Structures.WinType.Tournament):
					    gotoTournament = Registry.tournament.currentMatch < Registry.tournament.matchs;
					    break;
				    case (Structures.WinType.Champion):
					    switch (Registry.tournament.gameMode) {
						    case (Structures.GameMode.FreeForAll):
							    // In Champion free-for-all, any player whose score reaches matchs
							    // ends the run. Empty slots are skipped.
							    for (int i = 0; i < Registry.tournament.playerMatchStats.Length; i++) {
									if (Registry.tournament.playerMatchStats[i] == null)
										continue;
								    if (Registry.tournament.playerMatchStats [i].score >= Registry.tournament.matchs) {
									    gotoTournament = false;
									    break;
								    }
							    }
							    break;
						    case (Structures.GameMode.TeamDeathMatch):
							    // In a team match, either team's score reaching matchs ends the
							    // run.
							    if (Registry.tournament.teamScore (Structures.TeamEnum.Orange) >= Registry.tournament.matchs ||
							        Registry.tournament.teamScore (Structures.TeamEnum.Blue) >= Registry.tournament.matchs) {
								    gotoTournament = false;
							    }
							    break;
					    }
					    break;
				    case (Structures.WinType.Gladiator):
					    gotoTournament = false;
					    break;
					
				}
                
                // finalMatch overrides every other branch except under Gladiator. Clearing enabled
                // stops Update, so the scene change is requested only once.
                if (Registry.tournament.finalMatch && Registry.tournament.winType != Structures.WinType.Gladiator) {
					// LEAVE THE TOURNAMENT
					GameUtils.ChangeScene("MainMenu", true, true);
					enabled = false;
				} else if (gotoTournament) {
					// Moves on to the next match number before ship selection, so the next stats
					// screen compares against the new count.
					Registry.tournament.currentMatch++;
					GameUtils.ChangeScene("ShipSelector", true, true);
					enabled = false;
				} else if(!Registry.isCompetitiveMatch){
					GameUtils.ChangeScene("MainMenu", true, true);
					enabled = false;				
				} else {
					// SHOW END GAME STATS
					switch (Registry.tournament.gameMode) {
						case (Structures.GameMode.FreeForAll):
							GameUtils.ChangeScene("GameEnd", true, true);
							enabled = false;
							break;
						case (Structures.GameMode.TeamDeathMatch):
							GameUtils.ChangeScene("TeamGameEnd", true, true);
							enabled = false;
							break;
					}
				}
			}
		}
	}
}
