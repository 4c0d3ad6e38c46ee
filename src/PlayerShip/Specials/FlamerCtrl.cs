/*
 * Runs the flamethrower special as a two-state machine. Idle leaves the regular cannon usable and
 * waits for the special button plus an energy threshold. Firing drains energy every frame, keeps
 * the flame particles playing, and spawns a pooled flame bullet each time the fire-rate countdown
 * runs out. Releasing the button or lacking one frame's energy returns the state to Idle, which
 * stops the sound and particles.
 */
using Rewired;
using UnityEngine;
using PathologicalGames;
using System;

public class FlamerCtrl : SpecialBase {

	public GameObject bulletGO;
	public FlamerStates state;
	public float fireRate;
	public GameObject flamerFX;

	private GameObject flameSnd;
	private ParticleSystem[] flamePS;
	private float currentFireTime;

	public float randomDirectionRange = 15f;
	public float randomSpeedRange = 3f;

	public override void Fire() {

		state = FlamerStates.Firing;
		// Restarting the countdown here means Update calls Fire again after another fireRate
		// seconds of continuous firing.
		currentFireTime = fireRate;
		
		GameObject bullet = PoolManager.Pools [bulletGO.name].Spawn (bulletGO.name, cannonCtrl.barrelGO.transform.position, this.transform.rotation).gameObject;
		bullet.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString ());
		bullet.GetComponent<BulletCtrl> ().owner = playerInputCtrl;
		// The int overload of Random.Range excludes 2, so each flame bullet takes either of the
		// player's two colours with equal odds.
		bullet.GetComponent<SpriteRenderer> ().color =  UnityEngine.Random.Range (0, 2) == 1 ? playerInputCtrl.color : playerInputCtrl.color2;
		bullet.GetComponent<BulletCtrl> ().randomDirectionRange = randomDirectionRange; 
		bullet.GetComponent<BulletCtrl> ().randomSpeedRange = randomSpeedRange;
		
		// A new looping sound starts only when none exists or the last one has stopped, so holding
		// fire keeps a single sound playing.
		if(flameSnd == null || !flameSnd.GetComponent<AudioSource>().isPlaying) {
			flameSnd = cannonCtrl.barrelGO.PlaySound ("flame/flame", true, 0.2f, true);	
		}
		
		if(Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, 
			                                          ControllerCtrl.TriggerName_XB1.LeftTrigger, 
			                                          ControllerCtrl.RumbleIntensity.Low, 0.05f);
		} else {
			GameUtils.RumbleController(playerInputCtrl.playerNumber, 
			                           ControllerCtrl.RumbleIntensity.VeryLow, 
			                           0.1f, 
			                           false);
		}
	} 	

	private void Start () {
	
		fireRate = Registry.tuningDB["Flamer"]["fireRate"];
		randomDirectionRange = Registry.tuningDB["Flamer"]["randomDirectionRange"];
		randomSpeedRange = Registry.tuningDB["Flamer"]["randomSpeedRange"];

		state = FlamerStates.Idle;

		flamerFX.ColorizeParticles (playerInputCtrl.color);
		flamePS = flamerFX.GetComponentsInChildren<ParticleSystem> ();
		// The flames start switched off so that particles appear only while Firing.
		StopFlameFX ();
	}

	private void EmitFlameFX() {
		for (int i = 0; i < flamePS.Length; ++i) {
			if(! flamePS[i].isPlaying) {
				flamePS[i].Play ();
			}
		}
	}

	private void StopFlameFX() {
		for (int i = 0; i < flamePS.Length; ++i) {
			if(flamePS[i].isPlaying) {
				flamePS[i].Stop ();
				flamePS[i].Clear ();
			}
		}
	}

	private void Update () {

		if ( ! Registry.gameSetup.isGameStarted || ! playerInputCtrl.specialShotAvailable) {
			return;
		}
		
		// The regular cannon is allowed only while Idle, so it cannot fire during a flame burst.
		cannonCtrl.canFire = state == FlamerStates.Idle;

		if (state == FlamerStates.Idle) {
			// Entering Firing needs energy above a fraction of maxEnergy: with maxEnergy 100 and
			// energyTreshold 0.25, more than 25 is needed. The Firing block below then runs in the
			// same frame, and staying in Firing needs only one frame's cost.
			if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > playerInputCtrl.maxEnergy * playerInputCtrl.energyTreshold) {
				state = FlamerStates.Firing;
			}
		}

		if (state == FlamerStates.Firing) {
			if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > cannonCtrl.specialEnergyCost * Time.deltaTime) {

				EmitFlameFX ();
				Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost * Time.deltaTime;
				playerInputCtrl.energy -= cannonCtrl.specialEnergyCost * Time.deltaTime;
				currentFireTime -= Time.deltaTime;
				if(currentFireTime < 0) {
					Fire ();
				}

			} else {
				state = FlamerStates.Idle;
				flameSnd.GetComponent<AudioSource>().Stop();
				StopFlameFX();
			}
		}

	}

	public enum FlamerStates {Idle, Firing}

}
