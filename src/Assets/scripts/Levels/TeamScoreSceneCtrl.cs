/*
 * Runs the team results screen after a match, using the tournament stats in Registry. For the
 * Gladiator win type it first rewrites those stats, then fixes both team scores for the rest of
 * the scene. The two team panels are revealed step by step through a timed chain of Invoke calls
 * (wins, kills, then achievements) that ends with a winner or draw popup. Update reads the phase
 * kept in state: during the reveal, holding Confirm speeds time up; afterwards each team closes
 * its own panel, and once both panels show ready the main menu loads.
 */
using UnityEngine;
using Rewired;
using static Structures;
using System.Collections.Generic;


public class TeamScoreSceneCtrl : MonoBehaviour {

	/// <summary>
	/// Phase read by Update: ShowPoints lasts through the whole Invoke chain, ShowDraw waits for
	/// the draw popup to close, and ShowWinner handles each team closing its panel.
	/// </summary>
	public enum TeamScoreStatus{
		ShowPoints,
		ShowWinner,
		ShowDraw,
		CanClose
	}

	/// <summary>
	/// Index 0 is the orange panel, paired with team1 and team1Score; index 1 is blue, paired with
	/// team2 and team2Score, and every method keeps that pairing.
	/// </summary>
	TeamScorePanelCtrl[] panels;


	TeamScoreStatus state;

	WinnerPopupCtrl winnerPop;
	DrawGamePopupCtrl drawGamePop;

	/// <summary>
	/// Computed once in Awake and compared exactly in CheckWinner, so only identical values count
	/// as a draw.
	/// </summary>
	float team1Score;
	float team2Score;

	void Awake(){

		// Lookups come before the popups are deactivated below, because GameObject.Find only
		// returns active objects.
		GetAllMembers();


        if (Registry.playerShips == null) { //Check to see is tournament flow has been started (prevents funny debug runs)
            Debug.Log("SIMULATE DATA");
            SimulateData();
        }

        state = TeamScoreStatus.ShowPoints;


        if (Registry.tournament.winType == Structures.WinType.Gladiator) { //if winType is Gladiator, we need to modify some data
            int highestLifeLost = 0;

            // Finds the largest lifeLost among existing players, but only when matchs is 0;
            // otherwise highestLifeLost stays 0 and wins are left untouched.
            if (Registry.tournament.matchs == 0)
            {
                for (int i = 0; i < Registry.playerShips.Length; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
                        highestLifeLost = Mathf.Max(highestLifeLost, Registry.tournament.playerMatchStats[i].lifeLost);
                    }
                }
            }

            for (int i = 0; i < Registry.playerShips.Length; i++)
            {
                if (Registry.playerShips[i] != null)
                {
                    if (Registry.tournament.matchs == 0) {
                        Registry.tournament.playerMatchStats[i].lifeLeft = 0;
                        // Wins become how many fewer lives a player lost than the worst player;
                        // with lifeLost 5, 4, 3, 3 this gives wins 0, 1, 2, 2.
                        Registry.tournament.playerMatchStats[i].wins = (highestLifeLost - Registry.tournament.playerMatchStats[i].lifeLost);
                    }
                    //in gladiator mode we clean achievements and rewards
                    Registry.tournament.playerMatchStats[i].achievements = new List<AchivementPopupCtrl.achivementType>();
                    Registry.tournament.playerMatchStats[i].rewards = 0;
                }
            }

        }


        //calculate score
        team1Score = Registry.tournament.teamScore(TeamEnum.Orange);
        // Both scores are taken after the Gladiator rewrite, so they reflect the adjusted wins and
        // cleared rewards.
        team2Score = Registry.tournament.teamScore(TeamEnum.Blue);


