using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The life of the objects that are not ships but can be hit: aliens, summons, pods, hull shields.
/// Damage (negative heals) is credited to lastHitBy (player index, -1 asteroid or nobody, -2 alien, -3 explosion); at no life the object
/// respawns its objectsToRespawn off screen, as asteroids do, leaves its owner's orbit and is destroyed. Invulnerable objects take no damage.
/// </summary>
public class DamageableObj : MonoBehaviour
{
	public enum ObjectTypes
	{
		Alien,
		Player,
		Asteroid,
		Invulnerable
	}

	public ObjectTypes objectType;
	public float life = 10.0f;
	public float maxLife = 10.0f;
	//damage dealt to the asteroids it collides with
	public float damage = 5.0f;
	public Color color = Color.white;
	public PlayerInputCtrl owner;
	public int lastHitBy = -1;
	public List<GameObject> objectsToRespawn;

	void Start()
	{
		if (owner != null)
		{
			color = owner.color;
		}
		gameObject.ColorizeSprite(color, true, "Colorizable");
	}

	/// <summary>
	/// Readies a freshly spawned object: full life, hit by nobody.
	/// </summary>
	public void Init()
	{
		life = maxLife;
		lastHitBy = -1;
	}

	public void Damage(float damageAmount)
	{
		if (objectType == ObjectTypes.Invulnerable || (damageAmount > 0 && life <= 0))
		{
			return;
		}
		life -= damageAmount;
		if (life > maxLife)
		{
			life = maxLife;
		}
		if (damageAmount > 0 && lastHitBy > -1 && objectType == ObjectTypes.Alien)
		{
			Registry.lastMatchPlayersStats[lastHitBy].damageCausedToAliens += damageAmount;
		}
		if (life <= 0)
		{
			Die();
		}
	}

	void Die()
	{
		if (lastHitBy > -1 && objectType == ObjectTypes.Alien)
		{
			Registry.lastMatchPlayersStats[lastHitBy].AliensDestroyed += 1;
		}
		if (owner != null)
		{
			owner.orbitingObjs.Remove(gameObject);
		}
		if (objectsToRespawn != null && Registry.spawnCtrl != null)
		{
			foreach (GameObject respawn in objectsToRespawn)
			{
				Registry.spawnCtrl.Spawn(respawn, false, false);
			}
		}
		SoundUtils.PlaySound("explosion/explosion1.1", 0.0f, true, 0.2f, false);
		Destroy(gameObject);
	}
}
