/*
 * Holds the shared data shapes for matches: nested enums for ships, levels, hazards, modes and
 * teams, plus serializable records for a ship choice, a tournament's settings, per-player match
 * totals and per-player battle statistics with derived percentages. TournamentStats builds team
 * figures by mapping the player IDs in its team lists to slots in its four-entry playerMatchStats
 * array. Each PlayerMatchStats score depends on the winType of Registry.tournament. Three static
 * helpers draw random hulls or cannons, retrying until GameProgression reports the pick unlocked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Description: A Pool of Structures for console input and output
/// </summary>
public class Structures {

	// Constructor
	public Structures() {

	}

	#region Original

	/// <summary>
	/// The members carry explicit numbers (4 to 6), so code that casts the size to a number gets
	/// these values, not 0 to 2.
	/// </summary>
	public enum MapSizeEnum {
		Tiny = 4,
		Average = 5,
		Huge = 6
	}
	

	public enum DifficultyEnum {
		Easy = 1,
		Medium = 2,
		Hard = 3,
		Pro = 4,
		Hardcore = 5
	}


	/// <summary>
	/// Declaration order differs from the numeric values (Paladin is 0, Runner 1), so casts and
	/// stored values follow the numbers; renumbering would change what saved or cast integers mean.
	/// </summary>
	public enum ShipHulls {
		Tank = 3,
		Runner = 1,
		Thief = 4,
		Mage = 2,
		Paladin = 0,
		Grinder = 5,
		Lancer = 6,
		Leviathan = 7,
		Bio = 8,
		Proto = 9,
		Goliath = 10,
		None = 11,
		Monarch = 12,
		Omnilith = 13
	}
	[Serializable()]
	public class ShipPref {
		public ShipHulls hullType;
		public ShipCannons cannonType;
		public bool isBot;
		/// <summary>
		/// isBot defaults to false, so a two-argument call describes a non-bot ship.
		/// </summary>
		public ShipPref(ShipHulls _hullType, ShipCannons _cannonType, bool _isBot=false) {
			hullType = _hullType;
			cannonType = _cannonType;
			isBot = _isBot;
		}
	}

	public enum ShipCannons {
		GravityGun = 9,
		GuidedMissile = 3,
		Sniper = 2,
		LightSaber = 7,
		Shotgun = 1,
		Vulcan = 0,
		Tesla = 8,
		Laser = 4,
		Swarm = 5,
		Flamer = 6,
		Hydra = 10,
		PeaGun = 11,
		None = 12,
		Deployer = 13,
		HarmRifle = 14,
		Javelin = 15
	}
	#region Level
	public enum LocationEnum {
		UrukBelt = 0,
		UrobosSerpentis = 1,
		LuthienVII = 2,
		VishakaSystem = 3,
		LeonisPrime = 4,
		NebulaChimerea = 5,
		StectorG62 = 6,
		GalaxyCore = 7,
		TrainingArea = 8,
		Test = 9
	}

	public enum SectorEnum {
		Alpha = 1,
		Beta = 2,
		Gamma = 3
	}

	public enum HazardEnum {
		SolarWind = 0,
		Aliens = 1,
		Asteroids = 2,
		BlackHole = 3,
		ShipWreck = 4,
		ExplodingAsteroids = 5,
		IndestructableAsteroids = 6,
		Nest = 7
	}

	#endregion

	#region Tournament
	public enum GameMode {
		FreeForAll,
		TeamDeathMatch
	}
	public enum WinType {
		Tournament,
		Champion,
		Cooperative,
		Single,
		Challenge,
		Gladiator
	}
	/// <summary>
	/// Players use zero-based values 0 to 3, while causes outside the players are negative, so a
	/// sign test separates player kills from level kills.
	/// </summary>
	public enum KilledBy {
		Player1 = 0,
		Player2 = 1,
		Player3 = 2,
		Player4 = 3,
		Asteroids = -1,
		Aliens = -2,
		Explosions = -3,
		Level = -4,
	}
	/// <summary>
	/// RandomTeam is 0 and sits between the two real teams, so code that treats 0 as a team number
	/// gets RandomTeam.
	/// </summary>
	public enum TeamEnum {
		Orange = 1,
		RandomTeam = 0,
		Blue = 2
	}

	[Serializable()]
	public class TournamentStats {
		/// <summary>
		/// Starts at 1, so a new record describes a single match until it is set otherwise.
		/// </summary>
		public int matchs = 1;
		public WinType winType;
		public GameMode gameMode;
		public LocationEnum location;
		public SectorEnum sector;        
		public SoloModeChallengeData.Challenge challenge;
		public float mapSize;
		public int currentMatch;
		public int currentWaveCount;
		public bool finalMatch;
		public int enemies;
		public List<int> lastMatchSurvivor;
		public List<int> team1;
		public List<int> team2;
		public int customMatchDuration;
		public bool randomRespawn;

		/// <summary>
		/// Team's Bot balance.
		/// </summary>
		/// <returns>A positive number for team's bots advantage otherwise negative.</returns>
		/// <param name="teamID">Team I.</param>
		public int teamBalance(Structures.TeamEnum teamID) {
			// Orange reads team1 and every other value, RandomTeam included, reads team2; the
			// result is the other list's size minus this one's, e.g. team1 with 1 entry and team2
			// with 3 gives Orange 2 and Blue -2.
			if (teamID == Structures.TeamEnum.Orange) {
				return team2.Count - team1.Count;
			} else {
				return team1.Count - team2.Count;
			}
		}

		/// <summary>
		/// Four slots, indexed by player ID minus one; the entries are null until they are
		/// assigned, and the team methods below read them directly.
		/// </summary>
		public PlayerMatchStats[] playerMatchStats = new PlayerMatchStats[4];

		/// <summary>
		/// Sums the score of each player in team1 for Orange, or in team2 otherwise; the team lists
		/// must hold IDs 1 to 4, or the lookup falls outside playerMatchStats.
		/// </summary>
		public float teamScore(Structures.TeamEnum teamID) {
			float ret = 0;
			if (teamID == Structures.TeamEnum.Orange) {
				foreach (var player in team1) {
					ret += playerMatchStats[player - 1].score;
				}
			} else {
				foreach (var player in team2) {
					ret +=  playerMatchStats[player - 1].score;
				}
			}
			return ret;
		}

		public float teamWins(Structures.TeamEnum teamID) {
			float ret = 0;
			if (teamID == Structures.TeamEnum.Orange) {
				foreach (var player in team1) {
					// A team's wins count each member's wins plus lifeLeft, e.g. members with 2+1
					// and 0+3 give 6.
					ret += playerMatchStats[player - 1].wins + playerMatchStats[player - 1].lifeLeft;
				}
			} else {
				foreach (var player in team2) {
					ret +=  playerMatchStats[player - 1].wins + playerMatchStats[player - 1].lifeLeft;
				}
			}
			return ret;
		}

		public float teamKills(Structures.TeamEnum teamID) {
			float ret = 0;
			if (teamID == Structures.TeamEnum.Orange) {
				foreach (var player in team1) {
					ret += playerMatchStats[player - 1].kills;
				}
			} else {
				foreach (var player in team2) {
					ret +=  playerMatchStats[player - 1].kills;
				}
			}
			return ret;
		}

		public float teamAchievements(Structures.TeamEnum teamID) {
			float ret = 0;
			if (teamID == Structures.TeamEnum.Orange) {
				foreach (var player in team1) {
					// Counts achievement entries, not distinct kinds, so a repeated achievement
					// counts each time.
					ret += playerMatchStats[player - 1].achievements.Count;
				}
			} else {
				foreach (var player in team2) {
					ret +=  playerMatchStats[player - 1].achievements.Count;
				}
			}
			return ret;
		}
	}

	[Serializable()]
	public class PlayerMatchStats {
		/// <summary>
		/// Computed on every read from the current fields and the global Registry.tournament, so
		/// the same stats can score differently when the tournament's winType changes.
		/// </summary>
		public int score {
			get  {
				// Gladiator also counts lifeLeft: with wins 2, kills 3, rewards 1, one achievement
				// and lifeLeft 2, the score is 9 here and 7 in any other mode.
				if (Registry.tournament.winType == WinType.Gladiator)
					return wins + lifeLeft + kills + rewards + achievements.Count;
				else
					return wins + kills + rewards + achievements.Count;
			}
		}
		public int lifeLeft;
		public int lifeLost;
		public int wins;
		public int kills;
		public int rewards;
		public List<AchivementPopupCtrl.achivementType> achievements = new List<AchivementPopupCtrl.achivementType>();

		public void Init() {
			wins = 0;
			lifeLeft = 0;
			lifeLost = 0;
			kills = 0;
			rewards = 0;
			// Assigns a new list rather than clearing the old one, so a list held elsewhere keeps
			// its entries.
			achievements = new List<AchivementPopupCtrl.achivementType>();
		}

	}
	#endregion

	#region Stats
	/// <summary>
	/// Returns a random structure for hulls
	/// </summary>
	/// <returns>The random.</returns>
	public static ShipHulls GetRandomAvailableHull() {
		// Starting from None means that if GameProgression accepts None, it is returned without a
		// draw; otherwise the loop draws until a pick is unlocked, and it never ends if no
		// drawable hull ever is.
		ShipHulls hull = ShipHulls.None;

		while (!GameProgression.IsUnlocked(hull)) {
			hull = CustomExtensions.RandomElement<ShipHulls>(ShipHulls.Bio);
		}
		return hull;
	}

	/// <summary>
	/// Returns a random available structure for cannon
	/// </summary>
	/// <returns>The random.</returns>
	public static ShipCannons GetRandomAvailableCannon() {
		ShipCannons cannon = ShipCannons.None;

		// Same retry pattern as the hull helper: the loop repeats until IsUnlocked accepts a pick
		// and does not end if none can be accepted.
		while (!GameProgression.IsUnlocked(cannon)) {
			cannon = CustomExtensions.RandomElement<ShipCannons>(ShipCannons.Vulcan, ShipCannons.PeaGun);
		}

		return cannon;
	}

	/// <summary>
	/// Returns a random available cannon for bots.
	/// </summary>
	/// <returns>The random available cannon for bots.</returns>
	public static ShipCannons GetRandomAvailableCannonForBots() {
		List<ShipCannons> cannons = new List<ShipCannons>();
		cannons.Add(ShipCannons.Hydra);
		cannons.Add(ShipCannons.Vulcan);
		cannons.Add(ShipCannons.Shotgun);
		cannons.Add(ShipCannons.Sniper);

		ShipCannons cannon = ShipCannons.None;

		while (!GameProgression.IsUnlocked(cannon)) {
			// The int overload of UnityEngine.Random.Range excludes its upper bound, giving
			// indexes 0 to 3, so each of the four cannons is equally likely; if none of them is
			// unlocked, the loop never ends.
			cannon = cannons[UnityEngine.Random.Range (0, cannons.Count)];
		}

		return cannon;
	}

	public enum DamageType {
		Shot,
		Explosion,
		Spawn,
		BlackHole,
		Fall
	}

	public enum VoicePack {
		Deamon = 7,
		Chinese = 6,
		EnglishLord = 5,
		Indian = 4,
		Pirates = 3,
		Scientist = 2,
		Samurai = 1,
		IronWoman = 0
	}

	[Serializable()]
	public class PlayerStats {
		/// <summary>
		/// Per-player battle statistics; the percentage properties below are derived on each read
		/// from the stored totals.
		/// </summary>
		public int bountedPlayer;
		public int bountiesCollected;
		public List<int> playersKilled = new List<int>();

		// Character Battle Performance - Kills
		public float kills;
		public float AsteroidsDestroyed;
		public float AliensDestroyed;
		public bool commitSuicide;
		public GameObject killerGO;
		public int killedBy;

		/// <summary>
		/// Returns kills unchanged; asteroid and alien counts are kept apart and not added here.
		/// </summary>
		public float totalKills {
			get { return (kills); }
		}

		// Character Battle Performance - Damage
		public float damageTakenFromAsteroids;
		public float damageTakenFromOtherPlayers;
		public float damageTakenFromAliens;
		public float damageTakenFromAsteroidsPerc {
			get {
				// Returning 0 when nothing was taken avoids 0/0, which would give NaN; e.g. 30
				// from asteroids, 50 from players and 20 from aliens gives 30 here.
				if (damageTakenTotal==0) {
					return 0;
				}
				return (damageTakenFromAsteroids/damageTakenTotal)*100;
			}
		}
		public float damageTakenFromOtherPlayersPerc {
			get {
				if (damageTakenTotal==0) {
					return 0;
				}
				return (damageTakenFromOtherPlayers/damageTakenTotal)*100;
			}
		}
		public float damageTakenFromAliensPerc {
			get {
				if (damageTakenTotal==0) {
					return 0;
				}
				return (damageTakenFromAliens/damageTakenTotal)*100;
			}
		}
		/// <summary>
		/// The three Perc properties divide by this sum, so over any nonzero total they add up to
		/// 100.
		/// </summary>
		public float damageTakenTotal {
			get { return damageTakenFromAsteroids + damageTakenFromOtherPlayers + damageTakenFromAliens; }
		}


		public float damageCausedToAsteroids;
		public float damageCausedToOtherPlayers;
		public float damageCausedToAliens;
		public float damageCausedToAsteroidsPerc {
			get {
				// Same zero guard as the damage-taken percentages, applied to damage dealt.
				if (damageCausedTotal==0)
					return 0;
				return (damageCausedToAsteroids/damageCausedTotal)*100;
			}
		}
		public float damageCausedToOtherPlayersPerc {
			get {
				if (damageCausedTotal==0)
					return 0;
				return (damageCausedToOtherPlayers/damageCausedTotal)*100;
			}
		}
		public float damageCausedToAliensPerc {
			get {
				if (damageCausedTotal==0)
					return 0;
				return (damageCausedToAliens/damageCausedTotal)*100;
			}
		}
		public float damageCausedTotal {
			get { return damageCausedToAsteroids + damageCausedToOtherPlayers + damageCausedToAliens; }
		}

		// Character Battle Performance - Weapon Hit
		public float shotsFired;
		public float shotsToScore;
		/// <summary>
		/// Hits as a percent of shots fired, e.g. 40 scored of 160 fired gives 25; 0 when nothing
		/// was fired.
		/// </summary>
		public float shotsPrecision {
			get {
				if (shotsFired==0)
					return 0;
				return (shotsToScore/shotsFired)*100;
			}
		}
		public float baseShotsFired;

		// Character Battle Performance - Energy
		public float energyUsedForTurbo;
		public float energyUsedForShield;
		public float energyUsedForSpecial;
		/// <summary>
		/// Turbo, shield and special are the only parts, so the three energy percentages below
		/// share this total and add up to 100 when it is nonzero.
		/// </summary>
		public float energyUsedTotal {
			get {
				return energyUsedForTurbo + energyUsedForShield + energyUsedForSpecial;
			}
		}
		public float energyUsedForTurboPerc {
			get {
				if (energyUsedTotal == 0)
					return 0;
				return (energyUsedForTurbo/energyUsedTotal)*100;
			}
		}
		public float energyUsedForShieldPerc {
			get {
				if (energyUsedTotal == 0)
					return 0;
				return (energyUsedForShield/energyUsedTotal)*100;
			}
		}
		public float energyUsedForSpecialPerc {
			get {
				if (energyUsedTotal == 0)
					return 0;
				return (energyUsedForSpecial/energyUsedTotal)*100;
			}
		}

		public float powerUpsTaken;
		public float powerUpsDestroyed;
		public float timeInGame;
	}
	#endregion
	#endregion
}
