// Stand-in for Unity Standard Assets' MotionBlur image effect: the setting the game changes, no rendering.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public float blurAmount = 0.8f;
}
