/*
 * Drives a pause window that freezes the game and offers Resume and Quit, with a Yes/No prompt
 * before quitting. A MenuInput component added in Awake raises the input events, and each handler
 * acts only for certain values of state, so input during Opening and Closing is ignored. The Open
 * coroutine saves Time.timeScale, sets it to zero and animates the panels in. Close animates them
 * out, restores the saved scale and calls HideAll to reset the window. Registry.isPause is set to
 * true in Open and set back to false when the window closes.
 */
using System.Collections;
using UnityEngine;

public class PauseWinCtrl : MonoBehaviour {
    GameObject go_black;

    GameObject go_pause_tab;
    GameObject go_frame_dx;
    GameObject go_frame_sx;
    GameObject t_PAUSE;

    GameObject go_SureGO;

    /// <summary>
    /// These four field names must be "mb_" plus a MenuFocus or YesNoFocus value name, because
    /// ChangeMenuFocus and ChangeQuitConfirmFocus look the buttons up by that built name.
    /// </summary>
    public MenuButtonCtrl mb_Quit;
    public MenuButtonCtrl mb_Resume;

    public MenuButtonCtrl mb_Yes;
    public MenuButtonCtrl mb_No;

    MenuInput menuInput;

    public enum PauseWinStates { Off, Opening, Open, QuitConfirm, Closing };
    /// <summary>
    /// Runs Off, then Opening, then Open, which can switch to and from QuitConfirm, then Closing,
    /// then back to Off; Opening and Closing match no case in any input handler.
    /// </summary>
    public PauseWinStates state;

    public enum MenuFocus { Resume, Quit };
    MenuFocus menuFocus;

    public enum YesNoFocus { Yes, No };
    YesNoFocus confirmFocus;

    /// <summary>
    /// Time.timeScale saved by Open and put back by Close, so a scale other than 1 is kept across a
    /// pause.
    /// </summary>
    float timeScaleBackup;

    void Awake()
    {
        // Elements must be registered before HideAll, which uses them and the saved frame
        // positions.
        RegisterElements();
        HideAll();
        state = PauseWinStates.Off;

        //Add an input listener
        menuInput = gameObject.AddComponent<MenuInput>();
        menuInput.OnInputStart += OnInputStart;
        menuInput.OnInputUp += OnInputUp;
        menuInput.OnInputDown += OnInputDown;
        menuInput.OnInputSelect += OnInputSelect;
        menuInput.OnInputLeft += OnInputLeft;
        menuInput.OnInputRight += OnInputRight;
        menuInput.OnInputBack += OnInputBack;
    }

    void Start()
    {
        if (Application.loadedLevelName == "Game")
            Registry.gameCameraCtrl.NormalizeGOSize(this.gameObject);
    }

    /// <summary>
    /// Each child is found by its name in the hierarchy, so those names must exist under this
    /// object and under pause_tab.
    /// </summary>
    void RegisterElements()
    {
        go_pause_tab = transform.FindChild("pause_tab").gameObject;
        go_black = transform.FindChild("black").gameObject;

        go_frame_dx = go_pause_tab.transform.FindChild("frame_dx").gameObject;
        go_frame_sx = go_pause_tab.transform.FindChild("frame_sx").gameObject;
        t_PAUSE = go_pause_tab.transform.FindChild("PAUSE").gameObject;
        go_SureGO = go_pause_tab.transform.FindChild("SureGO").gameObject;

        mb_Quit = go_pause_tab.transform.FindChild("Quit").GetComponent<MenuButtonCtrl>();
        mb_Resume = go_pause_tab.transform.FindChild("Resume").GetComponent<MenuButtonCtrl>();

        mb_Yes = go_SureGO.transform.FindChild("Yes").GetComponent<MenuButtonCtrl>();
        mb_No = go_SureGO.transform.FindChild("No").GetComponent<MenuButtonCtrl>();

        // Rest positions of the side frames, taken before any tween moves them, so HideAll can
        // return them after Close slides them 3 units out.
        bp_go_frame_sx = go_frame_sx.transform.localPosition;
        bp_go_frame_dx = go_frame_dx.transform.localPosition;
    }

    Vector3 bp_go_frame_sx;
    Vector3 bp_go_frame_dx;

