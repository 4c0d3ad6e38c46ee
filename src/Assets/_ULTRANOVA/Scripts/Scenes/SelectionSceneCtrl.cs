/*
 * Runs the pre-match selection screen for four player panels, each driven by a SelectorPanelCtrl.
 * Every frame, Update reads each player's Rewired input and routes it to that player's panel
 * according to the panel's own state. It also advances a scene-wide state machine. In ShipConfig
 * it waits until every joined panel is ready and a countdown runs out. It may then open the bot
 * popup (BotsConfig), copies the choices into Registry and moves on to Bounty, TeamConfig or
 * AllReady. The team phases gather confirmed teams, then randomize and balance the undecided
 * players before publishing team1 and team2 to Registry.tournament. AllReady plays a staggered
 * take-off, checks the NoExcuse trophy and changes scene by winType; currentTTS is the one
 * countdown timer that every phase reuses.
 */
#pragma warning disable 414
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Rewired;

using UnityEngine;

using Random = UnityEngine.Random;

public class SelectionSceneCtrl : MonoBehaviour
{
    /// <summary>
    /// Scene phases. Start always enters ShipConfig, and Update moves on from there. TeamConfig,
    /// TeamRandomize and TeamOK form the team path, Bounty is the bounty path, and BotsConfig waits
    /// on the add-bots popup. AllReady ends in a scene change.
    /// </summary>
    public enum SelectionSceneState
    {
        TeamConfig,
        TeamRandomize,
        TeamOK,
        ShipConfig,
        BotsConfig,
        Bounty,
        AllReady
    };

    public GameObject RoundGO;
    public SelectorPanelCtrl[] panels;
    public GameObject[] countDown;
    public TextMesh txt_MatchNum;
    public GameObject bountyGO;
    public GameObject teamGO;
    public AddBotsPopupCtrl addBotsWin;

    /// <summary>
    /// Number of bot panels AddBots switches on once the bots popup closes; it is read there only.
    /// </summary>
    public int botsToAdd = 0;
    /// <summary>
    /// Set by AddBots so the bots popup is offered at most once per scene.
    /// </summary>
    private bool botsConfigDone = false;

    /// <summary>
    /// Per-player stick latch: a push acts once and blocks further stick actions until both axes
    /// return inside the dead zone.
    /// </summary>
    private bool[] playerCanInput = new bool[] { true, true, true, true };

    private bool canStart = false;

    private bool selectBountyDone = false;
    private bool selectTeamDone = false;

    /// <summary>
    /// Length in seconds of the ready countdown; currentTTS is reset to this whenever the countdown
    /// is interrupted.
    /// </summary>
    private float timeToStart = 3.0f;
    /// <summary>
    /// Shared countdown. ShipConfig and Bounty run it down from timeToStart, and the phases that
    /// enter AllReady set it to 2.0 for the take-off sequence.
    /// </summary>
    private float currentTTS = 3.0f;
    private bool startSoundDone = false;

    /// <summary>
    /// Count of panels in Ready, BountyReady or TeamReady, recomputed every frame of the ShipConfig
    /// and Bounty phases.
    /// </summary>
    public int playerReady = 0;

    /// <summary>
    /// The random team animation lasts 2.5 s and rerolls undecided panels every 0.1 s, roughly 25
    /// rerolls in all.
    /// </summary>
    private const float totalRandomizeTime = 2.5f;
    private const float totalRandomizeStep = 0.1f;

    /// <summary>
    /// Player numbers on the Orange team (team1) and the Blue team (team2), built during the team
    /// phases and handed to Registry.tournament in TeamOK.
    /// </summary>
    private List<int> team1 = null;
    private List<int> team2 = null;

    private float currentRandomizeTime = 0.0f;
    private float currentRandomizeStep = 0.0f;

    public SelectionSceneState state;

