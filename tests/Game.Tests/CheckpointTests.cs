/*
 * Checks that a NORMAL checkpoint in the tutorial level records the visit, becomes the respawn
 * point, asks for the pee idle, logs an analytics event and is written to the save. It also checks
 * that a checkpoint already in the save is marked visited when the level loads. Both facts build
 * the level through Load, which stores the new Checkpoint in the static field second, so each must
 * call Load before reading that field.
 */
using UnityEngine;
using Xunit;
using GameSceneManager = Melderel.SceneManager;

namespace Game.Tests
{
    // J07: reaching a checkpoint saves progress (T5).
    public class CheckpointTests : GameTest
    {
        /// <summary>
        /// Assigned inside the Load callback, so it is only valid after Load has run and refers to
        /// the checkpoint of the most recently loaded scene.
        /// </summary>
        static Checkpoint second;

        // The test level with a NORMAL checkpoint (the level's second) 6 units right of the BEGINNING one.
        static LevelScene Load()
        {
            return LevelScene.Load(root =>
            {
                var go = LevelScene.Child(root, "Second", new Vector3(6, 0.5f, 0));
                // isTrigger makes Unity report an overlap instead of blocking the player's body,
                // and that overlap is how the checkpoint at x 6 gets entered.
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                second = go.AddComponent<Checkpoint>();
                // Index 1 is the level's second checkpoint; the asserts compare against this same
                // element by reference with Assert.Same.
                second.checkpointAsset = Resources.Load<LevelAsset>("Levels/001_tutorial").checkpoints[1];
            });
        }

        [Fact]
        public void ReachingACheckpointSavesItAndMovesTheRespawnPointOnlyForward()
        {
            LevelScene scene = Load();
            LevelAsset level = scene.manager.level;
            bool pee = false;
            // Captures the flag's value at the moment onEnter fires, not after the frames have
            // run.
            second.onEnter.AddListener(cp => pee = scene.player.caldazaAnimationController.piss);

            // Teleports onto the trigger at x 6; five frames give physics time to report the
            // overlap.
            scene.player.Teleport(new Vector3(6, 0, 0));
            EngineLoop.RunFrames(5);

            Assert.True(second.visited);
            Assert.Same(level.checkpoints[1], GameSceneManager.respawnCheckpointAsset);
            Assert.True(pee, "the pee idle is asked for");
            Assert.Contains(UnityEngine.Analytics.Analytics.recordedEvents, e => e.name == "completedCheckpoint " + level.name + " " + level.checkpoints[1].name);
            // Reads the save back before the lookup, so the assert sees the stage data the
            // checkpoint wrote.
            SaveManager.Load();
            Assert.NotNull(SaveManager.GetLevel(level.guid).GetLevelStageData(level.checkpoints[1].guid));

            // Back at x 0, where the BEGINNING checkpoint sits; the respawn point must stay on the
            // later checkpoint and not move back.
            scene.player.Teleport(new Vector3(0, 0, 0));
            EngineLoop.RunFrames(5);
            Assert.Same(level.checkpoints[1], GameSceneManager.respawnCheckpointAsset);
        }

        [Fact]
        public void ACheckpointInTheSaveIsVisitedAtLoadAndChallengeModeSkipsThePeeIdle()
        {
            LevelAsset level = Resources.Load<LevelAsset>("Levels/001_tutorial");
            // The checkpoint is written to the save before the scene exists, so visited can only
            // come from the save at load time.
            SaveManager.AddLevel(level.guid, level.checkpoints[1].guid);
            SaveManager.Save();
            LevelScene scene = Load();
            Assert.True(second.visited);

            // In CHALLENGE mode, entering still fires onEnter and moves the respawn point, but the
            // pee idle is not asked for.
            GameSceneManager.gameType = GameSceneManager.GameType.CHALLENGE;
            bool entered = false, pee = false;
            second.onEnter.AddListener(cp => { entered = true; pee = scene.player.caldazaAnimationController.piss; });
            scene.player.Teleport(new Vector3(6, 0, 0));
            EngineLoop.RunFrames(5);
            Assert.True(entered);
            Assert.False(pee);
            Assert.Same(level.checkpoints[1], GameSceneManager.respawnCheckpointAsset);
        }
    }
}
