using System.Collections;

/// <summary>
/// A rule of a challenge: on the event OnEvent (whose data match onParams) ChallengeSetup does the action doType with doParams.
/// </summary>
public class ChallengeEvent
{
	public ChallengeEventTypeEnum OnEvent;
	public Hashtable onParams;
	public ChallengeActionTypeEnum doType;
	public Hashtable doParams;
}
