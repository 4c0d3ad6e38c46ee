/// <summary>
/// The officers who speak in the challenges' dialogs.
/// </summary>
public enum ActorEnum
{
	JD,
	Brogi,
	Lord,
	Umbi
}
