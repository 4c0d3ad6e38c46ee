/*
 * A charge-and-release beam weapon run by a three-state machine in Update. Idle moves to Charging
 * when SpecialFire is held with enough energy. Charging drains energy each frame and counts
 * chargeCurrentTime up to chargeMaxTime. Releasing after chargeMinTime calls Fire, which turns
 * laserPower into the beam's target size, flare brightness and duration. Firing linecasts each
 * frame, damages what it hits and eases the beam, then returns to Idle once the beam has faded.
 * Start reads tuning values and builds the layer mask that the linecast uses.
 */
using UnityEngine;

public class LaserCtrl : SpecialBase {
	public enum LaserStates
	{
		Idle,
		Charging,			
		Firing
	}
	public GameObject chargeFX;
	public GameObject readyGO;
	public GameObject laserBase;
	public GameObject laserEnd;
	public LaserStates state;
	public float chargeMinTime;
	public float chargeMaxTime;
	public float pulseMaxSize;

	public LaserFX laser;

	float chargeCurrentTime;
	float readyFXScale;
	/// <summary>
	/// Ratio of charge time to the maximum: with chargeMaxTime 2 and 1 s charged it is 0.5.
	/// Charging adds a whole frame after the last check against the maximum, so the ratio can end
	/// slightly above 1.
	/// </summary>
	float laserPower { get { return chargeCurrentTime / chargeMaxTime; } }
	
	public float damage;
	
	public LensFlare lensFlare;
	
	Ray2D ray;
	RaycastHit2D hit;
	int mask;
	Vector3 laserImpactPosition;
	float targetLaserSize;
	float laserDurationTime;

	AudioSource chargeSFX;
	
	public override void Fire()
	{
        state = LaserStates.Firing;	
		laserBase.SetActive(true);
		laserEnd.SetActive(true);
		laser.gameObject.SetActive(true);
		// The beam starts at size 0 (set below) and eases toward this target in Firing. A charge
		// of 0.5 gives a target of 0.25 and a duration of 0.75 s.
		targetLaserSize = 0.5F * laserPower;
		lensFlare.brightness = 0.4F * laserPower;
		lensFlare.gameObject.SetActive(true);
		laser.laserSize = 0F;
		laser.startColor = playerInputCtrl.color;
		laser.endColor = playerInputCtrl.color;
		laser.innerStartColor = playerInputCtrl.color2;
		laser.innerEndColor = playerInputCtrl.color2;
		lensFlare.color = playerInputCtrl.color;
		laserDurationTime = laserPower * 1.5F;
		// Stops the charging loop so that only the fire sound plays.
		chargeSFX.Stop();
		gameObject.PlaySound("laser/fire");
	}

	void Start () {
		// Tuning values replace any values set in the inspector.
		chargeMinTime = Registry.tuningDB["Laser"]["chargeMinTime"];
		chargeMaxTime = Registry.tuningDB["Laser"]["chargeMaxTime"];
		damage = Registry.tuningDB["Laser"]["damage"];

		state = LaserStates.Idle;
		if (Registry.isCompetitiveMatch)
		{
			if (Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch && !Registry.friendlyFire)
			{
				// In team deathmatch without friendly fire, the mask collects this object's layer
				// and each teammate's P0<id> layer and is then inverted, so the beam passes
				// through all of them. The id equal to playerIntNum + 1 is skipped because the own
				// layer is already in the mask, and & 31 keeps each shift within an int's 32 bits.
				mask = 1 << gameObject.layer;
				foreach (int pId in ( (playerInputCtrl.teamID == Structures.TeamEnum.Orange) ? Registry.tournament.team1 : Registry.tournament.team2 ))
				{
					if (pId != playerInputCtrl.playerIntNum + 1)
					{
						mask |= 1 << (LayerMask.NameToLayer("P0" + pId) & 31);
					}
				}

				mask = ~mask;
			} else
			{
				// In other competitive modes only this object's own layer is excluded.
				mask = ~(1 << gameObject.layer); 
			}
		} else
		{
			// Outside competitive matches the linecast ignores every collider on layers P01 to
			// P04.
			mask = ~( 1 << LayerMask.NameToLayer("P01") | 1 << LayerMask.NameToLayer("P02") | 1 << LayerMask.NameToLayer("P03") | 1 << LayerMask.NameToLayer("P04") );
		}
		GetComponentInChildren<Light>().color = cannonCtrl.playerInputCtrl.color;
		chargeFX.SetActive(false);
		readyGO.GetComponent<Renderer>().enabled = false;
		laserBase.SetActive(false);
		laserEnd.SetActive(false);
		laser.gameObject.SetActive(false);
		lensFlare.gameObject.SetActive(false);

		// The looping AudioSource is cached and stopped at once, so it stays ready for Play when a
		// charge begins.
		chargeSFX = gameObject.PlaySound("laser/charge",loop:true).GetComponent<AudioSource>();
		chargeSFX.Stop();
	}
	
