using UnityEngine;
using System;
using System.Collections.Generic;

public static class CustomExtensions
{
	#region Strings and colours

	public static string Capitalize(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return char.ToUpper(text[0]) + text.Substring(1);
	}

	public static Color GetWithAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	#endregion

	#region Enums

	public static T Next<T>(this T value) where T : struct
	{
		T[] values = (T[])Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value) + 1;
		return values[index % values.Length];
	}

	public static T Prev<T>(this T value) where T : struct
	{
		T[] values = (T[])Enum.GetValues(typeof(T));
		int index = Array.IndexOf(values, value) - 1;
		return values[(index + values.Length) % values.Length];
	}

	/// <summary>
	/// A random value of the enum other than this one and the excluded ones.
	/// </summary>
	public static T RandomElement<T>(this T value, params T[] excluded) where T : struct
	{
		List<T> values = new List<T>((T[])Enum.GetValues(typeof(T)));
		values.Remove(value);
		foreach (T item in excluded)
		{
			values.Remove(item);
		}
		if (values.Count == 0)
		{
			return value;
		}
		return values[UnityEngine.Random.Range(0, values.Count)];
	}

	#endregion

	#region GameObjects

	public static GameObject FindTaggedChild(this GameObject go, string tag)
	{
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			if (child != go.transform && child.gameObject.tag == tag)
			{
				return child.gameObject;
			}
		}
		return null;
	}

	public static GameObject[] FindTaggedChilds(this GameObject go, string tag)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			if (child != go.transform && child.gameObject.tag == tag)
			{
				found.Add(child.gameObject);
			}
		}
		return found.ToArray();
	}

	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = layer;
		}
	}

	public static void RemoveITween(this GameObject go)
	{
		iTween.Stop(go);
	}

	/// <summary>
	/// Plays a clip on a new sound object and returns it. The sound follows go, unless oldie: then it stays where it starts and outlives go.
	/// </summary>
	public static GameObject PlaySound(this GameObject go, string clipName, bool randomPitch = false, float pitchRange = 0.0f, bool loop = false, bool oldie = false)
	{
		return SoundUtils.PlayAt(go.transform.position, oldie ? null : go.transform, clipName, randomPitch, pitchRange, loop);
	}

	/// <summary>
	/// Plays a clip where go is now, on a new sound object that does not follow it.
	/// </summary>
	public static GameObject PlaySoundOnlyPosition(this GameObject go, string clipName, bool randomPitch = false, float pitchRange = 0.0f, bool loop = false, bool oldie = false)
	{
		return SoundUtils.PlayAt(go.transform.position, null, clipName, randomPitch, pitchRange, loop);
	}

	#endregion

	#region Camera positions

	/// <summary>
	/// A random point in the camera's view, at least minDistance from the excluded points when one can be found.
	/// </summary>
	public static Vector3 RandomOnScreen(this Camera cam, List<Vector2> excludedPoints = null, float minDistance = 1.0f)
	{
		Rect view = ViewRect(cam);
		Vector3 point = Vector3.zero;
		for (int tries = 0; tries < 30; tries++)
		{
			point = new Vector3(UnityEngine.Random.Range(view.xMin + 0.5f, view.xMax - 0.5f), UnityEngine.Random.Range(view.yMin + 0.5f, view.yMax - 0.5f), 0);
			bool isFree = true;
			if (excludedPoints != null)
			{
				foreach (Vector2 excluded in excludedPoints)
				{
					if (Vector2.Distance(point, excluded) < minDistance)
					{
						isFree = false;
						break;
					}
				}
			}
			if (isFree)
			{
				break;
			}
		}
		return point;
	}

	/// <summary>
	/// A random point just outside one edge of the camera's view.
	/// </summary>
	public static Vector3 RandomOffScreen(this Camera cam)
	{
		Rect view = ViewRect(cam);
		float margin = 1.0f;
		switch (UnityEngine.Random.Range(0, 4))
		{
		case 0:
			return new Vector3(view.xMin - margin, UnityEngine.Random.Range(view.yMin, view.yMax), 0);
		case 1:
			return new Vector3(view.xMax + margin, UnityEngine.Random.Range(view.yMin, view.yMax), 0);
		case 2:
			return new Vector3(UnityEngine.Random.Range(view.xMin, view.xMax), view.yMin - margin, 0);
		default:
			return new Vector3(UnityEngine.Random.Range(view.xMin, view.xMax), view.yMax + margin, 0);
		}
	}

	/// <summary>
	/// A random point anywhere in the band around the camera's view, up to half a view away.
	/// </summary>
	public static Vector3 RandomOffScreenGenerate(this Camera cam)
	{
		Rect view = ViewRect(cam);
		Vector3 point;
		do
		{
			point = new Vector3(UnityEngine.Random.Range(view.xMin - view.width / 2, view.xMax + view.width / 2), UnityEngine.Random.Range(view.yMin - view.height / 2, view.yMax + view.height / 2), 0);
		}
		while (point.x > view.xMin && point.x < view.xMax && point.y > view.yMin && point.y < view.yMax);
		return point;
	}

	internal static Rect ViewRect(Camera cam)
	{
		float height = cam.orthographicSize * 2;
		float width = height * cam.aspect;
		Vector3 center = cam.transform.position;
		return new Rect(center.x - width / 2, center.y - height / 2, width, height);
	}

	#endregion
}
