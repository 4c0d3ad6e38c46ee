using UnityEngine;

// A picture that exists once per language (e.g. the drawn "EXIT" title of the quit window): shows on the SpriteRenderer of
// its object the sprite of Registry.language, or the English one when that language has none.
[RequireComponent(typeof(SpriteRenderer))]
public class LocalizatedAsset : MonoBehaviour
{
	public Sprite[] sprites;

	public void UpdateLanguage()
	{
		// A language past the end of sprites falls back to English, so the English sprite must
		// exist.
		int index = (int)Registry.language < sprites.Length ? (int)Registry.language : (int)SupportedLanguage.English;
		GetComponent<SpriteRenderer>().sprite = sprites[index];
	}
}
