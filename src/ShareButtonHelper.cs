/*
 * Captures a screenshot and opens the Android share chooser with it and a fixed caption,
 * optionally hiding the UI for the capture. OnShareBtnPressed starts the TakeScreenShot coroutine
 * and, when the player is signed in, reports progress on the "Selfie" achievement. The coroutine
 * makes the UI canvas group non-interactive and, if hideUi is set, transparent. It then waits for
 * the end of the frame, shares, and restores both the alpha and interactivity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ShareButtonHelper : MonoBehaviour
{
    public GameObject theEntireUi;
    public string ScreenshotName = "screenshot.png";
    public bool hideUi = true;
    
    public void OnShareBtnPressed()
    {
        StartCoroutine(TakeScreenShot());

        if (AchievementsManager.instance.getIsSignedIn())
        {
            AchievementsManager.instance.ReportProgressWithGlobalID("Selfie", 1);
        }
    }

    IEnumerator TakeScreenShot()
    {
        // theEntireUi is expected to carry a CanvasGroup, whose alpha is saved here and restored
        // after sharing.
        CanvasGroup cg = theEntireUi.GetComponent<CanvasGroup>();
        float startinAlpha = cg.alpha;
        cg.interactable = false;

        if(hideUi == true)
        {
            cg.alpha = 0;
        }
        
        // Waiting for the end of the frame lets the frame with the hidden UI finish rendering
        // before the capture.
        yield return new WaitForEndOfFrame();

        ShareScreenshotWithText("Join the #Puglife Party!");

        cg.interactable = true;
        cg.alpha = startinAlpha;
    }

    void ShareScreenshotWithText(string text)
    {
        // A relative file name passed to CaptureScreenshot is written under persistentDataPath on
        // mobile platforms, so this full path points at the same file.
        string screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
        Application.CaptureScreenshot(ScreenshotName);
        Share(text, screenShotPath, string.Empty, string.Empty);
    }

    private void Share(string shareText, string imagePath, string url, string subject = "")
    {
        

        // On devices that are not handheld, the screenshot is still taken but nothing is shared.
        if (UnityEngine.SystemInfo.deviceType != DeviceType.Handheld)
        {
            return;
        }

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // The chooser title is the subject, which is empty for calls from ShareScreenshotWithText.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);
        currentActivity.Call("startActivity", chooser);
    }
}
