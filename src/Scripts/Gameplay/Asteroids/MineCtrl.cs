/*
 * Runs a proximity mine mounted on an AsteroidCtrl. Init reads the Deployer tuning values, sets up
 * the TargetSeeker's range, speed and owner, pushes the mine against its facing direction and
 * keeps the seeker off. When the activation time runs out, Open turns on the seeker and starts a
 * blinking light. Update switches between Open and Follow depending on whether the seeker has a
 * target. In Follow the blink gets faster as the target comes closer, and at explosionDistance the
 * asteroid takes damage equal to its full life. Blast spawns a DamageExplosion carrying the mine's
 * owner and damage.
 */
using UnityEngine;

public class MineCtrl : MonoBehaviour {
    public GameObject openApparatus;
    public GameObject openLight;
    public GameObject[] lights;
    public bool active;
    public enum States { Close, Open, Follow }
    public States state;

    /// <summary>
    /// Seconds between light flashes; Update changes it while following.
    /// </summary>
    private float pulseTime = 1f;
    /// <summary>
    /// How long each flash stays on.
    /// </summary>
    private float onPulseTime = 0.1f;
    private float activationCoolDown;
    public GameObject explosionFX;
    public float explosionDamage;
    private Transform target;
    private float speed;
    private float currentPulseTime;
    private float currentOnPulseTime;
    private float targetDistance;
    private float explosionDistance;
    private TargetSeeker seeker;
    private AsteroidCtrl asteroidCtrl;

    private void Awake() {
        seeker = GetComponent<TargetSeeker>();
        asteroidCtrl = GetComponent<AsteroidCtrl>();
    }

    public void Init() {
        explosionDamage = Registry.tuningDB["Deployer"]["mineDamage"];
        activationCoolDown = Registry.tuningDB["Deployer"]["mineActivationTime"];
        explosionDistance = Registry.tuningDB["Deployer"]["mineExplosionDistance"];
        seeker.sightRange = Registry.tuningDB["Deployer"]["mineSensorRange"];
        speed = -Registry.tuningDB["Deployer"]["mineLauchSpeed"];
        seeker.maxSpeed = Registry.tuningDB["Deployer"]["mineSpeed"];
        seeker.acceleration = Registry.tuningDB["Deployer"]["mineAttractionSpeed"];
        seeker.owner = asteroidCtrl.owner;
        seeker.PlaceSightCollider();
        state = States.Close;
        openApparatus.SetActive(false);
        openLight.SetActive(false);
        GetComponent<Rigidbody2D>().AddForce(speed * MathUtils.RotationToVector2(transform.rotation));
        seeker.enabled = false;
    }

    void Start() {
    }

    public void Blast() {
        GameObject dExplosion = (GameObject)Instantiate(CacheUtils.GetGameObject("FX/DamageExplosion"), transform.position, Quaternion.identity);
        dExplosion.GetComponent<DamageExplosion>().owner = asteroidCtrl.owner;
        dExplosion.GetComponent<DamageExplosion>().damage = explosionDamage;
        // Life type: hurts the life of asteroids, ships and aliens, never their energy.
        dExplosion.GetComponent<DamageExplosion>().type = DamageExplosion.DamageType.Life;
        dExplosion.GetComponent<DamageExplosion>().color = Color.white;
        dExplosion.GetComponent<DamageExplosion>().explosionFX = explosionFX;
    }

    public void Open() {
        active = true;
        openApparatus.SetActive(true);
        state = States.Open;
        SetLight(true);
        // Open lights up at once. Lights go off after onPulseTime (0.1 s) and flash again after
        // pulseTime.
        currentOnPulseTime = onPulseTime;
        currentPulseTime = pulseTime;
        gameObject.PlaySound("deployer/active", loop: false, oldie: true);
        // Moves to the Default layer on arming.
        gameObject.layer = LayerMask.NameToLayer("Default");
        seeker.enabled = true;
    }

    public void SetLight(bool on) {
        // Beeps only while following. Open sets the state to Open before its first SetLight, so
        // arming is silent.
        if (state == States.Follow) {
            gameObject.PlaySound("deployer/beep", loop: false, oldie: true);
        }
        openLight.SetActive(on);
        foreach (GameObject l in lights) {
            l.SetActive(on);
        }
    }

    void Update() {
        switch (state) {
            case States.Close:
                activationCoolDown -= Time.deltaTime;
                if (activationCoolDown <= 0) {
                    Open();
                }
                break;
            case States.Open:
                if (seeker.target != null) {
                    state = States.Follow;
                } else {
                    // Losing a target restores the slow 1 s blink.
                    pulseTime = 1f;
                }
                break;
            case States.Follow:
                if (seeker.target == null) {
                    state = States.Open;
                } else {
                    float distance = Vector2.Distance(transform.position, seeker.target.transform.position);
                    // Example: with sightRange 4 and the target 2 away, the period is 0.5 s. The
                    // new value takes effect at the next reload, so the countdown already running
                    // finishes first.
                    pulseTime = distance / seeker.sightRange;
                    // The mine is destroyed through its own asteroid damage; Blast is not called
                    // here.
                    if (distance <= explosionDistance) {
                        asteroidCtrl.Damage(asteroidCtrl.life);
                    }

                }
                break;
        }
        if (active) {
            // When the period runs out, the lights turn on and both countdowns reload; the
            // on-countdown below then turns them off.
            if (currentPulseTime > 0) {
                currentPulseTime -= Time.deltaTime;
                if (currentPulseTime <= 0) {
                    SetLight(true);
                    currentPulseTime = pulseTime;
                    currentOnPulseTime = onPulseTime;
                }
            }

            if (currentOnPulseTime > 0) {
                currentOnPulseTime -= Time.deltaTime;
                if (currentOnPulseTime <= 0) {
                    SetLight(false);
                }
            }
        }
    }
}
