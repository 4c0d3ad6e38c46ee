// Before the match: ShipSelector, Map, Rules and the selection prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SelectionScenes
{
	/// <summary>
	/// These are the suffixes of the normalized fields that Normalized sets on a hull's
	/// GUI_ParamHolder, e.g. normalizedMass.
	/// </summary>
	static readonly string[] hullStats = { "Acceleration", "Mass", "MaxEnergy", "MaxLife", "MaxVelocity", "TurboMultiplier" };
	/// <summary>
	/// These are the same kind of suffixes for GUI_CannonParamHolder.
	/// </summary>
	static readonly string[] cannonStats = { "CoolDown", "Damage", "Life" };
	/// <summary>
	/// Map places the location buttons left to right in this order.
	/// </summary>
	static readonly string[] locations = { "UrukBelt", "UrobosSerpentis", "LuthienVII", "VishakaSystem", "LeonisPrime", "NebulaChimerea", "StectorG62", "GalaxyCore" };

	// SelectorPanelCtrl's objects that are plain art the panel shows and hides.
	static readonly string[] panelObjects = { "maskUpSx", "maskUpDx", "maskDwSx", "maskDwDx", "backCircle", "glyphCircle", "readySx", "readyDx",
		"shipShadow", "upperBar", "arrowSx", "arrowDx", "bountyCircle", "underTitle", "centerSlot", "underShipName", "underCannon", "emptyBG",
		"hintButton1", "hintButton1b", "hintButton2", "hintButton3", "hintButton4", "textGroup_ShipStat", "textGroup_WeaponStat",
		"teamSelectionPanel", "arrowDWDX", "arrowDWSX", "statLocked", "botIcon2" };

	public static void Register()
	{
		// Each hull value except None gets two prefabs: the selectable version and a locked
		// sprite.
		foreach (Structures.ShipHulls hull in Enum.GetValues(typeof(Structures.ShipHulls)))
		{
			if (hull == Structures.ShipHulls.None)
				continue;
			// name is declared inside the loop body, so each lambda captures its own copy and
			// builds its own hull even if it runs after the loop.
			string name = hull.ToString();
			Build.Prefab("ShipHullForSelection/" + name, () => HullForSelection(name));
			Build.Prefab("ShipHullLocked/" + name, () => Build.Sprite(name, null, art: "ShipHullLocked/" + name).gameObject);
		}
		foreach (Structures.ShipCannons cannon in Enum.GetValues(typeof(Structures.ShipCannons)))
		{
			if (cannon == Structures.ShipCannons.None)
				continue;
			string name = cannon.ToString();
			Build.Prefab("CannonForSelection/" + name, () =>
			{
				// A root-level Colorizable sprite. Its holder takes the cannon stats from the
				// tuning section named after the cannon.
				GameObject root = Build.Sprite(name, null, 0f, 0f, "Colorizable", "CannonForSelection/" + name).gameObject;
				Normalized(root.With<GUI_CannonParamHolder>(), name, cannonStats);
				return root;
			});
			Build.Prefab("CannonLocked/" + name, () => Build.Sprite(name, null, art: "CannonLocked/" + name).gameObject);
		}

		Host.RegisterScene("ShipSelector", ShipSelector);
		Host.RegisterScene("Map", Map);
		Host.RegisterScene("Rules", () =>
		{
			Build.SceneBasics();
			// The tip sprite is made before the controller so it can be handed to r.tipGO.
			SpriteRenderer tip = Build.Sprite("tip", null, 0f, -2f);
			Build.Text("rulesTitle", null, "RULES", 0f, 6f);
			Build.Go("Rules").With<RulesCtrl>(r =>
			{
				r.tipGO = tip;
				// Three tips are loaded from Resources; a path with no asset leaves null in its
				// slot.
				r.tips = new Sprite[] { Resources.Load<Sprite>("tips/tip01"), Resources.Load<Sprite>("tips/tip02"), Resources.Load<Sprite>("tips/tip03") };
				r.timeToLeave = 5f;
			});
		});
	}

	// The inspector's normalized values (0..1) of a holder, from the 1..5 values of the tuning section named like the prefab.
	static void Normalized(Component holder, string section, string[] stats)
	{
		// Each stat reads the key normalized plus the stat name from the section and divides it by
		// 5, so 3 becomes 0.6 and 5 becomes 1. The holder must have a public field of that same
		// name, or GetField returns null and the call throws.
		foreach (string stat in stats)
			holder.GetType().GetField("normalized" + stat).SetValue(holder, Registry.tuningDB[section]["normalized" + stat] / 5f);
	}

	static GameObject HullForSelection(string name)
	{
		GameObject root = Build.Go(name);
		Normalized(root.With<GUI_ParamHolder>(), name, hullStats);
		// There are two colour layers. name_color uses the main art and tag Colorizable;
		// name_color2 uses the _2 art and tag Colorizable2.
		SpriteRenderer color = Build.Sprite(name + "_color", root, 0f, 0f, "Colorizable", "ShipHullForSelection/" + name);
		Build.Sprite(name + "_color2", root, 0f, 0f, "Colorizable2", "ShipHullForSelection/" + name + "_2");
		Build.Go("thrust", root, 0f, -0.5f, "Thrust").With<ParticleSystem>();
		Build.Go("cannonPlace", root, 0f, 0.2f, "CannonPlace");
		// Only the Proto hull gets sparks and ProtoSelection.
		if (name == "Proto")
		{
			List<Electricity> sparks = new List<Electricity>();
			for (int i = 0; i < 2; i++)
			{
				// side is -1 for spark1 and 1 for spark2. So spark1 runs from (-0.3, 0.3) to
				// (-0.3, -0.3), and spark2 does the same at x 0.3.
				float side = i == 0 ? -1f : 1f;
				sparks.Add(Build.Go("spark" + (i + 1), root).With<Electricity>(e =>
				{
					e.origin = Build.Go("from", root, side * 0.3f, 0.3f).transform;
					e.destination = Build.Go("to", root, side * 0.3f, -0.3f).transform;
				}));
			}
			// ProtoSelection gets the same list the loop filled, with a maxHold of 0.5.
			root.With<ProtoSelection>(p => { p.sparks = sparks; p.maxHold = 0.5f; });
		}
		return root;
	}

	static void ShipSelector()
	{
		Build.SceneBasics();
		// The panels are built first; SelectionSceneCtrl receives this array below.
		SelectorPanelCtrl[] panels = new SelectorPanelCtrl[4];
		for (int i = 0; i < 4; i++)
			panels[i] = Panel(i);

		// The round header sits at (0, 9), with its title at x -1 and the match number at x 1.
		GameObject round = Build.Go("Round", (Transform)null, 0f, 9f);
		Build.Text("roundTitle", round, "ROUND", -1f, 0f);
		TextMesh matchNum = Build.Text("txt_MatchNum", round, "", 1f, 0f);
		GameObject[] countDown = new GameObject[4];
		// countDown0 is empty and countDown1..3 read 1, 2 and 3. All four, along with bountyGO and
		// teamGO, sit at the same point (0, 7).
		for (int i = 0; i < 4; i++)
			countDown[i] = Build.Text("countDown" + i, null, i == 0 ? "" : i.ToString(), 0f, 7f).gameObject;
		GameObject bounty = Build.Text("bountyGO", null, "PLACE YOUR BOUNTY", 0f, 7f).gameObject;
		GameObject team = Build.Text("teamGO", null, "CHOOSE YOUR TEAM", 0f, 7f).gameObject;

		GameObject win = Build.Go("addBotsWin", (Transform)null, 0f, 0f);
		Build.Text("title", win, "ADD BOTS", 0f, 2f);
		Build.Text("botsLabel", win, "BOTS", -1f, 0f);
		Build.Text("skillLabel", win, "SKILL", -1f, -1f);
		AddBotsPopupCtrl popup = win.With<AddBotsPopupCtrl>(a =>
		{
			a.txt_botsNum = Build.Text("txt_botsNum", win, "", 1f, 0f);
			a.txt_botsSkill = Build.Text("txt_botsSkill", win, "", 1f, -1f);
		});
		// The popup is fully wired and then deactivated, so the scene starts with it hidden.
		win.SetActive(false);

		// After the panels: their Start must run first.
		Build.Go("SelectionScene").With<SelectionSceneCtrl>(s =>
		{
			s.RoundGO = round;
			s.panels = panels;
			s.countDown = countDown;
			s.txt_MatchNum = matchNum;
			s.bountyGO = bounty;
			s.teamGO = team;
			s.addBotsWin = popup;
		});
	}

	static SelectorPanelCtrl Panel(int index)
	{
		// Panels sit at x -7.5, -2.5, 2.5 and 7.5, five units apart.
		GameObject p = Build.Go("Panel" + (index + 1), (Transform)null, -7.5f + 5f * index, 0f);
		return p.With<SelectorPanelCtrl>(c =>
		{
			// index is 0-based while player numbers start at 1.
			c.playerNumber = (ISWBPlayer)(index + 1);
			// Each name gets an empty child of that name, assigned to the field of the same name.
			// This loop must run before the team sprites below, which are parented to
			// c.teamSelectionPanel, one of the fields set here.
			foreach (string name in panelObjects)
				typeof(SelectorPanelCtrl).GetField(name).SetValue(c, Build.Go(name, p));
			c.txt_playerName = Build.Text("txt_playerName", p, "", 0f, 4.5f);
			c.txt_playerName.tag = "Colorizable";
			c.txt_title = Build.Text("txt_title", p, "", 0f, -1f);
			c.txt_TitleShip = Build.Text("txt_TitleShip", p, "SHIP", 0f, 3.5f);
			c.txt_TitleWeapon = Build.Text("txt_TitleWeapon", p, "WEAPON", 0f, 3.5f);
			c.txt_TitleTeam = Build.Text("txt_TitleTeam", p, "TEAM", 0f, 3.5f);
			// The detail text wraps at a line length of 24.
			c.txt_detail = Build.Go("txt_detail", p, 0f, -2f).With<TextMeshWrap>(w => w.lineLength = 24);
			c.txt_ready = Build.Go("txt_ready", p, 0f, 0f);
			c.readyUp = Build.Text("readyUp", p, "READY", 0f, 2.5f).gameObject;
			c.joinButton = Build.Text("joinButton", p, "PRESS CONFIRM TO JOIN", 0f, 0f).gameObject;
			c.shipLocked = Build.Text("shipLocked", p, "LOCKED", 0f, 2.5f).gameObject;
			c.newBadge = Build.Sprite("newBadge", p, 1f, 2.5f).gameObject;
			c.spawnPoint = Build.Go("spawnPoint", p, 0f, 1.5f);
			c.hint = Build.Sprite("hint", p, 0f, -4f).gameObject;
			Build.Sprite("hint_base", c.hint);
			c.botIcon1 = Build.Sprite("botIcon1", p, -1.5f, 4.5f).gameObject;
			c.bountyGO = Build.Text("bountyGO", p, "TARGET?", 0f, -3f).gameObject;
			c.bountyReadyGO = Build.Text("bountyReadyGO", p, "BOUNTY PLACED", 0f, -3f).gameObject;
			// B1..B4 sit around bountyGO one unit away: up, right, down and left.
			c.B1 = Build.Sprite("B1", c.bountyGO, 0f, 1f).gameObject;
			c.B2 = Build.Sprite("B2", c.bountyGO, 1f, 0f).gameObject;
			c.B3 = Build.Sprite("B3", c.bountyGO, 0f, -1f).gameObject;
			c.B4 = Build.Sprite("B4", c.bountyGO, -1f, 0f).gameObject;
			// The two team texts share (0, -5).
			c.team1GO = Build.Text("team1GO", p, "TEAM ORANGE", 0f, -5f).gameObject;
			c.team2GO = Build.Text("team2GO", p, "TEAM BLUE", 0f, -5f).gameObject;
			// Three team choices (orange, blue and random art) sit stacked at (0, -3) inside
			// teamSelectionPanel.
			c.teamDW1 = Build.Sprite("teamDW1", c.teamSelectionPanel, 0f, -3f, null, "selector/team_orange").gameObject;
			c.teamDW2 = Build.Sprite("teamDW2", c.teamSelectionPanel, 0f, -3f, null, "selector/team_blue").gameObject;
			c.teamDWNO = Build.Sprite("teamDWNO", c.teamSelectionPanel, 0f, -3f, null, "selector/team_random").gameObject;

			// The ship and cannon stat groups almost overlap, at y -2.84 and -2.81. Each bar is an
			// empty child whose transform the stat script receives.
			GameObject ship = Build.Go("shipStat", p, 0f, -2.84f);
			c.shipStat = ship.With<GUI_ShipStats>(s =>
			{
				s.accelerationBar = Build.Go("acceleration", ship).transform;
				s.energyBar = Build.Go("energy", ship).transform;
				s.lifeBar = Build.Go("life", ship).transform;
				s.massBar = Build.Go("mass", ship).transform;
				s.speedBar = Build.Go("speed", ship).transform;
				s.turboBar = Build.Go("turbo", ship).transform;
			});
			GameObject cannon = Build.Go("cannonStat", p, 0f, -2.81f);
			c.cannonStat = cannon.With<GUI_CannonStats>(s =>
			{
				s.damageBar = Build.Go("damage", cannon).transform;
				s.distanceBar = Build.Go("distance", cannon).transform;
				s.fireRateBar = Build.Go("fireRate", cannon).transform;
			});
		});
	}

	static void Map()
	{
		Build.SceneBasics();
		GameObject selectLocation = Build.Go("selectLocation");
		// Eight location buttons run from x -7 to x 7, two units apart, at y 2.
		for (int i = 0; i < locations.Length; i++)
			Button(locations[i], selectLocation, -7f + 2f * i, 2f);
		GameObject sectorWin = Build.Go("sectorWin");
		GameObject selectSector = Build.Go("selectSector", sectorWin);
		// Sector1..Sector3 sit at x 6 and y 2, 0 and -2, under selectSector inside sectorWin.
		for (int i = 1; i <= 3; i++)
			Button("Sector" + i, selectSector, 6f, 4f - 2f * i);
		GameObject details = Build.Go("sectorDetails");

		Build.Go("Map").With<MapCtrl>(m =>
		{
			m.sectorWin = sectorWin;
			m.selectLocation = selectLocation;
			m.selectSector = selectSector;
			m.sectorDetails = details;
			// All eight hazard sprites share the root-level point (-5, -4).
			m.hazardAlien = Build.Sprite("hazardAlien", null, -5f, -4f).gameObject;
			m.hazardAsteroid = Build.Sprite("hazardAsteroid", null, -5f, -4f).gameObject;
			m.hazardBlackHole = Build.Sprite("hazardBlackHole", null, -5f, -4f).gameObject;
			m.hazardExplodingAsteroid = Build.Sprite("hazardExplodingAsteroid", null, -5f, -4f).gameObject;
			m.hazardIndestructableAsteroid = Build.Sprite("hazardIndestructableAsteroid", null, -5f, -4f).gameObject;
			m.hazardNest = Build.Sprite("hazardNest", null, -5f, -4f).gameObject;
			m.hazardSolarWind = Build.Sprite("hazardSolarWind", null, -5f, -4f).gameObject;
			m.hazardShipWreck = Build.Sprite("hazardShipWreck", null, -5f, -4f).gameObject;
			m.locationName = Build.Go("locationName", (Transform)null, 0f, 6f).With<TextMeshWrap>();
			m.hazardName = Build.Text("hazardName", null, "", -2f, -4f);
			m.hazardDetails = Build.Go("hazardDetails", (Transform)null, -2f, -5f).With<TextMeshWrap>();
			m.sectorName = Build.Text("sectorName", details, "", 6f, -2f);
			m.mapSize = Build.Text("mapSize", details, "", 6f, -3f);
			m.difficulty = Build.Text("difficulty", details, "", 6f, -4f);
		});
	}

	// A MenuButtonCtrl whose highlight is shown while selected.
	static void Button(string name, GameObject parent, float x, float y)
	{
		GameObject b = Build.Go(name, parent, x, y);
		GameObject over = Build.Sprite(name + "_selected", b).gameObject;
		// Null is passed for the out state, so only the selected sprite exists.
		b.MenuButton(over, null);
	}
}
