using System.Collections.Generic;
using UnityEngine;

public static class LocalizationDataLoader  {
	
	// carrega LangDB.xml
	public static void LoadLocalizationData() {
		
		string text = "Language/LangDB.xml";

		XMLParser parser = new XMLParser();
		XMLNode data = parser.Parse(DownloadedData.Instance.GetFile(text).ReadToEnd());
		
		Registry.localizationDB = new Dictionary<string, Dictionary<string, string>>();
		if (data.GetNodeList("Localization>0>Key") != null) {
			foreach (XMLNode node in data.GetNodeList("Localization>0>Key")) {

				Dictionary<string, string> temp = new Dictionary<string, string>();	
				if (node.GetNodeList("Loc") != null) {
					foreach (XMLNode node2 in node.GetNodeList("Loc")) {
						temp.Add(node2.GetValue("@name"), node2.GetValue("_text"));
					}
				}
				Registry.localizationDB.Add(node.GetValue("@name"), temp);
			}
		}
	}
	
	public static string GetLocalizatedKey(string key) {
		
		if (Registry.localizationDB.ContainsKey(key)) {
			if (Registry.localizationDB[key].ContainsKey(Registry.language.ToString())) {
				return Registry.localizationDB[key][Registry.language.ToString()];
			} else {
				return Registry.localizationDB[key][SupportedLanguage.English.ToString()];
			}
		} else {
			Debug.LogWarning("## ERROR: LOCALIZATION KEY NOT FOUND ##" + "\t" + "KEY: " + key);
			return "## LOC NOT FOUND ##";
		}
	}
}
