/*
 * Runs the gravity gun special. While the button is held with enough energy and the ship is on
 * screen, the gun drains energy and shows a blast effect, and its trigger collider latches one
 * slingable asteroid that it tethers with a SpringJoint2D. When the gun goes inactive or the
 * asteroid disappears, BrokenLink frees the asteroid. A fast-moving asteroid is energized as this
 * player's projectile; a slow one loses its owner.
 */
using Rewired;
using UnityEngine;
using PathologicalGames;

public class GravityGunCtrl : SpecialBase {

	public GameObject blastFX_GO;
	public GameObject linkFX_GO;
	private bool isLinked;
	private GameObject linkedObject;
	private bool isActive;
	private GameObject blastFX;
	private GameObject linkFX;
	private SpaceWrap playerSpaceWrap;
	private GameObject fluxSnd;

	public void FireBlast() {

		// Parented to the gun. Update spawns another blast only once this reference reads null.
		blastFX = (GameObject)Instantiate (blastFX_GO, this.transform.position, Quaternion.identity);
		blastFX.transform.parent = this.transform;

	}

	public void CreateLink() {

		linkFX = (GameObject)Instantiate (linkFX_GO, this.transform.position, Quaternion.LookRotation(Vector3.up));
		Color color = playerInputCtrl.color;
		color.a = 0.3f;
		linkFX.ColorizeParticles (color);
		linkFX.transform.parent = transform;
		// The spring holds the asteroid about 1.5 units from the player's body. The asteroid's own
		// SpaceWrap is switched off while it is tethered.
		SpringJoint2D spring = linkedObject.AddComponent<SpringJoint2D> ();
		spring.distance = 1.5f;
		spring.connectedBody = playerInputCtrl.GetComponent<Rigidbody2D> ();
		spring.frequency = 2;
		linkedObject.GetComponent<SpaceWrap> ().enabled = false;
		linkedObject.GetComponent<AsteroidCtrl> ().owner = playerInputCtrl;
		linkedObject.GetComponent<AsteroidCtrl> ().isEnergized = false;
		fluxSnd = cannonCtrl.barrelGO.PlaySound ("gravityGun/gravity2Loop", false, 0f, true);
	}

	public void BrokenLink() {
		if (linkedObject != null) {
			DestroyImmediate (linkedObject.GetComponent<SpringJoint2D>());
			linkedObject.GetComponent<SpaceWrap> ().enabled = true;
			// Only an asteroid released faster than 2 units per second becomes an energized
			// projectile with zero drag; a slower one has its owner cleared.
			if(linkedObject.GetComponent<Rigidbody2D>().velocity.magnitude > 2) {
				linkedObject.PlaySound("gravityGun/gravityLanciaMeteora1.2", true, 0.2f);
				linkedObject.GetComponent<AsteroidCtrl>().energizedColor = playerInputCtrl.color;
				linkedObject.GetComponent<AsteroidCtrl>().isEnergized = true;
				linkedObject.GetComponent<AsteroidCtrl>().rigidBody2D.drag = 0;
				linkedObject.GetComponent<AsteroidCtrl>().owner = playerInputCtrl;
			}
			else {
				linkedObject.GetComponent<AsteroidCtrl>().owner = null;
			}
		}
		
		Destroy (linkFX);
		linkedObject = null;
		isLinked = false;
		fluxSnd.GetComponent<AudioSource>().Stop();
	}

	private void Start () {
	
		isLinked = false;
		isActive = false;
		playerSpaceWrap = playerInputCtrl.GetComponent<SpaceWrap> ();
		GetComponent<CircleCollider2D> ().radius = Registry.tuningDB ["GravityGun"] ["radius"];
	
	}

	private void Update () {

		if ( ! Registry.gameSetup.isGameStarted || ! playerInputCtrl.specialShotAvailable) {
			return;
		}

		// Activating from rest needs energy above the threshold fraction of maxEnergy. Staying
		// active needs only one frame's cost, so the gun holds until the button is released or
		// energy is almost gone.
		if((playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > playerInputCtrl.maxEnergy * playerInputCtrl.energyTreshold && !isActive) ||
		   (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > cannonCtrl.specialEnergyCost * Time.deltaTime && isActive)) {

			Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost * Time.deltaTime;
			playerInputCtrl.energy -= cannonCtrl.specialEnergyCost * Time.deltaTime;
			isActive = true;

			if(Application.platform == RuntimePlatform.XboxOne) {
				Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, 
				                                          ControllerCtrl.TriggerName_XB1.LeftTrigger, 
				                                          ControllerCtrl.RumbleIntensity.Low, 0.05f);
			} 

		} else {
			isActive = false;
		}

		if (!playerSpaceWrap.onScreen) {
			isActive = false;
		}


	
		if (!isLinked) {
		
			if (isActive && blastFX == null) {
				FireBlast ();
			}
		
		} else {
			
			// An asteroid destroyed elsewhere reads null here, so the link is torn down before
			// LookAt can use it.
			if (linkedObject == null) {
				BrokenLink ();
				return;
			}
			
			if (isActive) {
				linkFX.transform.LookAt (linkedObject.transform);
			} else {
				BrokenLink ();
			}
		}

		if(playerInputCtrl.shieldActive) {
			// While the shield is up, the gun pushes bodies within 2.5 units. The mask ~(1 <<
			// layer) selects every layer except the gun's own.
			GameUtils.AddExplosiveForce2D(gameObject.transform.position, 2.5f, 300.0f * Time.deltaTime, ~(1 << gameObject.layer), 0.0f); 
		}

	}

	private void OnTriggerEnter2D(Collider2D other) {

		// The SpringJoint2D check skips asteroids that are already tethered. OnTriggerStay2D
		// repeats this test, so an asteroid already inside the radius when the gun turns on can
		// still be caught.
		if (!isLinked && isActive && !other.isTrigger && other.gameObject.tag == "Asteroid" && other.gameObject.GetComponent<SpringJoint2D> () == null &&
		    other.GetComponent<AsteroidCtrl> ().isSlingable) {
			isLinked = true;
			linkedObject = other.gameObject;
			CreateLink ();
		}

	}

	private void OnTriggerStay2D(Collider2D other) {
		if (!isLinked && isActive && !other.isTrigger && other.gameObject.tag == "Asteroid" && other.gameObject.GetComponent<SpringJoint2D> () == null &&
		    other.GetComponent<AsteroidCtrl> ().isSlingable) {
			isLinked = true;
			linkedObject = other.gameObject;
			CreateLink ();
		}	
	}

}
