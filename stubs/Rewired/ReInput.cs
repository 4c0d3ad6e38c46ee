// Stand-in for the Rewired input plug-in's ReInput (Guavaman Enterprises), written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static bool ready;
		static readonly PlayerHelper playerHelper;
		static readonly ControllerHelper controllerHelper;

		// Raised when a joystick is plugged in; the stand-in has a fixed set of joysticks.
		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

		static ReInput()
		{
			var joysticks = new List<Joystick>();
			var players = new List<Player>();
			for (int i = 0; i < 4; i++)
			{
				joysticks.Add(new Joystick("Joystick " + (i + 1)));
				players.Add(new Player(i));
			}
			playerHelper = new PlayerHelper(players, new Player(9999999));
			controllerHelper = new ControllerHelper(joysticks);
			AssignDefaultJoysticks();
			Host.FrameStarted += OnFrameStarted;
		}

		/// <summary>
		/// In this stub, isReady stays false until SetReady is called, unlike Rewired, which
		/// reports ready once its input manager has initialized.
		/// </summary>
		public static bool isReady
		{
			get { return ready; }
		}

		public static PlayerHelper players
		{
			get { return playerHelper; }
		}

		public static ControllerHelper controllers
		{
			get { return controllerHelper; }
		}

		// For tests: not ready, no input held, joysticks back with players 0-3, no listeners.
		public static void Reset()
		{
			ready = false;
			InputManager.active = null;
			ControllerConnectedEvent = null;
			foreach (Player p in playerHelper.all)
			{
				p.ClearInput();
			}
			foreach (Joystick j in controllerHelper.Joysticks)
			{
				j.StopVibration();
			}
			AssignDefaultJoysticks();
			Host.FrameStarted -= OnFrameStarted;
			Host.FrameStarted += OnFrameStarted;
		}

		internal static void SetReady(bool value)
		{
			ready = value;
		}

		static void AssignDefaultJoysticks()
		{
			playerHelper.SystemPlayer.controllers.Clear();
			for (int i = 0; i < 4; i++)
			{
				Player p = playerHelper.GetPlayer(i);
				p.controllers.Clear();
				p.controllers.AddController(controllerHelper.Joysticks[i], false);
			}
		}

		// Button edges are taken once per frame, before any script runs.
		static void OnFrameStarted()
		{
			foreach (Player p in playerHelper.all)
			{
				p.NextFrame();
			}
		}

		public class PlayerHelper
		{
			readonly List<Player> players;
			readonly Player systemPlayer;
			internal readonly List<Player> all;

			internal PlayerHelper(List<Player> players, Player systemPlayer)
			{
				this.players = players;
				this.systemPlayer = systemPlayer;
				all = new List<Player>(players);
				all.Add(systemPlayer);
			}

			public Player SystemPlayer
			{
				get { return systemPlayer; }
			}

			public Player GetPlayer(int playerId)
			{
				if (playerId < 0 || playerId >= players.Count)
				{
					Debug.LogError("Rewired: no player with id " + playerId);
					return null;
				}
				return players[playerId];
			}
		}

		public class ControllerHelper
		{
			readonly List<Joystick> joysticks;

			internal ControllerHelper(List<Joystick> joysticks)
			{
				this.joysticks = joysticks;
			}

			public int joystickCount
			{
				get { return joysticks.Count; }
			}

			public IList<Joystick> Joysticks
			{
				get { return joysticks.AsReadOnly(); }
			}
		}
	}
}
