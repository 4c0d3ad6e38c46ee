/*
 * Drives an AI ship or object by picking what it should chase and handing that target to the
 * sibling AIMovement component. Start caches the components, and for bots sets the energy
 * threshold from the bot skill level. Each frame, Update runs a state machine: low life, low
 * energy or a power-up on the field (for bots) comes before attacking players. The nearest-target
 * helpers scan the scene by tag or registry and keep the closest, or farthest, match by
 * straight-line distance. State changes use goto case, so the new state is evaluated in the same
 * frame.
 */
using UnityEngine;

public class AIBehaviour : MonoBehaviour {

    public enum BehaviourStates { Idle, SeekingPlayers, SeekingLife, SeekingEnergy, SeekingAsteroid, SeekingPowerUp, Special};
    public enum BehaviourType { NotAggressive, SightAggressive, GlobalAggressive };

    /// <summary>
    /// The current decision state, which Update reads and rewrites every frame; Start resets it to
    /// Idle.
    /// </summary>
    public BehaviourStates state;
    /// <summary>
    /// Chooses how Idle finds players: GlobalAggressive uses every registered player,
    /// SightAggressive only ships in AIMovement.goInSight, and NotAggressive never attacks.
    /// </summary>
    public BehaviourType behaviourType;
    /// <summary>
    /// Used only by SightAggressive: when true, an existing movement target is kept instead of
    /// being re-picked from sight, and the chase is not dropped just because no ship is in sight.
    /// </summary>
    public bool haveMemory;
    [Range(0f,1f)]
    public float preserveTreshold;

    private AIMovement movement;
    private DamageableObj damageStatus;
    private PlayerInputCtrl playerCtrl;

    public bool isPlayerBot;
    /// <summary>
    /// Life and energy values are cached in fields, so states that do not refresh them
    /// (SeekingLife, SeekingAsteroid) compare against the energy last read in Idle or
    /// SeekingPlayers.
    /// </summary>
    private float life;
    private float maxLife;
    private float energy;
    private float maxEnergy;
    [Range(0f, 1f)]
    public float energyPreserveTreshold = 0.3f;
    void Start() {
        damageStatus = GetComponent<DamageableObj>();
        playerCtrl = GetComponent<PlayerInputCtrl>();
        movement = GetComponent<AIMovement>();
        state = BehaviourStates.Idle;
        // A PlayerInputCtrl on the same object marks it as a player bot; all later life and energy
        // reads depend on this flag, and non-bots use DamageableObj instead.
        isPlayerBot = playerCtrl != null;
        if (isPlayerBot) {
            // Tagging bots "Ship" makes them visible to GetNearestPlayerInSight of other AIs,
            // which only considers objects with that tag.
            tag = "Ship";
            // A skill value outside these four cases leaves the threshold at its previous value.
            switch (Registry.botSkill) { 
                case BotsSkill.Easy:
                    energyPreserveTreshold = 0.7f;
                    break;
                case BotsSkill.Medium:
                    energyPreserveTreshold = 0.5f;
                    break;
                case BotsSkill.Hard:
                    energyPreserveTreshold = 0.3f;
                    break;
                case BotsSkill.Madness:
                    energyPreserveTreshold = 0.2f;
                    break;
            }
        }
    }
	
    /// <summary>
    /// Get all ships and find the nearest enemy one
    /// </summary>
    /// <returns>Nearest player ship</returns>
    GameObject GetNearestPlayer() {
        // Strict greater-than means that, at equal distance, the first player in registry order is
        // kept; the result is null when no player qualifies.
        float minDistance = Mathf.Infinity;
        GameObject playerGO = null;

        foreach (PlayerInputCtrl inGamePlayer in Registry.gameSetup.inGamePlayers) {
            // Alliance is judged against the bot's own controller, or for other objects against
            // the owner stored in DamageableObj.
            PlayerInputCtrl myAssociatedPlayer = (isPlayerBot) ? playerCtrl : damageStatus.owner;
            // Null entries, dead players (life of zero or less) and allies are skipped.
            if(inGamePlayer != null && inGamePlayer.life > 0f && !GameUtils.IsAlly(inGamePlayer, myAssociatedPlayer))
                if (!inGamePlayer.shieldActive || !inGamePlayer.bypassShieldControl)
                    if (minDistance > Vector2.Distance(transform.position, inGamePlayer.transform.position)) {
                        minDistance = Vector2.Distance(transform.position, inGamePlayer.transform.position);
                        playerGO = inGamePlayer.gameObject;
                    }
        }
        return playerGO;
    }

