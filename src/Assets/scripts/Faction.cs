/// <summary>
/// The sides an object can belong to: none, players or aliens.
/// </summary>
public enum Faction
{
	None,
	Players,
	Aliens
}
