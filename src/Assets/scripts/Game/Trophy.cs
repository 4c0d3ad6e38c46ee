/// <summary>
/// The trophies; TrophyData.awardLevel is indexed by (int)trophy.
/// </summary>
public enum Trophy
{
	NoExcuse,
	CantTouchMe,
	AllLocations,
	AllChallenges,
	ElitePilot,
	WelcomeToSpace,
	TrainHard,
	OnlyTheElite,
	TheSpaceTrials,
	AllShips,
	AllWeapons,
	LoneWolf,
	InstantDead,
	BrawlClub,
	TonsOfBullets,
	Xenocide,
	WidowMaker,
	Suicide,
	DontNeedPower,
	LookWhatComes,
	SwordsInSpace,
	WithBareHands
}
