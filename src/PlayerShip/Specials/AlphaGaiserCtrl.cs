/*
 * Deploys a motionless turret for the owning player when the special button is held, energy covers
 * the cost and a local cooldown has run out. Start loads tuning values once, Update ticks the
 * timer and checks the trigger each frame, and Fire pays energy, logs it to match stats and spawns
 * and sets up the pooled turret.
 */
using Rewired;
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class AlphaGaiserCtrl : SpecialBase {

	private float currentCoolDown;
	public float coolDown = 0.1f;
	public GameObject bulletGO;
	public List<GameObject> bullets;

	public override void AIFire() {
		
		base.Fire();

		// AIFire also resets the main cannon's cooldown, so an AI deploy holds off regular shots
		// for one cannon interval.
		cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
		
		Fire ();
		
	}

	public override void Fire() {

		base.Fire();
		
		currentCoolDown = coolDown;

		Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
		playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
		
		GameObject turret = PoolManager.Pools [bulletGO.name].Spawn (bulletGO.name, cannonCtrl.transform.position, cannonCtrl.playerInputCtrl.transform.rotation).gameObject;
		turret.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString ());
		AsteroidCtrl mine = turret.GetComponent<AsteroidCtrl> ();
		mine.owner = playerInputCtrl;
		mine.life = Registry.tuningDB ["AlphaGaiser"] ["mineLife"];
		// Zero force and zero start speed keep the turret where it spawns.
		mine.movementForce = Vector2.zero;
		mine.startMaxSpeed = 0;
		turret.GetComponent<GaiserTurretCtrl>().Init();
		
		cannonCtrl.barrelGO.PlaySound ("deployer/launch", true, 0.3f, false, true);

	}

	private void Start () {

		InitSpecialParticle ();

		coolDown = Registry.tuningDB ["AlphaGaiser"] ["coolDown"];

		specialCoolDown = cannonCtrl.fireCoolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D> ().mass;
		specialBulletSpeed = -Registry.tuningDB ["AlphaGaiser"] ["mineSpeed"];
	
	}

	private void Update () {

		if ( ! Registry.gameSetup.isGameStarted || ! playerInputCtrl.specialShotAvailable) {
			return;
		}
		
		if (currentCoolDown > 0) {
			// With a coolDown of 0.5 and 0.02 s frames, firing resumes after 25 frames.
			currentCoolDown -= Time.deltaTime;
		}
		
		specialCurrentCoolDown = currentCoolDown;
		
		if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && currentCoolDown <= 0) {
			Fire ();
		}

	}
}
