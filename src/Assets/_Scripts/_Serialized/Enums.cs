/// <summary>
/// Player slots: (ISWBPlayer)(index + 1), and (int)player - 1 is the index.
/// </summary>
public enum ISWBPlayer
{
	P01 = 1,
	P02 = 2,
	P03 = 3,
	P04 = 4
}

public enum BotsSkill
{
	Easy,
	Medium,
	Hard,
	Madness
}

public enum PositionTypeEnum
{
	random,
	custom
}
