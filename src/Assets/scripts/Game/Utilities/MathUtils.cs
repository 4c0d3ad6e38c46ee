using UnityEngine;

/// <summary>
/// Angles in degrees unless named Rad; 0 points right, as Mathf.Atan2. A rotation points up, as the ships' sprites.
/// </summary>
public static class MathUtils
{
	public static Vector2 AngleToVector2(float angle)
	{
		float rad = angle * Mathf.PI / 180.0f;
		return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
	}

	public static Vector2 RotationToVector2(Quaternion rotation)
	{
		return AngleToVector2(rotation.eulerAngles.z + 90);
	}

	public static float GetAngleRad(Vector2 from, Vector2 to)
	{
		return Mathf.Atan2(to.y - from.y, to.x - from.x);
	}

	public static float GetAngle(Vector2 from, Vector2 to)
	{
		return GetAngleRad(from, to) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// The angle in [0, 360).
	/// </summary>
	public static float NormalizeAngle(float angle)
	{
		angle = angle % 360.0f;
		if (angle < 0)
		{
			angle += 360.0f;
		}
		return angle;
	}

	/// <summary>
	/// Maps value from [inMin, inMax] to [outMin, outMax], linearly.
	/// </summary>
	public static float RangeMapper(float value, float inMin, float inMax, float outMin, float outMax)
	{
		if (inMax == inMin)
		{
			return outMin;
		}
		return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
	}

	/// <summary>
	/// 0 at whole numbers, 1 halfway between them.
	/// </summary>
	public static float TriangleWave(float x)
	{
		float t = x - Mathf.Floor(x);
		return t < 0.5f ? t * 2 : 2 - t * 2;
	}

	/// <summary>
	/// Whether segments a1-a2 and b1-b2 cross.
	/// </summary>
	public static bool Intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		Vector2 a = a2 - a1;
		Vector2 b = b2 - b1;
		float cross = a.x * b.y - a.y * b.x;
		if (cross == 0)
		{
			return false;
		}
		Vector2 c = b1 - a1;
		float t = (c.x * b.y - c.y * b.x) / cross;
		float u = (c.x * a.y - c.y * a.x) / cross;
		return t >= 0 && t <= 1 && u >= 0 && u <= 1;
	}

	/// <summary>
	/// Whether the segment p1-p2 touches the circle.
	/// </summary>
	public static bool IntersectCircleLineSegment(Vector2 center, float radius, Vector2 p1, Vector2 p2)
	{
		Vector2 segment = p2 - p1;
		float lengthSqr = segment.x * segment.x + segment.y * segment.y;
		float t = 0;
		if (lengthSqr > 0)
		{
			t = Mathf.Clamp01(((center.x - p1.x) * segment.x + (center.y - p1.y) * segment.y) / lengthSqr);
		}
		Vector2 nearest = p1 + segment * t;
		return Vector2.Distance(nearest, center) <= radius;
	}
}
