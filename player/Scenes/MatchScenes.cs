// The match: Game and Game_Coop, ships, cannons, bullets and effects.
using System.Collections.Generic;
using UnityEngine;

public static class MatchScenes
{
	public static void Register()
	{
		// Both scenes run the same Match builder; only Game also passes its GameSetup object to
		// ChallengeScenes.AddToGame.
		Host.RegisterScene("Game", () => ChallengeScenes.AddToGame(Match()));
		Host.RegisterScene("Game_Coop", () => Match());
		MatchPrefabs.Register();
	}

	// The project's layer collision matrix: a player's objects never hit each other, nor do the aliens' shots hit aliens or themselves.
	static void PhysicsLayers()
	{
		// The loop covers layers P01 to P04, and each is set to ignore collisions only with
		// itself.
		for (int p = 1; p <= 4; p++)
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("P0" + p), LayerMask.NameToLayer("P0" + p), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AlienBullet"), LayerMask.NameToLayer("Alien"), true);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("AlienBullet"), LayerMask.NameToLayer("AlienBullet"), true);
	}

	// Both match scenes: camera, spawn points, popups, countdown, pause window, then the GameSetup object (returned).
	static GameObject Match()
	{
		// Layer collision settings in Physics2D are global, so calling this on every match build
		// just sets the same state again.
		PhysicsLayers();
		// The match camera uses orthographic size 5, half the default of 10 that the menus use.
		Camera cam = Build.SceneBasics(5f);
		SpriteRenderer background = Build.Sprite("background", null, art: "background/UrukBelt");
		background.sortingLayerName = "Background";
		Light ambient = Build.Go("ambientLight").With<Light>();
		Light backLight = Build.Go("backgroundLight").With<Light>();
		GameCameraCtrl cameraCtrl = cam.gameObject.With<GameCameraCtrl>(g =>
		{
			g.cameras = new Camera[] { cam };
			g.background = background;
			g.ambientLight = ambient;
			g.backgroundLight = backLight;
			g.normalThreshold = 0.5f;
			g.brightThreshold = 0.1f;
		});
		cam.gameObject.With<Bloom>();
		cam.gameObject.With<MotionBlur>();

		// Each of the four player spawn points gets a child object carrying a TrailRenderer.
		for (int p = 1; p <= 4; p++)
			Build.Go("trail", Build.Go("SpawnPoint_Player" + p)).With<TrailRenderer>();
		Build.Sprite("MousePointer", null, art: "UI/mousePointer").gameObject.With<MousePointerCtrl>();

		WinnerPopupCtrl winner = Popup("Winner", "WINNER").With<WinnerPopupCtrl>();
		GameObject winnerGO = winner.gameObject;
		winner.playerSprites = new GameObject[4];
		for (int p = 1; p <= 4; p++)
		{
			// The array is indexed p − 1, so slots 0–3 hold players 1–4. Each sprite sits at x −3
			// with its own "PLAYER n WINS" label.
			winner.playerSprites[p - 1] = Build.Sprite("player" + p, winnerGO, -3f, 0f, "Colorizable").gameObject;
			Build.Text("name", winner.playerSprites[p - 1], "PLAYER " + p + " WINS");
		}
		// These Find calls work only because Popup created children with exactly these names. A
		// renamed child would make Find return null, and .gameObject would then throw.
		winner.playerPlace = winnerGO.transform.Find("playerPlace").gameObject;
		winner.winsPlace = winnerGO.transform.Find("winsPlace").gameObject;
		winner.backGO = winnerGO.transform.Find("back").gameObject;
		winner.badgeGO = winnerGO.transform.Find("badge").gameObject;
		winner.raysGO = winnerGO.transform.Find("rays").gameObject;
		winner.team1GO = Build.Text("team1", winnerGO, "TEAM ORANGE").gameObject;
		winner.team2GO = Build.Text("team2", winnerGO, "TEAM BLUE").gameObject;
		winner.team1Wins = Build.Text("team1Wins", winnerGO, "WINS").gameObject;
		winner.team2Wins = Build.Text("team2Wins", winnerGO, "WINS").gameObject;
		winner.failedGO = Build.Text("failed", winnerGO, "FAILED").gameObject;
		winner.successedGO = Build.Text("success", winnerGO, "SUCCESS").gameObject;
		winner.challengeGO = Build.Text("challenge", winnerGO, "CHALLENGE").gameObject;
		winner.tutorialGO = Build.Text("tutorial", winnerGO, "TUTORIAL").gameObject;

		GameObject overGO = Popup("MatchOver", "MATCH OVER");
		// The popup is deactivated before MatchOverPopupCtrl is added, so Unity postpones that
		// component's Awake until the object is activated.
		overGO.SetActive(false);
		MatchOverPopupCtrl matchOver = overGO.With<MatchOverPopupCtrl>(m =>
		{
			m.playerPlace = overGO.transform.Find("playerPlace").gameObject;
			m.winsPlace = overGO.transform.Find("winsPlace").gameObject;
			m.backGO = overGO.transform.Find("back").gameObject;
			m.badgeGO = overGO.transform.Find("badge").gameObject;
			m.raysGO = overGO.transform.Find("rays").gameObject;
		});

		GameObject countGO = Build.Go("Countdown");
		CountdownCtrl countdown = countGO.With<CountdownCtrl>();
		// Each row pairs a CountdownCtrl field name with a text. A null text makes that part a
		// blank sprite instead of a text object.
		string[,] parts = { { "t3", "3" }, { "t2", "2" }, { "t1", "1" }, { "go", "GO!" }, { "goF1", "FINAL" }, { "goF2", "BRAWL!" },
			{ "goNW1", "NEXT" }, { "goNW2", "WAVE" }, { "c3", null }, { "c2", null }, { "c1", null }, { "sx", null }, { "dx", null },
			{ "sxF", null }, { "dxF", null }, { "sxNW", null }, { "dxNW", null } };
		for (int i = 0; i < parts.GetLength(0); i++)
		{
			GameObject part = parts[i, 1] != null ? Build.Text(parts[i, 0], countGO, parts[i, 1]).gameObject : Build.Sprite(parts[i, 0], countGO).gameObject;
			// The part is assigned by reflection to the public field with the same name. If no
			// such field exists, GetField returns null and SetValue throws.
			typeof(CountdownCtrl).GetField(parts[i, 0]).SetValue(countdown, part);
		}

		PauseWindow();
		GameObject alert = Build.Go("AlienRushAlert", (Transform)null, 0f, 3f);
		Build.Text("alert", alert, "ALIEN RUSH!");
		// The alert starts hidden; its AlienRushAlert component is added later, when GameSetup is
		// set up.
		alert.SetActive(false);

		GameObject setup = Build.Go("GameSetup");
		setup.With<SpawnCtrl>();
		setup.With<RandomSpawnCtrl>();
		setup.With<GameSetup>(g =>
		{
			g.winnerPopup = winner;
			g.matchOverPopup = matchOver;
			g.gameCameraCtrl = cameraCtrl;
			g.alienRushAlert = alert.With<AlienRushAlert>();
			g.countdown = countdown;
			// AddToMatch also creates the Precache object while GameSetup is being set up, and
			// hands back the enemy list that Precache shares.
			g.placeableEnemies = HazardPrefabs.AddToMatch();
		});
		return setup;
	}

