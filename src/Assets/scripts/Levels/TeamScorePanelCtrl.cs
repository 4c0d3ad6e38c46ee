/*
 * Runs one team's end-of-tournament score panel. Awake finds three pilot slots and their child
 * texts and badges by name, then hides them all. Init fills the slots from the team's roster, and
 * ShowWins, ShowKills and repeated ShowAchievements calls then reveal each scoring category in
 * turn. Each reveal adds to per-slot totals and to targetScore, and after each increase it calls
 * the scene controller's UpdateCurrentMaxScore. Update eases a score bar toward targetScore /
 * maxScore every frame. Slot i is the i-th player ID of the roster: team1 for Orange, team2 for
 * any other team.
 */
using UnityEngine;
using Rewired;
using static Structures;

public class TeamScorePanelCtrl : MonoBehaviour
{

    /// <summary>
    /// Within this class only Off, Open and Ready are ever assigned, by Awake, Init and Close.
    /// </summary>
    public enum TeamScorePanelStates
    {
        Off,
        Open,
        AchievementsShowed,
        WinnerShowed,
        Ready
    }

    /// <summary>
    /// Orange picks Registry.tournament.team1; every other value picks team2.
    /// </summary>
    public TeamEnum teamID;

    /*
     * Participant Pilots
     */
    PilotAvatarManager[] pilots;
    /// <summary>
    /// Indexed by slot like pilots; all per-slot arrays hold exactly three entries, so a roster
    /// longer than three overflows them.
    /// </summary>
    SpriteRenderer[] playerPlaceHolders;
 
    GameObject[] winsText;
    GameObject[] killsText;
    GameObject[] achievementsText;
    GameObject[] TotalsText;

    /// <summary>
    /// Nothing here resets these after Awake, so every Show call keeps adding to them.
    /// </summary>
    float[] slotTotalScore;
    float[] slotAchivementsScore;

    GameObject finalTotalText;
    GameObject scoreCircle;

    GameObject badgeWins;
    GameObject badgeKills;
    GameObject badgeAchievements;
    public TeamScorePanelStates state;
    public GameObject closeButton;
    public GameObject readyGO;
    GameObject scoreBar;
    /// <summary>
    /// relativeScore is the target fraction of maxScore; currentRelativeScore is the eased value
    /// actually drawn.
    /// </summary>
    float relativeScore;
    float currentRelativeScore;

    /// <summary>
    /// Not assigned in this class. In Update, a zero maxScore with zero targetScore gives NaN,
    /// which the &gt; 0 check turns into 0.
    /// </summary>
    public float maxScore;
    public float targetScore;

    TeamScoreSceneCtrl sceneCtrl;

    void Awake()
    {
        // Camera.main must carry a TeamScoreSceneCtrl, which is told to refresh after every score
        // increase.
        sceneCtrl = Camera.main.GetComponent<TeamScoreSceneCtrl>();
        slotTotalScore = new float[3];
        slotAchivementsScore = new float[3];
        // The lookups must run before HideAllthings, which deactivates the objects they cache.
        GetPilots();
        GetAllTexts();
        GetPlayerPH();
        GetAdditionalGraphics();
        HideAllthings();

        state = TeamScorePanelStates.Off;
    }


    void GetPilots()
    {
        pilots = new PilotAvatarManager[3];
        for (int i = 0; i < 3; i++)
        {
            // Children must be named pilot1 to pilot3; a missing child leaves FindChild returning
            // null and throws on GetComponent.
            pilots[i] = gameObject.transform.FindChild("pilot" + (i + 1)).GetComponent<PilotAvatarManager>();
        }
    }

    /// <summary>
    /// Applies to all three slots, including ones Init left hidden.
    /// </summary>
    public void ChangePilotsExpression(PilotAvatarManager.Expression expression)
    {
        foreach (PilotAvatarManager pilot in pilots)
        {
            iTween.PunchScale(pilot.gameObject, Vector3.up * -2, 0.5f);
            pilot.ShowExpression(expression);
        }
    }

