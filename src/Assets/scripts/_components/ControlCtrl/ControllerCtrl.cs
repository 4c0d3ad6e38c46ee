using UnityEngine;
using Rewired;

/// <summary>
/// Rumble of the players' pads: sets the vibration of each joystick of the Rewired player and stops it when the time is over.
/// Made once at start-up (Registry.controllerCtrl); SceneInit calls Init in every scene.
/// </summary>
public class ControllerCtrl : MonoBehaviour
{
	public enum RumbleIntensity { VeryLow, Low, Medium, High, VeryHigh }
	public enum TriggerName_XB1 { LeftTrigger, RightTrigger }

	// Motors 0 and 1 are the pad's, 2 and 3 the Xbox One triggers'.
	const int motorCount = 4;

	Player[] players = new Player[4];
	float[,] motorLevel = new float[4, motorCount];
	float[,] motorStopTime = new float[4, motorCount];

	public void Init()
	{
		for (int i = 0; i < players.Length; i++)
		{
			players[i] = ReInput.players.GetPlayer(i);
			for (int motor = 0; motor < motorCount; motor++)
			{
				SetMotor(i, motor, 0.0f, 0.0f);
			}
		}
	}

	/// <summary>
	/// Rumbles both motors of the player's pads (player 0 based) for duration seconds, if the Rumble option is on.
	/// Without overwrite a weaker rumble does not replace a stronger one that still runs.
	/// </summary>
	public void RumbleController(int player, RumbleIntensity intensity, float duration, bool overwrite)
	{
		if (!CanRumble(player))
		{
			return;
		}
		float level = Level(intensity);
		if (!overwrite && motorLevel[player, 0] > level)
		{
			return;
		}
		SetMotor(player, 0, level, duration);
		SetMotor(player, 1, level, duration);
	}

	public void PulseTrigger_XB1(ISWBPlayer player, TriggerName_XB1 trigger, RumbleIntensity intensity, float duration)
	{
		int index = (int)player - 1;
		if (!CanRumble(index))
		{
			return;
		}
		SetMotor(index, trigger == TriggerName_XB1.LeftTrigger ? 2 : 3, Level(intensity), duration);
	}

	// A player's pads rumble (player 0 based) when the Rumble option is on.
	bool CanRumble(int player)
	{
		return player >= 0 && player < players.Length && SaveDataManager.Instance.CurrentSave.GetBool("Options.Rumble", true);
	}

	void Update()
	{
		for (int player = 0; player < players.Length; player++)
		{
			for (int motor = 0; motor < motorCount; motor++)
			{
				if (motorLevel[player, motor] > 0 && Time.unscaledTime >= motorStopTime[player, motor])
				{
					SetMotor(player, motor, 0.0f, 0.0f);
				}
			}
		}
	}

	void SetMotor(int player, int motor, float level, float duration)
	{
		motorLevel[player, motor] = level;
		motorStopTime[player, motor] = Time.unscaledTime + duration;
		if (players[player] == null)
		{
			return;
		}
		foreach (Joystick joystick in players[player].controllers.Joysticks)
		{
			joystick.SetVibration(motor, level);
		}
	}

	static float Level(RumbleIntensity intensity)
	{
		switch (intensity)
		{
		case RumbleIntensity.VeryLow:
			return 0.1f;
		case RumbleIntensity.Low:
			return 0.25f;
		case RumbleIntensity.Medium:
			return 0.5f;
		case RumbleIntensity.High:
			return 0.75f;
		default:
			return 1.0f;
		}
	}
}
