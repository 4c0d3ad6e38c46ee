// The title menus: MainMenu and its legacy version.
using System.Collections.Generic;
using UnityEngine;

public static class MenuScenes
{
	public static void Register()
	{
		Host.RegisterScene("MainMenu", MainMenu);
		Host.RegisterScene("MainMenuLegacy", Legacy);
	}

	// ---- MainMenu ----

	static void MainMenu()
	{
		Camera camera = Build.SceneBasics();
		GameObject director = Build.Go("Director");
		// The stars use parallax distance 4 and the planet distance 1, so each layer gets a
		// different value.
		Build.Sprite("stars", director, 0f, 0f, art: "MainMenu/stars").gameObject.With<ParallaxAnchor>(p => p.parallaxDistance = 4f);
		Build.Sprite("planet", director, 6f, -4f, art: "MainMenu/planet").gameObject.With<ParallaxAnchor>(p => p.parallaxDistance = 1f);

		NewMainMenuCtrl title = Menu<NewMainMenuCtrl>(director, "TitleMenu", 0f);
		string[] titleKeys = { "MAINMENU_MULTIPLAYER", "MAINMENU_CHALLENGES", "MAINMENU_OPTIONS", "MAINMENU_CREDITS", "MAINMENU_QUIT" };
		title.buttons = new MenuButton[titleKeys.Length];
		for (int i = 0; i < titleKeys.Length; i++)
			title.buttons[i] = Button<MenuButton>(title.gameObject, titleKeys[i], 0f, 3f - 1.5f * i);

		MultiplayerMainMenuCtrl multi = Menu<MultiplayerMainMenuCtrl>(director, "MultiplayerMenu", 40f);
		multi.tipsLabel = Build.Text("tips", multi.gameObject, "", 0f, -6f).gameObject.With<TextMeshWrap>(w => w.text = "");
		// A single detail prefab is built once and shared by all three game buttons.
		GameObject detailPrefab = Host.BuildOutsideScene(Detail);
		string[] games = { "ARENAMENU_TOURNAMENT", "ARENAMENU_CHAMPIONSHIP", "ARENAMENU_GLADIATOR" };
		multi.buttons = new MenuButton[games.Length];
		for (int i = 0; i < games.Length; i++)
		{
			// The buttons step diagonally: (−2, 2), (0, 0) and (2, −2).
			MenuButtonWithDetails b = Button<MenuButtonWithDetails>(multi.gameObject, games[i], -2f + 2f * i, 2f - 2f * i);
			b.logic = (MenuButtonWithDetails.Logic)i;
			// The tips key is the button key with "_TIPS" appended, e.g.
			// "ARENAMENU_TOURNAMENT_TIPS".
			b.tips = games[i] + "_TIPS";
			b.detailPrefab = detailPrefab;
			b.detailVerticalSizeNorm = 0.8f;
			b.detailVerticalSizeActive = 1.2f;
			b.detailVerticalSeparator = 0.2f;
			b.details = Details(b.logic);
			multi.buttons[i] = b;
		}

		OptionMainMenuCtrl options = Menu<OptionMainMenuCtrl>(director, "OptionMenu", -40f);
		options.tips = Build.Text("tips", options.gameObject, "", 0f, -6f).gameObject.With<TextMeshWrap>(w => w.text = "");
		MenuDetailDesc[][] descs = OptionDescs();
		options.pages = new MenuOptionsPage[optionPages.Length];
		// Page p takes row set descs[p], so OptionDescs must return at least as many sets as there
		// are optionPages (four).
		for (int p = 0; p < optionPages.Length; p++)
			options.pages[p] = Page(options.gameObject, p, descs[p]);

		director.With<MenuDirector>(d =>
		{
			d.movingCamera = camera.transform;
			d.menus = new MenuBase[] { title, multi, options };
		});

		QuitWindow();
	}

	// A menu at x, with the camera position that shows it.
	static T Menu<T>(GameObject director, string name, float x) where T : MenuBase
	{
		GameObject menu = Build.Go(name, director, x, 0f);
		GameObject origin = Build.Go("cameraOrigin", menu);
		// The origin is placed in world space at the menu's x and at z −10, the depth MainCamera
		// gives the camera.
		origin.transform.position = new Vector3(x, 0f, -10f);
		// buttons starts as an empty array so every menu has a non-null array; the callers then
		// replace it with their real buttons.
		return menu.With<T>(m => { m.cameraOrigin = origin.transform; m.buttons = new MenuButton[0]; });
	}

