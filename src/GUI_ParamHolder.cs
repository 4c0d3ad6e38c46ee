using UnityEngine;

// On a ShipHullForSelection prefab: the hull's stats for the selector panel's bars, normalized to 0..1.
public class GUI_ParamHolder : MonoBehaviour
{
	/// <summary>
	/// Read by ChangeShip right after the hull is instantiated, one field per bar.
	/// </summary>
	public float normalizedAcceleration;
	public float normalizedMass;
	public float normalizedMaxEnergy;
	public float normalizedMaxLife;
	public float normalizedMaxVelocity;
	public float normalizedTurboMultiplier;
}
