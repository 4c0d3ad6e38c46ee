/*
 * OpenWin must run first: it finds the selection scene, takes the panels left Off as the ceiling
 * and seeds the skill from Registry. Update polls input only while Open, and CloseWin writes the
 * result back and hides the popup.
 */
using UnityEngine;
using Rewired;

// The ship selector's popup that adds bots up to four ships in total. Any player (or the system player) sets it:
// MenuX fewer/more bots, MenuY easier/harder skill, MenuConfirm closes it and hands the choice to SelectionSceneCtrl
// (botsToAdd) and Registry.botSkill.
public class AddBotsPopupCtrl : MonoBehaviour
{
	public enum BotsWinStates
	{
		Close,
		Open
	}

	public BotsWinStates state;
	public TextMesh txt_botsNum;
	public TextMesh txt_botsSkill;

	SelectionSceneCtrl selectionScene;
	int botsNum;
	int maxBots;
	BotsSkill skill;

	// The system player first, then players 1-4.
	bool[] playerCanInput = { true, true, true, true, true };

	public void OpenWin()
	{
		selectionScene = FindObjectsOfType<SelectionSceneCtrl>()[0];

		maxBots = 0;
		foreach (SelectorPanelCtrl panel in selectionScene.panels)
		{
			if (panel.state == SelectorPanelCtrl.SelectionState.Off)
			{
				maxBots++;
			}
		}
		// Starts with every free slot filled: with three panels Off, it opens at 3 bots.
		botsNum = maxBots;
		skill = Registry.botSkill;

		gameObject.SetActive(true);
		ShowValues();
		SoundUtils.PlaySound("gui/open", false);
		state = BotsWinStates.Open;
	}

	void CloseWin()
	{
		selectionScene.botsToAdd = botsNum;
		Registry.botSkill = skill;

		SoundUtils.PlaySound("gui/beep");
		state = BotsWinStates.Close;
		gameObject.SetActive(false);
	}

	void ShowValues()
	{
		txt_botsNum.text = botsNum.ToString();
		txt_botsSkill.text = skill.ToString();
	}

	void Update()
	{
		if (state != BotsWinStates.Open)
		{
			return;
		}

		for (int i = 0; i < playerCanInput.Length; ++i)
		{
			// Slot 0 is the system player; slots 1-4 map to Rewired players 0-3.
			Player player = i == 0 ? ReInput.players.SystemPlayer : ReInput.players.GetPlayer(i - 1);
			float x = player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal);
			float y = player.GetAxis(GamePadAction.Menu.Axis.MoveVertical);

			// One step per push: the slot's flag drops after a change and comes back only when
			// both axes are inside the dead zone.
			if (playerCanInput[i] && (Mathf.Abs(x) > Registry.stickDeadZone || Mathf.Abs(y) > Registry.stickDeadZone))
			{
				// Horizontal is tested before vertical, so a diagonal push changes only the count;
				// both values clamp rather than wrap.
				if (x < -Registry.stickDeadZone)
				{
					botsNum = Mathf.Max(botsNum - 1, 0);
				}
				else if (x > Registry.stickDeadZone)
				{
					botsNum = Mathf.Min(botsNum + 1, maxBots);
				}
				else if (y < -Registry.stickDeadZone)
				{
					skill = (BotsSkill)Mathf.Max((int)skill - 1, (int)BotsSkill.Easy);
				}
				else
				{
					// Reached only with y above the dead zone, since the outer test passed and
					// every other case failed.
					skill = (BotsSkill)Mathf.Min((int)skill + 1, (int)BotsSkill.Madness);
				}

				SoundUtils.PlaySound("gui/click1");
				ShowValues();
				playerCanInput[i] = false;
			}
			else if (Mathf.Abs(x) < Registry.stickDeadZone && Mathf.Abs(y) < Registry.stickDeadZone)
			{
				playerCanInput[i] = true;
			}

			if (player.GetButtonDown(GamePadAction.Menu.Button.Confirm))
			{
				// The return skips the remaining slots once the popup is closed.
				CloseWin();
				return;
			}
		}
	}
}
