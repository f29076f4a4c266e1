/*
 * Wraps the Everyplay SDK in a singleton that persists across scenes. It starts, pauses, stops and
 * shares recordings, toggles the face camera, and tags videos with the loaded level name. A cached
 * State changes both from its own calls and from SDK events subscribed in Awake. A static flag
 * records whether anything was recorded, so the share button can enable itself. Most actions check
 * SDK support first and log a warning instead of calling the SDK.
 */
using UnityEngine;

public class EveryplayManager : MonoBehaviour {

    // Debug 
    public State state;
    public enum State : int {
        NOT_READY,
        READY,
        RECORDING,
        PAUSED,
        RECORDED,
        UPLOADING,
        UPLOADED
    }
    protected static EveryplayManager _instance;
    public static EveryplayManager instance {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// The flag is static so its value is shared across instances, and the getter reports false on
    /// platforms where Everyplay is unsupported.
    /// </summary>
    protected static bool _recordedSomething;
    public bool recordedSomething {
        get {
            if (Everyplay.IsSupported()) {
                return _recordedSomething;
            }
            return false;
        }
        set {
            _recordedSomething = value;
        }
    }
    /// <summary>
    /// Clears the recorded flag, which disables the share button, and stops any recording still
    /// running.
    /// </summary>
    public void ResetRecording() {
        _recordedSomething = false;
        
        if (Everyplay.IsRecording()) {
            Everyplay.StopRecording();
        }
    }

    void Awake() {
        _recordedSomething = false;
        // Each Awake replaces the static instance and keeps this object across scene loads.
        _instance = this;
        DontDestroyOnLoad(gameObject);

        // Handlers are registered only when recording is supported. OnDestroy repeats the same
        // check, so subscriptions and removals pair up.
        if (!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported()) {
            return;
        }

        // Register event delegates

        Everyplay.UploadDidStart += UploadDidStart;
        Everyplay.UploadDidProgress += UploadDidProgress;
        Everyplay.UploadDidComplete += UploadDidComplete;
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;

        Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
    }

    void OnDestroy () {
        if (!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported()) {
            return;
        }
            
        Everyplay.UploadDidStart -= UploadDidStart;
        Everyplay.UploadDidProgress -= UploadDidProgress;
        Everyplay.UploadDidComplete -= UploadDidComplete;
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;

        Everyplay.FaceCamRecordingPermission -= CheckForRecordingPermission;
    }
    
    public State getState() {
        return state;
    }

    void UploadDidStart(int videoId) {
        state = State.UPLOADING;
    }

    void UploadDidProgress(int videoId, float progress) {
    }

    void UploadDidComplete(int videoId) {
        state = State.UPLOADED;
    }


    void RecordingStarted() {
        state = State.RECORDING;
    }

    void RecordingStopped() {
        state = State.RECORDED;
    }

    // This function is called when access for microphone is requested from user.
    void CheckForRecordingPermission(bool granted) {
        if (granted) {
            Debug.Log("Microphone access was granted");
        } else {
            Debug.Log("Microphone access was DENIED");
        }
    }

    public bool faceCameraRunning {
        get {
            return Everyplay.FaceCamIsSessionRunning();
        }
    }

    /// <summary>
    /// When microphone permission is already granted, this toggles the face-camera session.
    /// Otherwise it only requests permission, and because CheckForRecordingPermission just logs the
    /// answer, a second call is needed to start the session.
    /// </summary>
    public void switchFaceCamera() {

        if (!Everyplay.IsSupported()) {
            Debug.LogWarning("EveryPlay is not supported!");
            return;
        }

        if (Everyplay.FaceCamIsRecordingPermissionGranted()) {

            Everyplay.FaceCamSetPreviewScaleRetina(true);
            Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);

            if (Everyplay.FaceCamIsSessionRunning()) {
                Debug.Log("Face camera Turning OFF");
                Everyplay.FaceCamStopSession();

                // We need to manually set the preview off since there was some weird glitch when dissappering
                Everyplay.FaceCamSetPreviewVisible(false);
            } else {
                Debug.Log("Face camera Turning ON");

                // Make sure the preview is visible
                Everyplay.FaceCamSetPreviewVisible(true);

                Everyplay.FaceCamStartSession();
            }

        } else {


            Everyplay.FaceCamRequestRecordingPermission();

        }


    }

    public void openEveryplay() {
        if (!Everyplay.IsSupported()) {
            Debug.LogWarning("EveryPlay is not supported!");
            return;
        }

        Everyplay.Show();
    }

    public void startRecording() {
        if (!Everyplay.IsSupported()|| !Everyplay.IsRecordingSupported()) {
            Debug.LogWarning("EveryPlay: Recording is not supported!");
            return;
        }

        // The flag is set before recording starts, so the share button enables even if the
        // recording is later paused or stopped.
        _recordedSomething=true;

        Debug.Log("Starting RECORDING");
        Everyplay.StartRecording();
        state = State.RECORDING;

    }

    public void addMetadata() {
        if (Melderel.SceneManager.loadedScene == null) {
            return;
        }

        LevelAsset level = Melderel.SceneManager.loadedScene.level;
        if (level==null) {
            return;
        }

        Everyplay.SetMetadata("level_name",Melderel.SceneManager.loadedScene.level.levelName);
    }

    public void stopRecording() {
        // This check comes before the support check, so stopping when nothing is recording is
        // silent rather than a warning.
        if (!Everyplay.IsRecording()) {
            // Do nothing if we are NOT recording
            return;
        }
        if (!Everyplay.IsSupported()|| !Everyplay.IsRecordingSupported()) {
            Debug.LogWarning("EveryPlay: Recording is not supported!");
            return;
        }

        _recordedSomething=true;

        Debug.Log("Stopping RECORDING");
        Everyplay.StopRecording();
        // The level name is attached right after stopping, and only when a loaded scene has a
        // level asset.
        addMetadata();
        state = State.RECORDED;
    }

    public void pauseRecording() {

        if (!Everyplay.IsSupported()|| !Everyplay.IsRecordingSupported()) {
            Debug.LogWarning("EveryPlay: Recording is not supported!");
            return;
        }

        // This relies on the isRecording getter, which can resync state from the SDK before
        // deciding.
        if (!isRecording) {
            return;
        }

        _recordedSomething=true;

        Debug.Log("Pausing RECORDING");
        Everyplay.PauseRecording();
        state = State.PAUSED;

    }




    public void shareRecording() {
        if (!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported()) {
            Debug.LogWarning("EveryPlay is not supported!");
            return;
        }

        Debug.Log("Sharing RECORDING");
        Everyplay.ShowSharingModal();
    }

    public bool isRecording {
        get {

            if (!Everyplay.IsSupported()|| !Everyplay.IsRecordingSupported()) {
                return false;
            }

            if (Everyplay.IsRecording()) {
                // If the SDK reports an active recording, the cached state is forced to RECORDING.
                // Otherwise the cached value decides, so PAUSED, RECORDED and the upload states
                // all read as not recording.
                state = State.RECORDING; // Just double check
            }

            return state == State.RECORDING;
        }

    }


}
