/*
 * Runs a deployable turret mounted on an AsteroidCtrl. Call Init after Awake has cached the
 * components, with asteroidCtrl.owner already set. Init reads the AlphaGaiser tuning values, keeps
 * the turret closed with AI movement off, tints it in the owner's colour and pushes it once.
 * Update counts down the activation time while Close, then calls Open. Open shows the open parts
 * and turns on movement. While Open, Update runs down lifeTime and then deals the asteroid damage
 * equal to its current life. Follow does nothing here.
 */
using UnityEngine;

public class GaiserTurretCtrl : MonoBehaviour {
    public GameObject[] closeApparatus;
    public GameObject[] openApparatus;
    public bool active;
    public enum States { Close, Open, Follow }
    public States state;

    private float activationCoolDown;
    private float speed;
    private AsteroidCtrl asteroidCtrl;
    private AIMovement movement;
    private AIWeapon weapon;
    private float lifeTime;

    private void Awake() {
        asteroidCtrl = GetComponent<AsteroidCtrl>();
        movement = GetComponent<AIMovement>();
        weapon = GetComponentInChildren<AIWeapon>();
    }

    public void Init() {
        activationCoolDown = Registry.tuningDB["AlphaGaiser"]["mineActivationTime"];
        // Negated, so the force in Init pushes against the direction the turret faces.
        speed = -Registry.tuningDB["AlphaGaiser"]["mineLauchSpeed"];
        weapon.normalizedDamage = Registry.tuningDB["AlphaGaiser"]["turretDamage"];
        lifeTime = Registry.tuningDB["AlphaGaiser"]["turretLife"];

        // Called after normalizedDamage is assigned, so the weapon refreshes with the tuned value.
        weapon.UpdateData();

        state = States.Close;
        movement.enabled = false;

        // Needs a non-null owner on the asteroid, so the owner must be assigned before Init.
        GameUtils.ColorizeSprite(gameObject, asteroidCtrl.owner.color, true, "Colorizable");
        foreach (GameObject g in openApparatus) {
            g.SetActive(false);
        }
        foreach (GameObject g in closeApparatus) {
            g.SetActive(true);
        }

        // A single push; after it the body only drifts, because movement stays disabled until
        // Open.
        GetComponent<Rigidbody2D>().AddForce(speed * MathUtils.RotationToVector2(transform.rotation));
    }

    void Start() {
    }
    public void Open() {
        active = true;
        foreach (GameObject g in openApparatus) {
            g.SetActive(true);
        }
        foreach (GameObject g in closeApparatus) {
            g.SetActive(false);
        }
        state = States.Open;
        gameObject.PlaySound("deployer/active", loop: false, oldie: true);
        gameObject.layer = asteroidCtrl.gameObject.layer;
        // The weapon child gets the same layer as the turret.
        weapon.gameObject.layer = gameObject.layer;
        movement.enabled = true;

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
                // A tuned life of 0 or less leaves the turret open for good. Once the countdown
                // crosses zero the guard fails, so the lethal damage happens only once.
                if (lifeTime > 0) {
                    lifeTime -= Time.deltaTime;
                    if (lifeTime <= 0) {
                        asteroidCtrl.Damage(asteroidCtrl.life);
                    }
                }
                break;
            case States.Follow:
                break;
        }
    }
}
