using UnityEngine;
using System;
using PathologicalGames;

/// <summary>
/// Weapon brain for AI ships, player bots and owned asteroids: picks a target from its state,
/// predicts an intercept and fires normal or special shots.
/// </summary>
public class AIWeapon : MonoBehaviour {
	public enum WeaponStates {
		HoldFire,
		FireToNearest,
		FireFirstToShips,
		FireFirstToEvade,
		FireFirstToTarget,
		FireOnlyToShips,
		FireOnlyToEvade,
		FireOnlyToTargetInSight,
		FireOnlyToTarget,
		FireOnlyToPosition
	}
	//Normalized weapon properties, no need to change them
	[Range(1f, 5f)] public float normalizedDamage = 3f;
	[Range(1f, 5f)] public float normalizedLife = 3f;
	[Range(1f, 5f)] public float normalizedCoolDown = 3f;
	//AI aiming parameters
	public float predictMaxTime = 2f;
	public float predictStepTime = 0.1f;
	public float accuracy = 0.4f;
	public float specialForNormalTreshold = 0.6f;

	public WeaponStates state;

	public GameObject shotGO;
	public GameObject barrelGO;
	
	[HideInInspector] public float currentCoolDown;
	[HideInInspector] public float damage;
	[HideInInspector] public float life;
	[HideInInspector] public float fireCoolDown;
	
	private SpriteRenderer[] sprites;
	private DamageableObj damageableObj;
	private AsteroidCtrl asteroidCtrl;
	private PlayerInputCtrl playerCtrl;
	private CannonCtrl cannonCtrl;
	private SpecialBase specialBase;
	private float specialCoolDown;
	private float specialCurrentCoolDown;

	public bool isPlayerBot;
	private bool hasSpecial;

	private AIMovement movement;

	public GameObject target;
	public Vector2 targetPosition;
	private float fireAngleRad;
	private Vector2 fireVector;
	public bool targetLocked;

	private ChallengeEventCaster challengeEventCaster;

	private float aimJamming;
	private float baseBulletMass;

	private Color bulletColor;

	private bool isBotControlled;

