using UnityEngine;

/// <summary>
/// A shot, spawned by CannonCtrl, the specials and AIWeapon (pooled or instantiated).
/// It is launched along its rotation at its speed (spread by the random ranges) with one push of its Rigidbody2D, as AIWeapon's aiming expects;
/// on a collision it damages what it hits (asteroids, aliens and other damageable objects, ships and their shields, comets) for its damage, credited to its owner;
/// it goes back to its pool (or is destroyed) on a hit, when its life is over, or when isDestroying is set.
/// </summary>
public class BulletCtrl : MonoBehaviour
{
	public float speed = 500.0f;
	public float damage = 5.0f;
	public float life = 1.0f;
	public float randomDirectionRange;
	public float randomSpeedRange;
	public bool isDestroying;
	public PlayerInputCtrl owner;

	private Rigidbody2D rigidBody2D;
	private float currentLife;
	private bool isLaunched;
	private bool isPooled;
	private bool isAlive = true;

	void Awake()
	{
		rigidBody2D = GetComponent<Rigidbody2D>();
	}

	void OnSpawned()
	{
		isPooled = true;
		isAlive = true;
		isLaunched = false;
		isDestroying = false;
		currentLife = 0;
	}

	// The spawner sets owner, damage and the random ranges after the spawn: the shot leaves on the next physics step.
	void FixedUpdate()
	{
		if (isAlive && !isLaunched)
		{
			Launch();
		}
	}

	void Update()
	{
		if (!isAlive)
		{
			return;
		}
		if (isDestroying)
		{
			DestroyBullet(true);
			return;
		}
		currentLife += Time.deltaTime;
		if (currentLife >= life)
		{
			DestroyBullet(false);
		}
	}

	void Launch()
	{
		isLaunched = true;
		transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + Random.Range(-randomDirectionRange, randomDirectionRange));
		rigidBody2D.velocity = Vector2.zero;
		rigidBody2D.angularVelocity = 0;
		rigidBody2D.AddForce(MathUtils.RotationToVector2(transform.rotation) * (speed + Random.Range(-randomSpeedRange, randomSpeedRange)));
		if (owner != null)
		{
			Registry.lastMatchPlayersStats[owner.playerIntNum].shotsFired++;
		}
	}

	// Power-ups see the "Bullet" tag in their own OnCollisionEnter2D; a saber or another shot only stops it.
	void OnCollisionEnter2D(Collision2D other)
	{
		if (!isAlive)
		{
			return;
		}
		int hitBy = owner != null ? owner.playerIntNum : -2;
		bool isScored = true;
		DamageableObj damageable = other.collider.GetComponentInParent<DamageableObj>();
		if (other.collider.tag == "Asteroid")
		{
			AsteroidCtrl asteroid = other.collider.GetComponentInParent<AsteroidCtrl>();
			asteroid.lastHitBy = hitBy;
			asteroid.Damage(damage);
		}
		else if (damageable != null)
		{
			damageable.lastHitBy = hitBy;
			damageable.Damage(damage);
		}
		else if (other.collider.tag == "Ship" || other.collider.tag == "Shield" || other.collider.tag == "SpikeShip")
		{
			PlayerInputCtrl player = other.collider.GetComponentInParent<PlayerInputCtrl>();
			player.lastHitBy = hitBy;
			player.Damage(damage);
		}
		else if (other.collider.GetComponent<ObstacleCtrl>() != null)
		{
			other.collider.GetComponent<ObstacleCtrl>().Damage(damage);
		}
		else
		{
			isScored = false;
		}
		DestroyBullet(isScored);
	}

	// A shot ended by a hit or by isDestroying counts as a shot that scored (the guided missile and the javelin take it back when detonated).
	void DestroyBullet(bool isScored)
	{
		isAlive = false;
		if (isScored && owner != null)
		{
			Registry.lastMatchPlayersStats[owner.playerIntNum].shotsToScore++;
		}
		if (isPooled)
		{
			GameUtils.DestroyOrDespawn(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
