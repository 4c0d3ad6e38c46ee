using UnityEngine;

// A lightning arc from origin to destination, drawn with the LineRenderer of its object as a jagged line that changes
// every frame, coloured from startColor to endColor. Hidden while either end is missing or they are farther apart than maxDistance.
[RequireComponent(typeof(LineRenderer))]
public class Electricity : MonoBehaviour
{
	public Transform origin;
	public Transform destination;
	public Color startColor = Color.white;
	public Color endColor = Color.white;
	public float maxDistance = 5f;

	const int segments = 8;
	const float amplitude = 0.2f;

	LineRenderer line;

	void Awake()
	{
		line = GetComponent<LineRenderer>();
		line.useWorldSpace = true;
	}

	void Update()
	{
		if (origin == null || destination == null || Vector3.Distance(origin.position, destination.position) > maxDistance)
		{
			line.enabled = false;
			return;
		}

		Vector3 from = origin.position;
		Vector3 to = destination.position;
		Vector3 direction = to - from;
		Vector3 normal = new Vector3(-direction.y, direction.x, 0f).normalized;

		line.enabled = true;
		line.SetColors(startColor, endColor);
		line.SetVertexCount(segments + 1);
		line.SetPosition(0, from);
		for (int i = 1; i < segments; ++i)
		{
			line.SetPosition(i, Vector3.Lerp(from, to, (float)i / segments) + normal * Random.Range(-amplitude, amplitude));
		}
		line.SetPosition(segments, to);
	}
}
