/*
 * Checks the boot that the GameTest constructor ran, then reboots on the same save folder to see
 * the boot count go from 0 to 1.
 */
using System.Linq;
using UnityEngine;
using DeltaDNA;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootLoadsTheScenesAndReportsTheBoot()
    {
        Assert.True(Shown("MenuPanel"));
        // Each manager type must have exactly one object, and its static instance field must point
        // at that object.
        foreach (var manager in new[] { typeof(Control), typeof(ActiveMenuManager), typeof(UnitManager), typeof(LevelManager), typeof(PickupManager), typeof(PrizeManager), typeof(AdManager), typeof(AchievementsManager), typeof(TimeRewardManager), typeof(TelemetryManager), typeof(CharManager), typeof(IAPManager), typeof(InputManager) })
            Assert.Same(Assert.Single(Resources.FindObjectsOfTypeAll(manager)), manager.GetField("instance").GetValue(null));
        Assert.Contains(DDNA.Instance.RecordedEvents, e => e.Name == "gameBooted");
        Assert.Equal(0, TelemetryManager.instance.GetTotalGameBoots());
        Boot();
        Assert.Equal(1, TelemetryManager.instance.GetTotalGameBoots());
        Assert.Equal("1", DDNA.Instance.RecordedEvents.Single(e => e.Name == "gameBooted").Parameters["gameBoots"]);
    }
}
