// The hazards: aliens (Enemy/), asteroids and wrecks (Obstacles/, also the menu's and the challenges'), the mine,
// the black hole, the solar wind, the comet, and the match's precache object.
using System.Collections.Generic;
using UnityEngine;

public static class HazardPrefabs
{
	// GameSetup.placeableEnemies: GameSetup loads each again by name from Enemy/.
	static readonly string[] enemies = { "AlienFighter", "AlienKamikaze" };

	public static void Register()
	{
		// Since C# 5 each foreach pass has its own name variable, so each registered lambda builds
		// its own alien rather than the last one in the list.
		foreach (string name in enemies)
			Build.Prefab("Enemy/" + name, () => Alien(name));
		Rock("AsteroidSmall01", AsteroidCtrl.SizeClass.SMALL, 0.5f, 3f, 0);
		Rock("AsteroidSmall02", AsteroidCtrl.SizeClass.SMALL, 0.5f, 3f, 0);
		// Medium rocks break into 3 pieces chosen from the two small rocks; Medium02 lists them in
		// the reverse order.
		Rock("AsteroidMedium01", AsteroidCtrl.SizeClass.MEDIUM, 1f, 8f, 3, "AsteroidSmall01", "AsteroidSmall02");
		Rock("AsteroidMedium02", AsteroidCtrl.SizeClass.MEDIUM, 1f, 8f, 3, "AsteroidSmall02", "AsteroidSmall01");
		// The loop runs for i = 1, 2, 3 and registers nine prefabs: AsteroidBig01..03,
		// ExplosiveAsteroidBig01..03 and AsteroidSolid1..3.
		for (int i = 1; i <= 3; i++)
		{
			// Big rocks break into 2 pieces taken from the two medium rocks.
			Rock("AsteroidBig0" + i, AsteroidCtrl.SizeClass.BIG, 2f, 20f, 2, "AsteroidMedium01", "AsteroidMedium02");
			Rock("ExplosiveAsteroidBig0" + i, AsteroidCtrl.SizeClass.EXPLOSIVE, 2f, 15f, 0);
			Rock("AsteroidSolid" + i, AsteroidCtrl.SizeClass.SOLID, 1.8f, 150f, 0);
		}
		Rock("AsteroidGolden", AsteroidCtrl.SizeClass.SPECIAL, 1.5f, 20f, 0);
		Rock("AlienNest", AsteroidCtrl.SizeClass.NEST, 2f, 40f, 0);
		foreach (string name in new string[] { "ShipWrekNormal", "ShipWrekArmored", "ShipWrekBoost", "ShipWrekExplosive" })
			Rock(name, AsteroidCtrl.SizeClass.SHIPWRECK, 2f, name == "ShipWrekArmored" ? 80f : 30f, 0);
		// The mine calls Asteroid directly instead of Rock, so its path starts with Hazards/
		// instead of Obstacles/. The empty array keeps the children loop in Asteroid from running
		// over null.
		Build.Prefab("Hazards/SpaceMine", () => Asteroid("SpaceMine", AsteroidCtrl.SizeClass.EXPLOSIVE, 0.7f, 1f, 0, new string[0]));
		Build.Prefab("Hazards/BlackHole", () => BlackHole("BlackHole"));
		Build.Prefab("Hazards/BlackHoleBomb", () => BlackHole("BlackHoleBomb"));
		Build.Prefab("Hazards/SolarWind", SolarWind);
		Build.Prefab("Hazards/Comet", Comet);
	}

