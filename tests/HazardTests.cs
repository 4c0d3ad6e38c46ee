/*
 * Checks bots, hazards, sector spawning and the alien rush inside the Game scene. StartMatch fills
 * Registry by hand, as the selector would, and loads Game directly. Tests then move ships with
 * Place and spawn prefabs from Resources at chosen points. They advance game time with wait or
 * Host.Step and check positions, life and the per-player stats in Registry.lastMatchPlayersStats.
 * Ship n is the object PlayerShip0n, and its stats sit at index n-1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Bots, hazards, sector spawns and the alien rush.
public class HazardTests : GameTest
{
	// Registry as the selector and the map leave it, one ship per letter (H human with the PeaGun, B bot with the bots' Shotgun),
	// then the match scene of that location and sector.
	void StartMatch(Structures.LocationEnum location, int sector, string ships, Action<Structures.TournamentStats> setup = null)
	{
		// Any boot resets Host and Registry; Game itself is loaded by hand further down, once
		// Registry is filled.
		StartGame("Credits");
		// Reseeding after the boot makes the match draw the same random values on every run.
		UnityEngine.Random.InitState(8);
		Structures.TournamentStats t = new Structures.TournamentStats();
		t.currentMatch = 1;
		t.matchs = 3;
		t.winType = Structures.WinType.Tournament;
		// These arrays have four slots whatever the ships string holds, so it may have at most
		// four letters; slots past its length stay null.
		t.playerMatchStats = new Structures.PlayerMatchStats[4];
		t.gameMode = Structures.GameMode.FreeForAll;
		t.location = location;
		t.sector = (Structures.SectorEnum)sector;
		t.mapSize = (int)SectorDataLoader.LoadSetting(location, t.sector).mapSize;
		Registry.tournament = t;
		Registry.botSkill = BotsSkill.Madness;
		Registry.playerShips = new Structures.ShipPref[4];
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
		for (int i = 0; i < ships.Length; i++)
		{
			bool bot = ships[i] == 'B';
			// Every letter other than B gives a human with the PeaGun.
			Registry.playerShips[i] = new Structures.ShipPref(Structures.ShipHulls.Paladin, bot ? Structures.ShipCannons.Shotgun : Structures.ShipCannons.PeaGun, bot);
			Registry.lastMatchPlayersStats[i] = new Structures.PlayerStats();
			t.playerMatchStats[i] = new Structures.PlayerMatchStats();
			t.playerMatchStats[i].Init();
		}
		// Runs after the defaults and before the load, so it can change mode, teams or enemies,
		// and also Registry fields that StartGame has already reset.
		if (setup != null)
			setup(t);
		Application.LoadLevel("Game");
		Host.RunFrames(5);
	}

	static PlayerInputCtrl Ship(int n)
	{
		GameObject go = GameObject.Find("PlayerShip0" + n);
		// Null once the ship is destroyed or is not in the match.
		return go == null ? null : go.GetComponent<PlayerInputCtrl>();
	}

	static List<GameObject> Named(string prefab)
	{
		// This is a prefix match, so clones and copies of clones count too, and a short prefix
		// takes every name that begins with it.
		return Host.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefab)).ToList();
	}

	static GameObject Spawn(string path, float x, float y)
	{
		return (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), new Vector3(x, y, 0f), Quaternion.identity);
	}

	static void Place(PlayerInputCtrl ship, float x, float y)
	{
		ship.transform.position = new Vector3(x, y, 0f);
		// Zeroing velocity stops physics from carrying the ship off the placed point before the
		// next check.
		ship.rigidbody2D.velocity = Vector2.zero;
	}

	// Player 1 two units left of the target, facing it, fires until it is gone or for that long at most.
	void ShootAt(GameObject target, float seconds)
	{
		target.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Place(Ship(1), target.transform.position.x - 2f, target.transform.position.y);
		// A turn of 270° about z points the ship's up axis to +x, toward the target two units to
		// its right.
		Ship(1).transform.rotation = Quaternion.Euler(0f, 0f, 270f);
		Type("hold 1 BasicFire");
		// Steps one frame at a time. Unity's null check ends the loop as soon as the target is
		// destroyed; otherwise it ends after about that many seconds of game time.
		for (float t = 0f; t < seconds && target != null; t += Time.deltaTime)
			Host.Step();
		Type("release 1 BasicFire");
	}

	// ---- bots ----

	[Fact]
	public void BotsChaseAimAndFireAtTheOtherShips()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HBB");
		Type("wait 2.8");
		Vector3 start = GameObject.Find("SpawnPoint_Player2").transform.position;
		Assert.Equal(AIBehaviour.BehaviourStates.SeekingPlayers, Ship(2).GetComponent<AIBehaviour>().state);
		Assert.Contains(Ship(2).GetComponent<AIMovement>().targetGO, new[] { Ship(1).gameObject, Ship(3).gameObject });
		Type("wait 2");
		Assert.True(Vector3.Distance(start, Ship(2).transform.position) > 1f);
		// Ships 2 and 3 are the bots, so their stats sit at indices 1 and 2.
		Assert.True(Registry.lastMatchPlayersStats[1].shotsFired > 0f && Registry.lastMatchPlayersStats[2].shotsFired > 0f);
		Assert.True(Registry.lastMatchPlayersStats[1].energyUsedForSpecial > 0f);
		Assert.True(Registry.lastMatchPlayersStats[1].damageCausedToOtherPlayers + Registry.lastMatchPlayersStats[2].damageCausedToOtherPlayers > 0f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ABotLowOnLifeGoesForALifePowerUpAndTakesIt()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HB");
		Type("wait 2.8");
		PlayerInputCtrl bot = Ship(2);
		Place(Ship(1), -7f, -4f);
		Place(bot, 1f, 0f);
		// At 20% life the bot must switch to SeekingLife within 0.1 s, aimed at the spawned
		// power-up rather than at player 1 in the far corner.
		bot.life = bot.maxLife * 0.2f;
		GameObject powerUp = Spawn("PowerUps/PowerUpLife", 6f, 1f);
		Type("wait 0.1");
		Assert.Equal(AIBehaviour.BehaviourStates.SeekingLife, bot.GetComponent<AIBehaviour>().state);
		Assert.Same(powerUp, bot.GetComponent<AIMovement>().targetGO);
		Type("wait 4");
		Assert.True(powerUp == null);
		Assert.True(Registry.lastMatchPlayersStats[1].powerUpsTaken >= 1);
		// Within 4 s the power-up must be gone and must have lifted the bot above half life.
		Assert.True(bot.life > bot.maxLife * 0.5f);
	}

	[Fact]
	public void BotsTargetTheNearestEnemyNeverATeammateAndSightBotsOnlyWhatTheySee()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HBHH", t =>
		{
			t.gameMode = Structures.GameMode.TeamDeathMatch;
			t.team1 = new List<int> { 1, 2 };
			t.team2 = new List<int> { 3, 4 };
		});
		Type("wait 2.8");
		AIBehaviour behaviour = Ship(2).GetComponent<AIBehaviour>();
		AIMovement movement = Ship(2).GetComponent<AIMovement>();
		// Ship 1 at 1.5 units is closest but is a teammate. Ship 3 at 4 units is the nearest enemy
		// and ship 4 at 6 units the farther one, so both movement and weapon must pick ship 3.
		Place(Ship(2), 0f, 0f);
		Place(Ship(1), 1.5f, 0f);
		Place(Ship(3), 0f, -4f);
		Place(Ship(4), -6f, 0f);
		// Setting the bot back to Idle makes it choose again from the new positions.
		behaviour.state = AIBehaviour.BehaviourStates.Idle;
		Type("wait 0.1");
		Assert.Same(Ship(3).gameObject, movement.targetGO);
		Assert.Same(Ship(3).gameObject, Ship(2).GetComponentInChildren<AIWeapon>().target);

		// In sight mode, from the bottom-left corner, both enemies at the far right are out of
		// view, so the bot stays idle with no target. Ship 4, moved to 4 units away, is then
		// picked.
		behaviour.behaviourType = AIBehaviour.BehaviourType.SightAggressive;
		Place(Ship(2), -8f, -4.5f);
		Place(Ship(3), 8f, 4.5f);
		Place(Ship(4), 8f, -4.5f);
		Type("wait 0.1");
		Assert.Equal(AIBehaviour.BehaviourStates.Idle, behaviour.state);
		Assert.Null(movement.targetGO);
		Place(Ship(4), -4f, -4.5f);
		Type("wait 0.1");
		Assert.Same(Ship(4).gameObject, movement.targetGO);
	}

	[Fact]
	public void AnOutnumberedPlayerGetsPodsThatOrbitHimAndShoot()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HHH", t =>
		{
			t.gameMode = Structures.GameMode.TeamDeathMatch;
			t.team1 = new List<int> { 1 };
			t.team2 = new List<int> { 2, 3 };
		});
		Type("wait 2.8");
		List<AIOrbit> pods = UnityEngine.Object.FindObjectsOfType<AIOrbit>().ToList();
		// Player 1, alone against two, gets two pods, listed in orbitingObjs in the same order and
		// placed on his P01 layer.
		Assert.Equal(2, pods.Count);
		Assert.Equal(pods.Select(p => p.gameObject), Ship(1).orbitingObjs);
		Assert.All(pods, p => Assert.Equal(LayerMask.NameToLayer("P01"), p.gameObject.layer));
		Place(Ship(1), 0f, 0f);
		Place(Ship(2), 2f, 0f);
		Type("wait 2");
		// The pods stay between 0.6 and 1.8 units from him. Their shots count in his stats and
		// hurt ship 2, placed 2 units away.
		Assert.All(pods, p => Assert.InRange(Vector3.Distance(p.transform.position, Ship(1).transform.position), 0.6f, 1.8f));
		Assert.True(Registry.lastMatchPlayersStats[0].shotsFired > 0f);
		Assert.True(Ship(2).life < Ship(2).maxLife);
		// Pushed right from 0.3 units inside the screen edge, ship 1 must come out on the left
		// half, with the pods still around him.
		Place(Ship(1), Registry.screenRect.xMax - 0.3f, 0f);
		Type("1 MoveX 1", "wait 1", "1 MoveX 0", "wait 2");
		Assert.True(Ship(1).transform.position.x < 0f);
		Assert.All(pods, p => Assert.InRange(Vector3.Distance(p.transform.position, Ship(1).transform.position), 0.6f, 1.8f));
	}

	// ---- hazards ----

	[Fact]
	public void AsteroidsHurtShipsBreakIntoTheirChildrenAndComeBackOffScreen()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH");
		Type("wait 2.8");
		PlayerInputCtrl ship = Ship(2);
		// The rock starts 3 units right of ship 2 and moves at 6 units/s, so it reaches the ship
		// within the 0.5 s wait.
		Place(ship, 3f, -3f);
		GameObject rock = Spawn("Obstacles/AsteroidBig01", 6f, -3f);
		Type("wait 0.1");
		rock.GetComponent<Rigidbody2D>().velocity = new Vector2(-6f, 0f);
		Type("wait 0.5");
		Assert.True(ship.life < ship.maxLife);
		// Every point of life ship 2 lost must be logged as asteroid damage at stats index 1.
		Assert.Equal(ship.maxLife - ship.life, Registry.lastMatchPlayersStats[1].damageTakenFromAsteroids, 3);

		// Ship 2 is moved away so only the rock is in player 1's fire.
		Place(ship, 6f, 4f);
		Vector3 at = rock.transform.position;
		ShootAt(rock, 3f);
		Assert.True(rock == null);
		Assert.Equal(2, Named("AsteroidMedium0").Count);
		Assert.All(Named("AsteroidMedium0"), m => Assert.True(Vector3.Distance(m.transform.position, at) < 2f));
		Assert.Equal(1f, Registry.lastMatchPlayersStats[0].AsteroidsDestroyed);
		// The broken rock comes back off screen as a copy of its clone, with 20 life. Two medium
		// pieces appear within 2 units of where it broke.
		GameObject back = Assert.Single(Named("AsteroidBig01(Clone)(Clone)"));
		Assert.False(Registry.screenRect.Contains(back.transform.position));
		Assert.Equal(20f, back.GetComponent<AsteroidCtrl>().life);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AnExplosiveAsteroidBlastsTheShipsAroundAndAnEnergizedOneTakesDoubleHits()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH");
		Type("wait 2.8");
		AsteroidCtrl plain = Spawn("Obstacles/AsteroidMedium01", -6f, -4f).GetComponent<AsteroidCtrl>();
		AsteroidCtrl energized = Spawn("Obstacles/AsteroidMedium01", -4.5f, -4f).GetComponent<AsteroidCtrl>();
		Type("wait 0.1");
		energized.isEnergized = true;
		Assert.Single(energized.GetComponentsInChildren<ParticleSystem>());
		// Fixed size and unit scale make the two rocks alike. They start 1.5 units apart and close
		// at 2 units/s, so they collide within the wait.
		plain.fixedSize = energized.fixedSize = true;
		plain.transform.localScale = energized.transform.localScale = Vector3.one;
		plain.rigidBody2D.velocity = new Vector2(1f, 0f);
		energized.rigidBody2D.velocity = new Vector2(-1f, 0f);
		Type("wait 0.5");
		// The energized rock loses twice what the plain one loses in the same collision, and then
		// stops being energized.
		Assert.Equal(2f * (plain.lifeBackup - plain.life), energized.lifeBackup - energized.life, 3);
		Assert.False(energized.isEnergized);

		PlayerInputCtrl ship = Ship(2);
		GameObject rock = Spawn("Obstacles/ExplosiveAsteroidBig02", 2f, 0f);
		Type("wait 0.1");
		rock.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Ship 2 sits 1.8 units above the explosive rock, and the rock's blast must take exactly
		// 40 life from it.
		Place(ship, rock.transform.position.x, rock.transform.position.y + 1.8f);
		ShootAt(rock, 3f);
		Assert.True(rock == null);
		Assert.Single(Named("DamageExplosion"));
		Assert.Equal(ship.maxLife - 40f, ship.life, 3);
	}

	[Fact]
	public void SolarWindAndBlackHolesPushAndPull()
	{
		StartMatch(Structures.LocationEnum.GalaxyCore, 1, "HH");
		Type("wait 3");
		SolarWindCtrl wind = UnityEngine.Object.FindObjectsOfType<SolarWindCtrl>().Single();
		Assert.Equal(0.5f, Physics2D.gravity.magnitude, 3);
		// The wind sets gravity of 0.5 pointing 90° past its own z angle, and the ship drifts
		// along it.
		Assert.Equal(MathUtils.AngleToVector2(wind.transform.eulerAngles.z + 90f).x * 0.5f, Physics2D.gravity.x, 3);
		Assert.True(Vector2.Dot(Ship(1).rigidbody2D.velocity, Physics2D.gravity) > 0.1f);

		// A second StartMatch resets everything for a sector without wind.
		StartMatch(Structures.LocationEnum.StectorG62, 1, "HH");
		Type("wait 2.8");
		Assert.Equal(Vector2.zero, Physics2D.gravity);
		Assert.Equal(2f, UnityEngine.Object.FindObjectsOfType<BlackHoleCtrl>().Single().intensity);
		Place(Ship(1), -4f, 0f);
		Type("wait 2");
		// Within 2 s the black hole pulls ship 1 more than half a unit right of x = -4.
		Assert.True(Ship(1).transform.position.x > -3.5f);

		// The bomb pulls ship 2 down from 3 units above it. Four seconds later the ship, put 2
		// units above, is no longer pulled, and the bomb is gone 8.2 s after its spawn.
		Place(Ship(2), 5f, 3f);
		GameObject bomb = Spawn("Hazards/BlackHoleBomb", 5f, 0f);
		Type("wait 2");
		Assert.True(Ship(2).transform.position.y < 2.8f);
		Type("wait 2");
		Place(Ship(2), 5f, 2f);
		Type("wait 2");
		Assert.True(Ship(2).transform.position.y > 2.2f);
		Type("wait 2.2");
		Assert.True(bomb == null);
	}

	[Fact]
	public void AliensShootShipsKamikazesBlowUpOnThemAndANestHatchesAliensWhenShot()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH");
		Type("wait 2.8");
		PlayerInputCtrl ship = Ship(2);
		Place(ship, 5f, -3f);
		GameObject fighter = Spawn("Enemy/AlienFighter", 0f, -3f);
		Type("wait 2");
		// Within 2 s the fighter, 5 units left of ship 2, targets it and hits it.
		Assert.Same(ship.gameObject, fighter.GetComponent<AIMovement>().targetGO);
		Assert.Equal(LayerMask.NameToLayer("Alien"), fighter.layer);
		Assert.True(Registry.lastMatchPlayersStats[1].damageTakenFromAliens > 0f);
		// too close, it backs off
		Place(ship, 5f, -3f);
		fighter.transform.position = new Vector3(3.5f, -3f, 0f);
		Type("wait 0.5");
		Assert.True(Vector3.Distance(ship.transform.position, fighter.transform.position) > 1.5f);
		UnityEngine.Object.Destroy(fighter);

		Place(ship, 5f, -3f);
		float life = ship.life;
		// A kamikaze 3 units away must reach ship 2 within 2 s and blow up once, for at least 50
		// damage.
		GameObject kamikaze = Spawn("Enemy/AlienKamikaze", 2f, -3f);
		Type("wait 2");
		Assert.True(kamikaze == null);
		Assert.Single(Named("DamageExplosion"));
		Assert.True(ship.life <= life - 50f);

		GameObject nest = Spawn("Obstacles/AlienNest", 0f, 3f);
		Type("wait 0.1");
		// Ship 2 is moved clear of player 1's line of fire. The nest must still exist after 0.5 s
		// of shots, because its position is read afterwards.
		Place(ship, 7f, -4f);
		ShootAt(nest, 0.5f);
		GameObject hatched = Assert.Single(Named("AlienFighter"));
		Assert.InRange(Vector3.Distance(hatched.transform.position, nest.transform.position), 1f, 3f);
	}

	[Fact]
	public void HardRocksSparkWrecksBoostThemselvesAndCometsRamShips()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH");
		Type("wait 2.8");
		GameObject solid = Spawn("Obstacles/AsteroidSolid1", 2f, 0f);
		Type("wait 0.1");
		// A short burst must leave sparks and bring the solid rock below 150 life.
		ShootAt(solid, 0.3f);
		Assert.NotEmpty(Host.SceneObjects().Where(g => g.activeInHierarchy && g.name.StartsWith("Sparkle_White")));
		Assert.True(solid.GetComponent<AsteroidCtrl>().life < 150f);

		GameObject wreck = Spawn("Obstacles/ShipWrekBoost", -3f, -3f);
		Type("wait 0.1");
		Rigidbody2D body = wreck.GetComponent<Rigidbody2D>();
		// Once stopped dead, the wreck must speed itself up along the way it faces within 4 s.
		body.velocity = Vector2.zero;
		body.angularVelocity = 0f;
		Type("wait 4");
		Assert.True(Vector2.Dot(body.velocity, MathUtils.RotationToVector2(wreck.transform.rotation)) > 0f);

		PlayerInputCtrl ship = Ship(2);
		Place(ship, 6f, 3f);
		float life = ship.life;
		// The comet starts 3 units below ship 2. Within 1 s it must hit for exactly 10 and be
		// above y = 1.
		GameObject comet = Spawn("Hazards/Comet", 6f, 0f);
		Type("wait 1");
		Assert.Equal(life - 10f, ship.life, 3);
		Assert.True(comet.transform.position.y > 1f);
	}

	[Fact]
	public void CometsKeepCrossingTheArenaAndBulletsWearThemDown()
	{
		StartMatch(Structures.LocationEnum.LuthienVII, 1, "HH");
		HashSet<GameObject> placed = new HashSet<GameObject>(), crossed = new HashSet<GameObject>();
		// Over 40 s, each comet must first appear unseen, off screen. A comet later seen on screen
		// and then destroyed counts as a crossing, and all but one placed comet must cross.
		for (float t = 0f; t < 40f; t += Time.deltaTime)
		{
			Host.Step();
			foreach (GameObject c in Named("Comet"))
				if (placed.Add(c))
					Assert.False(c.GetComponent<Renderer>().isVisible);
				else if (c.GetComponent<Renderer>().isVisible)
					crossed.Add(c);
		}
		Assert.True(placed.Count >= 3);
		Assert.True(crossed.Count(c => c == null) >= placed.Count - 1);

		GameObject comet = Spawn("Hazards/Comet", 2f, 0f);
		// A stopped comet must be worn down by fire within 5 s. Assert.False uses Unity's bool
		// conversion, which is false once the object is destroyed.
		comet.GetComponent<ObstacleCtrl>().speed = 0f;
		ShootAt(comet, 5f);
		Assert.False(comet);
	}

	// ---- sector spawns ----

	[Fact]
	public void TheSectorFileFillsTheArenaAndKeepsSpawning()
	{
		// Two enemies are asked for; both aliens must start off screen, and they are then removed.
		StartMatch(Structures.LocationEnum.UrukBelt, 2, "HH", t => t.enemies = 2);
		List<GameObject> aliens = Host.SceneObjects().Where(g => g.tag == "Alien").ToList();
		Assert.Equal(2, aliens.Count);
		Assert.All(aliens, a => Assert.False(Registry.screenRect.Contains(a.transform.position)));
		aliens.ForEach(UnityEngine.Object.Destroy);
		Type("wait 1");
		// Rocks on the Background layer are cosmetic: they have no collider and isCosmetic is set.
		List<GameObject> cosmetic = Host.SceneObjects().Where(g => g.layer == LayerMask.NameToLayer("Background") && g.GetComponent<AsteroidCtrl>() != null).ToList();
		Assert.InRange(cosmetic.Count, 2, 4);
		Assert.All(cosmetic, g => Assert.Null(g.GetComponent<Collider2D>()));
		Assert.All(cosmetic, g => Assert.True(g.GetComponent<AsteroidCtrl>().isCosmetic));
		Assert.InRange(Named("AsteroidBig01").Count - cosmetic.Count, 1, 3);
		Assert.InRange(Named("AsteroidBig02").Count, 1, 2);
		Assert.InRange(Named("AsteroidMedium01").Count, 1, 2);
		Assert.Same(Registry.gameSetup.GetComponent<SpawnCtrl>(), Registry.spawnCtrl);
		int big = Named("AsteroidBig02").Count;
		// The random spawner holds exactly these two prefabs. After 25 s there must be more
		// AsteroidBig02 rocks and at least one life power-up, either on screen or taken.
		Assert.Equal(new[] { "AsteroidBig02", "PowerUpLife" }, Registry.gameSetup.randomSpawnCtrl.objects.Select(o => o.prefab.name));
		Type("wait 25");
		Assert.True(Named("AsteroidBig02").Count > big);
		Assert.True(Named("PowerUpLife").Count + Registry.lastMatchPlayersStats[0].powerUpsTaken + Registry.lastMatchPlayersStats[1].powerUpsTaken > 0);
	}

	[Fact]
	public void SpawnsGoOnOrOffScreenOrWhereSaidAndJustOneWaitsForTheLastToGo()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH");
		Type("wait 0.5");
		GameObject rock = (GameObject)Resources.Load("Obstacles/AsteroidMedium01");
		SpawnCtrl spawn = Registry.spawnCtrl;
		// With onScreen true the rock spawns inside screenRect, with false outside it, and custom
		// uses the given point.
		Assert.True(Registry.screenRect.Contains(spawn.Spawn(rock, true).transform.position));
		Assert.False(Registry.screenRect.Contains(spawn.Spawn(rock, false).transform.position));
		Assert.Equal(new Vector3(1f, 2f, 0f), spawn.Spawn(rock, false, PositionTypeEnum.custom, new Vector2(1f, 2f)).transform.position);

		RandomSpawnCtrl random = Registry.gameSetup.randomSpawnCtrl;
		RandomSpawnElement one = new RandomSpawnElement { prefab = (GameObject)Resources.Load("Obstacles/AsteroidBig01"), minRespawnTime = 1f, maxRespawnTime = 1f, onScreen = true, isUnique = true };
		RandomSpawnElement many = new RandomSpawnElement { prefab = (GameObject)Resources.Load("Obstacles/AsteroidBig02"), minRespawnTime = 1f, maxRespawnTime = 1f, justOne = false };
		random.objects.Add(one);
		random.objects.Add(many);
		// One step spawns both new elements: the unique one on screen, the other off screen.
		Host.Step();
		Assert.True(Registry.screenRect.Contains(one.respawnedObj.transform.position));
		Assert.False(Registry.screenRect.Contains(many.respawnedObj.transform.position));
		Type("wait 2.1");
		// With a 1 s respawn time, the unique rock stays single and keeps no respawn list, while
		// the other grows to three by 2.1 s.
		Assert.Single(Named("AsteroidBig01"));
		Assert.Empty(one.respawnedObj.GetComponent<AsteroidCtrl>().objectsToRespawn);
		Assert.Equal(3, Named("AsteroidBig02").Count);
		Assert.NotEmpty(many.respawnedObj.GetComponent<AsteroidCtrl>().objectsToRespawn);
		// Once the unique rock is destroyed, one replacement must appear within 1.1 s.
		UnityEngine.Object.Destroy(one.respawnedObj);
		Type("wait 1.1");
		Assert.Single(Named("AsteroidBig01"));
	}

	// ---- alien rush ----

	[Fact]
	public void AfterTheMatchTimeTheAlienRushAlertPlaysAndAliensComeToFight()
	{
		// matchMaxTime is set in setup because StartGame restores Registry first. With 1 s, the
		// alert shows between 15.5 and 16.5 s.
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HH", t => Registry.matchMaxTime = 1f);
		Type("wait 15.5");
		Assert.False(GameObject.Find("AlienRushAlert"));
		Type("wait 1");
		Assert.Contains(Host.SceneObjects(), g => g.activeInHierarchy && g.GetComponent<TextMesh>() != null && g.GetComponent<TextMesh>().text == "ALIEN RUSH!");
		// No aliens appear while the alert shows; 3 s later it is gone and two aliens target
		// Ship-tagged objects.
		Assert.Empty(Host.SceneObjects().Where(g => g.tag == "Alien"));
		Type("wait 3");
		Assert.False(GameObject.Find("AlienRushAlert"));
		List<AIMovement> aliens = UnityEngine.Object.FindObjectsOfType<AIMovement>().ToList();
		Assert.Equal(2, aliens.Count);
		Assert.All(aliens, a => Assert.Equal("Ship", a.targetGO.tag));
		Type("wait 10");
		// After 10 s of fighting, at least one ship is hurt or destroyed.
		Assert.Contains(new[] { 1, 2 }, n => Ship(n) == null || Ship(n).life < Ship(n).maxLife);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheAlienRushCountsDownAsSoonAsTwoPlayersAreLeft()
	{
		StartMatch(Structures.LocationEnum.TrainingArea, 1, "HHH");
		Type("wait 2.8");
		// Ship 3 dies credited to index 0, leaving two players. The alert then shows on the same
		// schedule, and three aliens follow.
		Ship(3).lastHitBy = 0;
		Ship(3).Damage(Ship(3).life + 1f);
		Type("wait 15.5");
		Assert.False(GameObject.Find("AlienRushAlert"));
		Type("wait 1");
		Assert.True(GameObject.Find("AlienRushAlert"));
		Type("wait 3");
		Assert.Equal(3, Host.SceneObjects().Count(g => g.tag == "Alien"));
	}
}