        // Both popups stay hidden until CheckWinner picks one of them.
        winnerPop.gameObject.SetActive(false);
        drawGamePop.gameObject.SetActive(false);



	}

	// Use this for initialization
	void Start () {

		// Resets any speed-up left from an earlier scene; Update changes timeScale again while
		// points are shown.
		Time.timeScale = 1f;

        Physics2D.gravity = Vector2.zero;

		SoundUtils.PlayMusic("premiazione");

		SetupPanels();

	}

	void SetupPanels(){
		foreach(TeamScorePanelCtrl panel in panels){
			panel.Init();
		}

		// Each step schedules the next after 2 seconds: ShowWins, then ShowKills, then EarlyFinish
		// for Gladiator or ShowAchievements otherwise.
		Invoke("ShowWins",2f);

	}

	void ShowWins(){
		SoundUtils.PlaySound("gui/ting");
		foreach(TeamScorePanelCtrl panel in panels){
			panel.ShowWins();
		}

		Invoke("ShowKills",2f);

	}

	void ShowKills(){
		SoundUtils.PlaySound("gui/ting");

        foreach (TeamScorePanelCtrl panel in panels)
        {
            panel.ShowKills();
        }

        if (Registry.tournament.winType == Structures.WinType.Gladiator)
        {
            Invoke("EarlyFinish", 2f);
        }
        else {
            Invoke("ShowAchievements", 2f);
        }
	}

	/// <summary>
	/// Gladiator path: skips the achievement step and decides the result straight away.
	/// </summary>
	public void EarlyFinish(){

		CheckWinner();
	}

	/// <summary>
	/// Calls itself again every second while either panel returns true, and goes on to CheckWinner
	/// only once both return false in the same pass.
	/// </summary>
	void ShowAchievements(){
		bool hadAchievements1 = panels[0].ShowAchievements();
		bool hadAchievements2 = panels[1].ShowAchievements();

		if(hadAchievements1 || hadAchievements2){
			SoundUtils.PlaySound("gui/achievement");
			Invoke("ShowAchievements",1f);
		}else{

			CheckWinner();
		}
	}


	void CheckWinner(){

		if (team1Score == team2Score)
		{
			ShowDraw();
		}else{
			ShowWinner();
		}
	}

	void ShowDraw(){

		state = TeamScoreStatus.ShowDraw;
		drawGamePop.gameObject.SetActive(true);
		drawGamePop.Show();
	}


	/// <summary>
	/// ShowWinner is only reached with unequal scores, so the ternary and the if/else-if below
	/// always agree on the winning side.
	/// </summary>
	void ShowWinner(){

		state = TeamScoreStatus.ShowWinner;
		winnerPop.gameObject.SetActive(true);
        winnerPop.ShowTeam(team1Score > team2Score ? TeamEnum.Orange : TeamEnum.Blue);

        if (team1Score > team2Score)
        {
            panels[0].ChangePilotsExpression(PilotAvatarManager.Expression.win);
            panels[1].ChangePilotsExpression(PilotAvatarManager.Expression.lose);
        }
        else if (team1Score < team2Score) {
            panels[0].ChangePilotsExpression(PilotAvatarManager.Expression.lose);
            panels[1].ChangePilotsExpression(PilotAvatarManager.Expression.win);
        }

        // The LoneWolf trophy advances only when the winning team has one player and the losing
        // team has three.
        if ((Registry.tournament.team1.Count == 1 && Registry.tournament.team2.Count == 3 && team1Score > team2Score) ||
            (Registry.tournament.team2.Count == 1 && Registry.tournament.team1.Count == 3 && team2Score > team1Score))
        {
            Trophies.Instance.IncrementTrophyProgression(Trophy.LoneWolf, 1);
        }
        foreach (TeamScorePanelCtrl panel in panels)
        {
            panel.closeButton.SetActive(true);
        }

	}

	/// <summary>
	/// Gives every panel the same maxScore, the largest targetScore among them; if no targetScore
	/// is above 0 the value stays 0.
	/// </summary>
	public void UpdateCurrentMaxScore(){

		float maxScore = 0;

		foreach(TeamScorePanelCtrl panel in panels){
			if(maxScore < panel.targetScore){
				maxScore = panel.targetScore;
			}
		}

		foreach(TeamScorePanelCtrl panel in panels){
			panel.maxScore = maxScore;
		}
	}

	/// <summary>
	/// Needs active scene objects named exactly panel_orange, panel_blue, Winner and DrawGame, each
	/// carrying the matching component.
	/// </summary>
	void GetAllMembers(){

		panels = new TeamScorePanelCtrl[2];

		panels[0] = GameObject.Find("panel_orange").GetComponent<TeamScorePanelCtrl>();

		panels[1] = GameObject.Find("panel_blue").GetComponent<TeamScorePanelCtrl>();

		winnerPop = GameObject.Find("Winner").GetComponent<WinnerPopupCtrl>();

		drawGamePop = GameObject.Find("DrawGame").GetComponent<DrawGamePopupCtrl>();

	}

	void SimulateData(){
		// Fills Registry with a fixed four-player, two-versus-two Gladiator setup so the scene can
		// run on its own. Since matchs is 0, Awake recomputes wins from lifeLost 5, 4, 3, 3 as 0,
		// 1, 2, 2 and clears the achievements added here.
		Structures.ShipPref[] newRegShip = new Structures.ShipPref[4];

		newRegShip[0] = new Structures.ShipPref(Structures.ShipHulls.Mage,Structures.ShipCannons.LightSaber,true);
		newRegShip[1] = new Structures.ShipPref(Structures.ShipHulls.Thief,Structures.ShipCannons.GuidedMissile,true);
		newRegShip[2] = new Structures.ShipPref(Structures.ShipHulls.Thief,Structures.ShipCannons.GuidedMissile,true);
		newRegShip[3] = new Structures.ShipPref(Structures.ShipHulls.Thief,Structures.ShipCannons.GuidedMissile,false);

		Registry.playerShips = newRegShip;

		Registry.lastMatchPlayersStats = new PlayerStats[4];

		Registry.lastMatchPlayersStats[0] = new PlayerStats();
		Registry.lastMatchPlayersStats[1] = new PlayerStats();
		Registry.lastMatchPlayersStats[2] = new PlayerStats();
		Registry.lastMatchPlayersStats[3] = new PlayerStats();

		Registry.tournament = new Structures.TournamentStats();
		Registry.tournament.currentMatch = 3;
		Registry.tournament.enemies = 2;
		Registry.tournament.finalMatch = false;
		Registry.tournament.matchs = 0;
		Registry.tournament.winType = Structures.WinType.Gladiator;
        Registry.tournament.gameMode = Structures.GameMode.TeamDeathMatch;


        Registry.botSkill = BotsSkill.Madness;


        // Team lists hold 1-based player IDs; other methods subtract 1 to index playerShips and
        // Rewired players.
        Registry.tournament.team1 = new List<int>();
		Registry.tournament.team1.Add(4);
		Registry.tournament.team1.Add(3);
		Registry.tournament.team2 = new List<int>();
		Registry.tournament.team2.Add(2);
		Registry.tournament.team2.Add(1);

		Registry.tournament.playerMatchStats = new PlayerMatchStats[4];
		Registry.tournament.playerMatchStats[0] = new PlayerMatchStats();
		Registry.tournament.playerMatchStats[1] = new PlayerMatchStats();
		Registry.tournament.playerMatchStats[2] = new PlayerMatchStats();
		Registry.tournament.playerMatchStats[3] = new PlayerMatchStats();
		Registry.tournament.playerMatchStats[0].achievements = new List<AchivementPopupCtrl.achivementType>();
		Registry.tournament.playerMatchStats[1].achievements = new List<AchivementPopupCtrl.achivementType>();


		Registry.tournament.playerMatchStats[0].wins = 8;
		Registry.tournament.playerMatchStats[0].lifeLost = 5;
		Registry.tournament.playerMatchStats[0].kills = 7;
		Registry.tournament.playerMatchStats[0].rewards = 0;

		Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.oldSchool.RandomElement());
		Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.specialist);
		Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.asteroidHater);
		Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.serialKiller);
		Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);

		Registry.tournament.playerMatchStats[1].wins = 3;
		Registry.tournament.playerMatchStats[1].lifeLost = 4;
		Registry.tournament.playerMatchStats[1].kills = 2;
		Registry.tournament.playerMatchStats[1].rewards = 0;

		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.fearless);
		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.surgeonSniper);
		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.untochable);

		Registry.tournament.playerMatchStats[2].wins = 2;
		Registry.tournament.playerMatchStats[2].lifeLost = 3;
		Registry.tournament.playerMatchStats[2].kills = 3;
		Registry.tournament.playerMatchStats[2].rewards = 0;

		Registry.tournament.playerMatchStats[2].achievements.Add(AchivementPopupCtrl.achivementType.fearless);
		Registry.tournament.playerMatchStats[2].achievements.Add(AchivementPopupCtrl.achivementType.asteroidLover);
		Registry.tournament.playerMatchStats[2].achievements.Add(AchivementPopupCtrl.achivementType.collector);
		Registry.tournament.playerMatchStats[2].achievements.Add(AchivementPopupCtrl.achivementType.destroyer);


		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.oldSchool);
		Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);

		Registry.tournament.playerMatchStats[3].wins = 2;
		Registry.tournament.playerMatchStats[3].lifeLost = 3;
		Registry.tournament.playerMatchStats[3].kills = 3;
		Registry.tournament.playerMatchStats[3].rewards = 0;

		Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.destroyer);
	}

    /// <summary>
    /// Returns true only if every listed ship has isBot set; an empty team also returns true. IDs
    /// are 1-based.
    /// </summary>
    bool IsFullBotTeam(List<int> team)
    {
        bool res = true;
        foreach (int playerID in team)
        {
            if (!Registry.playerShips[playerID - 1].isBot)
            {
                res = false;
            }
        }
        return res;
    }

	// Update is called once per frame
	void Update () {

		switch(state){
		case TeamScoreStatus.ShowPoints:
			// Checks Rewired players 0 to 3, whatever team they are on; any one holding Confirm is
			// enough.
			bool anyPlayerAcceleratedAnimation = false;
			for (int i = 0; i < 4; i++)
			{
				Player player = ReInput.players.GetPlayer(i);
				if (player.GetButton(GamePadAction.Menu.Button.Confirm))
				{
					anyPlayerAcceleratedAnimation = true;
					break;
				}
			}
			// Invoke delays run on scaled time, so a factor of 4 makes the 2-second reveal steps
			// pass four times faster.
			Time.timeScale = anyPlayerAcceleratedAnimation ? 4 : 1;
			break;
		case TeamScoreStatus.ShowDraw:
			Time.timeScale = 1;
			// After a draw, state moves to ShowWinner so the same panel-closing logic runs; close
			// buttons are enabled here because ShowWinner() is never called on a draw.
			if(drawGamePop.isClosed){
				state = TeamScoreStatus.ShowWinner;
                    foreach (TeamScorePanelCtrl panel in panels)
                    {
                        panel.closeButton.SetActive(true);
                    }
			}
			break;
		case TeamScoreStatus.ShowWinner:
			Time.timeScale = 1;
			// A team made only of bots closes its panel automatically; the Ready check stops Close
			// from being called again once the panel is ready.
			if (IsFullBotTeam(Registry.tournament.team1))
			{
			    if (panels[0].state != TeamScorePanelCtrl.TeamScorePanelStates.Ready)
			    {
			        panels[0].Close();
			    }
			}
			else
			{
			    foreach (int playerID in Registry.tournament.team1)
			    {
			    	Player player = ReInput.players.GetPlayer(playerID-1);
			        // GetButtonUp is true only on the frame Confirm is released, and a release by
			        // any member of the team closes its panel.
			        if (player.GetButtonUp(GamePadAction.Menu.Button.Confirm) && panels[0].state != TeamScorePanelCtrl.TeamScorePanelStates.Ready)
			        {
			        	panels[0].Close();
			        }
			    }
            }
            if (IsFullBotTeam(Registry.tournament.team2))
            {
                if (panels[1].state != TeamScorePanelCtrl.TeamScorePanelStates.Ready)
                {
                    panels[1].Close();
                }
            }
            else
            {
                foreach (int playerID in Registry.tournament.team2)
                {
			    	Player player = ReInput.players.GetPlayer(playerID-1);
                    if (player.GetButtonUp(GamePadAction.Menu.Button.Confirm) && panels[1].state != TeamScorePanelCtrl.TeamScorePanelStates.Ready)
                    {
                        panels[1].Close();
                    }
                }
            }

            // Disabling the component stops Update, so ChangeScene is not requested again on later
            // frames before the scene unloads.
            if (panels[0].readyGO.activeSelf && panels[1].readyGO.activeSelf){
                GameUtils.ChangeScene("MainMenu", true, true);
                enabled = false;
            }
			break;
		}

	}
}
