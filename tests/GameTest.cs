using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts the game as the player does, through the player's own scene table and typed commands; no state is kept
// between tests but the save data folder a test chooses to keep.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Scenes.Register runs only once per process; the flag is static so later test instances skip
	/// it.
	/// </summary>
	static bool registered;
	// Registry as the program starts with it, taken before any test changes it.
	static Dictionary<FieldInfo, object> registryAtStart = new Dictionary<FieldInfo, object>();
	protected string saveFolder = Path.Combine(Path.GetTempPath(), "iswb-tests", Guid.NewGuid().ToString("N"));

	protected void StartGame(string scene)
	{
		Host.Reset();
		Rewired.ReInput.Reset();
		UnityEngine.Random.InitState(1);
		// The snapshot is taken only by the first StartGame in the process, before any test has
		// written to Registry.
		if (registryAtStart.Count == 0)
			foreach (FieldInfo f in typeof(Registry).GetFields(BindingFlags.Static | BindingFlags.Public))
				registryAtStart[f] = Copy(f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> start in registryAtStart)
			start.Key.SetValue(null, Copy(start.Value));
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

	static object Copy(object o)
	{
		// These are shared as they are: immutable values, delegates and Unity objects are not
		// duplicated.
		if (o == null || o is string || o is Delegate || o is UnityEngine.Object || o.GetType().IsPrimitive || o.GetType().IsEnum)
			return o;
		if (o is Array)
		{
			Array a = (Array)((Array)o).Clone();
			for (int i = 0; i < a.Length; i++)
				a.SetValue(Copy(a.GetValue(i)), i);
			return a;
		}
		// MemberwiseClone is protected, so it is reached through reflection. Every field up the
		// base-type chain is then replaced by its own deep copy.
		object c = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
		for (Type t = o.GetType(); t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(c, Copy(f.GetValue(o)));
		return c;
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(saveFolder))
			Directory.Delete(saveFolder, true);
	}
}
