/*
 * The option fields keep the values written here until LoadOptions and InitVoicePack read the
 * current save, which GameStartUp does before the first scene. The other fields are set by the
 * code that owns them, such as controllerCtrl by GameStartUp.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Global state and settings of the game. Plain public static fields: the player colours are read by reflection ("color0" + n, "color0" + n + "_2").
/// </summary>
public static class Registry
{
	#region Players colours
	/// <summary>
	/// Each color0N_2 is a darker shade of color0N.
	/// </summary>
	public static Color color01 = new Color(1.0f, 0.27f, 0.27f);
	public static Color color01_2 = new Color(0.6f, 0.1f, 0.1f);
	public static Color color02 = new Color(0.2f, 0.6f, 1.0f);
	public static Color color02_2 = new Color(0.08f, 0.3f, 0.6f);
	public static Color color03 = new Color(0.3f, 1.0f, 0.35f);
	public static Color color03_2 = new Color(0.1f, 0.55f, 0.15f);
	public static Color color04 = new Color(1.0f, 0.85f, 0.2f);
	public static Color color04_2 = new Color(0.6f, 0.45f, 0.05f);
	public static Color colorTeam1 = new Color(1.0f, 0.5f, 0.0f);
	public static Color colorTeam2 = new Color(0.0f, 0.55f, 1.0f);
	public static Color colorAlien = new Color(0.6f, 1.0f, 0.2f);
	public static Color colorAlienShots = new Color(0.8f, 1.0f, 0.3f);
	#endregion

	#region Options
	public static SupportedLanguage language = SupportedLanguage.English;
	public static Structures.VoicePack voicePack = Structures.VoicePack.IronWoman;
	public static bool aimArrow = true;
	public static bool cameraShakeEnable = true;
	public static float stickDeadZone = 0.5f;
	public static float gameStickDeadZone = 0.2f;
	#endregion

	#region Game rules
	public static Structures.TournamentStats tournament = new Structures.TournamentStats();
	public static Structures.ShipPref[] playerShips;
	public static Structures.PlayerStats[] lastMatchPlayersStats;
	public static BotsSkill botSkill = BotsSkill.Medium;
	public static bool useBounty;
	public static bool friendlyFire;
	public static bool achievementsAvailable = true;
	public static bool powerupsAvailable = true;
	public static bool shieldsAvailable = true;
	public static bool turboAvailable = true;
	public static float lifeMultiplier = 1.0f;
	public static float matchMaxTime = 120.0f;
	public static float impactMidRelativeVelocity = 4.0f;
	public static float bulletDamageConversion = 3.0f;
	public static float bulletLifeConversion = 0.4f;
	public static float bulletCoolDownConversion = 0.17f;

	// Tournament, Championship and Gladiator are fought between players; Cooperative, Single and Challenge are not.
	public static bool isCompetitiveMatch
	{
		get
		{
			return tournament.winType == Structures.WinType.Tournament
				|| tournament.winType == Structures.WinType.Champion
				|| tournament.winType == Structures.WinType.Gladiator;
		}
	}
	#endregion

	#region Match state
	public static GameSetup gameSetup;
	public static GameCameraCtrl gameCameraCtrl;
	public static SpawnCtrl spawnCtrl;
	/// <summary>
	/// A 16:9 rectangle centred on the origin and 10 units high: x runs from -8.89 to 8.89 and y
	/// from -5 to 5. MousePointerCtrl clamps the pointer to it.
	/// </summary>
	public static Rect screenRect = new Rect(-8.888889f, -5.0f, 17.777778f, 10.0f);
	public static float gameStartTime;
	public static bool isPause;
	public static bool systemStatSend;
	public static Rewired.Player lastInputPlayer;
	public static ControllerCtrl controllerCtrl;
	#endregion

	#region Challenges
	public static ChallengeSetup challengeSetup;
	/// <summary>
	/// Callers subtract one from its value to get the Rewired player id, as ComWinCtrl does.
	/// </summary>
	public static ISWBPlayer challengePlayer = ISWBPlayer.P01;
	public static Dictionary<string, float> challengeRegistry = new Dictionary<string, float>();
	public static ChallengeResult lastChallengeResult;
	#endregion

	#region Data
	public static Dictionary<string, Dictionary<string, float>> tuningDB = new Dictionary<string, Dictionary<string, float>>();
	public static Dictionary<string, Dictionary<string, string>> localizationDB = new Dictionary<string, Dictionary<string, string>>();
	#endregion

	/// <summary>
	/// Reads the options from the save data (the current save when null).
	/// </summary>
	public static void LoadOptions(SaveData saveData)
	{
		// Reading Instance creates SaveDataManager if it does not exist yet, which loads the save.
		if (saveData == null)
		{
			saveData = SaveDataManager.Instance.CurrentSave;
		}

		// A missing key gives 0, and the stored number is cast straight to SupportedLanguage.
		language = (SupportedLanguage)saveData.GetInt("Options.Language", 0);
		aimArrow = saveData.GetBool("Options.AimArrow", true);
		cameraShakeEnable = saveData.GetBool("Options.CameraShake", true);
		// 1 syncs each frame to the vertical blank and 0 turns vSync off; it is off unless the
		// option is stored as true.
		QualitySettings.vSyncCount = saveData.GetBool("Options.PC_VSync", false) ? 1 : 0;
	}

	/// <summary>
	/// Picks the voice pack of the options: 0 is a random one, n is VoicePack n - 1.
	/// </summary>
	public static void InitVoicePack()
	{
		// Reads SaveDataManager's current save, not the one passed to LoadOptions.
		int option = SaveDataManager.Instance.CurrentSave.GetInt("Options.VoicePack", 0);
		if (option == 0)
		{
			voicePack = voicePack.RandomElement();
		}
		else
		{
			// For example, option 3 gives (VoicePack)2.
			voicePack = (Structures.VoicePack)(option - 1);
		}
	}
}
