/// <summary>
/// Three ways to change a variable: set, add or subtract.
/// </summary>
public enum VarActionEnum
{
	Set,
	Add,
	Sub
}