	// The match's part: the precache object (its enemies, effects and sounds), and the enemies for GameSetup.placeableEnemies.
	public static List<GameObject> AddToMatch()
	{
		// Each entry is loaded by the same Enemy/ path that Register used, so Register must run
		// before a match is built.
		List<GameObject> placeable = new List<GameObject>();
		foreach (string name in enemies)
			placeable.Add(Build.Load("Enemy/" + name));
		// The precache object's objects field gets the very list that is returned.
		// PrecacheGO.objects and GameSetup.placeableEnemies therefore share one list instance.
		Build.Go("Precache").With<PrecacheGO>(p =>
		{
			p.useStaticCache = true;
			p.objects = placeable;
			p.resNames = new List<string> { "FX/DamageExplosion", "FX/Energized" };
			p.soundResNames = new List<string> { "explosion/DamageExplosion", "gui/beep3" };
		});
		return placeable;
	}

	static GameObject Particles(string name, GameObject parent)
	{
		GameObject p = Build.Go(name, parent);
		// The particle system is created stopped (playOnAwake off), so nothing plays until other
		// code starts it.
		p.With<ParticleSystem>(s => s.playOnAwake = false);
		return p;
	}

	// An alien: tag and layer Alien, its life (DamageableObj), AIMovement + AIBehaviour, and a cannon (AIWeapon) or a kamikaze charge.
	static GameObject Alien(string name)
	{
		bool kamikaze = name == "AlienKamikaze";
		// Build.Sprite takes a tag but no layer, so the Alien layer is set on the next line.
		GameObject a = Build.Sprite(name, null, tag: "Alien", art: "Enemy/" + name).gameObject;
		a.layer = LayerMask.NameToLayer("Alien");
		// The colour overlay child is tagged Colorizable and uses the art path with "_color"
		// appended, e.g. "Enemy/AlienFighter_color".
		Build.Sprite("color", a, tag: "Colorizable", art: "Enemy/" + name + "_color");
		a.With<Rigidbody2D>(r => { r.mass = 0.8f; r.drag = 0.5f; });
		a.With<CircleCollider2D>(c => c.radius = 0.45f);
		a.With<DamageableObj>(d =>
		{
			d.objectType = DamageableObj.ObjectTypes.Alien;
			d.color = Registry.colorAlien;
			// The chained assignment sets life and maxLife to the same value: 10 for the kamikaze,
			// 30 for the fighter.
			d.life = d.maxLife = kamikaze ? 10f : 30f;
		});
		a.With<AIMovement>(m =>
		{
			// With RunOver the kamikaze closes to 0.5 units, while the fighter keeps 3 units away
			// (TakeDistance). The kamikaze also sees less far (8 against 12) and moves faster (4.5
			// against 3).
			m.targetReachBehaviour = kamikaze ? AIMovement.TargetReachBehaviour.RunOver : AIMovement.TargetReachBehaviour.TakeDistance;
			m.minTargetDistance = kamikaze ? 0.5f : 3f;
			m.sightRange = kamikaze ? 8f : 12f;
			m.maxVelocity = kamikaze ? 4.5f : 3f;
			m.speedMultiplier = 300f;
		});
		a.With<AIBehaviour>(b => b.behaviourType = AIBehaviour.BehaviourType.GlobalAggressive);
		a.With<SpaceWrap>();
		a.With<WrapFX>();
		// An alien gets either a KamikazeCtrl or a cannon, never both; every name that is not
		// "AlienKamikaze" gets the cannon.
		if (kamikaze)
			a.With<KamikazeCtrl>(k => k.explosionFX = Build.Load("FX/MedRedExplosion"));
		else
			Weapon(a, "BaseBulletGlow");
		return a;
	}

	// A cannon that aims and fires by itself at what its owner's AIMovement sees.
	static void Weapon(GameObject owner, string shot)
	{
		GameObject w = Build.Sprite("cannon", owner, art: "Enemy/cannon").gameObject;
		Build.Sprite("cannonColor", w, tag: "Colorizable", art: "Enemy/cannon_color");
		// The barrel marker sits 0.4 units up the cannon's local y axis and is tagged
		// CannonBarrel.
		Build.Go("barrel", w, 0f, 0.4f, "CannonBarrel");
		w.With<AIWeapon>(c =>
		{
			// The shot is loaded from Bullets/ by name, e.g. "Bullets/BaseBulletGlow".
			c.shotGO = Build.Load("Bullets/" + shot);
			c.state = AIWeapon.WeaponStates.FireFirstToShips;
			c.normalizedDamage = 2f;
			c.normalizedCoolDown = 2f;
		});
	}

