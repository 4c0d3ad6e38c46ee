// Stand-in for PoolManager's SpawnPool (Path-o-logical Games): spawns and despawns pooled instances, written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		internal string poolName;
		readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		// Adds a prefab and preloads its inactive instances as children; a prefab already in the pool is kept as it is.
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPool == null || prefabPool.prefab == null || Find(prefabPool.prefab.name) != null)
			{
				return;
			}
			prefabPools.Add(prefabPool);
			int amount = prefabPool.limitInstances ? Mathf.Min(prefabPool.preloadAmount, prefabPool.limitAmount) : prefabPool.preloadAmount;
			for (int i = 0; i < amount; i++)
			{
				prefabPool.despawned.Add(NewInstance(prefabPool));
			}
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			PrefabPool prefabPool = Find(prefabName);
			if (prefabPool == null)
			{
				Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
				return null;
			}
			prefabPool.Prune();

			Transform inst;
			if (prefabPool.despawned.Count > 0)
			{
				inst = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
			}
			else if (prefabPool.limitInstances && prefabPool.Count >= prefabPool.limitAmount)
			{
				if (!prefabPool.limitFIFO || prefabPool.spawned.Count == 0)
				{
					return null;
				}
				inst = prefabPool.spawned[0];
				prefabPool.spawned.RemoveAt(0);
				inst.gameObject.SetActive(false);
			}
			else
			{
				inst = NewInstance(prefabPool);
			}

			prefabPool.spawned.Add(inst);
			if (inst.parent != transform)
			{
				inst.SetParent(transform);
			}
			inst.position = pos;
			inst.rotation = rot;
			inst.gameObject.SetActive(true);
			// OnSpawned goes only to the instance's own GameObject and carries no argument here;
			// PoolManager broadcasts it down the whole hierarchy with the pool as argument.
			inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		/// <summary>
		/// No OnDespawned message is sent and this pool never reads cullDespawned, so despawned
		/// instances are never culled; PoolManager does both.
		/// </summary>
		public void Despawn(Transform instance)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.spawned.Remove(instance))
				{
					prefabPool.despawned.Add(instance);
					instance.gameObject.SetActive(false);
					instance.SetParent(transform);
					return;
				}
				if (prefabPool.despawned.Contains(instance))
				{
					return;
				}
			}
			Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}

		PrefabPool Find(string prefabName)
		{
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (prefabPool.prefab != null && prefabPool.prefab.name == prefabName)
				{
					return prefabPool;
				}
			}
			return null;
		}

		// An inactive copy of the prefab under the pool: it wakes when it is first spawned, already in place.
		Transform NewInstance(PrefabPool prefabPool)
		{
			GameObject prefabGO = prefabPool.prefab.gameObject;
			bool prefabActive = prefabGO.activeSelf;
			prefabGO.SetActive(false);
			var go = (GameObject)Instantiate(prefabGO);
			prefabGO.SetActive(prefabActive);
			go.transform.SetParent(transform, false);
			return go.transform;
		}
	}
}
