/// <summary>
/// The ship's drive model; Classic is its only value.
/// </summary>
public enum DriveType
{
	Classic
}
