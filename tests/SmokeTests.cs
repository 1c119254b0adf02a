using Xunit;

public class SmokeTests
{
	[Fact]
	public void LevelsLoad()
	{
		Host.Load("Logos");
		Assert.Contains("Loaded level Logos", Host.Log);
	}
}
