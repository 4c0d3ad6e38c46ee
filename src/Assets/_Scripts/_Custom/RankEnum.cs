/// <summary>
/// A challenge's rank, best first: a lower rank is better, below F is passed. None: never played. (int)rank indexes the rank sprites.
/// </summary>
public enum RankEnum
{
	S = 0,
	A = 1,
	B = 2,
	C = 3,
	D = 4,
	E = 5,
	F = 6,
	None = 7
}
