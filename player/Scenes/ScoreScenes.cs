// After the match: GameStats, GameEnd, TeamGameEnd.
using System.Collections.Generic;
using UnityEngine;

public static class ScoreScenes
{
	/// <summary>
	/// X positions of the four player panels, indexed by player number minus one: player 1 at -9
	/// and player 4 at 9, six units apart. GameStats and GameEnd both index it this way, so a panel
	/// loop past four would run off its end.
	/// </summary>
	static readonly float[] PanelX = { -9f, -3f, 3f, 9f };

	public static void Register()
	{
		// Register only hands each builder over under its scene name; no scene object is created
		// here.
		Host.RegisterScene("GameStats", GameStats);
		Host.RegisterScene("GameEnd", GameEnd);
		Host.RegisterScene("TeamGameEnd", TeamGameEnd);
	}

	// Match stats: four panels with the last match's numbers, the killer and the ship.
	static void GameStats()
	{
		Build.SceneBasics();
		// The controller gets this array reference before the loop fills it, so it holds all four
		// panels once GameStats returns.
		EndGameStatPanelCtrl[] panels = new EndGameStatPanelCtrl[4];
		Build.Go("EndGameStats").With<EndGameStatsSceneCtrl>(s =>
		{
			s.panels = panels;
			s.waveCountTxt = Build.Text("waveCount", s.gameObject, "", 0f, 7f);
		});
		// Each name is both the child Text's name and the panel field Set assigns it to. A name
		// with no matching public field makes GetField return null, and Set then throws.
		string[] stats = { "kills_ships", "kills_asteroids", "kills_alien", "shots_total", "shots_hit", "shots_precision", "damageDealt_total",
			"damageDealt_ships", "damageDealt_asteroids", "damageDealt_alien", "damageTaken_total", "damageTaken_ships", "damageTaken_asteroids",
			"damageTaken_alien", "energy_total", "energy_turbo", "energy_shield", "energy_special", "powerUp_taken", "powerUp_destroyed", "lifetime" };
		// Every name must be a public field of EndGameStatPanelCtrl. Each sprite sits at the
		// panel's origin.
		string[] sprites = { "winnerCrown", "shipBase", "closeButton", "autoDestructionImg", "nomalBG", "team1BG", "team2BG", "nomalDetailBG",
			"team1DetailBG", "team2DetailBG" };
		string[] killers = { "murdererExplosion", "murdererAlien", "murderedDrop", "murdererNone" };
		// n runs from 1 to 4. It serves as the player number cast to ISWBPlayer and, minus one, as
		// the index into PanelX and panels.
		for (int n = 1; n <= 4; n++)
		{
			GameObject p = Build.Go("statPanel" + n, (Transform)null, PanelX[n - 1], 0f);
			EndGameStatPanelCtrl c = p.With<EndGameStatPanelCtrl>(e => e.playerNumber = (ISWBPlayer)n);
			panels[n - 1] = c;
			c.playerNameTXT = Build.Text("playerName", p, "", 0f, 6f);
			c.readyGO = Build.Text("ready", p, "READY", 0f, 5f).gameObject;
			c.respawnPoint = Build.Go("respawnPoint", p, 0f, 1f);
			foreach (string s in sprites)
				Set(c, s, Build.Sprite(s, p).gameObject);
			// The four killer sprites and the pilot avatar are children of killerGO at (0, 3.5),
			// so deactivating killerGO deactivates them with it.
			c.killerGO = Build.Go("killer", p, 0f, 3.5f);
			foreach (string s in killers)
				Set(c, s, Build.Sprite(s, c.killerGO).gameObject);
			c.pilotManager = Pilot("pilot", c.killerGO);
			// kill1..kill3 sit at x -0.5, 0 and 0.5. These Set calls store the SpriteRenderer
			// itself, not its GameObject, so the fields' types must accept that.
			for (int i = 1; i <= 3; i++)
				Set(c, "kill" + i, Build.Sprite("kill" + i, p, -1f + i * 0.5f, -0.5f));
			// bounty_1..bounty_4 sit at x -0.75, -0.25, 0.25 and 0.75. No field is assigned to
			// them.
			for (int i = 1; i <= 4; i++)
				Build.Sprite("bounty_" + i, p, -1.25f + i * 0.5f, -1f);
			c.dataGO = Build.Go("data", p, 0f, -1.5f);
			// Stat rows step 0.3 down from dataGO. Row 0 is at its origin, and lifetime (row 20)
			// is at -6 relative to it.
			for (int i = 0; i < stats.Length; i++)
				Set(c, stats[i], Build.Text(stats[i], c.dataGO, "", 0f, -0.3f * i));
			c.gladiatorGO = Build.Go("gladiator", p, 0f, -1f);
			foreach (string s in new string[] { "gNormalBG", "gTeam1BG", "gTeam2BG" })
				Set(c, s, Build.Sprite(s, c.gladiatorGO).gameObject);
			// There are three rows, at y -0.6, -1.2 and -1.8. The murderer is at x -1 and the
			// victim at x 1, with each text 0.5 right of its sprite. They fill fields named like
			// gMurderer1Sprite and gVictim3Text.
			for (int i = 1; i <= 3; i++)
				foreach (string s in new string[] { "gMurderer", "gVictim" })
				{
					float x = s == "gVictim" ? 1f : -1f;
					Set(c, s + i + "Sprite", Build.Sprite(s + i, c.gladiatorGO, x, -0.6f * i).gameObject);
					Set(c, s + i + "Text", Build.Text(s + i + "Text", c.gladiatorGO, "", x + 0.5f, -0.6f * i).gameObject);
				}
		}
	}

