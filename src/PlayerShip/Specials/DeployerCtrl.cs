/*
 * Lays a stationary mine tinted in the player's color when the special button is held, energy
 * covers the cost and the local cooldown is over. Start loads the cooldown and mine speed from the
 * tuning table, and Update counts the cooldown down only while the match runs and the special is
 * available. Fire charges energy, logs it to match stats, and spawns and configures the pooled
 * mine.
 */
using Rewired;
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class DeployerCtrl : SpecialBase {

	private float currentCoolDown;
	public float coolDown = 0.1f;
	public GameObject bulletGO;
	public List<GameObject> bullets;

	public override void AIFire() {
		
		base.Fire();

		cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
		
		Fire ();
		
	}

	public override void Fire() {

		base.Fire();
		
		currentCoolDown = coolDown;

		Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
		playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
		
		// The pool and the prefab are both looked up by bulletGO's name, so the pool must be
		// registered under that name.
		GameObject mine = PoolManager.Pools [bulletGO.name].Spawn (bulletGO.name, cannonCtrl.transform.position, cannonCtrl.playerInputCtrl.transform.rotation).gameObject;
		mine.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString ());
		mine.GetComponent<SpriteRenderer> ().color = playerInputCtrl.color;
		AsteroidCtrl asteroid = mine.GetComponent<AsteroidCtrl> ();
		asteroid.owner = playerInputCtrl;
		asteroid.life = Registry.tuningDB ["Deployer"] ["mineLife"];
		asteroid.movementForce = Vector2.zero;
		asteroid.startMaxSpeed = 0;
		mine.GetComponent<MineCtrl>().Init();
		
		cannonCtrl.barrelGO.PlaySound ("deployer/launch", true, 0.3f, false, true);

		// On Xbox One the left trigger pulses briefly as feedback for each launch.
		if(Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1(playerInputCtrl.playerNumber,
			                                         ControllerCtrl.TriggerName_XB1.LeftTrigger,
			                                         ControllerCtrl.RumbleIntensity.VeryHigh, 0.05f);
		}

	}

	private void Start () {

		InitSpecialParticle ();

		coolDown = Registry.tuningDB ["Deployer"] ["coolDown"];

		specialCoolDown = cannonCtrl.fireCoolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D> ().mass;
		specialBulletSpeed = -Registry.tuningDB ["Deployer"] ["mineSpeed"];
	
	}

	private void Update () {

		if ( ! Registry.gameSetup.isGameStarted || ! playerInputCtrl.specialShotAvailable) {
			return;
		}
		
		if (currentCoolDown > 0) {
			// The timer may end slightly below zero; Fire sets it back to coolDown rather than
			// adding to it.
			currentCoolDown -= Time.deltaTime;
		}

		specialCurrentCoolDown = currentCoolDown;
		
		if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && currentCoolDown <= 0) {
			Fire ();
		}

	}
}
