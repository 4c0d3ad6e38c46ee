/*
 * Runs the challenge-selection menu. A fixed list of on-screen entries shows a sliding window over
 * every challenge loaded from resources, and a detail panel describes the highlighted challenge.
 * MenuInput callbacks move the selection. Stepping past either edge of the window starts a scroll
 * coroutine that recycles one hidden spare entry. After the intro, the stored selection is shown;
 * when Registry still holds a result from the last played challenge, a debrief saves any better
 * rank or time, and dismissing it animates the new values and refreshes entries. Each coroutine
 * disables input while it runs and enables it again at its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SelectChallengePanelCtrl : MonoBehaviour
{
    // Configuration

    public List<SelectChallengeEntry> entries;

    /// <summary>
    /// Parent for the ship preview; its local scale is copied onto the instantiated ship and
    /// cannon.
    /// </summary>
    public GameObject shipRespawnPoint;

    public GameObject shipUnknown;

    public GameObject imageLocker;

    public GameObject shipCircle;

    public SpriteRenderer typeSlot;

    public SpriteRenderer typeIcon;

    public TextMesh typeText;

    public TextMesh shipConfiguration;

    public TextMesh location;

    public SpriteRenderer rankIcon;

    public TextMesh completionTime;

    public TextMesh challengeIndex;

    public TextMesh challengeTitle;

    public TextMeshWrap challengeBrief;

    public SpriteRenderer challengeIcon;

    /// <summary>
    /// Shown only while an available challenge is on the panel; ClearPanel hides it.
    /// </summary>
    public GameObject grid;

    /// <summary>
    /// Moved vertically in SelectEntry, between its starting local position and the y of
    /// thumbnailMax, to show where the selection sits in the whole list.
    /// </summary>
    public Transform thumbnail;

    public Transform thumbnailMax;

    /// <summary>
    /// Indexed by (int)challenge.type, the same index used for typeColors.
    /// </summary>
    public Sprite[] typeSprites;

    /// <summary>
    /// Indexed by (int)RankEnum; RankEnum.None is never used as an index.
    /// </summary>
    public Sprite[] bigRankSprites;

    public Sprite[] smallRankSprites;

    public DebriefPopup debriefPopup;

    // Private

    private Color typeSlotNeutralColor;

    /// <summary>
    /// Five colours set in Awake, indexed by challenge type like typeSprites.
    /// </summary>
    private Color[] typeColors;

    /// <summary>
    /// Read from Registry by reflection in Awake. It tints the "Colorizable" parts of the ship and
    /// cannon, and color2 tints the ship's "Colorizable2" parts.
    /// </summary>
    private Color color;

    private Color color2;

    /// <summary>
    /// Preview objects owned by the panel; ClearPanel destroys them before every reconfigure.
    /// </summary>
    private GameObject currentShip;

    private GameObject currentCannon;

    /// <summary>
    /// Spare inactive entry used by the scroll coroutines; after each scroll it is swapped with the
    /// entry that left the window.
    /// </summary>
    private SelectChallengeEntry tmpEntry;

    /// <summary>
    /// Challenge index shown by entries[0]; entries[k] always shows challenge baseIndex + k.
    /// </summary>
    private int baseIndex;

    /// <summary>
    /// Absolute challenge index, not a slot index; -1 means no entry is highlighted.
    /// </summary>
    private int selectedIndex;

	private SoloModeChallengeData challengeData;

    private MenuInput menuInput;

    private Vector3 thumbnailMinPos;

    private Vector3 thumbnailMaxPos;

    private float completionTimeValue;

    public SelectChallengeEntry challengeEntryPrefab;


    public float CompletionTime
    {
        get { return completionTimeValue; }
    }

    void Awake()
    {
        // Trophies are tracked for player one only while in this menu.
        Trophies.Instance.RemoveAllUsers();
        Trophies.Instance.AddUser(ISWBPlayer.P01);
        color = ((Color)typeof(Registry).GetField("color01").GetValue(null));
        color2 = ((Color)typeof(Registry).GetField("color01_2").GetValue(null));

		this.challengeData = Resources.Load<SoloModeChallengeData>("SoloModeChallengeData");

        // Input starts disabled and is enabled once the intro animation has finished.
        this.menuInput = base.gameObject.AddComponent<MenuInput>();
        this.menuInput.Disable();
        this.menuInput.OnInputUp += OnInputUp;
        this.menuInput.OnInputDown += OnInputDown;
        this.menuInput.OnInputSelect += OnInputStart;
        this.menuInput.OnInputBack += OnInputBack;

        // Spare entry created hidden under the same parent and scale as the visible ones, ready
        // for scrolling.
        tmpEntry = Instantiate(challengeEntryPrefab) as SelectChallengeEntry;
        tmpEntry.transform.parent = entries[0].transform.parent;
        tmpEntry.transform.localScale = entries[0].transform.localScale;
        tmpEntry.gameObject.SetActive(false);

        // The max position keeps the thumbnail's own x and z and takes only the y of thumbnailMax.
        this.thumbnailMinPos = thumbnail.localPosition;
        this.thumbnailMaxPos = thumbnailMinPos;
        this.thumbnailMaxPos.y = thumbnailMax.localPosition.y;

        this.typeSlotNeutralColor = new Color(49.0f / 255, 70.0f / 255, 91.0f / 255);
        this.typeColors = new Color[]
        {
            new Color(174.0f / 255, 0, 255.0f / 255),
            new Color(255.0f / 255, 0.0f / 255, 68.0f / 255),
            new Color(0, 192.0f / 255, 255.0f / 255),
            new Color(255.0f / 255, 131.0f / 255, 0),
            new Color(0, 251.0f / 255, 170.0f / 255),
        };

        // Unpauses and restores normal time in case the scene is entered with the game paused or
        // slowed.
        Time.timeScale = 1.0f;
        Registry.isPause = false;
    }

    void Start()
    {
        ChallengeResult result = Registry.lastChallengeResult;
        // With a stored result, the window opens on the challenge just played.
        selectedIndex = (result != null) ? result.index : 0;
        // Places the window so the selection sits mid-list where it can. Example with 7 entries
        // and 20 challenges, half = 3: index 2 gives base 0; index 18 gives 18+3 >= 20, so base
        // 13; index 10 gives base 7, which puts it in slot 3. This needs at least as many
        // challenges as entries.
        var halfEntriesCount = (entries.Count - 1) / 2;
        if (selectedIndex <= halfEntriesCount)
        {
            baseIndex = 0;
        }
        else if (selectedIndex + halfEntriesCount >= challengeData.challenges.Count)
        {
            baseIndex = challengeData.challenges.Count - entries.Count;
        }
        else
        {
            baseIndex = selectedIndex - halfEntriesCount;
        }

        var index = baseIndex;
        foreach (var entry in entries)
        {
            entry.SetChallenge(challengeData.challenges[index], this);
            ++index;
        }

        // The panel stays empty until IntroAnimationDidFinish selects an entry.
        ClearPanel();

        SoundUtils.PlayMusic("selezione");
    }

    void IntroSoundList()
    {
        SoundUtils.PlaySound("gui/open");
    }

    void IntroSoundPanel()
    {
        SoundUtils.PlaySound("gui/popUpMission2");
    }

    void IntroAnimationDidFinish()
    {
        // Resetting selectedIndex to -1 makes SelectEntry treat the stored index as new, so it
        // highlights and configures it without un-highlighting anything.
        var indexToSelect = this.selectedIndex;
        this.selectedIndex = -1;
        SelectEntry(indexToSelect);
        this.menuInput.Enable();
        SoundUtils.PlayVoice("Challenge");
        Trophies.Instance.StopDeferringTrophies();
    }

    // --- UDPATE PANEL ---

    void SelectEntry(int entryIndex)
    {
        // Reselecting the current index does nothing. Callers must pass an index inside the
        // window, since it is turned into a slot by subtracting baseIndex.
        if (entryIndex != selectedIndex)
        {
            if (selectedIndex != -1)
                entries[selectedIndex - baseIndex].SetHighlighted(false);

            selectedIndex = entryIndex;

            entries[selectedIndex - baseIndex].SetHighlighted(true);
            // Fraction of the way through the full list. Example with 20 challenges: index 0 gives
            // 0, and index 19 gives 19/19 = 1, which is the max position.
            thumbnail.localPosition = Vector3.Lerp(thumbnailMinPos, thumbnailMaxPos, (float)selectedIndex / (challengeData.challenges.Count - 1));

            StartCoroutine(ConfigurePanel(entries[selectedIndex - baseIndex]));
        }
    }

    void ClearPanel()
    {
        this.shipUnknown.SetActive(false);
        this.shipConfiguration.text = string.Empty;
        this.location.text = string.Empty;
        this.challengeIndex.text = string.Empty;
        this.challengeTitle.text = string.Empty;
        this.challengeBrief.text = string.Empty;
        this.challengeIcon.sprite = null;
        this.grid.SetActive(false);
        this.rankIcon.sprite = null;
        this.completionTime.text = string.Empty;
        this.typeIcon.sprite = null;
        this.typeSlot.color = typeSlotNeutralColor;
        this.typeText.text = string.Empty;
        this.imageLocker.SetActive(false);

        if (currentShip != null)
        {
            GameObject.Destroy(currentShip);
            currentShip = null;
        }
        if (currentCannon != null)
        {
            GameObject.Destroy(currentCannon);
            currentCannon = null;
        }
    }

    IEnumerator ConfigurePanel(SelectChallengeEntry entry)
    {
        // Input stays off until the panel is rebuilt, so a quick second move cannot interleave
        // with this one.
        menuInput.Disable();

        ClearPanel();

        yield return new WaitForSeconds(0.03f);

        var challenge = entry.Challenge;
        // Stores the best time saved before any debrief runs. OnDebriefDismissed compares the new
        // result against this older value.
        this.completionTimeValue = challenge.CompletionTime;

        this.challengeIndex.text = entry.IndexLabel;

        if (entry.Available)
        {
            ConfigureShip(challenge.hullType, challenge.cannonType);

			shipConfiguration.text = challenge.hullType.Name().ToUpper() + " +\n" + challenge.cannonType.Name().ToUpper();
			location.text = challenge.location.Name().ToUpper();
			challengeTitle.text = LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_" + challenge.fileName.ToUpper());
			// Only the title's x scale changes, taken from challenge.scales.y; locked challenges
			// reset it to one.
			challengeTitle.transform.localScale = new Vector3(challenge.scales.y, 1.0f, 1.0f);
			challengeBrief.text = LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_" + challenge.fileName.ToUpper() + "_DESCRIPTION");
			challengeIcon.sprite = challenge.image;

            grid.SetActive(true);

            if (entry.Rank != RankEnum.None)
            {
                rankIcon.sprite = bigRankSprites[(int)entry.Rank];
            }
            else
            {
                rankIcon.sprite = null;
            }

		    // Example: 125.6 seconds rounds to 126, giving "02:06". Rank F shows "N/A", and no
		    // rank shows nothing.
		    string time;
		    switch (entry.Rank)
		    {
                case RankEnum.F: time = "N/A"; break;
                case RankEnum.None: time = string.Empty; break;
                default:
				    var seconds = Mathf.RoundToInt(this.completionTimeValue);
				    time = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
				    break;
		    }
		    completionTime.text = time;

		    var typeIndex = (int)challenge.type;
		    typeIcon.sprite = typeSprites[typeIndex];
		    typeSlot.color = typeColors[typeIndex];
		    typeText.text = challenge.type.Name();
		    typeText.color = typeColors[typeIndex];

            shipCircle.GetComponent<Animation>().CrossFade("CircleIdle", 0.3f);
        }
        else
        {
            // Locked challenges hide every detail. The brief is formatted with the previous and
            // the current challenge index.
            shipUnknown.SetActive(true);
            this.shipConfiguration.text = "???";
            this.location.text = "???";
            this.challengeTitle.text = "???";
            challengeTitle.transform.localScale = Vector3.one;
            this.challengeBrief.text = string.Format(LocalizationDataLoader.GetLocalizatedKey("CHALLENGMENU_LOCKED"), challenge.index - 1, challenge.index);
            this.typeText.text = "???";
            this.typeText.color = typeSlotNeutralColor;
            this.imageLocker.SetActive(true);
            shipCircle.GetComponent<Animation>().CrossFade("CircleStop", 0.3f);
        }
        
        menuInput.Enable();

        // This runs after each panel configure for as long as a result is stored;
        // OnDebriefDismissed clears it, so the debrief appears once.
        if (Registry.lastChallengeResult != null)
        {
            ShowDebrief();
        }
    }

    void ConfigureShip(Structures.ShipHulls hullType, Structures.ShipCannons cannonType)
    {
        // The prefab path is built from the enum name under ShipHullForSelection.
        this.currentShip = Instantiate(Resources.Load<GameObject>("ShipHullForSelection/" + hullType.ToString()));
        this.currentShip.transform.localScale = this.shipRespawnPoint.transform.localScale;
        this.currentShip.transform.parent = this.shipRespawnPoint.transform;
        this.currentShip.transform.localPosition = Vector3.zero;

        // Reapplies the colours read from Registry to the new instance.
        GameUtils.ColorizeSprite(this.currentShip, color, true, "Colorizable");
        GameUtils.ColorizeSprite(this.currentShip, color2, true, "Colorizable2");

        if (cannonType != Structures.ShipCannons.None)
        {
            this.currentCannon = Instantiate(Resources.Load<GameObject>("CannonForSelection/" + cannonType.ToString()));
            this.currentCannon.transform.localScale = this.shipRespawnPoint.transform.localScale;
            // The cannon is attached to the ship's child tagged "CannonPlace", so that child must
            // exist when a cannon is set.
            this.currentCannon.transform.parent = this.currentShip.FindTaggedChild("CannonPlace").transform;
            this.currentCannon.transform.localPosition = Vector3.zero;

            GameUtils.ColorizeSprite(this.currentCannon, color, true, "Colorizable");
        }
    }

    object OnInputUp(ISWBPlayer player)
    {
        // The selection is always inside the window, so newIndex < baseIndex only happens when the
        // first slot was selected; then the list scrolls instead.
        var newIndex = this.selectedIndex - 1;
        if (newIndex < 0)
        {
            return MenuInput.Sound.Error;
        }

        if (newIndex >= baseIndex)
        {
            SelectEntry(newIndex);
        }
        else
        {
            StartCoroutine(ScrollDown());
        }
        return MenuInput.Sound.Click;
    }

    /// <summary>
    /// Moves the window one challenge toward the start. The last entry is hidden, and the spare is
    /// loaded with challenge baseIndex - 1 and placed at the first slot. The other entries slide
    /// into their next slots; afterwards the hidden entry becomes the new spare and the list is
    /// rotated to match.
    /// </summary>
    IEnumerator ScrollDown()
    {
        menuInput.Disable();

        var lastEntry = entries.Count - 1;
        entries[lastEntry].gameObject.SetActive(false);

        var newEntry = tmpEntry;
        newEntry.SetChallenge(challengeData.challenges[baseIndex - 1], this);
        newEntry.transform.localPosition = entries[0].transform.localPosition;

        var animator = new GUIAnimator();
        for (var i = 0; i < lastEntry; ++i)
        {
            animator.AddTranslation(entries[i].transform, entries[i + 1].transform.localPosition);
        }
        // Waits on whatever Commit returns for the translations queued above before the list is
        // reordered.
        yield return animator.Commit(this, 0.05f);

        tmpEntry = entries[lastEntry];
        entries.RemoveAt(lastEntry);
        entries.Insert(0, newEntry);

        // Once baseIndex is decremented, the new first entry stands for challenge baseIndex, which
        // is the one selected next.
        this.baseIndex -= 1;

        newEntry.gameObject.SetActive(true);

        SelectEntry(baseIndex);

        menuInput.Enable();
    }

    object OnInputDown(ISWBPlayer player)
    {
        var newIndex = this.selectedIndex + 1;

        // Past the last challenge the handler returns an error sound and the selection stays put.
        if (newIndex >= challengeData.challenges.Count)
        {
            return MenuInput.Sound.Error;
        }

        if (newIndex - baseIndex < entries.Count)
        {
            SelectEntry(newIndex);
        }
        else
        {
            StartCoroutine(ScrollUp());
        }
        return MenuInput.Sound.Click;
    }

    /// <summary>
    /// Mirror of ScrollDown. The first entry is hidden, and the spare takes challenge baseIndex +
    /// entries.Count at the last slot. After the move the hidden entry becomes the spare, and
    /// baseIndex increases.
    /// </summary>
    IEnumerator ScrollUp()
    {
        menuInput.Disable();

        entries[0].gameObject.SetActive(false);

        var lastEntry = entries.Count - 1;

        var newEntry = tmpEntry;
        newEntry.SetChallenge(challengeData.challenges[baseIndex + entries.Count], this);
        newEntry.transform.localPosition = entries[lastEntry].transform.localPosition;

        var animator = new GUIAnimator();
        for (int i = 0; i < lastEntry; ++i)
        {
              animator.AddTranslation(entries[i+1].transform, entries[i].transform.localPosition);
        }
        yield return animator.Commit(this, 0.05f);

        tmpEntry = entries[0];
        entries.RemoveAt(0);
        entries.Add(newEntry);

        this.baseIndex += 1;

        newEntry.gameObject.SetActive(true);

        // After the shift, selectedIndex + 1 is the challenge in the new last slot.
        SelectEntry(selectedIndex + 1);

        menuInput.Enable();
    }

    object OnInputStart(ISWBPlayer player)
    {
        // Availability is checked on the challenge data itself; locked challenges give an error
        // sound.
        var challenge = challengeData.challenges[selectedIndex];
        if (challenge.Available)
        {
            Registry.tournament = new Structures.TournamentStats();
            Registry.tournament.winType = Structures.WinType.Challenge;
            Registry.tournament.challenge = challenge;
            Registry.tournament.location = challenge.location;
            Registry.tournament.sector = challenge.sector;
            Registry.playerShips = new Structures.ShipPref[4];
            Registry.useBounty = false;
            Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
            // The player enum is cast and reduced by one to index the four-slot stats array; only
            // the starting player's slot is filled.
            Registry.lastMatchPlayersStats[(int)player-1] = new Structures.PlayerStats();
            AnalyticsData.Trace(AnalyticsData.GameDetails.New_Game.ToString() + ":" + Registry.tournament.winType.ToString() + ":" + selectedIndex.ToString());

            this.menuInput.Disable();
            Registry.challengePlayer = player;
            GameUtils.ChangeScene("Game");
            return MenuInput.Sound.Beep2;
        }

        return MenuInput.Sound.Error;
    }

    object OnInputBack(ISWBPlayer player)
    {
        this.menuInput.Disable();
        GameUtils.ChangeScene("MainMenu");
        return null;
    }

    // --- DEBRIEF ---

    void ShowDebrief()
    {
        menuInput.Disable();

        var result = Registry.lastChallengeResult;

        // Collects up to two following challenges that are still locked. Example: result.index 5
        // checks 6 and 7; if only 7 is locked, the ids are {7, 0}, and unused slots stay 0. The
        // catch covers indices past the end of the list.
        var nextChallengeIds = new int[2];
        var nextChallengeIndex = 0;
        for (var i = 0; i < 2; ++i)
        {
            try
            {
                if (!challengeData.challenges[result.index + i + 1].Available)
                {
                    nextChallengeIds[nextChallengeIndex++] = result.index + i + 1;
                }
            }
            catch (System.ArgumentOutOfRangeException)
            {
            }
        }

        // Update highest rank and best time saved data for the recently played challenge
        var challenge = challengeData.challenges[result.index];
        // A smaller rank value counts as better here. The saved rank and time change only when the
        // new result beats them, and a time is kept only for ranks better than F.
        if (result.rank < challenge.Rank)
        {
            challenge.Rank = result.rank;
        }
        if (result.rank < RankEnum.F)
        {
            if (result.time < challenge.CompletionTime)
            {
                challenge.CompletionTime = result.time;
            }
        }
        // The entry lookup relies on Start having placed the window around the played challenge.
        var entry = entries[result.index - baseIndex];

        this.debriefPopup.Show(this, entry.Rank, result, challengeData.challenges, nextChallengeIds);

        AnalyticsData.Trace(AnalyticsData.ChallengeDetails.ChallengeDone.ToString() + ":" + entry.Index.ToString() + ":" + entry.Rank.ToString());
        // Writes the updated rank and time to storage.
        SaveDataManager.Instance.CommitUnsavedChanges();
    }

    public void OnDebriefDismissed()
    {
        menuInput.Enable();

        // After debrief dismissed, we clear the values and play animations.
        var result = Registry.lastChallengeResult;
        // Compares against the entry and the completionTimeValue read before ShowDebrief updated
        // the data, so an improvement found there is animated here.
        var entry = entries[result.index - baseIndex];
        if (result.rank < entry.Rank)
        {
            StartCoroutine(UpdateRank(entry, result.rank));
        }
        if (result.rank < RankEnum.F)
        {
            if (result.time < this.completionTimeValue)
            {
                StartCoroutine(UpdateTime(entry, result.time));
            }
        }

        StartCoroutine(RefreshEntries());

        // Clearing the stored result stops later panel configures from reopening the debrief.
        Registry.lastChallengeResult = null;
        Trophies.Instance.Check_AllChallenges(challengeData);
        Trophies.Instance.Check_ChallengeUnlockProgession(challengeData);
        Trophies.Instance.Check_AllShips_Update_1_3(challengeData);
        Trophies.Instance.Check_AllWeapons_Update_1_3(challengeData);
    }

    /// <summary>
    /// After a short pause, an existing rank icon plays its disappear animation and the code waits
    /// for it to finish before the new big icon plays its appear animation.
    /// </summary>
    IEnumerator UpdateRank(SelectChallengeEntry entry, RankEnum newRank)
    {
        menuInput.Disable();

        yield return new WaitForSeconds(0.4f);

        var oldRank = entry.Rank;
        if (oldRank != RankEnum.None)
        {
            // Clear the rank and play a flying down animation
            rankIcon.GetComponent<Animation>().Play("RankDisappear");
            while (rankIcon.GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }

        // Update big rank
        rankIcon.enabled = true;
        rankIcon.sprite = bigRankSprites[(int)newRank];
        rankIcon.GetComponent<Animation>().Play("RankAppearBig");
        while (rankIcon.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        menuInput.Enable();
    }

    /// <summary>
    /// Same sequence as UpdateRank for the time text. It also stores the new time, so
    /// CompletionTime returns it afterwards.
    /// </summary>
    IEnumerator UpdateTime(SelectChallengeEntry entry, float newTime)
    {
        menuInput.Disable();

        yield return new WaitForSeconds(0.4f);

        var oldRank = entry.Rank;
        if (oldRank != RankEnum.None)
        {
            // Clear the time and play a flying down animation
            completionTime.GetComponent<Animation>().Play("RankDisappear");
            while (completionTime.GetComponent<Animation>().isPlaying)
            {
                yield return null;
            }
        }

        // Update completion time
        this.completionTimeValue = newTime;
        completionTime.GetComponent<Renderer>().enabled = true;
        var seconds = Mathf.RoundToInt(this.completionTimeValue);
        completionTime.text = string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        completionTime.GetComponent<Animation>().Play("RankAppearBig");
        while (completionTime.GetComponent<Animation>().isPlaying)
        {
            yield return null;
        }

        menuInput.Enable();
    }

    /// <summary>
    /// After a pause, refreshes the selected entry and the next two, one after another, skipping
    /// any past the window. Example with base 7, seven entries and selection 12: slots 5 and 6 are
    /// refreshed, and 14 is skipped.
    /// </summary>
    IEnumerator RefreshEntries()
    {
        menuInput.Disable();

        yield return new WaitForSeconds(0.7f);

        for (var i = this.selectedIndex; i < this.selectedIndex + 3; ++i)
        {
            if (i - baseIndex < entries.Count)
            {
                yield return StartCoroutine(entries[i - baseIndex].Refresh(this));
            }
        }

        menuInput.Enable();
    }
}
