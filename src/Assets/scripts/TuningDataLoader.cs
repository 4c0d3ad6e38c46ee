/*
 * Parses the tuning XML from the downloaded data into Registry.tuningDB, which maps section names
 * to tables of floats, then copies three cannon conversion values into Registry fields. Values
 * parse with the invariant culture.
 */
using System.Collections.Generic;
using System.Globalization;

public static class TuningDataLoader
{
	// loads Tuning/TuningDB.xml: a Section per prefab or rule set, a Value per tuning key
	public static void LoadTuningData()
	{
		string path = "Tuning/TuningDB.xml";

		XMLParser parser = new XMLParser();
		XMLNode data = parser.Parse(DownloadedData.Instance.GetFile(path).ReadToEnd());

		Registry.tuningDB = new Dictionary<string, Dictionary<string, float>>();
		if (data.GetNodeList("Tuning>0>Section") != null)
		{
			foreach (XMLNode node in data.GetNodeList("Tuning>0>Section"))
			{
				Dictionary<string, float> section = new Dictionary<string, float>();
				if (node.GetNodeList("Value") != null)
				{
					foreach (XMLNode valueNode in node.GetNodeList("Value"))
					{
						// Add throws if a value name repeats within a section, and Parse throws on
						// text that is not a number.
						section.Add(valueNode.GetValue("@name"), float.Parse(valueNode.GetValue("_text"), CultureInfo.InvariantCulture));
					}
				}
				Registry.tuningDB.Add(node.GetValue("@name"), section);
			}
		}

		// the bots' weapons (AIWeapon) convert as the cannons do
		Dictionary<string, float> cannonConversion = Registry.tuningDB["CannonConversion"];
		// This throws if the CannonConversion section or any of the three keys is missing.
		Registry.bulletDamageConversion = cannonConversion["bulletDamageConversion"];
		Registry.bulletLifeConversion = cannonConversion["bulletLifeConversion"];
		Registry.bulletCoolDownConversion = cannonConversion["bulletCoolDownConversion"];
	}
}
