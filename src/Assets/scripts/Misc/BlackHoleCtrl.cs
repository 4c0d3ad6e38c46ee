using UnityEngine;

/// <summary>
/// Pulls the bodies within radius towards its centre (pushes them away when intensity is negative), harder when closer:
/// intensity is the acceleration at the centre.
/// </summary>
public class BlackHoleCtrl : MonoBehaviour
{
	public float intensity;
	public float radius = 10.0f;

	public void Init()
	{
		intensity = 0;
	}

	void FixedUpdate()
	{
		if (intensity == 0)
		{
			return;
		}
		foreach (Rigidbody2D body in FindObjectsOfType<Rigidbody2D>())
		{
			Vector2 direction = transform.position - body.transform.position;
			float distance = direction.magnitude;
			if (body.gameObject == gameObject || distance > radius || distance < 0.01f)
			{
				continue;
			}
			body.AddForce(direction / distance * intensity * body.mass * (1 - distance / radius));
		}
	}
}