    void GetPlayerPH()
    {
        playerPlaceHolders = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            playerPlaceHolders[i] = gameObject.transform.FindChild("playerSlot" + (i + 1)).GetComponent<SpriteRenderer>();
        }
    }

    void GetAllTexts()
    {
        winsText = new GameObject[3];
        killsText = new GameObject[3];
        achievementsText = new GameObject[3];
        TotalsText = new GameObject[3];

        for (int i = 0; i < 3; i++)
        {
            winsText[i] = gameObject.transform.FindChild("t_Slot" + (i + 1) + "_Wins").gameObject;
            killsText[i] = gameObject.transform.FindChild("t_Slot" + (i + 1) + "_Kills").gameObject;
            achievementsText[i] = gameObject.transform.FindChild("t_Slot" + (i + 1) + "_Achievements").gameObject;
            TotalsText[i] = gameObject.transform.FindChild("t_Slot" + (i + 1) + "_Total").gameObject;
        }

        finalTotalText = gameObject.transform.FindChild("t_Score").gameObject;

    }

    void GetAdditionalGraphics()
    {
        scoreCircle = gameObject.transform.FindChild("scoreCircle").gameObject;
        badgeWins = gameObject.transform.FindChild("badgeWins").gameObject;
        badgeKills = gameObject.transform.FindChild("badgeKills").gameObject;
        badgeAchievements = gameObject.transform.FindChild("badgeAchievements").gameObject;
        scoreBar = gameObject.transform.FindChild("ScoreBar").gameObject;
        closeButton = gameObject.transform.FindChild("closeButton").gameObject;
        readyGO = gameObject.transform.FindChild("ready").gameObject;
    }


    /// <summary>
    /// Player IDs are 1-based, hence playerID - 1 into playerShips. A roster with fewer than three
    /// IDs leaves the remaining slots hidden.
    /// </summary>
    public void Init()
    {
        state = TeamScorePanelStates.Open;
        int i = 0;
        foreach (int playerID in (teamID == Structures.TeamEnum.Orange ? Registry.tournament.team1 : Registry.tournament.team2))
        {
            pilots[i].gameObject.SetActive(true);
            pilots[i].isBot = Registry.playerShips[playerID - 1].isBot;
            pilots[i].InitPlayer(playerID);
            pilots[i].ShowExpression(PilotAvatarManager.Expression.neutro);
            playerPlaceHolders[i].gameObject.SetActive(true);
            // Example: bot player 2 loads "players/player2_image_bot_" followed by
            // Registry.botSkill; a human loads "players/player2_image".
            playerPlaceHolders[i].sprite = Resources.Load("players/player" + playerID + "_image" + (pilots[i].isBot ? "_bot_" + Registry.botSkill : string.Empty), typeof(Sprite)) as Sprite;
            // Reads a static Registry field by name, e.g. color02 for player 2, so a field must
            // exist for every player ID.
            playerPlaceHolders[i].color = (Color)typeof(Registry).GetField("color0" + playerID).GetValue(null);
            i++;
        }
    }


    /// <summary>
    /// scoreBar is not hidden here, so Update draws the bar while the panel is Off.
    /// </summary>
    void HideAllthings()
    {
        for (int i = 0; i < 3; i++)
        {
            pilots[i].gameObject.SetActive(false);
            winsText[i].gameObject.SetActive(false);
            killsText[i].gameObject.SetActive(false);
            achievementsText[i].gameObject.SetActive(false);
            TotalsText[i].gameObject.SetActive(false);
            playerPlaceHolders[i].gameObject.SetActive(false);
        }

        finalTotalText.gameObject.SetActive(false);
        scoreCircle.gameObject.SetActive(false);
        badgeWins.gameObject.SetActive(false);
        badgeKills.gameObject.SetActive(false);
        badgeAchievements.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(false);
        readyGO.gameObject.SetActive(false);
    }


    /// <summary>
    /// Punch runs 0.7 s; callers pass false when a ScaleFrom is already animating the same object.
    /// </summary>
    void UpdateSlotTotalScore(int slot, bool punch = true)
    {
        TotalsText[slot].gameObject.SetActive(true);
        GameUtils.SetShadowedText(TotalsText[slot], slotTotalScore[slot].ToString());
        if (punch)
        {
            float time = 0.4f;
            iTween.PunchScale(TotalsText[slot], (Vector2.one * 0.3f), time + 0.3f);
        }
    }

    void UpdateTotalScore(bool punch = true)
    {
        finalTotalText.gameObject.SetActive(true);
        scoreCircle.gameObject.SetActive(true);
        GameUtils.SetShadowedText(finalTotalText, targetScore.ToString());
        if (punch)
        {
            float time = 0.4f;
            iTween.PunchScale(finalTotalText, (Vector2.one * 0.3f), time + 0.3f);
            iTween.PunchScale(scoreCircle, (Vector2.one * 0.3f), time + 0.3f);
        }
    }
    void UpdateSlotAchivementesScore(int slot, bool punch = true)
    {
        achievementsText[slot].gameObject.SetActive(true);
        GameUtils.SetShadowedText(achievementsText[slot], slotAchivementsScore[slot].ToString());
        if (punch)
        {
            float time = 0.4f;
            iTween.PunchScale(achievementsText[slot], (Vector2.one * 0.3f), time + 0.3f);
        }
    }


    /// <summary>
    /// Each slot shows and adds wins plus lifeLeft; e.g. 2 wins and 1 life left shows 3 and adds 3
    /// to that slot's total. The team total instead adds Registry.tournament.teamWins(teamID).
    /// </summary>
    public void ShowWins()
    {
        float time = 0.4f;
        badgeWins.SetActive(true);
        if (Registry.tournament.winType == WinType.Gladiator)
        {
            // In Gladiator mode the badge sprite is swapped: livesLead_team when matchs is 0,
            // livesLeft_team otherwise.
            badgeWins.GetComponent<SpriteRenderer>().sprite = Resources.Load(Registry.tournament.matchs == 0 ? "teamEnd/livesLead_team" : "teamEnd/livesLeft_team", typeof(Sprite)) as Sprite;
        }
        iTween.ScaleFrom(badgeWins, iTween.Hash("time", time, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));
        int i = 0;
        foreach (int playerID in (teamID == Structures.TeamEnum.Orange ? Registry.tournament.team1 : Registry.tournament.team2))
        {

            winsText[i].SetActive(true);
            GameUtils.SetShadowedText(winsText[i], (Registry.tournament.playerMatchStats[playerID - 1].wins + Registry.tournament.playerMatchStats[playerID - 1].lifeLeft).ToString());

            iTween.ScaleFrom(winsText[i], iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));

            // The total text is activated a line later, inside UpdateSlotTotalScore.
            iTween.ScaleFrom(TotalsText[i], iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));

            slotTotalScore[i] += (Registry.tournament.playerMatchStats[playerID - 1].wins + Registry.tournament.playerMatchStats[playerID - 1].lifeLeft);
            UpdateSlotTotalScore(i, false);
            i++;
        }

        targetScore += Registry.tournament.teamWins(teamID);
        sceneCtrl.UpdateCurrentMaxScore();

        //Totals
        scoreCircle.SetActive(true);
        finalTotalText.SetActive(true);
        // No punch here, because the ScaleFrom calls below already animate the circle and total.
        UpdateTotalScore(false);
        iTween.ScaleFrom(scoreCircle, iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));

        iTween.ScaleFrom(finalTotalText, iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));
    }

    /// <summary>
    /// Kills go straight into each slot total, with a punch. The team total adds teamKills(teamID)
    /// rather than the slot sum.
    /// </summary>
    public void ShowKills()
    {
        float time = 0.4f;
        badgeKills.SetActive(true);
        iTween.ScaleFrom(badgeKills, iTween.Hash("time", time, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));

        int i = 0;
        foreach (int playerID in (teamID == Structures.TeamEnum.Orange ? Registry.tournament.team1 : Registry.tournament.team2))
        {
            killsText[i].SetActive(true);
            GameUtils.SetShadowedText(killsText[i], Registry.tournament.playerMatchStats[playerID - 1].kills.ToString());

            iTween.ScaleFrom(killsText[i], iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));

            slotTotalScore[i] += Registry.tournament.playerMatchStats[playerID - 1].kills;
            UpdateSlotTotalScore(i);

            i++;
        }

        targetScore += Registry.tournament.teamKills(teamID);
        sceneCtrl.UpdateCurrentMaxScore();
        UpdateTotalScore(true);

    }

    /// <summary>
    /// Pops at most one achievement per player per call and removes it from that player's list, so
    /// repeated calls drain the lists. Each popped achievement is worth one point. Returns false
    /// once every list is empty; e.g. a player holding two achievements yields two true calls
    /// before a false one.
    /// </summary>
    public bool ShowAchievements()
    {
        bool hadAchievements = false;
        float time = 0.4f;

        // activeSelf marks that the badge was already shown, so it animates in only on the first
        // call.
        if (!badgeAchievements.activeSelf)
        {
            badgeAchievements.SetActive(true);
            iTween.ScaleFrom(badgeAchievements, iTween.Hash("time", time, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));
        }

        int i = 0;
        foreach (int playerID in (teamID == Structures.TeamEnum.Orange ? Registry.tournament.team1 : Registry.tournament.team2))
        {

            bool hadNullAchivement = false;
            // On the first call the slot's text appears with a ScaleFrom. hadNullAchivement then
            // suppresses the punch in UpdateSlotAchivementesScore so the two animations do not
            // overlap.
            if (!achievementsText[i].activeSelf)
            {
                hadNullAchivement = true;
                achievementsText[i].SetActive(true);
                iTween.ScaleFrom(achievementsText[i], iTween.Hash("time", time + 0.3f, "x", 0f, "y", 0f, "easetype", iTween.EaseType.easeOutBack));
                GameUtils.SetShadowedText(achievementsText[i], slotAchivementsScore[i].ToString());
            }

            if (Registry.tournament.playerMatchStats[playerID - 1].achievements.Count > 0)
            {
                hadAchievements = true;
                PopupAchievement(i, Registry.tournament.playerMatchStats[playerID - 1].achievements[0]);
                Registry.tournament.playerMatchStats[playerID - 1].achievements.RemoveAt(0);

                slotAchivementsScore[i]++;
                UpdateSlotAchivementesScore(i, !hadNullAchivement);
                slotTotalScore[i]++;
                UpdateSlotTotalScore(i);
                targetScore++;
                sceneCtrl.UpdateCurrentMaxScore();
            }

            i++;
        }

        if (hadAchievements)
        {
            UpdateTotalScore(true);
        }

        return hadAchievements;
    }


    /// <summary>
    /// Creates a throwaway icon at the pilot that rises 2.5 units over 1 s and fades out during the
    /// second half, then is destroyed at 1 s. The pilot gets a squash punch at the same time.
    /// </summary>
    void PopupAchievement(int slot, AchivementPopupCtrl.achivementType achievement)
    {
        GameObject achievemnetSprite = new GameObject();
        SpriteRenderer sRenderer = achievemnetSprite.AddComponent<SpriteRenderer>();
        achievemnetSprite.transform.localScale = Vector3.one * 0.7f;
        // Uses the same "<type>_icon" path as AchivementPopupCtrl.Popup.
        sRenderer.sprite = Resources.Load("achievements/" + achievement.ToString() + "_icon", typeof(Sprite)) as Sprite;
        sRenderer.sortingLayerName = "Players";
        sRenderer.sortingOrder = 10;

        achievemnetSprite.transform.position = pilots[slot].transform.position;

        iTween.MoveAdd(achievemnetSprite, iTween.Hash("time", 1f, "y", 2.5f));
        iTween.FadeTo(achievemnetSprite, iTween.Hash("time", 0.5f, "delay", 0.5f, "alpha", 0f));
        iTween.PunchScale(pilots[slot].gameObject, iTween.Hash("time", 0.5f, "y", -0.4f));

        Destroy(achievemnetSprite, 1f);
    }

    public void Close()
    {

        state = TeamScorePanelStates.Ready;
        closeButton.SetActive(false);
        readyGO.SetActive(true);
        SoundUtils.PlaySound("gui/beep2", false);

        // islocal keeps the horizontal pop relative to the panel's own transform.
        iTween.ScaleFrom(readyGO, iTween.Hash("time", 0.2f, "x", 0f, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
    }

    void Start()
    {
    }

    /// <summary>
    /// Example: targetScore 6 and maxScore 12 give 0.5. Once eased there, the line's end point sits
    /// at y = 3.04 * 0.5 = 1.52, and the texture x-scale of 0.5 keeps the texture from stretching.
    /// </summary>
    void Update()
    {
        relativeScore = targetScore / maxScore;
        // Each frame moves a fraction of the remaining distance, so the bar approaches the target
        // smoothly and never overshoots it.
        currentRelativeScore = Mathf.Lerp(currentRelativeScore, relativeScore, GameUtils.LerpValueBySpeed(3f));

        // Clamps negative values to zero so the bar never points downward.
        currentRelativeScore = currentRelativeScore > 0 ? currentRelativeScore : 0;
        Vector3 newPos = new Vector3(0, 1 * ((float)3.04 * currentRelativeScore), 1);
        scoreBar.GetComponent<LineRenderer>().SetPosition(1, newPos);

        scoreBar.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(currentRelativeScore, 1));

    }
}
