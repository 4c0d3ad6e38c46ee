/*
 * Every public loader first calls LoadXml, which caches the parsed tree of one config in two
 * static fields, and then walks that tree. LoadEvents builds each rule's parameter tables with
 * LoadParams. It then adds list-valued children under fixed keys: VarMatching into onParams, and
 * VarActions, Systems and customProperties into doParams. A malformed value makes Enum.Parse,
 * float.Parse or bool.Parse throw, which ends the whole load with no partial result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads a challenge's config, ChallengeData/<config>.xml under DownloadedData: its dialogs and its events.
/// An Event names the event it waits for ("on") and the action it does ("do"); its On/Do children are the event's and the
/// action's parameters (name, type int|float|bool|Vector2 "x|y", else string), VarMatching the conditions, VarAction the
/// variables it changes, System the ship systems it sets, Component/param the fields it sets on an element.
/// </summary>
public static class ChallengeDataLoader
{
	/// <summary>
	/// Tree of the config named by dataConfig, shared by all three loaders.
	/// </summary>
	private static XMLNode data;
	private static string dataConfig;

	// LoadSetting, LoadDialogs and LoadEvents read the same config: it is parsed once.
	private static void LoadXml(string config)
	{
		// Only the last config is kept: loading A, then B, then A parses A a second time.
		if (config == dataConfig)
		{
			return;
		}
		string path = string.Format("ChallengeData/{0}.xml", config);

		XMLParser parser = new XMLParser();
		data = parser.Parse(DownloadedData.Instance.GetFile(path).ReadToEnd());
		// Set only after a successful read and parse, so if either throws, the earlier config
		// stays cached and the next call retries.
		dataConfig = config;
	}

	public static ChallengeSettings LoadSetting(string config)
	{
		LoadXml(config);

		// Nothing is read from the tree yet; the call only fills the cache.
		return new ChallengeSettings();
	}

	public static List<ChallengeDialog> LoadDialogs(string config)
	{
		LoadXml(config);

		List<ChallengeDialog> resultList = new List<ChallengeDialog>();

		if (data.GetNodeList("Dialogs>0>Dialog") != null)
		{
			foreach (XMLNode node in data.GetNodeList("Dialogs>0>Dialog"))
			{
				ChallengeDialog dialog = new ChallengeDialog();
				dialog.ID = node.GetValue("@id");
				dialog.actor = (ActorEnum)Enum.Parse(typeof(ActorEnum), node.GetValue("@actor"));
				dialog.text = node.GetValue("_text");

				resultList.Add(dialog);
			}
		}

		return resultList;
	}

	public static List<ChallengeEvent> LoadEvents(string config)
	{
		LoadXml(config);

		List<ChallengeEvent> resultList = new List<ChallengeEvent>();

		if (data.GetNodeList("Events>0>Event") != null)
		{
			foreach (XMLNode node in data.GetNodeList("Events>0>Event"))
			{
				ChallengeEvent newEvent = new ChallengeEvent();
				newEvent.OnEvent = (ChallengeEventTypeEnum)Enum.Parse(typeof(ChallengeEventTypeEnum), node.GetValue("@on"));
				newEvent.doType = (ChallengeActionTypeEnum)Enum.Parse(typeof(ChallengeActionTypeEnum), node.GetValue("@do"));
				// LoadParams always returns a table, possibly empty, so the keys added below never
				// hit a null.
				newEvent.onParams = LoadParams(node, "On");
				newEvent.doParams = LoadParams(node, "Do");

				if (node.GetNodeList("VarMatching") != null)
				{
					List<VarMatching> matchings = new List<VarMatching>();
					foreach (XMLNode rule in node.GetNodeList("VarMatching"))
					{
						// Invariant culture makes "0.5" parse the same under every locale.
						matchings.Add(new VarMatching(rule.GetValue("@name"), (VarMatchEnum)Enum.Parse(typeof(VarMatchEnum), rule.GetValue("@match")), float.Parse(rule.GetValue("_text"), CultureInfo.InvariantCulture)));
					}
					newEvent.onParams["VarMatching"] = matchings;
				}

				if (node.GetNodeList("VarAction") != null)
				{
					List<VarAction> actions = new List<VarAction>();
					foreach (XMLNode rule in node.GetNodeList("VarAction"))
					{
						actions.Add(new VarAction(rule.GetValue("@name"), (VarActionEnum)Enum.Parse(typeof(VarActionEnum), rule.GetValue("@action")), float.Parse(rule.GetValue("_text"), CultureInfo.InvariantCulture)));
					}
					newEvent.doParams["VarActions"] = actions;
				}

				if (node.GetNodeList("System") != null)
				{
					Dictionary<ShipSystem, bool> systems = new Dictionary<ShipSystem, bool>();
					foreach (XMLNode system in node.GetNodeList("System"))
					{
						// Dictionary.Add throws when the same system is named twice in one event.
						systems.Add((ShipSystem)Enum.Parse(typeof(ShipSystem), system.GetValue("@name")), bool.Parse(system.GetValue("_text")));
					}
					newEvent.doParams["Systems"] = systems;
				}

				// the element actions always get their list of fields to set
				if (newEvent.doType == ChallengeActionTypeEnum.PlaceElement || newEvent.doType == ChallengeActionTypeEnum.UpdateElement)
				{
					// Created even without Component children, so events of both element actions
					// always carry the key, at worst with an empty list.
					List<CustomPropertyDetail> customProperties = new List<CustomPropertyDetail>();
					if (node.GetNodeList("Component") != null)
					{
						foreach (XMLNode component in node.GetNodeList("Component"))
						{
							foreach (XMLNode param in component.GetNodeList("param"))
							{
								CustomPropertyDetail detail = new CustomPropertyDetail();

								// Each param becomes one detail tagged with its Component's class:
								// three params give three details.
								detail.className = component.GetValue("@class");
								detail.value = param.GetValue("_text");
								detail.valueName = param.GetValue("@name");
								// The type stays a raw string; converting the value is left to
								// whoever reads the list.
								detail.valueType = param.GetValue("@type");

								customProperties.Add(detail);
							}
						}
					}
					newEvent.doParams["customProperties"] = customProperties;
				}

				resultList.Add(newEvent);
			}
		}

		return resultList;
	}

	/// <summary>
	/// Keys are the name attributes, so a repeated name keeps the last value; the type match is
	/// case-sensitive, so "Int" falls through to string.
	/// </summary>
	private static Hashtable LoadParams(XMLNode node, string tag)
	{
		Hashtable result = new Hashtable();

		if (node.GetNodeList(tag) != null)
		{
			foreach (XMLNode param in node.GetNodeList(tag))
			{
				string value = param.GetValue("_text");
				switch (param.GetValue("@type"))
				{
				case "int":
					result[param.GetValue("@name")] = int.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "float":
					result[param.GetValue("@name")] = float.Parse(value, CultureInfo.InvariantCulture);
					break;
				case "bool":
					result[param.GetValue("@name")] = bool.Parse(value);
					break;
				case "Vector2":
					// Example: "1.5|-2" gives (1.5, -2); parts after the second are ignored, and a
					// value without '|' throws IndexOutOfRangeException.
					result[param.GetValue("@name")] = new Vector2(float.Parse(value.Split('|')[0], CultureInfo.InvariantCulture), float.Parse(value.Split('|')[1], CultureInfo.InvariantCulture));
					break;
				default:
					result[param.GetValue("@name")] = value;
					break;
				}
			}
		}

		return result;
	}
}
