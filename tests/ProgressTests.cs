/*
 * End-to-end tests on the GameTest base for trophies, saved progression, downloaded data,
 * analytics, replay and the platform components. Each test starts the game, sets state the way the
 * game would, steps frames through Host and asserts on the scene, the save or the captured
 * console. Printed swaps the process-wide Console.Out, and the download tests set the process-wide
 * WWW_HOSTS variable. Parallel tests are disabled so that no two tests share these at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ionic.Zip;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Trophies, progression, downloaded data, analytics and the platform classes.
public class ProgressTests : GameTest
{
	const string ConfigHost = "downloads.example";

	// ---- trophies ----

	[Fact]
	public void TrophyProgressionOfEachMatchIsSavedAndReadBackAfterARestart()
	{
		// Each call plays a whole match up to the stats scene on one save. Two matches make
		// BrawlClub 2, and 30 + 12 shots make TonsOfBullets 42.
		EndOfMatch(new Structures.PlayerStats { timeInGame = 20f, shotsFired = 30f });
		EndOfMatch(new Structures.PlayerStats { timeInGame = 20f, shotsFired = 12f });
		// A fresh start reloads the trophies from the save, so these values must have been written
		// to disk.
		StartGame("Credits");
		Assert.Equal(2, Trophies.Instance.GetTrophyProgression(Trophy.BrawlClub));
		Assert.Equal(42, Trophies.Instance.GetTrophyProgression(Trophy.TonsOfBullets));
		// This reads the raw save key, which checks the Trophy.<name>.Progression key format
		// itself and not only the Trophies API.
		Assert.Equal(2, SaveDataManager.Instance.CurrentSave.GetInt("Trophy.WidowMaker.Progression", 0));
	}

	// ---- progression ----

	[Fact]
	public void ProgressionCountersAndThePeaGunUnlockSurviveARestart()
	{
		StartGame("Credits");
		Assert.False(GameProgression.IsUnlocked(Structures.ShipCannons.PeaGun));
		// four old-school matches so far; the fifth (basic shots only) reaches DontNeedPower and unlocks the PeaGun
		Trophies.Instance.SetTrophyProgression(Trophy.DontNeedPower, 4);
		// Quitting commits the save, so the progression of 4 is on disk before EndOfMatch starts
		// the game again.
		GameUtils.ApplicationQuitSafe();
		// baseShotsFired equals shotsFired, so every shot was a basic shot.
		EndOfMatch(new Structures.PlayerStats { timeInGame = 20f, baseShotsFired = 12f, shotsFired = 12f, AsteroidsDestroyed = 3f });
		StartGame("Credits");
		Assert.True(GameProgression.IsUnlocked(Structures.ShipCannons.PeaGun));
		Assert.Equal(5, Trophies.Instance.GetTrophyProgression(Trophy.DontNeedPower));
		// EndOfMatch always plays UrukBelt Alpha, so one match gives a use count of 1 for that
		// sector.
		Assert.Equal(1, GameProgression.UseCount(Structures.LocationEnum.UrukBelt, Structures.SectorEnum.Alpha));
		Assert.Equal(12, GameProgression.Count(GameProgression.Stat.ShotsFired));
		Assert.Equal(3, GameProgression.Count(GameProgression.Stat.AsteroidsDestroyed));
		Assert.True(GameProgression.Count(GameProgression.Stat.AchievementsUnlocked) > 0);

		// a save that cannot be read is an error, not a new save
		File.Delete(Path.Combine(saveFolder, "saveData"));
		// A directory now has the save's file name, so the file exists but cannot be opened for
		// reading.
		Directory.CreateDirectory(Path.Combine(saveFolder, "saveData"));
		StartGame("Credits");
		Assert.Contains(Host.Errors, e => e.Contains("UnauthorizedAccessException"));
	}

	// ---- downloaded data ----

	[Fact]
	public void AServedZipChangesAStringFromTheNextStart()
	{
		// The served language file is the shipped one with only the Multiplayer text changed, so
		// any other difference would show up as a missing key.
		string lang = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "DownloadedData/Language/LangDB.xml"));
		TcpListener server = Serve(Zip("Language/LangDB.xml", lang.Replace(">Multiplayer<", ">Brawl Together<")));
		try
		{
			StartGame("Credits");
			// The download runs in the background after start-up. A non-null DownloadedData on the
			// current save means it has arrived.
			RunUntil(() => SaveDataManager.Instance.CurrentSave.DownloadedData != null);
			// The running session still uses the StreamingAssets text. Downloaded data is only
			// applied from the next start.
			Assert.Equal("Multiplayer", LocalizationDataLoader.GetLocalizatedKey("MAINMENU_MULTIPLAYER"));
			Restart();
		}
		finally
		{
			// Both the server and the host mapping are removed before the restart's result is
			// checked. Other tests must not reach this server.
			server.Stop();
			Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		}
		// The server is gone by now, so the changed text must come from the data that the first
		// run stored.
		Assert.Equal("Brawl Together", LocalizationDataLoader.GetLocalizatedKey("MAINMENU_MULTIPLAYER"));
		// the zip has no tuning file: that one still comes from StreamingAssets
		Assert.True(Registry.tuningDB.ContainsKey("CannonConversion"));
	}

	[Fact]
	public void AFailedDownloadLeavesTheStreamingAssetsFiles()
	{
		// Port 0 lets the OS pick a free port. Its number is read and the listener stopped, so the
		// mapped address refuses connections.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		Environment.SetEnvironmentVariable("WWW_HOSTS", ConfigHost + "=127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
		closed.Stop();
		try
		{
			string printed = Printed(() =>
			{
				StartGame("Credits");
				// output is the writer that Printed installs, so this waits on the console text
				// written so far. It stops after at most 1000 steps.
				RunUntil(() => output.ToString().Contains("Config download"));
			});
			Assert.Contains("[DOWNLOAD] Config download error", printed);
			Restart();
		}
		finally
		{
			Environment.SetEnvironmentVariable("WWW_HOSTS", null);
		}
		// After a failed download nothing is stored, and after a restart the strings still come
		// from StreamingAssets.
		Assert.Null(SaveDataManager.Instance.CurrentSave.DownloadedData);
		Assert.Equal("Multiplayer", LocalizationDataLoader.GetLocalizatedKey("MAINMENU_MULTIPLAYER"));
	}

	// ---- analytics ----

	[Fact]
	public void TheTitleMenuSendsTheSystemStatsAndDeferredEventsWaitForTheResume()
	{
		// the start-up defers trophies and analytics; the title menu traces the system stats, then resumes
		string title = Printed(() => StartGame("MainMenu"));
		// The title menu traces the system stats only after start-up resumes the deferred
		// analytics, so they appear in the text printed by the start itself.
		Assert.Contains("[GA] Connected_GamePad", title);
		Assert.Contains("[GA] GameLanguage:English", title);
		// a match defers them again (GameSetup) until the match stats resume
		Trophies.Instance.StartDeferringTrophies();
		// While trophies are deferred, an analytics trace prints nothing.
		Assert.DoesNotContain("Players_Quantity", Printed(() => AnalyticsData.Trace(AnalyticsData.GameDetails.Players_Quantity.ToString(), 3)));
		// Stopping the deferral flushes the held trace with its value: here 3 players.
		Assert.Contains("[GA] Players_Quantity 3", Printed(() => Trophies.Instance.StopDeferringTrophies()));
	}

	// ---- replay ----

	[Fact]
	public void AReplayOnTheTestMoviolaCallsBackAfterThreeSeconds()
	{
		StartGame("Credits");
		GameObject go = new GameObject("moviola");
		Camera camera = go.AddComponent<Camera>();
		// The camera starts disabled so that the assertion after ReplayStart shows that
		// ReplayStart enabled it.
		camera.enabled = false;
		StandaloneTestMoviola moviola = go.AddComponent<StandaloneTestMoviola>();
		moviola.Initialize(10, false);
		bool finished = false;
		// The stopwatch measures real time. RunUntil sleeps 10 ms per frame, so the moviola's
		// clock advances in wall time.
		Stopwatch clock = Stopwatch.StartNew();
		Assert.True(moviola.ReplayStart(() => finished = true));
		Assert.True(camera.enabled);
		RunUntil(() => finished);
		Assert.True(finished);
		// The callback must come after about three seconds. The upper bound leaves room for frame
		// and sleep overhead.
		Assert.InRange(clock.Elapsed.TotalSeconds, 2.9, 5.0);
		// Skipping the replay disables the camera again.
		moviola.ReplaySkip();
		Assert.False(camera.enabled);
	}

	// ---- trophy rules ----

	[Fact]
	public void OneShotTrophiesAwardAtOnceProgressiveOnesAtTheirThreshold()
	{
		// A fresh instance is used because after a normal start-up the awards would be deferred
		// and "Awarded" would not be printed.
		Trophies trophies = TrophiesWithoutStartUp();
		Assert.Contains("Awarded trophy: CantTouchMe", Printed(() => trophies.AwardTrophy(Trophy.CantTouchMe)));
		// 9 is below Suicide's threshold, so the increment returns false and prints nothing.
		string below = Printed(() => Assert.False(trophies.IncrementTrophyProgression(Trophy.Suicide, 9)));
		Assert.DoesNotContain("Awarded", below);
		// 9 + 5 = 14 crosses the threshold, so this increment returns true and prints the award.
		Assert.Contains("Awarded trophy: Suicide", Printed(() => Assert.True(trophies.IncrementTrophyProgression(Trophy.Suicide, 5))));
		// The total of 14 is stored as 10, so progression is capped at the threshold.
		Assert.Equal(10, trophies.GetTrophyProgression(Trophy.Suicide));
		Assert.Empty(Host.Errors);
		// the wrong call for each kind is reported
		trophies.AwardTrophy(Trophy.BrawlClub);
		trophies.IncrementTrophyProgression(Trophy.AllShips, 1);
		trophies.SetTrophyProgression(Trophy.Suicide, 3);
		// Each of the three wrong calls adds exactly one reported error.
		Assert.Equal(3, Host.Errors.Count);
		// The rejected SetTrophyProgression left the capped value unchanged.
		Assert.Equal(10, trophies.GetTrophyProgression(Trophy.Suicide));
	}

	[Fact]
	public void AwardsAreDeferredFromStartUpAndDuringAMatch()
	{
		Trophies trophies = TrophiesWithoutStartUp();
		trophies.StartDeferringTrophies();
		Assert.DoesNotContain("Awarded", Printed(() => trophies.AwardTrophy(Trophy.CantTouchMe)));
		// the standalone trophies never report initialized, so stopping leaves the awards deferred
		Assert.DoesNotContain("Awarded", Printed(() => trophies.StopDeferringTrophies()));
		StartGame("Credits");
		// After a normal start the award print is held back, but the progression count is stored
		// at once.
		Assert.DoesNotContain("Awarded", Printed(() => Trophies.Instance.IncrementTrophyProgression(Trophy.InstantDead, 1)));
		Assert.Equal(1, Trophies.Instance.GetTrophyProgression(Trophy.InstantDead));
	}

	// ---- platform classes ----

	[Fact]
	public void ScreenClassesLetterboxTrimTextAndKeepTheSafeAreaForDebugBuilds()
	{
		StartGame("Credits");
		// 1920x1200 is 16:10. A 16:9 picture at full width is 1080 rows high: 1080 / 1200 = 0.9 of
		// the screen, with a 0.05 bar above and below.
		Screen.SetResolution(1920, 1200, true);
		// The scene is reloaded so the camera is set up for the new resolution.
		Application.LoadLevel("Credits");
		Host.RunFrames(2);
		Rect rect = Camera.main.rect;
		Assert.Equal(0.9f, rect.height, 3);
		Assert.Equal(0.05f, rect.y, 3);
		Assert.Equal(1f, rect.width, 3);

		GameObject safe = new GameObject("safe");
		safe.AddComponent<SafeScreenArea>();
		Host.Step();
		// Unity's overloaded == reports a destroyed object as null. The safe-area object has
		// removed its own GameObject within one frame.
		Assert.True(safe == null);

		GameObject label = new GameObject("gamertag");
		XBoxOneUserNameController names = label.AddComponent<XBoxOneUserNameController>();
		names.username = label.AddComponent<TextMesh>();
		names.username.text = "SpaceBrawlerChampion";
		names.maxTextAreaSize = 4f;
		// RequireReceiver makes the call report an error if no component handles FormatText.
		label.SendMessage("FormatText", SendMessageOptions.RequireReceiver);
		// With a text area of 4, the 20-letter name is cut down and ends in an ellipsis.
		Assert.Equal("Space...", names.username.text);
	}

	[Fact]
	public void PrecacheAndNetworkServicesDoTheirPartAtStart()
	{
		StartGame("Credits");
		GameObject go = new GameObject("precache");
		// The object starts inactive so that its lists can be filled before activation runs the
		// component's start-up code.
		go.SetActive(false);
		PrecacheGO precache = go.AddComponent<PrecacheGO>();
		GameObject held = new GameObject("heldObject");
		precache.objects = new List<GameObject> { held };
		precache.resNames = new List<string> { "UI/transition" };
		precache.soundResNames = new List<string> { "menuLoop" };
		precache.useStaticCache = true;
		go.SetActive(true);
		// With the static cache on, the held object can be looked up by its name.
		Assert.Same(held, CacheUtils.GetGameObject("heldObject"));

		XBoxOneNetworkServices xbox = go.AddComponent<XBoxOneNetworkServices>();
		StandaloneNetworkServices standalone = go.AddComponent<StandaloneNetworkServices>();
		Coroutine run = null;
		string printed = Printed(() =>
		{
			xbox.StartCoroutine(xbox.Initialize());
			run = standalone.StartCoroutine(standalone.Initialize());
			Host.Step();
		});
		Assert.Contains("[NETWORK] Initialize (FAKE).", printed);
		// The standalone initialization finishes within the single frame that was stepped.
		Assert.True(run.done);
	}

	// ---- helpers ----

	// Quit the way the game does (it commits the save), then start again on the same save data.
	void Restart()
	{
		// Quitting through GameUtils commits the save before the next start reads it.
		GameUtils.ApplicationQuitSafe();
		StartGame("Credits");
	}

	// A Trophies object that the start-up has not initialized (nothing defers its awards).
	Trophies TrophiesWithoutStartUp()
	{
		// Resetting the host drops the running game. Pointing it back at saveFolder keeps the same
		// save data for the new Trophies instance.
		Host.Reset();
		Host.PersistentDataPath = saveFolder;
		return Trophies.Instance;
	}

	// A brawl of player 1 (these stats, survivor) against a bot in sector UrukBelt Alpha ends: the stats scene.
	void EndOfMatch(Structures.PlayerStats player1)
	{
		// Each call starts fresh on the same save, so repeated matches add up their trophy
		// progress.
		StartGame("Credits");
		Registry.tournament = new Structures.TournamentStats();
		Registry.tournament.winType = Structures.WinType.Tournament;
		Registry.tournament.location = Structures.LocationEnum.UrukBelt;
		Registry.tournament.sector = Structures.SectorEnum.Alpha;
		// The survivor list holds 0-based player indices: 0 is player 1.
		Registry.tournament.lastMatchSurvivor = new List<int> { 0 };
		Registry.playerShips = new Structures.ShipPref[4];
		// Player 2's stats only have a game time. The slots of players 3 and 4 stay null, as they
		// do for players who never joined.
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[] { player1, new Structures.PlayerStats { timeInGame = 20f }, null, null };
		for (int i = 0; i < 2; i++)
		{
			// i == 1 makes the second ship a bot.
			Registry.playerShips[i] = new Structures.ShipPref(Structures.ShipHulls.Tank, Structures.ShipCannons.Laser, i == 1);
			Registry.tournament.playerMatchStats[i] = new Structures.PlayerMatchStats();
		}
		Application.LoadLevel("GameStats");
		// Five frames let the stats scene load and process the match, and the asserts then check
		// it got there without errors.
		Host.RunFrames(5);
		Assert.Equal("GameStats", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	// Frames in real time until done.
	static void RunUntil(Func<bool> done)
	{
		// The loop gives up after 1000 frames, about ten seconds, without failing. The caller's
		// own assertion reports the timeout.
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Host.Step();
			Thread.Sleep(10);
		}
	}

	// What the run writes to the console (also in output while it runs).
	static StringWriter output;

	/// <summary>
	/// Runs the action with the console redirected to a new static writer, restores the real
	/// console even if the action throws, then echoes the captured text to it and returns that
	/// text.
	/// </summary>
	static string Printed(Action run)
	{
		TextWriter console = Console.Out;
		output = new StringWriter();
		Console.SetOut(output);
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
		}
		console.Write(output);
		return output.ToString();
	}

	/// <summary>
	/// Builds an in-memory zip with one UTF-8 entry at the given path inside the archive.
	/// </summary>
	static byte[] Zip(string entry, string text)
	{
		using (ZipFile zip = new ZipFile())
		using (MemoryStream stream = new MemoryStream())
		{
			zip.AddEntry(entry, Encoding.UTF8.GetBytes(text));
			zip.Save(stream);
			return stream.ToArray();
		}
	}

	// An HTTP server on 127.0.0.1 that serves the zip at the path of StandaloneDownloadedData's URL; WWW_HOSTS points
	// the URL's host at it.
	static TcpListener Serve(byte[] zip)
	{
		// Port 0 takes a free port. The mapping to it is set before any client can ask for the
		// host.
		TcpListener server = new TcpListener(IPAddress.Loopback, 0);
		server.Start();
		Environment.SetEnvironmentVariable("WWW_HOSTS", ConfigHost + "=127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port);
		Task.Run(() =>
		{
			try
			{
				while (true)
				{
					using (TcpClient client = server.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream);
						// Only the request line matters. The header lines are read and dropped up
						// to the blank line that ends them.
						string request = reader.ReadLine();
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						// Only the exact GET path of the config zip gets the zip. Any other
						// request gets an empty 404.
						bool found = request.StartsWith("GET /gametest/iswb_config/test_config.zip ");
						byte[] body = found ? zip : new byte[0];
						// Content-Length and Connection: close let the client read the whole body.
						// The using blocks then close the connection.
						byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		});
		// Stopping the listener makes the blocked accept throw. The two catch blocks end the
		// serving task quietly.
		return server;
	}
}