    GameObject GetNearestPlayerInSight() {
        float minDistance = Mathf.Infinity;
        GameObject playerGO = null;

        // The sight list is cleaned before it is iterated, since entries in goInSight are read
        // without a null check below.
        movement.CleanGOList();

        foreach (GameObject player in movement.goInSight) {
            PlayerInputCtrl myAssociatedPlayer = (isPlayerBot) ? playerCtrl : damageStatus.owner;
            if (player.tag == "Ship")
                if (myAssociatedPlayer == null || !GameUtils.IsAlly(player, myAssociatedPlayer))
                    if (minDistance > Vector2.Distance(transform.position, player.transform.position)) {
                        minDistance = Vector2.Distance(transform.position, player.transform.position);
                        playerGO = player.gameObject;
                    }
        }
        return playerGO;
    }

    GameObject GetNearestLifePowerUp() {
        float minDistance = Mathf.Infinity;
        GameObject powerUpGO = null;
        
        foreach (var powerUp in GameObject.FindGameObjectsWithTag("PowerUp")) {
            // Only PowerUp-tagged objects that have a GenericPowerUp with a positive instant life
            // recharge count; the next method applies the same rule to energy.
            if (powerUp.GetComponent<GenericPowerUp>() != null && powerUp.GetComponent<GenericPowerUp>().lifeInstantRecharge > 0)
                if (minDistance > Vector2.Distance(transform.position, powerUp.transform.position)) {
                    minDistance = Vector2.Distance(transform.position, powerUp.transform.position);
                    powerUpGO = powerUp.gameObject;
                }
        }

        return powerUpGO;
    }

    GameObject GetNearestEnergyPowerUp() {
        float minDistance = Mathf.Infinity;
        GameObject powerUpGO = null;

        foreach (var powerUp in GameObject.FindGameObjectsWithTag("PowerUp")) {
            if (powerUp.GetComponent<GenericPowerUp>() != null && powerUp.GetComponent<GenericPowerUp>().energyInstantRecharge > 0)
                if (minDistance > Vector2.Distance(transform.position, powerUp.transform.position)) {
                    minDistance = Vector2.Distance(transform.position, powerUp.transform.position);
                    powerUpGO = powerUp.gameObject;
                }
        }

        return powerUpGO;
    }

    GameObject GetNearestPowerUp() {
        float minDistance = Mathf.Infinity;
        GameObject powerUpGO = null;

        // Unlike the two filtered searches, any PowerUp-tagged object counts here, even without a
        // GenericPowerUp component.
        foreach (var powerUp in GameObject.FindGameObjectsWithTag("PowerUp")) {
            if (minDistance > Vector2.Distance(transform.position, powerUp.transform.position)) {
                minDistance = Vector2.Distance(transform.position, powerUp.transform.position);
                powerUpGO = powerUp.gameObject;
            }
        }

        return powerUpGO;
    }

    GameObject GetNearestAsteroid() {
        float minDistance = Mathf.Infinity;
        GameObject asteroid = null;
        // Asteroids on the Background layer are skipped, so only objects on the playfield layer
        // qualify, and only those of the BIG size class.
        var bckg = LayerMask.NameToLayer("Background");
        foreach (var a in GameObject.FindGameObjectsWithTag("Asteroid")) {
            if (a.GetComponent<AsteroidCtrl>() == null) continue;
            if (a.layer != bckg && a.GetComponent<AsteroidCtrl>().sizeClass == AsteroidCtrl.SizeClass.BIG && minDistance > Vector2.Distance(transform.position, a.transform.position)) {
                minDistance = Vector2.Distance(transform.position, a.transform.position);
                asteroid = a.gameObject;
            }
        }
        return asteroid;
    }

    GameObject GetFarthestAsteroid() {
        // Starting from zero with strict less-than, an asteroid at exactly zero distance is never
        // chosen, and ties keep the first one found.
        float maxDistance = 0;
        GameObject asteroid = null;
        var bckg = LayerMask.NameToLayer("Background");
        foreach (var a in GameObject.FindGameObjectsWithTag("Asteroid")) {
            if (a.GetComponent<AsteroidCtrl>() == null) continue;
            if (a.layer != bckg && a.GetComponent<AsteroidCtrl>().sizeClass == AsteroidCtrl.SizeClass.BIG && maxDistance < Vector2.Distance(transform.position, a.transform.position)) {
                maxDistance = Vector2.Distance(transform.position, a.transform.position);
                asteroid = a.gameObject;
            }
        }
        return asteroid;
    }

