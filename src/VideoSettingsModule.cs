/*
 * Settings row for screen resolution, vsync and fullscreen, backed by SaveManager.globalSettings
 * and applied through QualitySettingsManager. On enable it subscribes the two toggles, loads their
 * saved state, syncs their animators and labels the saved resolution; on disable it unsubscribes.
 * The resolution buttons step through Screen.resolutions by index, clamped at both ends. Each step
 * saves the new index before asking QualitySettingsManager to apply it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoSettingsModule : SettingsModule
{

    public Button previousResolutionButton;
    public Button nextResolutionButton;
    public Text resolutionLabel;

    public Toggle vSyncToggle;
    public Toggle fullscreenToggle;

    public override void UpdateNavigation(Navigation navigation)
    {
        // The resolution buttons form the top line: they take the outer up link and link to each
        // other. The vsync and fullscreen toggles form the bottom line and take the outer down
        // link. Links not set here keep what the inspector gave them.
        var resLeftNav = previousResolutionButton.navigation;
        resLeftNav.selectOnUp = navigation.selectOnUp;
        resLeftNav.selectOnLeft = navigation.selectOnLeft;
        resLeftNav.selectOnRight = nextResolutionButton;
        previousResolutionButton.navigation = resLeftNav;

        var resRightNav = nextResolutionButton.navigation;
        resRightNav.selectOnUp = navigation.selectOnUp;
        resRightNav.selectOnLeft = previousResolutionButton;
        resRightNav.selectOnRight = navigation.selectOnRight;
        nextResolutionButton.navigation = resRightNav;

        var vsyncLeftNav = vSyncToggle.navigation;
        vsyncLeftNav.selectOnDown = navigation.selectOnDown;
        vsyncLeftNav.selectOnLeft = navigation.selectOnLeft;
        vSyncToggle.navigation = vsyncLeftNav;

        var fullScreenNav = fullscreenToggle.navigation;
        fullScreenNav.selectOnDown = navigation.selectOnDown;
        fullScreenNav.selectOnRight = navigation.selectOnRight;
        fullscreenToggle.navigation = fullScreenNav;
    }

    void OnEnable()
    {
        vSyncToggle.onValueChanged.AddListener(onVSYNCtoggleValueChange);
        fullscreenToggle.onValueChanged.AddListener(onFullScreenToggleValueChange);

        // Listeners are already attached, so an isOn assignment that changes the value also saves
        // and applies it through the handlers.
        vSyncToggle.isOn = SaveManager.globalSettings.vsync;
        fullscreenToggle.isOn = SaveManager.globalSettings.fullscreen;

        // Called directly because an unchanged isOn fires no event, yet the animators still need
        // the saved state.
        SetVSYNC(vSyncToggle.isOn);
        SetFullScreen(fullscreenToggle.isOn);
        // The label is built from QualitySettingsManager.GetResolution, while the step buttons
        // index Screen.resolutions directly.
        var res = QualitySettingsManager.GetResolution(SaveManager.globalSettings.resolution);
        resolutionLabel.text = res.width + "x" + res.height;
    }

    void OnDisable()
    {
        vSyncToggle.onValueChanged.RemoveListener(onVSYNCtoggleValueChange);
        fullscreenToggle.onValueChanged.RemoveListener(onFullScreenToggleValueChange);

    }

    public void PreviousResolution()
    {
        var resolutions = Screen.resolutions;
        // The clamp stops at the first entry: a saved index of 0 stays 0, and a saved index past
        // the end of the list becomes the last entry.
        int index = Mathf.Clamp(SaveManager.globalSettings.resolution - 1, 0, resolutions.Length-1);
        var res = resolutions[index];
        UpdateResolution(index);
        resolutionLabel.text = res.width + "x"+ res.height;
    }

    public void NextResolution()
    {
        var resolutions = Screen.resolutions;
        // With 5 resolutions and a saved index of 4, 4+1 clamps back to 4, so the last entry
        // repeats.
        int index = Mathf.Clamp(SaveManager.globalSettings.resolution + 1, 0, resolutions.Length-1);
        var res = resolutions[index];
        UpdateResolution(index);
        
        resolutionLabel.text = res.width + "x" + res.height;
    }

    private void UpdateResolution(int resolution)
    {
        SaveManager.globalSettings.resolution = resolution;
        QualitySettingsManager.UpdateResolution();
    }

    public void SelectVSYNC(bool value)
    {
        vSyncToggle.animator.SetBool("Selected", value);
    }

    public void SelectFullScreen(bool value)
    {
        fullscreenToggle.animator.SetBool("Selected", value);
    }

    public void SetVSYNC(bool value) {
          vSyncToggle.animator.SetBool("Enabled", value);
    }

    public void SetFullScreen(bool value) {
        fullscreenToggle.animator.SetBool("Enabled", value);
    }

    private void onVSYNCtoggleValueChange(bool value)
    {
        SaveManager.globalSettings.vsync = value;
        QualitySettingsManager.UpdateVSync();
        SetVSYNC(value);
    }

    private void onFullScreenToggleValueChange(bool value)
    {
        SaveManager.globalSettings.fullscreen = value;
        QualitySettingsManager.UpdateFullScreen();
        SetFullScreen(value);
    }

    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }
}
