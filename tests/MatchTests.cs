/*
 * Runs whole matches through the game host and checks the result. StartMatch writes a tournament
 * and four-slot ship and stats arrays into Registry, loads the match scene and runs five frames.
 * Each test then types timed input and waits, and asserts on three things: ships found by name,
 * the active TextMesh texts, and the stats and flags the match writes back into Registry. Ships
 * only appear once the countdown ends, so most tests wait 2.8 seconds before touching them.
 * Registry is global state shared by every test; StartMatch overwrites only the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The match (Game, Game_Coop): start, flying, wrap, fire, shield and turbo, death, self-destruct, end, camera, pause.
public class MatchTests : GameTest
{
	// Registry as the brawl menu, the ship selector and the map leave it (Paladin + PeaGun for everyone), then the scene RulesCtrl loads.
	void StartMatch(Structures.WinType winType, int players = 2, Action<Structures.TournamentStats> setup = null)
	{
		// The game is booted on another scene first, and Registry is filled only after that,
		// before the match scene loads.
		StartGame("Credits");
		Structures.TournamentStats t = new Structures.TournamentStats();
		t.currentMatch = 1;
		t.matchs = 3;
		t.winType = winType;
		// The arrays always have four slots. Only the first `players` entries are filled below, so
		// the remaining slots keep their default value.
		t.playerMatchStats = new Structures.PlayerMatchStats[4];
		t.gameMode = Structures.GameMode.FreeForAll;
		t.location = Structures.LocationEnum.TrainingArea;
		t.sector = Structures.SectorEnum.Alpha;
		t.mapSize = (int)Structures.MapSizeEnum.Average;
		Registry.tournament = t;
		Registry.playerShips = new Structures.ShipPref[4];
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
		for (int i = 0; i < players; i++)
		{
			Registry.playerShips[i] = new Structures.ShipPref(Structures.ShipHulls.Paladin, Structures.ShipCannons.PeaGun);
			Registry.lastMatchPlayersStats[i] = new Structures.PlayerStats();
			t.playerMatchStats[i] = new Structures.PlayerMatchStats();
			t.playerMatchStats[i].Init();
		}
		// setup runs after every default is in place, so it can override any tournament or
		// Registry field, such as finalMatch, the team lists or the bounty targets.
		if (setup != null)
			setup(t);
		// Cooperative and Single load Game_Coop; every other win type loads Game.
		bool coop = winType == Structures.WinType.Cooperative || winType == Structures.WinType.Single;
		Application.LoadLevel(coop ? "Game_Coop" : "Game");
		// Five frames let the scene start up before any input is typed. The ships are not spawned
		// yet, which the first test asserts.
		Host.RunFrames(5);
	}

	static PlayerInputCtrl Ship(int n)
	{
		// n is the one-based player number. A null result is read by the tests as a ship not yet
		// spawned or already destroyed.
		GameObject go = GameObject.Find("PlayerShip0" + n);
		return go == null ? null : go.GetComponent<PlayerInputCtrl>();
	}

	// Puts the shooter two units left of the target, facing it (the cannon points where the ship points).
	static void Aim(PlayerInputCtrl shooter, PlayerInputCtrl target)
	{
		// Both ships sit on y = 0, two units apart, so shots fired along the shooter's facing
		// reach the target almost at once.
		target.transform.position = new Vector3(1f, 0f, 0f);
		shooter.transform.position = new Vector3(-1f, 0f, 0f);
		shooter.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
	}

	// A hit from another player that leaves no life.
	static void Kill(int victim, int killer)
	{
		PlayerInputCtrl ship = Ship(victim);
		// lastHitBy is zero-based, so killer 1 is stored as 0, and killer 0 (used by the co-op
		// test) is stored as -1.
		ship.lastHitBy = killer - 1;
		// Damage of life + 1 always takes life below zero. The single Host.Step lets the death
		// handling run before the caller asserts.
		ship.Damage(ship.life + 1);
		Host.Step();
	}

	static List<string> Texts()
	{
		// Only active objects are read, so hidden labels are never matched. Duplicate texts are
		// kept.
		return Host.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponent<TextMesh>() != null).Select(g => g.GetComponent<TextMesh>().text).ToList();
	}

	[Fact]
	public void MatchStartPlacesTheShipsAndCountsDown()
	{
		StartMatch(Structures.WinType.Tournament);
		Assert.Null(Ship(1));
		// One second in, both the "3" and "2" labels are active, yet the game has not started; it
		// starts once GO shows at about 1.8 seconds.
		Type("wait 1");
		Assert.Contains("3", Texts());
		Assert.Contains("2", Texts());
		Assert.False(Registry.gameSetup.isGameStarted);
		Type("wait 0.8");
		Assert.Contains("GO!", Texts());
		Assert.True(Registry.gameSetup.isGameStarted);
		// Player 1 spawns at (-4, 2.25) and player 2 at the mirrored point (4, -2.25). Each ship's
		// layer is named from its zero-padded number, so player 2 is on P02.
		Assert.Equal(new Vector3(-4f, 2.25f, 0f), Ship(1).transform.position);
		Assert.Equal(new Vector3(4f, -2.25f, 0f), Ship(2).transform.position);
		Assert.Equal(Ship(2).maxLife, Ship(2).life);
		Assert.Equal(LayerMask.NameToLayer("P02"), Ship(2).gameObject.layer);
		Assert.Equal(2, Registry.gameSetup.inGamePlayers.Count);
		Type("wait 1");
		Assert.DoesNotContain("GO!", Texts());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MovingPushesAndTurnsTheShipUnderItsSpeedCap()
	{
		StartMatch(Structures.WinType.Tournament);
		// Three seconds of MoveX 1 is long enough to reach the speed cap. The ship moves only
		// along x: y stays at its spawn height of 2.25 and the heading stays at 270.
		Type("wait 2.8", "1 MoveX 1", "wait 3");
		PlayerInputCtrl ship = Ship(1);
		Assert.True(ship.transform.position.x > -1f);
		Assert.Equal(2.25f, ship.transform.position.y, 3);
		Assert.Equal(270f, ship.transform.eulerAngles.z, 1);
		Assert.Equal(ship.maxVelocity, ship.rigidbody2D.velocity.magnitude, 1);
		Assert.Equal(4f, Ship(2).transform.position.x, 3);
		// player 1's pad goes to player 2: the mouse pointer aims for him
		Rewired.ReInput.players.GetPlayer(1).controllers.AddController(Rewired.ReInput.players.GetPlayer(0).controllers.Joysticks[0], true);
		Type("wait 0.5");
		Assert.Same(ship, GameObject.Find("MousePointer").GetComponent<MousePointerCtrl>().playerInput);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AShipLeavingOneEdgeComesBackAtTheOther()
	{
		StartMatch(Structures.WinType.Tournament);
		Type("wait 2.8");
		// The ship is placed 0.3 units short of screenRect's right edge. One push to the right
		// crosses the edge, which shows the wrap effect at once, and one second later the ship is
		// back on screen on the left half.
		Ship(1).transform.position = new Vector3(Registry.screenRect.xMax - 0.3f, 0f, 0f);
		Type("1 MoveX 1");
		Assert.Contains(Host.SceneObjects(), g => g.activeInHierarchy && g.GetComponent<WrapFXElement>() != null);
		Type("wait 1");
		Assert.True(Ship(1).transform.position.x < 0f);
		Assert.True(Ship(1).GetComponent<SpaceWrap>().onScreen);
	}

	[Fact]
	public void BasicFireShootsPooledBulletsThatHitTheOtherShipAndEndWithTheirLife()
	{
		StartMatch(Structures.WinType.Tournament);
		Type("wait 2.8");
		PlayerInputCtrl p1 = Ship(1), p2 = Ship(2);
		Aim(p1, p2);
		// Half a second of held fire must produce at least three shots, at least two of them hits.
		// The same damage total must appear in the shooter's stats, the victim's stats and the "-"
		// damage popup.
		Type("hold 1 BasicFire", "wait 0.5", "release 1 BasicFire");
		float taken = p2.maxLife - p2.life;
		Assert.True(Registry.lastMatchPlayersStats[0].baseShotsFired >= 3);
		Assert.True(taken >= 2 * p1.cannonCtrl.damage);
		Assert.Equal(taken, Registry.lastMatchPlayersStats[0].damageCausedToOtherPlayers, 3);
		Assert.Equal(taken, Registry.lastMatchPlayersStats[1].damageTakenFromOtherPlayers, 3);
		Assert.Contains("-" + taken, Texts());
		Type("wait 1");
		// Only active bullets are counted, because pooled bullets can stay in the scene while
		// inactive. All of them must be gone once their life ends.
		Assert.DoesNotContain(Host.SceneObjects(), g => g.activeInHierarchy && g.GetComponent<BulletCtrl>() != null);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShieldTakesAHitOnEnergyAndTurboSpendsEnergyToGoFaster()
	{
		StartMatch(Structures.WinType.Tournament);
		Type("wait 2.8");
		PlayerInputCtrl p1 = Ship(1), p2 = Ship(2);
		Aim(p1, p2);
		// Player 2 holds the shield while player 1 fires once. Life stays full, and energy drops
		// by more than the cannon's damage.
		Type("hold 2 Shield", "1 BasicFire", "wait 0.3");
		Assert.True(p2.shieldActive);
		Assert.Equal(p2.maxLife, p2.life);
		Assert.True(p2.energy < p2.maxEnergy - p1.cannonCtrl.damage);
		Type("release 2 Shield", "wait 0.5");
		Assert.False(p2.shieldActive);
		float energy = p2.energy;
		// Once the shield is released, energy must rise again over the next half second.
		Type("wait 0.5");
		Assert.True(p2.energy > energy);

		// Two seconds of turbo must push speed past 1.5 times the normal cap and spend more than
		// 30 energy. The stats must count that spending too.
		Type("hold 1 Boost", "1 MoveY 1", "wait 2");
		Assert.True(p1.turboActive);
		Assert.True(p1.rigidbody2D.velocity.magnitude > p1.maxVelocity * 1.5f);
		Assert.True(p1.energy < p1.maxEnergy - 30f);
		Assert.True(Registry.lastMatchPlayersStats[0].energyUsedForTurbo > 30f);
	}

	[Fact]
	public void EnergyUnderTheThresholdCannotStartTheShieldButKeepsItGoing()
	{
		StartMatch(Structures.WinType.Tournament);
		Type("wait 2.8");
		PlayerInputCtrl p1 = Ship(1);
		// energyTreshold is a fraction of maxEnergy. For example, with maxEnergy 100 and a
		// threshold of 0.3, the ship gets 25 here and cannot raise the shield, then 35 below and
		// can.
		p1.energy = p1.maxEnergy * (p1.energyTreshold - 0.05f);
		Type("hold 1 Shield");
		Assert.False(p1.shieldActive);
		Type("release 1 Shield");
		p1.energy = p1.maxEnergy * (p1.energyTreshold + 0.05f);
		Type("hold 1 Shield", "wait 0.5");
		Assert.True(p1.shieldActive);
		// Once raised, the shield keeps running after energy falls below the threshold.
		Assert.True(p1.energy < p1.maxEnergy * p1.energyTreshold);
		Type("wait 0.4");
		Assert.True(p1.shieldActive);
	}

	[Fact]
	public void DeathCreditsTheKillerAndCollectsTheBountyOnTheVictim()
	{
		StartMatch(Structures.WinType.Tournament, 3, t =>
		{
			Registry.useBounty = true;
			// Players 1 and 3 both put a bounty on zero-based player 1 (ship 2). That gives ship 2
			// a bountyOn of 2, shown on screen, and the killer collects both.
			Registry.lastMatchPlayersStats[0].bountedPlayer = 1;
			Registry.lastMatchPlayersStats[2].bountedPlayer = 1;
		});
		Type("wait 2.8");
		PlayerInputCtrl p1 = Ship(1), p2 = Ship(2);
		Assert.Equal(2, p2.bountyOn);
		Assert.Contains("2", Texts());
		Aim(p1, p2);
		// One unit of life left means a single shot is fatal.
		p2.life = 1f;
		Type("1 BasicFire", "wait 0.3");
		Assert.Null(Ship(2));
		Structures.PlayerStats killer = Registry.lastMatchPlayersStats[0];
		Assert.Equal(1, killer.kills);
		// Both lists use zero-based indices: ship 2 shows up as 1 in playersKilled, and its
		// killedBy of 0 means ship 1. Two ships remain, so the match goes on.
		Assert.Equal(new List<int> { 1 }, killer.playersKilled);
		Assert.Equal(2, killer.bountiesCollected);
		Assert.Equal(0, Registry.lastMatchPlayersStats[1].killedBy);
		Assert.Contains(Host.SceneObjects(), g => g.name == "debris(Clone)");
		Assert.False(Registry.gameSetup.gameOver);
	}

	[Fact]
	public void HoldingBoostShieldAndBothFiresBlowsTheShipUp()
	{
		StartMatch(Structures.WinType.Tournament);
		// Holding all four actions together destroys ship 1 within 0.2 seconds. Player 2 gets no
		// kill but wins as the only ship left.
		Type("wait 2.8", "hold 1 Boost", "hold 1 Shield", "hold 1 BasicFire", "hold 1 SpecialFire");
		Assert.NotNull(Ship(1));
		Type("wait 0.2");
		Assert.Null(Ship(1));
		Assert.True(Registry.lastMatchPlayersStats[0].commitSuicide);
		Assert.Equal(0, Registry.lastMatchPlayersStats[0].killedBy);
		Assert.Equal(0f, Registry.lastMatchPlayersStats[1].kills);
		Assert.Equal(1, Registry.tournament.playerMatchStats[1].wins);
	}

	[Fact]
	public void TheLastShipAliveWinsAndTheStatsSceneFollows()
	{
		StartMatch(Structures.WinType.Tournament, 3);
		Type("wait 2.8");
		// Killing the first of three ships leaves two alive, so the match continues; the second
		// kill ends it. lastMatchSurvivor lists zero-based indices.
		Kill(2, 1);
		Assert.False(Registry.gameSetup.gameOver);
		Kill(3, 1);
		Assert.True(Registry.gameSetup.gameOver);
		Assert.Equal(1, Registry.tournament.playerMatchStats[0].wins);
		Assert.Equal(new List<int> { 0 }, Registry.tournament.lastMatchSurvivor);
		Type("wait 2");
		// Two seconds after the end the "MATCH OVER" text shows without any Winner object. Eight
		// seconds after that, the GameStats scene has loaded.
		Assert.Contains("MATCH OVER", Texts());
		Assert.False(GameObject.Find("Winner"));
		Type("wait 8");
		Assert.Equal("GameStats", Application.loadedLevelName);
	}

	[Fact]
	public void TheFinalMatchShowsTheWinner()
	{
		// With finalMatch set, the end screen names the surviving player in place of "MATCH OVER".
		StartMatch(Structures.WinType.Champion, 2, t => t.finalMatch = true);
		Type("wait 2.8");
		Kill(1, 2);
		Type("wait 2");
		Assert.Contains("PLAYER 2 WINS", Texts());
		Assert.DoesNotContain("PLAYER 1 WINS", Texts());
		Assert.DoesNotContain("MATCH OVER", Texts());
	}

	[Fact]
	public void ATeamWinsWhenTheOtherTeamIsDown()
	{
		StartMatch(Structures.WinType.Tournament, 4, t =>
		{
			t.gameMode = Structures.GameMode.TeamDeathMatch;
			// Teams are listed by one-based player number. Teammates 1 and 3 ignore each other's
			// collisions, while opponents 1 and 2 collide.
			t.team1 = new List<int> { 1, 3 };
			t.team2 = new List<int> { 2, 4 };
		});
		Type("wait 3");
		Assert.True(Physics2D.GetIgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P03")));
		Assert.False(Physics2D.GetIgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P02")));
		Assert.Equal(Structures.TeamEnum.Blue, Ship(4).teamID);
		// After 2 dies by 1 and 1 dies by 4, players 3 and 4 are left, one per team, so the match
		// goes on. Once 3 kills 4, team 1 wins, but the win goes only to survivor 3 (index 2) and
		// not to the dead teammate 1.
		Kill(2, 1);
		Kill(1, 4);
		Assert.False(Registry.gameSetup.gameOver);
		Kill(4, 3);
		Assert.True(Registry.gameSetup.gameOver);
		Assert.Equal(new List<int> { 2 }, Registry.tournament.lastMatchSurvivor);
		Assert.Equal(1, Registry.tournament.playerMatchStats[2].wins);
		Assert.Equal(0, Registry.tournament.playerMatchStats[0].wins);
	}

	[Fact]
	public void AGladiatorRespawnsUntilHisLivesAreSpent()
	{
		StartMatch(Structures.WinType.Gladiator, 2, t => t.matchs = 1);
		Type("wait 2.8");
		// Each gladiator starts with two lives. A kill takes one, and after 2.5 seconds the ship
		// respawns at full life with its count "1" on screen.
		Assert.Equal(2, Registry.tournament.playerMatchStats[1].lifeLeft);
		Kill(2, 1);
		Assert.Equal(1, Registry.tournament.playerMatchStats[1].lifeLeft);
		Assert.False(Registry.gameSetup.gameOver);
		Type("wait 2.5");
		Assert.NotNull(Ship(2));
		Assert.Equal(Ship(2).maxLife, Ship(2).life);
		Assert.Contains("1", Texts());
		Kill(2, 1);
		Assert.True(Registry.gameSetup.gameOver);
		Assert.Equal(0, Registry.tournament.playerMatchStats[1].lifeLeft);
		// The survivor, index 0, is listed but not credited with a win in this mode.
		Assert.Equal(0, Registry.tournament.playerMatchStats[0].wins);
		Assert.Equal(new List<int> { 0 }, Registry.tournament.lastMatchSurvivor);
	}

	[Fact]
	public void AGladiatorMatchWithADurationEndsOnTime()
	{
		StartMatch(Structures.WinType.Gladiator, 2, t => t.customMatchDuration = 3);
		Type("wait 1");
		// The timer reads 03:00 one second in. The match is still running at 4.5 seconds and over
		// by 5 seconds, with both ships alive, so the survivor list stays empty.
		Assert.Contains("03:00", Texts());
		Type("wait 3.5");
		Assert.False(Registry.gameSetup.gameOver);
		Type("wait 0.5");
		Assert.True(Registry.gameSetup.gameOver);
		Assert.Contains("00:00", Texts());
		Assert.Empty(Registry.tournament.lastMatchSurvivor);
		Assert.NotNull(Ship(1));
		Type("wait 2");
		Assert.Contains("MATCH OVER", Texts());
	}

	[Fact]
	public void ACoopMatchEndsWhenAllAreDead()
	{
		StartMatch(Structures.WinType.Cooperative);
		Assert.Equal("Game_Coop", Application.loadedLevelName);
		Type("wait 2.8");
		// In the co-op scene, the players' layers ignore collisions with each other.
		Assert.True(Physics2D.GetIgnoreLayerCollision(LayerMask.NameToLayer("P01"), LayerMask.NameToLayer("P02")));
		// Killer 0 stores lastHitBy as -1. The match only ends when both ships are dead, with no
		// survivor listed.
		Kill(1, 0);
		Assert.False(Registry.gameSetup.gameOver);
		Kill(2, 0);
		Assert.True(Registry.gameSetup.gameOver);
		Assert.Empty(Registry.tournament.lastMatchSurvivor);
		Type("wait 10");
		Assert.Equal("GameStats", Application.loadedLevelName);
	}

	[Fact]
	public void TheCameraFitsTheMapAndShakesAndSlowsTimeOnADeath()
	{
		StartMatch(Structures.WinType.Tournament, 3);
		Type("wait 2.8");
		Camera cam = Camera.main;
		// With three players on an Average map, the size traces to 5 + 1.5 - 1.5 = 5. The screen
		// rect is then 10 units tall and 10 × 16 / 9 ≈ 17.78 wide, centred on the origin.
		Assert.Equal(5f + 0.5f * 3 - 1.5f, cam.orthographicSize);
		float width = 10f * 16f / 9f;
		Assert.Equal(new Rect(-width / 2, -5f, width, 10f), Registry.screenRect);
		Assert.Equal("TrainingArea", Registry.gameCameraCtrl.background.sprite.name);
		Assert.Equal(new Color(90 / 255f, 110 / 255f, 150 / 255f), Registry.gameCameraCtrl.backColor);
		Kill(3, 1);
		// A death slows time and moves the camera off its rest point at (0, 0, -10). Both are
		// restored within two seconds.
		Type("wait 0.1");
		Assert.True(Time.timeScale < 1f);
		Assert.NotEqual(new Vector3(0f, 0f, -10f), cam.transform.position);
		Type("wait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new Vector3(0f, 0f, -10f), cam.transform.position);
	}

	[Fact]
	public void PauseStopsTimeResumesAndQuitsToTheTitle()
	{
		StartMatch(Structures.WinType.Tournament);
		Type("wait 2.8", "1 MenuStart", "wait 1");
		// Pausing sets timeScale to 0, so a second of MoveX cannot move the ship.
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Registry.isPause);
		Assert.Contains("> RESUME <", Texts());
		Vector3 position = Ship(1).transform.position;
		Type("1 MoveX 1", "wait 1", "1 MoveX 0");
		Assert.Equal(position, Ship(1).transform.position);
		// RESUME is the selection when the pause menu opens, so confirming right away resumes the
		// game.
		Type("1 MenuConfirm", "wait 0.5");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Registry.isPause);
		Assert.DoesNotContain("PAUSE", Texts());

		// One step down selects QUIT. Confirming opens a question where MenuX -1 selects YES, and
		// within five seconds the title scene is loaded with time running again.
		Type("1 MenuStart", "wait 1", "1 MenuY -1", "1 MenuY 0");
		Assert.Contains("> QUIT <", Texts());
		Type("1 MenuConfirm", "1 MenuX -1", "1 MenuX 0");
		Assert.Contains("> YES <", Texts());
		Type("1 MenuConfirm", "wait 5");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}
}
