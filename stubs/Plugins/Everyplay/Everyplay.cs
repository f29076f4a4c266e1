// Stand-in for the Everyplay SDK's static API: recording and face-cam state with their events; nothing is recorded, shown or uploaded.

public static class Everyplay
{
    public enum FaceCamPreviewOrigin { TopRight }

    public delegate void UploadDidStartDelegate(int videoId);
    public delegate void UploadDidProgressDelegate(int videoId, float progress);
    public delegate void UploadDidCompleteDelegate(int videoId);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void FaceCamRecordingPermissionDelegate(bool granted);

    public static event UploadDidStartDelegate UploadDidStart;
    public static event UploadDidProgressDelegate UploadDidProgress;
    public static event UploadDidCompleteDelegate UploadDidComplete;
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;
    public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;

    static bool _recording, _paused, _permission, _faceCamSession;

    /// <summary>
    /// True on every platform here, while the SDK reports whether the device supports it; the next
    /// method does the same.
    /// </summary>
    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return _recording && !_paused; }

    public static void StartRecording()
    {
        _recording = true;
        _paused = false;
        if (RecordingStarted != null)
            RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!_recording)
            return;
        _recording = false;
        _paused = false;
        if (RecordingStopped != null)
            RecordingStopped();
    }

    public static void PauseRecording()
    {
        if (_recording)
            _paused = true;
    }

    /// <summary>
    /// Both do nothing here; the SDK opens its own video and sharing views.
    /// </summary>
    public static void Show() { }
    public static void ShowSharingModal() { }

    public static void SetMetadata(string key, object val) { }

    public static bool FaceCamIsSessionRunning() { return _faceCamSession; }
    public static bool FaceCamIsRecordingPermissionGranted() { return _permission; }

    public static void FaceCamRequestRecordingPermission()
    {
        // Permission is granted at once without asking the user, unlike the SDK.
        _permission = true;
        if (FaceCamRecordingPermission != null)
            FaceCamRecordingPermission(true);
    }

    public static void FaceCamSetPreviewScaleRetina(bool retina) { }
    public static void FaceCamSetPreviewOrigin(FaceCamPreviewOrigin origin) { }
    public static void FaceCamSetPreviewVisible(bool visible) { }
    public static void FaceCamStartSession() { _faceCamSession = true; }
    public static void FaceCamStopSession() { _faceCamSession = false; }
}
