/*
 * Plays the solo challenge flow end to end through typed input and game-time waits, then checks
 * scene names, TextMesh text found by hierarchy path, and the Registry and save data the game
 * leaves. PlayChallenge builds on OpenSelectChallenge, and each test that plays challenge 1 calls
 * PassChallenge0 first, because that entry is locked on a fresh save. Each StartGame resets
 * Registry but keeps this test's save folder, so ranks committed in one boot are read back by the
 * next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Solo challenges: the SelectChallenge scene, a challenge played in the Game scene, the debrief on return.
public class ChallengeTests : GameTest
{
	/// <summary>
	/// Tests read Rank, Available and CompletionTime from this entry, and PassChallenge0 writes
	/// Rank on it.
	/// </summary>
	static SoloModeChallengeData.Challenge Challenge(int index)
	{
		return Resources.Load<SoloModeChallengeData>("SoloModeChallengeData").challenges[index];
	}

	static string Text(string path)
	{
		// GameObject.Find gives null for a missing path, so a wrong path fails here with an
		// exception rather than an assertion message.
		return GameObject.Find(path).GetComponent<TextMesh>().text;
	}

	// The placed challenge elements with that ID.
	static GameObject[] Elements(string id)
	{
		// Tests rely on destroyed elements no longer being found, so an empty result means that ID
		// is gone.
		return Object.FindObjectsOfType<ChallengeEventCaster>().Where(c => c.ID == id).Select(c => c.gameObject).ToArray();
	}

	// SelectChallenge after its intro: the list is ready for input.
	void OpenSelectChallenge()
	{
		StartGame("SelectChallenge");
		Type("wait 1.2");
	}

	// From SelectChallenge: the entry `down` steps below the first, into the Game scene, the intro dialog closed (control on).
	void PlayChallenge(int down)
	{
		OpenSelectChallenge();
		for (int i = 0; i < down; i++)
			Type("1 MenuY -1", "1 MenuY 0", "wait 0.5");
		// After the load the intro dialog ComWin is open and the game is not started; the second
		// confirm closes it.
		Type("1 MenuConfirm", "wait 4");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.False(Registry.gameSetup.isGameStarted);
		Assert.True(GameObject.Find("ComWin/window") != null);
		Type("1 MenuConfirm", "wait 0.6");
		Assert.True(Registry.gameSetup.isGameStarted);
	}

	// Challenge 0 passed in the save data: challenge 1 (Target Practice: three targets, 30 s) is open.
	void PassChallenge0()
	{
		StartGame("SelectChallenge");
		// Rank B on challenge 0 is committed to the save folder, which the StartGame inside
		// PlayChallenge reads again.
		Challenge(0).Rank = RankEnum.B;
		SaveDataManager.Instance.CommitUnsavedChanges();
	}

	[Fact]
	public void ChoosingAChallengeShowsItsDetailsAndStartsIt()
	{
		OpenSelectChallenge();
		Assert.Equal("First Flight", Text("SelectChallengePanel/challengeTitle"));
		Assert.Equal("TRAINING AREA", Text("SelectChallengePanel/location"));
		// Entry2 is challenge 1, whose title stays ??? until challenge 0 is passed.
		Assert.Equal("???", Text("SelectChallengePanel/entries/SelectChallengeEntry2/titleLabel"));

		Type("1 MenuConfirm", "wait 3");

		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal(Structures.WinType.Challenge, Registry.tournament.winType);
		Assert.Equal(0, Registry.tournament.challenge.index);
		Assert.Equal(Structures.LocationEnum.TrainingArea, Registry.tournament.location);
	}

	[Fact]
	public void ALockedChallengeRefusesWithTheErrorSoundAndMenuBackLeaves()
	{
		OpenSelectChallenge();
		// One step down selects challenge 1, which is locked on a fresh save.
		Type("1 MenuY -1", "1 MenuY 0", "wait 0.2");
		Assert.Equal("???", Text("SelectChallengePanel/challengeTitle"));
		Assert.True(GameObject.Find("SelectChallengePanel/imageLocker") != null);

		Host.LogAudio = true;
		var console = new System.IO.StringWriter();
		System.IO.TextWriter stdout = System.Console.Out;
		// Audio log lines go to the console, so it is captured here. The finally restores it and
		// turns logging off even if Type throws.
		System.Console.SetOut(console);
		try
		{
			Type("1 MenuConfirm", "wait 1");
		}
		finally
		{
			System.Console.SetOut(stdout);
			Host.LogAudio = false;
		}
		Assert.Contains("[audio] error", console.ToString());
		Assert.Equal("SelectChallenge", Application.loadedLevelName);

		Type("1 MenuBack", "wait 3");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ReachingTheThreeBeaconsCompletesTheChallengeAndGoesBack()
	{
		PlayChallenge(0);
		GameObject ship = GameObject.Find("PlayerShip01");
		foreach (string beacon in new string[] { "Beacon1", "Beacon2", "Beacon3" })
		{
			// Each pass waits 0.5 s, moves the ship onto the beacon and expects the beacon removed
			// 0.1 s later.
			Type("wait 0.5");
			ship.transform.position = Elements(beacon).Single().transform.position;
			Type("wait 0.1");
			Assert.Empty(Elements(beacon));
		}
		Assert.True(GameObject.Find("Winner/success") != null);
		Assert.DoesNotContain(Object.FindObjectsOfType<TextMesh>(), t => t.text == "WINNER" && t.GetComponent<Renderer>().enabled);

		Type("wait 7");
		Assert.Equal("SelectChallenge", Application.loadedLevelName);
		Assert.Equal(0, Registry.lastChallengeResult.index);
		Assert.Equal(RankEnum.S, Registry.lastChallengeResult.rank);
		// The three passes wait 1.8 s in all, which falls inside this range.
		Assert.InRange(Registry.lastChallengeResult.time, 1.5f, 3f);
	}

	[Theory]
	[InlineData(4f, RankEnum.S)]
	[InlineData(3f, RankEnum.A)]
	[InlineData(2.2f, RankEnum.B)]
	[InlineData(2f, RankEnum.C)]
	[InlineData(1.6f, RankEnum.D)]
	[InlineData(1f, RankEnum.E)]
	public void TheRankComesFromTheTimeAgainstTheBestTime(float bestTime, RankEnum rank)
	{
		PlayChallenge(0);
		Type("wait 3");
		// The best time is overwritten after 3 s of play and the completion is posted directly.
		// The recorded time stays near 3.6 s, so in each row only bestTime picks the rank.
		Registry.tournament.challenge.bestTime = bestTime;
		NotificationCenter.DefaultCenter.PostNotification(null, "ChallengeComplete", new System.Collections.Hashtable());
		Type("wait 6");
		Assert.InRange(Registry.lastChallengeResult.time, 3.5f, 3.8f);
		Assert.Equal(rank, Registry.lastChallengeResult.rank);
	}

	[Fact]
	public void RunningOutOfTimeFailsWithRankFAndTheDebriefShowsNoTime()
	{
		PassChallenge0();
		PlayChallenge(1);
		// 30 s is challenge 1's limit; 9 more seconds bring the debrief back in SelectChallenge.
		Type("wait 30");
		Assert.True(GameObject.Find("Winner/failed") != null);
		Type("wait 9");

		Assert.Equal(RankEnum.F, Registry.lastChallengeResult.rank);
		Assert.Equal("N/A", Text("DebriefPopup/time"));
		Assert.Equal("rankBig_F", GameObject.Find("DebriefPopup/rankIcon").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("None", Text("DebriefPopup/unlockedChallenge1/titleLabel"));
		Assert.Equal(RankEnum.F, Challenge(1).Rank);
		Assert.False(Challenge(3).Available);
	}

	[Fact]
	public void VarActionsCountTheTargetsAndVarMatchingCompletesOnTheThird()
	{
		PassChallenge0();
		PlayChallenge(1);
		Type("wait 0.5");
		GameObject[] targets = Elements("Target");
		Assert.Equal(3, targets.Length);
		// The counter starts at 0 and each destroyed target adds 1; the win needs all three.
		Assert.Equal(0f, Registry.challengeRegistry["targets"]);

		Object.Destroy(targets[0]);
		Object.Destroy(targets[1]);
		Type("wait 0.1");
		Assert.Equal(2f, Registry.challengeRegistry["targets"]);
		Assert.True(GameObject.Find("Winner") == null);

		Object.Destroy(targets[2]);
		Type("wait 0.1");
		Assert.Equal(3f, Registry.challengeRegistry["targets"]);
		Assert.True(GameObject.Find("Winner/success") != null);
	}

	[Fact]
	public void AnUnknownVariableStopsTheEventWithAnError()
	{
		PassChallenge0();
		PlayChallenge(1);
		Type("wait 0.5");
		// Clearing the registry removes the targets key, so the event's lookup throws. Host.Errors
		// is emptied first so that only this step's errors are checked.
		Registry.challengeRegistry.Clear();
		Host.Errors.Clear();

		foreach (GameObject target in Elements("Target"))
			Object.Destroy(target);
		Type("wait 0.1");

		Assert.Contains(Host.Errors, e => e.Contains("KeyNotFoundException") && e.Contains("targets"));
		Assert.Empty(Registry.challengeRegistry);
		Assert.True(GameObject.Find("Winner") == null);
	}

	[Fact]
	public void TheDebriefShowsTheResultSavesItAndUnlocksTheNextTwoChallenges()
	{
		StartGame("SelectChallenge");
		// A result set by hand, followed by a reload of SelectChallenge, shows the debrief without
		// playing.
		Registry.lastChallengeResult = new ChallengeResult { index = 0, rank = RankEnum.A, time = 14.2f };
		GameUtils.ChangeScene("SelectChallenge");
		Type("wait 4");

		// 14.2 s shows as 00:14, whole minutes and seconds.
		Assert.Equal("00:14", Text("DebriefPopup/time"));
		Assert.True(GameObject.Find("DebriefPopup/newRank") != null);
		Assert.Equal("rankBig_A", GameObject.Find("DebriefPopup/rankIcon").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("01", Text("DebriefPopup/unlockedChallenge1/indexLabel"));
		Assert.Equal("02", Text("DebriefPopup/unlockedChallenge2/indexLabel"));
		Assert.Equal(RankEnum.A, Challenge(0).Rank);
		Assert.True(Challenge(2).Available);

		Type("1 MenuConfirm", "wait 3");
		Assert.True(GameObject.Find("DebriefPopup") == null);
		Assert.Null(Registry.lastChallengeResult);
		Assert.Equal("Target Practice", Text("SelectChallengePanel/entries/SelectChallengeEntry2/titleLabel"));
		Assert.Equal("00:14", Text("SelectChallengePanel/completionTime"));

		// A fresh boot reads rank and time back from the save folder.
		StartGame("SelectChallenge");
		Assert.Equal(RankEnum.A, Challenge(0).Rank);
		Assert.Equal(14.2f, Challenge(0).CompletionTime, 2);
	}
}
