using System.Collections;

// The platform's trophies (achievements), used by Trophies.
public interface TrophiesImpl
{
	bool IsInitialized { get; }
	/// <summary>
	/// It returns an IEnumerator, so callers can run it as a Unity coroutine.
	/// </summary>
	IEnumerator Initialize();
	void RemoveAllUsers();
	void AddUser(ISWBPlayer player);
	void AwardTrophy(Trophy trophy);
}
