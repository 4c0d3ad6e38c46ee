/*
 * Stores per-save progression counters as integers under formatted string keys: use counts for
 * hulls, cannons and location/sector pairs, a per-hull bitmask of cannons used with it, and career
 * stat totals. Most methods take an optional SaveData and fall back to
 * SaveDataManager.Instance.CurrentSave, while the Stat methods always use the current save.
 * Increments are capped at 2,000,000,000. Unlock writes a count of zero, which the PeaGun check
 * reads as unlocked, while a missing key reads there as -1.
 */
using UnityEngine;

public static class GameProgression
{
	#region Hulls

	private static string HullKey(Structures.ShipHulls hull)
	{
		// The enum member name becomes part of the key, so renaming a member changes its key and
		// earlier saved values are no longer found.
		return string.Format("UseCount.Hull.{0}", hull);
	}

	public static bool IsUnlocked(Structures.ShipHulls hull, SaveData data = null)
	{
		// Every hull except None counts as unlocked; the save data argument is not read.
		if(hull == Structures.ShipHulls.None) {
			return false;
		} else {
			return true;
		}
	}

	public static bool IsNew(Structures.ShipHulls hull, SaveData data = null)
	{
		return false;
	}

	/// <summary>
	/// Writing zero also resets any existing use count for this hull.
	/// </summary>
	public static void Unlock(Structures.ShipHulls hull, SaveData data = null)
	{
		(data ?? SaveDataManager.Instance.CurrentSave).SetInt(HullKey(hull), 0);
	}

	public static int UseCount(Structures.ShipHulls hull, SaveData data = null)
	{
		return (data ?? SaveDataManager.Instance.CurrentSave).GetInt(HullKey(hull), 0);
	}

	#endregion

	#region Cannons

	private static string CannonKey(Structures.ShipCannons cannon)
	{
		return string.Format("UseCount.Cannon.{0}", cannon);
	}

	public static bool IsUnlocked(Structures.ShipCannons cannon, SaveData data = null)
	{
		switch(cannon) {
			case Structures.ShipCannons.PeaGun:
				if(Application.platform == RuntimePlatform.XboxOne) {
					return true;
				} else {
					// Off Xbox One, only PeaGun depends on save data: the -1 default marks a
					// never-written key as locked, and Unlock or any recorded use (count >= 0)
					// unlocks it.
					return (data ?? SaveDataManager.Instance.CurrentSave).GetInt(CannonKey(cannon), -1) >= 0;
				}
			case Structures.ShipCannons.None:
				return false;
			default:
				return true;
		}
	}

	public static bool IsNew(Structures.ShipCannons cannon, SaveData data = null)
	{
		return false;
	}

	public static void Unlock(Structures.ShipCannons cannon, SaveData data = null)
	{
		(data ?? SaveDataManager.Instance.CurrentSave).SetInt(CannonKey(cannon), 0);
	}

	public static int UseCount(Structures.ShipCannons cannon, SaveData data = null)
	{
		return (data ?? SaveDataManager.Instance.CurrentSave).GetInt(CannonKey(cannon), 0);
	}

	#endregion

	#region Cannon-Hull associations

	private static string CannonsUsedKey(Structures.ShipHulls hull)
	{
		return string.Format("CannonsUsed.{0}", hull);
	}

	public static void IncrementUseCount(Structures.ShipHulls hull, Structures.ShipCannons cannon, SaveData data = null)
	{
		if(data == null) {
			data = SaveDataManager.Instance.CurrentSave;
		}
		int newUseCount;

		// Record hull use count
		newUseCount = Mathf.Min(GameProgression.UseCount(hull, data)+1, 2000000000);
		data.SetInt(HullKey(hull), newUseCount);

		// Record cannon use count
		newUseCount = Mathf.Min(GameProgression.UseCount(cannon, data)+1, 2000000000);
		data.SetInt(CannonKey(cannon), newUseCount);

		// Record cannons used for hull
		newUseCount = GameProgression.CannonsUsedForHull(hull, data) | (1 << (int)cannon);
		data.SetInt(CannonsUsedKey(hull), newUseCount);
	}

	public static int CannonsUsedForHull(Structures.ShipHulls hull, SaveData data = null)
	{
		return (data ?? SaveDataManager.Instance.CurrentSave).GetInt(CannonsUsedKey(hull), 0);
	}

	#endregion

	#region Locations

	private static string LocationKey(Structures.LocationEnum location, Structures.SectorEnum sector)
	{
		return string.Format("UseCount.Location.{0}.{1}", location, sector);
	}

	public static int UseCount(Structures.LocationEnum location, Structures.SectorEnum sector, SaveData data = null)
	{
		return (data ?? SaveDataManager.Instance.CurrentSave).GetInt(LocationKey(location, sector), 0);
	}

	public static void IncrementUseCount(Structures.LocationEnum location, Structures.SectorEnum sector, SaveData data = null)
	{
		if(data == null) {
			data = SaveDataManager.Instance.CurrentSave;
		}

		int newUseCount;
		// Record location use count
		newUseCount = Mathf.Min(GameProgression.UseCount(location, sector, data)+1, 2000000000);
		data.SetInt(LocationKey(location, sector), newUseCount);
	}

	#endregion

	#region Career totals (Stats)

	public enum Stat
	{
		GameStart,
		PlayersKilled,
		AsteroidsDestroyed,
		AliensKilled,
		ShotsFired,
		ShotsHit,
		PowerupsTaken,
		PowerupsDestroyed,
		AchievementsUnlocked
	}

	private static string StatsKey(GameProgression.Stat stat)
	{
		return string.Format("Stats.{0}", stat);
	}

	public static int Count(GameProgression.Stat stat)
	{
		return SaveDataManager.Instance.CurrentSave.GetInt(StatsKey(stat), 0);
	}

	public static void AddToCount(GameProgression.Stat stat, int increment)
	{
		// Unlike the other counters, this always targets the current save, and the cap keeps the
		// total at or below 2,000,000,000.
		int newCount = Mathf.Min(Count(stat)+increment, 2000000000);
		SaveDataManager.Instance.CurrentSave.SetInt(StatsKey(stat), newCount);
	}

	#endregion
}
