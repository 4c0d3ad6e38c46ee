/*
 * Drives the main menu where a game is configured. Four input players share one cursor: a
 * horizontal stick push changes the selected row's value, and a vertical push moves between rows.
 * Rows are scene objects named exactly like SelectionMenu members and located with
 * GameObject.Find, which finds only active objects, so rows hidden by SelectWinType or
 * SelectTeamMode are skipped. Each Select method updates the shown text, stores the value and
 * punches the label's scale. Confirming on the startBot row writes a fresh tournament setup into
 * Registry and loads the ship selector scene.
 */
using System;
using UnityEngine;

public class MainMenuCtrl : MonoBehaviour
{
    #region Instanced Variable
    // Transforms
    public bool teamModeEnable = false;
    public GameObject t_winType;
	public GameObject t_rounds;
    public GameObject t_rounds_title;
    public GameObject t_bounty;
    public GameObject t_enemies;
    public GameObject t_teamMode;
    public GameObject background;
    // Parent Transforms
    public GameObject menuRounds;
    public GameObject menuBounties;
    public GameObject menuEnemies;
    public GameObject menuTeamMode;

    // Gameplay Variable
    public int matchNumber = 1;
    public bool bountyEnable = true;
    /// <summary>
    /// Upper bound for matchNumber, set by SelectWinType: 10 in Tournament and 100 in Champion.
    /// </summary>
    private int maxMatch = 10;
    private int enemiesNum = 0;
    private int maxEnemiesNum = 5;

    public SelectionMenu currentSelection;
    private SelectionMenu lastSelection;
    public Structures.WinType currentWinType = Structures.WinType.Tournament;
    private Vector3 startBGPosition;

    #endregion

    /// <summary>
    /// The numeric values also set the vertical background offset in Update.
    /// </summary>
    public enum SelectionMenu {
        winType = -2,
		matchs = -1,
        teamMode = 0,
		bountyEnable = 1,
        startBot = 2
    }

    // Bool for menu deadzone
    bool[] playerCanInput = { true, true, true, true };

    #region Base Function
    void Awake() {
    }


    void Start ()
    {
        Time.timeScale = 1;
        Physics2D.gravity = Vector2.zero;

        SoundUtils.PlayMusic("menuloop");

        // Setting lastSelection to teamMode gives SelectMenu an existing button to deselect before
        // winType is selected.
        lastSelection = SelectionMenu.teamMode;
        currentSelection = SelectionMenu.winType;
        SelectMenu(SelectionMenu.winType);
        SelectWinType(Structures.WinType.Tournament);
        SelectBounty(false);
        startBGPosition = background.transform.position;

        // Random pick of a new voice pack
        Registry.voicePack = Registry.voicePack.RandomElement();

        SoundUtils.PlayVoice("InSpaceWeBrawl");
    }

    /// <summary>
    /// Wraps out-of-range values. Above the cap, the value goes to 1 in Tournament or 5 otherwise,
    /// so 11 becomes 1 and Champion's 105 becomes 5. Below 1 it goes to the cap, so 0 becomes 10 in
    /// Tournament or 100 in Champion.
    /// </summary>
    public void SelectMatchNum(int matchNum) {

        if (matchNum > maxMatch) {
            matchNum = currentWinType == Structures.WinType.Tournament ? 1 : 5;
        }
        if (matchNum < 1) {
            matchNum = maxMatch;
        }
        
        GameUtils.SetShadowedText(t_rounds, matchNum.ToString());
        matchNumber = matchNum;
        iTween.PunchScale(t_rounds, Vector2.one*0.2f, 0.3f);
    }

    public void SelectMenu(SelectionMenu selection) {
        // Both objects are found by enum name, so each must exist under that exact name and be
        // active at the time of the call.
        GameObject.Find(lastSelection.ToString()).GetComponent<MenuButtonCtrl>().Deselect();
        GameObject.Find(selection.ToString()).GetComponent<MenuButtonCtrl>().Select();
        lastSelection = selection;
    }

    public void SelectWinType(Structures.WinType winType) {
        GameUtils.SetShadowedText(t_winType, winType.ToString().ToUpper());
        currentWinType = winType;
        switch (currentWinType) {
            case Structures.WinType.Tournament:
            case Structures.WinType.Champion:
                menuRounds.SetActive(true);
                menuTeamMode.SetActive(true);
                menuBounties.SetActive(!teamModeEnable);
                GameUtils.SetShadowedText(t_rounds_title, currentWinType == Structures.WinType.Tournament ? "ROUNDS" : "SCORE");
                // The new default is checked against the previous cap, because maxMatch is updated
                // only on the next line; the defaults 3 and 10 fit either cap.
                SelectMatchNum(currentWinType == Structures.WinType.Tournament ? 3 : 10);
                maxMatch = currentWinType == Structures.WinType.Tournament ? 10 : 100;
                iTween.PunchScale(t_winType, Vector2.one*0.2f, 0.3f);
                iTween.PunchScale(t_rounds_title, Vector2.one*0.2f, 0.3f);
                break;

            case Structures.WinType.Cooperative:
            case Structures.WinType.Single:
                menuRounds.SetActive(false);
                menuTeamMode.SetActive(false);
                menuBounties.SetActive(false);
                break;
        }
    }

    public void SelectBounty(bool enable) {
        GameUtils.SetShadowedText(t_bounty, enable ? "Yes" : "No");
        bountyEnable = enable;
        iTween.PunchScale(t_bounty, Vector2.one*0.2f, 0.3f);
    }

