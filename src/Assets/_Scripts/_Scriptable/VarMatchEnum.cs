/// <summary>
/// Three ways to compare a variable with a value: equal, greater, lesser.
/// </summary>
public enum VarMatchEnum
{
	Equal,
	Greater,
	Lesser
}