    void HideAll()
    {
        // Close fades the materials to zero alpha; resetting every renderer to opaque white gives
        // the next Open's FadeFrom a full alpha to fade toward.
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.material.color = Color.white;

        go_black.SetActive(false);

        go_pause_tab.SetActive(false);
        go_frame_dx.SetActive(false);
        go_frame_sx.SetActive(false);
        t_PAUSE.SetActive(false);
        go_SureGO.SetActive(false);
        
        // Undoes Close's MoveTo, which leaves the tab at y = 3.
        go_pause_tab.transform.position = Vector3.zero;
        go_frame_sx.transform.localPosition = bp_go_frame_sx;
        go_frame_dx.transform.localPosition = bp_go_frame_dx;
        
        // All four buttons are deselected here; Open later selects Resume.
        mb_No.Deselect();
        mb_Quit.Deselect();
        mb_Resume.Deselect();
        mb_Yes.Deselect();
    }

    /// <summary>
    /// Handlers return a MenuInput.Sound when they act and null when the current state ignores the
    /// input.
    /// </summary>
    object OnInputUp(ISWBPlayer player)
    {
        switch (state)
        {
            case PauseWinStates.Open:
                ChangeMenuFocus(menuFocus.Next<MenuFocus>());
                return MenuInput.Sound.Beep2;
        }
        return null;
    }

    object OnInputDown(ISWBPlayer player)
    {
        switch (state)
        {
            case PauseWinStates.Open:
                ChangeMenuFocus(menuFocus.Prev<MenuFocus>());
                return MenuInput.Sound.Beep2;
        }
        return null;
    }

    object OnInputLeft(ISWBPlayer player)
    {
        switch (state)
        {
            // Left and Right only move focus while the Yes/No prompt is shown.
            case PauseWinStates.QuitConfirm:
                ChangeQuitConfirmFocus(confirmFocus.Prev<YesNoFocus>());
                return MenuInput.Sound.Beep2;
        }
        return null;
    }

    object OnInputRight(ISWBPlayer player)
    {
        switch (state)
        {
            case PauseWinStates.QuitConfirm:
                ChangeQuitConfirmFocus(confirmFocus.Next<YesNoFocus>());
                return MenuInput.Sound.Beep2;
        }
        return null;
    }

    object OnInputBack(ISWBPlayer player)
    {
        switch (state)
        {
            // Back from the menu closes the window like Resume; from the prompt it only hides the
            // prompt and returns to the menu.
            case PauseWinStates.Open:
                StartCoroutine("Close");
                return MenuInput.Sound.Beep2;

            case PauseWinStates.QuitConfirm:
                go_SureGO.SetActive(false);
                state = PauseWinStates.Open;
                return MenuInput.Sound.Beep2;
        }
        return null;
    }

    object OnInputSelect(ISWBPlayer player)
    {
        switch (state)
        {
            case PauseWinStates.Open:
                switch (menuFocus)
                {
                    case MenuFocus.Resume:
                        StartCoroutine("Close");
                        return MenuInput.Sound.Beep2;
                    case MenuFocus.Quit:
                        go_SureGO.SetActive(true);
                        // Focus starts on No, so a second Select press right after choosing Quit
                        // does not leave the match.
                        ChangeQuitConfirmFocus(YesNoFocus.No);
                        state = PauseWinStates.QuitConfirm;
                        return MenuInput.Sound.Beep2;
                }
                break;

            case PauseWinStates.QuitConfirm:
                switch (confirmFocus)
                {
                    case YesNoFocus.No:
                        go_SureGO.SetActive(false);
                        state = PauseWinStates.Open;
                        return MenuInput.Sound.Beep2;
                    case YesNoFocus.Yes:
                        // Only in the Game scene is the match marked as over and not started
                        // before leaving.
                        if (Application.loadedLevelName == "Game")
                        {
                            Registry.gameSetup.gameOver = true;
                            Registry.gameSetup.isGameStarted = false;
                        }
                        Registry.isPause = false;
                        // Close still runs and restores Time.timeScale from the backup while the
                        // scene change to MainMenu starts.
                        StartCoroutine("Close");
                        GameUtils.ChangeScene("MainMenu", true, true);
                        enabled = false;
                        return MenuInput.Sound.Beep2;
                }
                break;

        }
        return null;
    }

    object OnInputStart(ISWBPlayer player)
    {
        switch (state)
        {
            case PauseWinStates.Off:
                // Outside the Game scene the window opens whenever it is Off; in Game it needs a
                // started, unfinished match and a nonzero timeScale, so it does not open while
                // time is already frozen.
                if (Application.loadedLevelName != "Game" || (!Registry.gameSetup.gameOver && Time.timeScale != 0.0f && Registry.gameSetup.isGameStarted)) { StartCoroutine("Open"); }
                break;
            // Start closes the window from either the menu or the prompt, and does nothing while
            // Opening or Closing.
            case PauseWinStates.Open:
            case PauseWinStates.QuitConfirm:
                StartCoroutine("Close");
                break;
        }
        return null;
    }

