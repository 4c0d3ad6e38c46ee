/*
 * Runs the main menu scene: moves a camera between a fixed set of menus, sends player input to
 * whichever menu is active, and fills the background with decorative asteroids. Start sets global
 * time and physics, sends one-time system stats, subscribes to MenuInput, sets up parallax anchors
 * with each menu's camera origin, and then opens menu 0. Menu changes and scene loads run as
 * coroutines that turn input off first, so no menu gets input during a transition. Changing to a
 * menu calls the old menu's WillDeactivate, the new menu's WillActivate, the old menu's
 * DidDeactivate, and then the new menu's DidActivate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class MenuDirector : MonoBehaviour
{
    public Transform movingCamera;
    /// <summary>
    /// The array index of each menu is the index passed to ActivateMenu and to the parallax
    /// anchors.
    /// </summary>
    public MenuBase[] menus;

    /// <summary>
    /// Kept in step with activeMenu. It is the starting index of the next parallax translation.
    /// </summary>
    int activeMenuIndex;
    MenuBase activeMenu;
    MenuInput menuInput;
	GameObject asteroids;

    void Start()
    {
        // Puts time and gravity back to normal for the menu, since a game scene may have changed
        // them.
        Time.timeScale = 1.0f;
        Physics2D.gravity = Vector2.zero;

        SoundUtils.PlayMusic("menuLoop"); 
        // The flag lives on Registry, so the stats are sent once per run and not each time this
        // scene loads.
        if (!Registry.systemStatSend)
        {
            Registry.systemStatSend = true;
            int numGamepads = ReInput.controllers.joystickCount;
            Debug.Log("connectedPad\t" + numGamepads);
            AnalyticsData.Trace(AnalyticsData.SystemStat.Connected_GamePad.ToString(), numGamepads);
            if (ReInput.controllers.joystickCount > 0)
            {
                foreach(Joystick j in ReInput.controllers.Joysticks)
                {
                    string jname = j.name;
                    Debug.Log("\tJoystick Name :\t" + jname);
                    AnalyticsData.Trace(AnalyticsData.SystemStat.GamePad_TypeName.ToString() + ":" + jname);
                }
            }

            string resWH = string.Format("{0} x {1}", Screen.currentResolution.width, Screen.currentResolution.height);
            Debug.Log("Screen Resolution:\t" + resWH);
            AnalyticsData.Trace(AnalyticsData.SystemStat.Screen_Resolution.ToString() + ":" + resWH);

            string language = Registry.language.ToString();
            Debug.Log("Language:\t" + language);
            AnalyticsData.Trace(AnalyticsData.SystemStat.GameLanguage.ToString() + ":" + language);
        }

        menuInput = gameObject.AddComponent<MenuInput>();
		menuInput.OnInputDown += OnInputDown;
		menuInput.OnInputUp += OnInputUp;
		menuInput.OnInputLeft += OnInputLeft;
		menuInput.OnInputRight += OnInputRight;
		menuInput.OnInputSelect += OnInputSelect;
		menuInput.OnInputBack += OnInputBack;
        menuInput.OnInputLeftTrigger += OnInputLeftTrigger;
        menuInput.OnInputRightTrigger += OnInputRightTrigger;

        // Each anchor gets one camera origin per menu index, in the same order as menus.
        var anchorPositions = new Vector3[menus.Length];
        for (int i = 0; i < menus.Length; ++i)
            anchorPositions[i] = menus[i].cameraOrigin.position;
        foreach (var anchor in GetComponentsInChildren<ParallaxAnchor>())
            anchor.Initialize(anchorPositions);
            
        // An empty parent for the background asteroids, so SpawnAsteroids can clear and move them
        // as one group.
        asteroids = new GameObject();
        asteroids.transform.parent = transform;
        // Starts a coroutine, so input stays disabled until the first menu's DidActivate has
        // finished.
        ActivateMenu(0);

		// Reset deffered trophies on main menu
		Trophies.Instance.StopDeferringTrophies ();

        GameSetup.CreatePools();
	}

    /// <summary>
    /// Replaces the background with four asteroids picked at random, so the same prefab can appear
    /// more than once.
    /// </summary>
    void SpawnAsteroids()
    {
        string[] asteroidNames = new string[]
        {
            "AsteroidBig01",
            "AsteroidBig02",
            "AsteroidBig03",
            "AsteroidGolden",
            "AsteroidMedium01",
            "AsteroidMedium02",
            "AsteroidSolid1",
            "AsteroidSolid2",
            "AsteroidSolid3",
            "ExplosiveAsteroidBig01",
            "ExplosiveAsteroidBig02",
            "ExplosiveAsteroidBig03",
            "ShipWrekArmored",
            "ShipWrekBoost",
            "ShipWrekExplosive",
            "ShipWrekNormal"
        };

		// Destroy only takes effect at the end of the frame, so the old asteroids stay until then.
		foreach (Transform child in asteroids.transform)
			Destroy(child.gameObject);

		GameUtils.RefreshCameraBoundingBox();
		// The group is put back at the origin before spawning, then pushed to z 12 after, so the
		// spawn positions are local to the group.
		asteroids.transform.localPosition = Vector3.zero;

        for (int i = 0; i < 4; ++i)
        {
            var asteroidIndex = UnityEngine.Random.Range(0, asteroidNames.Length);
            var path = "Obstacles/" + asteroidNames[asteroidIndex];
            var prefab = Resources.Load(path) as GameObject;
            var asteroid = GameUtils.Spawn(prefab, false, PositionTypeEnum.random);
            asteroid.transform.parent = asteroids.transform;
            asteroid.transform.localScale = UnityEngine.Random.Range(0.8f, 1.2f) * Vector3.one;
            // Zero children, so these decorative asteroids do not split into smaller pieces.
            asteroid.GetComponent<AsteroidCtrl>().numChildren = 0;
            foreach (var sharedSprite in asteroid.GetComponentsInChildren<SpriteRenderer>())
                sharedSprite.sortingOrder -= 10;
        }
        
        asteroids.transform.localPosition = new Vector3(0.0f, 0.0f, 12.0f);
        WrapFX.CreateSpawnPool().transform.localPosition = new Vector3(0.0f, 0.0f, 12.0f);
    }

	public void ActivateMenu(int menu)
    {
		StartCoroutine(CoActivateMenu(menu));
	}

    /// <summary>
    /// Input is disabled for the whole change and turned back on only at the end. Each input
    /// handler would otherwise forward to a menu that is leaving or not ready yet.
    /// </summary>
    IEnumerator CoActivateMenu(int index)
    {
        menuInput.Disable();

        if(activeMenu != null)
        {
            yield return StartCoroutine(activeMenu.WillDeactivate());
        }
        
        var newMenu = menus[index];
        
        newMenu.WillActivate();
        
        // With no menu active (the first call from Start), the camera and anchors jump to the new
        // menu with no animation or sound.
        if (activeMenu != null)
        {
            var animator = new GUIAnimator();
            animator.AddTranslation(movingCamera, newMenu.cameraOrigin.position);
            foreach (var anchor in GetComponentsInChildren<ParallaxAnchor>())
                anchor.AddTranslation(animator, activeMenuIndex, index);
            SoundUtils.PlaySound("gui/whoosh1", false);
            // Uses unscaled time, so the 0.5 s slide still runs if timeScale is changed.
            yield return animator.Commit(this, 0.5f, useUnscaledTime: true);
            
            activeMenu.DidDeactivate();
        }
        else
        {
            movingCamera.position = newMenu.cameraOrigin.position;
            foreach (var anchor in GetComponentsInChildren<ParallaxAnchor>()) 
                anchor.MoveToPosition(index);
        }

		// Update the language to make sure everything is in sync with the user language
		UpdateLanguage();

        SpawnAsteroids();
        
        // Set only after the move, so any input before this point would reach the old menu, but
        // input is still disabled.
        activeMenu = newMenu;
        activeMenuIndex = index;
        yield return StartCoroutine(activeMenu.DidActivate());

        menuInput.Enable();
    }

	public void UpdateLanguage()
    {
        // I'll refresh every LanguageSwitch just to make sure everything is updated
        var languageSwitches = GetComponentsInChildren<LanguageSwitch>();
        foreach (var langSwitch in languageSwitches)
        {
            langSwitch.UpdateLanguage();
            if (langSwitch.gameObject.tag.Equals("OptionPageCounter"))
            {
                // The page count is added after the switch has updated its text, so it shows next
                // to the localized label.
                langSwitch.gameObject.GetComponent<TextMesh>().text += OptionMainMenuCtrl.OPTION_PAGE_COUNT;
            }
        }

		var menuButons = GetComponentsInChildren<MenuButton>();
		foreach (MenuButton mb in menuButons)
		{
			mb.UpdateLanguage();
		}
	}

    /// <summary>
    /// Every handler below ignores input while Registry.isPause is set and returns null. Otherwise
    /// it passes the result of the active menu's handler back to MenuInput.
    /// </summary>
    object OnInputUp(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

		return activeMenu.OnInputUp(player);
	}

	object OnInputDown(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

		return activeMenu.OnInputDown(player);
	}

	object OnInputLeft(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputLeft(player);
	}

	object OnInputRight(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputRight(player);
	}

	object OnInputSelect(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputSelect(player);
	}

	object OnInputBack(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputBack(player);
	}

    object OnInputLeftTrigger(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputLeftTrigger(player);
    }

    object OnInputRightTrigger(ISWBPlayer player)
    {
        if (Registry.isPause)
            return null;

        return activeMenu.OnInputRightTrigger(player);
    }
    
    public void LoadScene(string scene)
    {
        // Runs before the scene change starts.
        DownloadedData.Instance.CheckDownloadedData();
        StartCoroutine(CoLoadScene(scene));
    }
    
    /// <summary>
    /// Input is not turned back on here, because the scene is being replaced.
    /// </summary>
    IEnumerator CoLoadScene(string scene)
    {
        menuInput.Disable();
        if (activeMenu != null)
        {
            yield return StartCoroutine(activeMenu.WillDeactivate());
        }

        GameUtils.ChangeScene(scene, true, true);
    }

    public void DisableInput()
    {
        menuInput.Disable();
    }

    public void EnableInput()
    {
        menuInput.Enable();
    }
}
