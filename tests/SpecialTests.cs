/*
 * Plays two-ship matches through typed input commands and checks each cannon's special, the
 * passives of several hulls, and the power-ups. Most checks read player 1's energy spent on
 * specials and the life player 2 has lost. Match resets the registry, loads the game scene and
 * finds both ships, so a test must call it before Face or any check, and call it again to change
 * hull. Tuning reads expected numbers from the loaded tuning data, so most assertions follow those
 * values rather than fixed ones.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Cannon specials, hull passives and power-ups in a match, and the energy rules of the specials.
public class SpecialTests : GameTest
{
	/// <summary>
	/// Player ships 1 and 2, found by name once the match scene is running; each call to Match
	/// finds them again.
	/// </summary>
	PlayerInputCtrl p1, p2;

	// Registry as the ship selector and the map leave it (player 1 with the hull and cannon under test, player 2 a Paladin with
	// the PeaGun), then the scene RulesCtrl loads, up to the end of the countdown.
	void Match(Structures.ShipCannons cannon, Structures.ShipHulls hull = Structures.ShipHulls.Paladin)
	{
		StartGame("Credits");
		Structures.TournamentStats t = new Structures.TournamentStats();
		t.currentMatch = 1;
		t.matchs = 3;
		t.winType = Structures.WinType.Tournament;
		t.gameMode = Structures.GameMode.FreeForAll;
		t.location = Structures.LocationEnum.TrainingArea;
		t.sector = Structures.SectorEnum.Alpha;
		t.mapSize = (int)Structures.MapSizeEnum.Average;
		// Four stats slots with only the first two filled, matching the two ships set up below;
		// the last two ship entries stay null.
		t.playerMatchStats = new Structures.PlayerMatchStats[4];
		Registry.tournament = t;
		Registry.playerShips = new Structures.ShipPref[] { new Structures.ShipPref(hull, cannon),
			new Structures.ShipPref(Structures.ShipHulls.Paladin, Structures.ShipCannons.PeaGun), null, null };
		Registry.lastMatchPlayersStats = new Structures.PlayerStats[4];
		for (int i = 0; i < 2; i++)
		{
			Registry.lastMatchPlayersStats[i] = new Structures.PlayerStats();
			t.playerMatchStats[i] = new Structures.PlayerMatchStats();
			t.playerMatchStats[i].Init();
		}
		Application.LoadLevel("Game");
		// A few frames run after the load so the scene's ships exist before the typed wait lets
		// match time pass.
		Host.RunFrames(5);
		Type("wait 2.8");
		p1 = GameObject.Find("PlayerShip01").GetComponent<PlayerInputCtrl>();
		p2 = GameObject.Find("PlayerShip02").GetComponent<PlayerInputCtrl>();
	}

	// Player 1 that far left of player 2, both on the x axis, player 1 facing player 2.
	void Face(float distance)
	{
		// Face(4f) puts player 1 at x = -2 and player 2 at x = 2.
		p1.transform.position = new Vector3(-distance / 2, 0f, 0f);
		p2.transform.position = new Vector3(distance / 2, 0f, 0f);
		p1.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
		p2.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Passes when actual lies within expected ± tolerance, bounds included: Near(10, 10.5, 1)
	/// passes and Near(10, 11.5, 1) fails.
	/// </summary>
	static void Near(float expected, float actual, float tolerance)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	/// <summary>
	/// Life lost so far: 0 for an untouched ship, 30 for a ship at 70 of 100.
	/// </summary>
	static float Taken(PlayerInputCtrl p)
	{
		return p.maxLife - p.life;
	}

	/// <summary>
	/// Total energy player 1 has spent on specials in this match; tests compare it to whole
	/// multiples of specialEnergyCost to count paid shots.
	/// </summary>
	static float SpecialEnergy()
	{
		return Registry.lastMatchPlayersStats[0].energyUsedForSpecial;
	}

	/// <summary>
	/// Keeps only components whose objects are active in the hierarchy, so switched-off shots or
	/// effects are not counted.
	/// </summary>
	static List<T> Active<T>() where T : Component
	{
		return Object.FindObjectsOfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();
	}

	/// <summary>
	/// Looks up a number by section and key, so expected results follow the tuning data and not
	/// numbers fixed in the test.
	/// </summary>
	static float Tuning(string section, string key)
	{
		return Registry.tuningDB[section][key];
	}

	// ---- specials that fire per press, each shot paid once ----

	[Fact]
	public void TheShotgunFiresAVolleyOfPelletsForOneCharge()
	{
		Match(Structures.ShipCannons.Shotgun);
		Face(4f);
		Type("1 SpecialFire");
		// Only pellets are counted, by name prefix; one press must spawn the tuned quantity and
		// charge the cost once.
		Assert.Equal(Tuning("Shotgun", "bulletQuantity"), Active<BulletCtrl>().Count(b => b.name.StartsWith("ShotGunBullet")));
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
		Type("wait 0.5");
		// At 4 apart, at least 8 life is lost within half a second.
		Assert.True(Taken(p2) >= 2 * 4f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSniperAimsWhileHeldAndShootsOnRelease()
	{
		Match(Structures.ShipCannons.Sniper);
		Face(2f);
		Type("hold 1 SpecialFire", "wait 0.5");
		SniperCtrl sniper = p1.cannonCtrl.GetComponent<SniperCtrl>();
		// While the button is held, the sight sits on player 2 and normal fire is blocked; the
		// cost is paid on press, but no damage lands until release.
		Assert.True(sniper.sight.activeSelf);
		Assert.True(Vector3.Distance(sniper.sight.transform.position, p2.transform.position) < 0.5f);
		Assert.False(p1.cannonCtrl.canFire);
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
		Assert.Equal(0f, Taken(p2));
		Type("release 1 SpecialFire", "wait 0.3");
		Assert.False(sniper.sight.activeSelf);
		// Release fires one shot that takes exactly 30 life.
		Assert.Equal(30f, Taken(p2));
	}

	[Fact]
	public void TheHydraAlternatesSideAndFrontBarrelsWhileHeld()
	{
		Match(Structures.ShipCannons.Hydra);
		Face(4f);
		Type("hold 1 SpecialFire");
		HydraCtrl hydra = p1.cannonCtrl.GetComponent<HydraCtrl>();
		List<BulletCtrl> side = Active<BulletCtrl>();
		// The first shots come from the two side barrels, angled between 15 and 40 degrees off the
		// ship's 270 degree heading.
		Assert.Equal(2, side.Count);
		Assert.All(side, b => Assert.InRange(Mathf.Abs(b.transform.eulerAngles.z - 270f), 15f, 40f));
		Type("wait 0.1");
		// 0.1 s later two shots leave straight along the heading, while the left side barrel stays
		// turned.
		Assert.Equal(2, Active<BulletCtrl>().Count(b => Mathf.Abs(b.transform.eulerAngles.z - 270f) < 0.1f));
		Assert.NotEqual(0f, hydra.sideCannonLeft.transform.localEulerAngles.z);
		Type("release 1 SpecialFire", "wait 0.5");
		// Energy spent is a whole multiple of the cost, and at least two, so each shot made while
		// held is paid separately.
		Assert.Equal(0, SpecialEnergy() % p1.cannonCtrl.specialEnergyCost);
		Assert.True(SpecialEnergy() >= 2 * p1.cannonCtrl.specialEnergyCost);
		Assert.True(Taken(p2) >= 10f);
	}

	[Fact]
	public void TheVulcansOrbsChangeModeOnSpecialAndShootWithTheBasicFire()
	{
		Match(Structures.ShipCannons.Vulcan);
		Face(3f);
		ThetaCtrl theta = p1.cannonCtrl.GetComponent<ThetaCtrl>();
		// Before the special, the orbs are children of the ship's transform.
		Assert.Equal(p1.transform, theta.orbs[0].transform.parent);
		Type("1 SpecialFire", "wait 0.5");
		Assert.Equal(ThetaCtrl.FireMode.front, theta.fireMode);
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
		// In front mode both orbs sit above 0.4 on their local y.
		Assert.True(theta.orbs[0].transform.localPosition.y > 0.4f && theta.orbs[1].transform.localPosition.y > 0.4f);
		Type("1 BasicFire");
		// Orb shots are picked out by their tuned damage, and both must fly along the ship's
		// heading, compared to whole degrees.
		List<BulletCtrl> orbShots = Active<BulletCtrl>().Where(b => b.damage == Tuning("Theta", "orbDamage")).ToList();
		Assert.Equal(2, orbShots.Count);
		Assert.All(orbShots, b => Assert.Equal(p1.transform.rotation.eulerAngles.z, b.transform.eulerAngles.z, 0));
		// Two more presses 0.6 s apart end with the orbs back in rotate mode.
		Type("1 SpecialFire", "wait 0.6", "1 SpecialFire");
		Assert.Equal(ThetaCtrl.FireMode.rotate, theta.fireMode);
	}

	[Fact]
	public void TheHarmRiflesWavePushesAndHurtsWhatIsInFront()
	{
		Match(Structures.ShipCannons.HarmRifle);
		Face(2f);
		Type("1 SpecialFire");
		// One wave per press; 0.3 s later player 2 has been pushed along +x, away from player 1,
		// and has lost life.
		Assert.Single(Active<SonicWaveCtrl>());
		Type("wait 0.3");
		Assert.True(p2.rigidbody2D.velocity.x > 0.5f);
		Assert.True(Taken(p2) > 0f);
		Type("wait 1.2");
		// The wave is gone within 1.5 s of the press and was paid for once.
		Assert.Empty(Active<SonicWaveCtrl>());
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
	}

	[Fact]
	public void ThePeaGunHonksForItsEnergyAndShootsNothing()
	{
		Match(Structures.ShipCannons.PeaGun);
		Face(2f);
		Type("1 SpecialFire");
		// From full energy, energy drops by the cost within about one unit; no bullet appears and
		// only the barrel's particle effect plays.
		Near(p1.maxEnergy - p1.cannonCtrl.specialEnergyCost, p1.energy, 1.1f);
		Assert.Empty(Active<BulletCtrl>());
		Assert.True(p1.cannonCtrl.barrelGO.GetComponentInChildren<ParticleSystem>().isPlaying);
	}

	// ---- specials driven from a second press ----

	[Fact]
	public void TheGuidedMissileFollowsTheAimAndBlowsUpOnTheSecondPress()
	{
		Match(Structures.ShipCannons.GuidedMissile);
		Face(8f);
		// Holding the aim up for half a second steers the missile above the firing line, to y >
		// 0.3.
		Type("1 SpecialFire", "1 AimY 1", "wait 0.5", "1 AimY 0");
		GameObject missile = p1.cannonCtrl.GetComponent<GuidedMissileCtrl>().currentBullet;
		Assert.True(missile.transform.position.y > 0.3f);
		Assert.False(p1.cannonCtrl.canFire);
		// Player 2 is placed 1.2 below the missile so the blast from the second press reaches it;
		// at that distance the test expects half the missile's damage.
		p2.transform.position = missile.transform.position + Vector3.down * 1.2f;
		Type("1 SpecialFire");
		Assert.False(missile.activeSelf);
		Assert.Equal(Registry.lastMatchPlayersStats[0].shotsFired, Registry.lastMatchPlayersStats[0].shotsToScore + 1);
		Assert.Equal(missile.GetComponent<BulletCtrl>().damage / 2, Taken(p2));
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
	}

	[Fact]
	public void TheJavelinSplitsIntoItsDeltasOnTheSecondPress()
	{
		Match(Structures.ShipCannons.Javelin);
		Face(8f);
		Type("1 SpecialFire", "wait 0.5");
		JavelinCtrl javelin = p1.cannonCtrl.GetComponent<JavelinCtrl>();
		// Before the split, the flying javelin carries the tuned javelin damage.
		Assert.Equal(Tuning("Javelin", "javelinDamage"), javelin.currentBullet.GetComponent<BulletCtrl>().damage);
		Type("1 SpecialFire");
		// Deltas are picked out by their tuned damage; the second press must spawn the tuned
		// number of them on player 1's layer and clear currentBullet.
		List<BulletCtrl> deltas = Active<BulletCtrl>().Where(b => b.damage == Tuning("Javelin", "deltaDamage")).ToList();
		Assert.Equal(Tuning("Javelin", "deltaNumber"), deltas.Count);
		Assert.All(deltas, b => Assert.Equal(p1.gameObject.layer, b.gameObject.layer));
		Assert.Null(javelin.currentBullet);
	}

	// ---- specials that charge or run per second ----

	[Fact]
	public void TheLaserChargesWhileHeldAndBurnsWhatItMeetsOnRelease()
	{
		Match(Structures.ShipCannons.Laser);
		Face(4f);
		LaserCtrl laser = p1.cannonCtrl.GetComponent<LaserCtrl>();
		Type("hold 1 SpecialFire", "wait 1.1");
		Assert.Equal(LaserCtrl.LaserStates.Charging, laser.state);
		Assert.True(laser.readyGO.GetComponent<Renderer>().enabled);
		// Charging is paid over time: after 1.1 s held, about 1.2 costs have been spent, within
		// one unit.
		Near(p1.cannonCtrl.specialEnergyCost * 1.2f, SpecialEnergy(), 1f);
		Type("release 1 SpecialFire", "wait 0.5");
		// Energy is read while firing; it must have risen once the laser is idle again, because
		// recharge is blocked during firing and resumes afterwards.
		float energy = p1.energy;
		Assert.Equal(LaserCtrl.LaserStates.Firing, laser.state);
		Assert.False(p1.canRechargeEnergy);
		Assert.True(laser.laser.gameObject.activeSelf);
		// The beam ends 0.45 short of player 2's centre on x, where it meets that ship.
		Near(p2.transform.position.x - 0.45f, laser.laserEnd.transform.position.x, 0.05f);
		Assert.True(Taken(p2) > 10f);
		Type("wait 2.5");
		// After 2.5 s more, the laser is idle and switched off, and player 2 is still alive.
		Assert.True(p2.life > 0f);
		Assert.Equal(LaserCtrl.LaserStates.Idle, laser.state);
		Assert.False(laser.laser.gameObject.activeSelf);
		Assert.True(p1.energy > energy);
	}

	[Fact]
	public void TheSwarmChargesMissilesThatHomeOnAShip()
	{
		Match(Structures.ShipCannons.Swarm);
		Face(4f);
		// Player 2 is moved off the firing line to (1, 1.5), so the missiles have to turn to reach
		// it.
		p2.transform.position = new Vector3(1f, 1.5f, 0f);
		Type("hold 1 SpecialFire", "wait 1");
		Assert.Equal(SwarmCtrl.LaserStates.Charging, p1.cannonCtrl.GetComponent<SwarmCtrl>().state);
		Type("release 1 SpecialFire", "wait 0.2");
		// Release gives two homing missiles, which together deal exactly 16 within 1.5 s.
		Assert.Equal(2, Active<TargetSeeker>().Count);
		Type("wait 1.5");
		Assert.Equal(16f, Taken(p2));
		Assert.True(p1.canRechargeEnergy);
	}

	[Fact]
	public void TheFlamerStreamsFlamesForEnergyPerSecond()
	{
		Match(Structures.ShipCannons.Flamer);
		Face(2f);
		Type("hold 1 SpecialFire", "wait 0.5");
		Assert.Contains(Active<BulletCtrl>(), b => b.name.StartsWith("CosmicRay"));
		// At least half the shots the fire rate allows in 0.6 s; with a fireRate of 0.1, that is
		// 3.
		Assert.True(Registry.lastMatchPlayersStats[0].shotsFired >= 0.6f / Tuning("Flamer", "fireRate") / 2);
		Assert.False(p1.cannonCtrl.canFire);
		Type("wait 0.5", "release 1 SpecialFire");
		// After about 1 s held, spending near 1.1 costs shows the flamer is paid per second;
		// release frees normal fire again.
		Near(p1.cannonCtrl.specialEnergyCost * 1.1f, SpecialEnergy(), 0.15f);
		Assert.True(Taken(p2) > 3f);
		Assert.True(p1.cannonCtrl.canFire);
	}

	[Fact]
	public void TheLightSaberGrowsWhileHeldAndCutsAShipItMeets()
	{
		Match(Structures.ShipCannons.LightSaber);
		Face(2.5f);
		GameObject saber = p1.cannonCtrl.GetComponent<LightSaberCtrl>().saber;
		// The blade starts at zero length and grows past 0.7 scale within 0.5 s of holding.
		Assert.Equal(0f, saber.transform.localScale.y);
		Type("hold 1 SpecialFire", "wait 0.5");
		Assert.True(saber.transform.localScale.y > 0.7f);
		Assert.Contains(Host.SceneObjects(), g => g.name == "saber(Clone)");
		// Player 1 moves toward player 2 along +x for 0.6 s, bringing the blade into it for at
		// least one hit's tuned damage.
		Type("1 MoveX 1", "wait 0.6", "1 MoveX 0");
		Assert.True(Taken(p2) >= Tuning("LightSaber", "damage"));
		Type("release 1 SpecialFire", "wait 1");
		// After release, the blade shrinks back under 0.05.
		Assert.True(saber.transform.localScale.y < 0.05f);
	}

	[Fact]
	public void TheTeslaLinksAShipInItsRangeDrainingItsLifeIntoTheOwner()
	{
		Match(Structures.ShipCannons.Tesla);
		Face(2f);
		// Player 1 starts below full life so the drained life can show as a gain.
		p1.life = 50f;
		Type("hold 1 SpecialFire", "wait 1");
		Electricity link = Active<Electricity>().Single();
		Assert.Equal(p2.transform, link.destination);
		Near(Tuning("Tesla", "damage"), Taken(p2), 2f);
		// Player 1 gains, within 0.1, exactly what player 2 lost.
		Near(50f + Taken(p2), p1.life, 0.1f);
		Type("release 1 SpecialFire");
		Assert.Empty(Active<Electricity>());
	}

	[Fact]
	public void TheGravityGunHoldsAnAsteroidOnASpringAndThrowsItEnergized()
	{
		Match(Structures.ShipCannons.GravityGun);
		Face(8f);
		// a plain asteroid, as a sector spawn list places it
		GameObject rock = Registry.gameSetup.GetComponent<RandomSpawnCtrl>().Spawn((GameObject)Resources.Load("Obstacles/AsteroidMedium01"), true,
			PositionTypeEnum.custom, new Vector2(-4f, 1.5f));
		Type("hold 1 SpecialFire", "wait 0.3");
		SpringJoint2D spring = rock.GetComponent<SpringJoint2D>();
		// After 0.3 s held, the asteroid is on a spring to player 1's body, is owned by player 1
		// and has SpaceWrap turned off.
		Assert.Equal(p1.rigidbody2D, spring.connectedBody);
		Assert.Equal(p1, rock.GetComponent<AsteroidCtrl>().owner);
		Assert.False(rock.GetComponent<SpaceWrap>().enabled);
		// Player 1 boosts downward for 0.6 s before release; release removes the spring and leaves
		// the rock energized, its colour through CloneColor(1f) matching player 1's.
		Type("hold 1 Boost", "1 MoveY -1", "wait 0.6", "release 1 SpecialFire");
		Assert.Null(rock.GetComponent<SpringJoint2D>());
		Assert.True(rock.GetComponent<AsteroidCtrl>().isEnergized);
		Assert.Equal(p1.color, rock.GetComponent<AsteroidCtrl>().energizedColor.CloneColor(1f));
	}

	// ---- specials that lay an object ----

	[Fact]
	public void TheDeployersMineOpensSeeksAShipAndExplodes()
	{
		Match(Structures.ShipCannons.Deployer);
		Face(4f);
		// Turned to 90 degrees, player 1 faces away from player 2, so the mine has to seek its
		// target.
		p1.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		Type("1 SpecialFire");
		MineCtrl mine = Active<MineCtrl>().Single();
		Assert.Equal(MineCtrl.States.Close, mine.state);
		Assert.Equal(p1, mine.GetComponent<TargetSeeker>().owner);
		Type("wait 1.2");
		// After 1.2 s the mine has opened and moved to the Default layer; 1.5 s later it has
		// exploded and dealt exactly the tuned mine damage.
		Assert.NotEqual(MineCtrl.States.Close, mine.state);
		Assert.Equal(LayerMask.NameToLayer("Default"), mine.gameObject.layer);
		Type("wait 1.5");
		Assert.False(mine);
		Assert.Equal(Tuning("Deployer", "mineDamage"), Taken(p2));
		Assert.Equal(p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
		// a bot's shot (AIWeapon calls AIFire) is paid once too
		p1.cannonCtrl.GetComponent<DeployerCtrl>().AIFire();
		Assert.Equal(2 * p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
	}

	// No cannon of the selector carries the alpha gaiser: the test puts it on the deployer's cannon, as an inspector would.
	[Fact]
	public void TheAlphaGaisersTurretOpensShootsAndBreaksAtTheEndOfItsLife()
	{
		Match(Structures.ShipCannons.Deployer);
		Face(3f);
		GameObject cannon = p1.cannonCtrl.gameObject;
		// The deployer component is removed at once, so only the added controller is on the cannon
		// when SpecialFire is typed.
		Object.DestroyImmediate(cannon.GetComponent<DeployerCtrl>());
		AlphaGaiserCtrl gaiser = cannon.AddComponent<AlphaGaiserCtrl>();
		gaiser.bulletGO = (GameObject)Resources.Load("Bullets/GaiserBullet");
		gaiser.playerInputCtrl = p1;
		p1.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		Type("1 SpecialFire");
		GaiserTurretCtrl turret = Active<GaiserTurretCtrl>().Single();
		Assert.False(turret.openApparatus[0].activeSelf);
		Type("wait 1.5");
		Assert.Equal(GaiserTurretCtrl.States.Open, turret.state);
		Assert.True(turret.openApparatus[0].activeSelf);
		// The expected turret damage is the tuned value scaled by bulletDamageConversion.
		Assert.True(Taken(p2) >= Tuning("AlphaGaiser", "turretDamage") * Registry.bulletDamageConversion);
		// Player 2 is moved away before the test waits out the tuned turret life, after which the
		// turret object must be destroyed.
		p2.transform.position = new Vector3(6f, 4f, 0f);
		Type("wait " + Tuning("AlphaGaiser", "turretLife"));
		Assert.False(turret);
		// A bot's shot through AIFire is also paid once, making two costs in all.
		gaiser.AIFire();
		Assert.Equal(2 * p1.cannonCtrl.specialEnergyCost, SpecialEnergy());
	}

	// ---- energy rules ----

	[Fact]
	public void AShotSpecialNeedsItsWholeCostAndTakesItOncePerShot()
	{
		Match(Structures.ShipCannons.Shotgun);
		Face(4f);
		float cost = p1.cannonCtrl.specialEnergyCost;
		// With one unit less than the cost, the press fires nothing and spends nothing.
		p1.energy = cost - 1f;
		Type("1 SpecialFire");
		Assert.Empty(Active<BulletCtrl>());
		Assert.Equal(0f, SpecialEnergy());
		p1.energy = cost + 1f;
		// With one unit over the cost, holding for 2 s still fires and pays only once, leaving
		// less than the cost.
		Type("hold 1 SpecialFire", "wait 2", "release 1 SpecialFire");
		Assert.Equal(cost, SpecialEnergy());
		Assert.True(p1.energy < cost);
	}

	[Fact]
	public void ASpecialPaidPerSecondStartsOverTheThresholdAndRunsOnBelowIt()
	{
		Match(Structures.ShipCannons.GravityGun);
		Face(6f);
		// The threshold is maxEnergy times energyTreshold; for example, 100 and 0.3 give 30.
		float threshold = p1.maxEnergy * p1.energyTreshold;
		p1.energy = threshold - 5f;
		// 5 below the threshold, the hold starts nothing.
		Type("hold 1 SpecialFire", "wait 0.2");
		Assert.Equal(0f, SpecialEnergy());
		Type("release 1 SpecialFire");
		p1.energy = threshold + 1f;
		// 1 above the threshold the gun starts; after 0.5 s it has paid about 0.6 costs and
		// dropped under the threshold, and 0.5 s later the total reaches about 1.1 costs, so it
		// keeps running below the threshold.
		Type("hold 1 SpecialFire", "wait 0.5");
		Near(p1.cannonCtrl.specialEnergyCost * 0.6f, SpecialEnergy(), 0.1f);
		Assert.True(p1.energy < threshold);
		Type("wait 0.5");
		Near(p1.cannonCtrl.specialEnergyCost * 1.1f, SpecialEnergy(), 0.1f);
	}

	// ---- hull passives ----

	[Fact]
	public void BioRegeneratesAndWavesItsSpeedAndTentacles()
	{
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Bio);
		// Life is set to 50 so regeneration has room; ten samples 0.2 s apart span 2 s.
		p1.life = 50f;
		SineRotator tentacle = p1.GetComponentInChildren<SineRotator>();
		List<float> mods = new List<float>(), angles = new List<float>();
		for (int i = 0; i < 10; i++)
		{
			Type("wait 0.2");
			mods.Add(p1.maxVelocityMod);
			angles.Add(tentacle.transform.localEulerAngles.z);
		}
		// Two seconds at the tuned rate, within 0.1; the speed modifier must be seen both above
		// and below zero, and all ten tentacle angles must differ.
		Near(50f + 2f * Tuning("Bio", "lifeRechargeRate"), p1.life, 0.1f);
		Assert.True(mods.Any(m => m > 0f) && mods.Any(m => m < 0f));
		Assert.Equal(10, angles.Distinct().Count());
	}

	[Fact]
	public void OmnilithLosesLifeAndSpinsItsCircleFasterAsItWeakens()
	{
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Omnilith);
		Transform circle = p1.GetComponent<Omnilith>().circle.transform;
		p1.life = p1.maxLife;
		Type("wait 1");
		// Starting from full life, the ship loses the tuned rate in one second.
		Near(p1.maxLife - Tuning("Omnilith", "lifeLossRate"), p1.life, 0.05f);
		float slow = circle.localEulerAngles.z;
		p1.life = 10f;
		Type("wait 1");
		// The angle turned during the second second, wrapped into 0 to 360, must exceed ten times
		// the angle read after the first; a first reading of 12 degrees needs more than 120 next.
		Assert.True((circle.localEulerAngles.z - slow + 360f) % 360f > 10 * slow);
	}

	[Fact]
	public void GrinderSpinsItsSpikeAndProtoJumpsItsSpeed()
	{
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Grinder);
		Transform spike = p1.spikeGO.transform;
		float angle = spike.localEulerAngles.z;
		Type("wait 0.5");
		Assert.NotEqual(angle, spike.localEulerAngles.z);

		// Match is called again to load a fresh game with a Proto hull; from here on, p1 and p2
		// refer to the new ships.
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Proto);
		HashSet<float> mods = new HashSet<float>();
		for (int i = 0; i < 10; i++)
		{
			Type("wait 0.5");
			mods.Add(p1.maxVelocityMod);
		}
		// Ten samples 0.5 s apart must show at least three distinct speed modifiers, each from -1
		// to 2.
		Assert.True(mods.Count >= 3);
		Assert.All(mods, m => Assert.InRange(m, -1f, 2f));
	}

	[Fact]
	public void MonarchsTurretsShootAShipInSight()
	{
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Monarch);
		Face(2.5f);
		Mectron mectron = p1.GetComponent<Mectron>();
		// Each turret's weapon sits on its owner's layer.
		Assert.All(mectron.turrets, t => Assert.Equal(p1.gameObject.layer, t.GetComponentInChildren<AIWeapon>().gameObject.layer));
		Type("wait 2");
		// Within 2 s, the turrets land at least two shots' worth of damage on player 2 while
		// player 1 keeps full life.
		Assert.True(Taken(p2) >= 2 * Tuning("Monarch", "turretBulletDamage") * Registry.bulletDamageConversion);
		Assert.Equal(p1.maxLife, p1.life);
	}

	[Fact]
	public void GoliathsShieldTakesTheShotsFromTheFront()
	{
		Match(Structures.ShipCannons.PeaGun, Structures.ShipHulls.Goliath);
		Face(3f);
		// Face's rotations are replaced; player 2 turns to 90 degrees so its shot heads back at
		// player 1.
		p1.transform.rotation = Quaternion.Euler(0f, 0f, 270f);
		p2.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		DamageableObj shield = p1.GetComponentInChildren<GoliathShield>().GetComponent<DamageableObj>();
		Assert.Equal(p1, shield.owner);
		Type("2 BasicFire", "wait 0.5");
		// Player 2's single shot costs the shield exactly that cannon's damage and costs player 1
		// nothing.
		Assert.Equal(shield.maxLife - p2.cannonCtrl.damage, shield.life);
		Assert.Equal(p1.maxLife, p1.life);
	}

	// ---- power-ups ----

	// A power-up placed as the sector spawn lists place it, where player 1 runs into it.
	GameObject Take(string powerUp)
	{
		// Spawned half a unit to player 1's right; 0.1 s later it must be gone, taken on contact.
		GameObject p = Registry.gameSetup.GetComponent<RandomSpawnCtrl>().Spawn((GameObject)Resources.Load("PowerUps/" + powerUp), true,
			PositionTypeEnum.custom, (Vector2)p1.transform.position + Vector2.right * 0.5f);
		Type("wait 0.1");
		// A destroyed Unity object tests as false, so this checks the pickup was removed; the
		// returned reference is already destroyed.
		Assert.False(p);
		return p;
	}

	[Fact]
	public void LifeEnergyAndRefillPowerUpsRechargeAtOnce()
	{
		Match(Structures.ShipCannons.PeaGun);
		// Life 10 and energy 0 make each instant recharge visible; energy checks allow about one
		// unit, life checks none.
		p1.life = 10f;
		p1.energy = 0f;
		Take("PowerUpLife");
		Assert.Equal(10f + Tuning("PowerUpLife", "lifeInstantRecharge"), p1.life);
		Assert.Equal(1, Registry.lastMatchPlayersStats[0].powerUpsTaken);
		p1.energy = 0f;
		Take("PowerUpEnergy");
		Near(Tuning("PowerUpEnergy", "energyInstantRecharge"), p1.energy, 1.1f);
		p1.life = 10f;
		p1.energy = 0f;
		Take("PowerUpRefill");
		Assert.Equal(10f + Tuning("PowerUpRefill", "lifeInstantRecharge"), p1.life);
		Near(Tuning("PowerUpRefill", "energyInstantRecharge"), p1.energy, 1.1f);
	}

	[Fact]
	public void FirepowerSwapsTheShotForAStrongerOneForItsDuration()
	{
		Match(Structures.ShipCannons.PeaGun);
		float damage = p1.cannonCtrl.damage;
		GameObject shot = p1.cannonCtrl.shotGO;
		Take("PowerUpFirepower");
		// Damage is multiplied by the tuned amount and the basic shot becomes a PowerBulletGlow
		// with that damage; after the duration the component is gone and both damage and shot are
		// restored.
		Assert.Equal(damage * Tuning("PowerUpFirepower", "amount"), p1.cannonCtrl.damage);
		Type("1 BasicFire");
		Assert.Contains(Active<BulletCtrl>(), b => b.name.StartsWith("PowerBulletGlow") && b.damage == p1.cannonCtrl.damage);
		Type("wait " + Tuning("PowerUpFirepower", "duration"));
		Assert.Null(p1.GetComponent<PowerUpFirepower>());
		Assert.Equal(damage, p1.cannonCtrl.damage);
		Assert.Equal(shot, p1.cannonCtrl.shotGO);
	}

	[Fact]
	public void FirerateShortensTheCoolDownForItsDuration()
	{
		Match(Structures.ShipCannons.PeaGun);
		float coolDown = p1.cannonCtrl.fireCoolDown;
		Take("PowerUpFirerate");
		// Cooldown is divided by the tuned amount, so 0.4 with amount 2 becomes 0.2, and it is
		// restored after the duration.
		Assert.Equal(coolDown / Tuning("PowerUpFirerate", "amount"), p1.cannonCtrl.fireCoolDown);
		Type("wait " + Tuning("PowerUpFirerate", "duration"));
		Assert.Equal(coolDown, p1.cannonCtrl.fireCoolDown);
	}

	[Fact]
	public void AgilityRaisesSpeedAccelerationAndTurboForItsDuration()
	{
		Match(Structures.ShipCannons.PeaGun);
		float speed = p1.maxVelocity, acceleration = p1.speedMultiplier, turbo = p1.turboMultiplier;
		Take("PowerUpAgility");
		// Each multiplier is applied to its base value, compared to three decimals.
		Assert.Equal(speed * Tuning("PowerUpAgility", "maxVelocityMultiplier"), p1.maxVelocity, 3);
		Assert.Equal(acceleration * Tuning("PowerUpAgility", "speedMultiplier"), p1.speedMultiplier, 3);
		Assert.Equal(turbo * Tuning("PowerUpAgility", "turboMultiplier"), p1.turboMultiplier, 3);
		Type("wait " + Tuning("PowerUpAgility", "duration"));
		Assert.Equal(speed, p1.maxVelocity);
		Assert.Equal(acceleration, p1.speedMultiplier);
	}

	[Fact]
	public void TheShieldPowerUpKeepsAFreeShieldUpAndTakingItAgainStartsItsTimeOver()
	{
		Match(Structures.ShipCannons.PeaGun);
		Face(3f);
		p2.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		float duration = Tuning("PowerUpShield", "duration");
		Take("PowerUpShield");
		// The power-up's shield is on at no cost and blocks player 2's shot.
		Assert.True(p1.shieldActive);
		Assert.Equal(0f, p1.shieldCost);
		Type("2 BasicFire", "wait 0.5");
		Assert.Equal(p1.maxLife, p1.life);
		// The power-up is taken again 2 s before the first would end; only one PowerUpShield
		// remains, and 2.5 s later the shield is still up past the first end.
		Type("wait " + (duration - 2f));
		Take("PowerUpShield");
		Assert.Single(p1.GetComponents<PowerUpShield>());
		Type("wait 2.5");
		Assert.True(p1.shieldActive);
		// The shield ends by duration + 0.5 s after the second pickup, clearing
		// bypassShieldControl and restoring the Paladin shield cost.
		Type("wait " + (duration - 2f));
		Assert.False(p1.shieldActive);
		Assert.False(p1.bypassShieldControl);
		Assert.Equal(Tuning("Paladin", "shieldCost"), p1.shieldCost);
	}

	[Fact]
	public void ThePodPowerUpGivesAPodThatOrbitsItsOwner()
	{
		Match(Structures.ShipCannons.PeaGun);
		Take("PowerUpPod");
		Type("wait 1");
		// After 1 s there is exactly one orbiting object, the pod, owned by player 1, on its layer
		// and 0.5 to 2 from it; the PowerUpPod component itself is gone.
		GameObject pod = p1.orbitingObjs.Single();
		Assert.Equal(p1, pod.GetComponent<DamageableObj>().owner);
		Assert.Equal(p1.gameObject.layer, pod.layer);
		Assert.InRange(Vector3.Distance(pod.transform.position, p1.transform.position), 0.5f, 2f);
		Assert.Null(p1.GetComponent<PowerUpPod>());
	}

	[Fact]
	public void TheSummonPowerUpCallsEnemiesToTheOwnersSide()
	{
		Match(Structures.ShipCannons.PeaGun);
		Take("PowerUpSummon");
		List<DamageableObj> summons = Active<DamageableObj>().Where(d => d.owner == p1).ToList();
		// The tuned quantity of summons, all player-type objects owned by player 1 and on its
		// layer.
		Assert.Equal(Tuning("PowerUpSummon", "quantity"), summons.Count);
		Assert.All(summons, d => Assert.Equal(DamageableObj.ObjectTypes.Player, d.objectType));
		Assert.All(summons, d => Assert.Equal(p1.gameObject.layer, d.gameObject.layer));
	}

	[Fact]
	public void APowerUpDriftsOnASineWobble()
	{
		Match(Structures.ShipCannons.PeaGun);
		Rigidbody2D p = Registry.gameSetup.GetComponent<RandomSpawnCtrl>().Spawn((GameObject)Resources.Load("PowerUps/PowerUpLife"), true,
			PositionTypeEnum.custom, new Vector2(0f, 3f)).GetComponent<Rigidbody2D>();
		Type("wait 0.5");
		Vector2 before = p.velocity;
		Type("wait 0.8");
		Assert.True(p.velocity.magnitude > 0.1f);
		// The velocity's heading, from Atan2, must change by more than 0.1 radians between the two
		// readings 0.8 s apart.
		Assert.True(Mathf.Abs(Mathf.Atan2(before.y, before.x) - Mathf.Atan2(p.velocity.y, p.velocity.x)) > 0.1f);
	}

	[Fact]
	public void AShotPowerUpExplodesAndCountsForTheShooter()
	{
		Match(Structures.ShipCannons.PeaGun);
		Face(3f);
		GameObject p = Registry.gameSetup.GetComponent<RandomSpawnCtrl>().Spawn((GameObject)Resources.Load("PowerUps/PowerUpShield"), true,
			PositionTypeEnum.custom, Vector2.zero);
		// Shot at the origin between the ships, the shield power-up explodes once, counts as
		// destroyed for player 1 and gives it no shield.
		Type("1 BasicFire", "wait 0.3");
		Assert.False(p);
		Assert.Single(Active<DamageExplosion>());
		Assert.Equal(1, Registry.lastMatchPlayersStats[0].powerUpsDestroyed);
		Assert.Null(p1.GetComponent<PowerUpShield>());

		Type("wait 1");
		GameObject refill = Registry.gameSetup.GetComponent<RandomSpawnCtrl>().Spawn((GameObject)Resources.Load("PowerUps/PowerUpRefill"), true,
			PositionTypeEnum.custom, Vector2.zero);
		// A refill power-up that is shot explodes with damage type Both.
		Type("1 BasicFire", "wait 0.3");
		Assert.False(refill);
		Assert.Contains(Active<DamageExplosion>(), e => e.type == DamageExplosion.DamageType.Both);
	}
}
