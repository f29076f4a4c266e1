using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // J12: sharing screenshots (Screenshot, EndScreenManager, WinScreenManager; CanvasDeathScreen is DeathTests') and opening external links.
    public class ShareTests : GameTest
    {
        string SharedFile { get { return Path.Combine(dataPath, "MelderelDreams.jpg"); } }

        internal static string CaptureConsole(System.Action action)
        {
            var old = System.Console.Out;
            var log = new StringWriter();
            System.Console.SetOut(log);
            try { action(); } finally { System.Console.SetOut(old); }
            return log.ToString();
        }

        static Button Button(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            return go.AddComponent<Button>();
        }

        static EndScreenManager EndScreen()
        {
            var go = new GameObject("ENDSCREEN");
            go.SetActive(false);
            var end = go.AddComponent<EndScreenManager>();
            end.subscribeButton = Button(go.transform, "Subscribe");
            end.shareButton = Button(go.transform, "Share");
            end.mainMenuButton = Button(go.transform, "Main Menu");
            end.mainText = new GameObject("Text").AddComponent<Text>();
            go.SetActive(true);
            return end;
        }

        [Fact]
        public void CapturedScreenshotIsSharedAsJpgUnderPersistentDataPathAndTheAndroidFailureIsCaught()
        {
            Texture2D captured = null;
            Screenshot.Capture(t => captured = t);
            Assert.Null(captured);
            EngineLoop.Step();
            Assert.Same(Screenshot.texture, captured);
            Assert.Equal(Screen.width, captured.width);
            Assert.Equal(Screen.height, captured.height);

            string log = CaptureConsole(() => Screenshot.ShareScreenshot("ignored"));
            Assert.True(File.Exists(SharedFile));
            Assert.Equal(Screen.width * Screen.height * 3, File.ReadAllBytes(SharedFile).Length);
            Assert.Contains("only available on Android", log);

            Screenshot.Clear();
            Assert.Null(Screenshot.texture);
            EngineLoop.Step();
            Assert.True(captured == null);
        }

        [Fact]
        public void EndScreenSharesACentredSquareButTheUncaughtAndroidFailureLeavesItsButtonsOff()
        {
            var end = EndScreen();
            end.ClickShare();
            Assert.False(end.shareButton.interactable);

            EngineLoop.RunFrames(6);
            Assert.True(File.Exists(SharedFile));
            Assert.Equal(Screen.height * Screen.height * 3, File.ReadAllBytes(SharedFile).Length);
            Assert.True(end.shareButton.gameObject.activeSelf);
            Assert.False(end.shareButton.interactable);
            Assert.False(end.mainMenuButton.interactable);
        }

        [Fact]
        public void WinScreenSharesFromItsButtonAndTheRatePopupAnswersAreHandled()
        {
            var scene = LevelScene.Load(null, "Levels/003_fairytale");
            scene.camera.audioListener = scene.camera.gameObject.AddComponent<AudioListener>();
            SaveManager.globalSettings.showRateUsPopup = true;
            var win = Flow.Open<WinScreenManager>(CanvasSwitcher.WINSCREEN);

            PointerSimulator.Click(win.shareButton.gameObject);
            EngineLoop.RunFrames(6);
            Assert.Equal(Screen.height * Screen.height * 3, File.ReadAllBytes(SharedFile).Length);
            Assert.False(win.nextLevelButton.interactable, "the uncaught Android failure leaves the buttons off");

            string log = CaptureConsole(() => Object.FindObjectOfType<AndroidRateUsPopUp>().Answer(AndroidDialogResult.REMIND));
            Assert.Contains("OpenURL: " + WinScreenManager.supportPage, log);
            Assert.True(SaveManager.globalSettings.showRateUsPopup);

            Flow.Open<AndroidRateUsPopUp>(CanvasSwitcher.WINSCREEN).Answer(AndroidDialogResult.YES);
            Assert.False(SaveManager.globalSettings.showRateUsPopup);
        }

        [Fact]
        public void SubscribeAndSupportOpenTheirPages()
        {
            var end = EndScreen();
            string log = CaptureConsole(() => { end.ClickSubscribe(); end.ClickSupport(); });
            Assert.Contains("OpenURL: http://www.game-news.example/subscribe?", log);
            Assert.Contains("OpenURL: https://www.reddit.com/r/melderel", log);
        }
    }
}
