/*
 * Reads this ship's turret tuning from Registry.tuningDB and pushes it into every turret. Each
 * turret's AIMovement gets a sight range, and its child AIWeapon gets cooldown, damage and bullet
 * life. Both objects are also put on the ship's layer. Start repeats the same assignments after
 * the Awake pass.
 */
using UnityEngine;
using System;

public class Mectron : MonoBehaviour {

	public GameObject[] turrets;

	private PlayerInputCtrl playerInputCtrl;
	private float turretSight;
	private float turretFireRate;float turretBulletDamage;float turretBulletLife;

	private float currentRotation;
	private float minRotation = 1;
	private float maxRotation = 30;

	private void Awake() {
		
		// Dropping Unity's "(Clone)" suffix lets an instantiated ship find the tuning entry stored
		// under its prefab name.
		string objectName = base.name.Split (new String[]{ "(Clone)" }, StringSplitOptions.None) [0];
		turretSight = Registry.tuningDB[objectName]["turretSight"];
		turretFireRate = Registry.tuningDB[objectName]["turretFireRate"];
		turretBulletDamage = Registry.tuningDB[objectName]["turretBulletDamage"];
		turretBulletLife = Registry.tuningDB[objectName]["turretBulletLife"];
		
		playerInputCtrl = GetComponent<PlayerInputCtrl> ();
		
		foreach (GameObject turret in turrets) {
			AIMovement aiMovement = turret.GetComponent<AIMovement>();
			aiMovement.sightRange = turretSight;
			// The weapon's layer is set on its own because it comes from the turret's children and
			// can be a different object from the turret.
			aiMovement.gameObject.layer = playerInputCtrl.gameObject.layer;
			AIWeapon aiWeapon = turret.GetComponentInChildren<AIWeapon>();
			aiWeapon.normalizedCoolDown = turretFireRate;
			aiWeapon.normalizedDamage = turretBulletDamage;
			aiWeapon.normalizedLife = turretBulletLife;
			aiWeapon.gameObject.layer = playerInputCtrl.gameObject.layer;
		}
	}

	// Use this for initialization
	private void Start () {

		playerInputCtrl = GetComponent<PlayerInputCtrl> ();
		foreach (GameObject turret in turrets) {
			AIMovement aiMovement = turret.GetComponent<AIMovement>();
			aiMovement.sightRange = turretSight;
			aiMovement.gameObject.layer = playerInputCtrl.gameObject.layer;
			AIWeapon aiWeapon = turret.GetComponentInChildren<AIWeapon>();
			aiWeapon.normalizedCoolDown = turretFireRate;
			aiWeapon.normalizedDamage = turretBulletDamage;
			aiWeapon.normalizedLife = turretBulletLife;
			aiWeapon.gameObject.layer = playerInputCtrl.gameObject.layer;
			}
	}
	
	// Update is called once per frame
	private void Update () {
	
	}
}
