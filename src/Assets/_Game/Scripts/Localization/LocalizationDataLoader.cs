/*
 * Fills Registry.localizationDB from Language/LangDB.xml as key name mapped to language name and
 * text. Lookups use Registry.language and fall back to the English entry when the current language
 * is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationDataLoader  {
	
	// carrega LangDB.xml
	public static void LoadLocalizationData() {
		
		string path = "Language/LangDB.xml";

		XMLParser parser = new XMLParser();
		XMLNode data = parser.Parse(DownloadedData.Instance.GetFile(path).ReadToEnd());
		
		// Each load replaces the whole table. A duplicate key name, or a duplicate language within
		// one key, makes Add throw.
		Registry.localizationDB = new Dictionary<string, Dictionary<string, string>>();
		if (data.GetNodeList("Localization>0>Key") != null) {
			foreach (XMLNode node in data.GetNodeList("Localization>0>Key")) {

				Dictionary<string, string> translations = new Dictionary<string, string>();	
				if (node.GetNodeList("Loc") != null) {
					foreach (XMLNode locNode in node.GetNodeList("Loc")) {
						translations.Add(locNode.GetValue("@name"), locNode.GetValue("_text"));
					}
				}
				Registry.localizationDB.Add(node.GetValue("@name"), translations);
			}
		}
	}
	
	public static string GetLocalizatedKey(string key) {
		
		if (Registry.localizationDB.ContainsKey(key)) {
			if (Registry.localizationDB[key].ContainsKey(Registry.language.ToString())) {
				return Registry.localizationDB[key][Registry.language.ToString()];
			} else {
				// This throws if the key has no English entry either.
				return Registry.localizationDB[key][SupportedLanguage.English.ToString()];
			}
		} else {
			Debug.LogWarning("## ERROR: LOCALIZATION KEY NOT FOUND ##" + "\t" + "KEY: " + key);
			return "## LOC NOT FOUND ##";
		}
	}
}
