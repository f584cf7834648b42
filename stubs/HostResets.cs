// Stand-in for the engine's reload of the plug-ins: EngineHost.Reset clears every plug-in's static state for a fresh run.
using I2.Loc;
using Lean;
using Rarebyte.REK;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using VoxelBusters.NativePlugins;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetPlugins()
        {
            ES2.Reset();
            AkSoundEngine.Reset();
            LeanTouch.Reset();
            LeanPool.Reset();
            ScriptLocalization.Reset();
            UnityPurchasing.Reset();
            DeltaDNA.DDNA.Reset();
            NPBinding.Reset();
            UnityReplayKit.Reset();
            UnbiasedTime.Reset();
            EventSystem.current = null;
        }
    }
}
