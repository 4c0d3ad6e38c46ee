/// <summary>
/// A challenge's settings, from its config (ChallengeDataLoader.LoadSetting). The game reads none of them yet.
/// </summary>
public class ChallengeSettings
{
}
