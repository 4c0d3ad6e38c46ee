// Stand-in for the GameAnalytics Unity SDK's GA_Queue: while submitting is suspended, events wait and are written on resume.
using System;
using System.Collections.Generic;

public static class GA_Queue
{
	static bool suspended;
	static readonly List<string> waiting = new List<string>();

	public static void SuspendSubmit()
	{
		suspended = true;
	}

	public static void ResumeSubmit()
	{
		suspended = false;
		foreach (string line in waiting)
		{
			Console.WriteLine(line);
		}
		waiting.Clear();
	}

	internal static void Submit(string line)
	{
		if (suspended)
		{
			waiting.Add(line);
		}
		else
		{
			Console.WriteLine(line);
		}
	}
}