    /// <summary>
    /// Restores the panels from the previous match's Registry.playerShips and puts the scene in
    /// ShipConfig. Bots are given random picks and marked ready at once, while humans return to
    /// ship choice with their previous hull.
    /// </summary>
    void Start()
    {
        // Time scale and 2D gravity are global and persist across scenes, so they are reset here
        // to normal speed and zero gravity.
        Time.timeScale = 1.0f;
        Physics2D.gravity = Vector2.zero;

        SoundUtils.PlayMusic("selezione");

        // With no match running (currentMatch 0), SimulateData builds a fixed tournament so the
        // scene can run.
        if (Registry.tournament.currentMatch == 0)
            SimulateData();

        state = SelectionSceneState.ShipConfig;
        teamGO.SetActive(false);

        if (Registry.playerShips != null)
        {
            for (int i = 0; i < Registry.playerShips.Length; ++i)
            {
                if (Registry.playerShips[i] != null)
                {
                    // Team lists hold 1-based player numbers, so panel i is looked up as i + 1.
                    // Any joined panel not in team1 is given Blue.
                    if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch)
                    {
                        panels[i].teamID = Registry.tournament.team1.Contains(i + 1) ? Structures.TeamEnum.Orange : Structures.TeamEnum.Blue;
                    }
                        
                    if (Registry.playerShips[i].isBot)
                    {
                        panels[i].isBot = true;
                        panels[i].SwitchedOn();
                        panels[i].SwitchShip(Structures.GetRandomAvailableHull());
                        panels[i].SwitchCannon(Structures.GetRandomAvailableCannonForBots());
                        panels[i].SwitchReady();
                    }
                    else
                    {
                        panels[i].SwitchedOn();
                        panels[i].SwitchShip(Registry.playerShips[i].hullType);
                    }
                }
            }
        }

        HideCountDown();
        bountyGO.SetActive(false);
        canStart = false;

