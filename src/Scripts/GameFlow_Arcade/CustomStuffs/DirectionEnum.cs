/// <summary>
/// Four directions plus None, which is the first value and so the default.
/// </summary>
public enum DirectionEnum
{
	None,
	Right,
	Left,
	Up,
	Down
}
