using UnityEngine;

// Sets the TextMesh of its object to the string localizationID has in the current language (Registry.language).
// An empty localizationID leaves the text as it is.
[RequireComponent(typeof(TextMesh))]
public class LanguageSwitch : MonoBehaviour
{
	public string localizationID;

	void Start()
	{
		UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		if (!string.IsNullOrEmpty(localizationID))
		{
			GetComponent<TextMesh>().text = LocalizationDataLoader.GetLocalizatedKey(localizationID);
		}
	}
}
