// The start: builds the first scene (MainMenu unless named) and runs frames, reading typed commands from standard input.
using System;
using System.Globalization;
using Rewired;
using UnityEngine;

/// <summary>
/// Runs the player from a console: Main builds the scene tables and the first scene, then feeds
/// each typed line to Run, which presses buttons, moves axes or waits on Rewired players and
/// advances the host's frames.
/// </summary>
public static class Program
{
	/// <summary>
	/// After each input command the host runs five frames, so the game can react before the next
	/// line is read; wait, show and log run no frames.
	/// </summary>
	const int FramesAfterCommand = 5;

	public static int Main(string[] args)
	{
		// Registering first fills the scene and prefab tables that Host.Boot and later scene loads
		// look names up in.
		Scenes.Register();
		Host.Boot(args.Length > 0 ? args[0] : "MainMenu");
		string line;
		// The loop ends on a quit request from the game, at the end of input (ReadLine gives null)
		// or when Run returns false.
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line.Trim()))
				break;
		}
		return 0;
	}

	// One typed command; false ends the program.
	public static bool Run(string command)
	{
		// Runs of spaces and tabs count as one separator, so "  1   MoveX  1 " gives three words
		// and a blank line gives none and is ignored.
		string[] w = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return true;
		int player;
		float value = 0f;
		switch (w[0])
		{
		case "quit":
			return false;
		case "show":
			Show();
			return true;
		case "wait":
			// The invariant culture makes "2.5" parse the same under any locale; a missing or bad
			// number falls through to the usage text.
			if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				break;
			Host.RunSeconds(value);
			return true;
		case "log":
			// Only the third word is read: "log audio on" turns logging on, and any other third
			// word, or none, turns it off.
			Host.LogAudio = w.Length > 2 && w[2] == "on";
			return true;
		case "hold":
		case "release":
			if (w.Length < 3 || !int.TryParse(w[1], out player) || player < 0 || player > 4)
				break;
			Device(player).SetButton(w[2], w[0] == "hold");
			Host.RunFrames(FramesAfterCommand);
			return true;
		default:
			// A leading number from 0 to 4 picks the player; "1 MoveX 1" sets an axis that stays
			// set, while "1 MenuConfirm" holds the button for one Host.Step and releases it.
			if (!int.TryParse(w[0], out player) || player < 0 || player > 4 || w.Length < 2)
				break;
			if (w.Length > 2)
			{
				if (!float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					break;
				Device(player).SetAxis(w[1], value);
			}
			else
			{
				Device(player).SetButton(w[1], true);
				Host.Step();
				Device(player).SetButton(w[1], false);
			}
			Host.RunFrames(FramesAfterCommand);
			return true;
		}
		// Every break above lands here, so a bad command prints the usage and the program goes on.
		Console.WriteLine("Commands: '1 MenuConfirm', '1 MoveX 1', 'hold 1 BasicFire', 'release 1 BasicFire', 'wait 2.5', 'show', 'log audio on|off', 'quit'.");
		return true;
	}

	// Player 1-4 are Rewired players 0-3; 0 is the system player.
	static Player Device(int player)
	{
		// Player 1 maps to GetPlayer(0) and player 4 to GetPlayer(3).
		return player == 0 ? ReInput.players.SystemPlayer : ReInput.players.GetPlayer(player - 1);
	}

	// The loaded scene, every active text and every active sprite object with its position (and its art when named otherwise).
	public static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName);
		foreach (GameObject go in Host.SceneObjects())
		{
			if (!go.activeInHierarchy)
				continue;
			TextMesh text = go.GetComponent<TextMesh>();
			Renderer renderer = go.GetComponent<Renderer>();
			// An object whose renderer is disabled is skipped even when it is active.
			if (renderer != null && !renderer.enabled)
				continue;
			if (text != null && !string.IsNullOrEmpty(text.text))
				Console.WriteLine("text \"" + text.text.Replace("\n", "\\n") + "\"");
			// The art name is added only when the sprite exists and its name differs from the
			// object's.
			Sprite art = renderer is SpriteRenderer ? ((SpriteRenderer)renderer).sprite : null;
			if (renderer is SpriteRenderer)
				Console.WriteLine("sprite " + go.name + " " + go.transform.position + (art != null && art.name != go.name ? " " + art.name : ""));
		}
	}
}
