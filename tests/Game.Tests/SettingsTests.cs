/*
 * Tests for the audio, graphics-quality, video and language settings. Modules are opened through
 * Flow or built by hand, then their toggles, sliders and buttons are changed directly. Results are
 * checked in SaveManager fields, in the AudioMixer through Mixer, and in QualitySettings and
 * Application. Several tests save and load, or reset the engine, to show a value persists and is
 * applied again. The language tests switch I2 Localization and check that the statistics items are
 * rebuilt with the new text.
 */
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Settings jobs: audio (J28), graphics quality and video (J29), language (J30).
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// The Assert makes an unexposed or misspelt parameter name fail the test, instead of
        /// returning 0 as if it were a real level.
        /// </summary>
        static float Mixer(string name)
        {
            Assert.True(CanvasSwitcher.instance.audioMixer.GetFloat(name, out float value));
            return value;
        }

        [Fact]
        public void AudioTogglesStoreVolumesThatAreKeptAndAppliedToTheMixer()
        {
            var audio = Flow.Open<AudioSettingsModule>(CanvasSwitcher.SETTINGS);
            Assert.True(audio.soundToggle.isOn);
            Assert.True(audio.soundToggle.animator.GetBool("Enabled"));

            // Turning sound off stores volume 0, and the mixer gets -80 dB, the floor used for
            // silence. The toggle's animator flag follows the new state.
            audio.soundToggle.isOn = false;
            Assert.Equal(0f, SaveManager.soundVolume);
            Assert.Equal(-80f, Mixer("uiVolume"));
            Assert.False(audio.soundToggle.animator.GetBool("Enabled"));
            // Turning music off and on again ends at volume 1, which maps to 0 dB in the mixer.
            audio.musicToggle.isOn = false;
            audio.musicToggle.isOn = true;
            Assert.Equal(1f, SaveManager.musicVolume);
            Assert.Equal(0f, Mixer("musicVolume"));

            SaveManager.Save();
            // Resetting the engine on the same data path drops everything in memory, so the values
            // after Load come from the file. The newly opened module must show them, and
            // UpdateAudioMixer applies them again.
            EngineLoop.Reset(dataPath);
            SaveManager.Load();
            Assert.Equal(0f, SaveManager.soundVolume);
            Assert.Equal(1f, SaveManager.musicVolume);
            audio = Flow.Open<AudioSettingsModule>(CanvasSwitcher.SETTINGS);
            Assert.False(audio.soundToggle.isOn);
            Assert.True(audio.musicToggle.isOn);
            CanvasSwitcher.instance.UpdateAudioMixer();
            Assert.Equal(-80f, Mixer("uiVolume"));
        }

        [Fact]
        public void VolumeSlidersStoreContinuousValuesInDecibels()
        {
            // The volume is set before the GameObject is activated, and the sliders are assigned
            // while it is inactive. SettingsManager's activation code therefore finds the sliders
            // and loads 0.25 into the sound slider.
            SaveManager.soundVolume = 0.25f;
            var go = new GameObject("Settings");
            go.SetActive(false);
            var settings = go.AddComponent<SettingsManager>();
            settings.soundSlider = new GameObject("Sound").AddComponent<Slider>();
            settings.musicSlider = new GameObject("Music").AddComponent<Slider>();
            settings.qualityButtons = new QualityButton[0];
            go.SetActive(true);
            Assert.Equal(0.25f, settings.soundSlider.normalizedValue);

            // The slider stores the linear value, while the mixer gets 20·log10(v) dB: 0.5 gives
            // about -6.021, checked to three decimals. A slider at 0 gives -80 rather than
            // negative infinity.
            settings.soundSlider.value = 0.5f;
            settings.musicSlider.value = 0f;
            Assert.Equal(0.5f, SaveManager.soundVolume);
            Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("uiVolume"), 3);
            Assert.Equal(-80f, Mixer("musicVolume"));
        }

        [Fact]
        public void QualityButtonsStoreTheDetailAndApplyThePreset()
        {
            // Starting from HIGH with antialiasing 8 and vSync 0 makes each change made by LOW
            // visible.
            SaveManager.GraphicsDetail = GraphicsSettings.HIGH;
            QualitySettings.antiAliasing = 8;
            QualitySettings.vSyncCount = 0;
            var module = Flow.Open<GraphicsQualitySettingsModule>(CanvasSwitcher.SETTINGS);
            // Single fails if no button, or more than one, has the requested quality.
            QualityButton Button(GraphicsSettings q) => module.qualityButtons.Single(b => b.quality == q);
            Assert.True(Button(GraphicsSettings.HIGH).underline.gameObject.activeSelf);

            // LOW turns antialiasing off, sets vSync to 1, disables post-processing and moves the
            // underline from HIGH to LOW.
            Button(GraphicsSettings.LOW).button.onClick.Invoke();
            Assert.Equal(GraphicsSettings.LOW, SaveManager.GraphicsDetail);
            Assert.Equal(0, QualitySettings.antiAliasing);
            Assert.Equal(1, QualitySettings.vSyncCount);
            Assert.False(SaveManager.postprocess);
            Assert.True(Button(GraphicsSettings.LOW).underline.gameObject.activeSelf);
            Assert.False(Button(GraphicsSettings.HIGH).underline.gameObject.activeSelf);

            // MEDIUM gives QualitySettings 2 while SaveManager.antialiasing holds 1, so the two
            // fields use different scales.
            Button(GraphicsSettings.MEDIUM).button.onClick.Invoke();
            Assert.Equal(2, QualitySettings.antiAliasing);
            Assert.Equal(1, SaveManager.antialiasing);

            SaveManager.Save();
            SaveManager.Load();
            Assert.Equal(GraphicsSettings.MEDIUM, SaveManager.GraphicsDetail);
        }

        [Fact]
        public void AutoQualityUsesTheDeviceAndCustomChangesNothing()
        {
            var buttons = new GameObject("Quality").AddComponent<QualityLevelButton>();
            // LowQuality first, so a later HIGH can only come from AutoQuality's device check.
            buttons.LowQuality();
            Assert.Equal(QualitySettingsManager.QualityState.LOW, QualitySettingsManager.Quality);

            // The stand-in device has shader level 50 and 8 GB: HIGH by the Android thresholds.
            buttons.AutoQuality();
            Assert.Equal(QualitySettingsManager.QualityState.HIGH, QualitySettingsManager.Quality);
            Assert.Equal(2, QualitySettings.antiAliasing);

            // Post-processing is turned on before CustomQuality to show that this preset keeps it.
            // Only the state and the stored detail become CUSTOM.
            SaveManager.postprocess = true;
            buttons.CustomQuality();
            Assert.Equal(QualitySettingsManager.QualityState.CUSTOM, QualitySettingsManager.Quality);
            Assert.True(SaveManager.postprocess);
            Assert.Equal(GraphicsSettings.CUSTOM, SaveManager.GraphicsDetail);
        }

        [Fact]
        public void VideoModuleStoresResolutionVSyncAndFullscreen()
        {
            // targetFrameRate starts at -1, so the later 60 can only come from turning vSync off.
            SaveManager.globalSettings.resolution = 0;
            SaveManager.globalSettings.vsync = true;
            Application.targetFrameRate = -1;
            // The settings page does not place this module; it is built from its prefab.
            var video = Object.Instantiate(Resources.Load<GameObject>("Screens/Settings/VideoModule")).GetComponent<VideoSettingsModule>();
            Assert.Equal("1280x720", video.resolutionLabel.text);

            // Two next presses from index 0 end at 1 and two previous presses end at 0. The
            // asserts expect the index to stop at the ends rather than pass them.
            video.nextResolutionButton.onClick.Invoke();
            video.nextResolutionButton.onClick.Invoke();
            Assert.Equal(1, SaveManager.globalSettings.resolution);
            Assert.Equal("1920x1080", video.resolutionLabel.text);
            video.previousResolutionButton.onClick.Invoke();
            video.previousResolutionButton.onClick.Invoke();
            Assert.Equal(0, SaveManager.globalSettings.resolution);

            // Turning vSync off stores the flag and caps the frame rate at 60. Fullscreen is
            // stored, and the toggle's animator flag follows it.
            video.vSyncToggle.isOn = false;
            video.fullscreenToggle.isOn = true;
            Assert.False(SaveManager.globalSettings.vsync);
            Assert.True(SaveManager.globalSettings.fullscreen);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.True(video.fullscreenToggle.animator.GetBool("Enabled"));
        }

        // J30 from the start, with the shipped terms (English, German); the settings page holds the statistics.
        [Fact]
        public void LanguageModuleCyclesLanguagesWithWrapAround()
        {
            // Flow.Start loads the game so the settings page and its statistics items exist.
            Flow.Start();
            var module = Flow.Open<LanguageSettingsModule>(CanvasSwitcher.SETTINGS);
            Assert.Equal("English", module.languageLabel.text);

            module.nextLanguageButton.onClick.Invoke();
            // Three frames let the statistics items be rebuilt in German before their labels are
            // read.
            EngineLoop.RunFrames(3);
            Assert.Equal("Deutsch", module.languageLabel.text);
            Assert.Contains("Statistik", Object.FindObjectsOfType<StatsUIItemNameValue>().Select(a => a.nameLabel));
            // With two languages, next from German and previous from English both wrap. The label
            // shows each language's own name, while LocalizationManager uses the English name.
            module.nextLanguageButton.onClick.Invoke();
            Assert.Equal("English", module.languageLabel.text);
            module.previousLanguageButton.onClick.Invoke();
            Assert.Equal("Deutsch", module.languageLabel.text);

            // Only Language.SwitchLanguage stores the choice; a name the terms lack keeps the language.
            Assert.Null(SaveManager.CurrentLanguage);
            string told = null;
            Language.OnLanguageChanged = l => told = l;
            Language.SwitchLanguage("Esperanto");
            // German is the language the presses left current; the unknown name changes nothing,
            // yet SwitchLanguage still stores it and calls OnLanguageChanged.
            Assert.Equal("German", LocalizationManager.CurrentLanguage);
            Assert.Equal("German", SaveManager.CurrentLanguage);
            Assert.Equal("German", told);
        }

        [Fact]
        public void StatisticsAreRebuiltWhenTheLanguageChanges()
        {
            Flow.Open<StatisticsPanel>(CanvasSwitcher.STATS);
            var before = Object.FindObjectsOfType<StatsUIItemNameValue>();
            // Saving a bone after the first build lets the rebuilt items show a count the old ones
            // lacked.
            SaveManager.SaveBone(GameAsset.Instance.levels[0].bones[0]);

            var setLanguage = new GameObject("Flag").AddComponent<SetLanguage>();
            setLanguage._Language = "German";
            setLanguage.ApplyLanguage();
            EngineLoop.RunFrames(3);

            var after = Object.FindObjectsOfType<StatsUIItemNameValue>();
            Assert.Equal(before.Length, after.Length);
            // With equal lengths, an empty intersection means every item object was replaced, not
            // relabelled. The "1/N" value shows the new items read the saved bone.
            Assert.Empty(after.Intersect(before));
            Assert.Contains("1/" + GameAsset.Instance.levels[0].bones.Length, after.Select(a => a.valueLabel));
        }
    }
}
