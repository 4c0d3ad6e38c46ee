// Stand-in for the Rewired input plug-in's Joystick (Guavaman Enterprises): a named pad with two rumble motors.
using System;

namespace Rewired
{
	public class Joystick
	{
		public readonly string name;
		readonly float[] motors = new float[2];

		internal Joystick(string name)
		{
			this.name = name;
		}

		public void SetVibration(int motorIndex, float motorLevel)
		{
			if (motorIndex < 0 || motorIndex >= motors.Length)
			{
				return;
			}
			motors[motorIndex] = Math.Max(0f, Math.Min(1f, motorLevel));
		}

		public float GetVibration(int motorIndex)
		{
			if (motorIndex < 0 || motorIndex >= motors.Length)
			{
				return 0f;
			}
			return motors[motorIndex];
		}

		public void StopVibration()
		{
			for (int i = 0; i < motors.Length; i++)
			{
				motors[i] = 0f;
			}
		}
	}
}
