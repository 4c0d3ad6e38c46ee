/*
 * Drives one asteroid-like body. Start sets its life, gives it a random push and spin and
 * randomizes its scale. Collisions turn the other body's tag into damage in one direction or the
 * other, and Damage subtracts life and credits the last hitter. At zero life it plays a per-class
 * effect, spawns debris and respawn objects, and destroys the object. lastHitBy holds a player
 * index, -1 after a hit by another asteroid, or -2 after a hit by an alien. A copy carrying
 * WrapDummy forwards both collisions and damage to its original, so only the original's state
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AsteroidCtrl : MonoBehaviour 
{
	public enum SizeClass {
		EXPLOSIVE,
		HUGE,
		BIG, 
		MEDIUM, 
		SMALL,
		NEST,
		SOLID,
		SPECIAL,
		SHIPWRECK
	}

    //forza del movimento
    public Vector2 movementForce = new Vector2(0, 0);
    //forza della torsione
    public float torqueForce;
    //numero di asteroidi da spawnare una volta distrutto
    public int numChildren = 3;
    //collection di asteroidi da spawnare una volta distrutto
    public List<GameObject> children;
    public bool spawnChildrenBypassOverlapCheck = false;
    public SizeClass sizeClass;
    public GameObject effectOnDestroy;
    public List<GameObject> objectsToRespawn;
    public Vector2 evasionForce = new Vector2(0, 0);
    public bool isSlingable = false;
	public bool isDummy = false;

    //vita dell'asteroide
    public float life = 10;
	//mult damage
	private float damageMultiplier = 0;
	/// <summary>
	/// Holds lastHitBy as it was when the current collision began. It is restored afterwards if the
	/// asteroid is still energized and fast, so credit returns to the earlier hitter.
	/// </summary>
	private int lastHitBackup = 0;

    //il player che ha colpito l'asteroide per ultimo else null
    PlayerInputCtrl otherPlayer;
    [HideInInspector]
    public float lifeBackup;
    public int lastHitBy;
	
	//player which must be awarded for the asteroid bonvus
	public PlayerInputCtrl owner;
	/// <summary>
	/// Captured in Awake and put back when the energized state ends after a slow collision, and
	/// again on destruction.
	/// </summary>
	private float originalDrag;
    //Something of the legacy code
    [HideInInspector]
    public float damage = 5f;
    public float maxDamage = 5f;
    public float startMaxSpeed = 40f;

    public Rigidbody2D rigidBody2D;

    public bool isCosmetic;

    public float spawnChildrenPositionOffset = 0.2f;

    private GameObject energizedFXGO;
    public Color energizedColor;
    public bool fixedSize;

    /// <summary>
    /// A collision that leaves an energized asteroid slower than this speed ends its energized
    /// state.
    /// </summary>
    private float energizeThreshold = 3f;

    /// <summary>
    /// The asteroid counts as energized exactly while the effect child exists. Setting it true
    /// creates the particle effect as a child tinted with energizedColor at 0.3 alpha. In Challenge
    /// mode on the Game scene it also posts ElementEnergized, with the ChallengeEventCaster ID when
    /// that component is present. Setting it false destroys that effect and every child tagged
    /// Energized.
    /// </summary>
    public bool isEnergized
    {
        set
        {
            if (value)
            {

                energizedFXGO = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/Energized"), transform.position, Quaternion.identity);
                energizedFXGO.transform.parent = transform;
                energizedColor = new Color(energizedColor.r, energizedColor.g, energizedColor.b, 0.3f);
                energizedFXGO.GetComponent<ParticleSystem>().startColor = energizedColor;
                
                if (Registry.tournament.winType == Structures.WinType.Challenge)
                {
                	if(Application.loadedLevelName == "Game"){
	                    // Notify the ChallengeManager that an element of the asteroid has just been energized 
						Hashtable arguments  = new Hashtable();
						if (this.GetComponent<ChallengeEventCaster>() != null){
							arguments["ID"] = this.GetComponent<ChallengeEventCaster>().ID;
						}
	                    NotificationCenter.DefaultCenter.PostNotification(this, ChallengeEventTypeEnum.ElementEnergized.ToString(), arguments);
					}
                }
            }
            else
            {
                if (energizedFXGO != null)
                    Destroy(energizedFXGO);

                GameObject[] energized = gameObject.FindTaggedChilds("Energized");
                foreach (GameObject go in energized)
                {
                    Destroy(go);
                }
            }
        }
        get
        {
            return energizedFXGO != null;
        }
    }

    void Awake()
    {
         rigidBody2D = GetComponent<Rigidbody2D>();
			// Drag is read here, before anything else changes it.
			originalDrag = rigidBody2D.drag;
    }

	// Use this for initialization
	void Start () {
		// Dummies skip all setup, since their collisions and damage are forwarded to the original.
		isDummy = GetComponent<WrapDummy>() != null;
		if (!isDummy) {
			isEnergized = false;
			
			//set the asteroid life
			if (life <= 0)
				life = lifeBackup;
			// A preset life of zero or less was replaced by the backup just above. The resulting
			// value becomes the new backup.
			lifeBackup = life;
			damage = maxDamage;
			
			//Set the movement force
			if (movementForce == Vector2.zero)
				movementForce = new Vector2(UnityEngine.Random.Range(-startMaxSpeed, startMaxSpeed) * 1 / rigidBody2D.mass, UnityEngine.Random.Range(-startMaxSpeed, startMaxSpeed) * 1 / rigidBody2D.mass);
			
			//Set the torque force
			if (torqueForce == 0)
				torqueForce = UnityEngine.Random.Range(-8f, 8f) * rigidBody2D.mass;
			
			
			// When no force is preset, each axis is drawn from ±startMaxSpeed and divided by mass;
			// for example, mass 2 and a draw of 30 give 15. Torque is drawn from ±8 and multiplied
			// by mass. Both are applied here once, as a single push.
			rigidBody2D.AddForce(movementForce);
			// Cosmetic asteroids spin with a twentieth of the torque.
			rigidBody2D.AddTorque(isCosmetic ? torqueForce / 20 : torqueForce);
			
			if (owner != null)
				gameObject.ColorizeSprite(owner.color, true, "Colorizable");
				
			if (!fixedSize) {
				// Applies a uniform random scale between 0.8 and 1.2, keeping z at 1. The scale is
				// skipped for fixedSize and for the SHIPWRECK, SPECIAL and HUGE classes.
				if (sizeClass != SizeClass.SHIPWRECK && sizeClass != SizeClass.SPECIAL && sizeClass != SizeClass.HUGE) {
					float scale = UnityEngine.Random.Range(0.8f, 1.2f);
					transform.localScale =  new Vector3(scale,scale,1);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	
    // Collisioni
    public void OnCollisionEnter2D(Collision2D other)
    {
		if (isDummy) {
			//nothing is done if spawned dummy
			GetComponent<WrapDummy>().original.asteroid.OnCollisionEnter2D(other);
    	} else {
    		if (sizeClass != SizeClass.SPECIAL) {
				// Saved so the previous hitter can be restored at the end of this collision.
				lastHitBackup = lastHitBy;
			
				//si prende il player che ha colpito l'asteroide
				if (other.collider.tag == "SpikeShip" || other.collider.tag == "Shield" || other.gameObject.tag == "Ship") {
					otherPlayer = other.gameObject.GetComponent<PlayerInputCtrl>();
				}
				
				// For example, a relative speed of 20 against an impactMidRelativeVelocity of 10
				// gives 2, which becomes 4 when the asteroid is energized.
				damageMultiplier = other.relativeVelocity.magnitude / Registry.impactMidRelativeVelocity;
				damageMultiplier *= isEnergized ? 2f : 1f;
				//Ogni tipo di collisione ha effetti diversi
				//a seda di spade laser
				if (other.collider.tag == "Saber") {
					other.gameObject.PlaySound("spadaLaser/spadalaserColpo1.1", true, 0.2f);
					lastHitBy = otherPlayer.playerIntNum;
					Damage(other.gameObject.GetComponentInChildren<LightSaberCtrl>().damage * damageMultiplier);
				}
				//a punte scudi navi (non energizzati)
				else if (other.collider.tag == "SpikeShip" && !isEnergized) {
					Damage(otherPlayer.impactDamage);
				}
				//a scudi navi
				else if (other.collider.tag != "Shield" && other.gameObject.tag == "Ship") {
					other.gameObject.PlaySound("asteroide/Metalhit", true, 0.2f);
					if (owner == null)
						otherPlayer.lastHitBy = -1;
					else
						otherPlayer.lastHitBy = owner.playerIntNum;
					otherPlayer.Damage(damage * damageMultiplier);
					// When the ship dies, a disabled copy of this asteroid is stored as the killer
					// object, with its controller and wrap components removed. The copy is kept
					// across scene loads.
					if (otherPlayer.life <= 0) {
						if (isEnergized) 
							Trophies.Instance.IncrementTrophyProgression(Trophy.LookWhatComes, 1);
						
						GameObject fake = (GameObject)Instantiate (gameObject);
						fake.GetComponent<AsteroidCtrl> ().enabled = false;
						fake.SetActive(false);
						Destroy (fake.GetComponent<WrapFX> ());
						Destroy (fake.GetComponent<AsteroidCtrl> ());
						Destroy (fake.GetComponent<AdvanceSpaceWrap> ());
						Registry.lastMatchPlayersStats[otherPlayer.playerIntNum].killerGO = fake;
						DontDestroyOnLoad (Registry.lastMatchPlayersStats[otherPlayer.playerIntNum].killerGO);
					}
				}
				else if (other.collider.tag == "Shield" && other.gameObject.tag == "Ship") {
					otherPlayer.DamageEnergy(damage * damageMultiplier);
				}
				else if (other.collider.tag == "SpikeShip") {
					// Only energized asteroids reach this branch, because the earlier spike branch
					// handles the rest. The damage is the same.
					Damage(otherPlayer.impactDamage);
				}
				//a altro asteroide
				else if (other.gameObject.tag == "Asteroid") {
					other.gameObject.PlaySound( sizeClass == SizeClass.NEST ? "impatto/organicImpact" :
												sizeClass == SizeClass.SHIPWRECK ? "impatto/metalImpact" :
												"impatto/low2", 
												true, 0.2f);
					// -1 keeps Damage from crediting any player's stats for this hit.
					lastHitBy = -1;
					Damage(other.gameObject.GetComponent<AsteroidCtrl>().damage * damageMultiplier);
				} else if (other.gameObject.tag == "Alien") {
					// ai nemici alieni
					other.gameObject.PlaySound("impatto/low2", true, 0.2f);
					lastHitBy = -2; // -2 => alien ship 
					Damage(other.gameObject.GetComponent<DamageableObj>().damage * damageMultiplier);
				}
					// After every collision, an energized asteroid below the threshold speed loses
					// its energy and its owner, and its drag is reset.
					if (isEnergized) {
						if (rigidBody2D.velocity.magnitude < energizeThreshold) {
							rigidBody2D.drag = originalDrag;
							isEnergized = false;
							owner = null;
						}
					}
					if (isEnergized) {
						if (rigidBody2D.velocity.magnitude >= energizeThreshold) {
							lastHitBy = lastHitBackup;
						}
					}
			}
		}
    }

    /// <summary>
    /// Damage current asteroid by given amount
    /// </summary>
    /// <param name="damageAmount">
    /// Value that represents the amount of damage to apply,
    /// if negative then the destruction is unconditional
    /// </param>
    public void Damage(float damageAmount)
    {
		if (isDummy) {
			GetComponent<WrapDummy>().original.asteroid.Damage(damageAmount);
		} else {
			if (sizeClass != SizeClass.SPECIAL) {
				// Positive damage on an asteroid already at zero life returns here, so the
				// destruction below runs only once. Zero or negative amounts always pass this
				// check.
				if (damageAmount > 0 && life <= 0)
					return;
				life -= damageAmount;
				// Only non-negative player indices are credited, so asteroid (-1) and alien (-2)
				// hits are skipped.
				if (lastHitBy > -1) {
					Registry.lastMatchPlayersStats[lastHitBy].damageCausedToAsteroids += damageAmount;
				}
				//Viene distrutto solo se la vita e' minore o uguale a 0
				if (life <= 0) {
				#region Temporary fixes for spawning and destroying errors during gameplay
					bool shakeCamera = false;
					// EXPLOSIVE, NEST, SHIPWRECK and BIG count as destroyed for the hitter and
					// shake the camera. MEDIUM, SMALL and HUGE only play a sound. The other
					// classes do neither.
					switch (sizeClass)
					{
						case SizeClass.EXPLOSIVE:
							SoundUtils.PlaySound("explosion/explosion4.1", 0.0f, true, 0.2f, false);
							shakeCamera = true;
							
							if (lastHitBy > -1) { 
								Registry.lastMatchPlayersStats[lastHitBy].AsteroidsDestroyed += 1f;
							}
							
							// The explosion takes the asteroid's owner. Its damage comes from
							// MineCtrl when that component is present, and is 40 otherwise.
							GameObject expl = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"), this.transform.position, Quaternion.identity);
							DamageExplosion d = expl.GetComponent<DamageExplosion>();
							d.owner = owner;
							if (GetComponent<MineCtrl>() != null)
								d.damage = GetComponent<MineCtrl>().explosionDamage;
							else
								d.damage = 40.0f;
							d.type = DamageExplosion.DamageType.Life;
							d.color = Color.white;
							d.explosionFX = null;
							break;
						case SizeClass.NEST:
							SoundUtils.PlaySound("explosion/asteroidAlienSplat", 0.0f, true, 0.2f, false);
							shakeCamera = true;

							if (lastHitBy > -1) { 
								Registry.lastMatchPlayersStats[lastHitBy].AsteroidsDestroyed += 1f;
							}
							break;
						case SizeClass.SHIPWRECK:
							SoundUtils.PlaySound("explosion/metalExplosion", 0.0f, true, 0.2f, false);
							shakeCamera = true;

							if (lastHitBy > -1) { 
								Registry.lastMatchPlayersStats[lastHitBy].AsteroidsDestroyed += 1f;
							}
							break;
						case SizeClass.BIG:
							SoundUtils.PlaySound("explosion/BigAsteroidExplosion", 0.0f, true, 0.2f, false);
							shakeCamera = true;

							if (lastHitBy > -1) { 
								Registry.lastMatchPlayersStats[lastHitBy].AsteroidsDestroyed += 1f;
							}
							break;
						case SizeClass.MEDIUM:
							SoundUtils.PlaySound("explosion/explosion1.1", 0.0f, true, 0.2f, false);
							break;
						case SizeClass.SMALL:
							SoundUtils.PlaySound("explosion/asteroidExplosion1.2", 0.0f, true, 0.2f, false);
							break;
						case SizeClass.HUGE:
							SoundUtils.PlaySound("explosion/HugeAsteroidExplosion", 0.0f, true, 0.2f, false);
							break;
					}
					
					if (shakeCamera && Registry.gameCameraCtrl != null) {
						Registry.gameCameraCtrl.ExplosionEmphasys ();
						Registry.gameCameraCtrl.CameraShake (0.2f, 0.2f);
					}
				#endregion
					
					// The joint is removed before debris is spawned and the object is destroyed.
					if (GetComponent<SpringJoint2D>() != null)
						Destroy(GetComponent<SpringJoint2D>());	
						
					// Drag and energized state are reset before the debris is spawned and the
					// object is destroyed.
					rigidBody2D.drag = originalDrag;
					isEnergized = false;
					//Spawn the child asteroids
					GameUtils.SpawnDebris(transform, numChildren, children, spawnChildrenPositionOffset, spawnChildrenBypassOverlapCheck);
					// Each listed object is respawned through the spawn controller when both the
					// list and the controller exist.
					if (objectsToRespawn != null && Registry.spawnCtrl != null)
						foreach (GameObject oldAsteroid in objectsToRespawn) {
							Registry.spawnCtrl.Spawn(oldAsteroid, false, false);
						}
							

					// The owner is passed on only when the effect carries a DamageExplosion.
					if (effectOnDestroy != null) {
						GameObject effect = (GameObject)Instantiate(effectOnDestroy, this.transform.position, Quaternion.identity);
						if (owner != null && effect.GetComponent<DamageExplosion>() != null)
							effect.GetComponent<DamageExplosion>().owner = owner;
					}
					// Running tweens on this object and its children are stopped before it is
					// destroyed.
					iTween.Stop(gameObject, true);
					Destroy(gameObject);
				}
  			} //end asteroid special (non riduce die life)
		}
    }
}
