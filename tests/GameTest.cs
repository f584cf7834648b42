/*
 * Gives each test a booted game on its own temporary save folder. Boot sets the GAME_* environment
 * variables, then calls Game.Boot; calling it again mid-test restarts on the same folder, so saved
 * progress carries over. Run hands script lines such as "click PlayButton" to Game.Run in order
 * and joins their outputs. Dispose clears the variables, deletes the folder, then fails the test
 * if the engine logged errors.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Boot();
    }

    protected void Boot(string platform = null, string device = null, string build = null, string ads = null)
    {
        Environment.SetEnvironmentVariable("GAME_ADS", ads);
        Environment.SetEnvironmentVariable("GAME_PLATFORM", platform);
        Environment.SetEnvironmentVariable("GAME_DEVICE", device);
        Environment.SetEnvironmentVariable("GAME_BUILD", build);
        EngineHost.PrintLogs = false;
        EngineHost.ClockOffset = TimeSpan.Zero;
        Game.Boot(saveDir, 1);
    }

    protected string Run(params string[] lines)
    {
        return string.Concat(lines.Select(Game.Run));
    }

    protected static GameObject Obj(string name)
    {
        var all = EngineHost.FindAll(name);
        // Among objects sharing a name the active one wins; otherwise the first found, or null
        // when none exists, which makes TextOf throw.
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    protected static bool Shown(string name)
    {
        var go = Obj(name);
        return go != null && go.activeInHierarchy;
    }

    protected static string TextOf(string name)
    {
        return Obj(name).GetComponent<Text>().text;
    }

    protected void StartFirstLevel()
    {
        Run("wait 5", "click PlayButton", "wait 1", "click StoryOkButton", "wait 1");
    }

    public void Dispose()
    {
        var errors = EngineHost.Errors.ToList();
        Environment.SetEnvironmentVariable("GAME_PLATFORM", null);
        Environment.SetEnvironmentVariable("GAME_DEVICE", null);
        Environment.SetEnvironmentVariable("GAME_BUILD", null);
        Environment.SetEnvironmentVariable("GAME_ADS", null);
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
        Assert.Empty(errors);
    }
}
