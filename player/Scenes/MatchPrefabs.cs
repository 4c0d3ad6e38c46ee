// The match's prefabs: hulls, cannons, the pooled bullets and effects, the shield and thrust effects, the player stats and the timer.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Registers the match's prefabs by Resources path: one per hull and per cannon (except None), the
/// pooled bullets and effects, and the UI pieces; each build lambda runs only when its prefab is
/// asked for.
/// </summary>
public static class MatchPrefabs
{
	// The special of each cannon (SpecialPrefabs.Special completes their fields and children).
	static readonly Dictionary<Structures.ShipCannons, Type> Specials = new Dictionary<Structures.ShipCannons, Type>
	{
		{ Structures.ShipCannons.Vulcan, typeof(ThetaCtrl) }, { Structures.ShipCannons.Shotgun, typeof(ShotGunCtrl) },
		{ Structures.ShipCannons.Sniper, typeof(SniperCtrl) }, { Structures.ShipCannons.GuidedMissile, typeof(GuidedMissileCtrl) },
		{ Structures.ShipCannons.Laser, typeof(LaserCtrl) }, { Structures.ShipCannons.Swarm, typeof(SwarmCtrl) },
		{ Structures.ShipCannons.Flamer, typeof(FlamerCtrl) }, { Structures.ShipCannons.LightSaber, typeof(LightSaberCtrl) },
		{ Structures.ShipCannons.Tesla, typeof(TeslaCtrl) }, { Structures.ShipCannons.GravityGun, typeof(GravityGunCtrl) },
		{ Structures.ShipCannons.Hydra, typeof(HydraCtrl) }, { Structures.ShipCannons.PeaGun, typeof(PEACtrl) },
		{ Structures.ShipCannons.Deployer, typeof(DeployerCtrl) }, { Structures.ShipCannons.HarmRifle, typeof(HarmRifleCtrl) },
		{ Structures.ShipCannons.Javelin, typeof(JavelinCtrl) }
	};

	// The basic shot of each cannon: a bullet pooled by GameSetup.CreatePools, named like its pool.
	static readonly Dictionary<Structures.ShipCannons, string> Shots = new Dictionary<Structures.ShipCannons, string>
	{
		{ Structures.ShipCannons.Vulcan, "VulcanBullet" }, { Structures.ShipCannons.Shotgun, "BaseBullet" },
		{ Structures.ShipCannons.Sniper, "BaseBulletGlow" }, { Structures.ShipCannons.GuidedMissile, "BaseBulletGlow1" },
		{ Structures.ShipCannons.Laser, "BaseBulletGlow2" }, { Structures.ShipCannons.Swarm, "BaseBulletGlow3" },
		{ Structures.ShipCannons.Flamer, "BaseBulletGlow4" }, { Structures.ShipCannons.LightSaber, "BaseBulletGlow5" },
		{ Structures.ShipCannons.Tesla, "BaseBulletGiga" }, { Structures.ShipCannons.GravityGun, "BaseBulletGiga" },
		{ Structures.ShipCannons.Hydra, "VulcanBulletGlow" }, { Structures.ShipCannons.PeaGun, "BaseBullet" },
		{ Structures.ShipCannons.Deployer, "BaseBulletGlow" }, { Structures.ShipCannons.HarmRifle, "BaseBulletGlow3" },
		{ Structures.ShipCannons.Javelin, "BaseBulletGlow1" }
	};

	/// <summary>
	/// Every shot named in Shots appears in this list, so each cannon's Build.Load finds a prefab
	/// registered under "Bullets/".
	/// </summary>
	static readonly string[] Bullets = { "BaseBullet", "BaseBulletGiga", "BaseBulletGlow", "BaseBulletGlow1", "BaseBulletGlow2", "BaseBulletGlow3",
		"BaseBulletGlow4", "BaseBulletGlow5", "CosmicRay", "MissileBullet", "PowerBulletGlow", "ShotGunBullet", "VulcanBullet", "VulcanBulletGlow",
		"MineBullet", "SonicWave", "GaiserBullet", "JavelinBullet" };

	// Particle effects that only play: pooled ones, thrusters, trails, explosions.
	static readonly string[] Effects = { "FX/Sparkle_White", "FX/Sparkle_Red", "FX/laserhit", "FX/MedRedExplosion_Force", "FX/MedRedExplosion",
		"FX/cosmeticExpl", "FX/smallCosmeticExpl", "FX/bigCosmeticExpl", "FX/ShipTrail", "FX/Thrust", "FX/TurboFX", "FX/Reactor_nargoon",
		"FX/Reactor_nargoon_turbo", "FX/Reactor_cyphers", "FX/Reactor_cyphers_turbo" };

