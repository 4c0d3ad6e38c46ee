/*
 * Spins the child tagged SpikeShip every frame at a rate mapped from the body's speed (0 to 4.4)
 * onto 90 to 600 degrees per second.
 */
using UnityEngine;

public class Grinder : MonoBehaviour {

	private GameObject spike;
	private float rotationSpeed = 10;
	private float minRotation = 90;
	private float maxRotation = 600;

	private void Start () {
	
		spike = gameObject.FindTaggedChild ("SpikeShip");

	}
	
	// Update is called once per frame
	private void Update () {

		rotationSpeed = MathUtils.RangeMapper (GetComponent<Rigidbody2D>().velocity.magnitude, 0, 4.4f, minRotation, maxRotation);
		
		spike.transform.Rotate (Vector3.forward, rotationSpeed * Time.deltaTime);

	}
}
