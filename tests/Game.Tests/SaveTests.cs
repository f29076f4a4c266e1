/*
 * Tests the save layer through its public calls and the screens that use it, often checking
 * results after a SaveManager.Load so that only what was written to storage counts. Level tests
 * activate the first level's scene and collect items through LevelScene; UI tests open screens
 * through Flow and read labels, panel states and toasts. Achievements and highscores are reported
 * through their managers, which store the result and raise toast popups that the tests find by
 * type and watch close as seconds are run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Save data jobs: collectibles (J18), achievements (J20), highscores (J21), stats (J22),
    // slots and autosave (J23), debug unlocks (J27).
    public class SaveTests : GameTest
    {
        /// <summary>
        /// Achievement id for collecting every forest bone.
        /// </summary>
        const string AllBones = "level.forest.allbones";

        /// <summary>
        /// The forest is the first level in GameAsset; its bones, bulbs, skins and checkpoints feed
        /// most tests here.
        /// </summary>
        static LevelAsset Forest { get { return GameAsset.Instance.levels[0]; } }

        [Fact]
        public void CollectingBoneBulbAndSkinSavesThemAndHidesThemOnNextLoad()
        {
            Scenes.Level(Forest).SetActive(true);
            var hud = Flow.Open<CanvasGameControlls>(CanvasSwitcher.GAME);
            var bone = LevelScene.Collectible(Forest.bones[0]);
            int events = 0;
            bone.onCollect.AddListener(() => events++);
            // Collect raises onCollect once, plays the collect sound and updates the HUD bulb
            // count to 1/total.
            bone.Collect();
            LevelScene.Collectible(Forest.bulbs[0]).Collect();
            LevelScene.Collectible(Forest.skins[0]).Collect();

            Assert.Equal(1, events);
            Assert.True(bone.audioSource.isPlaying);
            Assert.Equal("1/" + Forest.bulbs.Length, hud.bulbCountLabel.text);

            // Load rereads stored data, so the counts below show that Collect saved each item; the
            // reloaded scene hides the collected bone and keeps the uncollected one visible.
            SaveManager.Load();
            Assert.Equal(1, SaveManager.GetBonesInLevel(Forest));
            Assert.Equal(1, SaveManager.GetBulbsTotal());
            Assert.True(SaveManager.HasSkin(Forest.skins[0].guid));
            Assert.False(LevelScene.Collectible(Forest.bones[0]).gameObject.activeSelf);
            Assert.True(LevelScene.Collectible(Forest.bones[1]).gameObject.activeSelf);
        }

        [Fact]
        public void CollectingEveryBoneReportsTheLevelAchievementOnceAndDebugModeKeepsItemsVisible()
        {
            Scenes.Level(Forest).SetActive(true);
            LevelScene.Collectible(Forest.bones[0]).Collect();
            Assert.False(AchievementManager.GetUnlockedAchievement(AllBones));

            LevelScene.Collectible(Forest.bones[1]).Collect();
            // Collecting bones 0 and 1 unlocks AllBones, so these two are all of the forest's
            // bones.
            Assert.True(AchievementManager.GetUnlockedAchievement(AllBones));

            // In debug mode the collected bone shows again; collecting it a second time neither
            // repeats the achievement nor raises the bone total above 2.
            SaveManager.debugMode = true;
            var again = LevelScene.Collectible(Forest.bones[1]);
            Assert.True(again.gameObject.activeSelf);
            again.Collect();
            SaveManager.Load();
            Assert.Single(SaveManager.GetAchievements());
            Assert.Equal(2, SaveManager.GetBonesTotal());
        }

        [Fact]
        public void ReportedAchievementIsSavedAndToastedOnlyTheFirstTimeAndAnUnknownIdIsNot()
        {
            const string id = "com.brarelia.melderel2.challenge";
            // AchievementExample reports its id within the first frame, which unlocks it and shows
            // a toast captioned with the localized captionKey.
            new GameObject("Example").AddComponent<AchievementExample>().achievementID = id;
            EngineLoop.RunFrames(1);
            var toast = Object.FindObjectOfType<ToastManager>();
            Assert.NotNull(toast);
            Assert.Equal(I2.Loc.ScriptLocalization.Get(AchievementManager.GetAchievement(id).captionKey), toast.title.text);

            // Three seconds close the toast; reporting the id again shows none, as it is already
            // unlocked.
            EngineLoop.RunSeconds(3f);
            Assert.Null(Object.FindObjectOfType<ToastManager>());
            AchievementManager.ReportAchievement(id);
            // An unknown id is neither saved nor toasted.
            AchievementManager.ReportAchievement("no.such.achievement");
            EngineLoop.RunFrames(1);
            Assert.Null(Object.FindObjectOfType<ToastManager>());

            Assert.False(AchievementManager.GetUnlockedAchievement("no.such.achievement"));
            Assert.Equal(new[] { id }, AchievementManager.GetUnlockedAchievements().Select(a => a.ID));
        }

        // A toast hidden while it shows takes its queue along: the next toast shows its own caption.
        [Fact]
        public void AToastHiddenWhileShowingIsNotReplayedWithTheNext()
        {
            string[] ids = AchievementsConstants.array;
            AchievementManager.ReportAchievement(ids[0]);
            AchievementManager.ReportAchievement(ids[1]);
            // At this point ids[0] is showing and ids[1] waits, and hiding drops both.
            EngineLoop.RunFrames(1);
            ToastManager.HidePopup();
            AchievementManager.ReportAchievement(ids[2]);
            EngineLoop.RunFrames(1);

            var toast = Object.FindObjectOfType<ToastManager>();
            Assert.Equal(I2.Loc.ScriptLocalization.Get(AchievementManager.GetAchievement(ids[2]).captionKey), toast.title.text);
            EngineLoop.RunSeconds(2.5f);
            Assert.Null(Object.FindObjectOfType<ToastManager>());
        }

        [Fact]
        public void BestTimeIsRecordedInHundredthsAndToasted()
        {
            // 14.55 seconds is stored as the integer 1455 hundredths; GetBestTime turns it back
            // into 14.55, and the new record raises a toast.
            Assert.True(HighscoreManager.ReportBestTime(HighscoresConstants.TEST, 14.55f));
            EngineLoop.RunFrames(1);

            Assert.True(HighscoreManager.GetBestHighscore(HighscoresConstants.TEST, out int stored));
            Assert.Equal(1455, stored);
            Assert.True(HighscoreManager.GetBestTime(HighscoresConstants.TEST, out float seconds));
            Assert.Equal(14.55f, seconds, 3);
            Assert.NotNull(Object.FindObjectOfType<ToastManager>());
        }

        [Fact]
        public void HighscoreIsKeptOnlyWhenBetterByItsSortOrder()
        {
            // TEST_ID sorts high to low.
            Assert.True(HighscoreManager.ReportBestHighscore(HighscoresConstants.TEST, 50));
            // 40 is worse than 50, 50 only ties and a tie is not kept, 60 beats it, and an unknown
            // id is refused.
            Assert.False(HighscoreManager.ReportBestHighscore(HighscoresConstants.TEST, 40));
            Assert.False(HighscoreManager.ReportBestHighscore(HighscoresConstants.TEST, 50));
            Assert.True(HighscoreManager.ReportBestHighscore(HighscoresConstants.TEST, 60));
            Assert.False(HighscoreManager.ReportBestHighscore("NO_SUCH_ID", 100));

            // A lowToHigh time score keeps smaller values: 900 is kept, 950 is refused, then 800
            // is kept.
            var lap = new Highscore { ID = "LAP", order = HighscoreSortOrder.lowToHigh, format = HighscoreFormatType.time };
            Assert.True(SaveManager.SaveHighscore(lap, 900));
            Assert.False(SaveManager.SaveHighscore(lap, 950));
            Assert.True(SaveManager.SaveHighscore(lap, 800));

            // Saving and then loading shows that both bests were stored.
            SaveManager.Save();
            SaveManager.Load();
            HighscoreManager.GetBestHighscore(HighscoresConstants.TEST, out int best);
            SaveManager.GetHighscore("LAP", out int lapBest);
            Assert.Equal(60, best);
            Assert.Equal(800, lapBest);
            // GetScoreTotal returns 60, the TEST best alone, without the LAP score.
            Assert.Equal(60, HighscoreManager.GetScoreTotal());
            Assert.False(HighscoreManager.GetBestHighscore("NO_SUCH_ID", out _));
        }

        [Fact]
        public void StatisticsListAchievementsAndCollectedCounts()
        {
            // One bone, one skin and the first achievement are saved before the panel opens.
            SaveManager.SaveBone(Forest.bones[0]);
            SaveManager.SaveSkin(Forest.skins[0]);
            SaveManager.SaveAchievement(AchievementManager.GetAchievement(AchievementsConstants.array[0]));

            var panel = Flow.Open<StatisticsPanel>(CanvasSwitcher.STATS);
            Assert.NotNull(panel);

            var rows = Object.FindObjectsOfType<StatsUIItemAchievement>();
            // There is one row per achievement; unlocked rows are drawn at alpha 1 and locked ones
            // at 0.2.
            Assert.Equal(AchievementsConstants.array.Length, rows.Length);
            Assert.Equal(1f, rows.Single(r => r.achievementGUID == AchievementsConstants.array[0]).alpha);
            Assert.Equal(0.2f, rows.Single(r => r.achievementGUID == AchievementsConstants.array[1]).alpha);

            int bones = GameAsset.Instance.levels.Sum(l => l.bones.Length);
            int skins = GameAsset.Instance.levels.Sum(l => l.skins.Length);
            var values = Object.FindObjectsOfType<StatsUIItemNameValue>().Select(v => v.valueLabel).ToList();
            // Value labels read saved/total for bones and skins across all levels, and for the
            // forest's bones.
            Assert.Contains("1/" + bones, values);
            Assert.Contains("1/" + skins, values);
            Assert.Contains("1/" + Forest.bones.Length, values);

            // The Game Center row heads the list and opens the achievements UI.
            GameObject gameCenter = panel.scrollrect.content.GetChild(0).gameObject;
            Assert.Contains("Show achievement UI", ShareTests.CaptureConsole(() => Flow.Click(gameCenter)));
        }

        static SlotPanel[] Slots()
        {
            // Sorted by label text so that index 0 is the panel labelled 1; the slot screen shows
            // three panels.
            return Object.FindObjectsOfType<SlotPanel>().OrderBy(p => p.slotNumber.text).ToArray();
        }

        [Fact]
        public void SlotScreenSwitchesToANewSlotAndDeletesTheCurrentOne()
        {
            // Slot 0 gets a level, so its progress label is nonzero; it is UserGameProgress times
            // 100 with no decimals, followed by a percent sign.
            SaveManager.AddLevel(Forest.guid, Forest.checkpoints[0].guid);
            SaveManager.Save();

            Flow.Open<SlotManager>(CanvasSwitcher.SLOTS);
            SlotPanel[] slots = Slots();
            Assert.Equal(3, slots.Length);
            Assert.Equal(SlotPanel.State.SELECTED, slots[0].state);
            Assert.Equal((SaveManager.UserGameProgress(0) * 100f).ToString("F0") + "%", slots[0].slotPercents.text);
            Assert.NotEqual("0%", slots[0].slotPercents.text);
            Assert.Equal(SlotPanel.State.UNUSED, slots[1].state);

            // Selecting unused slot 1 switches CurrentUser to 1 and creates that user with no
            // levels; the screen then returns to MAIN, where the slot label shows 2, one above the
            // zero-based index.
            slots[1].selectButton.onClick.Invoke();
            Assert.Equal(1, SaveManager.CurrentUser);
            Assert.True(SaveManager.UserExists(1));
            Assert.Null(SaveManager.GetLevel(Forest.guid));
            EngineLoop.RunFrames(3);
            Assert.True(CanvasSwitcher.isScreenActive(CanvasSwitcher.MAIN));
            Assert.Equal("2", Object.FindObjectOfType<SaveSlotNumberLabel>().label.text);

            // Back on the slots page: slot 1 (current) is deleted after the confirm dialog.
            Flow.Open<SlotManager>(CanvasSwitcher.SLOTS);
            slots = Slots();
            Assert.Equal(SlotPanel.State.USED, slots[0].state);
            Assert.Equal(SlotPanel.State.SELECTED, slots[1].state);
            slots[1].deleteButton.onClick.Invoke();
            // The delete waits for the dialog: user 1 still exists until OK is pressed.
            Assert.True(SaveManager.UserExists(1));
            Object.FindObjectOfType<DialogControl>().okButton.onClick.Invoke();
            EngineLoop.RunFrames(3);

            // After OK, user 1 is deleted, yet CurrentUser stays 1 with data non-null and MAIN is
            // shown; switching back finds slot 0 still holding its level.
            Assert.False(SaveManager.UserExists(1));
            Assert.Equal(1, SaveManager.CurrentUser);
            Assert.NotNull(SaveManager.data);
            Assert.True(CanvasSwitcher.isScreenActive(CanvasSwitcher.MAIN));
            SaveManager.CurrentUser = 0;
            Assert.NotNull(SaveManager.GetLevel(Forest.guid));
        }

        [Fact]
        public void AutoSaveSavesWhenTheAppIsPausedOrQuits()
        {
            new GameObject("AutoSave").AddComponent<AutoSave>();
            EngineLoop.RunFrames(1);

            SaveManager.SaveBone(Forest.bones[0]);
            // Resuming (pause false) does not save, so Load drops the unsaved bone.
            EngineLoop.SendApplicationPause(false);
            SaveManager.Load();
            Assert.False(SaveManager.HasBone(Forest.bones[0]));

            SaveManager.SaveBone(Forest.bones[0]);
            // Pausing saves, so the bone survives the Load.
            EngineLoop.SendApplicationPause(true);
            SaveManager.Load();
            Assert.True(SaveManager.HasBone(Forest.bones[0]));

            SaveManager.SaveBulb(Forest.bulbs[0]);
            // Quitting also saves, keeping the bulb.
            EngineLoop.SendApplicationQuit();
            SaveManager.Load();
            Assert.True(SaveManager.HasBulb(Forest.bulbs[0]));
        }

        [Fact]
        public void DebugUnlockOpensEveryCheckpointAndHiddenLevels()
        {
            var menu = new GameObject("Debug").AddComponent<UnlockCheckpointsMenu>();
            // Unlock stores every checkpoint, so after Load user 0's progress is 1; it returns to
            // MAIN without showing hidden levels.
            menu.Unlock();
            EngineLoop.RunFrames(3);

            SaveManager.Load();
            Assert.Equal(1f, SaveManager.UserGameProgress(0));
            Assert.True(CanvasSwitcher.isScreenActive(CanvasSwitcher.MAIN));
            Assert.False(CanvasSwitcher.showHiddenLevels);

            // Hidden levels are shown only through this separate call.
            new GameObject("Debug").AddComponent<UnlockCheckpointsMenu>().UnlockHiddenLevels();
            EngineLoop.RunFrames(3);
            Assert.True(CanvasSwitcher.showHiddenLevels);
        }

        [Fact]
        public void DebugModeShowsTheDebugLabelWithTheLoadedLevel()
        {
            Scenes.Level(Forest).SetActive(true);
            var go = new GameObject("DebugUI");
            var ui = go.AddComponent<CanvasDebugUI>();
            ui.debugRoot = new GameObject("Root").transform;
            ui.debugLabel = ui.debugRoot.gameObject.AddComponent<UnityEngine.UI.Text>();
            EngineLoop.RunFrames(1);
            // Without debug mode the root stays hidden; one frame after debugMode is set it shows,
            // with a label that starts with the loaded level's name and " | ".
            Assert.False(ui.debugRoot.gameObject.activeSelf);

            SaveManager.debugMode = true;
            EngineLoop.RunFrames(1);
            Assert.True(ui.debugRoot.gameObject.activeSelf);
            Assert.StartsWith(Forest.name + " | ", ui.debugLabel.text);
        }
    }
}