	public static void Register()
	{
		// Each lambda captures its own foreach variable (the C# 5 and later rule), so every prefab
		// builds its own hull.
		foreach (Structures.ShipHulls hull in Enum.GetValues(typeof(Structures.ShipHulls)))
		{
			if (hull != Structures.ShipHulls.None)
				Build.Prefab("ShipHull/" + hull, () => Hull(hull));
		}
		foreach (Structures.ShipCannons cannon in Enum.GetValues(typeof(Structures.ShipCannons)))
		{
			// Cannon indexes both Specials and Shots, so any cannon other than None must be a key
			// in each, or building it throws KeyNotFoundException.
			if (cannon != Structures.ShipCannons.None)
				Build.Prefab("Cannon/" + cannon, () => Cannon(cannon));
		}
		foreach (string bullet in Bullets)
			Build.Prefab("Bullets/" + bullet, () => Bullet(bullet));
		// Substring(3) drops "FX/", so "FX/Thrust" builds an object named "Thrust".
		foreach (string fx in Effects)
			Build.Prefab(fx, () => Fx(fx.Substring(3)));
		Build.Prefab("UI/lockMarker", () => Build.Sprite("lockMarker", null).gameObject);
		Build.Prefab("FX/bountyCollected", () => Build.Sprite("bountyCollected", null).gameObject);
		Build.Prefab("Shields/ShieldFX", () => Build.Sprite("ShieldFX", null).gameObject);
		Build.Prefab("FX/TeleportFX", () =>
		{
			GameObject t = Fx("TeleportFX");
			Build.Sprite("portal", t, tag: "Colorizable");
			t.With<WrapFXElement>();
			return t;
		});
		Build.Prefab("FX/DamageExplosion", () =>
		{
			// The root goes on the "Ignore Raycast" layer; its 1.5-radius trigger starts disabled.
			GameObject e = Build.Go("DamageExplosion", (Transform)null, 0f, 0f, null, "Ignore Raycast");
			GameObject wave = Build.Sprite("shockWave", e, tag: "Colorizable").gameObject;
			e.With<CircleCollider2D>(c => { c.isTrigger = true; c.radius = 1.5f; c.enabled = false; });
			// The force explosion it loads is one of the Effects registered above.
			e.With<DamageExplosion>(d => { d.shockWaveGO = wave; d.explosionFX = Build.Load("FX/MedRedExplosion_Force"); });
			return e;
		});
		Build.Prefab("UI/PlayerStat", () =>
		{
			GameObject s = Build.Go("PlayerStat");
			// Life sits 0.15 above the origin and Energy 0.15 below; the count, bounty and lock
			// markers start inactive.
			Build.Sprite("Life", s, 0f, 0.15f);
			Build.Sprite("Energy", s, 0f, -0.15f);
			Build.Text("LifeLeft", s, "", -0.8f).gameObject.SetActive(false);
			Build.Text("Bounties", s, "", 0.8f).gameObject.SetActive(false);
			Build.Sprite("LockPosition", s).gameObject.SetActive(false);
			// Added after its children, since AddComponent on an active object runs Awake at once
			// and finds them already there.
			s.With<GUI_PlayerStat>();
			return s;
		});
		Build.Prefab("Challenge/TimerTool", () =>
		{
			GameObject t = Build.Go("TimerTool", (Transform)null, 0f, 4f);
			Build.Text("textMesh", t);
			t.With<TimerTool>();
			return t;
		});
	}

	static GameObject Fx(string name)
	{
		GameObject fx = Build.Go(name);
		// A one-shot burst: no loop, 0.5 s long.
		fx.With<ParticleSystem>(p => { p.loop = false; p.duration = 0.5f; });
		return fx;
	}

