/*
 * Pushes a Rigidbody2D toward a target GameObject and caps its speed. In Auto mode, a trigger
 * CircleCollider2D collects nearby non-bullet, non-trigger, non-ally objects that carry a
 * Rigidbody2D into goInSight. Whenever no target is held, Update picks the nearest of them with
 * GameUtils.GetNearest and spawns a pooled lockMarker tinted with this sprite's colour. A target
 * is dropped when it leaves the trigger or is destroyed, and the marker is then despawned. In
 * Manual mode, Update never picks a target itself, so target has to be set from outside after
 * Start clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class TargetSeeker : MonoBehaviour {
	public enum TargetingMode{
		Manual,
		Auto
	}
	
	public enum TargetType{
		Ship,
		Bullet,
		Asteroid,
		Alien,
		PowerUp,
		Obstacle
	}

	public GameObject target;
	public TargetingMode targetingMode;
	public TargetType targetType;
	public bool seekOnlyTargetType;
	public float acceleration = 1f;
	public float maxSpeed = 3f;
	public float sightRange = 2f;

	public PlayerInputCtrl owner;

	public bool useMarker = true;
	private Transform lockMarker;

	private float angleToTarget;
	private Vector2 accelerationForce;

	private CircleCollider2D sightCollider;

	private Rigidbody2D rigidbody2D;

	public List<GameObject> goInSight; // ObjectInSight, this makes to count all object iN sight so if you can avoid killing it just because you where in a range. 

	void Awake () {
		rigidbody2D = transform.GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	void Start () {
		target = null;

		switch(targetingMode){
			case TargetingMode.Auto:
				PlaceSightCollider();
				break;
		}
	}

	/// <summary>
	/// Reuses the last trigger CircleCollider2D found, keeping that collider's own radius;
	/// sightRange applies only when a new collider has to be added.
	/// </summary>
	public void PlaceSightCollider(){
		foreach(CircleCollider2D c in GetComponents<CircleCollider2D>()){
			if (c.isTrigger){
				sightCollider = c;
			}
		}
		if (sightCollider == null){
			sightCollider = gameObject.AddComponent<CircleCollider2D>();
			sightCollider.isTrigger = true;
			sightCollider.radius = sightRange;
		}
	}

	// Update is called once per frame
	void Update () {
		// A destroyed or departed target leaves the marker behind, so it goes back to the pool
		// here.
		if (lockMarker != null && target == null){
			PoolManager.Pools["lockMarker"].Despawn(lockMarker.transform);
			lockMarker = null;
		}

		if (target != null){
			angleToTarget = MathUtils.GetAngleRad(transform.position, target.transform.position);

			// A unit vector along the angle, so the applied force always has magnitude equal to
			// acceleration.
			accelerationForce.x = Mathf.Cos(angleToTarget);
			accelerationForce.y = Mathf.Sin(angleToTarget);
			rigidbody2D.AddForce(accelerationForce * acceleration);

			Vector2 sp = rigidbody2D.velocity;
			if (sp.magnitude > maxSpeed){
				Vector2 clampedVelocity = rigidbody2D.velocity;
				// Velocity (4,3) has magnitude 5; with maxSpeed 3 it is scaled by 0.6 to
				// (2.4,1.8), keeping its direction.
				clampedVelocity *= maxSpeed/clampedVelocity.magnitude;
				rigidbody2D.velocity = clampedVelocity;
			}

			if (lockMarker != null && useMarker){
				lockMarker.position = target.transform.position;
			}
		} else {
			switch(targetingMode){
			case TargetingMode.Auto:
				// Destroyed Unity objects compare equal to null, so they are pruned before picking
				// the nearest one.
				CleanGOList();
				target = GameUtils.GetNearest(gameObject, goInSight, targetType.ToString(), seekOnlyTargetType);

				if (target != null && useMarker && lockMarker == null)
				{
					// Now will show target
					lockMarker = PoolManager.Pools["lockMarker"].Spawn("lockMarker", target.transform.position, Quaternion.identity);
					lockMarker.gameObject.ColorizeSprite(GetComponent<SpriteRenderer>().color, true);
				}
				break;
			}
		}
	}

	public void CleanGOList(){
		// Say goodbye to dead elements
		goInSight.RemoveAll(o => o == null);
	}

	void OnTriggerEnter2D(Collider2D other) {
		// The Find check stops the same object from being added twice.
		if (other.tag != "Bullet" && !other.isTrigger && !GameUtils.IsAlly(other.gameObject, owner) && goInSight.Find(o => o == other.gameObject) == null && other.gameObject.GetComponentInChildren<Rigidbody2D>() != null){
			goInSight.Add(other.gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		// Clearing the target makes the next Update choose a new one from the objects still in
		// sight.
		if (other.gameObject == target){
			target = null;
		}
		if (goInSight.Find(o => o == other.gameObject) != null){
			goInSight.Remove(other.gameObject);
		}
	}

	void OnDestroy(){
		// Not destroying marker may cause problems in the future
		if (lockMarker != null && useMarker){
			PoolManager.Pools["lockMarker"].Despawn(lockMarker);
			lockMarker = null;
		}
	}
}
