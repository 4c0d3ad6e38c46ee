/*
 * Pulses a renderer's alpha between minAlpha and maxAlpha on wall-clock time after an optional
 * delay, using the SpriteRenderer colour or else the material colour.
 */
using UnityEngine;

public class PulseAlpha : MonoBehaviour {
	public float minAlpha = 1f;
	public float maxAlpha = 1f;
	public float rate = 1f;
	public bool randomStartRate = false;
	public float startPoint;
	public float initialDelay = 0;
	private SpriteRenderer spriteRenderer;
	private Color baseColor;
	private long startTicks;

	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<Renderer> () as SpriteRenderer;
		if (spriteRenderer != null) {
			baseColor = spriteRenderer.color;
		} else {
			baseColor = GetComponent<Renderer> ().material.color;
		}

		if (randomStartRate) {
			startPoint = Random.Range(0,10f);
		}

		// At 10,000,000 ticks per second, initialDelay pushes the start ahead; Update skips while
		// elapsed time is negative.
		startTicks = System.DateTime.UtcNow.Ticks + (long) (initialDelay * 10000000f);
	}
	
	// Update is called once per frame
	void Update () {
		float elapsedSeconds = (System.DateTime.UtcNow.Ticks - startTicks) / 10000000f;
		if (elapsedSeconds >= 0) {	
			// Example: min 0.2, max 1, phase pi/2 gives 0.2 + 1 × 0.8 = 1.
			SetAlpha (minAlpha + Mathf.Abs (Mathf.Sin ((elapsedSeconds + startPoint) * rate)) * (maxAlpha - minAlpha));
		}
	}

	void SetAlpha(float alpha) {
		baseColor.a = alpha;
		if (spriteRenderer != null) {
			spriteRenderer.color = baseColor;
		} else {
			GetComponent<Renderer> ().material.color = baseColor;
		}
	}
}