    public void SelectTeamMode(bool enable) {
        GameUtils.SetShadowedText(t_teamMode, enable ? "Team Mode" : "Free For All");
        teamModeEnable = enable;

        // Team mode hides the bounty row, and starting a game enables bounties only outside team
        // mode.
        if (teamModeEnable == true) {
            menuBounties.SetActive(false);
        } else {
            menuBounties.SetActive(true);
        }

        iTween.PunchScale(t_teamMode, Vector2.one*0.2f, 0.3f);
    }

    public void SelectEnemies(int enemyNum) {
        // Wraps within 0 to 5, so 6 becomes 0 and -1 becomes 5; 0 is shown as "None".
        if (enemyNum > maxEnemiesNum) {
            enemyNum = 0;
        }
        if (enemyNum < 0) {
            enemyNum = maxEnemiesNum;
        }

        GameUtils.SetShadowedText(t_enemies, enemyNum == 0 ? "None" : enemyNum.ToString());
        enemiesNum = enemyNum;
        iTween.PunchScale(t_enemies, Vector2.one*0.2f, 0.3f);
    }
    #endregion

    #region Update Function
    void Update ()
    {
        // For this int-based enum the hash is its value, so the background eases towards 0.2 units
        // per step: winType sits 0.4 below the start and startBot 0.4 above. Each frame it covers
        // 2% of the remaining distance.
        background.transform.position = Vector3.Lerp(background.transform.position, startBGPosition + Vector3.up*(currentSelection.GetHashCode()*0.2f), 0.02f);
        // The background keeps moving while paused; only input handling stops.
        if (Registry.isPause == true) {
            return;
        }

        for (int i=0; i<4; i++) {
            var player = Rewired.ReInput.players.GetPlayer(i);

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) < -Registry.stickDeadZone && playerCanInput[i] == true) {
                SoundUtils.PlaySound("gui/click1");
                switch(currentSelection) {
                    case SelectionMenu.winType:
                        SelectWinType(currentWinType.Prev());
                        break;

					case SelectionMenu.matchs:
                        // Steps 1 in Tournament and 5 otherwise, then SelectMatchNum wraps the
                        // result into range.
                        matchNumber -= (currentWinType == Structures.WinType.Tournament ? 1 : 5);
                        SelectMatchNum(matchNumber);
						break;
				
					case SelectionMenu.bountyEnable:
						SelectBounty(!bountyEnable);
						break;

                    case SelectionMenu.teamMode:
                        SelectTeamMode(!teamModeEnable);
                        break;
                }
                playerCanInput[i] = false;
            }

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) > Registry.stickDeadZone && playerCanInput[i] == true) {
                SoundUtils.PlaySound("gui/click1");
                switch(currentSelection) {
                    case SelectionMenu.winType:
                        SelectWinType(currentWinType.Next());
                        break;

					case SelectionMenu.matchs:
                        matchNumber += (currentWinType == Structures.WinType.Tournament ? 1 : 5);
                        SelectMatchNum(matchNumber);
						break;
				
					case SelectionMenu.bountyEnable:
						SelectBounty(!bountyEnable);
						break;

                    case SelectionMenu.teamMode:
                        SelectTeamMode(!teamModeEnable);
                        break;
                }
                playerCanInput[i] = false;
            }

            // Pushing up moves to the previous row; the loop keeps stepping until a row with that
            // name is active, so hidden rows are skipped.
            if (player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) > Registry.stickDeadZone && playerCanInput[i] == true) {
                
                SoundUtils.PlaySound("gui/click1");
                var check = false;
                while(!check) {
                    currentSelection = currentSelection.Prev();
                    check = GameObject.Find(currentSelection.ToString()) != null;
                }
                SelectMenu(currentSelection);
                playerCanInput[i] = false;
            }

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) < -Registry.stickDeadZone && playerCanInput[i] == true) {
                SoundUtils.PlaySound("gui/click1");
                var check = false;
                while(!check) {
                    currentSelection = currentSelection.Next();
                    check = GameObject.Find(currentSelection.ToString()) != null;
                }
                SelectMenu(currentSelection);
                playerCanInput[i] = false;
            }


            // Start or Confirm acts only on the startBot row; on other rows these buttons are
            // ignored.
            if (player.GetButtonDown(GamePadAction.Menu.Button.Start) || player.GetButtonDown(GamePadAction.Menu.Button.Confirm)) {
                switch(currentSelection) {
                    case SelectionMenu.startBot:
                        SoundUtils.PlaySound("gui/beep");

                        Registry.useBounty = bountyEnable && !teamModeEnable;
						Registry.tournament = new Structures.TournamentStats();
						Registry.tournament.currentMatch = 1;
                        Registry.tournament.matchs = matchNumber;
                        Registry.tournament.winType = currentWinType;
                        // The four stat slots are allocated with null entries.
                        Registry.tournament.playerMatchStats = new Structures.PlayerMatchStats[4];
                        Registry.tournament.enemies = enemiesNum;
						Registry.tournament.finalMatch = false;
                        Registry.tournament.gameMode = teamModeEnable == false ? Structures.GameMode.FreeForAll : Structures.GameMode.TeamDeathMatch;
	                    
                        Registry.playerShips = null;
                        AnalyticsData.Trace(AnalyticsData.GameDetails.New_Game.ToString() + ":" + Registry.tournament.winType.ToString() + ":" + Registry.tournament.matchs.ToString());
                        
                        GameUtils.ChangeScene("ShipSelector", true, true);
                        enabled = false;
                        break;
                }
            }

            // The latch reopens only when both axes are inside the dead zone, so a diagonal push
            // cannot trigger a second move.
            if (Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal)) < Registry.stickDeadZone &&
                Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveVertical)) < Registry.stickDeadZone) {
                playerCanInput[i] = true;
            }
        }
    }
    #endregion
}
