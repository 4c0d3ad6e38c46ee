/*
 * Drains the sibling PlayerInputCtrl's life every frame at a tuned rate and calls Damage once life
 * is zero or below. It also turns the circle object by an amount that shrinks as life rises.
 */
using UnityEngine;
using System;

public class Omnilith : MonoBehaviour {

	private PlayerInputCtrl playerInputCtrl;
	private float lifeLossRate;
	public GameObject circle;

	private float currentRotation;
	private float minRotation = 1;
	private float maxRotation = 30;

	private void Awake() {
		
		string objectName = base.name.Split (new String[]{ "(Clone)" }, StringSplitOptions.None) [0];		
		lifeLossRate = Registry.tuningDB[objectName]["lifeLossRate"];		
	}

	// Use this for initialization
	private void Start () {

		playerInputCtrl = GetComponent<PlayerInputCtrl> ();

	}
	
	// Update is called once per frame
	private void Update () {

		playerInputCtrl.life -= Time.deltaTime * lifeLossRate;
		if(playerInputCtrl.life <= 0) {
			playerInputCtrl.Damage(playerInputCtrl.life, true, true);
		}

		// At full life the mapped value is maxRotation, giving a step near 0. At zero life it is
		// minRotation, giving (30 - 1) × deltaTime.
		currentRotation = (maxRotation - MathUtils.RangeMapper (playerInputCtrl.life, 0, playerInputCtrl.maxLife, minRotation, maxRotation)) * Time.deltaTime;

		circle.transform.RotateAround (Vector3.forward, currentRotation);

	}
}
