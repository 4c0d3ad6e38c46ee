// Stand-in for the Rewired input plug-in's ControllerStatusChangedEventArgs (Guavaman Enterprises); the game reads no member of it.
using System;

namespace Rewired
{
	public class ControllerStatusChangedEventArgs : EventArgs
	{
	}
}
