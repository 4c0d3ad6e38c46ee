/*
 * Pulses the local scale between minSize and maxSize on wall-clock time, keeping z at 1.
 */
using UnityEngine;

public class PulseSize : MonoBehaviour
{
    public float minSize = 1f;
    public float maxSize = 1f;
    public float rate = 1f;
    public bool squashAndStretch = false;
	
	private float newSize;
	private Vector3 newScale;
	private long startTicks;

    // Use this for initialization
    void Start()
    {
		startTicks = System.DateTime.UtcNow.Ticks;
    }

    // Update is called once per frame
    void Update()
    {
		float elapsedSeconds = (System.DateTime.UtcNow.Ticks - startTicks) / 10000000f;
        newSize = minSize + Mathf.Abs(Mathf.Sin(elapsedSeconds * rate)) * (maxSize - minSize);
		newScale.x = newSize;
		// Squash and stretch drives y with cosine, so when x peaks at maxSize, y sits at minSize,
		// and the reverse.
		newScale.y = (squashAndStretch) ? minSize + Mathf.Abs(Mathf.Cos(elapsedSeconds * rate)) * (maxSize - minSize) : newSize;
		newScale.z = 1f;
		transform.localScale = newScale;
    }
}
