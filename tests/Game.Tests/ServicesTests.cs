/*
 * Tests for the premium purchase, the Facebook login on the settings page, Parse cloud load and
 * save, and analytics events. Tests open screens through Flow, invoke button handlers directly,
 * then advance EngineLoop a few frames so deferred callbacks and popups run. Results are read from
 * SaveManager, from the texts of open DialogControl objects, from console output captured by
 * ShareTests.CaptureConsole, or from Analytics.recordedEvents. Persistence is checked by calling
 * SaveManager.Load after an action and asserting the value is still there.
 */
using System.Collections.Generic;
using System.Linq;
using Parse;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // Jobs on service stand-ins: cloud save (J24), premium purchase (J25), analytics (J26).
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts online. The purchase and
        /// login paths therefore reach their services, and a test must switch reachability off
        /// itself to reach the offline branch.
        /// </summary>
        public ServicesTests()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>
        /// The result follows FindObjectsOfType order, so tests use Contains, or Equal only when
        /// they expect exactly one dialog.
        /// </summary>
        static string[] DialogTexts()
        {
            return Object.FindObjectsOfType<DialogControl>().Select(d => d.textField.text).ToArray();
        }

        /// <summary>
        /// The two frames let the purchase result and its popup be handled before the caller
        /// asserts; the button is found by the child name BuyButton.
        /// </summary>
        static void PressBuy()
        {
            var screen = Flow.Open<CanvasGoPremium>(CanvasSwitcher.GOPREMIUMSCREEN);
            screen.transform.Find("BuyButton").GetComponent<Button>().onClick.Invoke();
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void BuyingPremiumTheStoreReportsOwnedSetsAndSavesPremium()
        {
            // Two frames run after InitializePurchasing so store setup has run before the buy
            // button is pressed.
            IAP.Instance.InitializePurchasing();
            EngineLoop.RunFrames(2);
            Assert.False(SaveManager.isPremium());
            // Marking the product owned before the press makes the store answer with a completed
            // purchase.
            StoreStandIn.SetOwnedForTest(IAP.goPremiumID);

            PressBuy();

            Assert.True(SaveManager.isPremium());
            Assert.Contains(I2.Loc.ScriptLocalization.POPUP.IAP_STORE_SUCCESS, DialogTexts());
            // Reloading shows the premium flag was written to the save, not only set in memory.
            SaveManager.Load();
            Assert.True(SaveManager.isPremium());
        }

        [Fact]
        public void StoreAnsweringUnpaidLeavesPremiumOff()
        {
            IAP.Instance.InitializePurchasing();
            EngineLoop.RunFrames(2);
            PressBuy();

            Assert.False(SaveManager.isPremium());
            Assert.Contains(I2.Loc.ScriptLocalization.POPUP.IAP_STORE_FAILED, DialogTexts());
            // The completion callback is cleared after a failure, so a later press does not reuse
            // it.
            Assert.Null(IAP.Instance.onPurchaseComplete);

            // A second try is allowed and fails the same way; offline, the store is not asked.
            PressBuy();
            Assert.Contains(I2.Loc.ScriptLocalization.POPUP.IAP_STORE_FAILED, DialogTexts());
            Application.internetReachability = NetworkReachability.NotReachable;
            PressBuy();
            // Equal with a one-element array means the no-internet text is the only open dialog,
            // so the two earlier failure popups must be gone.
            Assert.Equal(new[] { I2.Loc.ScriptLocalization.POPUP.NO_INTERNET_CONNECTION }, DialogTexts());
            SaveManager.Load();
            Assert.False(SaveManager.isPremium());
        }

        [Fact]
        public void TheSlotsPagesFacebookLoginReachesTheStandInWhichLeavesTheUserSignedOut()
        {
            // The captured console shows the SDK initialising and the read-permission login
            // request.
            string log = ShareTests.CaptureConsole(() =>
            {
                Flow.Start();
                Flow.Tap(CanvasSwitcher.MAIN, "SettingsButton");
                EngineLoop.RunFrames(3);
                Flow.Tap(CanvasSwitcher.SETTINGS, "SlotsTab");
                EngineLoop.RunSeconds(1);
                Flow.Tap(CanvasSwitcher.SETTINGS, "FacebookButton");
                EngineLoop.RunFrames(2);
            });
            Assert.Contains("Facebook Initialised", log);
            Assert.Contains("FB.LogInWithReadPermissions(email)", log);
            // The button keeps its signed-out caption because the login did not succeed.
            Assert.Equal("FB Login", Object.FindObjectOfType<FacebookButton>().buttonText.text);
            Assert.False(FacebookManager.isFacebookLoggedIn());

            // Pressing OK on the info prompt must neither sign in nor leave the settings screen.
            CanvasSwitcher.instance.showFacebookPrompt();
            var prompt = Object.FindObjectOfType<DialogControl>();
            Assert.Equal(I2.Loc.ScriptLocalization.UI_FACEBOOK.INFO, prompt.textField.text);
            prompt.okButton.onClick.Invoke();
            EngineLoop.RunFrames(2);
            Assert.False(FacebookManager.isFacebookLoggedIn());
            Assert.True(CanvasSwitcher.isScreenActive(CanvasSwitcher.SETTINGS));
        }

        [Fact]
        public void CloudLoadAndSaveBeforeAnyParseLoginAnswerFailure()
        {
            var results = new List<bool>();
            // Each callback appends its success flag, so the expected array checks both the three
            // answers and their order: load, save, then the coroutine load.
            ParseController.LoadPlayerData((success, data) => results.Add(success));
            ParseController.SavePlayerData("save", success => results.Add(success));
            // The coroutine needs a MonoBehaviour to run on; a fresh ParseInitializeBehaviour
            // provides one.
            new GameObject("Runner").AddComponent<ParseInitializeBehaviour>()
                .StartCoroutine(ParseController.LoadSaveFileCoroutine((success, data) => results.Add(success)));
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { false, false, false }, results);
        }

        [Fact]
        public void FetchWithNoStoredRowAnswersOnceWithTheNewlySavedRow()
        {
            var answers = new List<ParseObject>();
            new GameObject("Runner").AddComponent<ParseInitializeBehaviour>()
                .StartCoroutine(new ParseUserData(new ParseUser()).Fetch((success, data) => answers.Add(data)));
            EngineLoop.RunFrames(2);
            // Single fails if the callback ran twice, for example once for the missing row and
            // again for the saved one. A non-null ObjectId shows the answer is a row that was
            // saved.
            Assert.Single(answers);
            Assert.NotNull(answers[0].ObjectId);
        }

        [Fact]
        public void AnalyticsEventsCarryLevelCheckpointDeathsAndGameType()
        {
            // gameType is set before Init so the checkpoint event records "STANDARD".
            Melderel.SceneManager.gameType = Melderel.SceneManager.GameType.STANDARD;
            AnalyticsManager.Init();
            // ClearDeaths resets the counter, and two AddDeath calls make deaths 2, which
            // CompletedCheckpoint receives along with duration 3.
            AnalyticsManager.ClearDeaths();
            AnalyticsManager.AddDeath();
            AnalyticsManager.AddDeath();
            AnalyticsManager.CompletedCheckpoint("Forest", "Checkpoint 2", 3, AnalyticsManager.deaths);
            AnalyticsManager.CompletedLevel("Forest");
            AnalyticsManager.UseHint("Forest", "Hint 1");

            var events = Analytics.recordedEvents;
            // Each event name joins the event kind with its level and checkpoint or hint names.
            // The level event carries no data.
            Assert.Equal(new[] { "completedCheckpoint Forest Checkpoint 2", "completedLevel Forest", "usedHint Forest Hint 1" }, events.Select(e => e.name));
            Assert.Equal(2, events[0].data["deaths"]);
            Assert.Equal(3, events[0].data["checkpointDuration"]);
            Assert.Equal("STANDARD", events[0].data["gameType"]);
            Assert.Empty(events[1].data);
        }
    }
}
