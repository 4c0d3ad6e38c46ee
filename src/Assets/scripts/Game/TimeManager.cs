using UnityEngine;
using System;
using System.Collections;

public static class TimeManager
{
	/// <summary>
	/// A wait in real time, run by host, that goes on while the game is frozen (timeScale 0).
	/// onDone is called at its end; a pausable wait stands still while the game is paused.
	/// </summary>
	public static Coroutine WaitForRealTimeSeconds(MonoBehaviour host, float seconds, Action onDone = null, bool pausable = false)
	{
		return host.StartCoroutine(WaitRealTime(seconds, onDone, pausable));
	}

	static IEnumerator WaitRealTime(float seconds, Action onDone, bool pausable)
	{
		float waited = 0;
		while (waited < seconds)
		{
			yield return null;
			if (!pausable || !Registry.isPause)
			{
				waited += Time.unscaledDeltaTime;
			}
		}
		if (onDone != null)
		{
			onDone();
		}
	}
}