    /// <summary>
    /// Deselects the button for the current focus, then selects the one for the new focus; the
    /// field is fetched by name, e.g. MenuFocus.Quit gives "mb_Quit".
    /// </summary>
    void ChangeMenuFocus(MenuFocus focus)
    {
        ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_" + menuFocus.ToString())).Deselect();
        menuFocus = focus;
        ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_" + menuFocus.ToString())).Select();
    }

    /// <summary>
    /// Works like ChangeMenuFocus for the prompt buttons, e.g. YesNoFocus.No maps to "mb_No".
    /// </summary>
    void ChangeQuitConfirmFocus(YesNoFocus focus)
    {
        ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_" + confirmFocus.ToString())).Deselect();
        confirmFocus = focus;
        ((MenuButtonCtrl)GameUtils.GetFieldValue(this, "mb_" + confirmFocus.ToString())).Select();
    }

    IEnumerator Open()
    {
		SoundUtils.PlaySound("gui/digitOpen",true);
        // State leaves Off at once, so further Start presses during the animation are ignored.
        state = PauseWinStates.Opening;

        //Backup timeScale
        timeScaleBackup = Time.timeScale;

        //Start Pause and Stop Time
        Time.timeScale = 0.0f;
        Registry.isPause = true;

        //Show Pause GameObjects
        go_pause_tab.SetActive(true);
        go_black.SetActive(true);

        go_frame_dx.SetActive(true);
        go_frame_sx.SetActive(true);
        t_PAUSE.SetActive(true);

        //Animate Items
        iTween.FadeFrom(go_black, iTween.Hash("time", 0.5f, "alpha", 0.0f, "ignoretimescale", true));
        // Every tween here ignores timeScale, which was just set to zero; without that, none of
        // them would advance.
        iTween.FadeFrom(go_pause_tab, iTween.Hash("time", 0.5f, "alpha", 0.0f, "easetype", iTween.EaseType.easeInBounce,"ignoretimescale",true));
        iTween.MoveFrom(go_pause_tab, iTween.Hash("time", 0.5f, "y", 3.0f, "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));
        // The frames slide in from 3 units right and 3 units left of their local rest positions.
        iTween.MoveFrom(go_frame_dx, iTween.Hash("time", 0.5f, "x", 3.0f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));
        iTween.MoveFrom(go_frame_sx, iTween.Hash("time", 0.5f, "x", -3.0f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));

        //Wait for Animation
        yield return TimeManager.WaitForRealTimeSeconds(this, 0.6f, null, false);

        // After the 0.6 s wait, which outlasts the 0.5 s tweens, any tweens left on the window and
        // its children are stopped and the tab is forced to full alpha.
        iTween.Stop(gameObject, true);

        //Select default button!!
        iTween.FadeTo(go_pause_tab, iTween.Hash("time", 0.01f, "alpha", 1.0f, "easetype", iTween.EaseType.linear, "ignoretimescale", true));
        ChangeMenuFocus(MenuFocus.Resume);
        // Menu input is handled again only once state is Open.
        state = PauseWinStates.Open;
        yield return null;
    }

    IEnumerator Close()
    {
		SoundUtils.PlaySound("gui/digitClose",true);
        // Closing blocks every input handler until the reset below sets state back to Off.
        state = PauseWinStates.Closing;

        //Animate Items
        iTween.FadeTo(go_black, iTween.Hash("time", 0.25f, "alpha", 0.0f, "ignoretimescale", true));
        iTween.FadeTo(go_pause_tab, iTween.Hash("time", 0.25f, "alpha", 0.0f, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true));
        iTween.MoveTo(go_pause_tab, iTween.Hash("time", 0.25f, "y", 3.0f, "easetype", iTween.EaseType.easeInOutExpo, "ignoretimescale", true));
        iTween.MoveTo(go_frame_dx, iTween.Hash("time", 0.25f, "x", 3.0f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));
        iTween.MoveTo(go_frame_sx, iTween.Hash("time", 0.25f, "x", -3.0f, "easetype", iTween.EaseType.easeInOutExpo, "islocal", true, "ignoretimescale", true));

        //Wait for Animation
        yield return TimeManager.WaitForRealTimeSeconds(this, 0.3f, null, false);

        iTween.Stop(gameObject, true);

        //Return normal Time
        Time.timeScale = timeScaleBackup;

        //Hide and return to normal start
        HideAll();
        Registry.isPause = false;
        // Off lets Start open the window again.
        state = PauseWinStates.Off;
        yield return null;
    }
}
