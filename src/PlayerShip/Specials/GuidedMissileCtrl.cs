/*
 * Controls one guided missile at a time. Pressing the special button with enough energy and no
 * cooldown spends the energy cost, restarts the cooldown and spawns a pooled missile. Pressing it
 * again while that missile is active and the cooldown has expired detonates the missile. Once the
 * missile becomes inactive its reference is dropped, which re-enables the regular cannon.
 */
using Rewired;
using UnityEngine;
using PathologicalGames;

public class GuidedMissileCtrl : SpecialBase {

	public GameObject explosionFX;
	public GameObject bulletGO;
	public GameObject currentBullet;

	public override void Fire() {

		base.Fire();
		
		currentBullet = PoolManager.Pools [bulletGO.name].Spawn (bulletGO.name, cannonCtrl.barrelGO.transform.position, transform.rotation).gameObject;
		currentBullet.layer = LayerMask.NameToLayer (playerInputCtrl.playerNumber.ToString ());
		currentBullet.GetComponent<SpriteRenderer> ().color = playerInputCtrl.color.CloneColor (0.5f);
		currentBullet.ColorizeParticles (playerInputCtrl.color);
		currentBullet.GetComponent<BulletCtrl> ().owner = playerInputCtrl;
		
		cannonCtrl.barrelGO.PlaySound ("missile/missile1.1", true, 0.2f);
		currentBullet.PlaySound ("missile/missileLlOOP1.1", true, 0.2f, true);
		
		if(Application.platform == RuntimePlatform.XboxOne) {
			Registry.controllerCtrl.PulseTrigger_XB1 (playerInputCtrl.playerNumber, 
			                                          ControllerCtrl.TriggerName_XB1.LeftTrigger, 
			                                          ControllerCtrl.RumbleIntensity.VeryHigh, 0.05f);
		}

	}

	private void Start () {

		InitSpecialParticle ();

	}
	public void DestroyCurrentBullet() {
		if (currentBullet != null) {
			// Detonating restarts the cooldown, so the next launch has to wait for it.
			cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
			currentBullet.GetComponent<BulletCtrl>().isDestroying = true;
			GameObject expl = (GameObject)GameObject.Instantiate (CacheUtils.GetGameObject("FX/DamageExplosion"), transform.position, Quaternion.identity);
			expl.GetComponent<DamageExplosion> ().owner = playerInputCtrl;
			// The explosion deals half the missile's damage and is moved from the ship to the
			// missile's position.
			expl.GetComponent<DamageExplosion> ().damage = currentBullet.GetComponent<BulletCtrl>().damage / 2;
			expl.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Life;
			expl.GetComponent<DamageExplosion> ().color = Color.white;
			expl.GetComponent<DamageExplosion> ().explosionFX = explosionFX;
			expl.transform.position = currentBullet.transform.position;
			Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].shotsToScore--;
		}
	}

	private void Update () {

		if ( ! Registry.gameSetup.isGameStarted || ! playerInputCtrl.specialShotAvailable) {
			return;
		}
		
		// A despawned missile stays referenced but inactive, so the reference is cleared to allow
		// a new launch.
		if (currentBullet != null && ! currentBullet.activeSelf) {
			currentBullet = null;
		}
		
		cannonCtrl.canFire = (currentBullet == null || ! currentBullet.activeSelf);
		
		if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && cannonCtrl.currentCoolDown <= 0) {
			
			if (currentBullet == null || ! currentBullet.activeSelf) {
				
				cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;
				Registry.lastMatchPlayersStats [playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;				
				playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
				
				Fire ();
				// Returning ends this frame's work, so a launching press is never also read as a
				// detonation.
				return;
				
			}
			
		}

		// Launch and detonation share the button and both wait for currentCoolDown to reach zero
		// or below, so holding the button launches a missile and then detonates it once the
		// cooldown runs out.
		if (playerInputCtrl.player.GetButton (GamePadAction.Gameplay.Button.SpecialFire) && cannonCtrl.currentCoolDown <= 0 && currentBullet != null && currentBullet.activeSelf) {
			DestroyCurrentBullet();
		}

	}

}
