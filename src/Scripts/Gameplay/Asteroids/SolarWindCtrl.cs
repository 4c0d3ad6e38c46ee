/*
 * Simulates solar wind by setting the global Physics2D.gravity. The direction comes from the
 * object's z rotation plus 90 degrees, scaled by the current wind strength. With maxGustTime above
 * zero, the wind cycles through a calm delay, a gust at windIntensity, and a re-roll of timers
 * and, optionally, direction; otherwise it blows steadily. The particle effects start and stop
 * when the wind turns on or off and are scaled to its strength. This work only runs when the angle
 * or the strength has changed since it last ran.
 */
using UnityEngine;

public class SolarWindCtrl : MonoBehaviour {
    public float windIntensity;
    public float autoRotationIntensity;
    public float minGustTime;
    public float maxGustTime;
    public float minDelayTime;
    public float maxDelayTime;

    public bool randomDirection;

    private Vector2 gravity;
    private CFX_AutoRotate autoRotate;
    private ParticleSystem[] particles;
    private ParticleSystem waves;

    private float currentGustTime;
    private float currentDelayTime;
    private float currentWindIntensity;

    /// <summary>
    /// Starting at Epsilon rather than 0 forces the first Update through the change block. In gust
    /// mode that first pass sees strength 0 after Epsilon, so it stops the particles and sets
    /// gravity to zero.
    /// </summary>
    private float lastZ = Mathf.Epsilon;
    private float lastWindIntensity = Mathf.Epsilon;

    private void Awake() {
        autoRotate = GetComponent<CFX_AutoRotate>();
        particles = transform.FindChild("Particles").GetComponentsInChildren<ParticleSystem>();
        waves = transform.FindChild("SolarWave").GetComponentInChildren<ParticleSystem>();
    }

    void Start() {
        if (randomDirection) {
            transform.rotation = Quaternion.Euler(Vector3.forward * Random.Range(0, 360));
        }
    }

    // Update is called once per frame
    void Update() {
        if (maxGustTime > 0) { // only if gusts
            // On the first frame both timers are 0, so the re-roll branch runs first, and every
            // cycle begins with a calm delay.
            if (currentDelayTime > 0) { // wait time between next gust
                currentDelayTime -= Time.deltaTime;
            } else if (currentGustTime > 0) { // within gust time
                currentGustTime -= Time.deltaTime;
                currentWindIntensity = windIntensity;
            } else { // end of gust -> change direction
                if (randomDirection) {
                    transform.rotation = Quaternion.Euler(Vector3.forward * Random.Range(0, 360));
                }
                currentWindIntensity = 0f;
                currentDelayTime = Random.Range(minDelayTime, maxDelayTime);
                currentGustTime = Random.Range(minGustTime, maxGustTime);
            }
        } else { // as a single one instead of gusts
            currentWindIntensity = windIntensity;
        }

        // Pushed every frame, so changes in the Inspector show up at once.
        autoRotate.rotation.z = autoRotationIntensity;
        if (transform.rotation.eulerAngles.z != lastZ || currentWindIntensity != lastWindIntensity) {
            if (lastWindIntensity == 0 && currentWindIntensity > 0) { // play wind when it starts
                foreach (ParticleSystem p in particles) {
                    p.Play();
                }
                waves.Play();
            } else if (lastWindIntensity > 0 && currentWindIntensity == 0) { // stop the wind
                foreach (ParticleSystem p in particles) {
                    p.Stop();
                }
                waves.Stop();
            }

            if (currentWindIntensity > 0) { // how wind affects particle system
                foreach (ParticleSystem p in particles) {
                    // Lifetime scales inversely with strength while speed scales with it, so the
                    // distance a particle travels stays at 4.7 × 8.8 = 41.36. Example: strength 2
                    // gives lifetime 2.35, speed 17.6 and emission 20.
                    p.startLifetime = (4.7f / currentWindIntensity);
                    p.startSpeed = (8.8f * currentWindIntensity);
                    p.emissionRate = (10f * currentWindIntensity);
                }
                // The same rule holds for the waves: 3.7 × 12 = 44.4 units of travel at any
                // strength.
                waves.startLifetime = (3.7f / currentWindIntensity);
                waves.startSpeed = (12f * currentWindIntensity);
                waves.emissionRate = (0.59f * currentWindIntensity);
            }

            gravity = MathUtils.AngleToVector2(transform.rotation.eulerAngles.z + 90) * currentWindIntensity;
            // Replaces gravity for the whole 2D physics world; zero strength gives zero gravity.
            Physics2D.gravity = gravity;

            lastZ = transform.rotation.eulerAngles.z;
            lastWindIntensity = currentWindIntensity;
        }
    }
}
