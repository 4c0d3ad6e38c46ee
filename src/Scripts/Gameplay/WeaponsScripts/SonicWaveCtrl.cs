/*
 * Drives the HarmRifle's short-lived sonic wave, which pushes, damages and jitters rigid bodies
 * that overlap it. Its lifetime and force values come from Registry.tuningDB. Update counts the
 * life down, fades the tint in the last 0.2 seconds and removes the object once life reaches zero,
 * while OnTriggerStay2D acts on each overlapping non-trigger body every physics step.
 */
using UnityEngine;

public class SonicWaveCtrl : MonoBehaviour {
    private float damage;
    private float sonicForce;
    private float sonicShakeAmount;
    public int ownerInt;
    public float currentLife;
    private MeshRenderer meshRenderer;
    public Color color;
    private OffSetScroller offsetScroller;

    private void Awake() {
        // A life set before Awake is kept; only a zero value falls back to the tuned default.
        if (currentLife == 0) {
            currentLife = Registry.tuningDB["HarmRifle"]["sonicLife"];
        }
        meshRenderer = GetComponentInChildren<MeshRenderer>();
        offsetScroller = GetComponentInChildren<OffSetScroller>();
    }

    private void Start() {
        currentLife = Registry.tuningDB["HarmRifle"]["sonicLife"];
        sonicForce = Registry.tuningDB["HarmRifle"]["sonicForce"];
        sonicShakeAmount = Registry.tuningDB["HarmRifle"]["sonicShakeAmount"];
        damage = Registry.tuningDB["HarmRifle"]["sonicDamage"];
    }

    /// <summary>
    /// Resets the scroller and restores the full life, so a reused wave starts over rather than
    /// keeping its spent timer.
    /// </summary>
    private void OnSpawned() {
        offsetScroller.Init();
        currentLife = Registry.tuningDB["HarmRifle"]["sonicLife"];
    }

    void Update() {
        // Alpha scales with the life left in the final 0.2 seconds: at 0.1 seconds left, the tint
        // is at half opacity.
        if (currentLife < 0.2f) {
            meshRenderer.material.SetColor("_TintColor", color.GetWithAlpha(currentLife / 0.2f));
        }
        if (currentLife <= 0f) {
            GameUtils.DestroyOrDespawn(gameObject);
        } else {
            currentLife -= Time.deltaTime;
        }
    }

    void OnTriggerStay2D(Collider2D other) {
        if (!other.isTrigger) {
            if(other.GetComponent<Rigidbody2D>() != null) {

                bool isSlingable = true;



                // Pushes the body straight away from the wave's center, with magnitude sonicForce.
                float angle = MathUtils.GetAngleRad(transform.position, other.transform.position);
                Vector2 force = new Vector2(Mathf.Cos(angle) * sonicForce, Mathf.Sin(angle) * sonicForce);
                other.GetComponent<Rigidbody2D>().AddForce(force);
                switch (other.gameObject.tag) {
                    case "Asteroid":
                        AsteroidCtrl asteroid = other.GetComponent<AsteroidCtrl>();
                        asteroid.lastHitBy = ownerInt;
                        // Damage is scaled by frame time, so sonicDamage is a rate per second of
                        // contact, not a per-hit amount.
                        asteroid.Damage(damage * Time.deltaTime);
                        // Only asteroids can opt out of the shake; every other tag leaves
                        // isSlingable true.
                        isSlingable = asteroid.isSlingable;
                        break;
                    case "Ship":
                        PlayerInputCtrl player = other.GetComponent<PlayerInputCtrl>();
                        player.lastHitBy = ownerInt;
                        player.Damage(damage * Time.deltaTime, false, false);
                        break;
                    case "Alien":
                        DamageableObj enemyAlien = other.GetComponent<DamageableObj>();
                        enemyAlien.lastHitBy = ownerInt;
                        enemyAlien.Damage(damage * Time.deltaTime);
                        break;
                }

                // Moves the body by up to sonicShakeAmount on x and y independently and leaves z
                // alone.
                if (isSlingable) {
                    other.transform.position += new Vector3(Random.Range(-sonicShakeAmount, sonicShakeAmount), Random.Range(-sonicShakeAmount, sonicShakeAmount), 0);
                }
            }
        }
    }

}
