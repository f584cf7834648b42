// Stand-in for the ad network (UnityEngine.Advertisements): records each placement shown and answers the host's chosen result one frame later.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool hostReady = true;
        public static ShowResult hostResult = ShowResult.Finished;
        public static List<string> shown = new List<string>();

        public static bool IsReady(string placementId) { return hostReady; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            shown.Add(placementId);
            if (showOptions != null && showOptions.resultCallback != null) EngineHost.Defer(0f, () => showOptions.resultCallback(hostResult));
        }
    }
}
