/*
 * Reports achievement progress to the platform game service through the native plugin binding, but
 * only while the service is available and the local user is signed in; the outcome is only logged.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager instance;

	void Awake()
	{
		// The first instance becomes the shared one, and any later duplicate destroys its own game
		// object.
		if(instance == null)
			instance = this;
		else if(instance != this)
			Destroy(gameObject);
	}

	public bool getIsSignedIn()
	{
		if(!NPBinding.GameServices.IsAvailable())
		{
			return false;
		}
		return NPBinding.GameServices.LocalUser.IsAuthenticated;
	}

	public void ReportProgressWithGlobalID(string achievementId, double progress)
	{
		if(!getIsSignedIn())
		{
			Debug.Log("ACHIEVEMENTMANAGER not signed in, not reporting " + achievementId);
			return;
		}

		// The callback runs later, and a failure is only logged, never retried.
		NPBinding.GameServices.ReportProgressWithGlobalID(achievementId, progress, (_success, _error) => {
			if(_success)
			{
				Debug.Log("ACHIEVEMENTMANAGER reported " + achievementId + " progress " + progress);
			}
			else
			{
				Debug.Log("ACHIEVEMENTMANAGER failed to report " + achievementId + " error " + _error.GetPrintableString());
			}
		});
	}
}
