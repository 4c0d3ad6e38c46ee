// Stand-in for Unity's UnityEngine.Debug (engine replacement, see README): writes to the console.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false here, unlike Unity's editor and development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Host.Errors.Add(message + "");
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Host.Errors.Add(exception.ToString());
			Console.WriteLine("Exception: " + exception);
		}
	}
}
