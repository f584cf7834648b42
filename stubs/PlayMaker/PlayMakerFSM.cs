// Stand-in for PlayMaker's state machine component: the host builds the graph of states, their actions and the event transitions.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// States and transitions are added from code here, not authored in PlayMaker's editor. An event
/// with no transition from the active state falls back to one added with an empty from-state.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    readonly Dictionary<string, Action> states = new Dictionary<string, Action>();
    readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

    public string ActiveStateName { get; private set; }

    public void AddState(string name, Action onEnter)
    {
        states[name] = onEnter;
        if (ActiveStateName == null)
            ActiveStateName = name;
    }

    public void AddTransition(string fromState, string eventName, string toState)
    {
        transitions[fromState + "\n" + eventName] = toState;
    }

    public void SetState(string stateName)
    {
        Action onEnter;
        if (!states.TryGetValue(stateName, out onEnter))
        {
            Debug.LogWarning("PlayMakerFSM: no state " + stateName);
            return;
        }
        ActiveStateName = stateName;
        if (onEnter != null)
            onEnter();
    }

    public void SendEvent(string eventName)
    {
        string toState;
        if (transitions.TryGetValue(ActiveStateName + "\n" + eventName, out toState) || transitions.TryGetValue("\n" + eventName, out toState))
            SetState(toState);
    }
}
