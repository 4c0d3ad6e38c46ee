using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Prefabs loaded once from Resources and kept by path (or by name for the objects cached as they are).
/// </summary>
public static class CacheUtils
{
	static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

	public static void CacheThis(GameObject go)
	{
		if (go != null)
		{
			cache[go.name] = go;
		}
	}

	public static void CacheThis(string path)
	{
		GetGameObject(path);
	}

	public static GameObject GetGameObject(string path)
	{
		GameObject go;
		if (!cache.TryGetValue(path, out go) || go == null)
		{
			go = (GameObject)Resources.Load(path, typeof(GameObject));
			cache[path] = go;
		}
		return go;
	}
}
