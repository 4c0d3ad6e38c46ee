// The player's scene and prefab tables: Unity's scene files and prefabs, built in code.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Common.Register();
	}
}
