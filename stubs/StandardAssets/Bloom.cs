// Stand-in for Unity Standard Assets' Bloom image effect: the setting the game changes, no rendering.
using UnityEngine;

public class Bloom : MonoBehaviour
{
	public float bloomThreshhold = 0.5f;
}