	// A button: its normal and pressed look, each with a localized label.
	static T Button<T>(GameObject parent, string locID, float x, float y) where T : MenuButton
	{
		GameObject b = Build.Go(locID, parent, x, y);
		GameObject norm = Build.Sprite("norm", b, art: "MainMenu/button").gameObject;
		GameObject pressed = Build.Sprite("pressed", b, art: "MainMenu/buttonPressed").gameObject;
		// Only the normal look shows at first; the pressed copy starts inactive.
		pressed.SetActive(false);
		TextMesh normLabel = Label("label", norm, locID);
		TextMesh pressedLabel = Label("label", pressed, locID);
		return b.With<T>(m =>
		{
			m.locID = locID;
			// The label string is left empty because both TextMeshes get their text through
			// LanguageSwitch with the same locID.
			m.label = "";
			m.normGO = norm;
			m.pressedGO = pressed;
			m.normLabel = normLabel;
			m.pressedLabel = pressedLabel;
		});
	}

	static TextMesh Label(string name, GameObject parent, string locID, float x = 0f, float y = 0f)
	{
		TextMesh t = Build.Text(name, parent, "", x, y);
		t.gameObject.With<LanguageSwitch>(l => l.localizationID = locID);
		return t;
	}

	// The detail prefab of MenuButtonWithDetails: a title, a value and its arrows, shown plain or active.
	static GameObject Detail()
	{
		GameObject d = Build.Go("MenuDetail");
		GameObject norm = Build.Sprite("norm", d, art: "MainMenu/detail").gameObject;
		GameObject active = Build.Sprite("active", d, art: "MainMenu/detailActive").gameObject;
		GameObject left = Build.Sprite("leftArrow", active, -2.5f, -0.3f, art: "MainMenu/arrow").gameObject;
		GameObject right = Build.Sprite("rightArrow", active, 2.5f, -0.3f, art: "MainMenu/arrow").gameObject;
		// The right arrow reuses the left arrow's art, mirrored by scaling x by −1.
		right.transform.localScale = new Vector3(-1f, 1f, 1f);
		TextMesh title = Label("title", d, "", 0f, 0.3f);
		TextMesh value = Label("value", d, "", 0f, -0.3f);
		d.With<MenuDetailCtrl>(c =>
		{
			c.normGO = norm;
			c.activeGO = active;
			c.leftArrow = left;
			c.rightArrow = right;
			c.titleLabel = title;
			c.valueLabel = value;
		});
		return d;
	}

	// The detail chains: [team mode, rounds or target score, bounty] and [team mode, lives, duration, random respawn].
	static List<MenuDetailDesc> Details(MenuButtonWithDetails.Logic logic)
	{
		// The enum name is built into the saved-value key, e.g. "Menu.Tournament.TeamMode".
		string key = "Menu." + logic + ".";
		List<MenuDetailDesc> list = new List<MenuDetailDesc> { Flag("ARENAMENU_TEAMMODE", key + "TeamMode", false) };
		switch (logic)
		{
		case MenuButtonWithDetails.Logic.Tournament:
			// Tournament rounds run from 1 to 10 in steps of 1 with default index 2; Championship
			// target score runs from 5 to 50 in steps of 5 with default index 1.
			list.Add(Count("ARENAMENU_ROUNDS", key + "Rounds", 1, 10, 1, 2, "0"));
			list.Add(Flag("ARENAMENU_BOUNTY", key + "Bounty", false));
			break;
		case MenuButtonWithDetails.Logic.Championship:
			list.Add(Count("ARENAMENU_TARGETSCORE", key + "TargetScore", 5, 50, 5, 1, "0"));
			list.Add(Flag("ARENAMENU_BOUNTY", key + "Bounty", false));
			break;
		default:
			// Read as a .NET custom numeric format, the third section applies to zero. So 0 lives,
			// or a duration of 0, would show "a lot!".
			list.Add(Count("ARENAMENU_LIVES", key + "Lives", 0, 10, 1, 3, "0;-0;a lot!"));
			list.Add(Count("ARENAMENU_DURATION", key + "Duration", 0, 300, 30, 0, "0;-0;a lot!"));
			list.Add(Flag("ARENAMENU_RANDOMRESPAWN", key + "RandomRespawn", false));
			break;
		}
		return list;
	}

	static MenuDetailDesc Flag(string label, string key, bool value)
	{
		// Every detail's tips key is its label plus "_TIPS", held in a one-element array.
		return new MenuDetailDesc { label = label, tipsa = new string[] { label + "_TIPS" }, kind = MenuDetailDesc.Kind.Boolean, defaultValueKey = key,
			defaultBoolValue = value, defaultStringValue = "", format = "", values = new List<string>() };
	}

	static MenuDetailDesc Count(string label, string key, int min, int max, int step, int index, string format)
	{
		return new MenuDetailDesc { label = label, tipsa = new string[] { label + "_TIPS" }, kind = MenuDetailDesc.Kind.Integers, defaultValueKey = key,
			defaultIntValue = index, defaultStringValue = "", format = format, minValue = min, maxValue = max, stepValue = step, values = new List<string>() };
	}

