using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using RewiredConsts;

/// <summary>
/// Helper classes
/// </summary>
public class TeslaLink
{
	/// <summary>
	/// Keeps the target paired with its beam effect, so breaking the link can destroy the right
	/// effect.
	/// </summary>
	public GameObject target;
	public Electricity fx;

	public TeslaLink(GameObject _target,Electricity _fx){
		target = _target;
		fx = _fx;
	}
}


/// <summary>
/// Tesla logic Ctrl
/// </summary>
public class TeslaCtrl : SpecialBase {//Tesla Class

	/// <summary>
	/// Assigned in the inspector
	/// </summary>
	public GameObject blastFX_GO;
	public GameObject linkFX_GO;
	public GameObject ignitionFX_GO;

	/// <summary>
	/// Maximum number of links
	/// </summary>
	public int maxLinks= 8;

	/// <summary>
	/// Variables
	/// </summary>
	public float damage;

	/// <summary>
	/// Private variables for this object
	/// </summary>
	private GameObject linkedObject;
	private bool isActive;
	private ParticleSystem blastFX;
	private ParticleSystem ignitionFX;
	private GameObject fluxSnd;
	private List<TeslaLink> links;

	/// <summary>
	/// Constructor
	/// </summary>
	public TeslaCtrl (){}//Constructor

	/// <summary>
	/// Play (once) the FX shot
	/// </summary>
	public void PlayBlast(){
		if (!blastFX.isPlaying) {
			blastFX.Play ();
		}
	}//PlayBlast

	/// <summary>
	/// Create a link between the tesla and the gameObject passed
	/// </summary>
	/// <param name="go">GameObject Link</param>
	public void CreateLink(GameObject go){
		// There are at most maxLinks links and only one per target. This matters because
		// OnTriggerStay2D calls this on every physics step.
		if (links.Count < maxLinks && links.Find (ele => ele.target == go) == null) {
			Electricity newElectricity = ((GameObject)Instantiate (linkFX_GO, transform.position, Quaternion.identity)).GetComponent<Electricity> ();
			// Parenting the beam keeps it moving with the tesla.
			newElectricity.gameObject.transform.parent = transform;
			newElectricity.origin = transform;
			newElectricity.destination = go.transform;
			newElectricity.startColor = playerInputCtrl.color;
			newElectricity.endColor = playerInputCtrl.color;
			newElectricity.maxDistance = 4f;
			links.Add (new TeslaLink (go, newElectricity));

			//Start or continue the tesla loop sound
			if (fluxSnd == null || !fluxSnd.GetComponent<AudioSource> ().isPlaying) {
				fluxSnd = CustomExtensions.PlaySound (cannonCtrl.barrelGO, "tesla/loop_electro", false, 0f,true);
			}
		}//if not present
	}//CreateLink

	/// <summary>
	/// Brokes the actual link.
	/// </summary>
	/// <param name="go">GameObject Link</param>
	/// <param name="removeFlag">If set to <c>true</c> is going to broke the link.</param>
	public void BrokeLink(GameObject go, bool removeFlag = true){
		links.FindAll (ele => ele.target == go).ForEach (ele => {
			Destroy(ele.fx.gameObject);
		});
		// With removeFlag false the effects are destroyed but their entries stay in the list.
		if (removeFlag) {
			links.RemoveAll (ele => ele.target == go);
		}//if bool
	}//BrokeLink

	void Start () {//Initialize

		damage = Registry.tuningDB["Tesla"]["damage"];
		// The tuning database overrides the maxLinks and damage values set in the inspector.
		maxLinks = Mathf.RoundToInt(Registry.tuningDB["Tesla"]["maxLinks"]);

		GetComponent<CircleCollider2D>().radius = Registry.tuningDB["Tesla"]["radius"];

		isActive = false;
		links = new List<TeslaLink>();
		blastFX = ((GameObject)Instantiate (blastFX_GO, transform.position, Quaternion.identity)).GetComponent<ParticleSystem>();
		blastFX.transform.parent = transform;
		blastFX.Stop ();

		ignitionFX = ((GameObject)Instantiate (ignitionFX_GO, transform.position, Quaternion.identity)).GetComponent<ParticleSystem>();
		GameUtils.ColorizeParticles (ignitionFX.gameObject, playerInputCtrl.color, true);
		ignitionFX.transform.parent = transform;
		ignitionFX.Stop ();
	}//Start

