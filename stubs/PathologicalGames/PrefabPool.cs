// Stand-in for PoolManager's PrefabPool (Path-o-logical Games): the instances of one prefab and their limits.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public bool limitInstances = false;
		public int limitAmount = 100;
		public bool limitFIFO = false;
		/// <summary>
		/// Unread here, while PoolManager uses it to cull surplus despawned instances.
		/// </summary>
		public bool cullDespawned = false;

		// Oldest first.
		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		internal int Count
		{
			get { return spawned.Count + despawned.Count; }
		}

		// Instances destroyed by the game leave the pool.
		internal void Prune()
		{
			spawned.RemoveAll(t => t == null);
			despawned.RemoveAll(t => t == null);
		}
	}
}
