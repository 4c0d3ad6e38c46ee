/*
 * Steers a 2D rigidbody with a per-frame state machine (Idle, Chasing, Traveling, Evade) that
 * picks a unit steering direction, smooths it and applies it as a force. Objects entering or
 * leaving a trigger "sight" circle are kept in a list, which CheckCollision scans for predicted
 * collisions and which can switch the state to Evade. Evade remembers the state it interrupted and
 * restores it once no hit is predicted. When a PlayerInputCtrl sits on the same object, its speed
 * and velocity settings are mirrored every frame, and the bot spends that component's energy on
 * turbo and shield requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(CircleCollider2D))]
public class AIMovement : MonoBehaviour
{
    #region Public Fields
    /// <summary>
    /// Scales the smoothed steering direction into a force; it is multiplied by Time.deltaTime
    /// before use.
    /// </summary>
    public float speedMultiplier = 500f;
    public float maxVelocity = 4f;
    public float startMaxSpeed = 40f;
    public float sightRange = 15f;
    public float avoidRadius = 0.7f;//radius to avoid collision
    public float predictionMaxTime = 0.5f; //in seconds
    public float predictionTimeStep = 0.01f;//in seconds
    public float minTargetDistance = 0.5f;
    /// <summary>
    /// Never read in the shown code.
    /// </summary>
    public float accelerationCorrectionParam = 500f;
    [Range(0, 1)]public float shieldTreshold = 0.5f;
    public Vector2 movementForce = new Vector2(0, 0);//initial[optional]
    public Vector2 targetPosition;
    public TargetReachBehaviour targetReachBehaviour;
    public GameObject targetGO;
    #endregion

    #region Private Fields
    /// <summary>
    /// Unit-length steering direction chosen by the current state each frame; zero while Idle.
    /// </summary>
    private Vector2 accelerationForce;
    /// <summary>
    /// Smoothed copy of accelerationForce; it moves 80% of the way toward it each frame and is what
    /// actually gets applied.
    /// </summary>
    private Vector2 accelerationForceApply;

    public AIMovement.MovementStates state;
    public AIMovement.VesselType vesselType;

    public bool collisionAlert = false; //flashes this to evade the object

    private float targetDistance;

    private float angleToTarget;

    private float evadeAngle;

    private float shipAngle;
    private float currentShipAngle;

    private CircleCollider2D sightCollider;

    private Vector2 velocity;
    private float magnitude;
    public GameObject potentialCollider = null;

    /// <summary>
    /// State interrupted by Evade, saved only when entering Evade from another state so repeated
    /// alerts do not overwrite it with Evade.
    /// </summary>
    private AIMovement.MovementStates stateBackup;

    Vector3 lastPosition;

    /// <summary>
    /// Collider the current evadeAngle was computed for; evadeAngle is recomputed only when
    /// potentialCollider differs from it.
    /// </summary>
    GameObject lastPotentialCollider = null;

    /// <summary>
    /// Larger of the renderer's width and height, used as the object's own size in collision
    /// checks; stays 0 without a Renderer.
    /// </summary>
    private float maxBoundSize;

    /// <summary>
    /// Non-trigger objects with a Rigidbody2D currently inside the sight trigger, maintained by the
    /// trigger callbacks.
    /// </summary>
    public List<GameObject> goInSight;

    private PlayerInputCtrl playerCtrl;

    public bool isPlayerBot = false;

    public bool takeTarget;

    public bool isEnemyPlayerInSight;

    public enum MovementStates
    {
        Idle,
        Evade,
        Traveling,
        Chasing
    }

    public enum VesselType
    {
        Ship,
        Inert
    }
    public enum TargetReachBehaviour
    {
        RunOver,
        TakeDistance,
        IgnoreAll
    }
    #endregion

    void Awake()
    {
        // A zero minTargetDistance would later be a divisor when scaling the speed cap near the
        // target.
        minTargetDistance = minTargetDistance == 0 ? Mathf.Epsilon : minTargetDistance; //zero divider guard

        if (GetComponent<Renderer>() != null)
        {
            maxBoundSize = Mathf.Max(GetComponent<Renderer>().bounds.size.x, GetComponent<Renderer>().bounds.size.y);
        }
    }

    void Start()
    {
        playerCtrl = GetComponent<PlayerInputCtrl>();
        isPlayerBot = playerCtrl != null;
        if (isPlayerBot)
        {
            speedMultiplier = playerCtrl.speedMultiplier;
            maxVelocity = playerCtrl.maxVelocity;
            startMaxSpeed = maxVelocity;
        }

        goInSight = new List<GameObject>();
        PlaceSightCollider();
        if (transform.GetComponent<Rigidbody2D>() != null)
        {
            // When no initial force is set, each component is random in [-startMaxSpeed,
            // startMaxSpeed] divided by mass, e.g. startMaxSpeed 40 and mass 2 give components in
            // [-20, 20].
            if (movementForce == Vector2.zero)
                movementForce = new Vector2(UnityEngine.Random.Range(-startMaxSpeed, startMaxSpeed) * 1 / transform.GetComponent<Rigidbody2D>().mass, UnityEngine.Random.Range(-startMaxSpeed, startMaxSpeed) * 1 / transform.GetComponent<Rigidbody2D>().mass);

            transform.GetComponent<Rigidbody2D>().AddForce(movementForce);
        }

        accelerationForceApply = new Vector2();
    }

    void PlaceSightCollider()
    {
        // Only the first CircleCollider2D is checked; if it is a solid collider, a separate
        // trigger of radius sightRange is added, otherwise the existing trigger is reused with its
        // own radius and sightRange is not applied.
        if (GetComponent<CircleCollider2D>() == null || !GetComponent<CircleCollider2D>().isTrigger)
        {
            sightCollider = gameObject.AddComponent<CircleCollider2D>();
            sightCollider.isTrigger = true;
            sightCollider.radius = sightRange;
        }
        else
        {
            sightCollider = GetComponent<CircleCollider2D>();
        }
    }

    public void CleanGOList()
    {
        // Destroyed or deactivated objects never raise OnTriggerExit2D removal reliably, so they
        // are pruned before each scan.
        goInSight.RemoveAll(o => o == null || !o.activeSelf);
    }

    void WrapCorrection()
    {
        // Moves the target by one screen width or height when it is more than half a screen away,
        // so the chase takes the shorter path across the wrap edge. Example: width 20, x 9, target
        // -9: the gap 18 exceeds 10, so the target becomes 11, only 2 away.
        if (Mathf.Abs(transform.position.x - targetPosition.x) > Registry.screenRect.width / 2f)
        {
            targetPosition.x += transform.position.x > targetPosition.x ? Registry.screenRect.width : -Registry.screenRect.width;
        }

        if (Mathf.Abs(transform.position.y - targetPosition.y) > Registry.screenRect.height / 2f)
        {
            targetPosition.y += transform.position.y > targetPosition.y ? Registry.screenRect.height : -Registry.screenRect.height;
        }
    }

    void Update()
    {
        if (vesselType != VesselType.Inert)
        {
            if (Registry.gameSetup.isGameStarted)
            {
                if (isPlayerBot)
                {
                    speedMultiplier = playerCtrl.speedMultiplier;
                    maxVelocity = playerCtrl.maxVelocity;
                    startMaxSpeed = maxVelocity;
                    CleanGOList();
                    // Find returns the first matching object or null, and the Unity object
                    // converts to true when non-null.
                    isEnemyPlayerInSight = goInSight.Find(o => o.tag == "Ship" && !GameUtils.IsAlly(o, playerCtrl)) ? true : false;
                }
                switch (state)
                {
                    case MovementStates.Idle:
                        // The goto chain runs Idle, then Chasing, then Traveling within one frame;
                        // Chasing only falls back to Idle when the target is gone, so the two
                        // cases cannot loop.
                        if (targetGO != null)
                            goto case MovementStates.Chasing;
                        CleanGOList();
                        accelerationForce.x = 0;
                        accelerationForce.y = 0;
                        CheckCollision();
                        break;
            		
                    case MovementStates.Chasing:
                        {
                            CleanGOList();
                            if (targetGO == null)
                            {
                                state = MovementStates.Idle;
                                goto case MovementStates.Idle;
                            }
                            targetPosition = targetGO.transform.position;
                        }
                        goto case MovementStates.Traveling;
                        
                    case MovementStates.Traveling:
                        if (CheckCollision())
                            goto case MovementStates.Evade;
                        WrapCorrection();
                        targetDistance = Vector2.Distance(transform.position, targetPosition);
                        // Power-ups are driven straight into instead of kept at a distance and are
                        // excluded from collision checks.
                        takeTarget = targetGO && targetGO.tag == "PowerUp";

                        if (isPlayerBot && targetReachBehaviour == TargetReachBehaviour.TakeDistance)
                        {
                            // Maps missing life (0 to maxLife) through RangeMapper onto 3 to 10,
                            // so a more damaged bot keeps a larger distance.
                            minTargetDistance = MathUtils.RangeMapper(playerCtrl.maxLife - playerCtrl.life, 0, playerCtrl.maxLife, 3, 10);
                        }

                        angleToTarget = MathUtils.GetAngleRad(transform.position, targetPosition);


                        if (isPlayerBot && (targetGO == null || targetGO.tag != "Ship") && isEnemyPlayerInSight)
                        {
                            // Turbo starts only when energy exceeds the energyTreshold fraction of
                            // maxEnergy, but once active it continues while energy covers one
                            // frame of turboCost.
                            if ((playerCtrl.energy > playerCtrl.maxEnergy * playerCtrl.energyTreshold && !playerCtrl.turboActive)
                        || (playerCtrl.energy > playerCtrl.turboCost * Time.deltaTime && playerCtrl.turboActive))
                            {
                                playerCtrl.energy -= playerCtrl.turboCost * Time.deltaTime;
                                playerCtrl.requestTurbo = true;
                                playerCtrl.isEnergyUsed = true;
                            }
                            else
                            {
                                if (isPlayerBot)
                                {
                                    playerCtrl.requestTurbo = false;
                                }
                            }
                        }
                        else
                        {
                            if (isPlayerBot)
                            {
                                playerCtrl.requestTurbo = false;
                            }
                        }

                        // Otherwise the bot is inside minTargetDistance, so it pushes away from
                        // the target and drops to Idle; with targetGO still set, the next frame's
                        // Idle case enters Chasing again.
                        if (takeTarget 
                            || (targetDistance > minTargetDistance) 
                            || targetReachBehaviour == TargetReachBehaviour.IgnoreAll)
                        {
                            accelerationForce.x = Mathf.Cos(angleToTarget);
                            accelerationForce.y = Mathf.Sin(angleToTarget);
                        }
                        else
                        {
                            accelerationForce.x = -Mathf.Cos(angleToTarget);
                            accelerationForce.y = -Mathf.Sin(angleToTarget);
                            state = MovementStates.Idle;
                        }
                        break;
                    case MovementStates.Evade:
                        {
                            // The collider may have been destroyed since CheckCollision flagged
                            // it; then the interrupted state resumes.
                            if (potentialCollider == null)
                            {
                                lastPotentialCollider = null;
                                state = stateBackup;
                                break;
                            }
                            collisionAlert = false;
                            // Samples predicted positions from 0 up to predictionMaxTime in
                            // predictionTimeStep increments, using the values CheckCollision last
                            // set.
                            float time = 0;
                            while (time < (predictionMaxTime))
                            {
                                if (PredictCollisionWithGameObject(potentialCollider, time))
                                {
                                    collisionAlert = true;
                                    break;
                                }
                                time += predictionTimeStep;
                            }
                            if (!collisionAlert)
                            {
                                lastPotentialCollider = null;

                                state = stateBackup;
                                break;
                            }
                            else
                            {
                                if (collisionAlert && isPlayerBot)
                                {
                                    // The shield is raised when energy is above shieldTreshold or
                                    // an enemy player is visible, and the energy also meets the
                                    // same start or keep-alive rule used for turbo.
                                    if ((playerCtrl.energy > playerCtrl.maxEnergy * shieldTreshold 
                                        || isEnemyPlayerInSight )
                                        && ((playerCtrl.energy > playerCtrl.maxEnergy * playerCtrl.energyTreshold 
                                        && !playerCtrl.shieldActive) || (playerCtrl.energy > playerCtrl.shieldCost * Time.deltaTime 
                                        && playerCtrl.shieldActive)))
                                    {
                                        playerCtrl.energy -= playerCtrl.shieldCost * Time.deltaTime;
                                        playerCtrl.shieldActive = true;
                                        playerCtrl.isEnergyUsed = true;
                                    }
                                }

                                if (lastPotentialCollider != potentialCollider)
                                {
                                    // Starts from the angle GetAngleRad gives for the two
                                    // velocities and turns a quarter circle, the side chosen by
                                    // the sign of the velocities' cross product.
                                    evadeAngle = MathUtils.GetAngleRad(GetComponent<Rigidbody2D>().velocity, potentialCollider.GetComponent<Rigidbody2D>().velocity)
                                        + ((Mathf.PI / 2) * (Vector3.Cross(GetComponent<Rigidbody2D>().velocity, potentialCollider.GetComponent<Rigidbody2D>().velocity).z > 0 ? 1 : -1));
                                    float angleToCollider = MathUtils.GetAngleRad(transform.position, potentialCollider.transform.position);
                                    float angleDiff = MathUtils.NormalizeAngle(MathUtils.NormalizeAngle(evadeAngle * Mathf.Rad2Deg) - MathUtils.NormalizeAngle(angleToCollider * Mathf.Rad2Deg));
                                    // When the normalized difference from the bearing to the
                                    // collider is under 90 or over 270 degrees, the evade
                                    // direction is turned half a circle.
                                    if (angleDiff < 90 || angleDiff > 270)
                                    {
                                        evadeAngle = evadeAngle + Mathf.PI;
                                    }
                                }

                                //apply evade movement
                                accelerationForce.x = Mathf.Cos(evadeAngle);
                                accelerationForce.y = Mathf.Sin(evadeAngle);
                                lastPotentialCollider = potentialCollider;

                                break;
                            }

                        }
                }
            }

            // With factor 0.8, a change from (0,0) to (1,0) is applied as (0.8,0), then (0.96,0)
            // on the next frame.
            accelerationForceApply = Vector2.Lerp(accelerationForceApply, accelerationForce, 0.8f);
            transform.GetComponent<Rigidbody2D>().AddForce(new Vector2(accelerationForceApply.x * Time.deltaTime, accelerationForceApply.y * Time.deltaTime) * speedMultiplier);

            // The difference is last minus current position, which points against the movement;
            // adding a quarter circle orients the sprite, and tiny moves under 0.002 are ignored
            // so rotation does not jitter at rest.
            Vector3 diff = lastPosition - transform.position;
            if (diff.magnitude > 0.002f)
            {
                shipAngle = (Mathf.Atan2(diff.y, diff.x) + Mathf.PI / 2) * Mathf.Rad2Deg;
                currentShipAngle = Mathf.LerpAngle(currentShipAngle, shipAngle, 0.2f);
                transform.rotation = Quaternion.Euler(0, 0, currentShipAngle);
            }

            velocity = GetComponent<Rigidbody2D>().velocity;
            magnitude = velocity.magnitude;
            // Cap the velocity to a maximum
            
            float maxVelocityAtm = takeTarget 
                || targetGO == null 
                || targetDistance == 0
                ? maxVelocity
                : maxVelocity * Mathf.Clamp01(targetDistance / minTargetDistance);
            // Near a target the cap shrinks with distance: maxVelocity 4, targetDistance 0.25 and
            // minTargetDistance 0.5 give 4 × 0.5 = 2.
            if (magnitude > maxVelocityAtm)
            {
                GetComponent<Rigidbody2D>().velocity = Vector2.ClampMagnitude(GetComponent<Rigidbody2D>().velocity, maxVelocityAtm);
            }
            lastPosition = transform.position;
        }
    }


    bool CheckCollision()
    {
        // IgnoreAll bypasses avoidance, so Traveling never enters Evade in that mode.
        if (targetReachBehaviour == TargetReachBehaviour.IgnoreAll)
            return false;
        CleanGOList();
        collisionAlert = false;
        // Keeps candidates that are not power-ups, not the target unless TakeDistance, not aliens
        // already evading this object, and whose predicted path crosses ours or whose bound circle
        // touches our predicted path.
        var gos = goInSight.FindAll(delegate (GameObject o) {
            return o.tag != "PowerUp" && o.gameObject!=null
                && (targetReachBehaviour == TargetReachBehaviour.TakeDistance || o.gameObject != targetGO)
                && ((o.tag != "alien" || o.GetComponent<AIMovement>().potentialCollider != gameObject))
                && ( MathUtils.Intersects(gameObject.transform.position, GameUtils.PredictPosition(gameObject, predictionMaxTime), o.transform.position, GameUtils.PredictPosition(o, predictionMaxTime)) ||
                MathUtils.IntersectCircleLineSegment(o.transform.position, GameUtils.GetMaxBoundRadius(o), gameObject.transform.position, GameUtils.PredictPosition(gameObject, predictionMaxTime))
                );
        });
        foreach (var go in gos)
        {
            // Horizon and step come from speeds. Example: speeds 4 and 2 give step 0.3 / (4 / 2) =
            // 0.15 and horizon min(2.5, 4 × 0.5) = 2; step stays 0.15 within [0.1, 1.9], giving
            // samples at 0, 0.15, …, 1.95.
            predictionTimeStep = 0.3f / (Mathf.Max(go.GetComponent<Rigidbody2D>().velocity.magnitude, GetComponent<Rigidbody2D>().velocity.magnitude) / 2);
            predictionMaxTime = GetComponent<Rigidbody2D>().velocity.magnitude * 0.5f;
            predictionMaxTime = Mathf.Min(2.5f, predictionMaxTime);
            predictionTimeStep = Mathf.Min(predictionMaxTime - 0.1f, predictionTimeStep);
            predictionTimeStep = Mathf.Max(0.1f, predictionTimeStep);

            float time = 0;
            while (time < (predictionMaxTime))
            {
                if (PredictCollisionWithGameObject(go, time))
                {
                    potentialCollider = go;
                    collisionAlert = true;
                    if (state != MovementStates.Evade)
                        stateBackup = state;
                    state = MovementStates.Evade;
                    break;
                }
                time += predictionTimeStep;
            }
            if (collisionAlert)
                break;
        }

        // Fallback near check: a circle a tenth of the horizon ahead, sized by speed ratio but at
        // least a third of maxBoundSize. Example: maxBoundSize 1.2, speed 2, maxVelocity 4 gives
        // radius max(0.6, 0.4) = 0.6.
        if (!collisionAlert)
        {
            int layerMask = 1 << LayerMask.NameToLayer("Default");
            Vector2 position = GameUtils.PredictPosition(gameObject, predictionMaxTime / 10f);
            float radius = Mathf.Max(maxBoundSize * (GetComponent<Rigidbody2D>().velocity.magnitude / maxVelocity), maxBoundSize / 3 );
            Collider2D other = Physics2D.OverlapCircle(position, radius, layerMask);
            if (other != null && other.tag != "PowerUp")
            {
                potentialCollider = other.gameObject;
                collisionAlert = true;
                if (state != MovementStates.Evade)
                    stateBackup = state;
                state = MovementStates.Evade;
            }
        }
        return collisionAlert;
    }

    private bool PredictCollisionWithGameObject(UnityEngine.GameObject go, float predictTime)
    {
        // Huge asteroids are tested against their actual collider shape: our predicted position is
        // moved 0.6 × maxBoundSize toward the asteroid and checked as a point inside its collider.
        if (go.tag == "Asteroid" && go.GetComponent<AsteroidCtrl>().sizeClass == AsteroidCtrl.SizeClass.HUGE)
        {
            Vector2 tp = GameUtils.PredictPosition(gameObject, predictTime);
            tp = tp + MathUtils.AngleToVector2(MathUtils.GetAngle(tp, go.transform.position)) * (maxBoundSize / 2f * 1.2f);
            return go.GetComponent<Collider2D>().OverlapPoint(tp);
        }
        float goBound = GameUtils.GetMaxBoundRadius(go);
        float distance = Vector2.Distance(GameUtils.PredictPosition(gameObject, predictTime), GameUtils.PredictPosition(go, predictTime));
        // Example: avoidRadius 0.7 and a bound radius of 0.5 flag a collision when predicted
        // centers come within 0.85.
        return distance < avoidRadius / 2f + goBound;
    }

    //Collision methods with GameObjects
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only solid colliders are tracked, so other objects' sight triggers are ignored; the
        // lookup prevents duplicate entries.
        if (!other.isTrigger && goInSight.Find(o => o == other.gameObject) == null)
        {
            if (other.gameObject.GetComponentInChildren<Rigidbody2D>() != null)
                goInSight.Add(other.gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Removal mirrors the insertion test, so objects never added are not searched for removal.
        if (!other.isTrigger && goInSight.Find(o => o == other.gameObject) != null)
        {
            goInSight.Remove(other.gameObject);
        }
    }

}
