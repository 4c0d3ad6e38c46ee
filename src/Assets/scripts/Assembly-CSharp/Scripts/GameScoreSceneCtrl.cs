/*
 * Runs the end-of-match score screen. Start reads the per-player stats held in Registry, or fills
 * in sample data when no ships are registered, and rewrites wins for Gladiator matches. It then
 * records each present player's score in a podium list and opens one score panel per present
 * player slot. Update drives a small state machine: while panels animate, any of the first four
 * players holding Confirm runs time four times faster. Once no panel is Open, the podium is
 * ranked, expressions and a draw or winner popup are shown, and after every panel reaches Ready or
 * Off the main menu is loaded. Panels are indexed by player slot, so the array must be at least as
 * long as Registry.playerShips and hold at least four entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScoreSceneCtrl : MonoBehaviour
{
    /// <summary>
    /// Phases of Update's switch: ShowPoints moves to ShowDraw when the top score is shared and to
    /// ShowWinner otherwise, and ShowDraw moves to ShowWinner once the draw popup reports it is
    /// closed.
    /// </summary>
    public enum GameScoreStatus {
        ShowPoints,
        ShowWinner,
        ShowDraw,
        CanClose
    }

    // Control
    public GameScorePanelCtrl[] panels;
    public WinnerPopupCtrl winnerPop;
    public DrawGamePopupCtrl drawGamePop;

    // variables
    GameScoreStatus state;
    /// <summary>
    /// Recomputed on every ShowWinner frame; it is true only when each panel is Ready or Off.
    /// </summary>
    bool canStart;
    float maxScore;
    /// <summary>
    /// Slot index of the first player whose score is the highest and above zero, set in Start; it
    /// stays at its default 0 when no score exceeds 0.
    /// </summary>
    int playerThatWin;
    /// <summary>
    /// One entry per present player slot, built in Start and sorted by descending score once no
    /// panel is Open.
    /// </summary>
    List<podiumData> podium;

    // Support class
    public class podiumData {
        public int playerIndex;
        public float score;

        public podiumData(int _playerIndex, float _score) {
            playerIndex = _playerIndex;
            score = _score;
        }
    }
    static Comparison<podiumData> podiumComparison;


    void Start() {
        state = GameScoreStatus.ShowPoints;
        Time.timeScale = 1;
        Physics2D.gravity = Vector2.zero;
        SoundUtils.PlayMusic("premiazione");
        
        // With no ships registered, SimulateData fills Registry with four sample players so the
        // loops below have data to read.
        if (Registry.playerShips == null)
        {
            SimulateData();
        }


        // Both popups start hidden; Update activates exactly one of them once the scores have
        // finished showing.
        winnerPop.gameObject.SetActive(false);
        drawGamePop.gameObject.SetActive(false);

        podium = new List<podiumData>();

        // Cambiamento del punteggio in caso di GLADIATOR MATCH
        if (Registry.tournament.winType == Structures.WinType.Gladiator)
        {
            // Calcolo la vita minore tra i piloti in campo
            int maxLifeLost = 0;
            // maxLifeLost is gathered only when matchs is 0; otherwise it stays 0 and the wins
            // rewrite below is skipped.
            if (Registry.tournament.matchs == 0) // ultimo combattente
            {
                for (int i = 0; i < Registry.playerShips.Length; i++)
                {
                    if (Registry.playerShips[i] != null)
                    {
                        Debug.Log("Player " + i + " lifeLost : " + Registry.tournament.playerMatchStats[i].lifeLost);
                        maxLifeLost = Mathf.Max(maxLifeLost, Registry.tournament.playerMatchStats[i].lifeLost);
                    }
                }
            }
            Debug.Log("maxLifeLost : " + maxLifeLost);
            // Sotto ad ogni player aggiungo le vite che gli mancano per arrivare al valore di maxLifeLost
            // in modo da dare la vittoria al pilota con meno perdite.
            for (int i = 0; i < Registry.playerShips.Length; i++)
            {
                if (Registry.playerShips[i] != null)
                {
                    if (Registry.tournament.matchs == 0)
                    {
                        Registry.tournament.playerMatchStats[i].lifeLeft = 0;
                        // Wins become how many fewer lives a player lost than the player who lost
                        // most: lifeLost values 2, 5 and 3 give maxLifeLost 5 and wins of 3, 0 and
                        // 2.
                        Registry.tournament.playerMatchStats[i].wins = maxLifeLost - Registry.tournament.playerMatchStats[i].lifeLost;
                        Debug.Log("Player " + i + " wins : " + Registry.tournament.playerMatchStats[i].wins);
                    }

                    // In Gladiator mode, achievements and rewards are cleared for every present
                    // player, whatever the value of matchs.
                    Registry.tournament.playerMatchStats[i].achievements = new List<AchivementPopupCtrl.achivementType>();
                    Registry.tournament.playerMatchStats[i].rewards = 0;
                }
            }
        }


        maxScore = 0;
        for (int i=0; i<Registry.playerShips.Length; i++) {
            if (Registry.playerShips[i] != null) {
                podium.Add(new podiumData(i, Registry.tournament.playerMatchStats[i].score));

                // The strict comparison keeps the lowest slot among tied top scores; a score must
                // exceed 0 to set playerThatWin at all.
                if (maxScore < Registry.tournament.playerMatchStats[i].score) {
                    maxScore = Registry.tournament.playerMatchStats[i].score;
                    playerThatWin = i;
                }
            }
        }

        // Renering data
        for (int i=0; i<Registry.playerShips.Length; i++) {
            if (Registry.playerShips[i] != null) {
                // isBot is copied so that the ShowWinner phase can close bot panels without
                // waiting for input.
                panels[i].isBot = Registry.playerShips[i].isBot;
                // Every panel starts with maxScore 1 until UpdateCurrentMaxScore replaces it with
                // the shared maximum.
                panels[i].maxScore = 1;
                panels[i].Open();
            } else {
                panels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gives every present panel the same maxScore, the largest targetScore among present panels,
    /// so all score bars share one scale. Targets of 3, 7 and 5 give all three panels maxScore 7;
    /// because the search starts at 0, the result is never below 0.
    /// </summary>
    public void UpdateCurrentMaxScore() {
        float maxValue = 0f;
        // calcolo il valore massimo fino a questo momento
        for (int i = 0; i < Registry.playerShips.Length; i++)
        {
            if (Registry.playerShips[i] != null && maxValue < panels[i].targetScore)
            {
                maxValue = panels[i].targetScore;
            }
        }

        // attribuisco a tutti questo valore
        for (int i = 0; i < Registry.playerShips.Length; i++)
        {
            if (Registry.playerShips[i] != null)
            {
                panels[i].maxScore = maxValue;
            }
        }
    }

    /// <summary>
    /// Builds sample Registry state: four ships, fresh stats for each, and a Tournament FreeForAll
    /// setup with matchs 0, plus per-player wins, lifeLost, kills, rewards and achievements; no
    /// score is assigned, so each stays at whatever PlayerMatchStats starts with.
    /// </summary>
    private void SimulateData() {
        Registry.playerShips = new Structures.ShipPref[4];
        Registry.playerShips[0] = new Structures.ShipPref(Structures.ShipHulls.Mage, Structures.ShipCannons.LightSaber, false);
        Registry.playerShips[1] = new Structures.ShipPref(Structures.ShipHulls.Thief, Structures.ShipCannons.GuidedMissile, true);
        Registry.playerShips[2] = new Structures.ShipPref(Structures.ShipHulls.Thief, Structures.ShipCannons.GuidedMissile, false);
        Registry.playerShips[3] = new Structures.ShipPref(Structures.ShipHulls.Thief, Structures.ShipCannons.GuidedMissile, true);

        Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
        Registry.lastMatchPlayersStats[0] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[1] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[2] = new Structures.PlayerStats();
        Registry.lastMatchPlayersStats[3] = new Structures.PlayerStats();

        Registry.tournament = new Structures.TournamentStats();
        Registry.tournament.currentMatch = 1;
		Registry.tournament.enemies = 2;
        Registry.tournament.finalMatch = false;
        Registry.tournament.matchs = 0;
        Registry.tournament.winType = Structures.WinType.Tournament;
        Registry.tournament.gameMode = Structures.GameMode.FreeForAll;
        Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
        Registry.tournament.playerMatchStats[0] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[1] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[2] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[3] = new Structures.PlayerMatchStats();
        Registry.tournament.playerMatchStats[0].achievements = new List<AchivementPopupCtrl.achivementType>();
        Registry.tournament.playerMatchStats[1].achievements = new List<AchivementPopupCtrl.achivementType>();
        Registry.tournament.playerMatchStats[0].wins = 4;
        Registry.tournament.playerMatchStats[0].lifeLost = 2;
        Registry.tournament.playerMatchStats[0].kills = 2;
        Registry.tournament.playerMatchStats[0].rewards = 5;
        Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.oldSchool);
        Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.specialist);
        Registry.tournament.playerMatchStats[0].achievements.Add(AchivementPopupCtrl.achivementType.asteroidHater);
        Registry.tournament.playerMatchStats[1].wins = 4;
        Registry.tournament.playerMatchStats[1].lifeLost = 2;
        Registry.tournament.playerMatchStats[1].kills = 4;
        Registry.tournament.playerMatchStats[1].rewards = 2;
        Registry.tournament.playerMatchStats[1].achievements.Add(AchivementPopupCtrl.achivementType.fearless);
        Registry.tournament.playerMatchStats[2].wins = 2;
        Registry.tournament.playerMatchStats[2].lifeLost = 2;
        Registry.tournament.playerMatchStats[2].kills = 3;
        Registry.tournament.playerMatchStats[2].rewards = 4;
        Registry.tournament.playerMatchStats[2].achievements.Add(AchivementPopupCtrl.achivementType.fearless);
        Registry.tournament.playerMatchStats[3].wins = 2;
        Registry.tournament.playerMatchStats[3].lifeLost = 2;
        Registry.tournament.playerMatchStats[3].kills = 4;
        Registry.tournament.playerMatchStats[3].rewards = 0;
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.destroyer);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
        Registry.tournament.playerMatchStats[3].achievements.Add(AchivementPopupCtrl.achivementType.bountyHunter);
    }

    void Update() {
        switch (state) {
            case GameScoreStatus.ShowPoints:
                // Holding Confirm on any of the first four players speeds the score animation to
                // four times normal; with nobody holding it, time is set back to 1 on each frame.
                bool doubleSpeed = false;
                for (int i=0; i<4; i++) {
                    var player = Rewired.ReInput.players.GetPlayer(i);
                    if (player.GetButton(GamePadAction.Menu.Button.Confirm)) {
                        doubleSpeed = true;
                        break;
                    }
                }
                Time.timeScale = doubleSpeed ? 4 : 1;

                // The tally counts as finished once none of the four panels is still in the Open
                // state.
                bool allEnded = true;
                for (int i = 0; i < 4; i++)
                {
                    if (panels[i].state == GameScorePanelCtrl.scoreGamePanelStates.Open)
                    {
                        allEnded = false;
                    }
                }

                if (allEnded) {
                    // Highest score first. List.Sort is not stable, so tied players may come out
                    // in any order; the loop below treats all tied players alike.
                    podium.Sort( delegate(podiumData e1, podiumData e2) {
                            return e2.score.CompareTo(e1.score);
                        }
                    );

                    bool drawGame = false;
                    List<int> excludedIndexes = new List<int>();
                    // podium[0] always shows win. Any other player tied with it also shows win and
                    // marks a draw. The rest are excluded from the draw and get an expression by
                    // rank i and player count: with 2 players the second loses; with 3 the second
                    // is neutro and the third loses; with 4 they are sad, neutro and lose. A
                    // single player produces no draw.
                    for (int i=0; i<podium.Count; i++) {
                        if (i==0) {
                            panels[podium[i].playerIndex].ShowWinner(PilotAvatarManager.Expression.win);
                        } else {
                            switch(podium.Count) {
                                case 2: {
                                    if (podium[i].score == podium[0].score) {
                                        drawGame = true;
                                        panels[podium[i].playerIndex].ShowWinner(PilotAvatarManager.Expression.win);
                                    } else {
                                        panels[podium[i].playerIndex].ShowWinner(PilotAvatarManager.Expression.lose);
                                        excludedIndexes.Add(podium[i].playerIndex);
                                    }
                                }
                                break;
                                case 3: {
                                    if (podium[i].score == podium[0].score) {
                                        drawGame = true;
                                        panels[podium[i].playerIndex].ShowWinner(PilotAvatarManager.Expression.win);
                                    } else {
                                        panels[podium[i].playerIndex].ShowWinner(i == 1 ? PilotAvatarManager.Expression.neutro : PilotAvatarManager.Expression.lose);
                                        excludedIndexes.Add(podium[i].playerIndex);
                                    }
                                }
                                break;
                                case 4: {
                                    if (podium[i].score == podium[0].score) {
                                        drawGame = true;
                                        panels[podium[i].playerIndex].ShowWinner(PilotAvatarManager.Expression.win);
                                    } else {
                                        panels[podium[i].playerIndex].ShowWinner(i == 1 ? PilotAvatarManager.Expression.sad : i == 2 ? PilotAvatarManager.Expression.neutro : PilotAvatarManager.Expression.lose);
                                        excludedIndexes.Add(podium[i].playerIndex);
                                    }
                                }
                                break;
                            }
                        }
                    }

                    for (int i = 0; i < podium.Count; i++)
                    {
                        // During a draw the close buttons stay hidden until the draw popup has
                        // closed.
                        panels[podium[i].playerIndex].closeButton.SetActive(!drawGame);
                    }

                    if (drawGame) {
                        drawGamePop.gameObject.SetActive(true);
                        // The draw popup receives the slots that are not part of the tie.
                        drawGamePop.exclusedPlayers = excludedIndexes;
                        drawGamePop.Show();
                        state = GameScoreStatus.ShowDraw;
                    } else {
                        winnerPop.gameObject.SetActive(true);
                        // playerThatWin comes from the scan in Start, not from the sorted podium,
                        // and is passed plus one.
                        winnerPop.Show(playerThatWin+1);
                        state = GameScoreStatus.ShowWinner;
                    }
                }
                break;

            case GameScoreStatus.ShowDraw:
                Time.timeScale = 1;
                // Waits for the draw popup to close, then re-enables every close button and moves
                // straight to ShowWinner without showing the winner popup.
                if (drawGamePop.isClosed) {
                    state = GameScoreStatus.ShowWinner;
                    for (int i = 0; i < podium.Count; i++)
                    {
                        panels[podium[i].playerIndex].closeButton.SetActive(true);
                    }
                }
                break;

            case GameScoreStatus.ShowWinner:
                Time.timeScale = 1;
                // Bot panels close as soon as they reach WinnerShowed. A human panel in
                // WinnerShowed closes when its player releases Confirm, because GetButtonUp fires
                // on release rather than on press.
                for (int i = 0; i < 4; i++)
                {
                    var player = Rewired.ReInput.players.GetPlayer(i);
                    if (panels[i].state == GameScorePanelCtrl.scoreGamePanelStates.WinnerShowed && panels[i].isBot)
                    {
                        panels[i].Close();
                    }
                    else
                    {
                        if (player.GetButtonUp(GamePadAction.Menu.Button.Confirm) && panels[i].state == GameScorePanelCtrl.scoreGamePanelStates.WinnerShowed)
                        {
                            panels[i].Close();
                        }
                    }
                }

                // The scene changes only when every panel in the array is Ready or Off; disabling
                // the component afterwards stops Update from requesting the change again on later
                // frames.
                canStart = true;
                foreach (GameScorePanelCtrl panel in panels) {
                    if (panel.state != GameScorePanelCtrl.scoreGamePanelStates.Ready && panel.state != GameScorePanelCtrl.scoreGamePanelStates.Off) {
                        canStart = false;
                        break;
                    }
                }

                if (canStart) {
                    GameUtils.ChangeScene("MainMenu", true, true);
                    enabled = false;
                }
                break;
        }
    }
}
