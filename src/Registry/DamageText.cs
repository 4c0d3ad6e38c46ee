using UnityEngine;

/// <summary>
/// Floating damage numbers over the ship: hits that come close together add up in one number, which rises and fades out.
/// A number that starts with damage is red, with healing green; the number of the killing hit is bigger.
/// </summary>
public class DamageText : MonoBehaviour
{
	public float showTime = 1.0f;
	public float sumTime = 0.3f;

	private TextMesh currentText;
	private float currentDamage;
	private float lastDamageTime;

	public void RegisterDamage(float damageAmount, bool isKill)
	{
		if (currentText == null || Time.time - lastDamageTime > sumTime)
		{
			GameObject textGO = new GameObject("DamageText");
			textGO.transform.position = transform.position + Vector3.up * 0.5f;
			textGO.AddComponent<MeshRenderer>();
			currentText = textGO.AddComponent<TextMesh>();
			currentText.color = damageAmount > 0 ? new Color(1.0f, 0.3f, 0.3f) : new Color(0, 1, 0);
			currentDamage = 0;
			iTween.MoveBy(textGO, iTween.Hash("y", 1.0f, "time", showTime));
			iTween.FadeTo(textGO, iTween.Hash("alpha", 0.0f, "time", showTime));
			Destroy(textGO, showTime);
		}
		currentDamage += damageAmount;
		lastDamageTime = Time.time;
		currentText.text = (currentDamage > 0 ? "-" : "+") + Mathf.CeilToInt(Mathf.Abs(currentDamage));
		if (isKill)
		{
			currentText.transform.localScale = Vector3.one * 1.5f;
		}
	}
}
