// Stand-in for Unity's UnityEngine.Application (engine replacement, see README): scenes come from the player's scene table.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, XboxOne, PS3, PS4 }

	public static class Application
	{
		/// <summary>
		/// Fixed at LinuxPlayer whatever the machine, and isEditor below is always false, whereas
		/// Unity reports the real platform and whether the editor is running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static bool isEditor { get { return false; } }

		public static string loadedLevelName { get { return Host.loadedLevel; } }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Host.PersistentDataPath);
				return Host.PersistentDataPath;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void LoadLevel(string name)
		{
			Host.RequestLevel(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Host.RequestLevel(name, op);
			return op;
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}
	}
}
