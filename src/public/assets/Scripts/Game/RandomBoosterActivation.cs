/*
 * Pulses a Rigidbody2D forward in random bursts. Each cycle runs a randomly timed off phase, with
 * the child thrust particles stopped, and then a randomly timed on phase. The on phase plays a
 * turbo sound, starts the particles and pushes the body along its facing. A new pair of times is
 * then drawn.
 */
using UnityEngine;

public class RandomBoosterActivation : MonoBehaviour {

    public float boostOnTimeMin = 0.3f;
    public float boostOnTimeMax = 0.8f;
    public float boostOffTimeMin = 1.0f;
    public float boostOffTimeMax = 3.0f;
    private float currentOnTime;
    private float currentOffTime;
    public float acceleration = 1.0f;
    /// <summary>
    /// Starts true so that the first off phase stops any particles that are already playing.
    /// </summary>
    private bool activated = true;

    private ParticleSystem[] thrust;

	// Use this for initialization
    void Awake()
    {
        thrust = GetComponentsInChildren<ParticleSystem>();   
    }

	void Start () {
	}

    void ResetTime()
    {
        
        currentOnTime = Random.Range(boostOnTimeMin, boostOnTimeMax);
        currentOffTime = Random.Range(boostOffTimeMin, boostOffTimeMax);

    }

	// Update is called once per frame
	void Update () {
        if (currentOffTime > 0)
        {
            currentOffTime -= Time.deltaTime;
            if (activated)
            {
                activated = false;
                foreach (ParticleSystem system in thrust)
                {
                    if (system != null)
                        system.Stop();
                }
            }
                
        }
        else if (currentOnTime > 0)
        {
            currentOnTime -= Time.deltaTime;
            if (!activated)
            {
                activated = true;
				gameObject.PlaySound("turbo/turbo2.1", false, 0.0f);
                foreach (ParticleSystem system in thrust)
                {
                    if (system != null)
                        system.Play();
                }
            }
            // The force is scaled by deltaTime, so the total push of an on phase follows its
            // length and not the frame rate.
            GetComponent<Rigidbody2D>().AddForce(MathUtils.AngleToVector2(transform.rotation.eulerAngles.z + 90) * acceleration * Time.deltaTime);
        }
        else
        {
            // Both timers start at zero, so the first Update lands here. Each cycle spends one
            // frame here with no countdown and no force.
            ResetTime();
        }

	}
}
