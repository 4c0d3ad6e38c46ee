/*
 * Swings a transform around z by sin(phase) × amplitude degrees; a root rotator advances its phase
 * at a rate scaled by the owning player's speed when one is found, never below minRate, and a
 * chained rotator follows its parent with more amplitude and a lag.
 */
using UnityEngine;

public class SineRotator : MonoBehaviour {
	
	public SineRotator parentRotator;
	public float amplitude;
	public float rate;
	private float currentRate;
	public float currentValue;
	
	private PlayerInputCtrl playerInputCtrl;
	
	public float minRate = 1f;
	public float velocityRateMod = 1f;
	
	void Awake() {
		
		playerInputCtrl = GetComponentInParent<PlayerInputCtrl>();
	}
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		if (parentRotator != null) {
			rate = parentRotator.rate;
			// Parent amplitude 10 gives 12 here, and 14.4 one link further down.
			amplitude = parentRotator.amplitude * 1.2f;
			currentValue = parentRotator.currentValue - (rate * 0.1f);
		}
		else {
			
			if (playerInputCtrl != null) {
				currentRate = playerInputCtrl.rigidbody2D.velocity.magnitude / playerInputCtrl.maxVelocity * velocityRateMod * rate;
			}
			else {
				currentRate = rate;
			}
			
			currentRate = Mathf.Max(minRate, currentRate);
			currentValue += Time.deltaTime * currentRate;
		}
		
		transform.localRotation = Quaternion.AngleAxis(Mathf.Sin(currentValue) * amplitude, Vector3.forward);
	}
}
