/*
 * Plays a sound and spawns one cached Pod prop at this object's position, owned by the player.
 * EffectOff is empty, so nothing is undone when the effect ends.
 */
using UnityEngine;

public class PowerUpPod : PowerUpBase {
	
    public override void EffectOn()
    {
        playerInputCtrl.gameObject.PlaySound("powerup/powerupOrbits");
        DamageableObj pod = ((GameObject)Instantiate(CacheUtils.GetGameObject("Props/Pod"), this.transform.position, Quaternion.identity)).GetComponent<DamageableObj>();
        // Setting owner ties the pod's DamageableObj to the player who picked the power-up up.
        pod.owner = playerInputCtrl;
		currentTime = 0;
    }
    public override void EffectOff()
    {
    }

}
