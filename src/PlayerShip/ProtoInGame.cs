/*
 * At random intervals drawn between minSpeedRandomRate and maxSpeedRandomRate, this sets the
 * sibling PlayerInputCtrl's maxVelocityMod to a fresh random value.
 */
using UnityEngine;
using System;

public class ProtoInGame : MonoBehaviour {

	private PlayerInputCtrl playerInputCtrl;

	public float minSpeedRandomAmplitude;
	public float maxSpeedRandomAmplitude;
	public float minSpeedRandomRate;
	public float maxSpeedRandomRate;

	private float currentRandomTime;

	// Use this for initialization
	private void Start () {

		playerInputCtrl = GetComponent<PlayerInputCtrl> ();
		NewRandomRate ();
	
	}

	private void NewRandomRate() {

		currentRandomTime = UnityEngine.Random.Range (minSpeedRandomRate, maxSpeedRandomRate);

	}
	
	// Update is called once per frame
	private void Update () {

		// The modifier changes only when the countdown reaches zero or below, so the first change
		// waits for the interval drawn in Start.
		if (currentRandomTime > 0) {
			currentRandomTime -= Time.deltaTime;
		} else {
			NewRandomRate ();
			playerInputCtrl.maxVelocityMod = UnityEngine.Random.Range (minSpeedRandomAmplitude, maxSpeedRandomAmplitude);
		}
	
	}
}
