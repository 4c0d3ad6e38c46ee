/*
 * Fires a spread of pooled bullets as a special shot while the special-fire button is held, enough
 * energy remains and the cannon cooldown has elapsed. Start overrides the inspector values with
 * tuning-table entries and copies cooldown, bullet mass and bullet speed into the base class
 * fields. Each Fire spends energy once, resets the shared cannon cooldown and spawns
 * bulletQuantity bullets. Start must run before Fire, because base Fire plays the barrel particles
 * found by InitSpecialParticle.
 */
using UnityEngine;
using RewiredConsts;
using PathologicalGames;

/// <summary>
/// ShotGun logic Ctrl.
/// Used for Alin ship only
/// </summary>
public class ShotGunCtrl : SpecialBase {
	
	/// <summary>
	/// Assigned in the inspector
	/// </summary>
	public GameObject bulletGO;
	public ParticleSystem shells;

	/// <summary>
	/// Variables for this object.
	/// </summary>
	public int bulletQuantity = 3;
	public float randomDirectionRange = 15f;
	public float randomSpeedRange = 3f;

	/// <summary>
	/// Constructor
	/// </summary>
	public ShotGunCtrl (){
	}//Constructor

	public override void Fire(){
		base.Fire ();

		// Update waits for this cooldown to reach zero before the next shot, so this line sets the
		// fire rate.
		cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
		Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
		playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;

		for(var i=0;i<bulletQuantity;i++){
			// Every bullet spawns at the same barrel point and rotation. Each one gets its own
			// random ranges below.
			GameObject myBullet = PoolManager.Pools[bulletGO.name].Spawn(bulletGO.name,cannonCtrl.barrelGO.transform.position,transform.rotation).gameObject;

			myBullet.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString());
			myBullet.GetComponent<SpriteRenderer> ().color = playerInputCtrl.color;

			myBullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;
				
			myBullet.GetComponent<BulletCtrl>().randomDirectionRange = this.randomDirectionRange;
			myBullet.GetComponent<BulletCtrl>().randomSpeedRange = this.randomSpeedRange;

			// Runs once per bullet, so a quantity of 3 gives three overlapping plays.
			CustomExtensions.PlaySound (cannonCtrl.barrelGO,"fucile/fucile1.1",true,0.3f,false,true);

		}

		shells.Emit (1);

		if (!playerInputCtrl.isBot && Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.VeryHigh, 0.05f);
		}
	}//Fire

	/// <summary>
	/// Init
	/// </summary>
	void Start () {

		// Rounds the tuning value to a whole count, for example 4.6 becomes 5.
		bulletQuantity = Mathf.RoundToInt (Registry.tuningDB ["Shotgun"] ["bulletQuantity"]);
		randomDirectionRange = Registry.tuningDB ["Shotgun"] ["randomDirectionRange"];
		randomSpeedRange = Registry.tuningDB ["Shotgun"] ["randomSpeedRange"];

		specialCoolDown = cannonCtrl.fireCoolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D>().mass;
		specialBulletSpeed = bulletGO.GetComponent<BulletCtrl> ().speed;
		InitSpecialParticle ();
	}//Start

	void Update () {

		if(!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return; //Only fire if the game is started and the shot is potentialy available

		specialCurrentCoolDown = cannonCtrl.currentCoolDown;

		// Holding the button refires each time the cooldown expires. With a cost of 20, an energy
		// of exactly 20 still fires.
		if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && cannonCtrl.currentCoolDown <= 0f){
			Fire ();
		}
	}//Update
}//Class
