/*
 * Flash snapshots the sprites enabled at that moment and restarts the countdown. A Flash during a
 * running flash only restarts the time, so sprites hidden by the blinking stay in the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes the ship's visible sprites blink for flashTime seconds when it is hit.
/// </summary>
public class SpriteFlashing : MonoBehaviour
{
	public float flashTime = 0.3f;
	public float flashInterval = 0.05f;

	private float currentTime;
	private List<SpriteRenderer> sprites = new List<SpriteRenderer>();

	public void Flash()
	{
		if (currentTime <= 0)
		{
			sprites.Clear();
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
			{
				if (sprite.enabled)
				{
					sprites.Add(sprite);
				}
			}
		}
		currentTime = flashTime;
	}

	void Update()
	{
		if (currentTime <= 0)
		{
			return;
		}
		currentTime -= Time.deltaTime;
		// With an interval of 0.05, sprites show while the time left modulo 0.1 is under 0.05. For
		// example, 0.23 gives 0.03 and shows them, 0.17 gives 0.07 and hides them, and reaching
		// zero shows them for good.
		bool isVisible = currentTime <= 0 || Mathf.Repeat(currentTime, flashInterval * 2) < flashInterval;
		foreach (SpriteRenderer sprite in sprites)
		{
			if (sprite != null)
			{
				sprite.enabled = isVisible;
			}
		}
	}
}
