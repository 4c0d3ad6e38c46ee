using System;
using System.IO;
using UnityEngine;

// Starts the game as the player does, through the player's own scene table and typed commands; no state is kept
// between tests but the save data folder a test chooses to keep.
public abstract class GameTest : IDisposable
{
	static bool registered;
	protected string saveFolder = Path.Combine(Path.GetTempPath(), "iswb-tests", Guid.NewGuid().ToString("N"));

	protected void StartGame(string scene)
	{
		Host.Reset();
		Rewired.ReInput.Reset();
		typeof(Registry).TypeInitializer.Invoke(null, null);
		Host.PersistentDataPath = saveFolder;
		if (!registered)
		{
			Scenes.Register();
			registered = true;
		}
		Host.Boot(scene);
		Host.RunFrames(5);
	}

	// Typed commands, as in the player: "1 MenuConfirm", "1 MoveX 1", "hold 1 BasicFire", "wait 2".
	protected void Type(params string[] commands)
	{
		foreach (string c in commands)
			Program.Run(c);
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}
}
