using Xunit;

public class XPTests
{
	[Fact]
	public void LevelFromXpIsTheInverseOfXpForLevel()
	{
		Assert.Equal(5, XP.GetLevelFromXp(XP.GetXpForLevel(5)));
		Assert.Equal(4, XP.GetLevelFromXp(XP.GetXpForLevel(5) - 1));
	}
}
