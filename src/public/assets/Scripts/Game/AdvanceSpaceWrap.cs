using UnityEngine;

/// <summary>
/// The screen wrap of an asteroid, as the original that its WrapDummy copies point at.
/// </summary>
public class AdvanceSpaceWrap : MonoBehaviour
{
	public AsteroidCtrl asteroid;

	void Awake()
	{
		asteroid = GetComponent<AsteroidCtrl>();
	}
}
