/*
 * Swaps the player's cannon shot for the cached power bullet and multiplies cannon damage by the
 * tuning amount. EffectOff puts back the saved shot and damage.
 */
using UnityEngine;

public class PowerUpFirepower : PowerUpBase {
	
	
	public GameObject powerShot;
	private GameObject oldShot;
	private float oldFirepower;
	private float amount = 3f;

    
	public override void EffectOn(){
		duration = Registry.tuningDB["PowerUpFirepower"]["duration"];
		// The field default of 3 is always replaced here, before it is used. With damage 10 and
		// amount 3, damage becomes 30.
		amount = Registry.tuningDB["PowerUpFirepower"]["amount"];
		playerInputCtrl.gameObject.PlaySound("powerup/powerupBigBullet");
		
		
		// The public powerShot field is overwritten from the cache, so a value assigned in the
		// inspector has no effect.
		powerShot = CacheUtils.GetGameObject("Bullets/PowerBulletGlow");
		oldShot = cannonCtrl.shotGO;
		cannonCtrl.shotGO = powerShot;
		oldFirepower = cannonCtrl.damage;
		cannonCtrl.damage *= amount;
	}
	
	public override void EffectOff(){
		cannonCtrl.damage = oldFirepower;
		cannonCtrl.shotGO = oldShot;
	}
}
