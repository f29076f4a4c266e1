/*
 * Base component for one UI screen, driven by a `CanvasSwitcher` held in `switcher`. Showing and
 * hiding toggle the screen's canvas and raise both switcher-wide static events and this screen's
 * own callbacks. Closing, level loading, dialogs, recording and social buttons are all forwarded
 * to the switcher or its managers. The component survives scene loads.
 */
using UnityEngine;

public class ScreenControl : MonoBehaviour
{
    public static bool CanPauseGame = true;

    public string screenID;
    public Canvas canvas;
    public ButtonEscape escapeButton;
    public ScreenControlDelegate OnScreenEnabled;
    public ScreenControlDelegate OnScreenDisabled;

    protected CanvasSwitcher switcher;

    /// <summary>
    /// Defaults to true. Subclasses can override it to report that they do not overlay.
    /// </summary>
    public virtual bool isOverlaying()
    {
        return true;
    }

    public virtual void Awake()
    {
        // Applies to the whole GameObject, so the screen persists across scene loads.
        DontDestroyOnLoad(this);
    }

    public delegate void ScreenControlDelegate();

    public virtual void close()
    {
        // Writes the step to the switcher's history by default.
        close(true);
    }

    public virtual void close(bool writeHistory)
    {
        switcher.showLastScreen(writeHistory);
    }

    public virtual void hide()
    {
        // The switcher-wide event fires only on an actual change from visible to hidden. The
        // screen's own callback fires on every call.
        if (canvas.enabled && CanvasSwitcher.OnScreenDisabled != null)
        {
            CanvasSwitcher.OnScreenDisabled(this);
        }

        canvas.enabled = false;

        if (OnScreenDisabled != null)
        {
            OnScreenDisabled();
        }
    }

    public virtual void unhide()
    {
        // Mirrors `hide`. The global event fires only when the canvas was hidden before.
        if (!canvas.enabled && CanvasSwitcher.OnScreenEnabled != null)
        {
            CanvasSwitcher.OnScreenEnabled(this);
        }

        canvas.enabled = true;

        if (OnScreenEnabled != null)
        {
            OnScreenEnabled();
        }
    }

    public virtual void escapePressed()
    {
        if (escapeButton != null)
        {
            // Escape acts as a press of the assigned button. Without one, it does nothing.
            escapeButton.invokePress();
        }
    }

    public virtual void loadLevel(string lName)
    {
    }

    public virtual void loadLevel(LevelAsset level, CheckpointAsset checkpoint)
    {
        switcher.loadLevel(level, checkpoint);
    }

    public void showConfirmDialog(DIALOG_TYPE type, string caption, DialogControl.OnActionDelegate onOk, DialogControl.OnActionDelegate onCancel)
    {
        switcher.showConfirmDialog(type, caption, onOk, onCancel);
    }

    #region EVERYPLAY
    public void openEveryplay()
    {
        switcher.everyplayManager.openEveryplay();
    }

    public void startRecording()
    {
        switcher.everyplayManager.startRecording();
    }

    public void stopRecording()
    {
        switcher.everyplayManager.stopRecording();
    }

    public void pauseRecording()
    {
        switcher.everyplayManager.pauseRecording();
    }

    public void shareRecording()
    {
        switcher.everyplayManager.shareRecording();
    }

    public bool isRecording()
    {
        return switcher.everyplayManager.isRecording;
    }

    public void switchRecording()
    {
        // Toggles recording based on the current state reported by `everyplayManager`.
        if (isRecording())
        {
            switcher.everyplayManager.stopRecording();
        }
        else
        {
            switcher.everyplayManager.startRecording();
        }
    }

    public void switchFaceCamera()
    {
        switcher.everyplayManager.switchFaceCamera();
    }

    #endregion
    public void facebookButtonPress(FacebookButton button)
    {
        switcher.facebookManager.facebookButtonPress(button);
    }
}
