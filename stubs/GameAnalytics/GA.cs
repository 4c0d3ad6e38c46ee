// Stand-in for the GameAnalytics Unity SDK (old 0.x API: GA.API.Design.NewEvent): events are written to the console.
public static class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA_Queue.Submit("[GA] " + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		GA_Queue.Submit("[GA] " + eventName + " " + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
}
