/// <summary>
/// A line of a challenge's dialog, shown by ComWinCtrl: who speaks and the localization key of what is said.
/// </summary>
public class ChallengeDialog
{
	public string ID;
	public ActorEnum actor;
	public string text;
}
