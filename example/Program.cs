/*
 * Drives the game from text commands on standard input and records what each command prints. Boot
 * picks a save directory and seed, reads environment flags for ads, platform, device and build,
 * registers the WorldArt, Scene and Menu builders in that order, then runs one second. Main echoes
 * each non-blank line as "> line" and passes it to Run. Run routes console output through Tee, so
 * the text also goes to the real console, then hands the line to Exec. Exec splits it into a
 * command word and an argument and turns it into clicks, mouse steps, drags, focus or pause
 * events, or an object report.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;

public static class Game
{
    public static void Boot(string saveDir = null, int? seed = null)
    {
        // The save directory comes from the argument, then GAME_SAVE_DIR, then a new temp folder
        // named "game-" plus a 32-hex-digit GUID, so runs without either never share a folder.
        saveDir = saveDir ?? Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(saveDir);
        string fixedSeed = Environment.GetEnvironmentVariable("GAME_SEED");
        // The seed comes from the argument, then GAME_SEED, then the tick count; a non-numeric
        // GAME_SEED makes int.Parse throw here, before any scene is registered.
        EngineHost.Reset(saveDir, seed ?? (fixedSeed != null ? int.Parse(fixedSeed) : Environment.TickCount));
        // Any GAME_ADS value other than "none", including unset, leaves ads ready; "skipped" keeps
        // them ready and also sets the result to Skipped.
        Advertisement.hostReady = Environment.GetEnvironmentVariable("GAME_ADS") != "none";
        if (Environment.GetEnvironmentVariable("GAME_ADS") == "skipped") Advertisement.hostResult = ShowResult.Skipped;
        if (Environment.GetEnvironmentVariable("GAME_PLATFORM") == "ios")
        {
            Application.platform = RuntimePlatform.IPhonePlayer;
            SystemInfo.operatingSystem = "iPhone OS 12.1";
        }
        if (Environment.GetEnvironmentVariable("GAME_DEVICE") == "handheld") SystemInfo.deviceType = DeviceType.Handheld;
        Scenes.amazon = Environment.GetEnvironmentVariable("GAME_BUILD") == "amazon";
        EngineHost.RegisterScene("WorldArt", Scenes.WorldArt);
        EngineHost.RegisterScene("Scene", Scenes.Scene);
        EngineHost.RegisterScene("Menu", Scenes.Menu);
        new GameObject("GameIni").AddComponent<GameIni>();
        EngineHost.RunSeconds(1f);
    }

    /// <summary>
    /// Console.Out is swapped for a Tee so output is both shown and captured; an exception from the
    /// command becomes an "error: Type: message" line inside the capture, and the finally block
    /// restores the old writer even then.
    /// </summary>
    public static string Run(string line)
    {
        var old = Console.Out;
        var tee = new Tee(old);
        Console.SetOut(tee);
        try { Exec(line.Trim()); }
        catch (Exception e) { Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message); }
        finally { Console.SetOut(old); }
        return tee.Text.ToString();
    }

    /// <summary>
    /// Only the first space separates command from argument, so "drag Char Scroll -100" gives cmd
    /// "drag" and arg "Char Scroll -100". The centre is recomputed on every call from the current
    /// screen size.
    /// </summary>
    static void Exec(string line)
    {
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        switch (cmd)
        {
            // Both do nothing here; Main ends its loop on "quit" before Run is called.
            case "": case "quit": break;
            case "wait": EngineHost.RunSeconds(F(arg)); break;
            case "click":
                var go = Find(arg, true);
                var b = go ? go.GetComponent<UnityEngine.UI.Button>() : null;
                if (go && !b) Console.WriteLine(arg + " has no Button");
                else if (b && !b.interactable) Console.WriteLine(arg + " is not interactable");
                else if (b) { b.onClick.Invoke(); EngineHost.Step(); }
                break;
            case "swipe":
                // Any argument other than the four names maps to Vector3.zero, which prints the
                // usage line.
                var d = arg == "up" ? Vector3.up : arg == "down" ? Vector3.down : arg == "left" ? Vector3.left : arg == "right" ? Vector3.right : Vector3.zero;
                if (d == Vector3.zero) { Console.WriteLine("swipe up|down|left|right"); break; }
                // Press at the centre, move 200 pixels while held, release there, each as its own
                // step; on a 1920x1080 screen "right" goes from (960,540) to (1160,540).
                Mouse(centre, true); Mouse(centre + d * 200f, true); Mouse(centre + d * 200f, false);
                EngineHost.RunSeconds(0.5f);
                break;
            case "tap":
                // Each tap is a press step and a release step; an argument of zero or less taps
                // nothing, and a non-numeric one throws a FormatException, which Run reports.
                for (int i = 0; i < int.Parse(arg); i++) { Mouse(centre, true); Mouse(centre, false); }
                break;
            case "press": EngineHost.PressButton(arg); EngineHost.Step(); break;
            case "drag":
                // The last space splits the object name, which may hold spaces, from the
                // horizontal offset; with no space the target is null and the command does nothing
                // silently.
                int last = arg.LastIndexOf(' ');
                var target = last < 0 ? null : Find(arg.Substring(0, last), true);
                if (target) { EngineHost.Drag(target, new Vector2(F(arg.Substring(last + 1)), 0)); EngineHost.RunSeconds(0.5f); }
                break;
            case "focus": EngineHost.SendApplicationFocus(arg == "on"); EngineHost.Step(); break;
            case "pause": EngineHost.SendApplicationPause(arg == "on"); EngineHost.Step(); break;
            case "show":
                // Inactive objects are allowed so the report can say "inactive" instead of
                // failing.
                var s = Find(arg, false);
                if (!s) break;
                Console.WriteLine(arg + ": " + (s.activeInHierarchy ? "active" : "inactive"));
                if (s.activeInHierarchy) Console.WriteLine("  position: " + s.transform.position);
                if (s.activeInHierarchy)
                    foreach (var t in s.GetComponentsInChildren<UnityEngine.UI.Text>())
                        if (t.isActiveAndEnabled) Console.WriteLine("  " + t.name + ": " + t.text);
                // Only images whose colour equals yellow or gray exactly are listed.
                if (s.activeInHierarchy)
                    foreach (var i in s.GetComponentsInChildren<UnityEngine.UI.Image>())
                        if (i.isActiveAndEnabled && (i.color == Color.yellow || i.color == Color.gray)) Console.WriteLine("  " + i.name + ": " + (i.color == Color.yellow ? "yellow" : "gray"));
                break;
            default: Console.WriteLine("unknown command: " + cmd); break;
        }
    }

    /// <summary>
    /// The first active match wins; with activeOnly false the first match of any state is the
    /// fallback. A missing result prints "is not active" when matches exist and "no object named"
    /// when none do.
    /// </summary>
    static GameObject Find(string name, bool activeOnly)
    {
        var all = EngineHost.FindAll(name);
        GameObject go = all.Find(g => g.activeInHierarchy) ?? (activeOnly ? null : all.Count > 0 ? all[0] : null);
        if (!go) Console.WriteLine(all.Count > 0 ? name + " is not active" : "no object named " + name);
        return go;
    }

    /// <summary>
    /// Position and button state are set before the step so that step sees both together.
    /// </summary>
    static void Mouse(Vector3 position, bool down)
    {
        EngineHost.MousePosition = position;
        EngineHost.MouseButton = down;
        EngineHost.Step();
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every system locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Only the char and string writes are overridden; the other TextWriter overloads, WriteLine
    /// included, funnel into these through the base class, so everything lands in Text and in the
    /// wrapped writer.
    /// </summary>
    class Tee : TextWriter
    {
        public readonly StringBuilder Text = new StringBuilder();
        readonly TextWriter o;
        public Tee(TextWriter o) { this.o = o; }
        public override Encoding Encoding => o.Encoding;
        public override void Write(char c) { Text.Append(c); o.Write(c); }
        public override void Write(string s) { Text.Append(s); o.Write(s); }
    }
}

public static class Program
{
    public static void Main()
    {
        Game.Boot();
        string line;
        // Stops at end of input or a line that is "quit" after trimming; blank lines are skipped
        // without an echo.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Game.Run(line);
        }
        // Cleanup runs only when GAME_SAVE_DIR was unset, and recursively removes
        // Application.persistentDataPath.
        if (Environment.GetEnvironmentVariable("GAME_SAVE_DIR") == null) Directory.Delete(Application.persistentDataPath, true);
    }
}