	static void Rock(string name, AsteroidCtrl.SizeClass size, float diameter, float life, int pieces, params string[] children)
	{
		// Only the closure is registered here; Asteroid runs when the prefab is built, so the
		// children's Obstacles/ paths are resolved at that point.
		Build.Prefab("Obstacles/" + name, () => Asteroid(name, size, diameter, life, pieces, children));
	}

	// An asteroid, a wreck or a nest: it drifts, wraps, breaks into its children (Obstacles/) and, unless small, comes back off screen.
	static GameObject Asteroid(string name, AsteroidCtrl.SizeClass size, float diameter, float life, int pieces, string[] children)
	{
		GameObject a = Build.Sprite(name, null, tag: "Asteroid", art: "Obstacles/" + name).gameObject;
		a.GetComponent<SpriteRenderer>().sprite.size = Vector2.one * diameter;
		// Mass grows with the square of the diameter. For example, diameter 2 gives 2·2·0.2 = 0.8,
		// and diameter 0.5 gives 0.05.
		float mass = diameter * diameter * 0.2f;
		a.With<Rigidbody2D>(r => r.mass = mass);
		a.With<CircleCollider2D>(c => c.radius = diameter / 2f);
		a.With<AsteroidCtrl>(c =>
		{
			c.sizeClass = size;
			// Only BIG, MEDIUM and SMALL rocks are slingable; explosive, solid, special, nest and
			// wreck rocks are not.
			c.isSlingable = size == AsteroidCtrl.SizeClass.BIG || size == AsteroidCtrl.SizeClass.MEDIUM || size == AsteroidCtrl.SizeClass.SMALL;
			c.life = life;
			// Start speed is 60·mass², so it rises steeply with size: diameter 2 gives 60·0.64 =
			// 38.4, diameter 1 gives 60·0.04 = 2.4, and diameter 0.5 gives 0.15.
			c.startMaxSpeed = 60f * mass * mass;
			c.numChildren = pieces;
			c.children = new List<GameObject>();
			c.objectsToRespawn = new List<GameObject>();
			foreach (string child in children)
				c.children.Add(Build.Load("Obstacles/" + child));
			// The list receives the object being built (a itself) for every size except SMALL and
			// MEDIUM, and never for the mine.
			if (size != AsteroidCtrl.SizeClass.SMALL && size != AsteroidCtrl.SizeClass.MEDIUM && name != "SpaceMine")
				c.objectsToRespawn.Add(a);
			// Only ShipWrekExplosive gets the DamageExplosion effect; every other rock gets
			// cosmeticExpl.
			c.effectOnDestroy = Build.Load(name == "ShipWrekExplosive" ? "FX/DamageExplosion" : "FX/cosmeticExpl");
		});
		a.With<SpaceWrap>();
		a.With<WrapFX>();
		switch (name)
		{
		case "AlienNest":
			Build.Sprite("core", a, art: "Obstacles/AlienNest_core").gameObject.With<PulseSize>(p => { p.minSize = 0.8f; p.maxSize = 1.1f; p.rate = 2f; });
			a.With<SpawnOnHit>(s =>
			{
				// Two spawn points sit 1.6 units either side of the nest. Only AlienFighter
				// spawns, and only when the nest is hit by something tagged Bullet, at most once
				// every 3 seconds.
				s.spawnPoints = new List<GameObject> { Build.Go("spawnPoint1", a, 1.6f, 0f), Build.Go("spawnPoint2", a, -1.6f, 0f) };
				s.spawnObjs = new List<GameObject> { Build.Load("Enemy/AlienFighter") };
				s.sensibleTags = new List<string> { "Bullet" };
				s.spawnOnCollision = true;
				s.spawnCooldown = 3f;
			});
			break;
		case "SpaceMine":
			Build.Sprite("light", a, tag: "Colorizable", art: "Hazards/SpaceMine_light").gameObject.With<PulseAlpha>(p => { p.minAlpha = 0.2f; p.rate = 4f; });
			break;
		case "ShipWrekBoost":
			// The boost wreck gets random thrust (acceleration 150) and a particle child on a
			// reactor point 1 unit below its centre.
			a.With<RandomBoosterActivation>(r => r.acceleration = 150f);
			Particles("thrust", Build.Go("reactor", a, 0f, -1f));
			break;
		case "ShipWrekNormal":
		case "ShipWrekExplosive":
			Build.Sprite("sparks", a, art: "Obstacles/ShipWrek_sparks").gameObject.With<SpriteSpark>();
			Build.Sprite("light", a, art: "Obstacles/ShipWrek_light").gameObject.With<RandomAlpha>();
			break;
		}
		// SparkleSpawn goes on the three AsteroidSolid rocks and on the armored wreck only.
		if (size == AsteroidCtrl.SizeClass.SOLID || name == "ShipWrekArmored")
			a.With<SparkleSpawn>(s => s.fxGO = Build.Load("FX/Sparkle_White"));
		return a;
	}

