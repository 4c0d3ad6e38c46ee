/*
 * Steers a Rigidbody2D in a wave by pushing it each frame along its current heading tilted by a
 * sine offset.
 */
using UnityEngine;

public class SineMovement : MonoBehaviour {

	public float amplitude = 1f;
	public float rate = 1f;
	public float power = 1f;
	private Vector2 accelerationForce;
	private float angleToTarget;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		angleToTarget = MathUtils.GetAngleRad(transform.position, (Vector2) transform.position + GetComponent<Rigidbody2D>().velocity);
		// Offset swings within ±amplitude; force is a unit vector at that angle times power.
		angleToTarget += Mathf.Sin(Time.time * rate)  * amplitude;
		accelerationForce.x = Mathf.Cos( angleToTarget );
		accelerationForce.y = Mathf.Sin( angleToTarget );

		transform.GetComponent<Rigidbody2D>().AddForce(accelerationForce * power);
	}
}
