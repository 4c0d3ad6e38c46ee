/*
 * Each entry names a prefab, where to place it (random by default, or a custom position with
 * rotation and size), its flags, and field values to set on its components.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// What SpawnCtrl and RandomSpawnCtrl spawn, and how.
/// </summary>
[Serializable]
public class SpawnableObject
{
	public GameObject prefab;
	public PositionTypeEnum positionType = PositionTypeEnum.random;
	public Vector2 customPosition;
	public float customRotation = 0f;
	public float customSize = 1f;
	public string customLayer = String.Empty;
	public bool onScreen;
	public bool isUnique;
	public bool isKinematic;
	public bool isCosmetic;
	/// <summary>
	/// Starts as an empty list rather than null, so new entries always have a list.
	/// </summary>
	public List<CustomPropertyDetail> customProperties = new List<CustomPropertyDetail>();
}
