/*
 * Commit plays every tween added so far from a copy of the list, so Clear or later Adds don't
 * touch a running batch. A tween without a from value starts where its target is when the
 * coroutine first runs. Each frame, every target is lerped from its start towards its end, and the
 * last step sets the exact end values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A batch of tweens for the menu transitions: positions and scales are local, every target moves over the same duration.
public class GUIAnimator
{
	class Tween
	{
		public Transform target;
		public bool scaling;
		public bool hasFrom;
		public Vector3 from;
		public Vector3 to;
	}

	List<Tween> tweens = new List<Tween>();

	public void AddTranslation(Transform target, Vector3 to)
	{
		tweens.Add(new Tween { target = target, to = to });
	}

	public void AddTranslation(Transform target, Vector3 from, Vector3 to)
	{
		tweens.Add(new Tween { target = target, hasFrom = true, from = from, to = to });
	}

	public void AddScaling(Transform target, Vector3 to)
	{
		tweens.Add(new Tween { target = target, scaling = true, to = to });
	}

	public void Clear()
	{
		tweens.Clear();
	}

	public Coroutine Commit(MonoBehaviour host, float duration, bool useUnscaledTime = false)
	{
		// The coroutine runs on host and stops if host is disabled or destroyed; callers can yield
		// on the returned Coroutine.
		return host.StartCoroutine(Animate(new List<Tween>(tweens), duration, useUnscaledTime));
	}

	IEnumerator Animate(List<Tween> batch, float duration, bool useUnscaledTime)
	{
		var starts = new Vector3[batch.Count];
		for (int i = 0; i < batch.Count; ++i)
		{
			Tween tween = batch[i];
			if (tween.hasFrom)
			{
				starts[i] = tween.from;
			}
			else
			{
				starts[i] = tween.scaling ? tween.target.localScale : tween.target.localPosition;
			}
		}

		float elapsed = 0.0f;
		// For example, with a duration of 0.5, after 0.2 seconds t is 0.4. A duration of zero or
		// less skips the loop and jumps to the end values.
		while (elapsed < duration)
		{
			Apply(batch, starts, elapsed / duration);
			yield return null;
			elapsed += useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
		}
		Apply(batch, starts, 1.0f);
	}

	void Apply(List<Tween> batch, Vector3[] starts, float t)
	{
		for (int i = 0; i < batch.Count; ++i)
		{
			Tween tween = batch[i];
			Vector3 value = Vector3.Lerp(starts[i], tween.to, t);
			if (tween.scaling)
			{
				tween.target.localScale = value;
			}
			else
			{
				tween.target.localPosition = value;
			}
		}
	}
}
