// Stand-in for the UnbiasedTime plug-in (a clock the player cannot set): the engine's clock, EngineHost.Now.
using System;
using UnityEngine;

/// <summary>
/// Awake marks updateComplete at once and Now reads EngineHost.Now; no time is fetched or kept
/// between runs.
/// </summary>
public class UnbiasedTime : MonoBehaviour
{
    static UnbiasedTime instance;

    public bool updateComplete;

    public static UnbiasedTime Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("UnbiasedTime");
                instance = go.AddComponent<UnbiasedTime>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        updateComplete = true;
    }

    public DateTime Now()
    {
        return EngineHost.Now;
    }

    internal static void Reset()
    {
        instance = null;
    }
}
