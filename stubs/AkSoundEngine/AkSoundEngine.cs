// Stand-in for the Wwise sound engine: plays nothing, keeps the posted events, the switches and the RTPC values.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<string> posted = new List<string>();
    public static readonly Dictionary<string, string> switches = new Dictionary<string, string>();
    public static readonly Dictionary<string, float> rtpc = new Dictionary<string, float>();
    static uint lastPlayingId;

    public static uint PostEvent(uint eventId, GameObject gameObject)
    {
        return Post(eventId.ToString());
    }

    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        return Post(eventName);
    }

    static uint Post(string eventName)
    {
        posted.Add(eventName);
        // Every post succeeds here with the next counter value, even for an unknown event, unlike
        // Wwise, which returns 0 when posting fails.
        return ++lastPlayingId;
    }

    public static void SetSwitch(string switchGroup, string switchState, GameObject gameObject)
    {
        switches[switchGroup] = switchState;
    }

    public static void SetRTPCValue(string name, float value)
    {
        rtpc[name] = value;
    }

    internal static void Reset()
    {
        posted.Clear();
        switches.Clear();
        rtpc.Clear();
        lastPlayingId = 0;
    }
}
