using System;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Static wrapper around the platform trophies implementation
public class Trophies : MonoBehaviour {

    private static Trophies instance;

    private TrophiesImpl impl;

    private TrophyData trophyData;

    private HashSet<Trophy> deferredTrophies;

    public static Trophies Instance
    {
        get
        {
            // Created lazily on first access and kept across scene loads.
            if (instance == null)
            {
                var go = new GameObject("_Trophies");
                instance = go.AddComponent<Trophies>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        // Awake runs inside AddComponent, so impl and trophyData are set before Instance returns.
        impl = gameObject.AddComponent<StandaloneTrophies>();
        trophyData = Resources.Load<TrophyData>("TrophyData");
    }

    public void Initialize()
    {
        // Deferral begins before the impl coroutine starts, so awards raised during initialization
        // are queued.
        StartDeferringTrophies();

        if (impl != null)
        {
            StartCoroutine(impl.Initialize());
        }
    }

    private static string TrophyProgressionKey(Trophy trophy)
    {
        // The enum's ToString gives the key, e.g. "Trophy.AllShips.Progression".
        return string.Format("Trophy.{0}.Progression", trophy);
    }


	#region Trophy Users

	public void RemoveAllUsers() {
		if (impl != null)
			impl.RemoveAllUsers ();
	}

	/// <summary>
	/// Add a user to whom the progress and/or awards apply
	/// </summary>
	/// <param name="player">Player.</param>
	public void AddUser(ISWBPlayer player)
	{
		if (impl != null)
			impl.AddUser (player);
	}
	#endregion
	
	#region Trophy Awarding

    /// <summary>
    /// Awards the trophy.
    /// </summary>
    /// <param name="trophy">Trophy.</param>
    public void AwardTrophy(Trophy trophy)
    {
		if (trophyData.awardLevel.Length > (int)trophy &&
			trophyData.awardLevel[(int)trophy] > 0)
		{
			Debug.LogError (string.Format("AwardTrophy: called for non-progressive trophy {0}", trophy));
		}

        if (deferredTrophies != null)
        {
            // Because this is a HashSet, repeated awards of one trophy while deferring are sent
            // once.
            deferredTrophies.Add(trophy);
        }
        else
        {
            impl.AwardTrophy(trophy);
        }
    }
	
	/// <summary>
	/// Return the trophy progression (the highest achievement thus far).
	/// Set this value to the current level of the progressive trophy for that
	/// player.
	/// </summary>
	/// <returns>The trophy progression.</returns>
	/// <param name="trophy">Trophy.</param>
	public int GetTrophyProgression(Trophy trophy)
	{
        return SaveDataManager.Instance.CurrentSave.GetInt(TrophyProgressionKey(trophy), 0);
	}

	/// <summary>
	/// Set the trophy progression. Use this when you can't determine what the
	/// the current progression is using external criteria. Note the level must
	/// be strictly larger than the previous value.
	/// 
	/// The award trophy method is called if the level reaches the award level.
	/// 
	/// </summary>
	/// <param name="trophy">Trophy.</param>
	/// <param name="level">Level.</param>
	/// <returns>True if the trophy was awarded</returns>
	public bool SetTrophyProgression(Trophy trophy, int level)
	{
		// trophy must index within awardLevel, because the length check in AwardTrophy is not
		// repeated here.
		int awardLevel = trophyData.awardLevel[(int)trophy];
		int previousLevel = GetTrophyProgression (trophy);

		if (awardLevel == 0)
		{
			Debug.LogError (string.Format("SetTrophyProgression: called for a progressive trophy {0}", trophy));
		}

		if (level < previousLevel)
		{
			Debug.LogError (string.Format("SetTrophyProgression: reducing progression of {0}", trophy));
			// Progression never goes down. Example: with awardLevel 10 and stored 4, level 2 keeps
			// 4 and level 12 is clamped to 10, which awards.
			level = previousLevel;
		}

		if (level > awardLevel)
		{
			level = awardLevel;
		}

		// The save is written only when the clamped level differs from the stored one.
		if (level != previousLevel)
		{
			SaveDataManager.Instance.CurrentSave.SetInt(TrophyProgressionKey(trophy), level);
		}

		// This also holds when the stored level was already at awardLevel, so every call after
		// completion awards again and returns true.
		if (level == awardLevel)
		{
            if (deferredTrophies != null)
            {
                deferredTrophies.Add(trophy);
            }
            else
            {
                impl.AwardTrophy(trophy);
            }
			return true;
		}

		return false;
	}

	/// <summary>
	/// Increment the level of the progressive trophy by the increment amount.
	/// Use this when you can determine how much progress was made, and the
	/// level was previously saved with SetTrophyProgression().
	/// 
	/// The award trophy method is called if the level reaches the award level.
	/// </summary>
	/// <returns>True if the trophy was awarded</returns>
	/// <param name="trophy">Trophy.</param>
	/// <param name="increment">Increment.</param>
	public bool IncrementTrophyProgression(Trophy trophy, int increment)
	{
		// Example: stored 3 plus increment 2 calls SetTrophyProgression with 5, which is then
		// clamped as above.
		return SetTrophyProgression (trophy, GetTrophyProgression (trophy) + increment);
	}

	#endregion

	#region Trophy-Specific Checks

	public void Check_AllLocations() {
		Structures.LocationEnum[] allLocations = new Structures.LocationEnum[] {
			Structures.LocationEnum.UrukBelt,
			Structures.LocationEnum.UrobosSerpentis,
			Structures.LocationEnum.LuthienVII,
			Structures.LocationEnum.VishakaSystem,
			Structures.LocationEnum.LeonisPrime,
			Structures.LocationEnum.NebulaChimerea,
			Structures.LocationEnum.StectorG62,
			Structures.LocationEnum.GalaxyCore
		};
        SaveData saveData = SaveDataManager.Instance.CurrentSave;
		foreach (Structures.LocationEnum location in allLocations) {
			foreach(Structures.SectorEnum sector in Enum.GetValues(typeof(Structures.SectorEnum))) {
				// A single location/sector pair with zero use count stops the check, so the award
				// needs every sector of all eight locations.
				if (GameProgression.UseCount (location, sector, saveData) == 0) {
					return;
				}
			}
		}
			
		AwardTrophy (Trophy.AllLocations);
    }


	/// <summary>
	/// Call this when the player reaches the maximum rank for each
	/// challenge.
	/// </summary>
	public void Check_AllChallenges(SoloModeChallengeData data)
	{
		bool allRank0 = true;

		foreach (SoloModeChallengeData.Challenge challenge in data.challenges) {
			if (challenge.Rank >= RankEnum.F) {
				return;
			}
			if (challenge.Rank != RankEnum.S) {
				allRank0 = false;
			}
		}

		AwardTrophy (Trophy.AllChallenges);

		// ElitePilot needs every challenge at rank S.
		if (allRank0) {
			AwardTrophy (Trophy.ElitePilot);
		}
	}



	public void Check_ChallengeUnlockProgession(SoloModeChallengeData data)
	{
		foreach (SoloModeChallengeData.Challenge challenge in data.challenges)
		{
			switch (challenge.index)
			{
			case 04:
				if (challenge.Available)
				{
					AwardTrophy(Trophy.WelcomeToSpace);
				}
				break;
			case 09:
				if (challenge.Available)
				{
					AwardTrophy(Trophy.TrainHard);
				}
				break;
			case 14:
				if (challenge.Available)
				{
					AwardTrophy(Trophy.OnlyTheElite);
				}
				break;
			case 20:
				if (challenge.Available)
				{
					AwardTrophy(Trophy.TheSpaceTrials);
				}
				break;
			}
		}
	}

    public void Check_AllShips_Update_1_3(SoloModeChallengeData data)
    {
        foreach (SoloModeChallengeData.Challenge challenge in data.challenges)
        {
            switch (challenge.index)
            {
                case 10:
                case 12:
                case 13:
                case 17:
                case 20:
                case 21:
                    // Ranks compare by enum order. Challenges whose index is not listed, or is
                    // absent from data, never block the award.
                    if (challenge.Rank > RankEnum.E)
                        return; // not complete
                    break;
            }
        }

        AwardTrophy(Trophy.AllShips);
    }

    public void Check_AllWeapons_Update_1_3(SoloModeChallengeData data)
    {
        foreach (SoloModeChallengeData.Challenge challenge in data.challenges)
        {
            switch (challenge.index)
            {
                case 06:
                case 08:
                case 11:
                case 14:
                case 16:
                case 19:
                    if (challenge.Rank > RankEnum.E)
                        return; // not complete
                    break;
            }
        }

        AwardTrophy(Trophy.AllWeapons);
    }

    public void Check_AllCombinations()
    {
    }

	#endregion
	

    #region Deferred trophies & Analytics

    public void StartDeferringTrophies()
    {
        // This serializes trophy awards so that analytics is not
        // tripped up by awards triggered in rapid succession.
        if (deferredTrophies == null)
        {
            deferredTrophies = new HashSet<Trophy>();
        }

        // Analytics is suspended on every call, even when deferral was already active.
        AnalyticsData.SuspendAndEnqueue();
    }

    public void StopDeferringTrophies()
    {
        // Deferred awards are flushed only once impl reports it is initialized. Until then the set
        // is kept and further awards keep queuing, but analytics is resumed either way.
        if (deferredTrophies != null && impl.IsInitialized)
        {
            foreach (var trophy in deferredTrophies)
            {
                impl.AwardTrophy(trophy);
            }
            // Clearing the set ends deferral, so later awards go straight to impl.
            deferredTrophies = null;
        }

        AnalyticsData.ResumeSubmitData();
    }

    #endregion
}
