/*
 * Tests the recording UI widgets against EveryplayManager: the record button, share button, face
 * camera button and record indicator. The constructor builds a CanvasSwitcher inactive, gives it
 * an audio mixer and a new manager, then activates it. It then shows a GAME CanvasControl through
 * that switcher. Widgets that take a screenControl are wired to that screen, and tests drive
 * recording either through the widgets or through the screen's recording methods. Several checks
 * follow an EngineLoop.Step so the widgets have run a frame.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J31: record and share a gameplay video on the Everyplay stand-in.
    public class EveryplayTests : GameTest
    {
        readonly EveryplayManager manager;
        readonly CanvasControl screen;

        public EveryplayTests()
        {
            var go = new GameObject("CanvasSwitcher");
            // Inactive while audioMixer and everyplayManager are assigned, so the switcher's
            // start-up code finds them set.
            go.SetActive(false);
            var switcher = go.AddComponent<CanvasSwitcher>();
            switcher.audioMixer = new UnityEngine.Audio.AudioMixer();
            manager = switcher.everyplayManager = new GameObject("Everyplay").AddComponent<EveryplayManager>();
            go.SetActive(true);
            screen = new GameObject("GAME").AddComponent<CanvasControl>();
            screen.show(switcher, 0);
        }

        static T Image<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        [Fact]
        public void RecordButtonStartsThenStopsRecordingInALevel()
        {
            // The record button is used inside a loaded level, so the tutorial level is loaded and
            // activated first.
            Scenes.Level(Resources.Load<LevelAsset>("Levels/001_tutorial")).SetActive(true);
            var go = new GameObject("Record");
            go.SetActive(false);
            var record = go.AddComponent<EveryplayRecordButton>();
            record.screenControl = screen;
            record.button = go.AddComponent<Button>();
            record.recordImage = Image<VrSVGImage>("rec");
            record.stopImage = Image<VrSVGImage>("stop");
            go.SetActive(true);
            EngineLoop.Step();

            // The first click starts recording and swaps the images to stop. The second, a frame
            // later, stops it and leaves the manager in RECORDED.
            record.button.onClick.Invoke();
            Assert.True(Everyplay.IsRecording());
            Assert.Equal(EveryplayManager.State.RECORDING, manager.state);
            Assert.True(record.stopImage.enabled);
            Assert.False(record.recordImage.enabled);

            EngineLoop.Step();
            record.button.onClick.Invoke();
            Assert.False(Everyplay.IsRecording());
            Assert.Equal(EveryplayManager.State.RECORDED, manager.state);
            Assert.True(record.recordImage.enabled);
            Assert.False(record.stopImage.enabled);
        }

        [Fact]
        public void ShareButtonTurnsOnOnceSomethingWasRecorded()
        {
            var go = new GameObject("Share");
            var share = go.AddComponent<EveryplayShareButton>();
            share.button = go.AddComponent<Button>();
            share.canvasGroup = go.AddComponent<CanvasGroup>();
            EngineLoop.Step();
            Assert.False(share.button.interactable);
            // With nothing recorded, the share button is disabled and half transparent.
            Assert.Equal(0.5f, share.canvasGroup.alpha);

            screen.startRecording();
            // A paused recording no longer counts as recording, yet it is expected to be enough to
            // enable sharing.
            screen.pauseRecording();
            Assert.Equal(EveryplayManager.State.PAUSED, manager.state);
            Assert.False(screen.isRecording());
            EngineLoop.Step();
            Assert.True(share.button.interactable);
            Assert.Equal(1f, share.canvasGroup.alpha);
            share.Click();
        }

        [Fact]
        public void FaceCamButtonAsksForTheMicrophoneThenSwitchesTheSessionOnlyWhenEnabled()
        {
            var go = new GameObject("FaceCam");
            var extra = go.AddComponent<EveryplayExtraButton>();
            extra.button = go.AddComponent<Button>();
            extra.canvasGroup = go.AddComponent<CanvasGroup>();
            extra.thumbnail = Image<VrSVGImage>("thumb");
            extra.disabledImage = Image<VrSVGImage>("disabled");
            EngineLoop.Step();
            Assert.False(extra.button.interactable);
            // While the useEveryPlay setting is off, a click changes nothing.
            extra.Click();
            Assert.False(Everyplay.FaceCamIsSessionRunning());

            SaveManager.globalSettings.useEveryPlay = true;
            // With the setting on, the first click only asks for microphone permission. The second
            // click starts the face camera session, and a later click stops it.
            extra.Click();
            Assert.True(Everyplay.FaceCamIsRecordingPermissionGranted());
            Assert.False(Everyplay.FaceCamIsSessionRunning());
            extra.Click();
            Assert.True(manager.faceCameraRunning);
            EngineLoop.Step();
            Assert.True(extra.button.interactable);
            Assert.False(extra.disabledImage.enabled);

            extra.Click();
            Assert.False(manager.faceCameraRunning);
        }

        [Fact]
        public void RecordIndicatorBlinksOnlyWhileRecording()
        {
            var go = new GameObject("Indicator");
            go.SetActive(false);
            var indicator = go.AddComponent<EveryplayRecordIndicator>();
            indicator.screenControl = screen;
            indicator.recImage = Image<VrSVGImage>("rec");
            go.SetActive(true);
            EngineLoop.RunSeconds(0.25f);
            Assert.False(indicator.recImage.enabled);

            screen.switchRecording();
            var seen = new System.Collections.Generic.HashSet<bool>();
            // Over 60 frames of recording the image is expected to be seen both on and off, which
            // is what blinking means here.
            for (int i = 0; i < 60; i++)
            {
                EngineLoop.Step();
                seen.Add(indicator.recImage.enabled);
            }
            Assert.Equal(2, seen.Count);

            // Switching recording off again hides the image by the next step.
            screen.switchRecording();
            EngineLoop.Step();
            Assert.False(indicator.recImage.enabled);
        }
    }
}