	// Final scores (free for all): the score controller on the main camera, four panels, the winner and draw popups.
	static void GameEnd()
	{
		// The score controller is added to the object that SceneBasics returns. Its panels array
		// is sized before the loop fills it.
		GameScoreSceneCtrl scene = Build.SceneBasics().gameObject.With<GameScoreSceneCtrl>();
		scene.panels = new GameScorePanelCtrl[4];
		for (int n = 1; n <= 4; n++)
		{
			GameObject p = Build.Go("scorePanel" + n, (Transform)null, PanelX[n - 1], 0f);
			GameScorePanelCtrl c = p.With<GameScorePanelCtrl>(e => e.playerNumber = (ISWBPlayer)n);
			scene.panels[n - 1] = c;
			Build.Sprite("frame", p, 0f, 0f, "Colorizable");
			c.playerNameTXT = Build.Text("playerName", p, "", 0f, 6f);
			c.scoreBar = Bar(p);
			c.pilotManager = Pilot("pilot", p, 0f, 2.5f);
			// pilotPlace is the GameObject of the same avatar that pilotManager points to.
			c.pilotPlace = c.pilotManager.gameObject;
			// rows and titles are parallel arrays. Row i takes its field names from rows[i] (e.g.
			// winsIcon, winsTitle, winsValue) and its shown text from titles[i].
			string[] rows = { "wins", "kills", "rewards", "achiv" };
			string[] titles = { "Wins", "Kills", "Rewards", "Achievements" };
			for (int i = 0; i < 4; i++)
			{
				// Rows sit at y -1, -1.8, -2.6 and -3.4, with the icon at x -1, the title at 0 and
				// the value at 1.
				float y = -1f - 0.8f * i;
				Set(c, rows[i] + "Icon", Build.Sprite(rows[i] + "Icon", p, -1f, y).gameObject);
				Set(c, rows[i] + "Title", Build.Text(rows[i] + "Title", p, titles[i], 0f, y).gameObject);
				Set(c, rows[i] + "Value", Build.Text(rows[i] + "Value", p, "", 1f, y).gameObject);
			}
			c.totCircle = Build.Sprite("totCircle", p, 0f, -4.5f).gameObject;
			c.totValue = Build.Text("totValue", p, "", 0f, -4.5f).gameObject;
			c.winnerBadge = Build.Sprite("winnerBadge", p, 0f, 4.5f).gameObject;
			// The close button and the READY text share (0, -5.5).
			c.closeButton = Build.Sprite("closeButton", p, 0f, -5.5f).gameObject;
			c.readyGO = Build.Text("ready", p, "READY", 0f, -5.5f).gameObject;
			c.lifeIconSprite = Resources.Load<Sprite>("GameEnd/lifeIcon");
			c.achievementPopup = Build.Go("achievementPopup", p, 0f, 1f).With<AchivementPopupCtrl>(a =>
			{
				a.spriteRenderer = Build.Sprite("achievement", a.gameObject);
				a.icon = Build.Sprite("achievementIcon", a.gameObject, -1f, 0f);
			});
		}
		// The popups are built once, at root level, after all four panels.
		scene.winnerPop = Winner();
		scene.drawGamePop = DrawGame();
	}

