// Stand-in for the VoxelBusters game services (sign-in and achievements): a local player who can always sign in; reports are kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public static class NPBinding
    {
        public static GameServices GameServices { get; private set; } = new GameServices();

        internal static void Reset()
        {
            GameServices = new GameServices();
        }
    }

    public class GameServices
    {
        public readonly List<string> reports = new List<string>();

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable()
        {
            return true;
        }

        public void ReportProgressWithGlobalID(string id, double progress, Action<bool, string> onCompletion = null)
        {
            if (!LocalUser.IsAuthenticated)
            {
                Answer(onCompletion, false, "The local user is not authenticated.");
                return;
            }
            reports.Add(id + ":" + progress.ToString(CultureInfo.InvariantCulture));
            Answer(onCompletion, true, null);
        }

        static void Answer(Action<bool, string> onCompletion, bool success, string error)
        {
            if (onCompletion != null)
                EngineHost.Defer(0f, () => onCompletion(success, error));
        }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        /// <summary>
        /// Sign-in here always succeeds at once, calling back on the calling thread with no prompt,
        /// while the plugin's real call goes through the platform's game service and can fail or
        /// answer later.
        /// </summary>
        public void Authenticate(Action<bool, string> onCompletion)
        {
            IsAuthenticated = true;
            if (onCompletion != null)
                onCompletion(true, null);
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            IsAuthenticated = false;
            if (onCompletion != null)
                onCompletion(true, null);
        }

        public override string ToString()
        {
            return string.Format("[LocalUser: Identifier=local, Name=Player, IsAuthenticated={0}]", IsAuthenticated);
        }
    }
}

namespace VoxelBusters.Utility
{
    public static class StringExtensions
    {
        public static string GetPrintableString(this string value)
        {
            return value ?? "NULL";
        }
    }
}
