// Stand-in for PoolManager (Path-o-logical Games): the table of spawn pools by name, written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		// Makes a GameObject "<poolName>Pool" holding a SpawnPool; a pool of that name that still lives is returned as it is.
		public SpawnPool Create(string poolName)
		{
			SpawnPool pool;
			if (TryGetValue(poolName, out pool))
			{
				return pool;
			}
			var go = new GameObject(poolName + "Pool");
			pool = go.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			pools[poolName] = pool;
			return pool;
		}

		public bool TryGetValue(string poolName, out SpawnPool spawnPool)
		{
			if (pools.TryGetValue(poolName, out spawnPool))
			{
				if (spawnPool != null)
				{
					return true;
				}
				pools.Remove(poolName);
			}
			spawnPool = null;
			return false;
		}

		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!TryGetValue(poolName, out pool))
				{
					throw new KeyNotFoundException("PoolManager: no pool named " + poolName);
				}
				return pool;
			}
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool known;
			if (pool.poolName != null && pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
			{
				pools.Remove(pool.poolName);
			}
		}
	}
}
