/*
 * Runs the sniper special shot. Pressing special fire with enough energy and no cannon cooldown
 * pays the energy cost, starts the cooldown and enters aiming. While aiming, a 15-unit linecast
 * ahead places a sight sprite where it hits. Releasing the button fires one bullet. AIFire skips
 * aiming: it pays the same cost and fires at once. Start creates the sight object that Update
 * moves.
 */
using UnityEngine;
using RewiredConsts;

/// <summary>
/// Sniper Logic Ctrl for Alin ship.
/// </summary>
public class SniperCtrl : SpecialBase {
	
	/// <summary>
	/// Assigned in the inspector.
	/// </summary>
	public GameObject bulletGO;
	public GameObject gunSight;
	public ParticleSystem shells;

	/// <summary>
	/// Specific Variables for this object
	/// </summary>
	private bool isAiming;
	public GameObject sight;

	//Override Special Shot is AI use it
	public override void AIFire(){
		base.Fire ();

		cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
		Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
		playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;

		Fire (); //call normal fire.
	}

	public override void Fire(){ 
		base.Fire ();

		GameObject myBullet = (GameObject)Instantiate(bulletGO,cannonCtrl.barrelGO.transform.position,transform.rotation);

		// The bullet goes on the layer named after the owner's player number, so the layer mask
		// below can ignore it.
		myBullet.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString());
		myBullet.GetComponent<SpriteRenderer> ().color = playerInputCtrl.color;
		myBullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;

		CustomExtensions.PlaySound (cannonCtrl.barrelGO,"cecchino/sniperFire",true,0.3f,false,true);

		shells.Emit (1);

		if (!playerInputCtrl.isBot && Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.VeryHigh, 0.05f);
		}

	}//Fire

	void Start () {

		isAiming = false;

		InitSpecialParticle ();

		// The sight is a separate instance, not a child, so it stays where the ray hit rather than
		// following the ship's transform. It starts hidden.
		sight = Instantiate (gunSight) as GameObject;
		sight.GetComponent<SpriteRenderer>().color = playerInputCtrl.color;
		sight.SetActive (false);

		specialCoolDown = cannonCtrl.fireCoolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D>().mass;
		specialBulletSpeed = bulletGO.GetComponent<BulletCtrl> ().speed;
	}//Start

	void Update () {

		//Main Fire

		if(!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return; //Only fire if the game is started and the shot is potentialy available


		// The basic cannon is blocked while aiming and is re-enabled on the first frame after
		// release.
		cannonCtrl.canFire = !isAiming;
		specialCurrentCoolDown = cannonCtrl.currentCoolDown;

		// The cost is paid on press, not on release, so releasing always fires even if energy has
		// since dropped.
		if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && !isAiming && cannonCtrl.currentCoolDown <= 0){
			cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
			Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
			playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
			isAiming = true;
		}//if main fire

		if(isAiming){


			RaycastHit2D collision;
			int layerMask;
			if (!Registry.isCompetitiveMatch) {
				// In non-competitive matches the ray passes through all four player layers. In
				// competitive matches it skips only the owner's layer.
				layerMask = ~((1<<LayerMask.NameToLayer("P01"))|(1<<LayerMask.NameToLayer("P02"))|(1<<LayerMask.NameToLayer("P03"))|(1<<LayerMask.NameToLayer("P04")));
			} else {
				layerMask = ~(1<<playerInputCtrl.gameObject.layer);
			}
			collision = Physics2D.Linecast (transform.position, transform.position + (Vector3)(MathUtils.RotationToVector2(transform.rotation)*15f), layerMask);
			// A linecast that misses returns a default hit whose point is Vector2.zero, which
			// hides the sight.
			if (collision.point != Vector2.zero) {
				sight.SetActive (true);
				sight.transform.position = collision.point;
			} else {
				sight.SetActive (false);
			}

			

		} else {
			sight.SetActive (false);
		}

		// Fire runs on the first frame the button is up while aiming was true.
		if(!playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && isAiming){
			isAiming = false;
			Fire ();
		}

	}//Update

}//Class
