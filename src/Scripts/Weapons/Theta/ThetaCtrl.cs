using UnityEngine;
using RewiredConsts;

/// <summary>
/// Theta Special Shot logic Ctrl.
/// </summary>
public class ThetaCtrl : SpecialBase {//class ThetaCtrl : Special Base
	
	/// <summary>
	/// Assigned in the inspector
	/// </summary>
	public GameObject bulletGO;
	public GameObject[] OrbsBarrels;
	public GameObject[] orbs;

	/// <summary>
	/// Different Modes of firing
	/// </summary>
	public enum FireMode{
		rotate,
		front,
		back
	}
	public FireMode fireMode;

	/// <summary>
	/// Variables
	/// </summary>
	private float currentOrb1Rotation = 0f;
	private float currentOrb2Rotation = 0f;

	private float fireOrb1Rotation; //The real fire direction
	private float fireOrb2Rotation;

	private float currentTargetOrb1Rotation; //The actual target orb rotation
	private float currentTargetOrb2Rotation;

	/// <summary>
	/// Tuning Database variables
	/// </summary>
	private float orbDistance;
	private float orbRotationSpeed;

	private float orbDamage;

	//Sound
	private GameObject shotSound;

	//Internal Cool Down of the theta (separated from cannon cool down)
	public float coolDown = 0.1f;
	private float currentCoolDown;

	//Internal cool down for changing orb-fire mode
	private float changeCoolDown;
	private float currentChangeCoolDown;


	/// <summary>
	/// Constructor
	/// </summary>
	public ThetaCtrl (){}//Constructor

	public override void Fire(){ 
		
		// This cooldown is separate from the cannon's. Update counts it down, and only while the
		// game is started.
		currentCoolDown = coolDown;

		for(var i=0;i<OrbsBarrels.Length;i++) {
			// Fires one bullet per barrel. Its damage is then set from the tuning value rather
			// than the prefab.
			GameObject myBullet = GameUtils.InstantiateGO (bulletGO, OrbsBarrels [i].transform.position, OrbsBarrels [i].transform.rotation, 
				playerInputCtrl.color, LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString ()));
			myBullet.GetComponent<BulletCtrl> ().owner = playerInputCtrl;

			myBullet.GetComponent<BulletCtrl> ().damage = orbDamage;

		}//for

		if (!playerInputCtrl.isBot) {
			GameUtils.RumbleController (playerInputCtrl.playerNumber, ControllerCtrl.RumbleIntensity.VeryLow, 0.1f, false);
		}

		CustomExtensions.PlaySound (cannonCtrl.barrelGO, "vulcan/shot2_loop", true, 0.3f);
	}//Fire

	void Start () {
		orbDistance = Registry.tuningDB["Theta"]["orbDistance"];
		orbRotationSpeed = Registry.tuningDB["Theta"]["orbRotationSpeed"];
		orbDamage = Registry.tuningDB["Theta"]["orbDamage"];
		// The tuning database overrides the inspector value of coolDown.
		coolDown = Registry.tuningDB["Theta"]["coolDown"];
		changeCoolDown = Registry.tuningDB["Theta"]["changeCoolDown"];

		specialCoolDown = cannonCtrl.fireCoolDown;
		specialBulletMass = bulletGO.GetComponent<Rigidbody2D>().mass;
		specialBulletSpeed = bulletGO.GetComponent<BulletCtrl> ().speed;

		//Detach themselves from the parent so they don't rotate with the player orientation
		orbs[0].transform.SetParent(cannonCtrl.playerInputCtrl.gameObject.transform);
		orbs[1].transform.SetParent(cannonCtrl.playerInputCtrl.gameObject.transform);
	}//Start

	/// <summary>
	/// Changes the fire mode.
	/// </summary>
	private void ChangeFireMode(){
		currentChangeCoolDown = changeCoolDown;
		// Every mode change costs the full special energy cost.
		Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
		playerInputCtrl.energy -=cannonCtrl.specialEnergyCost;
		fireMode = fireMode.Next ();
	}//ChangeFireMode

	void Update () {

		if(!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return; //Only fire if the game is started and the shot is potentialy available

		
		switch (fireMode){
		case FireMode.rotate:
			// The angle builds up in radians with no wrap. Orb 2 is always PI away, on the
			// opposite side.
			currentTargetOrb1Rotation += orbRotationSpeed * Time.deltaTime;
			currentTargetOrb2Rotation = currentTargetOrb1Rotation + Mathf.PI;
			// At angle 0 the orb sits on +X. A 270° turn points its local up along +X, facing
			// outward.
			fireOrb1Rotation = currentTargetOrb1Rotation * Mathf.Rad2Deg + 270; //Align to the Y axis
			fireOrb2Rotation = currentTargetOrb2Rotation * Mathf.Rad2Deg + 270;
			break;

		case FireMode.front:
			// PI/2.5 = 72° and PI*0.6 = 108°, so the orbs sit either side of local up. Back mode
			// mirrors them to -72° and -108°.
			currentTargetOrb1Rotation = Mathf.PI/2.5f;
			currentTargetOrb2Rotation = Mathf.PI*0.6f;
			fireOrb1Rotation = 0;
			fireOrb2Rotation = 0;
			break;

		case FireMode.back:
			currentTargetOrb1Rotation = -Mathf.PI/2.5f;
			currentTargetOrb2Rotation = -Mathf.PI*0.6f;
			fireOrb1Rotation = 180;
			fireOrb2Rotation = 180;
			break;
		}//switch fire mode

		// The Lerp makes orbs glide to their new slot instead of jumping there when the mode
		// changes.
		orbs[0].transform.localPosition = Vector3.Lerp (orbs [0].transform.localPosition,new Vector3(Mathf.Cos(currentTargetOrb1Rotation) * 
			orbDistance, Mathf.Sin(currentTargetOrb1Rotation) * orbDistance,0),GameUtils.LerpValueBySpeed(5f));
		orbs[0].transform.localRotation = Quaternion.AngleAxis (fireOrb1Rotation, Vector3.forward);

		orbs[1].transform.localPosition = Vector3.Lerp (orbs [1].transform.localPosition, new Vector3(Mathf.Cos(currentTargetOrb2Rotation) * 
			orbDistance, Mathf.Sin(currentTargetOrb2Rotation) * orbDistance,0),GameUtils.LerpValueBySpeed(5f));
		orbs[1].transform.localRotation = Quaternion.AngleAxis (fireOrb2Rotation, Vector3.forward);

		if (currentCoolDown > 0) {
			currentCoolDown -= Time.deltaTime;
		}//current cooldown

		if (currentChangeCoolDown > 0) {
			currentChangeCoolDown -= Time.deltaTime;
		}//current cooldown

		// Shows the orb cooldown to SpecialBase in place of the cannon cooldown.
		specialCurrentCoolDown = currentCoolDown;

		// Holding basic fire shoots once every coolDown seconds.
		if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.BasicFire) && currentCoolDown <= 0f){
			Fire ();
		}//player fire
		// Holding special fire changes mode again every changeCoolDown seconds, charging energy
		// each time.
		if(playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) 
			&& playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && currentChangeCoolDown <= 0f){
			ChangeFireMode ();
		}//player change mode
	}//Update
}//Class