	// Update is called once per frame
	void Update () {
	    // Before the game starts, or while the special is unavailable, the state machine stays
	    // frozen in its current state.
	    if (!Registry.gameSetup.isGameStarted || !playerInputCtrl.specialShotAvailable)
	        return;

		// The normal cannon can fire only while the laser is Idle.
		cannonCtrl.canFire = (state == LaserStates.Idle);
		switch (state) {
		case LaserStates.Idle:
		    // Starting a charge needs energy above a fraction of the maximum: with maxEnergy 100
		    // and energyTreshold 0.3, energy must exceed 30. This frame's cost is deducted and
		    // added to the match stats.
		    if (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) &&
		        playerInputCtrl.energy > playerInputCtrl.maxEnergy*playerInputCtrl.energyTreshold)
                {
					Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost * Time.deltaTime;
					playerInputCtrl.energy -= cannonCtrl.specialEnergyCost*Time.deltaTime;
					chargeCurrentTime = 0;
					state = LaserStates.Charging;	
					chargeSFX.pitch = 1;
					chargeSFX.Play();
			}				
				break;
			
		case LaserStates.Charging: 
		    // Keeping a charge needs only enough energy for this frame's cost, a lower bar than
		    // starting one.
		    if (playerInputCtrl.player.GetButton(GamePadAction.Gameplay.Button.SpecialFire) && playerInputCtrl.energy > cannonCtrl.specialEnergyCost*Time.deltaTime)
		    {
		        // Once the maximum is reached, energy stops draining and the charge time stops
		        // counting.
		        if (chargeCurrentTime < chargeMaxTime)
		        {
					Registry.lastMatchPlayersStats[playerInputCtrl.playerIntNum].energyUsedForSpecial += cannonCtrl.specialEnergyCost * Time.deltaTime;
					playerInputCtrl.energy -= cannonCtrl.specialEnergyCost*Time.deltaTime;
					chargeCurrentTime += Time.deltaTime;
		            if (!chargeFX.activeSelf)
		            {
		                chargeFX.SetActive(true);
		            }
					chargeSFX.pitch += 0.01f;

					// The ready indicator appears after the minimum time. Its scale is
					// pulseMaxSize times the charge ratio: pulseMaxSize 2 at ratio 0.6 gives 1.2.
					if (chargeCurrentTime > chargeMinTime)
					{	
						readyGO.GetComponent<Renderer>().enabled = true;
						readyFXScale = pulseMaxSize * (chargeCurrentTime / chargeMaxTime);
						readyGO.transform.localScale = new Vector3(readyFXScale, readyFXScale, readyFXScale);
					}
				} else
				{
					// chargeFX is switched off inside this block, so the max-reach sound plays
					// only once per charge.
					if (chargeFX.activeInHierarchy)
					{
						chargeFX.SetActive(false);
						chargeSFX.Stop();
					    gameObject.PlaySound("laser/maxReach");
					}
					// While held at full charge, the indicator pulses by ±0.1 around pulseMaxSize.
					readyFXScale = pulseMaxSize + Mathf.Sin(Time.time * 3.0f) * 0.1f;
					readyGO.transform.localScale = new Vector3(readyFXScale, readyFXScale, readyFXScale);
		            playerInputCtrl.canRechargeEnergy = false;
				}

			} else
			{
				chargeFX.SetActive(false);
				chargeSFX.Stop();
		        // Releasing the button, or running out of energy, fires only after the minimum
		        // time. Otherwise the charge is dropped without refunding the energy spent.
		        if (chargeCurrentTime > chargeMinTime)
		        {
		            playerInputCtrl.canRechargeEnergy = false;
					Fire();
				} else
				{
					state = LaserStates.Idle;
		            playerInputCtrl.canRechargeEnergy = true;
				}
			}
			break;
			
		case LaserStates.Firing:
			// The beam reaches at most 20 units along the object's facing.
			laserImpactPosition = transform.position + (Vector3)MathUtils.RotationToVector2(transform.rotation) * 20F;
			hit = Physics2D.Linecast(transform.position, laserImpactPosition, mask);

			// A zero hit point counts as no hit, so the beam ends at its full-length point.
			if(hit.point != Vector2.zero)
			{
				laserImpactPosition = hit.point;
								
				// Damage per frame is damage × deltaTime × laserPower: damage 10 at power 0.5
				// gives 5 per second. Power-ups explode outright and bullets are only flagged.
				// Shields and spike ships pass the damage to their parent's PlayerInputCtrl. Other
				// tags stop the beam but take nothing.
				if(hit.collider.gameObject.tag == "Asteroid")
				{
					hit.collider.gameObject.GetComponent<AsteroidCtrl>().lastHitBy = playerInputCtrl.playerIntNum;
					hit.collider.gameObject.GetComponent<AsteroidCtrl>().Damage(damage * Time.deltaTime * laserPower);

				} else if(hit.collider.gameObject.tag == "Ship")
				{
					hit.collider.gameObject.GetComponent<PlayerInputCtrl>().lastHitBy = playerInputCtrl.playerIntNum;
					hit.collider.gameObject.GetComponent<PlayerInputCtrl>().Damage(damage * Time.deltaTime * laserPower);
				}
				else if(hit.collider.tag == "Shield" || hit.collider.tag == "SpikeShip")
				{
					hit.collider.transform.parent.GetComponent<PlayerInputCtrl>().lastHitBy = playerInputCtrl.playerIntNum;
					hit.collider.transform.parent.GetComponent<PlayerInputCtrl>().Damage(damage * Time.deltaTime * laserPower);
				}
				else if(hit.collider.gameObject.tag == "PowerUp")
				{
					hit.collider.gameObject.GetComponent<GenericPowerUp>().lastHitBy = playerInputCtrl.playerIntNum;
					hit.collider.gameObject.GetComponent<GenericPowerUp>().Explode(true);
				}
				else if(hit.collider.gameObject.tag == "Alien")
				{
					hit.collider.gameObject.GetComponent<DamageableObj>().lastHitBy = playerInputCtrl.playerIntNum;
					hit.collider.gameObject.GetComponent<DamageableObj>().Damage(damage * Time.deltaTime * laserPower);
				} else if (hit.collider.gameObject.tag == "Bullet")
				{
					hit.collider.gameObject.GetComponent<BulletCtrl>().isDestroying = true;
				}
			}
			
			// The origin follows the barrel each frame, so the beam tracks the aim while firing.
			laser.origin.position = cannonCtrl.barrelGO.transform.position;			
			laser.destination.position = laserImpactPosition;

			// Each frame closes deltaTime/0.3 of the gap to the target. At 60 fps that is 1/18,
			// about 5.6%.
			laser.laserSize += ( targetLaserSize - laser.laserSize ) / ( .3f / Time.deltaTime );
			laserDurationTime -= Time.deltaTime;
			laserBase.transform.localScale = Vector3.one * (1.5f * laser.laserSize);
			// The end cap is sized from laser.startSizeTemp, not from laserSize.
			laserEnd.transform.localScale = Vector3.one * (1.5f * laser.startSizeTemp);
			laserEnd.transform.position = laserImpactPosition;
			
			lensFlare.brightness = laser.laserSize;
			if(Application.platform == RuntimePlatform.XboxOne)
			{
				// Full size 0.5 gives intensity 5, and size 0.12 gives ceil(1.2) = 2, cast to
				// RumbleIntensity.
				int vibrationIntensity = Mathf.CeilToInt(laser.laserSize / 0.5f * 5); // because normal laser width = 0.5
				Registry.controllerCtrl.PulseTrigger_XB1(playerInputCtrl.playerNumber, ControllerCtrl.TriggerName_XB1.LeftTrigger, (ControllerCtrl.RumbleIntensity)vibrationIntensity, 0.05f);
			}
			// When the duration runs out, the target drops to 0 and the beam eases shut. The state
			// resets only once the size falls below 0.01, so the fade adds time beyond
			// laserDurationTime.
			if ( laserDurationTime <= 0f )
				targetLaserSize = 0;
			if ( laserDurationTime <= 0f && laser.laserSize < 0.01f )
			{
				chargeFX.SetActive(false);
				readyGO.GetComponent<Renderer>().enabled = false;
				laserBase.SetActive(false);
				laserEnd.SetActive(false);
				laser.gameObject.SetActive(false);
				lensFlare.gameObject.SetActive(false);
				
				// Energy recharge, blocked while charged or firing, is turned back on only here.
				playerInputCtrl.canRechargeEnergy = true;
				state = LaserStates.Idle;
			}
			
			break;
		}
	}
}