	void Update () {	//Main Fire

		if(!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return; //Only fire if the game is started and the shot is potentialy available

		// && binds tighter than ||, so these are two separate cases. To start, energy must be
		// above maxEnergy*energyTreshold, e.g. 100*0.3 = 30. To keep going, it only needs this
		// frame's drain, e.g. cost 20 at deltaTime 0.02 = 0.4.
		if(playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > playerInputCtrl.maxEnergy*playerInputCtrl.energyTreshold && !isActive
			|| playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > cannonCtrl.specialEnergyCost*Time.deltaTime && isActive){
			Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost*Time.deltaTime;
			playerInputCtrl.energy -= cannonCtrl.specialEnergyCost*Time.deltaTime;
			if (!isActive) {
				ignitionFX.Play ();
			}
			isActive = true;
			CheckLink ();

			if (!playerInputCtrl.isBot && Application.platform == RuntimePlatform.XboxOne) {
				Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.Low, 0.05f);
			}


		} else {
			// Releasing the button or running out of energy drops every link at once.
			isActive = false;
			if (links.Count > 0) {
				links.ForEach (ele => Destroy (ele.fx.gameObject));
				links.Clear ();
			}
		}//if player is holding the fire button

		// The loop sound stops whenever there are no links, even while the tesla is active.
		if (links.Count == 0) {
			if (fluxSnd != null && fluxSnd.GetComponent<AudioSource> () != null && fluxSnd.GetComponent<AudioSource> ().isPlaying) {
				fluxSnd.GetComponent<AudioSource> ().Stop ();
			}
		}//no link.
			


		if (isActive) {
			PlayBlast ();
		} else {
			blastFX.Stop ();
		}
	}//Update

	/// <summary>
	/// Check if link exist is valid and apply the damage
	/// </summary>
	private void CheckLink(){

		//Check if the object can be found or is destroyed.
		if(links.Count > 0){

			foreach(TeslaLink tl in links){
				// A destroyed target compares equal to null. BrokeLink(null) then clears every
				// such entry, and the method restarts. The return matters: changing the list while
				// the foreach runs would throw.
				if(tl.target == null){
					BrokeLink (tl.target, true) ;
					CheckLink ();
					return;
				}
			}

			foreach(TeslaLink tl in links){
				var go = tl.target;

				if (go.tag == "Asteroid") {
					go.GetComponent<AsteroidCtrl> ().lastHitBy = playerInputCtrl.playerIntNum;
					// Damage per second is split evenly across links. Example: damage 30, 3 links,
					// deltaTime 0.02 gives 0.2 per target each frame, and the total stays 30 per
					// second.
					go.GetComponent<AsteroidCtrl> ().Damage (damage * Time.deltaTime / links.Count);//splitted damages if more than one link
				} else if (go.tag == "Ship") {
					go.GetComponent<PlayerInputCtrl> ().lastHitBy = playerInputCtrl.playerIntNum;
					go.GetComponent<PlayerInputCtrl> ().Damage (damage * Time.deltaTime/ links.Count, false,false);//splitted damages if more than one link
					// Negative damage heals the owner by the same amount. Asteroid links give no
					// heal.
					playerInputCtrl.Damage (-(damage * Time.deltaTime / links.Count), false,false); //Heal the owner with the damage dealed.
				} else if (go.tag == "Alien") {
					go.GetComponent<DamageableObj> ().lastHitBy = playerInputCtrl.playerIntNum;
					go.GetComponent<DamageableObj> ().Damage (damage * Time.deltaTime / links.Count);//splitted damages if more than one link
					playerInputCtrl.Damage (-(damage * Time.deltaTime / links.Count), false,false); //Heal the owner with the damage dealed.
				}//if tag

			}//foreach
		}//if links.Count
	}//CheckLink
		
	/// <summary>
	/// Initialize the link on Trigger Enter. Only Tag "Alien" "Asteroid" "Ship" 
	/// </summary>
	/// <param name="other">Collider</param>
	void OnTriggerEnter2D (Collider2D other) {
		// Needs isActive, so targets already inside the radius when firing starts are picked up by
		// OnTriggerStay2D. Trigger colliders are ignored.
		if (isActive && !other.isTrigger 
			&& (other.gameObject.tag == "Asteroid" || other.gameObject.tag == "Ship" || other.gameObject.tag == "Alien")) {
			CreateLink(other.gameObject);
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		// Runs whatever the tag or active state is. Destroying the link for an object that has no
		// link does nothing.
		BrokeLink (other.gameObject, true);
	}//OnTrigger Exit


	void OnTriggerStay2D (Collider2D other) {
		if (isActive && !other.isTrigger 
			&& (other.gameObject.tag == "Asteroid" || other.gameObject.tag == "Ship" || other.gameObject.tag == "Alien")) {
			CreateLink(other.gameObject);
		}//if
	}//OnTriggerStay2D





}//Class
