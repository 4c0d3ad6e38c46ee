// Stand-in for the RewiredConsts file that Rewired generates: the action names of the game's GamePadAction as constants.
namespace RewiredConsts
{
	public static class Action
	{
		/// <summary>
		/// These are strings here, while Rewired's generated constants are int action ids.
		/// </summary>
		public const string MenuX = "MenuX";
		public const string MenuY = "MenuY";
		public const string MenuConfirm = "MenuConfirm";
		public const string MenuBack = "MenuBack";
		public const string MenuRandom = "MenuRandom";
		public const string MenuInfo = "MenuInfo";
		public const string MenuStart = "MenuStart";
		public const string MenuPageLeft = "MenuPageLeft";
		public const string MenuPageRight = "MenuPageRight";
		public const string MoveX = "MoveX";
		public const string MoveY = "MoveY";
		public const string AimX = "AimX";
		public const string AimY = "AimY";
		public const string BasicFire = "BasicFire";
		public const string SpecialFire = "SpecialFire";
		public const string Shield = "Shield";
		public const string Boost = "Boost";
	}
}
