/*
 * Runs the popup shown after a drawn match, where the system player accepts the draw or replays
 * it. State moves Opening, DrawLine, CanInput, Closing: Show plays the intro tweens, whose
 * completion callback OnCompleteOpen enters DrawLine. Update then waits out a short timer, reveals
 * the buttons and reads input. No resets tournament data in Registry and changes to the
 * "ShipSelector" scene; Yes only shrinks the popup away.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;

public class DrawGamePopupCtrl : MonoBehaviour {

	public GameObject playerPlace;
	public GameObject winsPlace;
	public GameObject backGO;
	public GameObject badgeGO;
	public GameObject raysGO;

	public GameObject draw_line;
	public GameObject background;

	public GameObject B_Yes;
	public GameObject B_No;

	public bool isClosed;

	/// <summary>
	/// On a replay, player slots 0-3 listed here lose their ship and match stats; the other slots
	/// get fresh stats.
	/// </summary>
	public List<int> exclusedPlayers;

	float drawTime;
	float maxDrawTime = 1.0f;

	public enum SelectionMenu
	{
		B_Yes,
		B_No,
	}

	public SelectionMenu currentSelection;

	public enum DrawGameStates
	{
		Opening,
		DrawLine,
		CanInput,
		Closing,
	}

	public DrawGameStates state;

	/// <summary>
	/// A latch so that one stick push moves the selection only once; only slot 0 is used.
	/// </summary>
	bool[] playerCanInput = {true,true,true,true};

	// Use this for initialization
	void Start () {
		// Must run while B_Yes and B_No are still active, since GameObject.Find returns only
		// active objects; the enum names double as the button object names.
		SelectMenu(SelectionMenu.B_Yes);
		isClosed = false;
		state = DrawGameStates.Opening;
		draw_line.SetActive(false);
		background.SetActive(false);
		B_Yes.SetActive(false);
		B_No.SetActive(false);
		// DrawLine counts this down to 0.1, so the buttons appear about 0.9 s after
		// OnCompleteOpen.
		drawTime = maxDrawTime;
	}

	public void SelectMenu(SelectionMenu selection)
	{
		GameObject.Find(currentSelection.ToString()).GetComponent<MenuButtonCtrl>().Deselect();
		GameObject.Find(selection.ToString()).GetComponent<MenuButtonCtrl>().Select();
		currentSelection = selection;
	}

	public void Show()
	{
		badgeGO.SetActive(false);
		raysGO.SetActive(false);
		
		iTween.FadeFrom(backGO,0.0f,0.3f);
		
		iTween.MoveFrom(playerPlace,iTween.Hash("time",0.8f,"x",-11f,"easetype",iTween.EaseType.easeOutBack));
		// Starts after the 0.8 s player slide; its oncomplete callback is what moves the state out
		// of Opening.
		iTween.MoveTo(winsPlace,iTween.Hash("time",0.8f,"x",3f,"easetype",iTween.EaseType.easeOutBack,"delay",0.8f,"oncompletetarget",this.gameObject,"oncomplete","OnCompleteOpen"));

		SoundUtils.PlaySound("gui/winner");

	}
	
	public void OnCompleteOpen()
	{
		badgeGO.SetActive(true);
		raysGO.SetActive(true);
		state = DrawGameStates.DrawLine;
	}

	public void Close()
	{
		iTween.ScaleTo(this.gameObject,iTween.Hash("x",0.0f,"y",0f,"time",1.0f,"easetype",iTween.EaseType.easeInBack));
		// Set at once, not when the 1 s shrink ends.
		isClosed = true;
	}
	
	// Update is called once per frame
	void Update () {
		// Opening and Closing have no case, so Update does nothing before OnCompleteOpen and after
		// a choice.
		switch (state)
		{
		case DrawGameStates.DrawLine:
			if (drawTime > 0.1f)
			{
				drawTime -= Time.deltaTime;
			}
			else
			{
				draw_line.SetActive(true);
				B_No.SetActive(true);
				B_Yes.SetActive(true);
				background.SetActive(true);
				iTween.ScaleFrom(B_No,iTween.Hash("x",0.0f,"y",0.0f,"time",1.0f,"easetype",iTween.EaseType.easeOutBack));
				iTween.ScaleFrom(B_Yes,iTween.Hash("x",0.0f,"y",0.0f,"time",1.0f,"easetype",iTween.EaseType.easeOutBack));
				iTween.ScaleFrom(background,iTween.Hash("x",0.0f,"y",0.0f,"time",1.0f,"easetype",iTween.EaseType.easeOutBack));
				state = DrawGameStates.CanInput;
			}
			
			break;
		case DrawGameStates.CanInput:

			int i = 0;
			
			Rewired.Player player;
			player = ReInput.players.SystemPlayer;
			
			if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) < -Registry.stickDeadZone && playerCanInput[i])
			{
				SoundUtils.PlaySound("gui/click1");
				SelectMenu(currentSelection.Prev<SelectionMenu>());
				playerCanInput[i] = false;
			}
			
			if (player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal) > Registry.stickDeadZone && playerCanInput[i])
			{
				SoundUtils.PlaySound("gui/click1");
				SelectMenu(currentSelection.Next<SelectionMenu>());
				playerCanInput[i] = false;
			}
			
			if (player.GetButtonDown(GamePadAction.Menu.Button.Start) || player.GetButtonDown(GamePadAction.Menu.Button.Confirm))
			{
				switch (currentSelection)
				{
				case SelectionMenu.B_No:
					SoundUtils.PlaySound("gui/beep");
					Registry.useBounty = false;
					// Replay: excluded slots are cleared and the rest refreshed; the match counter
					// advances and is flagged final.
					for(int j=0; j<4; j++)
					{
						if(exclusedPlayers.Contains(j))
						{
							Registry.playerShips[j] = null;
							Registry.tournament.playerMatchStats[j] = null;
						}
						else
						{
							Registry.tournament.playerMatchStats[j] = new Structures.PlayerMatchStats();
							Registry.lastMatchPlayersStats[j] = new Structures.PlayerStats();
						}
					}
					Registry.tournament.currentMatch++;
					Registry.tournament.enemies = 0;
					Registry.tournament.finalMatch = true;
					AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Draw_Game.ToString() + ":War");
					GameUtils.ChangeScene("ShipSelector", true, true);
					state = DrawGameStates.Closing;
					break;
				case SelectionMenu.B_Yes:
					AnalyticsData.Trace(AnalyticsData.GamePlayEvent.Draw_Game.ToString() + ":Peace");
					Close();
					state = DrawGameStates.Closing;
					break;
				}
			}
			
			//Cancel if no input
			if (Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveHorizontal)) < Registry.stickDeadZone && Mathf.Abs(player.GetAxis(GamePadAction.Menu.Axis.MoveVertical)) < Registry.stickDeadZone)
			{
				// The latch reopens only when both axes are back inside the dead zone.
				playerCanInput[i] = true;
			} 
			break;
		}
	}
}
