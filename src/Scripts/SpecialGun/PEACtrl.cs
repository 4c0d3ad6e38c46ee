/*
 * Each allowed press of SpecialFire, with the full cost in energy and the cannon cooled down,
 * resets the cooldown, deducts the cost once and calls Fire. Fire runs the base behaviour and then
 * a random horn.
 */
using UnityEngine;

public class PEACtrl : SpecialBase {

    public override void Fire()
    {
        base.Fire();
        // Range(1,4) on ints picks horn 1, 2 or 3.
        cannonCtrl.barrelGO.PlaySound("misc/Bike_horn" + UnityEngine.Random.Range(1,4), true, 0.3f, false, true);

    }

    void Start()
    {
        InitSpecialParticle();
    }
    void Update ()
    {
        if (Registry.tournament.winType == Structures.WinType.Challenge || !Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable)
            return;

        if (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy >= cannonCtrl.specialEnergyCost && cannonCtrl.currentCoolDown <= 0)
		{
			cannonCtrl.currentCoolDown = cannonCtrl.fireCoolDown;

	        playerInputCtrl.energy -= cannonCtrl.specialEnergyCost;
			Fire();
		}
	}
}
