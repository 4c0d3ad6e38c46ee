using UnityEngine;

// Sets the TextMesh of its object to the string localizationID has in the current language (Registry.language).
// An empty localizationID, or one that is no key (MenuDetailDesc gives unlocalized values as their own ID), leaves the text as it is.
[RequireComponent(typeof(TextMesh))]
public class LanguageSwitch : MonoBehaviour
{
	public string localizationID;

	void Awake()
	{
		UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		if (!string.IsNullOrEmpty(localizationID) && Registry.localizationDB.ContainsKey(localizationID))
		{
			GetComponent<TextMesh>().text = LocalizationDataLoader.GetLocalizatedKey(localizationID);
		}
	}
}
