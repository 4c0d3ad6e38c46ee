// The cannons' specials and the hulls' passives with the parts their fields name, the special shots, the power-ups and the pod.
using System.Collections.Generic;
using UnityEngine;

public static class SpecialPrefabs
{
	// The power-ups (tag PowerUp) the sector spawn lists name, by path: their GenericPowerUp type and the PowerUpBase class they add.
	static readonly string[,] PowerUps = { { "PowerUpLife", "Life", null }, { "PowerUpEnergy", "Energy", null }, { "PowerUpRefill", "Refill", null },
		{ "PowerUpFirepower", "Firepower", "PowerUpFirepower" }, { "PowerUpFirerate", "Firerate", "PowerUpFirerate" },
		{ "PowerUpAgility", "Turbo", "PowerUpAgility" }, { "PowerUpShield", "Shield", "PowerUpShield" },
		{ "PowerUpSummon", "Summon", "PowerUpSummon" }, { "PowerUpPod", "Pod", "PowerUpPod" } };

	// Called after MatchPrefabs.Register: the pooled special shots replace the plain bullets of the same paths.
	public static void Register()
	{
		// Shot's arguments are speed, damage and life: ShotGunBullet 6, 4, 0.6; CosmicRay 4, 1,
		// 0.4; JavelinBullet 4, 25, 2.5 with a trail.
		Build.Prefab("Bullets/ShotGunBullet", () => Shot("ShotGunBullet", 6f, 4f, 0.6f));
		Build.Prefab("Bullets/CosmicRay", () => Shot("CosmicRay", 4f, 1f, 0.4f));
		Build.Prefab("Bullets/JavelinBullet", () => Trail(Shot("JavelinBullet", 4f, 25f, 2.5f)));
		Build.Prefab("Bullets/MissileBullet", () =>
		{
			// Heavier than the other shots: GuidedBulletCtrl steers it with forces and caps its speed.
			GameObject m = Trail(Shot("MissileBullet", 200f, 20f, 4f));
			// This replaces Shot's mass of 0.01 with 1, a hundredfold increase.
			m.GetComponent<Rigidbody2D>().mass = 1f;
			m.With<GuidedBulletCtrl>();
			return m;
		});
		// These three prefabs are not plain Shots; each has its own builder below.
		Build.Prefab("Bullets/SonicWave", SonicWave);
		Build.Prefab("Bullets/MineBullet", Mine);
		Build.Prefab("Bullets/GaiserBullet", GaiserTurret);
		Build.Prefab("FX/Energized", () => Particles("Energized", null).gameObject);
		Build.Prefab("Props/Pod", Pod);
		for (int i = 0; i < PowerUps.GetLength(0); i++)
		{
			// n is a fresh copy per iteration. The lambda may run after the loop, and capturing i
			// itself would give every prefab i's final value of 9, past the table's last row.
			int n = i;
			Build.Prefab("PowerUps/" + PowerUps[n, 0], () => PowerUp(PowerUps[n, 0], PowerUps[n, 1], PowerUps[n, 2]));
		}
		Host.RegisterClip("SwarmCharge", 0.3f);
	}

	static ParticleSystem Particles(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		// Every effect starts stopped and plays once for 0.3. Callers that want it running from
		// spawn, such as Trail, set playOnAwake afterwards.
		return Build.Go(name, parent, x, y).With<ParticleSystem>(p => { p.loop = false; p.duration = 0.3f; p.playOnAwake = false; });
	}