	static MenuDetailDesc Choice(string label, string key, MenuDetailDesc.Kind kind, params string[] values)
	{
		return new MenuDetailDesc { label = label, tipsa = new string[] { label + "_TIPS" }, kind = kind, defaultValueKey = key,
			defaultStringValue = "", format = "", values = new List<string>(values) };
	}

	// The option pages: a title and the same number of rows on each (OptionMainMenuCtrl.SwitchPage moves them pairwise).
	// The code reads eleven options; Language, which has a single value, fills the twelfth row.
	static readonly string[] optionPages = { "OPTIONSMENU_AUDIO", "OPTIONSMENU_GAME", "OPTIONSMENU_CONTROLS", "OPTIONSMENU_VIDEO" };

	/// <summary>
	/// The table is indexed [page][row] in parallel with OptionDescs, and Page reads
	/// optionSpecials[index][i]. Each page has exactly three rows in both tables.
	/// </summary>
	static readonly MenuButtonOptions.Special[][] optionSpecials =
	{
		new[] { MenuButtonOptions.Special.UpdateVolume, MenuButtonOptions.Special.UpdateVolume, MenuButtonOptions.Special.UpdateVoiceVolume },
		new[] { MenuButtonOptions.Special.UpdateVoicePack, MenuButtonOptions.Special.LanguageSwitch, MenuButtonOptions.Special.NoOp },
		new[] { MenuButtonOptions.Special.Rumble, MenuButtonOptions.Special.NoOp, MenuButtonOptions.Special.LanguageSwitch },
		new[] { MenuButtonOptions.Special.PC_Resolution, MenuButtonOptions.Special.PC_VSync, MenuButtonOptions.Special.PC_FullScreen }
	};

	static MenuDetailDesc[][] OptionDescs()
	{
		// The nine voice pack keys run from OPTIONSMENU_VOICEPACK_OPTION_1 to _9.
		string[] packs = new string[9];
		for (int i = 0; i < packs.Length; i++)
			packs[i] = "OPTIONSMENU_VOICEPACK_OPTION_" + (i + 1);
		// Language appears twice, on the game page and on the controls page, and both rows use
		// LanguageSwitch in optionSpecials.
		return new MenuDetailDesc[][]
		{
			new[] { Volume("OPTIONSMENU_SOUNDVOLUME", "Options.SoundVolume"), Volume("OPTIONSMENU_MUSICVOLUME", "Options.MusicVolume"),
				Volume("OPTIONSMENU_VOICEVOLUME", "Options.VoiceVolume") },
			new[] { Choice("OPTIONSMENU_VOICEPACK", "Options.VoicePack", MenuDetailDesc.Kind.Strings, packs), Language(),
				Flag("OPTIONSMENU_CAMERASHAKE", "Options.CameraShake", true) },
			new[] { Flag("OPTIONSMENU_RUMBLE", "Options.Rumble", true), Flag("OPTIONSMENU_AIMARROW", "Options.AimArrow", true), Language() },
			// the resolutions: MenuButtonOptions.Start lists the screen's 16:9 ones in place of the first value
			new[] { Choice("OPTIONSMENU_RESOLUTION", "Options.PC_Resolution", MenuDetailDesc.Kind.UnlocalizedString, "-"),
				Flag("OPTIONSMENU_VSYNC", "Options.PC_VSync", false), Flag("OPTIONSMENU_FULLSCREEN", "Options.PC_Fullscreen", false) }
		};
	}

	static MenuDetailDesc Volume(string label, string key)
	{
		// Volume runs from 0 to 10 in steps of 1 with default index 10.
		return Count(label, key, 0, 10, 1, 10, "0");
	}

	static MenuDetailDesc Language()
	{
		return Choice("OPTIONSMENU_LANGUAGE", "Options.Language", MenuDetailDesc.Kind.Strings, "OPTIONSMENU_LANGUAGE_OPTION_1");
	}

	static MenuOptionsPage Page(GameObject menu, int index, MenuDetailDesc[] descs)
	{
		GameObject page = Build.Go(optionPages[index], menu);
		GameObject title = Label("title", page, optionPages[index]).gameObject;
		// The page counter key counts from 1, e.g. "OPTIONSMENU_PAGE_1" for index 0. It sits at
		// (6, 3.5) and is tagged OptionPageCounter.
		Label("counter", page, "OPTIONSMENU_PAGE_" + (index + 1), 6f, 3.5f).gameObject.tag = "OptionPageCounter";
		MenuButton[] rows = new MenuButton[descs.Length];
		for (int i = 0; i < descs.Length; i++)
		{
			// Rows go down from y 1.5 in steps of 1.5 (1.5, 0, −1.5) at x −2, each with its value
			// label 4 units to the right.
			MenuButtonOptions row = Button<MenuButtonOptions>(page, descs[i].label, -2f, 1.5f - 1.5f * i);
			row.optionDesc = descs[i];
			row.special = optionSpecials[index][i];
			row.valueLabel = Label("value", row.gameObject, "", 4f, 0f);
			rows[i] = row;
		}
		return page.With<MenuOptionsPage>(p => { p.title = title; p.buttons = rows; });
	}

