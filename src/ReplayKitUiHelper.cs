using UnityEngine;
using System;
using Rarebyte.REK;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class ReplayKitUiHelper : MonoBehaviour
{
    public bool broadcastingIsActive;
    public bool recordingIsActive;

    public GameObject startServicesPopup;

    public GameObject startServicesBtn;
    public Sprite spriteRecord;
    public Sprite spriteStopRecord;

    void Start()
    {
        recordingIsActive = false;
        broadcastingIsActive = false;

        startServicesPopup.SetActive(false);

        if (IsRecordingAllowed() == false)
        {
            startServicesBtn.SetActive(false);
            return;
        }

        Debug.Log("PartyPugsRPK: Setup & Ini");

        Rarebyte.REK.UnityReplayKit.Instance.Started += () => { OnRecordingStarted(); };
        Rarebyte.REK.UnityReplayKit.Instance.Stopped += () =>  { OnRecordingStopped(); } ;

        Rarebyte.REK.UnityReplayKit.Instance.StartFailed += delegate (UnityReplayKit.ReplayKitError error) { OnRecordingStopped(error); }; 
        Rarebyte.REK.UnityReplayKit.Instance.StopFailed += delegate (UnityReplayKit.ReplayKitError error) { OnRecordingStopped(error); }; 

        Rarebyte.REK.UnityReplayKit.Instance.Discarded += () => { Debug.Log("PartyPugsRPK: Recording Discarded"); };
        Rarebyte.REK.UnityReplayKit.Instance.PreviewCompleted += () =>    { Debug.Log("PartyPugsRPK: PreviewCompleted");    }; 

        // Adding callback methods for broadcast status events
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastServiceSelected += () => { OnBroadcastingServiceSelected(); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastStarted += () => { OnBroadcastingStarted(); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastStopped += () => { OnBroadcastingStopped(); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastFinished += () => { OnBroadcastingStopped(); };

        // Adding callback methods for broadcast error events
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastServiceSelectionFailed += delegate (UnityReplayKit.ReplayKitError error) { OnBroadcastingStopped(error); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastStartFailed += delegate (UnityReplayKit.ReplayKitError error) { OnBroadcastingStopped(error); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastStopFailed += delegate (UnityReplayKit.ReplayKitError error) { OnBroadcastingStopped(error); };
        Rarebyte.REK.UnityReplayKit.Instance.BroadcastFinishFailed += delegate (UnityReplayKit.ReplayKitError error) { OnBroadcastingStopped(error); };

        startServicesBtn.SetActive(false);
    }

    public float iOSVersion()
    {
      string versions = SystemInfo.operatingSystem;
      string[] splitInfo = versions.Split(new char[] { ' ' });
      versions = splitInfo[splitInfo.Length - 1].Trim();
      splitInfo = versions.Split(new char[] { '.' });
      float version = 0;
      float.TryParse(splitInfo[0], out version);

      Debug.Log("ReplayKit: iOS version string = " + versions);
      Debug.Log("ReplayKit: iOS version number= " + Mathf.FloorToInt(version));

      return Mathf.FloorToInt(version);
    }

    bool IsRecordingAllowed()
    {
        return false;
    }

    public void SetButtonActive()
    {
        Debug.Log("PartyPugsRPK: SetButtonActive true");
        startServicesBtn.GetComponent<UnityEngine.UI.Button>().interactable = true;
    }

    // Broadcast events

    public void OnBroadcastingServiceSelected()
    {
        Debug.Log("OnBroadcastingStarted: Broadcast service selected");
        Rarebyte.REK.UnityReplayKit.Instance.StartBroadcast();
    }

    public void OnBroadcastingStarted()
    {
        Debug.Log("PartyPugsRPK: OnBroadcastingStarted: Broadcast started");

        broadcastingIsActive = true;

        startServicesBtn.GetComponent<UnityEngine.UI.Button>().image.sprite = spriteStopRecord;

        SetButtonActive();
    }

    public void OnBroadcastingStopped()
    {
        Debug.Log("PartyPugsRPK: OnBroadcastingStopped: Broadcast stopped");

        broadcastingIsActive = false;

        startServicesBtn.GetComponent<UnityEngine.UI.Button>().image.sprite = spriteRecord;

        SetButtonActive();
    }

    public void OnBroadcastingStopped(UnityReplayKit.ReplayKitError error)
    {
        Debug.Log("PartyPugsRPK: OnBroadcastingStopped: Broadcast stopped with ERROR = " + error);
        OnBroadcastingStopped();
    }

    // Record events
    public void OnRecordingStarted()
    {
        Debug.Log("PartyPugsRPK: Recording started");

        startServicesBtn.GetComponent<UnityEngine.UI.Button>().image.sprite = spriteStopRecord;
        recordingIsActive = true;

        SetButtonActive();
    }

    public void OnRecordingStopped()
    {
        Debug.Log("PartyPugsRPK: Recording stopped");

        startServicesBtn.GetComponent<UnityEngine.UI.Button>().image.sprite = spriteRecord;
        recordingIsActive = false;

        SetButtonActive();
    }

    public void OnRecordingStopped(UnityReplayKit.ReplayKitError error)
    {
        Debug.Log("PartyPugsRPK: Recording stopped with ERROR = " + error);
        OnRecordingStopped();
    }

    public void OnServicesBtnPress()
    {
        if (recordingIsActive == false && broadcastingIsActive == false)
        {
            Debug.Log("PartyPugsRPK: OnServicesBtnPress: Showing record or broadcast option");
            startServicesPopup.SetActive(true);
            return;
        }

        if (broadcastingIsActive == true)
        {
            Debug.Log("PartyPugsRPK: OnServicesBtnPress: broadcastingIsActive == true");
            Rarebyte.REK.UnityReplayKit.Instance.StopBroadcast();
        }
        else if (recordingIsActive == true)
        {
            Debug.Log("PartyPugsRPK: OnServicesBtnPress: recordingIsActive == true");
            Rarebyte.REK.UnityReplayKit.Instance.StopRecordingAndShowPreview();
        }
    }

    void OnEnable()
    {
        if (recordingIsActive && !UnityReplayKit.Instance.IsRecording)
        {
            Debug.Log("PartyPugsRPK: OnEnable: IsRecording == false");
            OnRecordingStopped();
        }

        if (broadcastingIsActive && !UnityReplayKit.Instance.IsBroadcasting)
        {
            Debug.Log("PartyPugsRPK: OnEnable: IsBroadcasting == false");
            OnBroadcastingStopped();
        }
    }
}