	// Team scores: the controller on the main camera finds the two team panels and the popups by name.
	static void TeamGameEnd()
	{
		// Unlike GameEnd, this method sets no fields; every object below has a fixed name so the
		// controller can look it up.
		Build.SceneBasics().gameObject.With<TeamScoreSceneCtrl>();
		foreach (Structures.TeamEnum team in new Structures.TeamEnum[] { Structures.TeamEnum.Orange, Structures.TeamEnum.Blue })
		{
			// The orange panel sits at x -6 and the blue one at x 6.
			GameObject p = Build.Go(team == Structures.TeamEnum.Orange ? "panel_orange" : "panel_blue", (Transform)null, team == Structures.TeamEnum.Orange ? -6f : 6f, 0f);
			p.With<TeamScorePanelCtrl>(t => t.teamID = team);
			for (int i = 1; i <= 3; i++)
			{
				// The slots sit at x -1.5, 0 and 1.5. Each has a pilot at y 2.5, a slot sprite at
				// 1, and four texts at 0, -0.8, -1.6 and -2.4, named like t_Slot2_Kills.
				float x = -3f + 1.5f * i;
				Pilot("pilot" + i, p, x, 2.5f);
				Build.Sprite("playerSlot" + i, p, x, 1f);
				string[] rows = { "Wins", "Kills", "Achievements", "Total" };
				for (int r = 0; r < rows.Length; r++)
					Build.Text("t_Slot" + i + "_" + rows[r], p, "", x, -0.8f * r);
			}
			Build.Text("t_Score", p, "", 0f, -4f);
			Build.Sprite("scoreCircle", p, 0f, -4f);
			Build.Sprite("badgeWins", p, -3f, 0f);
			Build.Sprite("badgeKills", p, -3f, -0.8f);
			Build.Sprite("badgeAchievements", p, -3f, -1.6f);
			// Bar names its object scoreBar, so it is renamed to ScoreBar here.
			Bar(p).name = "ScoreBar";
			Build.Sprite("closeButton", p, 0f, -5.5f);
			Build.Text("ready", p, "READY", 0f, -5.5f);
		}
		// The returned controllers are discarded; only the objects' names link them to this scene.
		Winner();
		DrawGame();
	}

	// The inspector's wiring of a serialized field.
	static void Set(Component c, string field, object value)
	{
		// GetField finds public instance fields only. A misspelled or non-public name returns null
		// and this call throws NullReferenceException. A value of the wrong type makes SetValue
		// throw ArgumentException.
		c.GetType().GetField(field).SetValue(c, value);
	}

	// A score bar: a line of two points.
	static GameObject Bar(GameObject parent)
	{
		GameObject bar = Build.Go("scoreBar", parent, 3f, -4f);
		// Only the point count is set here, with no positions. The bar sits at (3, -4) within its
		// parent.
		bar.With<LineRenderer>().SetVertexCount(2);
		return bar;
	}