	public Faction faction;
	//Basic Shell Particles
	public ParticleSystem[] basicShellEmitters;
	public ParticleSystem[] specialShellEmitters;
	// Use this for initialization
	void Start () {
		//iTween.Stop is here to prevent a Unity bug during animations
		iTween.Stop (gameObject);

		damageableObj = gameObject.GetComponentInParent<DamageableObj> ();
		asteroidCtrl = gameObject.GetComponentInParent<AsteroidCtrl> ();
		playerCtrl = gameObject.GetComponentInParent<PlayerInputCtrl> ();
		movement = gameObject.GetComponentInParent<AIMovement> ();
		cannonCtrl = gameObject.GetComponent<CannonCtrl> ();
		specialBase = gameObject.GetComponent<SpecialBase>();

		isPlayerBot = playerCtrl != null;
		hasSpecial = specialBase != null;
		// True only when a player controller exists above this weapon and reports itself as a bot;
		// human-owned and alien weapons keep aimJamming at 0.
		isBotControlled = isPlayerBot && playerCtrl.isBot;

		//Setting the ships layer
		if(isBotControlled) {
			gameObject.layer = playerCtrl.gameObject.layer;
			//It makes bots less accurate. No aimJamming for Expert bots, of course ;)
			switch(Registry.botSkill) {
			case BotsSkill.Easy:
				aimJamming = 40;
        break;
			case BotsSkill.Medium:
				aimJamming = 30;
        break;
			case BotsSkill.Hard:
				aimJamming = 20;
        break;
			case BotsSkill.Madness:
				aimJamming = 0;
        break;
			}
		}

		barrelGO = gameObject.FindTaggedChild("CannonBarrel");

		damage = normalizedDamage * Registry.bulletDamageConversion;
		life = normalizedLife * Registry.bulletLifeConversion;
		// A higher normalizedCoolDown gives a shorter cooldown in seconds, e.g. 3 × a conversion
		// of 0.1 gives 0.7 s between shots.
		fireCoolDown = 1 - (normalizedCoolDown * Registry.bulletCoolDownConversion);

		//Setting the faction based on the parents
		if(damageableObj != null) {
			// Set the ship color for cannon parts
			foreach(GameObject parts in gameObject.FindTaggedChilds("Colorizable")) {
				parts.GetComponent<SpriteRenderer>().color = damageableObj.color;
			}

			switch(damageableObj.objectType) {
				case DamageableObj.ObjectTypes.Alien:
					faction = Faction.Aliens;
					break;
				case DamageableObj.ObjectTypes.Invulnerable:
				case DamageableObj.ObjectTypes.Asteroid:
					faction = Faction.None;
					break;
				case DamageableObj.ObjectTypes.Player:
					faction = Faction.Players;
					break;
				default:
					break;
			}
		} else if(isPlayerBot) {
			// Set the ship color for cannon parts
			GameUtils.ColorizeSprite(gameObject, playerCtrl.color, true);
			GameUtils.ColorizeSprite(gameObject, playerCtrl.color2, true, "Colorizable2");
			// Set faction
			faction = Faction.Players;
		}
		// Set faction for asteroids
		if(asteroidCtrl != null && asteroidCtrl.owner != null) {
			faction = Faction.Players;
		}
		
		sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();

		fireVector = new Vector2();

		//Parent inherits from ChallengeEventCaster class?
		if(transform.parent.GetComponent<ChallengeEventCaster>() != null) {
			//Savin' some stuff for cast our bullets as challenge event casters
			challengeEventCaster = transform.parent.GetComponent<ChallengeEventCaster>();
		}

		//Setting the mass of bullets (both normal and special) for aiming purpose
		baseBulletMass = shotGO.GetComponent<Rigidbody2D>().mass;

		//Initialize bullet color (faction based)
		switch(faction) {
		case Faction.None:
		case Faction.Aliens:
			bulletColor = Registry.colorAlienShots;
			break;
		case Faction.Players:
			if(playerCtrl != null) {
				bulletColor = playerCtrl.color;
			} else if(damageableObj != null && damageableObj.owner != null) {
				bulletColor = damageableObj.owner.color;
				// Adopting the owner as playerCtrl lets bullets, ally checks and LateUpdate's
				// faction check follow that owner; without an owner, LateUpdate drops a Players
				// weapon to None.
				playerCtrl = damageableObj.owner;
			} else if(asteroidCtrl != null && asteroidCtrl.owner != null) {
				bulletColor = asteroidCtrl.owner.color;
				playerCtrl = asteroidCtrl.owner;
			}
			break;
		}
	}
	
	public void UpdateData() {
		damage = normalizedDamage * Registry.bulletDamageConversion;
		life = normalizedLife * Registry.bulletLifeConversion; 
		fireCoolDown = 1 - (normalizedCoolDown * Registry.bulletCoolDownConversion);
	}

