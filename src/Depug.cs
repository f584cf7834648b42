/*
 * Static debug helpers: both queries always return false, so callers see camera debug off and
 * levels locked, and the toggle and unlock methods do nothing.
 */
using UnityEngine;


/// <summary>
/// Depug. HELPERS that are only used in debug.
/// </summary>
public static class Depug {
    
    private static bool isCameraDebugModeActive = false;
    public static float DebugCamMoveSpreed = 0.25f;
    public static float DebugCamLookSpeed = 2.5f;
    private static bool unlockAllLevels = false;

    
    public static bool CameraDebugActive() {
        return false;
    }


    public static void ToggleCameraDebug() {
    }

    public static void ToggleDebugAllLevelsUnlocked() {
    }

    public static bool DebugAreAllLevelsUnlocked() {
        return false;
    }


    public static void DepugUnlockAllPugs() {
        
    }
}
