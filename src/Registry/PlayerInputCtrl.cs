/*
 * Runs one player ship in a Unity 2D arena. Awake loads this ship's tuning from Registry.tuningDB,
 * looked up by the object's name, and Init turns it into physics and gameplay values, finds tagged
 * children, and colors the ship by its P01–P04 layer. Each frame, Update reads the Rewired player
 * and applies thrust, rotation, a speed cap, firing and cannon aim, then spends or recharges one
 * energy pool shared by turbo and shield. Damage and DamageEnergy take every hit: they send hits
 * to energy while the shield is up, record stats in Registry, and on death credit kills and
 * bounties before respawning or destroying the ship. Init must run before Start, because Start and
 * Update use objects that Init creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class PlayerInputCtrl : MonoBehaviour {
	public ISWBPlayer playerNumber;
	public int playerIntNum;
	private Vector3 lastPosition;
	[HideInInspector]public float speedMultiplier = 500.0f;
	[HideInInspector]public float maxVelocity = 4.0f;
	/// <summary>
	/// Added to maxVelocity before the turbo multiplier when Update caps speed, so other code can
	/// raise or lower the cap without touching the tuned value.
	/// </summary>
	[HideInInspector]public float maxVelocityMod = 0;
	public float life=100.0f;
	[HideInInspector]public float maxLife=100.0f;
	/// <summary>
	/// Base collision damage this ship deals; the impactDamage property triples it while turbo is
	/// on.
	/// </summary>
	public float _impactDamage = 5;
	/// <summary>
	/// turboActive and shieldActive are written each frame by CheckTurbo and CheckShield.
	/// bypassShieldControl stops CheckShield from changing shieldActive. requestTurbo is the turbo
	/// input used for bots.
	/// </summary>
	public bool turboActive,shieldActive,bypassShieldControl,requestTurbo;
	public float energy=100.0f;
	[HideInInspector]public float maxEnergy=100.0f;
	public float energyRechargeRatio=10.0f;
	[HideInInspector]public float turboMultiplier=2.0f;
	public bool shieldAvailable = true,turboAvailable = true,basicShotAvailable = true,specialShotAvailable = true,thrustAvailable=true;
	[Range(0,1)]public float energyTreshold=0.25f; //above this value you can activate, if already activated you can use it all until you have energy
	public List<GameObject> debris;
	public int numDebris=6;
	public float spawnDebrisPositionOffset=0.2f;
	public GameObject effectOnDestroy;
	public GameObject effectOnSuicide;
	public GameObject effectOnBounty;
	private float shipAngle;
	private float cannonAngle;
	public float shieldCost=20.0f;
    public float turboCost = 20.0f;
    private float shieldActiveAlpha = 0.35f;
    private float shieldEffectAlpha = 1.0f;
    /// <summary>
    /// Reset to false before CheckTurbo and CheckShield each frame, and set to true by either when
    /// it spends energy; recharge runs only if it is still false.
    /// </summary>
    public bool isEnergyUsed;
	public Color color;
	public Color color2;
	[Range(1,5)]public float normalizedMaxVelocity = 3;
	[Range(1,5)]public float normalizedAcceleration = 3;
	[Range(1,5)]public float normalizedMass = 3;
	[Range(1,5)]public float normalizedMaxLife = 3;
	[Range(1,5)]public float normalizedMaxEnergy = 3;
	[Range(1,5)]public float normalizedTurboMultiplier = 3;
	private GameObject cannonGO;
	private GameObject shieldGO;
	public GameObject spikeGO;
	private List<ParticleSystem> turboParticles;
	private List<ParticleSystem> trailParticles;
	public CannonCtrl cannonCtrl;
	public GUI_PlayerStat playerStat;
	private float currentFlashTime;
	private Color flashColor;
	/// <summary>
	/// Source of the last hit: 0–3 is a player index, -1 asteroids, -2 aliens and -3 an explosion,
	/// as the stats and analytics branches in Damage read it.
	/// </summary>
	public int lastHitBy=-1;
	/// <summary>
	/// Number of bounties placed on this ship; Start counts them and the killer collects them in
	/// Damage.
	/// </summary>
	public int bountyOn=0;
	public bool canRechargeEnergy=true;
	private GameObject shieldGOSprite;
	private Color shieldColor;
	private float shieldAlphaTarget;
	private float shieldOffAlpha;
	public GameObject shieldFX;
	/// <summary>
	/// Counts how long the suicide button combination has been held; it resets to zero as soon as
	/// any of the buttons is released.
	/// </summary>
	private float autodestructionTime;	
	private float autodestructionMaxTime=0.2f;
	public List<GameObject> orbitingObjs;
	private SpriteRenderer spriteRenderer;
	public DamageText damageText;
	public WrapFX wrapFX;
	private List<LensFlare> turboFlares;
	public Structures.TeamEnum teamID;
	public DriveType driveType;
    public bool isBot;

    //cache
    public Rigidbody2D rigidbody2D;
	public Player player;
	private SpriteFlashing spriteFlashing;
	public MousePointerCtrl mousePointer;
	//properties	
	public float impactDamage {
		get {
			// Example: with _impactDamage 5 a ramming hit deals 5, or 15 while turbo is active.
			return _impactDamage * (turboActive ? 3 : 1);
		}
	}
    private void Awake()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // Instantiated prefabs get "(Clone)" appended to their name, so the part before it is used
        // as the tuningDB key.
        var shipName = name.Split(new string[] { "(Clone)" }, System.StringSplitOptions.None)[0];
        var shipData = Registry.tuningDB[shipName];
        normalizedMaxVelocity = shipData["normalizedMaxVelocity"];
        normalizedAcceleration = shipData["normalizedAcceleration"];
        normalizedMass = shipData["normalizedMass"];
        normalizedMaxLife = shipData["normalizedMaxLife"];
        normalizedMaxEnergy = shipData["normalizedMaxEnergy"];
        normalizedTurboMultiplier = shipData["normalizedTurboMultiplier"];
        shieldCost = shipData["shieldCost"];
        turboCost = shipData["turboCost"];
        energyRechargeRatio = shipData["energyRechargeRatio"];
        _impactDamage = shipData["_impactDamage"];
        // Cached here because Init sets its mass and Update reads and writes its velocity each
        // frame.
        rigidbody2D = transform.GetComponent<Rigidbody2D>();
        spriteFlashing = GetComponent<SpriteFlashing>();
    }

    /// <summary>
    /// Must run after Awake, because it converts the normalized values Awake loaded. It also has to
    /// run before Start, which activates the playerStat created here.
    /// </summary>
    public void Init(){
		cannonGO = gameObject.FindTaggedChild("Cannon");
		shieldGO = gameObject.FindTaggedChild("Shield");
		shieldGOSprite = shieldGO.GetComponentInChildren<SpriteRenderer>().gameObject;
		spikeGO = gameObject.FindTaggedChild("SpikeShip");
		damageText = gameObject.AddComponent<DamageText>();
		wrapFX = gameObject.AddComponent<WrapFX>();
		orbitingObjs = new List<GameObject>();
		turboParticles = new List<ParticleSystem>();
		turboFlares = new List<LensFlare>();
		// Each Thrust child is expected to have a Turbo child; its particle systems play while
		// turbo is on. A Flare under Turbo is optional and is added only when found.
		foreach (var item in gameObject.FindTaggedChilds("Thrust")) {
			turboParticles.AddRange(item.FindTaggedChild("Turbo").GetComponentsInChildren<ParticleSystem>());
			if(item.FindTaggedChild("Turbo").FindTaggedChild("Flare") != null){
				turboFlares.Add(item.FindTaggedChild("Turbo").FindTaggedChild ("Flare").GetComponentInChildren<LensFlare>());
			}
		}
		trailParticles = new List<ParticleSystem>();
		foreach (var item in gameObject.FindTaggedChilds("Trail")) {
			// Creates a trail effect under each Trail child and keeps its particle systems so they
			// can be tinted with the player color below.
			GameObject trail = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/ShipTrail"),item.transform.position,Quaternion.identity);
			trail.transform.parent = item.transform;
			trailParticles.AddRange(trail.GetComponentsInChildren<ParticleSystem>());
		}

		var globalData = Registry.tuningDB["ShipConversion"];
		maxVelocity = normalizedMaxVelocity * globalData["maxVelocityConversion"];
        speedMultiplier = normalizedAcceleration*globalData["accelerationConversion"];
		rigidbody2D.mass = normalizedMass*globalData["massConversion"];
		// Example: with normalizedMaxLife 3 and a conversion of 40, maxLife is 120, times
		// Registry.lifeMultiplier unless the tournament is a Challenge.
		maxLife = normalizedMaxLife*globalData["maxLifeConversion"]*(Registry.tournament.winType==Structures.WinType.Challenge?1:Registry.lifeMultiplier);
		maxEnergy = normalizedMaxEnergy*globalData["maxEnergyConversion"];
        // The 1.0 base means the turbo multiplier never drops below 1. Example: a normalized value
        // of 3 with a conversion of 0.5 gives 2.5x.
        turboMultiplier = 1.0f + normalizedTurboMultiplier * globalData["turboMultiplierConversion"];

        // Bots get less life on Easy (60%) and Medium (80%). Example: 120 becomes 72 or 96; any
        // other skill keeps full life.
        if (isBot)
        {
            switch (Registry.botSkill)
            {
                case BotsSkill.Easy:
                    maxLife = maxLife * 0.6f;
                    break;
                case BotsSkill.Medium:
                    maxLife = maxLife * 0.8f;
                    break;
            }
        }

        // Life and energy start full only after every scaling above has been applied.
        life=maxLife;
		energy=maxEnergy;
		canRechargeEnergy=true;
		
		//here we init and position the stats UI
		playerStat = (GameObject.Instantiate(CacheUtils.GetGameObject("UI/PlayerStat")) as GameObject).GetComponent<GUI_PlayerStat>();
		playerStat.targetPlayer = this;

		if(cannonGO != null){
			cannonCtrl = cannonGO.GetComponent<CannonCtrl>();
		}

		lastPosition = transform.position;
		// The layer decides player number and colors; the four checks are independent, so a layer
		// matching none leaves playerNumber and the colors as they were.
		if(gameObject.layer == LayerMask.NameToLayer("P01")){
			playerNumber = ISWBPlayer.P01;
			color = Registry.color01;
			color2 = Registry.color01_2;
		}
		if(gameObject.layer == LayerMask.NameToLayer("P02")){
			playerNumber = ISWBPlayer.P02;
			color = Registry.color02;
			color2 = Registry.color02_2;
		}
		if(gameObject.layer == LayerMask.NameToLayer("P03")){
			playerNumber = ISWBPlayer.P03;
			color = Registry.color03;
			color2 = Registry.color03_2;
		}
		if(gameObject.layer == LayerMask.NameToLayer("P04")){
			playerNumber = ISWBPlayer.P04;
			color = Registry.color04;
			color2 = Registry.color04_2;
		}
		// Takes the digit at index 2 of the enum name. Example: P03 gives '3', so playerIntNum is
		// 2, a zero-based index into the Registry stat arrays.
		playerIntNum = int.Parse(playerNumber.ToString()[2].ToString())-1;
		
		// Spike and shield colliders share the ship's layer so collisions between them follow the
		// same layer rules as the ship itself.
		spikeGO.layer = gameObject.layer;
		shieldGO.layer = gameObject.layer;
		
		shieldColor = color;
		// The shield sprite starts at the off alpha and fades toward shieldAlphaTarget in Update.
		shieldColor.a = shieldOffAlpha;
		shieldAlphaTarget = shieldActiveAlpha;
		shieldGOSprite.GetComponentInChildren<SpriteRenderer>().color = shieldColor;
		foreach (var item in shieldGO.GetComponentsInChildren<ParticleSystem>()) {
			item.startColor = color;
		}
		foreach (var item in trailParticles) {
			// Trail particles reuse the player color with the 0.01f value passed to
			// GameUtils.CloneColor.
			item.startColor = GameUtils.CloneColor(color,0.01f);
		}
		foreach (var item in turboFlares) {
			item.enabled = false;
		}

		GameUtils.ColorizeSprite(gameObject,color,true,"Colorizable");
		GameUtils.ColorizeSprite(gameObject,color2,true,"Colorizable2");
    }
    
    /// <summary>
    /// Called on a dying ship during a Gladiator death, before it is destroyed. It refills life and
    /// energy, finds a new position away from the other in-game ships, and asks gameSetup to place
    /// the ship for this player index again.
    /// </summary>
    public void Respawn(){
		life = maxLife;
		energy=maxEnergy;
		//reallocate the player on a clean place
		List<Vector2> otherPositions = new List<Vector2>();
		// All non-null in-game players are gathered, including this one, and passed with 2.5f to
		// RandomOnScreen to pick the new spot.
		foreach (var item in Registry.gameSetup.inGamePlayers) {
			if(item != null){
				otherPositions.Add(item.transform.position);
			}
		}
		var randomPos = CustomExtensions.RandomOnScreen(Camera.main,otherPositions,2.5f);
		transform.position = randomPos;
		// The player's spawn point object is moved to the same spot, so placing the ship and
		// showing the arrival effect use the new position.
		GameObject.Find("SpawnPoint_Player"+(playerIntNum+1)).transform.position = randomPos;
		
		//if random modifier is active we generate a new combination

		if(Registry.tournament.randomRespawn){
			Registry.playerShips[playerIntNum].hullType = Structures.GetRandomAvailableHull();
			if(!isBot)
				Registry.playerShips[playerIntNum].cannonType = Structures.GetRandomAvailableCannon();
			else
				Registry.playerShips[playerIntNum].cannonType = Structures.GetRandomAvailableCannonForBots();
		}
		
        //we re instantiate the ship from the proper database
		Registry.gameSetup.PlaceShip(playerIntNum);
		
		// Renames the dying object so it no longer carries its old name during the rest of the
		// frame, before Destroy takes effect.
		name = "DeathPlayer_"+(playerIntNum+1);
        Registry.gameSetup.ShipArrivalFX(playerIntNum);
		
		//pecial rules: GLADIATOR
		if(Registry.tournament.matchs>0){
			playerStat.ShowLifeLeft(Registry.tournament.playerMatchStats[playerIntNum].lifeLeft);
		}
	}


	/// <summary>
	/// Activates the stats UI created in Init, counts bounties from the last match, and applies
	/// team balancing and the Gladiator lives display.
	/// </summary>
	private void Start () {
		playerStat.gameObject.SetActive(true);
		if(Registry.useBounty){
			// Checks the four last-match stat slots, skipping nulls; each one whose bountedPlayer
			// is this player adds one bounty.
			for (int i = 0; i < 4; i++) {
				if(Registry.lastMatchPlayersStats[i]!=null && Registry.lastMatchPlayersStats[i].bountedPlayer == playerIntNum){
					bountyOn+=1;
				}
			}
			playerStat.ShowBounties(bountyOn);
		}
		
		//in game spawned bots in team mode needs to be balanced!
		if(Registry.tournament.gameMode == Structures.GameMode.TeamDeathMatch){

			BalanceTeam();
		}
		
		//pecial rules: GLADIATOR
		if(Registry.tournament.winType == Structures.WinType.Gladiator && Registry.tournament.matchs>0){
			playerStat.ShowLifeLeft(Registry.tournament.playerMatchStats[playerIntNum].lifeLeft);
		}
	}

	/// <summary>
	/// Spawns two pods owned by this ship for each unit teamBalance returns for its team. Example:
	/// a balance of 2 makes 4 pods.
	/// </summary>
	void BalanceTeam(){
		for (int i = 0; i < Registry.tournament.teamBalance(teamID); i++) {
			for (int j = 0; j < 2; j++) {
				DamageableObj pod = ((GameObject)Instantiate(CacheUtils.GetGameObject("Props/Pod"),transform.position,Quaternion.identity)).GetComponent<DamageableObj>();
				pod.owner = this;
			}
		}
	}



    private void Update()
    {

		//piece of code for keyboard support for windows
		if(player==null){
			// The Rewired player is fetched lazily on the first frame and cached; the enum value
			// minus one is used as the Rewired player id.
			player = ReInput.players.GetPlayer((int)playerNumber-1);
		}
		// Player 1 with no joystick, and not a bot, uses the scene's MousePointer for aiming and
		// Classic steering. It is looked up once and linked back to this ship.
		if(mousePointer==null && player.controllers.joystickCount==0 && playerNumber==ISWBPlayer.P01 && !isBot){
			mousePointer = GameObject.Find("MousePointer").GetComponent<MousePointerCtrl>();
			mousePointer.playerInput = this;
		}

		// A dead ship skips every visual and input step for the rest of its last frame.
		if (life <= 0)
			return;

        //taking hits color
        if (currentFlashTime > 0)
        {
            spriteRenderer.color = flashColor;
            currentFlashTime -= Time.deltaTime;
        }
        else if (spriteRenderer.color != Color.white)
        {
            spriteRenderer.color = Color.white;
        }

        // The shield alpha eases toward its target each frame. The ranges passed make alpha 0–0.35
        // drive scale 0–1 and 0.35–1 drive 1–1.8, so a hit that sets alpha to 1 swells the shield,
        // which then shrinks back.
        shieldColor.a = Mathf.Lerp(shieldColor.a, shieldAlphaTarget, GameUtils.LerpValueBySpeed(3.0f));
        if (shieldColor.a <= shieldActiveAlpha)
        {
            shieldGOSprite.transform.localScale = Vector3.one * MathUtils.RangeMapper(shieldColor.a, 0.0f, shieldActiveAlpha, 0, 1);
        }
        else {
            shieldGOSprite.transform.localScale = Vector3.one * MathUtils.RangeMapper(shieldColor.a, shieldActiveAlpha, shieldEffectAlpha, 1.0f, 1.8f);
        }
        shieldGOSprite.GetComponent<SpriteRenderer>().color = shieldColor;
        shieldFX.SetActive(shieldActive);
        // The shield collider is only active while the shield is on, so hits reach the hull
        // collider otherwise.
        shieldGO.GetComponent<Collider2D>().enabled = shieldActive;

        // Before the game starts only the visuals above update; input, movement and energy are
        // frozen.
        if (!Registry.gameSetup.isGameStarted)
            return;

        if (thrustAvailable && !isBot)
        {
            // Thrust is stick input times deltaTime times speedMultiplier, added as a force. Bots
            // do not thrust here.
            rigidbody2D.AddForce(new Vector2(player.GetAxis(GamePadAction.Gameplay.Axis.MoveHorizontal) * Time.deltaTime, player.GetAxis(GamePadAction.Gameplay.Axis.MoveVertical) * Time.deltaTime) * speedMultiplier);
        }

        // By default the ship faces the reverse of its movement since last frame. Classic drive,
        // for humans, uses the negated stick or the vector to the mouse pointer instead.
        var shipDir = lastPosition - transform.position;

        //smoth rotate implementation
        if (driveType == DriveType.Classic && !isBot)
        {
            shipDir = new Vector3(-player.GetAxis(GamePadAction.Gameplay.Axis.MoveHorizontal), -player.GetAxis(GamePadAction.Gameplay.Axis.MoveVertical), 0);
            if (player.controllers.joystickCount == 0 && playerNumber == ISWBPlayer.P01 && !isBot)
            {
                shipDir = mousePointer.transform.position - transform.position;
                shipDir.z = 0;
            }
        }
        // Small vectors under the dead zone keep the last angle, so a ship that stops or releases
        // the stick does not snap its rotation.
        if (shipDir.magnitude > Registry.gameStickDeadZone)
        {
            shipAngle = (Mathf.Atan2(shipDir.y, shipDir.x) + Mathf.PI / 2) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, shipAngle);
        }

        Vector2 finalVelocity = rigidbody2D.velocity;
        float velocityMagnitude = finalVelocity.magnitude;
        // Example: maxVelocity 4, mod 0 and turboMultiplier 2 with turbo on give a cap of 8; a
        // velocity of magnitude 10 is scaled by 8/10 back to 8, and its direction is kept.
        if (velocityMagnitude > ((maxVelocity + maxVelocityMod) * (turboActive ? turboMultiplier : 1)))
        {
            finalVelocity *= (maxVelocity + maxVelocityMod) * (turboActive ? turboMultiplier : 1);
            finalVelocity *= 1.0f / velocityMagnitude; //replaced from : finalVelocity /= velocityMagnitude - should be cheaper
            rigidbody2D.velocity = finalVelocity;
        }
        // Must be stored after the rotation step, because next frame's default facing is taken
        // from this position.
        lastPosition = transform.position;

        if (!isBot && basicShotAvailable && cannonCtrl != null && player.GetButton(GamePadAction.Gameplay.Button.BasicFire))
        {
            cannonCtrl.Fire();
        }

        UpdateCannon();
        // Cleared here so only CheckTurbo or CheckShield can block this frame's recharge.
        isEnergyUsed = false;

        //not sure if this is necessary
        if (Time.timeScale != 0.0f)
        {
            CheckTurbo();
            CheckShield();
        }

        if (!isEnergyUsed)
        {
            RechargeEnergy();
        }
        CheckAutodestruction();
    }

    /// <summary>
    /// Adds energyRechargeRatio per second while recharging is allowed. The clamp to maxEnergy
    /// applies even when it is not.
    /// </summary>
    void RechargeEnergy(){
		if(canRechargeEnergy){
			energy += energyRechargeRatio*Time.deltaTime;
		}
		if(energy>maxEnergy){
			energy=maxEnergy;
		}
	}

	/// <summary>
	/// Starting turbo needs energy above maxEnergy × energyTreshold (example: above 25 of 100).
	/// Once active, it keeps running while energy exceeds one frame's cost. Bots start and keep it
	/// through requestTurbo.
	/// </summary>
	void CheckTurbo(){
		if(turboAvailable){
			if((!isBot && player.GetButton(GamePadAction.Gameplay.Button.Boost) && (energy>maxEnergy*energyTreshold) && !turboActive)||(player.GetButton(GamePadAction.Gameplay.Button.Boost) && (energy>turboCost*Time.deltaTime) && turboActive) || (isBot && requestTurbo)
			){
				// The sound and flares are triggered only on the frame turbo switches on; the
				// per-frame cost and particles follow on every active frame.
				if(!turboActive){
					gameObject.PlaySound("turbo/turbo2.1",true,0.2f);
					foreach (var flare in turboFlares) {
						flare.enabled = true;	
					}
				}
				// The cost is turboCost per second, scaled by deltaTime and recorded in the match
				// stats.
				Registry.lastMatchPlayersStats[playerIntNum].energyUsedForTurbo+=turboCost*Time.deltaTime;
				energy-=turboCost*Time.deltaTime;
				turboActive=true;
				isEnergyUsed = true;
				foreach (var item in turboParticles) {
					if(item.isStopped)
						item.Play();
				}
			}
			else
			{
				// Turbo turns off, stopping particles and flares, the first frame the condition
				// fails.
				if(turboActive){
					turboActive=false;
					foreach (var item in turboParticles) {
						if(item.isPlaying)
							item.Stop();
					}
					foreach (var flare in turboFlares) {
						flare.enabled = false;	
					}
				}
			}
		}
	}

	/// <summary>
	/// Holding Boost, Shield, BasicFire and SpecialFire together for more than 0.2 s destroys a
	/// human ship outside Challenge mode.
	/// </summary>
	void CheckAutodestruction(){
		if(!isBot && Registry.tournament.winType!=Structures.WinType.Challenge && player.GetButton(GamePadAction.Gameplay.Button.Boost) && player.GetButton(GamePadAction.Gameplay.Button.Shield) && player.GetButton(GamePadAction.Gameplay.Button.BasicFire) && player.GetButton(GamePadAction.Gameplay.Button.SpecialFire)  && life>0){
			autodestructionTime +=Time.deltaTime;
			if(autodestructionTime>autodestructionMaxTime){
				// Marks the ship as its own killer, so Damage credits no kill and no bounty to
				// anyone else.
				lastHitBy = playerIntNum;
				SoundUtils.PlayVoice("Suicide_"+Random.Range(1,3).ToString());
				GameObject explosion = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"),transform.position,Quaternion.identity);
				explosion.GetComponent<DamageExplosion>().owner = this;
				// The explosion owned by this ship carries the ship's remaining life as its
				// damage, and explosionFX is cleared.
				explosion.GetComponent<DamageExplosion>().damage = life;
				explosion.GetComponent<DamageExplosion>().type = DamageExplosion.DamageType.Life;	
				explosion.GetComponent<DamageExplosion>().explosionFX = null;
				explosion.transform.position = transform.position;
                if (!Registry.gameSetup.gameOver)
                {
                    Registry.lastMatchPlayersStats[playerIntNum].commitSuicide = true;
                    Registry.lastMatchPlayersStats[playerIntNum].killedBy = playerIntNum;
                    // Outside game over, the bounties on this ship are taken from its own rewards
                    // instead of going to another player.
                    Registry.tournament.playerMatchStats[playerIntNum].rewards -= bountyOn;
                    bountyOn = 0;
                }
                // life+1 with bypass set gets past an active shield and takes life below zero,
                // which starts the death branch of Damage.
                Damage(life+1,true,true);
			}
		}
		else
		{
			autodestructionTime=0;
		}
	}

	/// <summary>
	/// Same start/keep threshold rule as turbo, using shieldCost. When bypassShieldControl is set,
	/// shieldActive is left alone and an active shield's alpha target pulses with a sine over time.
	/// </summary>
	void CheckShield(){
		if(!bypassShieldControl){
			if(!isBot && shieldAvailable){
				if((player.GetButton(GamePadAction.Gameplay.Button.Shield) && (energy>maxEnergy*energyTreshold) && !shieldActive)||(player.GetButton(GamePadAction.Gameplay.Button.Shield) && (energy>shieldCost*Time.deltaTime) && shieldActive)){
					if(!shieldActive){
						shieldAlphaTarget = shieldActiveAlpha;
						gameObject.PlaySound("barrier/barrier1.1",true,0.2f);
					}
					Registry.lastMatchPlayersStats[playerIntNum].energyUsedForShield+=shieldCost*Time.deltaTime;
					energy-=shieldCost*Time.deltaTime;
					shieldActive=true;
					isEnergyUsed = true;
				}else{
					shieldAlphaTarget = shieldOffAlpha;	
					shieldActive=false;
				}
			}
			else
			{
				shieldAlphaTarget = shieldOffAlpha;	
				shieldActive=false;
			}
		}else{
			if(shieldActive)
				shieldAlphaTarget = shieldActiveAlpha+Mathf.Sin(Time.time*15)*0.5f;
		}
	}
	
	void UpdateCannon(){
		if(cannonGO){
			var aimDir = new Vector3(player.GetAxis(GamePadAction.Gameplay.Axis.AimHorizontal)*Time.deltaTime,player.GetAxis(GamePadAction.Gameplay.Axis.AimVertical)*Time.deltaTime,0);
			if(player.controllers.joystickCount==0 && playerNumber==ISWBPlayer.P01 && !isBot){
				aimDir = mousePointer.transform.position-transform.position;
				aimDir.z = 0;
			}
			if(driveType==DriveType.Classic){
				aimDir = Vector3.zero;
			}
			if (aimDir.magnitude > Registry.gameStickDeadZone)
                // cannon look at
            {
				cannonAngle = (Mathf.Atan2(aimDir.y,aimDir.x) - Mathf.PI/2) * Mathf.Rad2Deg;
				cannonGO.transform.rotation = Quaternion.Euler(0,0,cannonAngle);
			}
		}
	}

	/// <summary>
	/// Positive amounts are shield hits: they flash alpha, play sound, rumble and send a Challenge
	/// event. Negative amounts recharge and flash cyan. Energy is always clamped to 0..maxEnergy
	/// afterwards.
	/// </summary>
	public void DamageEnergy(float damageAmount){
		//color feedback on shield damage
		if(damageAmount>0){
			if(shieldActive){
				shieldColor.a = shieldEffectAlpha;
			}
			gameObject.PlaySound("barrier/colpoSullaBarrier1.1",true,0.2f);
			if(!isBot){
				GameUtils.RumbleController(playerNumber,ControllerCtrl.RumbleIntensity.Low,0.2f);
			}
			
			//if challenge mode we send event
			if(Registry.tournament.winType == Structures.WinType.Challenge){
				var userInfo = new Hashtable();
				userInfo["OnShield"] = true;
				userInfo["HitBy"] = (Structures.KilledBy)lastHitBy;
				NotificationCenter.DefaultCenter.PostNotification(this,ChallengeEventTypeEnum.PlayerHit.ToString(),userInfo);
			}

		}
		//RECHING
		if(damageAmount<0){
			Flash(new Color(0,1,1),0.3f);
		}
		//taking damage if shield is on is only Energy reeduction - so this method is shared all over the place
		if(shieldCost>0)
			energy-=damageAmount;
		if(energy>maxEnergy)
			energy=maxEnergy;
		if(energy<=0)
			energy=0;
	}
	
	/// <summary>
	/// Positive damage while the shield is up, without bypass, goes only to energy and records no
	/// stats here. Negative damage heals, capped at maxLife.
	/// </summary>
	public void Damage(float damageAmount,bool bypass = false, bool isSuicide=false){	
		if(damageAmount>0 && shieldActive && !bypass){
			DamageEnergy(damageAmount);
			return;
		}
		// An already dead ship ignores further damage, so it cannot die twice in one frame.
		if(damageAmount>0 && life<=0)
			return;
		life-=damageAmount;
		if(life>maxLife)
			life=maxLife;
		
		if(damageAmount!=0){
			damageText.RegisterDamage(damageAmount,(life<=0));
		}
		if(damageAmount>0){
			if (spriteFlashing != null)
			{
				spriteFlashing.Flash();
			}
			if(!isBot){
				GameUtils.RumbleController(playerNumber,ControllerCtrl.RumbleIntensity.Medium,0.3f);
			}
			// Player hits from another player count on both sides; self hits and -3 explosions add
			// no damage stats.
			if(lastHitBy>-1 && lastHitBy != playerIntNum){
				Registry.lastMatchPlayersStats[lastHitBy].damageCausedToOtherPlayers+=damageAmount;
				Registry.lastMatchPlayersStats[playerIntNum].damageTakenFromOtherPlayers+=damageAmount;
			}
			else if(lastHitBy == -1){
				Registry.lastMatchPlayersStats[playerIntNum].damageTakenFromAsteroids+=damageAmount;
			}
			else if(lastHitBy == -2){
				Registry.lastMatchPlayersStats[playerIntNum].damageTakenFromAliens+=damageAmount;
			}

			if(Registry.tournament.winType == Structures.WinType.Challenge){
				var userInfo = new Hashtable();
				userInfo["OnShield"] = false;
				userInfo["HitBy"] = (Structures.KilledBy)lastHitBy;
				NotificationCenter.DefaultCenter.PostNotification(this,ChallengeEventTypeEnum.PlayerHit.ToString(),userInfo);
			}
 
		}

        // Hits flash light red and heals flash green, both for 0.1 s.
        Flash(damageAmount > 0 ? new Color(1.0f, 0.5f, 0.5f) : new Color(0, 1, 0), 0.1f);
		if(life<=0){
			if(!isBot){
				GameUtils.RumbleController(playerNumber,ControllerCtrl.RumbleIntensity.VeryHigh,0.5f);
			}
            Registry.gameCameraCtrl.CameraShake(0.3f, 0.5f);
            Registry.gameCameraCtrl.ExplosionEmphasys();
			Registry.gameCameraCtrl.BulletTime(0.5f);
			if(isSuicide){
				AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Player_Death+":Suicide");
			}
			else{
				//Headshot
				if(damageAmount>25){
					SoundUtils.PlayVoice("HeadShot_"+Random.Range(1,3).ToString());
				}
					
				switch(lastHitBy){
					case 0:
					case 1:
					case 2:
					case 3:
						AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Player_Death+":"+(Registry.playerShips[lastHitBy].isBot?"Bot":"Players"));
						SoundUtils.PlayVoice("Taunt_"+Random.Range(1,4).ToString());
						break;
					case -1:
						AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Player_Death+":Asteroid");
						break;
					case -2:
						AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Player_Death+":Alien");
						break;
					case -3:
						AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Player_Death+":Explosion");
						break;
				}
				


				Registry.lastMatchPlayersStats[playerIntNum].killedBy = lastHitBy;
			}
			// A kill counts only outside game over, from another player who is not an ally. The
			// killer also takes this ship's bounties, found by its "PlayerShip0N" object name.
			if(!Registry.gameSetup.gameOver && lastHitBy>-1 && lastHitBy != playerIntNum && !GameUtils.IsAlly(playerIntNum,lastHitBy)){
				Registry.lastMatchPlayersStats[lastHitBy].kills++;
				Registry.lastMatchPlayersStats[lastHitBy].playersKilled.Add(playerIntNum);
				Registry.lastMatchPlayersStats[lastHitBy].bountiesCollected += bountyOn;
				if(bountyOn>0){
					GameObject.Find("PlayerShip0"+(lastHitBy+1)).GetComponent<PlayerInputCtrl>().CollectBounty(bountyOn);
				}
			}
			// Time alive is measured from Registry.gameStartTime.
			Registry.lastMatchPlayersStats[playerIntNum].timeInGame = Time.time-Registry.gameStartTime;
			
			// Clears active special shots such as a guided missile, javelin or sniper sight before
			// this ship disappears.
			CheckSpecialDestroy();
			SoundUtils.PlaySound("explosion/spaceshipexplosion1.1",0.0f,true,0.2f,true);
			life=0;
			GameUtils.SpawnDebris(transform,numDebris,debris,spawnDebrisPositionOffset,false);
			Instantiate(isSuicide?effectOnSuicide:effectOnDestroy,transform.position,Quaternion.identity);
			
			//GLADIATOR RULE
			if(Registry.tournament.winType==Structures.WinType.Gladiator){
				
				// The ship respawns if it has more than one life left or no match count is set;
				// the Gladiator life counters change only outside game over.
				if(Registry.tournament.playerMatchStats[playerIntNum].lifeLeft>1 || Registry.tournament.matchs==0){
					if(!Registry.gameSetup.gameOver){
						Registry.tournament.playerMatchStats[playerIntNum].lifeLost+=1;
						Registry.tournament.playerMatchStats[playerIntNum].lifeLeft-=1;
						Respawn();
						Destroy(playerStat.gameObject);
						Destroy(gameObject);
					}
					else
					{
						Destroy(playerStat.gameObject);
						Destroy(gameObject);
					}
				}
				else{
					//not sure we need that
					if(!Registry.gameSetup.gameOver && Registry.tournament.winType==Structures.WinType.Gladiator){
						Registry.tournament.playerMatchStats[playerIntNum].lifeLost+=1;
						Registry.tournament.playerMatchStats[playerIntNum].lifeLeft-=1;
					}
					Destroy(playerStat.gameObject);
					Destroy(gameObject);
				}
			}
			else
			{
				Destroy(playerStat.gameObject);
				Destroy(gameObject);
			}
			
			// Checked after every death, so the match can end on the same frame the last opponent
			// falls.
			Registry.gameSetup.CheckWinState();
			if(Registry.tournament.winType == Structures.WinType.Challenge){
				NotificationCenter.DefaultCenter.PostNotification(this,ChallengeEventTypeEnum.PlayerDestroyed.ToString());
			}

		}
	}
	
	/// <summary>
	/// Plays one coin animation every 0.4 s per bounty. Example: 3 bounties play at 0, 0.4 and 0.8
	/// s.
	/// </summary>
	public void CollectBounty(int bountiesNum){
		if(bountiesNum>0){
			GameObject bountyFX = (GameObject)Instantiate(effectOnBounty,transform.position,Quaternion.identity);
			bountyFX.transform.parent = transform;
			for (int i = 0; i < bountiesNum; i++) {
				Invoke ("PlayCoinAnim",i*0.4f);
			}
		}
	}
	
	public void PlayCoinAnim(){
		gameObject.PlaySound("gui/cash2",true,0.2f,false,true);
		GameObject bountyAnchor = Instantiate((CacheUtils.GetGameObject("FX/bountyCollected")));
		bountyAnchor.transform.parent = gameObject.transform;
		bountyAnchor.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// Update shows flashColor on the sprite until the time has counted down, then sets the sprite
	/// back to white; a new call replaces any flash in progress.
	/// </summary>
	public void Flash(Color color,float time = 0.1f){
		currentFlashTime = time;
		flashColor = color;
	}
	
	void CheckSpecialDestroy(){
		if(cannonCtrl != null){
			if(cannonCtrl.GetComponent<GuidedMissileCtrl>()!=null){
				cannonCtrl.GetComponent<GuidedMissileCtrl>().DestroyCurrentBullet();
			}
			else if(cannonCtrl.GetComponent<JavelinCtrl>()!=null && cannonCtrl.GetComponent<JavelinCtrl>().currentBullet!=null){
				cannonCtrl.GetComponent<JavelinCtrl>().currentBullet.GetComponent<BulletCtrl>().isDestroying = true;
			}else if(cannonCtrl.GetComponent<SniperCtrl>()!=null){
				cannonCtrl.GetComponent<SniperCtrl>().sight.SetActive(false);
			}
		}
	}

	/// <summary>
	/// impacato tra navi - GD: da non toccare!!!!!
	/// </summary>
	/// <param name="other">Other.</param>
	void OnCollisionEnter2D(Collision2D other) {
		// Ramming with a spike or shield deals the other ship's impactDamage; a saber deals its
		// own damage and bypasses the shield.
		if(other==null || other.collider == null)
			return;

		if(other.collider.tag=="SpikeShip" || other.collider.tag == "Shield"  || other.collider.tag == "Saber"){
			float damage = other.collider.tag == "Saber"?other.gameObject.GetComponentInChildren<LightSaberCtrl>().damage:other.gameObject.GetComponent<PlayerInputCtrl>().impactDamage;
			// While shielded, Damage only drains energy and records no stats, so non-saber shield
			// hits are counted here instead.
			if(shieldActive && other.collider.tag != "Saber"){ //else Damage counts it
				Registry.lastMatchPlayersStats[playerIntNum].damageTakenFromOtherPlayers+=damage;
				Registry.lastMatchPlayersStats[other.gameObject.GetComponent<PlayerInputCtrl>().playerIntNum].damageCausedToOtherPlayers+=damage;
			}
			lastHitBy = other.gameObject.GetComponent<PlayerInputCtrl>().playerIntNum;
			gameObject.PlaySound(other.collider.tag == "Saber"?"spadaLaser/spadalaserColpo1.1":"impatto/impact1.1",true,0.2f);
			this.Damage(damage,other.collider.tag == "Saber");
			//COSt FOR HITTED SHIP in case of LightSaber COLLISION ONLY
			if(other.collider.tag == "Saber"){
				// The saber's owner also pays energy for the hit: specialEnergyCost ×
				// saberDamageEnergyCostMultiplier × deltaTime.
				other.gameObject.GetComponent<PlayerInputCtrl>().DamageEnergy(other.gameObject.GetComponentInChildren<LightSaberCtrl>().cannonCtrl.specialEnergyCost*other.gameObject.GetComponentInChildren<LightSaberCtrl>().saberDamageEnergyCostMultiplier*Time.deltaTime);
				if(life <= 0)
					Trophies.Instance.IncrementTrophyProgression(Trophy.SwordsInSpace, 1);
			}	
			// A kill by ramming from a player who has fired no shots and used no special energy
			// this match adds progress to the WithBareHands trophy.
			if(life<=0 && Registry.lastMatchPlayersStats[other.gameObject.GetComponent<PlayerInputCtrl>().playerIntNum].energyUsedForSpecial == 0 && Registry.lastMatchPlayersStats[other.gameObject.GetComponent<PlayerInputCtrl>().playerIntNum].shotsFired == 0)
				Trophies.Instance.IncrementTrophyProgression(Trophy.WithBareHands, 1);
		}
	}
}
