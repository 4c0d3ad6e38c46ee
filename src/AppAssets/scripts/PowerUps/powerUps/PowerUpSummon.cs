/*
 * Spawns a number of random placeable enemies at random positions and turns each one into an ally
 * of the player. Each summon takes the player's color, owner and physics layer, is marked as a
 * Player-type object, and gets an empty respawn list. EffectOff undoes nothing.
 */
using UnityEngine;

public class PowerUpSummon : PowerUpBase {
	
    private int quantity;

	public override void EffectOn(){
		// The tuning value is a float, so it is rounded to a whole count; for example, 2.6 gives 3
		// summons.
		quantity = Mathf.RoundToInt(Registry.tuningDB["PowerUpSummon"]["quantity"]);
		playerInputCtrl.gameObject.PlaySound("powerup/powerUpSummon");
		
		for (int i = 0; i < quantity; i++){

            // The int overload of Random.Range excludes its upper bound, so the index always falls
            // within placeableEnemies.
            GameObject summon = GameUtils.Spawn(CacheUtils.GetGameObject("Enemy/" + Registry.gameSetup.placeableEnemies[Random.Range(0, Registry.gameSetup.placeableEnemies.Count)].name), false, PositionTypeEnum.random, Vector2.zero);
            summon.GetComponent<DamageableObj>().color = playerInputCtrl.color;
            // An empty respawn list means that nothing listed in it is spawned again when the
            // summon dies.
            summon.GetComponent<DamageableObj>().objectsToRespawn = new System.Collections.Generic.List<GameObject>();
            summon.GetComponent<DamageableObj>().objectType = DamageableObj.ObjectTypes.Player;
            summon.GetComponent<DamageableObj>().owner = playerInputCtrl;
            summon.layer = playerInputCtrl.gameObject.layer;
		}
        currentTime = 0;
	}
	
	public override void EffectOff(){
		
	}
}
