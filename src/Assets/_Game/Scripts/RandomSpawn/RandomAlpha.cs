/*
 * Flickers a renderer's alpha: onAlpha holds for a random minOnTime to maxOnTime seconds, then
 * offAlpha for a random minOffTime to maxOffTime seconds, alternating. Colour goes to the
 * SpriteRenderer or else the material.
 */
using UnityEngine;

public class RandomAlpha : MonoBehaviour
{
    private bool isOn;
    public float offAlpha = 0.5f;
    public float onAlpha = 0.8f;
    public float minOnTime = 0.1f;
    public float maxOnTime = 2f;
    public float minOffTime = 0.005f;
    public float maxOffTime = 0.05f;
    private SpriteRenderer spriteRenderer;
    private Color baseColor;
	private long flickerTime;

    void Start()
    {
        spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        if (spriteRenderer != null)
        {
            baseColor = spriteRenderer.color;
        }
        else
        {
            baseColor = GetComponent<Renderer>().material.color;
        }
    }

    void Update()
    {
		long currentTicks = System.DateTime.UtcNow.Ticks;

		// flickerTime starts at zero and isOn at false, so the first Update switches to onAlpha at
		// once.
		if (currentTicks > flickerTime) {
			if (isOn)
			{
				SetAlpha(offAlpha);
				isOn = false;
				// Seconds become ticks at 10,000,000 per second; 0.02 s off gives 200,000 ticks.
				flickerTime = currentTicks + (long) (UnityEngine.Random.Range(minOffTime, maxOffTime) * 10000000f);
			}
			else
			{
				SetAlpha(onAlpha);
				isOn = true;
				flickerTime = currentTicks + (long) (UnityEngine.Random.Range(minOnTime, maxOnTime) * 10000000f);
			}
		}
    }

    void SetAlpha(float alpha)
    {
        baseColor.a = alpha;
        if (spriteRenderer != null)
        {
            spriteRenderer.color = baseColor;
        }
        else
        {
            GetComponent<Renderer>().material.color = baseColor;
        }
    }
}
