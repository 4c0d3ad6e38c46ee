/*
 * A title menu whose buttons expand in place into a sequence of detail panels. Start records each
 * button's resting position, plus a center point and slant taken from the first and last buttons,
 * and these are passed to every detail show and hide. Activating a button shrinks and hides the
 * other buttons, sets lockSelection and reveals the next detail. While lockSelection is set, left
 * and right go to the selected button, and back hides one detail at a time. Once no details
 * remain, the button returns to its spot, the others come back and the lock clears. Input stays
 * disabled during each animation.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerMainMenuCtrl : MenuBase
{
    public TextMeshWrap tipsLabel;
    /// <summary>
    /// Local positions captured in Start, one per button, so a collapsed button can be moved back
    /// to its original place.
    /// </summary>
    private Vector3[] buttonPositions;
    private Vector3 centerPosition;
    private float slant;
    private MenuButtonWithDetails Button(int index)
    {
        return buttons[index] as MenuButtonWithDetails;
    }

    void Start()
    {
        buttonPositions = new Vector3[buttons.Length];
        for (int i = 0; i < buttons.Length; ++i)
        {
            buttonPositions[i] = buttons[i].transform.localPosition;
        }
        Vector3 p1 = buttonPositions[0];
        Vector3 p2 = buttonPositions[buttons.Length - 1];
        // Midpoint of the first and last buttons, e.g. (0,100) and (40,-100) give (20,0).
        centerPosition = (p1 + p2) * 0.5f;
        // Horizontal change per unit of vertical change along the button column; with the points
        // above, 40 / -200 = -0.2.
        slant = (p2.x - p1.x) / (p2.y - p1.y);
    }

    public override void OnSelectionChanged(int oldSelection)
    {
        SetTipsLabel(Button(selectedButton).Tips);
    }

    void SetTipsLabel(string label)
    {
        // An unchanged tip is left alone, so the text does not blink; a new tip is blanked at once
        // and written after 0.1 s.
        if (label != tipsLabel.text)
        {
            tipsLabel.text = string.Empty;
            StartCoroutine(DoSetTipsLabel(label));
        }
    }

    IEnumerator DoSetTipsLabel(string newLabel)
    {
        yield return new WaitForSeconds(0.1f);
        tipsLabel.text = newLabel;
    }

    public override void OnButtonActivated(int button)
    {
        StartCoroutine(ActivateButton(button));
    }

    public override object OnInputBack(ISWBPlayer player)
    {
        // When expanded, back peels off one detail level; otherwise it returns to menu 0.
        if (lockSelection)
        {
            StartCoroutine(DeactivateButton());
        }
        else
        {
            director.ActivateMenu(0);
        }
        return MenuInput.Sound.Click;
    }

    IEnumerator ActivateButton(int button)
    {
        // Temporarily disable input.
        director.DisableInput();
        // Animate exit.
        if (!lockSelection)
        {
            // Set before the coroutine's first yield, so a later activation skips the collapse and
            // only shows the next detail.
            lockSelection = true;
            
            // Animate other buttons to vanish.
            GUIAnimator animator = new GUIAnimator();
            for (int i = 0; i < buttons.Length; ++i)
            {
                if (i != button)
                {
                    // Shrinks the other buttons to 1% so they seem to vanish before they are
                    // deactivated.
                    animator.AddScaling(buttons[i].transform, Vector3.one * 0.01f);
                }
            }
            // Wait for the animation to end.
            yield return animator.Commit(this, 0.1f, true);
            // Deactivated only after the shrink animation has finished.
            for (int i = 0; i < buttons.Length; ++i)
            {
                if (i != button)
                {
                    buttons[i].gameObject.SetActive(false);
                }
            }
        }
        // Show the detail.
        if (Button(button).LaunchGame())
        {
            // Go to game here
        }
        else
        {
            // The center and slant from Start go to the detail so it can be placed relative to the
            // original button column.
            yield return StartCoroutine(Button(button).ShowNextDetail(centerPosition, slant));
            // Enable input.
            SetTipsLabel(Button(selectedButton).Tips);
            // Input is re-enabled only on this branch.
            director.EnableInput();
        }
    }

    IEnumerator DeactivateButton()
    {
        // Temporarily disable input.
        director.DisableInput();
        // Animate exit.
        yield return StartCoroutine(Button(selectedButton).HideLastDetail(centerPosition, slant));
        // The menu stays locked while any detail is still visible, so the layout is only restored
        // after the last one is hidden.
        if (!Button(selectedButton).HasVisibleDetails)
        {
            GUIAnimator animator = new GUIAnimator();
            // Slides the selected button back to the position recorded in Start.
            animator.AddTranslation(buttons[selectedButton].transform, buttonPositions[selectedButton]);
            yield return animator.Commit(this, 0.1f, true);
            // The same animator is reused for the second phase.
            animator.Clear();
            for (int i = 0; i < buttons.Length; ++i)
            {
                if (i != selectedButton)
                {
                    buttons[i].gameObject.SetActive(true);
                    // Restores full scale, undoing the 0.01 shrink from activation.
                    animator.AddScaling(buttons[i].transform, Vector3.one);
                }
            }
            yield return animator.Commit(this, 0.1f, true);
            // Unlocking last means left and right stay routed to the button until the restore
            // animation ends.
            lockSelection = false;
        }
        // Enable input.
        SetTipsLabel(Button(selectedButton).Tips);
        director.EnableInput();
    }

    public override object OnInputLeft(ISWBPlayer player)
    {
        if (lockSelection)
        {
            // Left and right only act in the expanded state; otherwise they return null instead of
            // a click sound.
            Button(selectedButton).OnInputLeft();
            SetTipsLabel(Button(selectedButton).Tips);
            return MenuInput.Sound.Click;
        }
        return null;
    }

    public override object OnInputRight(ISWBPlayer player)
    {
        if (lockSelection)
        {
            Button(selectedButton).OnInputRight();
            SetTipsLabel(Button(selectedButton).Tips);
            return MenuInput.Sound.Click;
        }
        return null;
    }
}
