/*
 * Holds one spawn entry's random respawn interval, its last spawned copy and the countdown
 * RandomSpawnCtrl drives.
 */
using UnityEngine;
using System;

[Serializable]
public class RandomSpawnElement : SpawnableObject {
	public float minRespawnTime = 0f;
	public float maxRespawnTime = 0f;
	[HideInInspector]
	public GameObject respawnedObj;
	[HideInInspector]
	public float currentRespawnTime = 0f;
	public bool justOne = true;
	public void ResetTime() {
		currentRespawnTime = UnityEngine.Random.Range(minRespawnTime, maxRespawnTime);
	}
}
