/*
 * Keeps a selection index over a fixed array of buttons. Up and down move it by one, deselecting
 * the old button, selecting the new one, then calling OnSelectionChanged. Select passes the index
 * to OnButtonActivated. The other virtual hooks do nothing by default and give no sound.
 */
using System.Collections;
using UnityEngine;

// Base of the title menus. MenuDirector calls WillActivate, DidActivate, WillDeactivate, DidDeactivate around a menu change
// and passes the input on; an input handler returns the sound to play (a MenuInput.Sound or a clip name) or null for none.
public class MenuBase : MonoBehaviour
{
	public MenuButton[] buttons;
	public int selectedButton;
	public bool lockSelection;
	public Transform cameraOrigin;

	protected MenuDirector director;

	/// <summary>
	/// A subclass that declares its own Awake hides this one, and unless it calls it, director
	/// stays null.
	/// </summary>
	protected void Awake()
	{
		director = GetComponentInParent<MenuDirector>();
	}

	public virtual void WillActivate()
	{
		// A menu reopens on the button it had; if selectedButton is out of range, every button is
		// deselected.
		for (int i = 0; i < buttons.Length; ++i)
		{
			if (i == selectedButton)
			{
				buttons[i].Select();
			}
			else
			{
				buttons[i].Deselect();
			}
		}
	}

	public virtual IEnumerator DidActivate()
	{
		yield break;
	}

	public virtual IEnumerator WillDeactivate()
	{
		yield break;
	}

	public virtual void DidDeactivate()
	{
	}

	public virtual void OnSelectionChanged(int oldSelection)
	{
	}

	public virtual void OnButtonActivated(int button)
	{
	}

	object MoveSelection(int direction)
	{
		// A locked selection swallows the input with no sound, not even the error sound.
		if (lockSelection)
		{
			return null;
		}

		int newSelection = selectedButton + direction;
		// There is no wrap-around: from button 0, up gives the error sound and leaves the
		// selection as it is.
		if (newSelection < 0 || newSelection >= buttons.Length)
		{
			return MenuInput.Sound.Error;
		}

		int oldSelection = selectedButton;
		buttons[oldSelection].Deselect();
		selectedButton = newSelection;
		buttons[selectedButton].Select();
		OnSelectionChanged(oldSelection);
		return MenuInput.Sound.Click;
	}

	public object OnInputUp(ISWBPlayer player)
	{
		return MoveSelection(-1);
	}

	public object OnInputDown(ISWBPlayer player)
	{
		return MoveSelection(1);
	}

	public virtual object OnInputLeft(ISWBPlayer player)
	{
		return null;
	}

	public virtual object OnInputRight(ISWBPlayer player)
	{
		return null;
	}

	public virtual object OnInputSelect(ISWBPlayer player)
	{
		OnButtonActivated(selectedButton);
		return MenuInput.Sound.Beep;
	}

	public virtual object OnInputBack(ISWBPlayer player)
	{
		return null;
	}

	public virtual object OnInputLeftTrigger(ISWBPlayer player)
	{
		return null;
	}

	public virtual object OnInputRightTrigger(ISWBPlayer player)
	{
		return null;
	}
}