	// A popup's common parts: its sprite, back, player and wins places (the wins place is the title), badge and rays.
	static GameObject Popup(string name, string title)
	{
		// The popup root is tagged Colorizable; its children are found later by the names given
		// here.
		GameObject popup = Build.Sprite(name, null, tag: "Colorizable", art: "UI/popup").gameObject;
		Build.Sprite("back", popup);
		Build.Sprite("playerPlace", popup, -3f);
		// The title text is the winsPlace child at x 3, facing playerPlace at x −3.
		Build.Text("winsPlace", popup, title, 3f);
		Build.Sprite("badge", popup, 0f, 2f);
		Build.Sprite("rays", popup);
		return popup;
	}

	// PauseWinCtrl finds its parts by name; each button shows its label selected (over) or not (out).
	static void PauseWindow()
	{
		GameObject pause = Build.Go("PauseWin");
		Build.Sprite("black", pause);
		GameObject tab = Build.Go("pause_tab", pause);
		Build.Sprite("frame_dx", tab, 3f);
		Build.Sprite("frame_sx", tab, -3f);
		Build.Text("PAUSE", tab, "PAUSE", 0f, 2f);
		Button("Resume", tab, 0f, 0.5f);
		Button("Quit", tab, 0f, -0.5f);
		GameObject sure = Build.Go("SureGO", tab, 0f, -2f);
		Build.Text("sure", sure, "QUIT THE MATCH?", 0f, 0.6f);
		Button("Yes", sure, -1f, 0f);
		Button("No", sure, 1f, 0f);
		pause.With<PauseWinCtrl>();
	}

	static void Button(string label, GameObject parent, float x, float y)
	{
		GameObject b = Build.Go(label, parent, x, y);
		// For the label "Quit", the selected look reads "> QUIT <" and the plain look reads
		// "QUIT".
		GameObject over = Build.Text("over", b, "> " + label.ToUpper() + " <").gameObject;
		GameObject outGO = Build.Text("out", b, label.ToUpper()).gameObject;
		b.MenuButton(over, outGO);
	}
}
