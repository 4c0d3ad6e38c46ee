/// <summary>
/// Static input names for menu and gameplay controls, grouped by context (Menu, Gameplay) and then
/// by kind (Axis, Button). Callers can write GamePadAction.Gameplay.Button.Boost instead of typing
/// the literal. The fields are static but not readonly, so any code can reassign them at runtime.
/// Each string is only useful if it matches an input name that the reading code knows.
/// </summary>
public class GamePadAction {
	public class Menu {
		public class Axis {
			public static string MoveHorizontal = "MenuX";
			public static string MoveVertical = "MenuY";
		}
		public class Button {
			public static string Confirm  = "MenuConfirm";
			public static string Back  = "MenuBack";
			public static string Random  = "MenuRandom";
			public static string Info  = "MenuInfo";
			public static string Start  = "MenuStart";
			public static string Previous  = "MenuPageLeft";
			public static string Next  = "MenuPageRight";
		}
	}

	public class Gameplay {
		public class Axis {
			public static string MoveHorizontal = "MoveX";
			public static string MoveVertical = "MoveY";
			public static string AimHorizontal = "AimX";
			public static string AimVertical = "AimY";
		}
		public class Button {
			public static string BasicFire = "BasicFire";
			public static string SpecialFire = "SpecialFire";
			public static string Shield = "Shield";
			public static string Boost = "Boost";
		}
	}
}
