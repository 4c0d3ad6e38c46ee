using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnalyticsTests
{
	[Fact]
	public void TraceSendsADesignEventWithItsValue()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			AnalyticsData.ResumeSubmitData();
			AnalyticsData.Trace(AnalyticsData.GameDetails.Players_Quantity.ToString(), 3);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Players_Quantity", output.ToString());
		Assert.Contains("3", output.ToString());
	}
}
