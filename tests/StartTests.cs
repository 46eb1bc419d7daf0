// The start opens the title scene, and Play then Go reach the race.
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void StartOpensTheTitleAndPlayThenGoReachTheRace()
    {
        Start();
        Assert.Equal("0", Screen()["scene"]);
        Assert.Equal("Play", Screen()["Play"]);
        Assert.Contains("mistaken line", Run("click nowhere"));
        Run("click play", "wait 1", "click go", "wait 0.1");
        Assert.Equal("1", Screen()["scene"]);
        Assert.Equal("0", Screen()["Speed"]);
    }
}
