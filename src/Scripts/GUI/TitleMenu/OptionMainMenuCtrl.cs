/*
 * Drives an options screen split into pages that the triggers cycle through. Left and right change
 * the value of the selected option, and back commits pending saves, calls Registry.LoadOptions and
 * returns to menu 0. The inherited buttons and selectedButton refer to the shown page; SwitchPage
 * slides the old page out and the new one in, and only then repoints them. isPageChanging stops a
 * second switch from starting until the first ends. The tips label follows the selected option
 * after a short delay.
 */
using UnityEngine;
using System.Collections;

public class OptionMainMenuCtrl : MenuBase
{
    public TextMeshWrap tips;
    public MenuOptionsPage[] pages;
    public bool isPageChanging;
    int selectedPage = 0;
    /// <summary>
    /// Wrap count for page switching; pages must hold at least this many entries or SwitchPage
    /// indexes past the array.
    /// </summary>
    public static int OPTION_PAGE_COUNT = 4;
    void Start()
    {
        for (int i = 0; i < pages.Length; ++i)
        {
            pages[i].gameObject.SetActive(i == selectedPage);
        }
    }

    public override void WillActivate()
    {
        selectedButton = 0;
        buttons = pages[selectedPage].buttons;
        // Cleared so UpdateTipsLabel in DidActivate sees a difference and sets the tip after its
        // delay.
        tips.text = string.Empty;
        base.WillActivate();
    }

    public override IEnumerator DidActivate()
    {
        UpdateTipsLabel();
        // Puts the title at the same resting spot SwitchPage slides titles to.
        pages[selectedPage].title.transform.localPosition = new Vector3(0.4625702f, 3.539944f, -2f);
        return base.DidActivate();
    }

    public override void OnSelectionChanged(int oldSelection)
    {
        UpdateTipsLabel();
    }

    public override object OnInputSelect(ISWBPlayer player)
    {
        // Prevents injecting selection input.
        return null;
    }
    
    public override object OnInputBack(ISWBPlayer player)
    {
        SaveDataManager.Instance.CommitUnsavedChanges();
        Registry.LoadOptions(null);
        director.ActivateMenu(0);
        return MenuInput.Sound.Click;
    }

    /// <summary>
    /// Every button on every page must be a MenuButtonOptions, since the as cast gives null
    /// otherwise and the handlers below would throw.
    /// </summary>
    MenuButtonOptions SelectedButton { get { return buttons[selectedButton] as MenuButtonOptions; } }

    public override object OnInputLeft(ISWBPlayer player)
    {
        SelectedButton.OnInputLeft(player);
        UpdateTipsLabel();
        return MenuInput.Sound.Click;
    }

    public override object OnInputRight(ISWBPlayer player)
    {
        SelectedButton.OnInputRight(player);
        UpdateTipsLabel();
        return MenuInput.Sound.Click;
    }

    IEnumerator SwitchPage(int direction)
    {
        // Input stays off for the whole slide and comes back only at the end, so nothing acts on
        // half-moved pages.
        director.DisableInput();
        tips.text = string.Empty;
        // Adding OPTION_PAGE_COUNT keeps the sum non-negative before the modulo: from page 0 going
        // left, (0 + 4 - 1) % 4 = 3; from page 3 going right, (3 + 4 + 1) % 4 = 0.
        int newPage = (selectedPage + OPTION_PAGE_COUNT + direction) % OPTION_PAGE_COUNT;
        MenuOptionsPage exitPage = pages[selectedPage];
        MenuOptionsPage enterPage = pages[newPage];
        GetComponentInParent<MenuDirector>().UpdateLanguage();

        Vector3 translation = new Vector3(20 * direction, 0, 0);
        Vector3 titlePos = new Vector3(0.4625702f, 3.539944f, -2f);
        exitPage.title.transform.localPosition = titlePos;
        // Loops over the old page's button count, so the entering page needs at least as many
        // buttons; only its first is selected, matching selectedButton = 0 set at the end.
        for (int i = 0; i < buttons.Length; ++i)
        {
            Vector3 buttonPos = exitPage.buttons[i].transform.localPosition;
            enterPage.buttons[i].transform.localPosition = buttonPos - translation;
            if (i == 0)
            {
                enterPage.buttons[i].Select();
            }
            else
            {
                enterPage.buttons[i].Deselect();
            }
        }
        enterPage.gameObject.SetActive(true);
        enterPage.title.transform.localPosition = titlePos - translation;
        GetComponentInParent<MenuDirector>().UpdateLanguage();

        {
            GUIAnimator animator = new GUIAnimator();
            animator.AddTranslation(enterPage.title.transform, titlePos);
            animator.AddTranslation(exitPage.title.transform, titlePos + translation);
            animator.Commit(this, 0.2f, true);
        }

        // Titles start first, then the buttons follow 0.1 seconds apart; only the last button
        // waits for its own 0.2 second slide, so the loop ends when the final slide completes.
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < buttons.Length; ++i)
        {
            GUIAnimator animator = new GUIAnimator();
            Vector3 buttonPos = exitPage.buttons[i].transform.localPosition;
            animator.AddTranslation(enterPage.buttons[i].transform, buttonPos);
            animator.AddTranslation(exitPage.buttons[i].transform, buttonPos + translation);

            YieldInstruction wait = animator.Commit(this, 0.2f, true);
            yield return (i < buttons.Length - 1) ? (YieldInstruction)new WaitForSeconds(0.1f) : (YieldInstruction)wait;
        }

        // State switches only after the animation, so during the slide buttons and selectedButton
        // still refer to the old page.
        exitPage.gameObject.SetActive(false);
        director.EnableInput();
        selectedPage = newPage;
        selectedButton = 0;
        buttons = enterPage.buttons;
        UpdateTipsLabel();
        isPageChanging = false;
    }

    void UpdateTipsLabel()
    {
        string newLabel = SelectedButton.Tips;
        // An unchanged tip stays put; a changed one is blanked and set 0.1 seconds later, and with
        // several quick changes the last coroutine to finish wins.
        if (tips.text != newLabel)
        {
            tips.text = string.Empty;
            StartCoroutine(DoSetTipsLabel(newLabel));
        }
    }

    IEnumerator DoSetTipsLabel(string newLabel)
    {
        yield return new WaitForSeconds(0.1f);
        tips.text = newLabel;
    }

    public override object OnInputLeftTrigger(ISWBPlayer player)
    {
        if (!isPageChanging)
        {
            isPageChanging = true;
            StartCoroutine(SwitchPage(-1));
        }
        // Returned whether or not a switch was started.
        return "gui/popUpMission";
    }

    public override object OnInputRightTrigger(ISWBPlayer player)
    {
        if (!isPageChanging)
        {
            isPageChanging = true;
            StartCoroutine(SwitchPage(1));
        }
        return "gui/popUpMission";
    }
}
