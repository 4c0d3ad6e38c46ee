/*
 * Makes each spark flicker by toggling its active state after its own random hold time. Every
 * Electricity child is tinted with the colour of the Colorizable sprite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ProtoSelection : MonoBehaviour {

	public List<Electricity> sparks;
	public float maxHold;

	private float[] timeToHold;

	private Color color;

	private void Start () {

		timeToHold = new float[sparks.Count];
		for (int i = 0; i < sparks.Count; ++i) {
			ResetTime(i);
		}

		color = gameObject.FindTaggedChild ("Colorizable").GetComponent<SpriteRenderer> ().color;
		
		foreach (Electricity spark in GetComponentsInChildren<Electricity>()) {
			spark.startColor = color;
			spark.endColor = color;
		}

	}

	private void ResetTime(int index) {

		// The maxHold argument is a float, so the float overload of Random.Range is used and each
		// hold can be any time from 0 up to maxHold seconds.
		timeToHold [index] = UnityEngine.Random.Range (0, maxHold);

	}
	
	// Update is called once per frame
	private void Update () {

		for (int i = 0; i < sparks.Count; ++i) {

			if(timeToHold[i] <= 0) {
				sparks[i].gameObject.SetActive(!sparks[i].gameObject.activeInHierarchy);
				ResetTime(i);				
			} else {
				timeToHold[i] -= Time.deltaTime;
			}

		}



	}
}
