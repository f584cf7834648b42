// Stand-in for the device's screen recording and broadcasting (Rarebyte ReplayKit): tracks the broadcast state; no recording is ever running.
using System;

namespace Rarebyte.REK
{
    /// <summary>
    /// IsRecording is fixed at false, so stopping always reports NotRecording. A broadcast is only
    /// a flag whose event is raised at once, with no service picked and no stream behind it.
    /// </summary>
    public class UnityReplayKit
    {
        public enum ReplayKitError { NotRecording, NotBroadcasting, AlreadyBroadcasting }

        static UnityReplayKit instance;

        public static UnityReplayKit Instance
        {
            get
            {
                if (instance == null)
                    instance = new UnityReplayKit();
                return instance;
            }
        }

        public event Action Started;
        public event Action Stopped;
        public event Action Discarded;
        public event Action PreviewCompleted;
        public event Action BroadcastServiceSelected;
        public event Action BroadcastStarted;
        public event Action BroadcastStopped;
        public event Action BroadcastFinished;
        public event Action<ReplayKitError> StartFailed;
        public event Action<ReplayKitError> StopFailed;
        public event Action<ReplayKitError> BroadcastServiceSelectionFailed;
        public event Action<ReplayKitError> BroadcastStartFailed;
        public event Action<ReplayKitError> BroadcastStopFailed;
        public event Action<ReplayKitError> BroadcastFinishFailed;

        public bool IsRecording
        {
            get { return false; }
        }

        public bool IsBroadcasting { get; private set; }

        public void StartBroadcast()
        {
            if (IsBroadcasting)
            {
                if (BroadcastStartFailed != null)
                    BroadcastStartFailed(ReplayKitError.AlreadyBroadcasting);
                return;
            }
            IsBroadcasting = true;
            if (BroadcastStarted != null)
                BroadcastStarted();
        }

        public void StopBroadcast()
        {
            if (!IsBroadcasting)
            {
                if (BroadcastStopFailed != null)
                    BroadcastStopFailed(ReplayKitError.NotBroadcasting);
                return;
            }
            IsBroadcasting = false;
            if (BroadcastStopped != null)
                BroadcastStopped();
        }

        public void StopRecordingAndShowPreview()
        {
            if (StopFailed != null)
                StopFailed(ReplayKitError.NotRecording);
        }

        internal static void Reset()
        {
            instance = null;
        }
    }
}
