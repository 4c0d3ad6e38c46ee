// The player's scene and prefab tables: Unity's scene files and prefabs, built in code.
public static class Scenes
{
	public static void Register()
	{
		Common.Register();
		MenuScenes.Register();
		SelectionScenes.Register();
		MatchScenes.Register();
		HazardPrefabs.Register();
		SpecialPrefabs.Register();
		ScoreScenes.Register();
		ChallengeScenes.Register();
	}
}
