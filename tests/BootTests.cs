using System.Linq;
using DeltaDNA;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsTheScenesAndReportsTheBoot()
    {
        Assert.True(Shown("MenuPanel"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Control>());
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "gameBooted");
        Assert.Equal(0, TelemetryManager.instance.GetTotalGameBoots());
        Boot();
        Assert.Equal(1, TelemetryManager.instance.GetTotalGameBoots());
        Assert.Equal("1", DDNA.Instance.RecordedEvents.Single(e => e.Name == "gameBooted").Parameters["gameBoots"]);
    }
}
