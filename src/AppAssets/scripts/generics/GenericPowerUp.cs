/*
 * Defines a pickup that a ship collects or a shot destroys. Start loads the instant life and
 * energy amounts from tuning for the Life, Energy and Refill types. OnCollisionEnter2D has three
 * paths. A Ship heals, regains energy and may gain a timed PowerUpBase component. A free Alien is
 * healed. A Bullet or Saber turns the pickup into a DamageExplosion credited to the shooter.
 * Explode offers the same explosion for outside callers and uses lastHitBy for credit. Every path
 * that consumes the pickup destroys its game object.
 */
using UnityEngine;
using System;

public class GenericPowerUp : MonoBehaviour
{
    /// <summary>
    /// The type picks which tuning values Start loads, which damage type the explosions carry, and
    /// which sound plays on an instant pickup.
    /// </summary>
    public PowerUpType type;
    public Color color;
	public float lifeInstantRecharge;
	public float energyInstantRecharge;
	public float lifeDelayedRecharge;
	public float energyDelayedRecharge;
	public float delayTime;
	[HideInInspector]
	public GameObject explosionGO;
	public GameObject explosionFXGO;
	public GameObject takenFXGO;
	public GameObject activationGO;
	public float explosionArea;
	/// <summary>
	/// The name of this asset is used as a component type name. A null value makes the pickup
	/// instant only, with no timed effect added.
	/// </summary>
	public UnityEngine.Object powerUpBehaviour;
	public Type powerUpT;
	
