/*
 * Populates the scene once at start: each configured entry yields a random number of instances,
 * which are then adjusted in layer, component fields, physics and scale, and cosmetic ones lose
 * their colliders and move to the Background sorting layer. The Spawn overloads chain toward the
 * last one, filling in a random position type and a random angle, and that one chooses the
 * position and instantiates. Afterwards the controller registers itself in Registry.spawnCtrl for
 * later Spawn calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

[Serializable]
public class InitialSpawnObject : SpawnableObject {
	public int minNumElements;
	public int maxNumElements;
}

public class SpawnCtrl : MonoBehaviour {
	public List<InitialSpawnObject> objects;

	// Use this for initialization
	void Start () {
		foreach(InitialSpawnObject o in objects){
			// The integer Range excludes its upper bound: min 2 and max 5 give 2, 3 or 4
			// instances.
			int numElements = UnityEngine.Random.Range(o.minNumElements, o.maxNumElements);
			for (int i = 0; i < numElements; i++){
				GameObject element;
				// A rotation of 0 falls through to a random angle, so an exact 0° rotation cannot
				// be requested.
				if (o.customRotation == 0){
					element = Spawn (o.prefab, o.onScreen, o.positionType, o.customPosition, o.isCosmetic);
				} else {
					element = Spawn (o.prefab, o.onScreen, o.positionType, o.customPosition, o.customRotation, o.isCosmetic);
				}

				if (o.customLayer != String.Empty){
					element.SetLayerRecursively(LayerMask.NameToLayer(o.customLayer));
				}

				if (element.GetComponent<DamageableObj>() != null){
					element.GetComponent<DamageableObj>().Init();
				}

				foreach(CustomPropertyDetail p in o.customProperties){
					element.GetComponent(p.className).SetFieldValue(p.valueName, p.value, p.valueType);
				}

				// Any component exposing a field named objectsToRespawn gets a fresh empty list.
				if (o.isUnique){
					foreach(var p in element.GetComponents<Component>()){
						if (p.GetType().GetField("objectsToRespawn") != null){
							p.GetType().GetField("objectsToRespawn").SetValue(p, new List<GameObject>());
						}
					}
				}
				if (o.isKinematic && element.GetComponent<Rigidbody2D>() != null){
					element.GetComponent<Rigidbody2D>().isKinematic = true;
				}

				// Replaces the prefab's scale with a uniform one; cosmetic entries then multiply
				// it by 1.2.
				if (o.customSize != 1f){
					element.transform.localScale = Vector3.one * o.customSize;
				}

				if (o.isCosmetic){
					foreach(Collider2D c in element.GetComponentsInChildren<Collider2D>()){
						Destroy (c);
					}

					element.transform.position += Vector3.forward * UnityEngine.Random.Range(500f, 600f);
					element.transform.localScale = element.transform.localScale * 1.2f;

					// Assumes cosmetic prefabs carry a Rigidbody2D.
					element.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
				
					if (element.GetComponent<AsteroidCtrl>() != null){
						element.GetComponent<AsteroidCtrl>().isCosmetic = true;
					}

					if (element.GetComponent<WrapFX>() != null){
						Destroy (element.GetComponent<WrapFX>());
					}

					foreach(SpriteRenderer sr in element.GetComponentsInChildren<SpriteRenderer>()){
						sr.sortingLayerName = "Background";
					}
				}
			}
		}

		Registry.spawnCtrl = this;
	}

	public GameObject Spawn(GameObject original, bool onScreen, bool isCosmetic = false){
		return Spawn(original, onScreen, PositionTypeEnum.random, Vector2.zero, isCosmetic);
	}
	public GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType, Vector2 position, bool isCosmetic = false){
		float randomAngle = UnityEngine.Random.Range(0.0f, 360.0f);
		return Spawn (original, onScreen, posType, position, randomAngle, isCosmetic);
	}
	public GameObject Spawn(GameObject original, bool onScreen, PositionTypeEnum posType, Vector2 position, float rotationAngle, bool isCosmetic = false){
		Quaternion rot = Quaternion.Euler(0,0,rotationAngle);
		Vector3 posToChecked = new Vector3();

		// posToChecked stays at the origin for any other position type.
		switch(posType){
		case PositionTypeEnum.random:
			if (onScreen){
				List<Vector2> excludedPoints = new List<Vector2>();
				foreach(PlayerInputCtrl p in Registry.gameSetup.inGamePlayers){
					excludedPoints.Add (p.transform.position);
				}

				if (isCosmetic){
					posToChecked = Camera.main.RandomOnScreen();
				} else {
					// The prefab's larger renderer extent, or 1 when it has no Renderer, is passed
					// with the player positions to RandomOnScreen.
					float safeDistance = 1f;
					if (original.GetComponent<Renderer>() != null){
						safeDistance = Mathf.Max(original.GetComponent<Renderer>().bounds.size.x, original.GetComponent<Renderer>().bounds.size.y);
					}
					posToChecked = Camera.main.RandomOnScreen(excludedPoints, safeDistance);
				}
			} else {
				if (isCosmetic){
					posToChecked = Camera.main.RandomOffScreenGenerate();
				} else {
					posToChecked = Camera.main.RandomOffScreen();
				}

			}
			break;
		case PositionTypeEnum.custom:
			// The Vector2 converts with z = 0.
			posToChecked = position;
			break;
		}

		return (GameObject)(Instantiate (original, posToChecked, rot));
	}
}
