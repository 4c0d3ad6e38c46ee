using UnityEngine;

// The hull's stat bars on a selector panel: each bar is scaled along x to its value (0..1).
public class GUI_ShipStats : MonoBehaviour
{
	public float accelerationValue;
	public float energyValue;
	public float lifeValue;
	public float massValue;
	public float speedValue;
	public float turboValue;

	public Transform accelerationBar;
	public Transform energyBar;
	public Transform lifeBar;
	public Transform massBar;
	public Transform speedBar;
	public Transform turboBar;

	/// <summary>
	/// Bars are reapplied every frame, so writing a value is enough. Every bar Transform must be
	/// assigned, or SetBar throws on a null reference.
	/// </summary>
	void Update()
	{
		SetBar(accelerationBar, accelerationValue);
		SetBar(energyBar, energyValue);
		SetBar(lifeBar, lifeValue);
		SetBar(massBar, massValue);
		SetBar(speedBar, speedValue);
		SetBar(turboBar, turboValue);
	}

	void SetBar(Transform bar, float value)
	{
		Vector3 scale = bar.localScale;
		// Only x changes, so each bar keeps its own y and z scale.
		scale.x = Mathf.Clamp01(value);
		bar.localScale = scale;
	}
}