	// The black hole of a sector (its intensity from the sector file), or the bomb that opens, closes, pushes and goes.
	static GameObject BlackHole(string name)
	{
		GameObject b = Build.Sprite(name, null, art: "Hazards/BlackHole").gameObject;
		b.With<PulseSize>(p => { p.minSize = 0.9f; p.maxSize = 1.1f; p.rate = 1.5f; });
		Build.Sprite("glow", b, art: "Hazards/BlackHole_glow").gameObject.With<PulseAlpha>(p => { p.minAlpha = 0.3f; p.randomStartRate = true; });
		// The sector hole and the bomb share the same art, pulse and BlackHoleCtrl settings
		// (radius 8, intensity 3). The bomb only adds a BlackHoleBomb component.
		b.With<BlackHoleCtrl>(c => { c.radius = 8f; c.intensity = 3f; });
		if (name == "BlackHoleBomb")
			b.With<BlackHoleBomb>();
		return b;
	}

	// The solar wind: gusts that turn Physics2D.gravity, with the particles SolarWindCtrl plays.
	static GameObject SolarWind()
	{
		GameObject w = Build.Go("SolarWind");
		GameObject particles = Build.Go("Particles", w);
		Particles("dust", particles);
		Particles("streaks", particles);
		// The waves emitter sits under its own SolarWave child rather than under Particles with
		// the dust and streaks.
		Particles("waves", Build.Go("SolarWave", w));
		w.With<CFX_AutoRotate>();
		w.With<SolarWindCtrl>(s =>
		{
			s.windIntensity = 1f;
			s.autoRotationIntensity = 5f;
			// Gusts last 3–6 seconds with 2–5 second pauses between them, and the direction is
			// random.
			s.minGustTime = 3f;
			s.maxGustTime = 6f;
			s.minDelayTime = 2f;
			s.maxDelayTime = 5f;
			s.randomDirection = true;
		});
		return w;
	}

	// A comet that nothing stops: it flies straight on and rams the ships in its way.
	static GameObject Comet()
	{
		GameObject c = Build.Sprite("Comet", null, art: "Hazards/Comet").gameObject;
		// A kinematic body is moved only by code, so collisions never push the comet off its
		// course.
		c.With<Rigidbody2D>(r => r.isKinematic = true);
		c.With<CircleCollider2D>(col => col.radius = 0.4f);
		c.With<ObstacleCtrl>(o => { o.speed = 4f; o.damage = 10f; });
		// The tail emitter sits 0.5 units behind the comet's centre on its local y axis.
		Particles("tail", c).transform.localPosition = new Vector3(0f, -0.5f, 0f);
		return c;
	}
}
