/*
 * Fires a pooled wave projectile from the cannon barrel while special-fire is held, spending
 * energy and restarting a cooldown on each shot. Update counts the cooldown down every frame,
 * copies it into specialCurrentCoolDown, blocks the normal cannon while the button is down, and
 * calls Fire only when energy covers the cost and the cooldown has run out. Fire deducts and
 * records the energy, tints the spawned wave and assigns it to the owner, then plays sound and
 * rumble.
 */
using UnityEngine;
using PathologicalGames;

public class HarmRifleCtrl : SpecialBase {

	public GameObject bulletGO;
	bool isActive;

	float coolDown;
	float currentCoolDown;

    public override void Fire()
    {
		// Restarting the cooldown first means Update cannot call Fire again until coolDown seconds
		// of frame time have elapsed.
		currentCoolDown = coolDown;
	    Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost;
	    playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
		GameObject go = PoolManager.Pools[bulletGO.name].Spawn(bulletGO.name, cannonCtrl.barrelGO.transform.position, transform.rotation).gameObject;		
		// The wave is put on the layer named after the player's number, so its collisions follow
		// that player's layer setup.
		go.layer = LayerMask.NameToLayer(playerInputCtrl.playerNumber.ToString());
		go.GetComponentInChildren <MeshRenderer>().material.SetColor("_TintColor", cannonCtrl.playerInputCtrl.color.GetWithAlpha(0.5f));
		go.GetComponent<SonicWaveCtrl>().color = cannonCtrl.playerInputCtrl.color.GetWithAlpha(0.5f);
		go.GetComponent<SonicWaveCtrl>().ownerInt = playerInputCtrl.playerIntNum;
	    cannonCtrl.barrelGO.PlaySound("HarmRifle/fire", true, 0.6f);


		if(!playerInputCtrl.isBot)
		{
			if(Application.platform == RuntimePlatform.XboxOne)
			{
				Registry.controllerCtrl.PulseTrigger_XB1(playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, ControllerCtrl.RumbleIntensity.Low, 0.05f);
			} else 
			{
				GameUtils.RumbleController(playerInputCtrl.playerNumber, ControllerCtrl.RumbleIntensity.VeryLow, 0.1f, false);
			}	
		}
	}

	void Start () {
		coolDown = Registry.tuningDB["HarmRifle"]["coolDown"];
		isActive = false;
	}

	// Update is called once per frame
	void Update () {
        if (!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable) return;

		if(currentCoolDown > 0)
			currentCoolDown -= Time.deltaTime;

	    specialCurrentCoolDown = currentCoolDown;


		// Holding special-fire disables normal fire even when the special cannot fire yet for lack
		// of energy or cooldown.
		cannonCtrl.canFire = !playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire);

		if(playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && currentCoolDown <= 0)
		{
			Fire();
		}
	}
}