	// Use LateUpdate() to let movement set the target first for us, no matter the order of execution in the object
	void LateUpdate () {
		//Guns are sleeping, no need to compute fire if it's the case
		if(!Registry.gameSetup.isGameStarted) {
			return;
		}
		// A destroyed controller compares equal to null in Unity, so losing the owner reverts the
		// weapon to None; a live controller on a non-player weapon pulls it back into Players.
		switch(faction) {
			case Faction.Players:
			//If we become an ally of Player faction because our owner has been destroyed, but the bot goes far away, we want to become a NEW IDEA(tm)!
				if (playerCtrl == null) {
					ChangeFaction(Faction.None);
				}
				break;
			//We have to set the playerCtrl again if our owner has just been resurrected
			case Faction.None:
			case Faction.Aliens:
				if(playerCtrl != null) {
					ChangeFaction(Faction.Players, playerCtrl);
				}
				break;
		}

		if(isPlayerBot && hasSpecial) {
			// Fire reads the local copy, so it is refreshed from the special every frame.
			specialCurrentCoolDown = specialBase.specialCurrentCoolDown;
		}
		//Guns are cooling down, and ready, who knows when!
		if(currentCoolDown > 0) {
			currentCoolDown -= Time.deltaTime;
		}

		// && binds tighter than ||: non-bots need the normal cooldown ready, while player bots
		// enter when either the normal or the special cooldown is ready.
		if(!isPlayerBot && currentCoolDown <= 0 || (isPlayerBot && (currentCoolDown <= 0 || specialCurrentCoolDown <= 0))) {
			switch(state) {
			case WeaponStates.FireToNearest:
				if(movement != null) {
					movement.CleanGOList();

					//Player bots have their AIs "tuned" to the player's bullets/shots, aren't they so nice?
					if(isPlayerBot) {
						// Skips own layer, power-ups and allies; asteroids count only when smaller
						// than BIG, and every non-asteroid passes that clause.
						target = GameUtils.GetNearest(gameObject, 
							movement.goInSight.FindAll(o=> o.layer != playerCtrl.gameObject.layer
							                       && o.tag != "PowerUp"
							                       && !GameUtils.IsAlly(o, playerCtrl)
							                       && (o.tag != "Asteroid" || o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.HUGE
							    				   && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.BIG
												   && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.SOLID)));
					} else {
						//They're also somehow keen on friendly fire ;) but aliens are clever, aren't they?
						switch(faction) {
						case Faction.Aliens:
							target = GameUtils.GetNearest(gameObject, 
							                              movement.goInSight.FindAll(o=>	o.tag != "Alien"
							                                                    && o.tag != "PowerUp"
							                                                    && (o.tag != "Asteroid" || o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.HUGE
							   				                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.BIG
							                                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.SOLID)));
							break;
						case Faction.Players:
							target = GameUtils.GetNearest(gameObject, 
							                              movement.goInSight.FindAll(o=> o.layer != transform.parent.gameObject.layer
							                                                    && o.tag != "PowerUp"
							                                                    && (o.tag != "Asteroid" || o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.HUGE
							   				                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.BIG
							                                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.SOLID)));
							break;
						case Faction.None:
							target = GameUtils.GetNearest(gameObject, 
							                              movement.goInSight.FindAll(o=> o.layer != transform.parent.gameObject.layer
							                                                    && o.tag != "Alien"
							                                                    && o.tag != "PowerUp"
							                                                    && (o.tag != "Asteroid" || o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.HUGE
							   				                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.BIG
							                                                     && o.GetComponent<AsteroidCtrl>().sizeClass != AsteroidCtrl.SizeClass.SOLID)));
							break;
						default:
							break;
						}
					}
				}
				
				if(target != null) {
					Fire();
				}
				break;
			case WeaponStates.FireFirstToShips:
				if(movement != null) {
					movement.CleanGOList();
					target = GameUtils.GetNearest(gameObject, 
						movement.goInSight.FindAll(o=> o.layer != transform.parent.gameObject.layer
						                       && o.tag == "Ship"
						                       && !GameUtils.IsAlly(o, playerCtrl)));
				}
				
				if(target != null) {
					Fire();
				} else {
					if(isPlayerBot) {
						// Player bots fall back ships → FireFirstToTarget → FireToNearest; other
						// weapons go straight to nearest.
						goto case WeaponStates.FireFirstToTarget;
					} else {
						goto case WeaponStates.FireToNearest;
					}
				}
				break;
			case WeaponStates.FireFirstToEvade:
				if(movement != null) {
					if(movement.collisionAlert && movement.potentialCollider != null) {
						target = movement.potentialCollider;
					} else {
						target = null;
					}
				}
				
				if(target != null) {
					Fire();
				} else {
					goto case WeaponStates.FireToNearest;
				}
				break;
			case WeaponStates.FireFirstToTarget:
				if(movement != null) {
					// The movement target is used only if it is not a power-up and is currently in
					// sight.
					if(movement.targetGO != null && movement.targetGO.tag != "PowerUp" && movement.goInSight.Contains(movement.targetGO)) {
						target = movement.targetGO;
					} else {
						target = null;
					}
				}
				
				if(target != null) {
					Fire();
				} else {
					goto case WeaponStates.FireToNearest;
				}
				break;
			case WeaponStates.FireOnlyToShips:
				if(movement != null) {
					movement.CleanGOList();
					target = GameUtils.GetNearest(gameObject, movement.goInSight.FindAll(o=> o.tag == "Ship"));
				}
				
				if(target != null) {
					Fire();
				}
				break;
			case WeaponStates.FireOnlyToEvade:
				if(movement != null) {
					if(movement.collisionAlert && movement.potentialCollider != null) {
						target = movement.potentialCollider;
					} else {
						target = null;
					}
				}
				
				if(target != null) {
					Fire();
				}
				break;
			case WeaponStates.FireOnlyToTargetInSight:
				if(movement != null) {
					// Uses whatever target was assigned from outside; this state never picks one
					// itself.
					if(movement.goInSight.Contains(target)) {
						Fire();
					}
				} else if(target != null) {
						Fire();
					}
				break;
			case WeaponStates.FireOnlyToTarget:
				if(target != null) {
					Fire();
				}
				break;
			case WeaponStates.FireOnlyToPosition:
				// No target is needed; Fire aims at targetPosition.
				Fire();
				break;
			}
		}
	}

