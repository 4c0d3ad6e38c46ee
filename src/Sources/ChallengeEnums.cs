/// <summary>
/// The systems of the player's ship that a challenge switches on and off.
/// </summary>
public enum ShipSystem
{
	/// <summary>
	/// Configs name these in System name attributes, so renaming a member breaks the configs that
	/// use it.
	/// </summary>
	BasicShot,
	Shield,
	SpecialShot,
	Thrust,
	Turbo,
	Spike
}

/// <summary>
/// The challenge events: each name is a notification that ChallengeSetup observes with the method of that name.
/// </summary>
public enum ChallengeEventTypeEnum
{
	/// <summary>
	/// Config "on" attributes are parsed by these names, so rename the observer method along with
	/// the member.
	/// </summary>
	InitScene,
	PlayerShipPlaced,
	ClosingDialog,
	WaitFinish,
	ElementPlaced,
	ControlActivated,
	ControlDeactivated,
	TriggerEnter,
	ElementDestroyed,
	CollisionEnter,
	PlayerDestroyed,
	ElementWrap,
	ShipSystemSet,
	PlayerFreezed,
	PlayerUnFreezed,
	PlayerHit,
	CounterReach,
	CounterHidden,
	CounterShown,
	CounterPlayed,
	CounterStopped,
	CounterAdd,
	CounterSub,
	ElementUpdated,
	ShipLeaved,
	ElementEnergized
}

/// <summary>
/// The challenge actions: each name is a notification that ChallengeSetup observes with the method of that name.
/// </summary>
public enum ChallengeActionTypeEnum
{
	/// <summary>
	/// Config "do" attributes are parsed by these names, so renaming a member breaks the configs
	/// that use it.
	/// </summary>
	ShowDialog,
	PlacePlayerShip,
	LeaveShip,
	Wait,
	PlaceElement,
	UpdateElement,
	SetShipSystem,
	ActiveControl,
	DeactiveControl,
	DestroyElement,
	DestroyPlayer,
	FreezePlayer,
	UnFreezePlayer,
	ChallengeComplete,
	ChallengeFail,
	ShowCounter,
	PlayCounter,
	StopCounter,
	HideCounter,
	AddCounter,
	SubCounter
}
