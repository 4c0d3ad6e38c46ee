/*
 * Drives a sweep effect through the global shader vector _Params: x and y hold the sine and cosine
 * of the sweep direction, z the sweep position and w its width. Timing uses wall-clock ticks,
 * 10,000,000 per second, so it ignores Time.timeScale.
 */
using UnityEngine;
using System;
using System.Collections;

public class SpriteSpark : MonoBehaviour {
	private Vector4 parameters = new Vector4();
    private long sparkTime;

    public float minTimeBetweenSparks = 1f;
    public float maxTimeBetweenSparks = 2f;

    [Range(0f, 360f)]
    public float sparkDirection = 135;

    public float sparkDuration = 0.25f;

    public float sparkRangeMax = 20;

    public float sparkWidth = 0.8f;
	// Use this for initialization
	void Start () {
		// The first spark waits the full maximum interval.
		sparkTime = DateTime.UtcNow.Ticks + (long)(maxTimeBetweenSparks * 10000000);
        parameters = new Vector4(Mathf.Sin(sparkDirection * Mathf.PI / 180), Mathf.Cos(sparkDirection * Mathf.PI / 180), -sparkRangeMax, sparkWidth);
        Shader.SetGlobalVector("_Params", parameters);
	}

	// Update is called once per frame
	void Update () {
		 long now = DateTime.UtcNow.Ticks;
        if (now > sparkTime)
        {
            sparkTime = now + (long)(UnityEngine.Random.Range(minTimeBetweenSparks, maxTimeBetweenSparks) * 10000000);
            StartCoroutine(PlaySpark(now));
        }
    }

    private IEnumerator PlaySpark(long now)
    {
        float duration = sparkDuration * 10000000;
        long finish = now + (long)duration;
        while (now < finish)
        {
            // t falls from 1 to 0, so z moves from +sparkRangeMax to -sparkRangeMax; with 0.25 s
            // and range 20, halfway (1,250,000 ticks left) gives t = 0.5 and z = 0.
            float t = (finish - now) / duration;
            parameters.z = Mathf.Lerp(-sparkRangeMax, sparkRangeMax, t);
            Shader.SetGlobalVector("_Params", parameters);
            yield return null; // wait for next frame
            now = DateTime.UtcNow.Ticks;
        }
    }
}