	void Update () {
        switch (state) {
            case BehaviourStates.Idle:
                // Non-bots get zero energy and max energy; the energy checks below are guarded by
                // isPlayerBot, so the 0/0 ratio is never used for them here.
                life = (isPlayerBot) ? playerCtrl.life : damageStatus.life;
                maxLife = (isPlayerBot) ? playerCtrl.maxLife : damageStatus.maxLife;
                energy = (isPlayerBot) ? playerCtrl.energy : 0f;
                maxEnergy = (isPlayerBot) ? playerCtrl.maxEnergy : 0f;
                // Priority order is life, then energy, then any power-up, then attacking; each
                // check jumps straight into the chosen state so it sets the movement target this
                // frame. Life seeking starts only if a life power-up or a big asteroid exists.
                if (Registry.powerupsAvailable && life / maxLife < preserveTreshold) {
                    if (GetNearestLifePowerUp() != null || GetNearestAsteroid() != null) { 
                        state = BehaviourStates.SeekingLife;
                        goto case BehaviourStates.SeekingLife;
                    }
                }
                if (Registry.powerupsAvailable && isPlayerBot && energy / maxEnergy < energyPreserveTreshold) { 
                    if (GetNearestEnergyPowerUp() != null || GetNearestAsteroid() != null) {
                        state = BehaviourStates.SeekingEnergy;
                        goto case BehaviourStates.SeekingEnergy;
                    }
                }
                if (Registry.powerupsAvailable && isPlayerBot && GetNearestPowerUp() != null) {
                    state = BehaviourStates.SeekingPowerUp;
                    goto case BehaviourStates.SeekingPowerUp;
                }
                switch (behaviourType) {
                    case BehaviourType.GlobalAggressive:
                        // GetNearestPlayer is run twice, once to test and once to assign, so the
                        // scan is repeated on a successful pick.
                        if (GetNearestPlayer() != null) {
                            movement.targetGO = GetNearestPlayer();
                            movement.state = AIMovement.MovementStates.Chasing;
                            state = BehaviourStates.SeekingPlayers;
                        }
                        break;
                    case BehaviourType.SightAggressive:
                        // Without memory the target is re-picked from sight every frame in Idle;
                        // with memory a non-null target is kept.
                        if (!haveMemory || movement.targetGO == null)
                            if (GetNearestPlayerInSight() != null) {
                                movement.targetGO = GetNearestPlayerInSight();
                                movement.state = AIMovement.MovementStates.Chasing;
                                state = BehaviourStates.SeekingPlayers;
                            }
                        break;
                    case BehaviourType.NotAggressive:
                    default:
                        break;
                }
                break;
            case BehaviourStates.SeekingPlayers:
                // SeekingPlayers repeats Idle's survival checks each frame, so a chase is
                // interrupted as soon as life or energy falls below its threshold or a power-up
                // appears for a bot.
                life = (isPlayerBot) ? playerCtrl.life : damageStatus.life;
                maxLife = (isPlayerBot) ? playerCtrl.maxLife : damageStatus.maxLife;
                energy = (isPlayerBot) ? playerCtrl.energy : 0f;
                maxEnergy = (isPlayerBot) ? playerCtrl.maxEnergy : 0f;
                if (Registry.powerupsAvailable && life / maxLife < preserveTreshold) { 
                    if (GetNearestLifePowerUp() != null || GetNearestAsteroid() != null) { 
                        state = BehaviourStates.SeekingLife;
                        goto case BehaviourStates.SeekingLife;
                    }
                }
                if (Registry.powerupsAvailable && isPlayerBot && energy / maxEnergy < energyPreserveTreshold) { 
                    if (GetNearestEnergyPowerUp() != null || GetNearestAsteroid() != null) {
                        state = BehaviourStates.SeekingEnergy;
                        goto case BehaviourStates.SeekingEnergy;
                    }
                }
                if (Registry.powerupsAvailable && isPlayerBot && GetNearestPowerUp() != null) {
                    state = BehaviourStates.SeekingPowerUp;
                    goto case BehaviourStates.SeekingPowerUp;
                }
                // The chase ends when the target is destroyed, or, for sight-aggressive objects
                // without memory, when no enemy ship remains in sight; Idle then re-evaluates in
                // the same frame.
                if (movement.targetGO == null || (behaviourType == BehaviourType.SightAggressive && !haveMemory && GetNearestPlayerInSight() == null)) { 
                    movement.targetGO = null;
                    state = BehaviourStates.Idle;
                    goto case BehaviourStates.Idle;
                }
                break;
            case BehaviourStates.SeekingPowerUp:
                // The target is refreshed every frame, so the object switches to whichever
                // power-up is nearest now.
                if (GetNearestPowerUp() != null) {
                    movement.targetGO = GetNearestPowerUp();
                    movement.state = AIMovement.MovementStates.Chasing;
                }
                else {
                    state = BehaviourStates.Idle;
                    goto case BehaviourStates.Idle;
                }
                break;
            case BehaviourStates.SeekingLife:
                life = (isPlayerBot) ? playerCtrl.life : damageStatus.life;
                maxLife = (isPlayerBot) ? playerCtrl.maxLife : damageStatus.maxLife;

                // While life stays below the threshold, the fallbacks are tried in order: life
                // power-up, energy power-up (using cached energy), switching to SeekingPowerUp for
                // bots, then a big asteroid. If none applies, the previous movement target is left
                // in place.
                if (life / maxLife < preserveTreshold) {
                    if (GetNearestLifePowerUp() != null) {
                        movement.targetGO = GetNearestLifePowerUp();
                        movement.state = AIMovement.MovementStates.Chasing;
                    }
                    else if (energy / maxEnergy < energyPreserveTreshold && GetNearestEnergyPowerUp() != null) {
                        movement.targetGO = GetNearestEnergyPowerUp();
                        movement.state = AIMovement.MovementStates.Chasing;
                    }
                    else if (isPlayerBot && GetNearestPowerUp() != null) {
                        state = BehaviourStates.SeekingPowerUp;
                        goto case BehaviourStates.SeekingPowerUp;
                    }
                    else if (Registry.powerupsAvailable && GetNearestAsteroid() != null) {
                        // When an enemy player is in sight, the farthest big asteroid is picked
                        // instead of the nearest one.
                        movement.targetGO = (movement.isEnemyPlayerInSight) ? GetFarthestAsteroid() : GetNearestAsteroid();
                        movement.state = AIMovement.MovementStates.Chasing;
                    }
                }
                else {
                    // Once life recovers to the threshold or above, control returns to Idle, which
                    // may pick the next priority in the same frame.
                    state = BehaviourStates.Idle;
                    goto case BehaviourStates.Idle;
                }
                break;
            case BehaviourStates.SeekingEnergy:
                // Non-bots read 0/0 here, which is NaN in float arithmetic; NaN compares false, so
                // they fall through to Idle.
                energy = (isPlayerBot) ? playerCtrl.energy : 0f;
                maxEnergy = (isPlayerBot) ? playerCtrl.maxEnergy : 0f;

                if (energy / maxEnergy < energyPreserveTreshold) {
                    if ( GetNearestEnergyPowerUp() != null) {
                        movement.targetGO = GetNearestEnergyPowerUp();
                        movement.state = AIMovement.MovementStates.Chasing;
                    }
                    else if (isPlayerBot && GetNearestPowerUp() != null) {
                        state = BehaviourStates.SeekingPowerUp;
                        goto case BehaviourStates.SeekingPowerUp;
                    }
                    else if (Registry.powerupsAvailable && GetNearestAsteroid() != null) {
                        // Seek for an asteroid
                        movement.targetGO = (movement.isEnemyPlayerInSight) ? GetFarthestAsteroid() : GetNearestAsteroid();
                        movement.state = AIMovement.MovementStates.Chasing;
                    }
                }
                else {
                    state = BehaviourStates.Idle;
                    goto case BehaviourStates.Idle;
                }
                break;
            // Reads life but only tests cached energy: it chases the nearest energy power-up while
            // energy stays low, and otherwise returns to Idle.
            case BehaviourStates.SeekingAsteroid:
                life = (isPlayerBot) ? playerCtrl.life : damageStatus.life;
                maxLife = (isPlayerBot) ? playerCtrl.maxLife : damageStatus.maxLife;

                if (GetNearestEnergyPowerUp() != null && energy / maxEnergy < energyPreserveTreshold) {
                    movement.targetGO = GetNearestEnergyPowerUp();
                    movement.state = AIMovement.MovementStates.Chasing;
                }
                else {
                    state = BehaviourStates.Idle;
                    goto case BehaviourStates.Idle;
                }
                break;
            // Special and any other unhandled state leave the target and state unchanged.
            default:
                break;
        }
	}
}
