/*
 * Shortens the cannon's fire cooldown by dividing it by the tuning amount; EffectOff restores the
 * saved cooldown.
 */
using UnityEngine;

public class PowerUpFirerate : PowerUpBase {
	
	private float oldFirerate;
	private float amount = 2f;
	
	public override void EffectOn(){
		duration = Registry.tuningDB["PowerUpFirerate"]["duration"];
		amount = Registry.tuningDB["PowerUpFirerate"]["amount"];
		playerInputCtrl.gameObject.PlaySound("powerup/powerupFastFire");
		
		oldFirerate = cannonCtrl.fireCoolDown;
		// With amount 2, a cooldown of 0.5 becomes 0.25, which doubles the rate of fire.
		cannonCtrl.fireCoolDown /= amount;
	}
	
	public override void EffectOff(){
		cannonCtrl.fireCoolDown = oldFirerate;
	}
}
