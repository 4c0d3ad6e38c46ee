/*
 * Reads one sector's XML file, picked by location and sector number, and builds that sector's
 * settings and spawn lists from it. Every public method reloads and reparses the file into the
 * shared static data field before reading it, so each call overwrites what the last one parsed.
 * The three spawn loaders read the same item shape: a prefab path attribute, required count or
 * timing values, a position type, optional flags, and Component elements whose param children
 * become flat entries tagged with the component class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class SectorDataLoader : MonoBehaviour {
	
	private static string textData;
	private static string xmlData;
	/// <summary>
	/// This holds the parsed tree of the file loaded most recently, and every loader overwrites it
	/// before reading.
	/// </summary>
	private static XMLNode data;
	
	private static void LoadXml(Structures.LocationEnum location, Structures.SectorEnum sector) {
		// The sector is cast to int, so its number is used and not its name. Location A with
		// sector value 2 gives SectorData/A_2.xml.
		string path = string.Format("SectorData/{0}_{1}.xml", location, (int) sector);

		XMLParser parser = new XMLParser();
		data = parser.Parse(DownloadedData.Instance.GetFile(path).ReadToEnd());
	}
	
	/// <summary>
	/// Enum.Parse and float.Parse throw on a missing or misspelled value, so nothing falls back to
	/// a default.
	/// </summary>
	public static SectorSettings LoadSetting(Structures.LocationEnum location, Structures.SectorEnum sector) {
		
		LoadXml(location, sector);
		
		// Each colour is three numbers from 0 to 255 separated by pipes. They are parsed with the
		// invariant culture so a dot decimal works in any locale, then divided by 255; 255|128|0
		// gives about (1, 0.5, 0) with alpha 1.
		return new SectorSettings {
			mapSize = (Structures.MapSizeEnum) Enum.Parse(typeof(Structures.MapSizeEnum), data.GetValue("Settings>0>MapSize>0>_text")),
			difficulty = (Structures.DifficultyEnum) Enum.Parse(typeof(Structures.DifficultyEnum), data.GetValue("Settings>0>Difficulty>0>_text")),
			ambientColor = new Color( float.Parse(data.GetValue("Settings>0>AmbientColor>0>_text").Split('|')[0], CultureInfo.InvariantCulture) / 255, float.Parse(data.GetValue("Settings>0>AmbientColor>0>_text").Split('|')[1], CultureInfo.InvariantCulture) / 255, float.Parse(data.GetValue("Settings>0>AmbientColor>0>_text").Split('|')[2], CultureInfo.InvariantCulture) / 255),
			backColor = new Color( float.Parse(data.GetValue("Settings>0>BackColor>0>_text").Split('|')[0], CultureInfo.InvariantCulture) / 255, float.Parse(data.GetValue("Settings>0>BackColor>0>_text").Split('|')[1], CultureInfo.InvariantCulture) / 255, float.Parse(data.GetValue("Settings>0>BackColor>0>_text").Split('|')[2], CultureInfo.InvariantCulture) / 255)
		};
	}
	
	/// <summary>
	/// Background items are put on the Background layer and marked cosmetic. Rotation, IsKinematic
	/// and size are optional, while min, max, positionType and onScreen are required.
	/// </summary>
	public static List<InitialSpawnObject> LoadBackgroundSpawn(Structures.LocationEnum location, Structures.SectorEnum sector) {

		LoadXml(location, sector);
		
		List<InitialSpawnObject> resultList = new List<InitialSpawnObject>();
		
		if (data.GetNodeList("BackgroundSpawn>0>Item") != null) {
			foreach (XMLNode node in data.GetNodeList("BackgroundSpawn>0>Item")) {
				InitialSpawnObject newObj = new InitialSpawnObject();
				// Resources.Load returns null when the path has no such asset, and that null is
				// stored as the prefab.
				newObj.prefab = (GameObject) Resources.Load(node.GetValue("@path"), typeof(GameObject));
				newObj.customLayer = "Background";
				newObj.isCosmetic = true;
				newObj.minNumElements = int.Parse (node.GetValue("min>0>_text"));
				newObj.maxNumElements = int.Parse (node.GetValue("max>0>_text"));
				newObj.positionType = (PositionTypeEnum) Enum.Parse(typeof(PositionTypeEnum), node.GetValue("positionType>0>_text"));
				// GetNodeList checks that the child element exists before its value is read, so an
				// absent option keeps the object's default.
				if (node.GetNodeList("rotation") != null) {
					newObj.customRotation = float.Parse (node.GetValue("rotation>0>_text"), CultureInfo.InvariantCulture);
				}
				if (node.GetNodeList("IsKinematic") != null) {
					newObj.isKinematic = bool.Parse (node.GetValue("IsKinematic>0>_text"));
				}
				if (node.GetNodeList("size") != null) {
					newObj.customSize = float.Parse (node.GetValue("size>0>_text"), CultureInfo.InvariantCulture);
				}
				// x and y are read only for the custom position type; other types leave
				// customPosition unset.
				if (newObj.positionType == PositionTypeEnum.custom) {
					newObj.customPosition = new Vector2( float.Parse (node.GetValue("x>0>_text"), CultureInfo.InvariantCulture), float.Parse (node.GetValue("y>0>_text"), CultureInfo.InvariantCulture) );
				}
				newObj.onScreen = bool.Parse (node.GetValue("onScreen>0>_text"));
				
				newObj.customProperties = new List<CustomPropertyDetail>();
				if (node.GetNodeList("Component") != null) {
					foreach (XMLNode component in node.GetNodeList("Component")) {
						// A component with no params adds nothing. Each param becomes its own
						// entry repeating the component's class, so three params give three
						// entries.
						if (component.GetNodeList("param") == null) continue;
						foreach (XMLNode param in component.GetNodeList("param")) {
							CustomPropertyDetail detail = new CustomPropertyDetail();
							
							detail.className = component.GetValue("@class");
							detail.value = param.GetValue("_text");
							detail.valueName = param.GetValue("@name");
							detail.valueType = param.GetValue("@type");
							
							newObj.customProperties.Add(detail);
						}
					}
				}
				
				resultList.Add(newObj);
			}
		}
		
		return resultList;
	}
	
	/// <summary>
	/// This uses the same item format as the background list, minus the layer, cosmetic, rotation,
	/// size and kinematic settings. It has an optional isUnique instead.
	/// </summary>
	public static List<InitialSpawnObject> LoadInitialSpawn(Structures.LocationEnum location, Structures.SectorEnum sector) {
		
		LoadXml(location, sector);
		
		List<InitialSpawnObject> resultList = new List<InitialSpawnObject>();
		
		if (data.GetNodeList("InitialSpawn>0>Item") != null) {
			foreach (XMLNode node in data.GetNodeList("InitialSpawn>0>Item")) {
				InitialSpawnObject newObj = new InitialSpawnObject();
				newObj.prefab = (GameObject) Resources.Load(node.GetValue("@path"), typeof(GameObject));
				newObj.minNumElements = int.Parse (node.GetValue("min>0>_text"));
				newObj.maxNumElements = int.Parse (node.GetValue("max>0>_text"));
				newObj.positionType = (PositionTypeEnum) Enum.Parse(typeof(PositionTypeEnum), node.GetValue("positionType>0>_text"));
				if (node.GetNodeList("isUnique") != null) {
					newObj.isUnique = bool.Parse (node.GetValue("isUnique>0>_text"));
				}
				if (newObj.positionType == PositionTypeEnum.custom) {
					newObj.customPosition = new Vector2( float.Parse (node.GetValue("x>0>_text"), CultureInfo.InvariantCulture), float.Parse (node.GetValue("y>0>_text"), CultureInfo.InvariantCulture) );
				}
				newObj.onScreen = bool.Parse (node.GetValue("onScreen>0>_text"));
				
				newObj.customProperties = new List<CustomPropertyDetail>();
				if (node.GetNodeList("Component") != null) {
					foreach (XMLNode component in node.GetNodeList("Component")) {
						if (component.GetNodeList("param") == null) continue;
						foreach (XMLNode param in component.GetNodeList("param")) {
							CustomPropertyDetail detail = new CustomPropertyDetail();
							
							detail.className = component.GetValue("@class");
							detail.value = param.GetValue("_text");
							detail.valueName = param.GetValue("@name");
							detail.valueType = param.GetValue("@type");
							
							newObj.customProperties.Add(detail);
						}
					}
				}
				
				resultList.Add(newObj);
			}
		}
		
		return resultList;
	}
	
	/// <summary>
	/// Periodic items carry respawn times instead of element counts, plus a required justOne flag.
	/// Respawn times go through int.Parse, so a decimal value such as 2.5 throws.
	/// </summary>
	public static List<RandomSpawnElement> LoadPeriodicSpawn(Structures.LocationEnum location, Structures.SectorEnum sector) {
		
		LoadXml(location, sector);
		
		List<RandomSpawnElement> resultList = new List<RandomSpawnElement>();
		
		// A file with no PeriodicSpawn items yields an empty list.
		if (data.GetNodeList("PeriodicSpawn>0>Item") != null) {
			foreach (XMLNode node in data.GetNodeList("PeriodicSpawn>0>Item")) {
				RandomSpawnElement newObj = new RandomSpawnElement();
				newObj.prefab = (GameObject) Resources.Load(node.GetValue("@path"), typeof(GameObject));
				newObj.minRespawnTime = int.Parse (node.GetValue("minRespawnTime>0>_text"));
				newObj.maxRespawnTime = int.Parse (node.GetValue("maxRespawnTime>0>_text"));
				newObj.justOne = bool.Parse (node.GetValue("justOne>0>_text"));
				newObj.positionType = (PositionTypeEnum) Enum.Parse(typeof(PositionTypeEnum), node.GetValue("positionType>0>_text"));
				if (node.GetNodeList("isUnique") != null) {
					newObj.isUnique = bool.Parse (node.GetValue("isUnique>0>_text"));
				}
				if (newObj.positionType == PositionTypeEnum.custom) {
					newObj.customPosition = new Vector2( float.Parse (node.GetValue("x>0>_text"), CultureInfo.InvariantCulture), float.Parse (node.GetValue("y>0>_text"), CultureInfo.InvariantCulture) );
				}
				newObj.onScreen = bool.Parse (node.GetValue("onScreen>0>_text"));
				
				newObj.customProperties = new List<CustomPropertyDetail>();
				if (node.GetNodeList("Component") != null) {
					foreach (XMLNode component in node.GetNodeList("Component")) {
						if (component.GetNodeList("param") == null) continue;
						foreach (XMLNode param in component.GetNodeList("param")) {
							CustomPropertyDetail detail = new CustomPropertyDetail();
							
							detail.className = component.GetValue("@class");
							detail.value = param.GetValue("_text");
							detail.valueName = param.GetValue("@name");
							detail.valueType = param.GetValue("@type");
							
							newObj.customProperties.Add(detail);
						}
					}
				}
				
				resultList.Add(newObj);
			}
		}
		
		return resultList;
	}
}