	/// <summary>
	/// Also recolors the parent ship and moves the root rigidbody's object to the faction's layer;
	/// None and Aliens both use the alien look.
	/// </summary>
	public void ChangeFaction(Faction newFaction, PlayerInputCtrl newPlayerCtrl = null) {
		faction = newFaction;
		playerCtrl = newPlayerCtrl;

		switch(faction) {
		case Faction.None:
		case Faction.Aliens:
			// Set color of the ship to alien color
			GameUtils.ColorizeSprite(transform.parent.gameObject, Registry.colorAlien, true);
			// Set the bullet color to alien color
			bulletColor = Registry.colorAlienShots;
			// Set the layer of the root to alien layer
			GetComponentInParent<Rigidbody2D>().gameObject.layer = LayerMask.NameToLayer("Alien");
			break;
		case Faction.Players:
			if(playerCtrl != null) {
				// Set color of the ship
				GameUtils.ColorizeSprite(transform.parent.gameObject, playerCtrl.color, true);
				// Set the bullet color to player ship color
				bulletColor = playerCtrl.color;
				// Set the layer of the root gameobject
				GetComponentInParent<Rigidbody2D>().gameObject.layer = playerCtrl.gameObject.layer;
			}
			break;
		}
		
	}
	/// <summary>
	/// Special is chosen only for player bots with a special that can afford it and is off
	/// cooldown, and either the target is a Ship or energy is above specialForNormalTreshold of max
	/// and more than twice the cost. E.g. max 100, cost 20, threshold 0.6: a non-ship target needs
	/// energy above 60.
	/// </summary>
	public void Fire () {
		//Is it worth firing special?
		bool fireSpecial = isPlayerBot && hasSpecial
							&& (target != null && target.tag =="Ship" || (playerCtrl.energy / playerCtrl.maxEnergy) > specialForNormalTreshold 
							&& cannonCtrl.specialEnergyCost * 2 < playerCtrl.energy) 
							&& playerCtrl.energy >= cannonCtrl.specialEnergyCost 
							&& specialCurrentCoolDown <= 0;
		float botLethargy = 0;
		//Bot Lethargy!
		if(isBotControlled) {
			switch(Registry.botSkill) {
			case BotsSkill.Easy:
				botLethargy = 60;
        break;
			case BotsSkill.Medium:
				botLethargy = 40;
        break;
			case BotsSkill.Hard:
				botLethargy = 20;
        break;
			case BotsSkill.Madness:
				botLethargy = 0;
        break;
			}
		}

		if(fireSpecial || currentCoolDown <= 0) {
        // Random.Range(0, 100) on ints gives 0..99, so lethargy 60 skips 60% of attempts. A
        // skipped attempt still costs a full cooldown.
        if(botLethargy > 0 && UnityEngine.Random.Range(0, 100) < botLethargy) {
				if(fireSpecial) {
					specialCurrentCoolDown = specialCoolDown;
				} else {
					currentCoolDown = isPlayerBot ? (cannonCtrl != null ? cannonCtrl.fireCoolDown : fireCoolDown) : fireCoolDown;
				}
				return;
			}
			// No prediction here, so a shot at a position always locks.
			if(state == WeaponStates.FireOnlyToPosition) {
				//Shooting to a given position, we don't need prediction here
				targetLocked = true;
				fireAngleRad = MathUtils.GetAngleRad((Vector2) transform.position, targetPosition);
				fireVector.x = Mathf.Cos (fireAngleRad) * shotGO.GetComponent<BulletCtrl>().speed;
				fireVector.y = Mathf.Sin (fireAngleRad) * shotGO.GetComponent<BulletCtrl>().speed;
			} else {
				//Shooting to a target, we have to predict its position to fire correctly
				targetLocked = false;
				//Set values for specials/normal different shots, mass impacts on speed due to velocity calculation
				float bulletSpeed = fireSpecial ? specialBase.specialBulletSpeed : shotGO.GetComponent<BulletCtrl>().speed;
				float bulletMass = fireSpecial ? specialBase.specialBulletMass : baseBulletMass;
				// Overwrites the inspector value each shot. E.g. mass 1 and speed 20 give 0.3 s,
				// so with predictMaxTime 2 the loop samples t = 0, 0.3 … 1.8 (7 steps).
				predictStepTime = 6 * bulletMass / bulletSpeed;
                                    
				float t = 0;
				// Ends locked when the predicted bullet lands within accuracy of the predicted
				// target. It ends unlocked when something else is in the way or time runs out;
				// then nothing fires and the cooldown is untouched, so the search repeats next
				// frame.
				while(t < predictMaxTime) {
					//We compute fireAngle to predicted position and fireVector that gives us the direction
					fireAngleRad = MathUtils.GetAngleRad((Vector2) transform.position, GameUtils.PredictPosition(target, t));
					fireVector.x = Mathf.Cos (fireAngleRad) * bulletSpeed;
					fireVector.y = Mathf.Sin (fireAngleRad) * bulletSpeed;

					//Some magic numbers that I hope to be right in all situations (a velocity:=space conversion)
					if(fireSpecial) {
						// E.g. mass 1 with fixedDeltaTime 0.02 divides the vector by 50 before
						// predicting positions.
						fireVector /= (specialBase.specialBulletMass / Time.fixedDeltaTime);
					} else {
						fireVector /= (baseBulletMass / Time.fixedDeltaTime);
					}

					//We found the way!
					if(Vector2.Distance(GameUtils.PredictPosition((Vector2) transform.position, fireVector, t), 
					                    GameUtils.PredictPosition(target, t)) < accuracy) {
						targetLocked = true;
						break;
					 }

					//We also instantly break the prediction if there's something between our position and target future position
					//Raycasting is prohibited here, because raycast has no radius from predicted point to predicted point,
					//Bullet has, and so they may miss each other
					Collider2D obstacle = Physics2D.OverlapPoint(GameUtils.PredictPosition((Vector2) transform.position, fireVector, t), gameObject.layer);
					// Hitting the target itself does not stop the search.
					if(obstacle != null && obstacle.gameObject != target) {
						break;
					}
					t += predictStepTime;
				}
			}
			//If we set the position somewhere
			if(targetLocked) {
				//Now we rotate the cannon barrel toward our direction, using an annoying amount of equations
				transform.rotation = Quaternion.Euler(Vector3.forward * ((fireAngleRad - Mathf.PI / 2) * Mathf.Rad2Deg 
				                                                         + UnityEngine.Random.Range(-aimJamming, aimJamming)));
				//Shooty shooty! Hey, shouldn't we reload first?!
				if(fireSpecial && specialShellEmitters != null) {
					foreach(ParticleSystem shell in specialShellEmitters) {
						shell.Emit (1);
					}
				} else if (basicShellEmitters != null) {
					foreach(ParticleSystem shell in basicShellEmitters) {
						shell.Emit (1);
					}
				}

				if(fireSpecial) {
					specialBase.AIFire ();
				} else {
					// Needs a pool registered under the prefab's name.
					GameObject clonedGo = PoolManager.Pools[shotGO.name].Spawn(shotGO.name, transform.position, transform.rotation).gameObject;
					//Spawning bullets with challenge data if any
					if(challengeEventCaster != null) {
						clonedGo.AddComponent<ChallengeEventCaster>();
						// Bullets report challenge events as the parent's ID plus "_bullet".
						clonedGo.GetComponent<ChallengeEventCaster>().ID = challengeEventCaster.ID + "_bullet";
						clonedGo.GetComponent<ChallengeEventCaster>().Init();
					}
					//Every AI bullet has custom color
					if(isPlayerBot) {
						clonedGo.layer = playerCtrl.gameObject.layer;
						clonedGo.tag = "Bullet";
						clonedGo.GetComponent<SpriteRenderer>().color = bulletColor;
						clonedGo.GetComponent<BulletCtrl>().owner = playerCtrl;
					} else if(damageableObj != null) {
						switch(damageableObj.objectType) {
							case DamageableObj.ObjectTypes.Alien:
								clonedGo.layer = LayerMask.NameToLayer("AlienBullet");
								clonedGo.GetComponent<SpriteRenderer>().color = bulletColor;
								clonedGo.GetComponent<BulletCtrl>().owner = null;
								break;
							case DamageableObj.ObjectTypes.Player:
								// A Player-type object without an owner shoots on the alien bullet
								// layer.
								clonedGo.layer = damageableObj.owner != null ? damageableObj.owner.gameObject.layer : LayerMask.NameToLayer("AlienBullet");
								clonedGo.GetComponent<SpriteRenderer>().color = bulletColor;
								clonedGo.GetComponent<BulletCtrl>().owner = damageableObj.owner;
								break;
							default:
								break;
						}
					} else {
						switch(faction) {
						case Faction.None:
						case Faction.Aliens:
							clonedGo.layer = LayerMask.NameToLayer("AlienBullet");
							clonedGo.GetComponent<SpriteRenderer>().color = bulletColor;
							clonedGo.GetComponent<BulletCtrl>().owner = null;
							break;
						case Faction.Players:
							clonedGo.layer = playerCtrl.gameObject.layer;
							clonedGo.GetComponent<SpriteRenderer>().color = bulletColor;
							clonedGo.GetComponent<BulletCtrl>().owner = playerCtrl;
							break;
						}
					}
					//Bullet properties setup and recoil
					clonedGo.GetComponent<BulletCtrl>().damage = damage;
					clonedGo.GetComponent<BulletCtrl>().life = life;
					//iTween recoild
					currentCoolDown = isPlayerBot ? (cannonCtrl != null ? cannonCtrl.fireCoolDown : fireCoolDown) : fireCoolDown;
					barrelGO.PlaySound("colpoBase/colpoBase1.1", true, 0.3f);

					foreach(SpriteRenderer sprite in sprites) {
						if(sprite.gameObject.activeSelf && sprite.isVisible) {
							// The recoil ends 0.1 s before the cooldown does, e.g. 0.6 s for a 0.7
							// s cooldown.
							iTween.PunchPosition(sprite.gameObject, Vector2.up * 0.3f, fireCoolDown - 0.1f);
						}
					}
				}
			}
		}
		
	}
}
