/*
 * Each frame this refills the sibling PlayerInputCtrl's life at a tuned rate, capped at maxLife.
 * It sets maxVelocityMod from a sine of elapsed time, and it sets the playback speed of the ship's
 * non-cannon Animators from the Rigidbody2D's current speed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bio : MonoBehaviour {

	private PlayerInputCtrl playerInputCtrl;
	public float lifeRechargeRate;

	public float maxSpeedSineAmplitude;
	public float maxSpeedSineRate;

	private List<Animator> animations;

	private void Awake() {

		// Unity appends "(Clone)" to instantiated objects, so keeping only the text before it lets
		// a spawned ship read the tuning entry stored under its prefab name.
		string objectName = base.name.Split (new String[]{ "(Clone)" }, StringSplitOptions.None) [0];
		
		lifeRechargeRate = Registry.tuningDB[objectName]["lifeRechargeRate"];

	}

	// Use this for initialization
	private void Start () {
	
		playerInputCtrl = GetComponent<PlayerInputCtrl> ();
		GetAnimators ();
	
	}

	private void GetAnimators() {

		animations = new List<Animator> ();

		for (int i = 0; i < GetComponentsInChildren<Animator>().Length; ++i) {
			// An Animator is kept when it has no parent or its direct parent is not tagged Cannon,
			// so cannon animations keep their own speed.
			if(GetComponentsInChildren<Animator>()[i].transform.parent == null || GetComponentsInChildren<Animator>()[i].transform.parent.tag != "Cannon") {
				animations.Add(GetComponentsInChildren<Animator>()[i]);
			}
		}
	}

	// Update is called once per frame
	private void Update () {

		playerInputCtrl.life += Time.deltaTime * lifeRechargeRate;
		if (playerInputCtrl.life > playerInputCtrl.maxLife) {
			playerInputCtrl.life = playerInputCtrl.maxLife;
		}

		playerInputCtrl.maxVelocityMod = Mathf.Sin (Time.time * maxSpeedSineRate) * maxSpeedSineAmplitude * Time.deltaTime;

		foreach(Animator animator in animations) {
			animator.speed = MathUtils.RangeMapper (GetComponent<Rigidbody2D>().velocity.magnitude, 0, playerInputCtrl.maxVelocity, 0, 1);
		}

	}
}
