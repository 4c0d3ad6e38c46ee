using UnityEngine;

// The cannon's stat bars on a selector panel: each bar is scaled along x to its value (0..1).
public class GUI_CannonStats : MonoBehaviour
{
	public float damageValue;
	public float distanceValue;
	public float fireRateValue;

	public Transform damageBar;
	public Transform distanceBar;
	public Transform fireRateBar;

	/// <summary>
	/// Bars are reapplied every frame, so setting a value is enough; all three bar Transforms must
	/// be assigned.
	/// </summary>
	void Update()
	{
		SetBar(damageBar, damageValue);
		SetBar(distanceBar, distanceValue);
		SetBar(fireRateBar, fireRateValue);
	}

	void SetBar(Transform bar, float value)
	{
		Vector3 scale = bar.localScale;
		// Out-of-range values are clamped: 1.4 draws full, -0.2 draws empty.
		scale.x = Mathf.Clamp01(value);
		bar.localScale = scale;
	}
}