	// A shot: tag Bullet, a light body without gravity and a solid collider (power-ups and sparkles see its collisions).
	static GameObject Bullet(string name)
	{
		GameObject b = Build.Sprite(name, null, tag: "Bullet", art: "Bullets/" + name).gameObject;
		b.transform.localScale = Vector3.one * 0.25f;
		// BulletCtrl pushes once with AddForce(speed) in Force mode, so with mass 0.01 and Unity's
		// default 0.02 s fixed step a shot of speed 5 leaves at about 5 × 0.02 / 0.01 = 10 units
		// per second.
		b.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.mass = 0.01f; });
		// Not a trigger, so hits reach BulletCtrl.OnCollisionEnter2D.
		b.With<CircleCollider2D>(c => c.radius = 0.4f);
		// Overrides BulletCtrl's default speed of 500.
		b.With<BulletCtrl>(c => c.speed = 5f);
		return b;
	}

	// A hull: the ship and the tagged places that PlayerInputCtrl and GameSetup look up.
	static GameObject Hull(Structures.ShipHulls hull)
	{
		// BulletCtrl damages anything tagged Ship, Shield or SpikeShip through
		// GetComponentInParent<PlayerInputCtrl>, so these tagged children all lead back to this
		// root.
		GameObject ship = Build.Sprite(hull.ToString(), null, tag: "Ship", art: "ShipHull/" + hull).gameObject;
		ship.With<Rigidbody2D>(r => { r.drag = 1f; r.angularDrag = 5f; });
		ship.With<CircleCollider2D>(c => c.radius = 0.45f);
		// The shield's 0.8 radius reaches beyond the hull's 0.45.
		GameObject shield = Build.Go("Shield", ship, 0f, 0f, "Shield");
		shield.With<CircleCollider2D>(c => c.radius = 0.8f);
		shield.With<ParticleSystem>();
		Build.Sprite("shieldSprite", shield, art: "Shields/shield");
		// The spike sits 0.4 ahead of the center.
		Build.Go("Spike", ship, 0f, 0.4f, "SpikeShip").With<CircleCollider2D>(c => c.radius = 0.2f);
		Build.Go("CannonPlace", ship, 0f, 0f, "CannonPlace");
		// Thrust and Trail sit 0.45 behind the center, at the hull's rear edge; Turbo's particles
		// wait to be played.
		GameObject thrust = Build.Go("Thrust", ship, 0f, -0.45f, "Thrust");
		GameObject turbo = Build.Go("Turbo", thrust, 0f, 0f, "Turbo");
		turbo.With<ParticleSystem>(p => p.playOnAwake = false);
		Build.Go("Flare", turbo, 0f, 0f, "Flare").With<LensFlare>();
		Build.Go("Trail", ship, 0f, -0.45f, "Trail");
		// The two color layers take the hull's art with "_color" and "_color2" added, under the
		// tags that colorizing looks up.
		Build.Sprite("color", ship, tag: "Colorizable", art: "ShipHull/" + hull + "_color");
		Build.Sprite("color2", ship, tag: "Colorizable2", art: "ShipHull/" + hull + "_color2");
		ship.With<SpriteFlashing>();
		ship.With<SpaceWrap>();
		ship.With<PlayerInputCtrl>(p =>
		{
			p.debris = new List<GameObject> { Debris() };
			// All three effects are registered in this class, so the loads find them whenever a
			// hull is built.
			p.effectOnDestroy = Build.Load("FX/bigCosmeticExpl");
			p.effectOnSuicide = Build.Load("FX/MedRedExplosion");
			p.effectOnBounty = Build.Load("FX/bountyCollected");
		});
		// Runs after PlayerInputCtrl is added, so the passive parts join a ship that already has
		// it.
		HullPassive(ship, hull);
		return ship;
	}

	// The place for each hull's passive script and its parts (Bio, Grinder, Mectron, Omnilith, ProtoInGame, GoliathShield): SpecialPrefabs.Passive adds them here.
	static void HullPassive(GameObject ship, Structures.ShipHulls hull)
	{
		SpecialPrefabs.Passive(ship, hull);
	}

	static GameObject Debris()
	{
		return Host.BuildOutsideScene(() =>
		{
			// Debris is built through Host.BuildOutsideScene, so the list holds a template rather
			// than a scene object.
			GameObject d = Build.Sprite("debris", null, art: "ShipHull/debris").gameObject;
			d.transform.localScale = Vector3.one * 0.3f;
			d.With<Rigidbody2D>(r => { r.gravityScale = 0f; r.drag = 0.5f; });
			return d;
		});
	}

	// A cannon: the object tagged Cannon (PlayerInputCtrl finds it among the ship's children), its barrel, its aim arrow and its special.
	static GameObject Cannon(Structures.ShipCannons cannon)
	{
		// The root is tagged Cannon, which PlayerInputCtrl looks for among the ship's children.
		GameObject c = Build.Sprite(cannon.ToString(), null, tag: "Cannon", art: "Cannon/" + cannon).gameObject;
		Build.Sprite("cannonColor", c, tag: "Colorizable", art: "Cannon/" + cannon + "_color");
		// The barrel sits 0.5 ahead of the cannon's origin and the aim pointer 1.2 ahead.
		Build.Go("barrel", c, 0f, 0.5f, "CannonBarrel");
		Build.Sprite("pointer_2", c, 0f, 1.2f, art: "Cannon/pointer");
		// For example Shotgun loads "Bullets/BaseBullet".
		c.With<CannonCtrl>(ctrl => ctrl.shotGO = Build.Load("Bullets/" + Shots[cannon]));
		// The special component is added by its Type from Specials (Laser gives LaserCtrl) before
		// SpecialPrefabs.Special fills in its fields and children.
		c.AddComponent(Specials[cannon]);
		SpecialPrefabs.Special(c, cannon);
		return c;
	}
}