	// "QuitWin_PC": the window QuitWinCtrl opens on MenuBack, with its Yes/No buttons.
	static void QuitWindow()
	{
		GameObject quit = Build.Go("QuitWin_PC", (Transform)null, 0f, 0f);
		GameObject tab = Build.Go("pause_tab", quit);
		Build.Sprite("frame_dx", tab, 3f, 0f, art: "UI/quit_frame");
		Build.Sprite("frame_sx", tab, -3f, 0f, art: "UI/quit_frame");
		Build.Sprite("EXIT", tab, 0f, 1f, art: "UI/quit_EXIT_English").gameObject
			.With<LocalizatedAsset>(a => a.sprites = new Sprite[] { Resources.Load<Sprite>("UI/quit_EXIT_English") });
		GameObject sure = Build.Go("SureGO", tab, 0f, -1f);
		YesNo(sure, "Yes", -1.5f);
		YesNo(sure, "No", 1.5f);
		// The black backdrop is created after the tab, so it is the window's last child.
		Build.Sprite("black", quit, art: "UI/black");
		quit.With<QuitWinCtrl>();
	}

	static void YesNo(GameObject parent, string name, float x)
	{
		GameObject b = Build.Go(name, parent, x, 0f);
		GameObject over = Build.Sprite("over", b, art: "UI/buttonOver").gameObject;
		GameObject outGO = Build.Sprite("out", b, art: "UI/buttonOut").gameObject;
		// The label is localized with the upper-cased name as its ID, "YES" or "NO"; the over and
		// out sprites carry the selection look.
		Label("label", b, name.ToUpper());
		b.MenuButton(over, outGO);
	}

	// ---- the legacy one-screen setup ----

	static void Legacy()
	{
		Build.SceneBasics();
		GameObject menu = Build.Go("MainMenu");
		GameObject background = Build.Sprite("background", menu, art: "MainMenu/background").gameObject;
		GameObject teamMenu = Build.Go("menuTeamMode", menu);
		GameObject roundsMenu = Build.Go("menuRounds", menu);
		GameObject bountyMenu = Build.Go("menuBounties", menu);
		GameObject enemiesMenu = Build.Go("menuEnemies", menu);
		// The rows sit at y 3, 1.5, 0, −1.5 and −4.5. Rounds, mode and bounty each sit inside
		// their own sub-menu object, which MainMenuCtrl receives below.
		GameObject winType = Row("winType", menu, "GAME", 3f);
		GameObject rounds = Row("matchs", roundsMenu, "", 1.5f);
		GameObject teamMode = Row("teamMode", teamMenu, "MODE", 0f);
		GameObject bounty = Row("bountyEnable", bountyMenu, "BOUNTY", -1.5f);
		Row("startBot", menu, "START", -4.5f);
		menu.With<MainMenuCtrl>(m =>
		{
			m.t_winType = Shadowed("t_winType", winType);
			m.t_rounds = Shadowed("t_rounds", rounds);
			// "title" is the text child that Row creates for every row.
			m.t_rounds_title = rounds.transform.Find("title").gameObject;
			// Only the team mode value starts with text ("Free For All"); the others start empty.
			m.t_teamMode = Shadowed("t_teamMode", teamMode, "Free For All");
			m.t_bounty = Shadowed("t_bounty", bounty);
			// The enemies value sits directly in its sub-menu object, which has no Row, title or
			// highlight.
			m.t_enemies = Shadowed("t_enemies", enemiesMenu);
			m.background = background;
			m.menuRounds = roundsMenu;
			m.menuBounties = bountyMenu;
			m.menuEnemies = enemiesMenu;
			m.menuTeamMode = teamMenu;
		});
	}

	// A row of the legacy menu: its title and its highlight, shown by MenuButtonCtrl.
	static GameObject Row(string name, GameObject parent, string title, float y)
	{
		GameObject row = Build.Go(name, parent, 0f, y);
		Build.Text("title", row, title, -3f, 0f);
		GameObject over = Build.Sprite("over", row, art: "MainMenu/rowOver").gameObject;
		GameObject outGO = Build.Sprite("out", row, art: "MainMenu/rowOut").gameObject;
		row.MenuButton(over, outGO);
		return row;
	}

	// A value GameUtils.SetShadowedText writes, with what it shows before that.
	static GameObject Shadowed(string name, GameObject row, string text = "")
	{
		// The value sits at x 2, to the right of a row title at x −3.
		return Build.Text(name, row, text, 2f, 0f).gameObject;
	}
}
