using CALMENO;
using Xunit;

public class RulesTests
{
	[Fact]
	public void CheckLevelTurnsSavedExpIntoLevelAndExpIntoIt()
	{
		new GameRun();
		Info.save.nExp = 10 + 160 + 5;
		Assert.Equal(3, Info.CheckLevel());
		Assert.Equal(5, (int)Info.nCurExp);
	}
}