	/// <summary>
	/// A value of -1 means no player is recorded. Any other value indexes lastMatchPlayersStats and
	/// GetPlayerCtrl.
	/// </summary>
	[HideInInspector]
	public int lastHitBy = -1;
	
    
// Use this for initialization
	void Start ()
	{
        // Types other than Life, Energy and Refill keep whatever recharge values were set in the
        // inspector.
        switch(type){
            case PowerUpType.Life:
                lifeInstantRecharge = Registry.tuningDB["PowerUpLife"]["lifeInstantRecharge"];
                break;
                
            case PowerUpType.Energy:
                energyInstantRecharge = Registry.tuningDB["PowerUpEnergy"]["energyInstantRecharge"];
                break;
                
            case PowerUpType.Refill:
                lifeInstantRecharge = Registry.tuningDB["PowerUpRefill"]["lifeInstantRecharge"];
                energyInstantRecharge = Registry.tuningDB["PowerUpRefill"]["energyInstantRecharge"];
                break;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void Damage(){
	
	}
    
	/// <summary>
	/// Passing false skips the damage explosion. The destroy stat, the camera emphasis and the
	/// destroy still happen.
	/// </summary>
	public void Explode(bool withDamage = true){
		if (lastHitBy > -1) {
			Registry.lastMatchPlayersStats[lastHitBy].powerUpsDestroyed ++;
		}
		
		if (withDamage){
			GameObject damageExpInst = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"), this.transform.position, Quaternion.identity);
			damageExpInst.transform.position = this.transform.position;
			damageExpInst.GetComponent<DamageExplosion>().explosionFX = explosionFXGO;
			damageExpInst.GetComponent<DamageExplosion>().color = color;
			
			if (lastHitBy > -1){
				// This credits the recorded player on both the pickup's AsteroidCtrl and the
				// explosion, so any damage done can be attributed to that player.
				this.GetComponent<AsteroidCtrl>().owner =  Registry.gameSetup.GetPlayerCtrl(lastHitBy);
				damageExpInst.GetComponent<DamageExplosion>().owner = Registry.gameSetup.GetPlayerCtrl(lastHitBy);
			}
			
			switch (type) {
				case PowerUpType.Life:
					damageExpInst.GetComponent<DamageExplosion> ().damage = lifeInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Life;
					break;
				
				case PowerUpType.Energy:
					damageExpInst.GetComponent<DamageExplosion> ().damage = energyInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Energy;
					break;
				
				case PowerUpType.Refill:
					// Refill passes only lifeInstantRecharge as the explosion amount, with type
					// Both. energyInstantRecharge is not used here.
					damageExpInst.GetComponent<DamageExplosion> ().damage = lifeInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Both;
					break;
			}
		}
		
		Registry.gameCameraCtrl.ExplosionEmphasys();
		
		Destroy(this.gameObject);
	}

	void OnCollisionEnter2D(Collision2D other){
		GameObject collider = other.gameObject;
		if(collider.tag == "Alien")
		{
			// An orbiting alien, or one owned by a player as a Player-type object, counts as its
			// owner. The collider is replaced by the owner's ship, so the Ship branch below
			// credits that player. Other aliens are healed and consume the pickup.
			if(collider.GetComponent<AIOrbit>() != null  || (collider.GetComponent<DamageableObj>() != null && collider.GetComponent<DamageableObj>().owner != null && collider.GetComponent<DamageableObj>().objectType == DamageableObj.ObjectTypes.Player) )
			{
				collider = collider.GetComponent<DamageableObj>().owner.gameObject;
			} else {
				collider.PlaySound("powerup/take");
				// Negative damage heals. For example, a lifeInstantRecharge of 25 becomes
				// Damage(-25).
				collider.GetComponent<DamageableObj>().Damage(-lifeInstantRecharge);
				
				GameObject pickInstance = (GameObject)Instantiate(activationGO, collider.transform.position, Quaternion.identity);
				// Parenting the activation effect to the collector makes it follow the collector
				// as it moves.
				pickInstance.transform.parent = collider.transform;
				pickInstance.ColorizeParticles(color);
							
				GameObject takenFXInstance = (GameObject)Instantiate(takenFXGO, this.transform.position, Quaternion.identity);
				takenFXInstance.ColorizeParticles(color);
				
				Destroy(this.gameObject);
			}
		}      
		
		// This test uses the possibly replaced collider, so an owned alien's pickup reaches its
		// owner's ship.
		if(collider.tag == "Ship"){
			// The negated amounts restore life and energy, as in the alien branch.
			collider.GetComponent<PlayerInputCtrl>().Damage(-lifeInstantRecharge, false, false);
			collider.GetComponent<PlayerInputCtrl>().DamageEnergy(-energyInstantRecharge);
			Registry.lastMatchPlayersStats[collider.GetComponent<PlayerInputCtrl>().playerIntNum].powerUpsTaken++;
			
			GameObject pickInstance = (GameObject)Instantiate(activationGO, collider.transform.position, Quaternion.identity);
			pickInstance.transform.parent = collider.transform;
			pickInstance.ColorizeParticles(color);
						
			GameObject takenFXInstance = (GameObject)Instantiate(takenFXGO, this.transform.position, Quaternion.identity);
			takenFXInstance.ColorizeParticles(color);
			
			if (powerUpBehaviour != null){
				// Only one component of each power-up type can exist on a ship. A repeat pickup
				// sets the existing component's currentTime to its duration instead of adding
				// another. Type.GetType needs the asset name to match a class name exactly.
				if (collider.GetComponent(powerUpBehaviour.name.ToString()) == null){
					collider.AddComponent(Type.GetType(powerUpBehaviour.name));
				} else {
					PowerUpBase oldPowerUp = (PowerUpBase) collider.GetComponent(powerUpBehaviour.name.ToString());
					oldPowerUp.currentTime = oldPowerUp.duration;
				}
			} else {
                if (type == PowerUpType.Refill)
                {
                    collider.PlaySound("powerup/powerUpRefill");
                }
                else
                {
                    collider.PlaySound("powerup/take");
                }
			}
			Destroy(this.gameObject);
			
		} else if (other.gameObject.tag == "Bullet" || other.gameObject.tag == "Saber"){
			GameObject damageExpInst = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"), this.transform.position, Quaternion.identity);
			damageExpInst.transform.position = this.transform.position;
			damageExpInst.GetComponent<DamageExplosion>().color = color;
			damageExpInst.GetComponent<DamageExplosion>().explosionFX = explosionFXGO;
			
			if (other.gameObject.tag == "Saber"){
				// For a saber, the PlayerInputCtrl is read from the saber's own game object.
				Registry.lastMatchPlayersStats[other.gameObject.GetComponent<PlayerInputCtrl>().playerIntNum].powerUpsDestroyed ++;
				this.GetComponent<AsteroidCtrl>().owner =  other.gameObject.GetComponent<PlayerInputCtrl>();
				damageExpInst.GetComponent<DamageExplosion>().owner = other.gameObject.GetComponent<PlayerInputCtrl>();
			} else if (other.gameObject.tag == "Bullet"){
				// A bullet with no owner adds no stat, and the pickup and explosion are left with
				// a null owner.
				if (other.gameObject.GetComponent<BulletCtrl>().owner != null){
					Registry.lastMatchPlayersStats[other.gameObject.GetComponent<BulletCtrl>().owner.playerIntNum].powerUpsDestroyed ++;
				}
				this.GetComponent<AsteroidCtrl>().owner = other.gameObject.GetComponent<BulletCtrl>().owner;
				damageExpInst.GetComponent<DamageExplosion>().owner = other.gameObject.GetComponent<BulletCtrl>().owner;
			}
			
			// The amount and damage type follow the same mapping as in Explode.
			switch (type) {
				case PowerUpType.Life:
					damageExpInst.GetComponent<DamageExplosion> ().damage = lifeInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Life;
					break;
				
				case PowerUpType.Energy:
					damageExpInst.GetComponent<DamageExplosion> ().damage = energyInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Energy;
					break;

				case PowerUpType.Refill:
					damageExpInst.GetComponent<DamageExplosion> ().damage = lifeInstantRecharge;
					damageExpInst.GetComponent<DamageExplosion> ().type = DamageExplosion.DamageType.Both;
					break;
			}
			
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Only Life, Energy and Refill get special handling in this class. The other types take effect
	/// through powerUpBehaviour.
	/// </summary>
	public enum PowerUpType{
		Life,
		Energy,
		Firerate,
		Firepower,
		Shield,
		Phase,
		Summon,
		Refill,
		Turbo,
		Pod
	}
}
