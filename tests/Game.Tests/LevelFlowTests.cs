/*
 * Runs the level flow through the real menus and screens. It covers choosing a checkpoint from a
 * level page, spawning and respawning at checkpoints, and challenge mode with buying premium from
 * its death screen. It also covers finishing levels through the win and end screens, and pausing
 * from the HUD. Flow drives the clicks and taps and reports the top screen. The static state on
 * Melderel.SceneManager, aliased here as GameSceneManager, tells which level and checkpoint are
 * loaded and in which game type. Between a tap and its check, the tests advance the engine loop by
 * fixed seconds or frames.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using GameSceneManager = Melderel.SceneManager;

namespace Game.Tests
{
    // J04 start a level at a checkpoint, J05 challenge mode, J06 spawn, J10 level end, J11 pause and HUD (T5),
    // on the host's placeholder levels.
    public class LevelFlowTests : GameTest
    {
        [Fact]
        public void ACheckpointButtonLoadsItsLevelAtThatCheckpoint()
        {
            // The second level is saved with its second checkpoint as visited, and written out
            // before Flow.Start builds the menu.
            LevelAsset level = Flow.levels[1];
            SaveManager.AddLevel(level.guid, level.checkpoints[1].guid);
            SaveManager.Save();
            // A premium player may start at a visited checkpoint.
            StoreStandIn.SetOwnedForTest(IAP.goPremiumID);
            // Premium is owned before Flow.Start, so the menu opens with that ownership already in
            // place.
            Flow.Start();

            // A locked checkpoint button does nothing.
            Flow.Click(Flow.Page(1).checkpointButtons[2].button.gameObject);
            // Half a second after the click on the third, unvisited checkpoint, the main menu must
            // still be on top.
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);

            // The loading screen shows only in passing, so each of the 150 steps is sampled and
            // any sighting is kept. Checking only once at the end would miss it.
            Flow.Click(Flow.Page(1).checkpointButtons[1].button.gameObject);
            bool loadingShown = false;
            for (int i = 0; i < 150; i++)
            {
                EngineLoop.Step();
                loadingShown |= CanvasSwitcher.isScreenActive(CanvasSwitcher.LOADING);
            }
            Assert.True(loadingShown);

            // Once loaded, the scene manager must hold the chosen level, with the chosen
            // checkpoint as its respawn asset and the level's guid as last loaded. The game type
            // must be standard, the GAME screen on top with loading gone, and the player active.
            Assert.Same(level, GameSceneManager.loadedScene.level);
            Assert.Same(level.checkpoints[1], GameSceneManager.respawnCheckpointAsset);
            Assert.Equal(level.guid, GameSceneManager.lastLoadedSceneUID);
            Assert.Equal(GameSceneManager.GameType.STANDARD, GameSceneManager.gameType);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.False(CanvasSwitcher.isScreenActive(CanvasSwitcher.LOADING));
            Assert.True(Flow.player.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheLoadedLevelSpawnsThePlayerOnTheGroundBelowItsCheckpointThenFiresFirstSpawn()
        {
            // The OnFirstSpawn handler is attached after Flow.Start and before the click, so it
            // sees the spawn of the level that click loads. It keeps the checkpoint passed in.
            Checkpoint spawnedAt = null;
            Flow.Start();
            GameSceneManager.OnFirstSpawn += (c, cp) => spawnedAt = cp;
            Flow.Click(Flow.Page(0).checkpointButtons[0].button.gameObject);
            // After 2.5 s the player must be a child of the loaded scene, at x = 0 and resting at
            // y = 0 to one decimal. The scene and camera must be on, with time at normal speed.
            EngineLoop.RunSeconds(2.5f);

            CALDAZACharacterController player = Flow.player;
            Assert.NotNull(spawnedAt);
            Assert.Same(GameSceneManager.loadedScene.transform, player.transform.parent);
            Assert.Equal(0f, player.transform.position.x, 2);
            Assert.Equal(0f, player.transform.position.y, 1);
            Assert.True(GameSceneManager.loadedScene.gameObject.activeSelf);
            Assert.True(CameraController.instance.camera.enabled);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void RespawnChoosesTheBeginningCheckpointThenTheChosenAssetThenTheFirst()
        {
            // The builder callback adds a second checkpoint at x = 6 with an asset from the
            // tutorial level, so the scene has two checkpoints to choose between.
            Checkpoint second = null;
            var scene = LevelScene.Load(root =>
            {
                second = LevelScene.Child(root, "Second", new Vector3(6, 0.5f, 0)).AddComponent<Checkpoint>();
                second.checkpointAsset = Resources.Load<LevelAsset>("Levels/001_tutorial").checkpoints[1];
            });
            CheckpointAsset[] assets = scene.manager.level.checkpoints;
            // The BEGINNING checkpoint is now the second one in the scene.
            scene.checkpoint.checkpointAsset = assets[1];
            // The assets are then swapped: the scene's own checkpoint at x = 0 takes assets[1] and
            // the one at x = 6 takes assets[0].
            second.checkpointAsset = assets[0];

            // With no respawn asset, the player must go to the checkpoint holding the beginning
            // asset, here the one at x = 6.
            GameSceneManager.respawnCheckpointAsset = null;
            GameSceneManager.RespawnImmediate();
            Assert.Equal(6f, scene.player.transform.position.x, 2);

            // A respawn asset held by a checkpoint in the scene wins, so assets[1] puts the player
            // at x = 0.
            GameSceneManager.respawnCheckpointAsset = assets[1];
            GameSceneManager.RespawnImmediate();
            Assert.Equal(0f, scene.player.transform.position.x, 2);

            // assets[2] is held by no checkpoint in the scene, so the player falls back to the
            // first checkpoint at x = 0. Moving the player to x = 6 first makes that return
            // visible.
            GameSceneManager.respawnCheckpointAsset = assets[2];
            scene.player.Teleport(new Vector3(6, 0, 0));
            GameSceneManager.RespawnImmediate();
            Assert.Equal(0f, scene.player.transform.position.x, 2);

            // Once no checkpoint holds the beginning asset, a null respawn asset also falls back
            // to the first checkpoint at x = 0.
            second.checkpointAsset = assets[2];
            GameSceneManager.respawnCheckpointAsset = null;
            scene.player.Teleport(new Vector3(6, 0, 0));
            GameSceneManager.RespawnImmediate();
            Assert.Equal(0f, scene.player.transform.position.x, 2);
        }

        [Fact]
        public void TheChallengePlayButtonStartsTheFirstLevelInChallengeMode()
        {
            // Challenge play must load the first level at its first checkpoint in challenge mode,
            // with the GAME screen up and the player active.
            Flow.PlayChallenge();

            Assert.Equal(GameSceneManager.GameType.CHALLENGE, GameSceneManager.gameType);
            Assert.Same(Flow.levels[0], GameSceneManager.loadedScene.level);
            Assert.Same(Flow.levels[0].checkpoints[0], GameSceneManager.respawnCheckpointAsset);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.True(Flow.player.gameObject.activeInHierarchy);
        }

        // Premium bought from the challenge death screen (Go-Premium, Buy, the success dialog's OK) continues as premium.
        [Fact]
        public void ContinueAsPremiumReloadsTheRespawnCheckpointsLevelInStandardMode()
        {
            Flow.PlayChallenge();
            DeathTests.Die();
            GameSceneManager before = GameSceneManager.loadedScene;
            // Premium is owned and the network marked reachable before the taps, since the base
            // class starts each test with no network.
            StoreStandIn.SetOwnedForTest(IAP.goPremiumID);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            // The taps go Go-Premium on the death screen, Buy on the premium screen, then OK on
            // the dialog left on top. Frames pass between them so each screen can open.
            Flow.Tap(CanvasSwitcher.DEATHSCREEN, "GoPremiumButton");
            EngineLoop.RunFrames(2);
            Flow.Tap(CanvasSwitcher.GOPREMIUMSCREEN, "BuyButton");
            EngineLoop.RunFrames(2);
            Flow.Click(Assert.IsType<DialogControl>(Flow.top).okButton.gameObject);
            EngineLoop.RunSeconds(4);

            Assert.True(SaveManager.isPremium());
            Assert.Equal(GameSceneManager.GameType.STANDARD, GameSceneManager.gameType);
            // Unity's overloaded == is used because the old scene manager is destroyed, not
            // released, and only that comparison treats a destroyed object as null.
            Assert.True(before == null);
            // Play must continue in standard mode on the first level at its first checkpoint,
            // which was the challenge's respawn checkpoint.
            Assert.Same(Flow.levels[0], GameSceneManager.loadedScene.level);
            Assert.Same(Flow.levels[0].checkpoints[0], GameSceneManager.respawnCheckpointAsset);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
        }

        [Fact]
        public void TheLevelEndSavesCompletionShowsTheWinScreenWhoseShareThenNextLoadsTheNextLevel()
        {
            Flow.Play(0);
            LevelAsset level = Flow.levels[0];
            // Teleporting to x = 24 reaches the level end. One second later the completion must be
            // saved, "completedLevel " plus the level name recorded, and pausing blocked.
            Flow.player.Teleport(new Vector3(24, 0, 0));
            EngineLoop.RunSeconds(1);
            Assert.True(SaveManager.LevelCompleted(level.guid));
            Assert.False(ScreenControl.CanPauseGame);
            Assert.Contains(UnityEngine.Analytics.Analytics.recordedEvents, e => e.name == "completedLevel " + level.name);
            // Three more seconds bring up the win screen, where pausing is allowed again.
            EngineLoop.RunSeconds(3);
            Assert.Equal(CanvasSwitcher.WINSCREEN, Flow.top.screenID);
            Assert.True(ScreenControl.CanPauseGame);
            // Reloading the save from disk shows the completion was written out and not only held
            // in memory.
            SaveManager.Load();
            Assert.True(SaveManager.LevelCompleted(level.guid), "written to the save");

            Share(CanvasSwitcher.WINSCREEN);
            // Next on the win screen must load the second level at its first checkpoint, with a
            // single scene manager left in the world.
            Flow.Tap(CanvasSwitcher.WINSCREEN, "NextLevelButton");
            EngineLoop.RunSeconds(4);
            Assert.Same(Flow.levels[1], GameSceneManager.loadedScene.level);
            Assert.Same(Flow.levels[1].checkpoints[0], GameSceneManager.respawnCheckpointAsset);
            Assert.Single(Object.FindObjectsOfType<GameSceneManager>());
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.True(Flow.player.gameObject.activeInHierarchy);
        }

        // The screen's Share writes a centred square under persistentDataPath, then turns its buttons back on.
        void Share(string screen)
        {
            // Six frames let the share finish. The expected file size is Screen.height ×
            // Screen.height × 3 bytes, e.g. 120000 on a screen 200 pixels high, and the Share
            // button must be clickable again.
            Flow.Tap(screen, "ShareButton");
            EngineLoop.RunFrames(6);
            Assert.Equal(Screen.height * Screen.height * 3, System.IO.File.ReadAllBytes(dataPath + "/MelderelDreams.jpg").Length);
            Assert.True(Flow.Button(screen, "ShareButton").GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void AfterTheLastLevelNextShowsTheEndScreenWhoseShareThenMainMenuReturnsToTheMenu()
        {
            // Finishing the last level and pressing Next must show the end screen instead of
            // loading a level, while the last level stays loaded.
            Flow.Play(Flow.levels.Length - 1);
            Flow.player.Teleport(new Vector3(24, 0, 0));
            EngineLoop.RunSeconds(4);
            Flow.Tap(CanvasSwitcher.WINSCREEN, "NextLevelButton");
            EngineLoop.RunSeconds(3);

            Assert.Equal(CanvasSwitcher.ENDSCREEN, Flow.top.screenID);
            Assert.Same(Flow.levels[Flow.levels.Length - 1], GameSceneManager.loadedScene.level);

            Share(CanvasSwitcher.ENDSCREEN);
            // Main menu on the end screen must return to the MAIN screen within two seconds.
            Flow.Tap(CanvasSwitcher.ENDSCREEN, "MainMenuButton");
            EngineLoop.RunSeconds(2);
            Assert.Equal(CanvasSwitcher.MAIN, Flow.top.screenID);
        }

        // The last level, loaded without a checkpoint asset, leads to the main menu, which has no checkpoints.
        [Fact]
        public void TheNextSceneLoadsWithoutARespawnCheckpointAsset()
        {
            // Scenes are registered and the last level is loaded directly, with no checkpoint
            // asset. After one Step, asking for the next scene must return an operation and record
            // the main menu's guid as last loaded.
            Scenes.Register();
            GameSceneManager.LoadScene(Flow.levels[Flow.levels.Length - 1]);
            EngineLoop.Step();
            Assert.NotNull(GameSceneManager.LoadNextSceneAsync());
            Assert.Equal(GameAsset.Instance.mainMenu.guid, GameSceneManager.lastLoadedSceneUID);
        }

        [Fact]
        public void ACollectShowsTheHudCounterAndThePauseButtonPausesWithTheLevelsCountsUntilResume()
        {
            Flow.Play(0);
            LevelAsset level = Flow.levels[0];
            // On a phone without a game pad the HUD shows its pause button.
            Assert.True(Flow.Button(CanvasSwitcher.GAME, "PauseButton").activeSelf);

            // Collecting the first bone must show "1/" plus the bone count on the HUD and fade the
            // bone group in past 0.2, while the bulb group stays hidden.
            LevelScene.Collectible(level.bones[0]).Collect();
            EngineLoop.RunSeconds(0.5f);
            var hud = Object.FindObjectOfType<CanvasGameControlls>();
            Assert.Equal("1/" + level.bones.Length, hud.boneCountLabel.text);
            Assert.True(hud.boneGroup.alpha > 0.2f);
            Assert.Equal(0f, hud.bulbGroup.alpha);

            // Pausing must stop time, and the pause stats must show the same bone count. Resume
            // must bring back the GAME screen at a time scale of 1.
            Flow.Tap(CanvasSwitcher.GAME, "PauseButton");
            EngineLoop.RunFrames(2);
            Assert.Equal(CanvasSwitcher.PAUSE, Flow.top.screenID);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("1/" + level.bones.Length, Object.FindObjectOfType<MenuPauseStats>().boneCountLabel.text);

            Flow.Tap(CanvasSwitcher.PAUSE, "ResumeButton");
            EngineLoop.RunFrames(2);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.Equal(1f, Time.timeScale);

            // No pausing while a transition blocks it.
            ScreenControl.CanPauseGame = false;
            // With CanPauseGame cleared, Back must neither open the pause screen nor stop time.
            Flow.Back();
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.Equal(1f, Time.timeScale);
        }
    }
}
