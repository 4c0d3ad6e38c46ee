/*
 * Temporarily raises the player's speed, turbo and top speed. EffectOn saves the three current
 * values, then scales each by its PowerUpAgility tuning factor, so a maxVelocity of 10 with a
 * factor of 1.5 becomes 15. EffectOff writes the saved values back, so EffectOn must run first.
 */
using UnityEngine;

public class PowerUpAgility : PowerUpBase {
	
	private float oldTurbo;
	private float oldAcceleration;
	private float oldMaxVelocity;

    
	public override void EffectOn(){
		playerInputCtrl.gameObject.PlaySound("powerup/powerupAgility");
		
		oldTurbo = playerInputCtrl.turboMultiplier;
		// oldAcceleration holds speedMultiplier, not a separate acceleration field.
		oldAcceleration = playerInputCtrl.speedMultiplier;
		oldMaxVelocity = playerInputCtrl.maxVelocity;
		
		playerInputCtrl.speedMultiplier *= Registry.tuningDB["PowerUpAgility"]["speedMultiplier"];
		playerInputCtrl.turboMultiplier *= Registry.tuningDB["PowerUpAgility"]["turboMultiplier"];
		playerInputCtrl.maxVelocity *= Registry.tuningDB["PowerUpAgility"]["maxVelocityMultiplier"];
		duration = Registry.tuningDB["PowerUpAgility"]["duration"];
	}
	
	public override void EffectOff(){
		
		playerInputCtrl.speedMultiplier = oldAcceleration;
		playerInputCtrl.turboMultiplier = oldTurbo;
		playerInputCtrl.maxVelocity = oldMaxVelocity;
	}
}