        txt_MatchNum.text = Registry.tournament.currentMatch.ToString();
        // The round number is only shown for Champion and Tournament win types.
        RoundGO.SetActive((Registry.tournament.winType == Structures.WinType.Champion || Registry.tournament.winType == Structures.WinType.Tournament));
    }

    public void HideCountDown()
    {
        for (int i = 0; i < 4; ++i)
            countDown[i].SetActive(false);
    }

    /// <summary>
    /// Expects index 0 to 3, since countDown must hold at least four entries for HideCountDown.
    /// </summary>
    public void ShowCountDown(int index)
    {
        HideCountDown();
        countDown[index].SetActive(true);
    }

    /// <summary>
    /// Replaces Registry.tournament with a match-1, 20-match Champion team-deathmatch setup and
    /// turns bounty off.
    /// </summary>
    void SimulateData()
    {
        Debug.Log("SIMULATE DATA");
        Registry.tournament = new Structures.TournamentStats();
        Registry.tournament.currentMatch = 1;
        Registry.tournament.enemies = 0;
        Registry.tournament.finalMatch = false;
        Registry.useBounty = false;
        Registry.tournament.matchs = 20;
        Registry.tournament.winType = Structures.WinType.Champion;
        Registry.tournament.gameMode = Structures.GameMode.TeamDeathMatch;
    }

    int GetPlayerJoined()
    {
        int count = 0;

        for (int i = 0; i < 4; ++i)
            if (panels[i].state != SelectorPanelCtrl.SelectionState.Off)
                count++;

        return count;
    }

    /// <summary>
    /// In Single mode only one player may join. Off panels show their join button only while nobody
    /// has joined yet.
    /// </summary>
    void CheckJoinable()
    {
        if (Registry.tournament.winType == Structures.WinType.Single)
        {
            for (int i = 0; i < 4; ++i)
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Off)
                    panels[i].joinButton.SetActive(GetPlayerJoined() < 1);
        }
    }

    /// <summary>
    /// For each requested bot, the inner loop takes the lowest-index panel still Off, fills it with
    /// a random hull and bot cannon, marks it ready and breaks. If no panel is Off, that pass adds
    /// nothing.
    /// </summary>
    void AddBots()
    {
        botsConfigDone = true;

        for (int j = 0; j < botsToAdd; ++j)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Off)
                {
                    panels[i].SwitchedOn();
                    Structures.ShipHulls hull = Structures.GetRandomAvailableHull();
                    panels[i].SwitchShip(hull);
                    panels[i].SwitchCannon(Structures.GetRandomAvailableCannonForBots());
                    panels[i].isBot = true;
                    panels[i].SwitchReady();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rolls ten random hulls at 0.1 s intervals, about one second in all. It then finishes exactly
    /// like a confirmed ship pick: voice line, ship faded to 0.25, and the previous match's cannon
    /// restored after match 1, or none on match 1.
    /// </summary>
    IEnumerator RandomShip(int playerIndex)
    {
        int rollCount = 10;
        float time = 0.1f;
        int currentRoll = 0;

        while (currentRoll < rollCount)
        {
            yield return new WaitForSeconds(time);
            panels[playerIndex].ChangeShip(Structures.GetRandomAvailableHull());
            currentRoll++;
        }

        SoundUtils.PlayVoice(panels[playerIndex].shipType.ToString());
        iTween.FadeTo(panels[playerIndex].currentShip, 0.25f, 0.5f);

        if (Registry.tournament.currentMatch > 1)
            panels[playerIndex].SwitchCannon(Registry.playerShips[playerIndex].cannonType);
        else
            panels[playerIndex].SwitchCannon(null);

        yield return null;
    }

    /// <summary>
    /// Rolls ten random cannons at 0.1 s intervals, then finishes like a confirmed cannon pick by
    /// restoring full opacity and marking the panel ready.
    /// </summary>
    IEnumerator RandomCannon(int playerIndex)
    {
        int rollCount = 10;
        float time = 0.1f;
        int currentRoll = 0;

        while (currentRoll < rollCount)
        {
            yield return new WaitForSeconds(time);
            panels[playerIndex].ChangeCannon(Structures.GetRandomAvailableCannon());
            currentRoll++;
        }

        SoundUtils.PlayVoice(panels[playerIndex].cannonType.ToString());
        iTween.FadeTo(panels[playerIndex].currentShip, 1f, 0.5f);
        panels[playerIndex].SwitchReady();

        yield return null;
    }

    void Update()
    {
        // While paused, nothing runs, so the countdowns and the randomize timer freeze.
        if (Registry.isPause)
            return;

        // While the bots popup is open, all panel input is skipped. When it reports Close, the
        // bots are added and ShipConfig resumes, and the countdown then finishes on the following
        // frames.
        if (state == SelectionSceneState.BotsConfig)
        {
            if (addBotsWin.state == AddBotsPopupCtrl.BotsWinStates.Close)
            {
                AddBots();
                state = SelectionSceneState.ShipConfig;
            }
            return;
        }

        CheckJoinable();

        for (int i = 0; i < 4; ++i)
        {
            Player player = ReInput.players.GetPlayer(i);
            // On match 1, every panel is made visible, including those not yet joined, so each can
            // show its join hint.
            if (Registry.tournament.currentMatch == 1 && !panels[i].gameObject.activeSelf)
            {
                panels[i].gameObject.SetActive(true);
                panels[i].UpdateHintButton();
            }

            // Bots make no choices of their own. They confirm whatever team they hold, and in
            // Bounty they pass their own index i as the bounty target.
            if (panels[i].isBot)
            {
                switch (state)
                {
                    case SelectionSceneState.TeamConfig:
                        if (panels[i].state == SelectorPanelCtrl.SelectionState.Team)
                            panels[i].ConfirmTeam();
                        break;

                    case SelectionSceneState.Bounty:
                        if (panels[i].state == SelectorPanelCtrl.SelectionState.Bounty)
                            panels[i].placeBounty(i);
                        break;
                }
            }

            // Buttons act only in ShipConfig and TeamConfig and only for human panels. Each branch
            // checks the panel's own state, so one press advances a panel by one step.
            if (state == SelectionSceneState.ShipConfig || state == SelectionSceneState.TeamConfig)
            {
                if (!panels[i].isBot && player.GetButtonDown(GamePadAction.Menu.Button.Confirm))
                {
                    // Joining is allowed only on match 1, and in Single mode only while nobody has
                    // joined. A ship or cannon can be confirmed only if GameProgression reports it
                    // unlocked.
                    if (panels[i].state == SelectorPanelCtrl.SelectionState.Off && Registry.tournament.currentMatch == 1 && (GetPlayerJoined() < 1 || Registry.tournament.winType != Structures.WinType.Single))
                    {
                        panels[i].gameObject.SetActive(true);
                        panels[i].SwitchOn();
                        SoundUtils.PlaySound("gui/open",false);
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Ship && GameProgression.IsUnlocked(panels[i].shipType))
                    {
                        SoundUtils.PlayVoice(panels[i].shipType.ToString());
                        iTween.FadeTo(panels[i].currentShip, 0.25f, 0.5f);

                        if (Registry.tournament.currentMatch > 1)
                            panels[i].SwitchCannon(Registry.playerShips[i].cannonType);
                        else
                            panels[i].SwitchCannon(null);

                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Cannon && GameProgression.IsUnlocked(panels[i].cannonType))
                    {
                        SoundUtils.PlayVoice(panels[i].cannonType.ToString());
                        iTween.FadeTo(panels[i].currentShip, 1, 0.5f);
                        panels[i].SwitchReady();
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Team)
                    {

                        SoundUtils.PlayVoice(panels[i].teamID == Structures.TeamEnum.Orange ? "UltraNova" : panels[i].teamID == Structures.TeamEnum.Blue ? "HiddenComet" : "Random" );
                        panels[i].ConfirmTeam();
                    }
                }

                if (!panels[i].isBot && player.GetButtonDown(GamePadAction.Menu.Button.Random))
                {
                    // Setting the state to Randomize before the coroutine starts keeps the
                    // confirm, random and back branches from acting on this panel while it rolls.
                    if (panels[i].state == SelectorPanelCtrl.SelectionState.Ship)
                    {
                        panels[i].state = SelectorPanelCtrl.SelectionState.Randomize;
                        StartCoroutine("RandomShip", i);
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Cannon)
                    {
                        panels[i].state = SelectorPanelCtrl.SelectionState.Randomize;
                        StartCoroutine("RandomCannon", i);
                    }
                }
                       
                // Back undoes one step. From Ready it returns to cannon, from Cannon to ship, and
                // from TeamConfirmed to team choice. From Ship it leaves the game, and from Off it
                // returns to the main menu, but both of those only on match 1; disabling this
                // component stops Update from running again after the scene change.
                if (!panels[i].isBot && player.GetButtonDown(GamePadAction.Menu.Button.Back))
                {
                    if (panels[i].state == SelectorPanelCtrl.SelectionState.Off && Registry.tournament.currentMatch == 1)
                    { 
                        GameUtils.ChangeScene("MainMenu");
                        this.enabled = false;
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Ship && Registry.tournament.currentMatch == 1)
                    {
                        SoundUtils.PlaySound("gui/close", false);
                        panels[i].SwitchOff();
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Cannon)
                    {
                        panels[i].SwitchShip();
                        iTween.FadeTo(panels[i].currentShip, 1, 0.5f);
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.Ready)
                    {
                        panels[i].SwitchCannon();
                        iTween.FadeTo(panels[i].currentShip, 0.25f, 0.5f);
                        iTween.FadeTo(panels[i].currentCannon, 1, 0.5f);
                    }
                    else if (panels[i].state == SelectorPanelCtrl.SelectionState.TeamConfirmed)
                        panels[i].SwitchTeam();
                }
            }

            // Stick input runs for every panel, bots included, in any phase but BotsConfig. Left
            // and right cycle ships, cannons or teams. In Bounty the four directions pick a target
            // index: left 3, right 1, negative vertical 2, positive vertical 0. Each target works
            // only while its button B1 to B4 is active.
            if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) < -Registry.stickDeadZone && playerCanInput[i])
            {
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Ship)
                    panels[i].NextShip(true);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Cannon)
                    panels[i].NextCannon(true);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Bounty && panels[i].B4.activeInHierarchy)
                    panels[i].placeBounty(3);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Team)
                    panels[i].NextTeam(true);

                playerCanInput[i] = false;
            }

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) > Registry.stickDeadZone && playerCanInput[i])
            {
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Ship)
                    panels[i].NextShip(false);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Cannon)
                    panels[i].NextCannon(false);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Bounty && panels[i].B2.activeInHierarchy)
                    panels[i].placeBounty(1);
                else if (panels[i].state == SelectorPanelCtrl.SelectionState.Team)
                    panels[i].NextTeam(false);

                playerCanInput[i] = false;
            }

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) < -Registry.stickDeadZone && playerCanInput[i])
            {
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Bounty && panels[i].B3.activeInHierarchy)
                    panels[i].placeBounty(2);

                playerCanInput[i] = false;
            }

            if (player.GetAxis(GamePadAction.Menu.Axis.MoveVertical) > Registry.stickDeadZone && playerCanInput[i])
            {
                if (panels[i].state == SelectorPanelCtrl.SelectionState.Bounty && panels[i].B1.activeInHierarchy)
                    panels[i].placeBounty(0);

                playerCanInput[i] = false;	
            }

            // Re-arms the latch only when both axes are back inside the dead zone, so a diagonal
            // or held push fires once.
            if (Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal)) < Registry.stickDeadZone && Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveVertical)) < Registry.stickDeadZone)
                playerCanInput[i] = true;
        }

        // Waits until every panel is either TeamConfirmed or Off, then sorts Orange into team1 and
        // Blue into team2 and flags RandomTeam panels for randomizing.
        if (state == SelectionSceneState.TeamConfig)
        {
            bool playersSelected = true;

            for (int i = 0; i < panels.Length; ++i)
            {
                if (panels[i].state != SelectorPanelCtrl.SelectionState.TeamConfirmed && panels[i].state != SelectorPanelCtrl.SelectionState.Off)
                {
                    playersSelected = false;
                    break;
                }
            }

            if (playersSelected)
            {
                team1 = new List<int>();
                team2 = new List<int>();

                bool hasRandom = false;

                foreach (SelectorPanelCtrl p in panels)
                {
                    if (p.state != SelectorPanelCtrl.SelectionState.Off)
                    {
                        switch (p.teamID)
                        {
                            case Structures.TeamEnum.Blue:
                                team2.Add((int)p.playerNumber);
                                p.randomizeThis = false;
                                break;

                            case Structures.TeamEnum.Orange:
                                team1.Add((int)p.playerNumber);
                                p.randomizeThis = false;
                                break;

                            case Structures.TeamEnum.RandomTeam:
                                hasRandom = true;
                                p.randomizeThis = true;
                                break;
                        }
                    }
                }


                // When neither team has anyone yet, either all joined players chose random or
                // nobody joined, so the randomize phase starts. The branch below may set the same
                // state again.
                if (team1.Count == 0 && team2.Count == 0)
                {
                    currentRandomizeTime = totalRandomizeTime;
                    state = SelectionSceneState.TeamRandomize;
                }

                // If one side is empty and nobody chose random, every joined panel is switched to
                // RandomTeam and the state stays TeamConfig, so the collection above runs again.
                // For example, three players all on Orange give team1 = [1,2,3] and an empty
                // team2, so all three are sent to random.
                if ((team1.Count == 0 || team2.Count == 0) && !hasRandom)
                {
                    foreach (SelectorPanelCtrl p in panels)
                        if (p.state != SelectorPanelCtrl.SelectionState.Off)
                            p.ChangeTeam(Structures.TeamEnum.RandomTeam);
                }
                else if (hasRandom)
                {
                    currentRandomizeTime = totalRandomizeTime;
                    state = SelectionSceneState.TeamRandomize;
                }
                else
                {
                    state = SelectionSceneState.TeamOK;
                }
            }
        }
        else if (state == SelectionSceneState.TeamRandomize)
        {
            // During the 2.5 s animation, each undecided panel rerolls its shown team whenever the
            // 0.1 s step timer runs out. These rerolls are only visual, since the real assignment
            // happens when the time is up.
            if (currentRandomizeTime > 0)
            {
                currentRandomizeTime -= Time.deltaTime;
                if (currentRandomizeStep > 0)
                    currentRandomizeStep -= Time.deltaTime;
                else
                {
                    foreach (SelectorPanelCtrl p in panels)
                    {
                        if (p.randomizeThis && p.state != SelectorPanelCtrl.SelectionState.Off)
                        {
                            p.ChangeTeam(p.teamID.RandomElement<Structures.TeamEnum>());
                        }
                    }

                    currentRandomizeStep = totalRandomizeStep;
                }

            }
            else
            {
                // Undecided panels are shuffled, then each joins the smaller team, with a coin
                // flip on a tie. For example, with team1 = [1] and team2 empty, two random players
                // go first to Blue, making it 1-1, then to whichever side the flip picks.
                List<int> indexes = new List<int>();

                for (int i = 0; i < panels.Length; ++i)
                {
                    if (panels[i].randomizeThis && panels[i].state != SelectorPanelCtrl.SelectionState.Off)
                    {
                        indexes.Add(i);
                    }
                }

                indexes.Shuffle<int>();

                foreach (int i in indexes)
                {
                    if (team1.Count < team2.Count)
                    {
                        team1.Add((int)panels[i].playerNumber);
                        panels[i].ChangeTeam(Structures.TeamEnum.Orange);
                    }
                    else if (team1.Count > team2.Count)
                    {
                        team2.Add((int)panels[i].playerNumber);
                        panels[i].ChangeTeam(Structures.TeamEnum.Blue);
                    }
                    else
                    {
                        // Random.Range with int arguments excludes the upper bound, so this
                        // returns 1 or 2 with equal odds.
                        if (UnityEngine.Random.Range(1, 3) == 1)
                        {
                            team1.Add((int)panels[i].playerNumber);
                            panels[i].ChangeTeam(Structures.TeamEnum.Orange);
                        }
                        else
                        {
                            team2.Add((int)panels[i].playerNumber);
                            panels[i].ChangeTeam(Structures.TeamEnum.Blue);
                        }
                    }
                }

                state = SelectionSceneState.TeamOK;
            }
        }
        else if (state == SelectionSceneState.TeamOK)
        {
            // Publishes the final team lists and marks every joined panel team-ready. AllReady
            // then begins with a 2 s take-off countdown.
            Registry.tournament.team1 = team1;
            Registry.tournament.team2 = team2;

            for (int i = 0; i < panels.Length; ++i)
            {
                if (panels[i].state != SelectorPanelCtrl.SelectionState.Off)
                {
                    panels[i].SwitchTeamReady();
                }
            }

            currentTTS = 2.0f;
            state = SelectionSceneState.AllReady;
        }
        else if (state == SelectionSceneState.Bounty || state == SelectionSceneState.ShipConfig)
        {
            // canStart stays true only if every panel is Off or in one of the ready states. Any
            // panel still choosing cancels the countdown and resets it to timeToStart.
            canStart = true;
            playerReady = 0;

            foreach (SelectorPanelCtrl p in panels)
            {
                if (p.state != SelectorPanelCtrl.SelectionState.BountyReady && p.state != SelectorPanelCtrl.SelectionState.TeamReady && p.state != SelectorPanelCtrl.SelectionState.Ready && p.state != SelectorPanelCtrl.SelectionState.Off)
                {
                    canStart = false;
                    break;
                }
                else if (p.state == SelectorPanelCtrl.SelectionState.Ready || p.state == SelectorPanelCtrl.SelectionState.BountyReady || p.state == SelectorPanelCtrl.SelectionState.TeamReady)
                {
                    playerReady++;
                }
            }

            if (canStart)
            {
                // Both branches of the winType test compare against 0, so the countdown needs at
                // least one ready panel.
                if (playerReady > (Registry.tournament.winType == Structures.WinType.Single ? 0 : 0))
                {
                    currentTTS -= Time.deltaTime;

                    bountyGO.SetActive(false);

                    // CeilToInt picks the digit: 2.4 s left shows countDown[3] and 0.6 s shows
                    // countDown[1]. Once the time reaches zero, it shows countDown[0].
                    ShowCountDown(Mathf.CeilToInt(currentTTS));

                    if (currentTTS <= 0.0f)
                    {
                        // On match 1 with fewer than four ready panels, the bots popup opens once
                        // before continuing. The return leaves currentTTS at or below zero, so the
                        // countdown completes right after the bots are added.
                        if (!botsConfigDone && Registry.tournament.currentMatch == 1 && playerReady < 4)
                        {
                            addBotsWin.OpenWin();
                            state = SelectionSceneState.BotsConfig;
                            HideCountDown();
                            return;
                        }

                        // Rebuilds the ship list from scratch. Only Ready and BountyReady panels
                        // get an entry, so the other slots stay null; that null is what Start and
                        // the match-stats loop below check.
                        Registry.playerShips = new Structures.ShipPref[4];
                        Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];

                        for (int i = 0; i < 4; ++i)
                        {
                            if (panels[i].state == SelectorPanelCtrl.SelectionState.Ready || panels[i].state == SelectorPanelCtrl.SelectionState.BountyReady)
                            {
                                Registry.playerShips[i] = new Structures.ShipPref(panels[i].shipType, panels[i].cannonType, panels[i].isBot);
                                Registry.lastMatchPlayersStats[i] = new Structures.PlayerStats();
                                Registry.lastMatchPlayersStats[i].bountedPlayer = panels[i].bountedPlayer;
                            }
                        }

                        // With two or fewer ready players, or outside a competitive match, bounty
                        // is turned off and the mode becomes FreeForAll, which also skips the team
                        // phase. For example, two players in a TeamDeathMatch tournament go
                        // straight to AllReady.
                        if (playerReady <= 2 || !Registry.isCompetitiveMatch)
                        {
                            Registry.useBounty = false;
                            Registry.tournament.gameMode = Structures.GameMode.FreeForAll;
                        }

                        // Only the first pass out of ShipConfig picks the next phase. A later
                        // countdown in Bounty keeps that state and reaches the BountyReady check
                        // below.
                        if (state == SelectionSceneState.ShipConfig)
                        {
                            if (Registry.useBounty)
                                state = SelectionSceneState.Bounty;
                            else if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && Registry.tournament.currentMatch == 1)
                                state = SelectionSceneState.TeamConfig;
                        }

                        // Fresh per-player tournament stats are created only on match 1, for every
                        // slot that now has a ship.
                        if (Registry.tournament.currentMatch == 1)
                        {
                            for (int i = 0; i < Registry.playerShips.Length; ++i)
                            {
                                if (Registry.playerShips[i] != null)
                                {
                                    Registry.tournament.playerMatchStats[i] = new Structures.PlayerMatchStats();
                                    Registry.tournament.playerMatchStats[i].Init();
                                }
                            }
                        }

                        // First pass: the voice plays once and each Ready panel moves to bounty
                        // placement. Its target buttons are shown only for joined slots. A panel
                        // already in BountyReady means everyone has placed a bounty, so the scene
                        // goes to AllReady.
                        if (Registry.useBounty)
                        {
                            if (!selectBountyDone)
                            {
                                SoundUtils.PlayVoice("PlaceBounty");
                                selectBountyDone = true;
                            }

                            for (int i = 0; i < 4; ++i)
                            {
                                if (panels[i].state == SelectorPanelCtrl.SelectionState.Ready)
                                {
                                    bountyGO.SetActive(true);
                                    panels[i].SwitchBounty();
                                    panels[i].B1.SetActive(!(panels[0].state == SelectorPanelCtrl.SelectionState.Off));
                                    panels[i].B2.SetActive(!(panels[1].state == SelectorPanelCtrl.SelectionState.Off));
                                    panels[i].B3.SetActive(!(panels[2].state == SelectorPanelCtrl.SelectionState.Off));
                                    panels[i].B4.SetActive(!(panels[3].state == SelectorPanelCtrl.SelectionState.Off));
                                }
                                else if (panels[i].state == SelectorPanelCtrl.SelectionState.BountyReady)
                                {
                                    currentTTS = 2.0f;
                                    state = SelectionSceneState.AllReady;
                                    break;
                                }

                                // Join buttons are hidden on empty panels so nobody joins once the
                                // bounty or team phase has begun.
                                if (panels[i].state == SelectorPanelCtrl.SelectionState.Off)
                                {
                                    panels[i].joinButton.SetActive(false);
                                }
                            }
                        }
                        else if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && Registry.tournament.currentMatch == 1)
                        {

                            // Same pattern as the bounty block. Ready panels move to team choice
                            // and the scene state is already TeamConfig, so the team logic above
                            // takes over on the next frame.
                            if (!selectTeamDone)
                            {
                                SoundUtils.PlayVoice("TeamSelect");
                                selectTeamDone = true;
                            }
                            for (int i = 0; i < 4; ++i)
                            {
                                if (panels[i].state == SelectorPanelCtrl.SelectionState.Ready)
                                {
                                    teamGO.SetActive(true);
                                    HideCountDown();
                                    panels[i].SwitchTeam();
                                }
                                else if (panels[i].state == SelectorPanelCtrl.SelectionState.TeamReady)
                                {
                                    currentTTS = 2.0f;
                                    state = SelectionSceneState.AllReady;
                                    break;
                                }

                                if (panels[i].state == SelectorPanelCtrl.SelectionState.Off)
                                {
                                    panels[i].joinButton.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            currentTTS = 2.0f;
                            state = SelectionSceneState.AllReady;
                        }
                    }
                }
                else
                {
                    // A countdown that is interrupted restarts from the full timeToStart.
                    HideCountDown();
                    currentTTS = timeToStart;
                }              
            }
            else
            {
                HideCountDown();
                currentTTS = timeToStart;
            }
        }
        else if (state == SelectionSceneState.AllReady)
        {
            // The hint buttons, team and bounty banners and countdown digits are hidden every
            // frame while the take-off plays.
            foreach (SelectorPanelCtrl p in panels)
            {
                p.hintButton1.SetActive(false);
                p.hintButton2.SetActive(false);
                p.hintButton3.SetActive(false);
                p.hintButton4.SetActive(false);
            }

            teamGO.SetActive(false);
            bountyGO.SetActive(false);
            HideCountDown();

            if (currentTTS > 0.0f)
            {
                currentTTS -= Time.deltaTime;

                // The engine sound fires once, as soon as the remaining time drops below 2 s. The
                // panels then take off one after another, in the order 0, 3, 1, 2, at 1.5, 1.3,
                // 1.1 and 0.9 s; the takeOff flag stops each panel from taking off twice.
                if (currentTTS < 2.0f && !startSoundDone)
                {
                    SoundUtils.PlaySound("motori/start3.1",false);
                    startSoundDone = true;
                }


                if (currentTTS < 1.5f && panels[0].state != SelectorPanelCtrl.SelectionState.Off && !panels[0].takeOff)
                    panels[0].TakeOffShip();

                if (currentTTS < 1.3f && panels[3].state != SelectorPanelCtrl.SelectionState.Off && !panels[3].takeOff)
                    panels[3].TakeOffShip();

                if (currentTTS < 1.1f && panels[1].state != SelectorPanelCtrl.SelectionState.Off && !panels[1].takeOff)
                    panels[1].TakeOffShip();

                if (currentTTS < 0.9f && panels[2].state != SelectorPanelCtrl.SelectionState.Off && !panels[2].takeOff)
                    panels[2].TakeOffShip();

            }
            else
            {
                // The NoExcuse trophy progresses when every joined panel has the same hull and
                // cannon. The first joined panel's pair is the reference, with None meaning not
                // yet set, and the registered trophy users are reset to just the joined players.
                bool equalShip = true;
                Structures.ShipHulls hull = Structures.ShipHulls.None;
                Structures.ShipCannons cannon = Structures.ShipCannons.None;
                
                //Check for no-excuse trophy
                Trophies.Instance.RemoveAllUsers();
                foreach(var p in panels)
                {
                    if(p.state!=SelectorPanelCtrl.SelectionState.Off)
                    {
                        Trophies.Instance.AddUser(p.playerNumber);
                        if (hull == Structures.ShipHulls.None)
                        {
                            hull = p.shipType;
                            cannon = p.cannonType;
                        }
                        else if (hull != p.shipType || cannon != p.cannonType)
                        {
                            equalShip = false;
                        }
                    }
                }

                if(equalShip)
                {
                    Trophies.Instance.IncrementTrophyProgression(Trophy.NoExcuse, 1);
                }

                // Tournament, Champion and Gladiator go to the Map scene, while Cooperative and
                // Single go to Rules. Disabling this component stops this branch from running
                // again.
                switch (Registry.tournament.winType)
                {
                    case Structures.WinType.Tournament:
                    case Structures.WinType.Champion:
                    case Structures.WinType.Gladiator:
                        GameUtils.ChangeScene("Map");
                        this.enabled = false;
                        break;
                    case Structures.WinType.Cooperative:
                    case Structures.WinType.Single:
                        GameUtils.ChangeScene("Rules");
                        this.enabled = false;
                        break;
                }
            }
        }
    }
}
