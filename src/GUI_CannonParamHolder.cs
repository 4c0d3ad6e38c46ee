using UnityEngine;

// On a CannonForSelection prefab: the cannon's stats for the selector panel's bars, normalized to 0..1.
public class GUI_CannonParamHolder : MonoBehaviour
{
	/// <summary>
	/// Read by ChangeCannon, which puts normalizedLife on the distance bar.
	/// </summary>
	public float normalizedCoolDown;
	public float normalizedDamage;
	public float normalizedLife;
}
