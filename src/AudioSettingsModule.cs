/*
 * Binds two on/off toggles to the saved sound and music volumes, storing 1 or 0 on each change and
 * then asking CanvasSwitcher to refresh the audio mixer. On enable it subscribes to both toggles,
 * loads their state from SaveManager and pushes that state to each toggle's animator "Enabled"
 * flag; on disable it unsubscribes. UpdateNavigation fits the pair into the settings navigation it
 * is given, and Scroll forwards to the manager's scroll rect.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingsModule : SettingsModule
{

    public Toggle soundToggle;
    public Toggle musicToggle;

    public override void UpdateNavigation(Navigation navigation)
    {
        // Navigation is a struct, so each toggle's copy is edited and written back; the sound
        // toggle's right link and the music toggle's left link keep whatever the toggle already
        // had.
        var soundNav = soundToggle.navigation;
        soundNav.selectOnUp = navigation.selectOnUp;
        soundNav.selectOnDown = navigation.selectOnDown;
        soundNav.selectOnLeft = navigation.selectOnLeft;
        soundToggle.navigation = soundNav;
        var musicNav = musicToggle.navigation;
        musicNav.selectOnUp = navigation.selectOnUp;
        musicNav.selectOnDown = navigation.selectOnDown;
        musicNav.selectOnRight = navigation.selectOnRight;
        musicToggle.navigation = musicNav;
    }

    public void SelectSound(bool value)
    {
        soundToggle.animator.SetBool("Selected", value);
    }

    public void SelectMusic(bool value)
    {
        musicToggle.animator.SetBool("Selected", value);
    }

    void OnEnable()
    {
        soundToggle.onValueChanged.AddListener(onSoundToggleValueChange);
        musicToggle.onValueChanged.AddListener(onMusicToggleValueChange);

        // Listeners are already attached, so if assigning isOn changes the value, the handler runs
        // and rewrites the saved volume; only a volume of exactly 1 shows as on.
        soundToggle.isOn = SaveManager.soundVolume == 1;
        musicToggle.isOn = SaveManager.musicVolume == 1;

        // Called directly because an isOn that was already equal fires no change event, yet the
        // animator still has to match.
        SetSoundOn(soundToggle.isOn);
        SetMusicOn(musicToggle.isOn);
    }

    void OnDisable()
    {
        soundToggle.onValueChanged.RemoveListener(onSoundToggleValueChange);
        musicToggle.onValueChanged.RemoveListener(onMusicToggleValueChange);
    }

    void SetSoundOn(bool value)
    {
        soundToggle.animator.SetBool("Enabled", value);
    }

    void SetMusicOn(bool value)
    {
        musicToggle.animator.SetBool("Enabled", value);
    }

    private void onSoundToggleValueChange(bool value)
    {
        if (value)
        {
            SaveManager.soundVolume = 1f;
        }
        else
        {
            SaveManager.soundVolume = 0f;
        }
        CanvasSwitcher.instance.UpdateAudioMixer();
        SetSoundOn(value);
    }

    private void onMusicToggleValueChange(bool value)
    {
        if (value)
        {
            SaveManager.musicVolume = 1f;
        }
        else
        {
            SaveManager.musicVolume = 0f;
        }
        CanvasSwitcher.instance.UpdateAudioMixer();
        SetMusicOn(value);
    }

    /// <summary>
    /// Needs moduleManager, which SettingsModuleManager.CreateModule assigns; an instance not made
    /// that way has no manager to scroll with.
    /// </summary>
    public void Scroll(RectTransform rectTransform)
    {
        moduleManager.scrollRect.ScrollToVertical(rectTransform);
    }
}
