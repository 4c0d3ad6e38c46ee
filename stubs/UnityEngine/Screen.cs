// Stand-in for Unity's Screen, QualitySettings, Shader and immediate-mode GUI (engine replacement, see README): plain data,
// but for the screen size and mode that the player keeps between runs.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen = true;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[]
				{
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 },
				};
			}
		}

		// As Unity's player, the last size and mode given are kept between runs, beside the save data; Host.Boot reads them back.
		static string KeptFile { get { return System.IO.Path.Combine(Application.persistentDataPath, "screen.txt"); } }

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
			System.IO.File.WriteAllText(KeptFile, w + " " + h + " " + full);
		}

		internal static void ReadKept()
		{
			string[] kept = System.IO.File.Exists(KeptFile) ? System.IO.File.ReadAllText(KeptFile).Split(' ') : new string[] { "1920", "1080", "True" };
			width = int.Parse(kept[0]);
			height = int.Parse(kept[1]);
			fullScreen = bool.Parse(kept[2]);
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Shader
	{
		public static void SetGlobalVector(string name, Vector4 vec)
		{
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState active = new GUIStyleState();
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}
	}
}
