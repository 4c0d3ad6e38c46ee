using UnityEngine;
using RewiredConsts;

/// <summary>
/// Swarm logic Ctrl
/// </summary>
public class SwarmCtrl : SpecialBase {

	/// <summary>
	/// Assigned in the inspector
	/// </summary>
	public GameObject bulletGO;

	/// <summary>
	/// Laser States
	/// </summary>
	public enum LaserStates
	{
		Idle,
		Charging,
		Firing
	}
	public LaserStates state;

	/// <summary>
	/// Variables
	/// </summary>
	public float maxMissiles; //The maximum of missiles
	public float singleMissileChargeTime; //The cahrge time for a missile
	public GameObject[] stingers; //The stingers
	public float fireRate; //The fire rate

	/// <summary>
	/// Private variables for this object
	/// </summary>
	private int missilesReady;
	private float chargeCurrentTime;
	private float currentFireTime;

	/// <summary>
	/// Constructor
	/// </summary>
	public SwarmCtrl (){
	}//Constructor

	public override void Fire(){ 
		base.Fire ();
		//Fire the head missileand reload
		state = LaserStates.Firing;
		currentFireTime = fireRate;
		stingers[missilesReady-1].GetComponentInChildren<Animation>()["SwarmCharge"].speed = -2f;
		stingers[missilesReady-1].GetComponentInChildren<Animation>().Play ("SwarmCharge");

		missilesReady -=1;

		CustomExtensions.PlaySound(cannonCtrl.barrelGO,"misc/missileLaunch",true,0.3f,false,true);

		GameObject myBullet = (GameObject) Instantiate(bulletGO, cannonCtrl.barrelGO.transform.position, transform.rotation);
		myBullet.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString());
		GameUtils.ColorizeSprite (myBullet,playerInputCtrl.color,true,"Bullet");
		GameUtils.ColorizeParticles(myBullet, GameUtils.CloneColor(playerInputCtrl.color,0.5f), true); //The trail
		myBullet.GetComponent<BulletCtrl>().owner = playerInputCtrl;

		if (!playerInputCtrl.isBot && Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.High, 0.05f);
		}
	}//Fire

	void Start () {

		singleMissileChargeTime = Registry.tuningDB ["Swarm"] ["singleMissileChargeTime"];
		fireRate = Registry.tuningDB ["Swarm"] ["fireRate"];

		InitSpecialParticle ();
		state = LaserStates.Idle;
		missilesReady = 0;
		chargeCurrentTime = 0f;
	}//Start

	void Update () {	//Main Update

		if(!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return; //Only fire if the game is started and the shot is potentialy available


		cannonCtrl.canFire = (state == LaserStates.Idle);

		switch(state){

		case LaserStates.Idle:
			//let player charge the battery
			if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > playerInputCtrl.maxEnergy*playerInputCtrl.energyTreshold){
				Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost*Time.deltaTime;
				playerInputCtrl.energy -= cannonCtrl.specialEnergyCost*Time.deltaTime;
				chargeCurrentTime = 0f;
				missilesReady = -1; //no missiles
				state = LaserStates.Charging;
			}//if
			break;

		case LaserStates.Charging:
			if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > cannonCtrl.specialEnergyCost*Time.deltaTime){
				if (chargeCurrentTime < maxMissiles * singleMissileChargeTime){
					Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost*Time.deltaTime;
					playerInputCtrl.energy -= cannonCtrl.specialEnergyCost*Time.deltaTime;
					chargeCurrentTime += Time.deltaTime;

					//Show the available missiles
					if (Mathf.FloorToInt (chargeCurrentTime / singleMissileChargeTime) > 0) {

						if (missilesReady != Mathf.FloorToInt (chargeCurrentTime / singleMissileChargeTime)) {
							missilesReady = Mathf.FloorToInt(chargeCurrentTime / singleMissileChargeTime);
							stingers[missilesReady-1].GetComponentInChildren<Animation>()["SwarmCharge"].speed = 1f;
							stingers[missilesReady-1].GetComponentInChildren<Animation>().Play ("SwarmCharge");
							CustomExtensions.PlaySound (gameObject, "misc/reload", true, 0.3f, false, true);
						}

					}//if show stingers

				} else {
					//player at max charge can only shot
					playerInputCtrl.canRechargeEnergy = false;
				}//If max charge
			} else if (missilesReady >0){
				playerInputCtrl.canRechargeEnergy = false;
				currentFireTime = 0f; //Fire!
				Fire ();
			} else {
				state = LaserStates.Idle;
				playerInputCtrl.canRechargeEnergy = true;
			}//if player is holding the fire button
			break;

		case LaserStates.Firing:

			if(currentFireTime >0){
				currentFireTime -= Time.deltaTime;
			}else if (missilesReady >0){ //Still missiles to fire.
				Fire ();
			} else {	//No more missiles
				playerInputCtrl.canRechargeEnergy = true;
				state = LaserStates.Idle;
			}//currentfire time
			break;
		}//switch
	}//Update





}//Class
