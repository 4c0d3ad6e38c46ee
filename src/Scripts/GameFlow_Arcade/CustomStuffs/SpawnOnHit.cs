/*
 * Spawns one randomly chosen object at a randomly chosen spawn point when something with a listed
 * tag collides with or enters this object, at most once per cooldown period. Update counts the
 * cooldown down to zero, and both the collision and trigger callbacks funnel into Spawn, which
 * gates on that cooldown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnOnHit : MonoBehaviour {
	public List<GameObject> spawnPoints;
	public List<GameObject> spawnObjs;

	public List<string> sensibleTags;

	public bool spawnOnCollision;
	public bool spawnOnTrigger;

	public float spawnCooldown;
	float currentCooldown;
	
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
		currentCooldown = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (currentCooldown > 0){
			currentCooldown -= Time.deltaTime;
			// Clamping to exactly zero matters because Spawn only fires when the cooldown equals
			// 0.
			if (currentCooldown < 0){
				currentCooldown = 0;
			}
		}
	}

	void Spawn(string otherTag){
		if (currentCooldown == 0 && spawnPoints.Count > 0 && spawnObjs.Count > 0 && sensibleTags.Contains (otherTag)){
			currentCooldown = spawnCooldown;
			GameObject targetObj = spawnObjs[UnityEngine.Random.Range(0, spawnObjs.Count)];
			GameObject spawnPoint = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Count)];
			GameUtils.Spawn(targetObj, true, PositionTypeEnum.custom, spawnPoint.transform.position, MathUtils.GetAngle(transform.position, spawnPoint.transform.position));
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		if (spawnOnCollision && other.collider != null){
			Spawn(other.collider.tag);
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		if (spawnOnTrigger && other != null){
			Spawn(other.tag);
		}
	}
}