	// PilotAvatarManager: a child per expression and its bot version, each a PilotAvatarCtrl with the four players' eyes.
	static PilotAvatarManager Pilot(string name, GameObject parent, float x = 0f, float y = 0f)
	{
		GameObject m = Build.Go(name, parent, x, y);
		// There are eight faces: lose, neutro, sad and win, then the same four with _bot. Each
		// face gets its own array of four children, eyes1..eyes4.
		foreach (string bot in new string[] { "", "_bot" })
			foreach (string e in new string[] { "lose", "neutro", "sad", "win" })
			{
				GameObject face = Build.Sprite(e + bot, m).gameObject;
				GameObject[] eyes = new GameObject[4];
				for (int i = 0; i < 4; i++)
					eyes[i] = Build.Go("eyes" + (i + 1), face);
				face.With<PilotAvatarCtrl>(a => a.eyes = eyes);
			}
		// The manager is added last, after all eight faces exist under m.
		return m.With<PilotAvatarManager>();
	}

	static WinnerPopupCtrl Winner()
	{
		// A root-level, untagged sprite drawn from the UI/winnerPopup art.
		GameObject w = Build.Sprite("Winner", null, 0f, 0f, null, "UI/winnerPopup").gameObject;
		return w.With<WinnerPopupCtrl>(c =>
		{
			// Player and team sprites go under playerPlace at (-2, 0); win counts go under
			// winsPlace at (2, 0).
			c.playerPlace = Build.Go("playerPlace", w, -2f, 0f);
			c.playerSprites = new GameObject[4];
			for (int i = 0; i < 4; i++)
				c.playerSprites[i] = Build.Sprite("player" + (i + 1), c.playerPlace).gameObject;
			c.team1GO = Build.Sprite("team1", c.playerPlace).gameObject;
			c.team2GO = Build.Sprite("team2", c.playerPlace).gameObject;
			c.winsPlace = Build.Sprite("wins", w, 2f, 0f).gameObject;
			c.team1Wins = Build.Sprite("team1Wins", c.winsPlace).gameObject;
			c.team2Wins = Build.Sprite("team2Wins", c.winsPlace).gameObject;
			c.backGO = Build.Sprite("back", w, 0f, 0f, "Colorizable").gameObject;
			c.badgeGO = Build.Sprite("badge", w, 0f, 1f).gameObject;
			c.raysGO = Build.Sprite("rays", w, 0f, 1f, "Colorizable").gameObject;
			// These four names must match public fields of WinnerPopupCtrl, as Set requires.
			foreach (string s in new string[] { "failedGO", "successedGO", "challengeGO", "tutorialGO" })
				Set(c, s, Build.Sprite(s, w).gameObject);
		});
	}

	static DrawGamePopupCtrl DrawGame()
	{
		GameObject d = Build.Go("DrawGame");
		return d.With<DrawGamePopupCtrl>(c =>
		{
			c.backGO = Build.Sprite("back", d).gameObject;
			c.playerPlace = Build.Sprite("drawTitle", d, -2f, 1f).gameObject;
			c.winsPlace = Build.Sprite("drawWins", d, 2f, 1f).gameObject;
			c.badgeGO = Build.Sprite("badge", d, 0f, 2f).gameObject;
			c.raysGO = Build.Sprite("rays", d, 0f, 2f).gameObject;
			c.draw_line = Build.Sprite("draw_line", d, 0f, 0f).gameObject;
			c.background = Build.Sprite("background", d, 0f, -1f).gameObject;
			// Yes sits at x -2 and No at x 2; Button puts both at y -1.
			c.B_Yes = Button("B_Yes", d, -2f, "Yes");
			c.B_No = Button("B_No", d, 2f, "No");
		});
	}

	static GameObject Button(string name, GameObject parent, float x, string label)
	{
		GameObject b = Build.Go(name, parent, x, -1f);
		Build.Text("label", b, label);
		// The over and out states are two sprites named after the button, e.g. B_Yes_over and
		// B_Yes_out.
		b.MenuButton(Build.Sprite(name + "_over", b).gameObject, Build.Sprite(name + "_out", b).gameObject);
		return b;
	}
}
