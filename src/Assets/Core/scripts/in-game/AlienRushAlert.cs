using UnityEngine;
using System.Collections;

/// <summary>
/// The alien rush alert: Play shows it and buzzes buzzTimes times, every buzzInterval seconds, then hides it (GameSetup spawns the aliens then).
/// </summary>
public class AlienRushAlert : MonoBehaviour
{
	public float buzzInterval = 1.0f;
	public int buzzTimes = 3;

	public void Play()
	{
		gameObject.SetActive(true);
		StartCoroutine(Buzz());
	}

	IEnumerator Buzz()
	{
		for (int i = 0; i < buzzTimes; i++)
		{
			SoundUtils.PlaySound("gui/beep3");
			yield return new WaitForSeconds(buzzInterval);
		}
		gameObject.SetActive(false);
	}
}