	// A shot: a sprite tagged Bullet (the specials colour that tag), a light body, a solid collider, its speed, damage and life.
	static GameObject Shot(string name, float speed, float damage, float life)
	{
		// The art path Bullets/<name> matches the path the shot's prefab is registered under.
		GameObject b = Build.Sprite(name, null, tag: "Bullet", art: "Bullets/" + name).gameObject;
		// The quarter scale also shrinks the collider, so a radius of 0.4 becomes 0.1 in world
		// units.
		b.transform.localScale = Vector3.one * 0.25f;
		b.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.mass = 0.01f; });
		b.With<CircleCollider2D>(c => c.radius = 0.4f);
		b.With<BulletCtrl>(c => { c.speed = speed; c.damage = damage; c.life = life; });
		return b;
	}

	static GameObject Trail(GameObject shot)
	{
		// The trail is a child of the shot, so it follows it, and it is the one effect here that
		// plays from spawn.
		Particles("trail", shot).playOnAwake = true;
		return shot;
	}

	// ---- cannons ----

	// Each cannon's special (added by MatchPrefabs.Cannon) gets the parts and prefabs its fields name; the barrel holds the special's flash.
	public static void Special(GameObject c, Structures.ShipCannons cannon)
	{
		// Transform.Find looks only at direct children by name, so the cannon must already have a
		// child called barrel or this line throws.
		GameObject barrel = c.transform.Find("barrel").gameObject;
		Particles("specialFX", barrel);
		// Each case fetches the special's component, which must already be on the cannon; if
		// GetComponent returns null, the first field set throws. A value with no case gets only
		// specialFX.
		switch (cannon)
		{
		case Structures.ShipCannons.Vulcan:
			// There are two orbs, at x 0.6 and -0.6, each with its own barrel 0.2 ahead of it.
			ThetaCtrl theta = c.GetComponent<ThetaCtrl>();
			theta.bulletGO = Build.Load("Bullets/VulcanBullet");
			theta.orbs = new GameObject[2];
			theta.OrbsBarrels = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				theta.orbs[i] = Build.Sprite("orb" + i, c, i == 0 ? 0.6f : -0.6f, 0f, "Colorizable", "Cannon/orb").gameObject;
				theta.OrbsBarrels[i] = Build.Go("orbBarrel", theta.orbs[i], 0f, 0.2f);
			}
			break;
		case Structures.ShipCannons.Shotgun:
			ShotGunCtrl shotgun = c.GetComponent<ShotGunCtrl>();
			// This loads the ShotGunBullet prefab registered in Register.
			shotgun.bulletGO = Build.Load("Bullets/ShotGunBullet");
			shotgun.shells = Particles("shells", c);
			break;
		case Structures.ShipCannons.Sniper:
			SniperCtrl sniper = c.GetComponent<SniperCtrl>();
			// The sniper's shot is built here for each cannon rather than loaded, with speed 12,
			// damage 30 and life 1.5. The gun sight is a root-level object.
			sniper.bulletGO = Shot("SniperBullet", 12f, 30f, 1.5f);
			sniper.gunSight = Build.Sprite("gunSight", null, art: "Cannon/gunSight").gameObject;
			sniper.shells = Particles("shells", c);
			break;
		case Structures.ShipCannons.GuidedMissile:
			GuidedMissileCtrl missile = c.GetComponent<GuidedMissileCtrl>();
			missile.bulletGO = Build.Load("Bullets/MissileBullet");
			missile.explosionFX = Build.Load("FX/MedRedExplosion");
			break;
		case Structures.ShipCannons.Laser:
			Laser(c, c.GetComponent<LaserCtrl>());
			break;
		case Structures.ShipCannons.Swarm:
			SwarmCtrl swarm = c.GetComponent<SwarmCtrl>();
			// This missile is also built per cannon, with speed 3, damage 8 and life 3.
			// TargetSeeker steers it toward ships within 12 units, accelerating by 0.3 up to 5.
			// goInSight starts as an empty list rather than null.
			GameObject swarmMissile = Trail(Shot("SwarmMissile", 3f, 8f, 3f));
			swarmMissile.With<TargetSeeker>(t => { t.targetingMode = TargetSeeker.TargetingMode.Auto; t.targetType = TargetSeeker.TargetType.Ship;
				t.acceleration = 0.3f; t.maxSpeed = 5f; t.sightRange = 12f; t.goInSight = new List<GameObject>(); });
			swarm.bulletGO = swarmMissile;
			// maxMissiles matches the four stingers, which sit at x -0.3, -0.1, 0.1 and 0.3.
			swarm.maxMissiles = 4;
			swarm.stingers = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				swarm.stingers[i] = Build.Sprite("stinger" + i, c, -0.3f + 0.2f * i, 0.2f, "Colorizable", "Cannon/stinger").gameObject;
				swarm.stingers[i].With<Animation>();
			}
			break;
		case Structures.ShipCannons.Flamer:
			FlamerCtrl flamer = c.GetComponent<FlamerCtrl>();
			// The flamer fires CosmicRay. Its flame and smoke effects are children of flamerFX,
			// which sits under the barrel.
			flamer.bulletGO = Build.Load("Bullets/CosmicRay");
			flamer.flamerFX = Build.Go("flamerFX", barrel);
			Particles("flame", flamer.flamerFX);
			Particles("smoke", flamer.flamerFX);
			break;
		case Structures.ShipCannons.LightSaber:
			// The blade grows along y; its circle collider follows the blade's length.
			GameObject saber = Build.Sprite("saber", c, 0f, 0.9f, "Saber", "Cannon/saber").gameObject;
			saber.transform.localScale = new Vector3(0.15f, 1f, 1f);
			saber.With<CircleCollider2D>(col => col.radius = 0.5f);
			c.GetComponent<LightSaberCtrl>().saber = saber;
			break;
		case Structures.ShipCannons.Tesla:
			// Tesla and GravityGun both add a trigger circle to the cannon itself.
			c.With<CircleCollider2D>(col => col.isTrigger = true);
			TeslaCtrl tesla = c.GetComponent<TeslaCtrl>();
			// The blast and ignition effects are root-level objects, not children of the cannon.
			tesla.blastFX_GO = Particles("teslaBlast", null).gameObject;
			tesla.ignitionFX_GO = Particles("teslaIgnition", null).gameObject;
			tesla.linkFX_GO = Build.Go("teslaLink");
			tesla.linkFX_GO.With<LineRenderer>();
			tesla.linkFX_GO.With<Electricity>();
			break;
		case Structures.ShipCannons.GravityGun:
			c.With<CircleCollider2D>(col => col.isTrigger = true);
			GravityGunCtrl gravity = c.GetComponent<GravityGunCtrl>();
			gravity.blastFX_GO = Particles("gravityBlast", null).gameObject;
			gravity.linkFX_GO = Particles("gravityLink", null).gameObject;
			break;
		case Structures.ShipCannons.Hydra:
			HydraCtrl hydra = c.GetComponent<HydraCtrl>();
			hydra.bulletGO = Build.Load("Bullets/VulcanBulletGlow");
			hydra.sideCannonLeft = Build.Sprite("sideCannonLeft", c, -0.35f, 0.1f, "Colorizable", "Cannon/hydraSide").gameObject;
			hydra.sideCannonRight = Build.Sprite("sideCannonRight", c, 0.35f, 0.1f, "Colorizable", "Cannon/hydraSide").gameObject;
			// Each side cannon gets one barrel 0.3 ahead of it. The two front barrels sit at x
			// -0.1 and 0.1, 0.5 ahead.
			hydra.sideBarrels = new GameObject[] { Build.Go("sideBarrel", hydra.sideCannonLeft, 0f, 0.3f), Build.Go("sideBarrel", hydra.sideCannonRight, 0f, 0.3f) };
			hydra.frontBarrels = new GameObject[] { Build.Go("frontBarrel0", c, -0.1f, 0.5f), Build.Go("frontBarrel1", c, 0.1f, 0.5f) };
			hydra.shellEmitters = new ParticleSystem[] { Particles("shells", c) };
			break;
		case Structures.ShipCannons.Deployer:
			// Deployer and HarmRifle load the mine and the wave registered in Register.
			c.GetComponent<DeployerCtrl>().bulletGO = Build.Load("Bullets/MineBullet");
			break;
		case Structures.ShipCannons.HarmRifle:
			c.GetComponent<HarmRifleCtrl>().bulletGO = Build.Load("Bullets/SonicWave");
			break;
		case Structures.ShipCannons.Javelin:
			JavelinCtrl javelin = c.GetComponent<JavelinCtrl>();
			javelin.bulletGO = Build.Load("Bullets/JavelinBullet");
			// Besides its own shot, the Javelin loads BaseBulletGlow1 as its sub-bullet.
			javelin.subBulletGO = Build.Load("Bullets/BaseBulletGlow1");
			javelin.explosionFX = Build.Load("FX/MedRedExplosion");
			javelin.launchPoint = Build.Go("launchPoint", c, 0f, 0.6f).transform;
			javelin.missile = Build.Sprite("missile", c, 0f, 0.3f, "Colorizable", "Cannon/javelinMissile").gameObject;
			break;
		}
	}

	// The laser: charge and ready effects, the beam (LaserFX) between its two ends, base and end flashes, its light and flare.
	static void Laser(GameObject c, LaserCtrl laser)
	{
		laser.pulseMaxSize = 1f;
		laser.chargeFX = Particles("chargeFX", c, 0f, 0.5f).gameObject;
		laser.readyGO = Build.Sprite("ready", c, 0f, 0.5f, art: "Cannon/laserReady").gameObject;
		laser.laserBase = Build.Sprite("laserBase", c, 0f, 0.5f, art: "Cannon/laserBase").gameObject;
		// The base flash sits at y 0.5 and the end flash at y 2.
		laser.laserEnd = Build.Sprite("laserEnd", c, 0f, 2f, art: "Cannon/laserEnd").gameObject;
		GameObject beam = Build.Go("laser", c);
		// The beam's origin and destination are children of the beam object, so they move with the
		// cannon.
		laser.laser = beam.With<LaserFX>(fx =>
		{
			fx.origin = Build.Go("origin", beam).transform;
			fx.destination = Build.Go("destination", beam).transform;
			fx.startSize = 0.5f;
			fx.endSize = 0.5f;
			fx.sizeVariability = 0.1f;
		});
		// The light is added with default settings; only the flare is kept in a field.
		Build.Go("light", c).With<Light>();
		laser.lensFlare = Build.Go("flare", c, 0f, 0.5f).With<LensFlare>();
	}

	// The harm rifle's wave: a cone in front of the barrel (a scrolled mesh and a trigger) that pushes, shakes and hurts for its life.
	static GameObject SonicWave()
	{
		GameObject w = Build.Go("SonicWave");
		// Kinematic, so physics forces do not move the wave.
		w.With<Rigidbody2D>(r => { r.isKinematic = true; r.gravityScale = 0f; });
		GameObject cone = Build.Go("cone", w, 0f, 1.2f);
		cone.With<MeshRenderer>();
		cone.With<OffSetScroller>();
		// The cone's centre is 1.2 ahead and its radius is 1.2, so the trigger reaches from the
		// wave's origin to 2.4 ahead.
		cone.With<CircleCollider2D>(col => { col.isTrigger = true; col.radius = 1.2f; });
		w.With<SonicWaveCtrl>();
		return w;
	}

	// The deployer's mine: an explosive asteroid that opens after a while and seeks the ships in its sensor range.
	static GameObject Mine()
	{
		// The mine is tagged Asteroid and has a drag of 1, so it slows down once dropped.
		GameObject m = Build.Sprite("MineBullet", null, tag: "Asteroid", art: "Bullets/MineBullet").gameObject;
		m.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.drag = 1f; });
		m.With<CircleCollider2D>(col => col.radius = 0.2f);
		// An EXPLOSIVE size class with a fixed size.
		m.With<AsteroidCtrl>(a => { a.sizeClass = AsteroidCtrl.SizeClass.EXPLOSIVE; a.fixedSize = true; });
		m.With<TargetSeeker>(t => { t.targetingMode = TargetSeeker.TargetingMode.Auto; t.targetType = TargetSeeker.TargetType.Ship; t.goInSight = new List<GameObject>(); });
		m.With<MineCtrl>(c =>
		{
			c.openApparatus = Build.Sprite("open", m, art: "Bullets/MineOpen").gameObject;
			c.openLight = Build.Sprite("openLight", m, art: "Bullets/MineLight").gameObject;
			// lights holds a single sprite at y 0.5.
			c.lights = new GameObject[] { Build.Sprite("light", m, 0f, 0.5f, art: "Bullets/MineLight").gameObject };
			// This uses the _Force variant of the medium red explosion.
			c.explosionFX = Build.Load("FX/MedRedExplosion_Force");
		});
		return m;
	}

	// A gun that AIWeapon aims and fires: its barrel is the child tagged CannonBarrel.
	static void Gun(GameObject parent, AIWeapon.WeaponStates state)
	{
		GameObject gun = Build.Sprite("gun", parent, art: "Enemy/gun").gameObject;
		Build.Go("barrel", gun, 0f, 0.3f, "CannonBarrel");
		// Every Gun fires BaseBullet; its barrel sits 0.3 ahead of the gun sprite.
		gun.With<AIWeapon>(w => { w.shotGO = Build.Load("Bullets/BaseBullet"); w.state = state; });
	}

	// The alpha gaiser's turret: an asteroid that opens into a gun after a while and breaks when its time is over.
	static GameObject GaiserTurret()
	{
		GameObject t = Build.Sprite("GaiserBullet", null, tag: "Asteroid", art: "Bullets/GaiserBullet").gameObject;
		t.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.drag = 1f; });
		t.With<CircleCollider2D>(col => col.radius = 0.25f);
		// A SMALL asteroid with a fixed size; its Inert movement has a sight range of 4.
		t.With<AsteroidCtrl>(a => { a.sizeClass = AsteroidCtrl.SizeClass.SMALL; a.fixedSize = true; });
		t.With<AIMovement>(m => { m.vesselType = AIMovement.VesselType.Inert; m.sightRange = 4f; });
		Gun(t, AIWeapon.WeaponStates.FireToNearest);
		t.With<GaiserTurretCtrl>(g =>
		{
			// Each apparatus array holds a single Colorizable sprite: the closed art and the open
			// art.
			g.closeApparatus = new GameObject[] { Build.Sprite("closed", t, tag: "Colorizable", art: "Bullets/GaiserClosed").gameObject };
			g.openApparatus = new GameObject[] { Build.Sprite("open", t, tag: "Colorizable", art: "Bullets/GaiserOpen").gameObject };
		});
		return t;
	}

	// ---- hulls ----

	// Each hull's passive script and the parts it names.
	public static void Passive(GameObject ship, Structures.ShipHulls hull)
	{
		switch (hull)
		{
		case Structures.ShipHulls.Bio:
			// The membrane is a sprite with an Animator.
			Build.Sprite("membrane", ship, art: "ShipHull/BioMembrane").gameObject.With<Animator>();
			// The tentacle swings with amplitude 20 at rate 4. Its tip is a child whose
			// SineRotator takes the tentacle as parentRotator, chaining the two.
			SineRotator tentacle = Build.Sprite("tentacle", ship, 0f, -0.4f, "Colorizable2", "ShipHull/BioTentacle").gameObject
				.With<SineRotator>(s => { s.amplitude = 20f; s.rate = 4f; });
			Build.Sprite("tentacleTip", tentacle.gameObject, 0f, -0.3f, "Colorizable2", "ShipHull/BioTentacle").gameObject
				.With<SineRotator>(s => s.parentRotator = tentacle);
			// Bio's maximum speed follows a sine with amplitude 50 and rate 2.
			ship.With<Bio>(b => { b.maxSpeedSineAmplitude = 50f; b.maxSpeedSineRate = 2f; });
			break;
		case Structures.ShipHulls.Grinder:
			// Grinder gets its script and no extra parts.
			ship.With<Grinder>();
			break;
		case Structures.ShipHulls.Monarch:
			GameObject[] turrets = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				// There are two turrets, at x -0.4 and 0.4. Each has a kinematic body, a trigger
				// circle of radius 3, Inert movement and a gun that fires at the nearest target.
				GameObject turret = Build.Sprite("turret" + i, ship, i == 0 ? -0.4f : 0.4f, -0.1f, "Colorizable2", "ShipHull/MonarchTurret").gameObject;
				turret.With<Rigidbody2D>(r => { r.isKinematic = true; r.gravityScale = 0f; });
				turret.With<CircleCollider2D>(col => { col.isTrigger = true; col.radius = 3f; });
				turret.With<AIMovement>(m => m.vesselType = AIMovement.VesselType.Inert);
				Gun(turret, AIWeapon.WeaponStates.FireToNearest);
				turrets[i] = turret;
			}
			// On the Monarch hull the passive script is Mectron, which receives both turrets.
			ship.With<Mectron>(m => m.turrets = turrets);
			break;
		case Structures.ShipHulls.Omnilith:
			GameObject circle = Build.Sprite("circle", ship, tag: "Colorizable2", art: "ShipHull/OmnilithCircle").gameObject;
			ship.With<Omnilith>(o => o.circle = circle);
			break;
		case Structures.ShipHulls.Proto:
			// The random amplitude ranges from -1 to 2 and the rate from 0.5 to 2.
			ship.With<ProtoInGame>(p => { p.minSpeedRandomAmplitude = -1f; p.maxSpeedRandomAmplitude = 2f; p.minSpeedRandomRate = 0.5f; p.maxSpeedRandomRate = 2f; });
			break;
		case Structures.ShipHulls.Goliath:
			// A frontal shield of its own life that stops shots before the hull.
			GameObject shield = Build.Sprite("goliathShield", ship, 0f, 0.6f, "Colorizable", "ShipHull/GoliathShield").gameObject;
			shield.With<CircleCollider2D>(col => col.radius = 0.3f);
			shield.With<GoliathShield>();
			// The shield has its own DamageableObj with 30 of 30 life, typed as Player.
			shield.With<DamageableObj>(d => { d.objectType = DamageableObj.ObjectTypes.Player; d.life = 30f; d.maxLife = 30f; });
			break;
		}
	}

	// ---- power-ups and pod ----

	// A power-up drifts as asteroids do (a SPECIAL one, never damaged) with a sine wobble; a ship takes it by touching it.
	static GameObject PowerUp(string name, string type, string behaviour)
	{
		GameObject p = Build.Sprite(name, null, tag: "PowerUp", art: "PowerUps/" + name).gameObject;
		// A scale of 0.6 shrinks the collider's 0.5 radius to 0.3 in world units.
		p.transform.localScale = Vector3.one * 0.6f;
		p.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.mass = 0.5f; r.drag = 1f; });
		p.With<CircleCollider2D>(c => c.radius = 0.5f);
		p.With<GenericPowerUp>(g =>
		{
			// Enum.Parse needs the exact member name; an entry that does not match throws
			// ArgumentException when the prefab is built. The agility row parses as Turbo.
			g.type = (GenericPowerUp.PowerUpType)System.Enum.Parse(typeof(GenericPowerUp.PowerUpType), type);
			// Life is green, Energy is cyan (0, 1, 1), and every other type is yellow.
			g.color = type == "Life" ? Color.green : type == "Energy" ? new Color(0f, 1f, 1f) : Color.yellow;
			g.explosionFXGO = Build.Load("FX/MedRedExplosion");
			g.takenFXGO = Particles("takenFX", null).gameObject;
			g.activationGO = Particles("activationFX", null).gameObject;
			g.explosionArea = 1.5f;
			// Only the six rows with a third column (Firepower, Firerate, Agility, Shield, Summon
			// and Pod) set powerUpBehaviour.
			if (behaviour != null)
				g.powerUpBehaviour = new Object { name = behaviour };
		});
		// A SPECIAL size class with a fixed size and a startMaxSpeed of 10.
		p.With<AsteroidCtrl>(a => { a.sizeClass = AsteroidCtrl.SizeClass.SPECIAL; a.fixedSize = true; a.startMaxSpeed = 10f; });
		// The wobble uses amplitude 0.8, rate 2 and power 0.5.
		p.With<SineMovement>(s => { s.amplitude = 0.8f; s.rate = 2f; s.power = 0.5f; });
		p.With<SpaceWrap>();
		p.With<WrapFX>();
		return p;
	}

	// A pod orbits its owner (AIOrbit over AIMovement), wraps with it, tagged Alien as the other AI bodies, and shoots what comes near.
	static GameObject Pod()
	{
		GameObject p = Build.Sprite("Pod", null, tag: "Alien", art: "Props/Pod").gameObject;
		p.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.mass = 0.2f; r.drag = 1f; });
		p.With<CircleCollider2D>(c => c.radius = 0.2f);
		// The pod has 20 of 20 life, typed as Player.
		p.With<DamageableObj>(d => { d.objectType = DamageableObj.ObjectTypes.Player; d.life = 20f; d.maxLife = 20f; });
		// Sight range 4, top speed 6, and IgnoreAll as its behaviour on reaching a target.
		p.With<AIMovement>(m => { m.sightRange = 4f; m.maxVelocity = 6f; m.targetReachBehaviour = AIMovement.TargetReachBehaviour.IgnoreAll; });
		// The pod keeps 1.2 units from its owner and turns at a rotation speed of 2.
		p.With<AIOrbit>(o => { o.distanceFromOwner = 1.2f; o.rotationSpeed = 2f; });
		p.With<SpaceWrap>();
		p.With<WrapFX>();
		// The pod's second colour layer, tagged Colorizable2.
		Build.Sprite("podColor", p, tag: "Colorizable2", art: "Props/PodColor");
		Gun(p, AIWeapon.WeaponStates.FireToNearest);
		return p;
	}
}
