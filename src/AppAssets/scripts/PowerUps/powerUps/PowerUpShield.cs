/*
 * Turns the player's shield on for the tuning duration. The shield costs nothing while active, and
 * bypassShieldControl is set so the effect does not depend on shield input.
 */
using UnityEngine;

public class PowerUpShield : PowerUpBase {
	
	private float oldShieldCost;
	

	public override void EffectOn(){
		duration = Registry.tuningDB["PowerUpShield"]["duration"];
		playerInputCtrl.gameObject.PlaySound("powerup/powerupBarrier");
		
		oldShieldCost = playerInputCtrl.shieldCost;
		playerInputCtrl.shieldCost  = 0;
		
		playerInputCtrl.shieldActive = true;
		playerInputCtrl.bypassShieldControl = true;
		
	}
	
	public override void EffectOff(){
		playerInputCtrl.shieldCost = oldShieldCost;
		// EffectOff always switches the shield off and clears the bypass, whatever their state was
		// before EffectOn. Only the shield cost is saved and restored.
		playerInputCtrl.shieldActive = false;
		playerInputCtrl.bypassShieldControl = false;
	}
}
