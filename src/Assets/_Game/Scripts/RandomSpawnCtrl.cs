/*
 * Counts down a timer per RandomSpawnElement and, when it runs out, instantiates the prefab with a
 * random z rotation, applies its custom field values and, for unique elements, empties
 * objectsToRespawn lists on the new object. Spawn can also be called directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomSpawnCtrl : MonoBehaviour {

	public List<RandomSpawnElement> objects;

	// Use this for initialization
	void Start () {
	
		foreach (RandomSpawnElement obj in objects) {
			obj.ResetTime();
		}
	}
	
	public GameObject Spawn(GameObject original, bool onScreen) {
		return Spawn(original, onScreen, PositionTypeEnum.random, Vector2.zero);
	}
	
	public GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType, Vector2 position) {
		
		Quaternion spawnRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f));

		// spawn position
		Vector3 spawnPos = new Vector3();
		switch (posType) {
		case PositionTypeEnum.random:
			
			if (onScreen) {
				List<Vector2> playerPositionList = new List<Vector2>();
				foreach (PlayerInputCtrl player in Registry.gameSetup.inGamePlayers) {
					playerPositionList.Add(player.transform.position);
				}
				// On-screen spawns pass every in-game player's position to RandomOnScreen.
				spawnPos = Camera.main.RandomOnScreen(playerPositionList);
			}
			else {
				spawnPos = Camera.main.RandomOffScreen();
			}
			break;
		case PositionTypeEnum.custom:
			// The Vector2 becomes a Vector3 with z = 0; any other posType leaves the origin.
			spawnPos = position;
			break;
		}
		
		// spawns!
		return Instantiate(original, spawnPos, spawnRotation) as GameObject;
	}
	
	void Update () {
		
		foreach (RandomSpawnElement obj in objects) {
			if (obj.currentRespawnTime > 0) {
				obj.currentRespawnTime -= Time.deltaTime;
			}
			else {
				
				// The timer is re-rolled before the justOne check, so a blocked element waits a
				// fresh interval before trying again.
				obj.ResetTime();

				// A destroyed Unity object compares equal to null, so justOne elements respawn
				// only after their last copy is gone.
				if (!obj.justOne || obj.respawnedObj == null) {
					// spawns!
					obj.respawnedObj = Spawn(obj.prefab, obj.onScreen);
					// sets custom properties
					foreach (CustomPropertyDetail detail in obj.customProperties) {
						GameUtils.SetFieldValue(obj.respawnedObj.GetComponent(detail.className), detail.valueName, detail.value, detail.valueType);
					}
					// check if all of its siblings need to clear awayFromSpawn list
					if (obj.isUnique) {
						foreach(Component component in obj.respawnedObj.GetComponents<Component>()) {
							if (component.GetType().GetField("objectsToRespawn") != null) {
								component.GetType().GetField("objectsToRespawn").SetValue(component, new List<GameObject>());
							}
						}
					}
				}
			}
		}
	}
}
