// Stand-in for the Rewired input plug-in's Player (Guavaman Enterprises): actions by name, written from the game's callers.
using System.Collections.Generic;

namespace Rewired
{
	public class Player
	{
		readonly int playerId;
		readonly ControllerHelper controllerHelper;

		// What the input device holds now (set by the player program or a test).
		readonly HashSet<string> held = new HashSet<string>();
		readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// Button states of this frame and of the one before, taken at frame start.
		HashSet<string> current = new HashSet<string>();
		HashSet<string> previous = new HashSet<string>();

		internal Player(int id)
		{
			playerId = id;
			controllerHelper = new ControllerHelper(this);
		}

		public int id
		{
			get { return playerId; }
		}

		public ControllerHelper controllers
		{
			get { return controllerHelper; }
		}

		public float GetAxis(string actionName)
		{
			float value;
			return axes.TryGetValue(actionName, out value) ? value : 0f;
		}

		public bool GetButton(string actionName)
		{
			return current.Contains(actionName);
		}

		public bool GetButtonDown(string actionName)
		{
			return current.Contains(actionName) && !previous.Contains(actionName);
		}

		public bool GetButtonUp(string actionName)
		{
			return !current.Contains(actionName) && previous.Contains(actionName);
		}

		// Input device: press or release a button; the game sees it from the next frame on.
		public void SetButton(string actionName, bool pressed)
		{
			if (pressed)
			{
				held.Add(actionName);
			}
			else
			{
				held.Remove(actionName);
			}
		}

		// Input device: hold an axis at a value until it is set again.
		public void SetAxis(string actionName, float value)
		{
			axes[actionName] = value;
		}

		/// <summary>
		/// Held buttons become current only here, whereas Rewired updates button states itself
		/// every frame.
		/// </summary>
		internal void NextFrame()
		{
			HashSet<string> old = previous;
			previous = current;
			old.Clear();
			old.UnionWith(held);
			current = old;
		}

		internal void ClearInput()
		{
			held.Clear();
			axes.Clear();
			current.Clear();
			previous.Clear();
		}

		public class ControllerHelper
		{
			readonly Player owner;
			readonly List<Joystick> joysticks = new List<Joystick>();

			internal ControllerHelper(Player owner)
			{
				this.owner = owner;
			}

			public int joystickCount
			{
				get { return joysticks.Count; }
			}

			public IList<Joystick> Joysticks
			{
				get { return joysticks.AsReadOnly(); }
			}

			public void AddController(Joystick controller, bool removeFromOtherPlayers)
			{
				if (controller == null)
				{
					return;
				}
				if (removeFromOtherPlayers)
				{
					foreach (Player p in ReInput.players.all)
					{
						if (p != owner)
						{
							p.controllers.joysticks.Remove(controller);
						}
					}
				}
				if (!joysticks.Contains(controller))
				{
					joysticks.Add(controller);
				}
			}

			internal void Clear()
			{
				joysticks.Clear();
			}
		}
	}
}
