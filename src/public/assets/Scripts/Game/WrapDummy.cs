using UnityEngine;

/// <summary>
/// Marks the screen-wrap copy of an object: AsteroidCtrl hands the copy's collisions and damage to the original's asteroid.
/// </summary>
public class WrapDummy : MonoBehaviour
{
	public AdvanceSpaceWrap original;
}
