/*
 * Thin static wrapper over the GA analytics library. Trace sends design events, but only outside
 * the Unity editor. The suspend and resume pair pauses and restarts GA queue submission.
 */
using UnityEngine;

public class AnalyticsData : object {
	
	public static void SuspendAndEnqueue()
	{
		GA_Queue.SuspendSubmit();
	}
	
	public static void ResumeSubmitData()
	{
		GA_Queue.ResumeSubmit();
	}

	public enum SystemStat {
		Screen_Resolution,
		Connected_GamePad,
		GamePad_TypeName,
		GameLanguage
	}
	public enum GameDetails {
		New_Game,
		Players_Quantity,
		Ship_Survived,
		Weapon_Survived,
		Bounties_Placed,
		Bounties_Taken
	}
	public enum GamePlayEvent {
		Brawl_Begins,
		Brawl_Ends,
		Player_Death,
		Draw_Game
	}
	public enum ShipConfiguration {
		Configuration,
		Favorite_Weapon
	}
	public enum GameLocation {
		Favorite_Location,
		Lifetime_In_Location
	}
	public enum PlayerSessionState {
		Kills_Player,
		Kills_Aliens,
		Asteroids_Detroyed,
		Shots_Fired,
		Shots_Precision,
		PowerUps_Taken,
		PowerUps_Destroyed,
		Lifetime
	}
	public enum Achievements {
		Achievements_Obtain,
		Achievements_In_Session
	}
	public enum ChallengeDetails {
		ChallengeDone
	}

	public static void Trace(string eventName)
	{
		// Nothing is sent while running in the editor, so play-testing adds no events.
		if (!Application.isEditor)
		{
			GA.API.Design.NewEvent(eventName);
		}
	}

	public static void Trace(string eventName, float value)
	{
		if (!Application.isEditor)
		{
			GA.API.Design.NewEvent(eventName, value);
		}
	}

	public static void Trace(string eventName, int value)
	{
		// Converts to float and reuses the float overload, which keeps the editor check in one
		// place.
		Trace(eventName, (float)value);
	}

}
