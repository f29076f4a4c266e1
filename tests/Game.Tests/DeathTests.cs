/*
 * Drives whole levels through Flow to check what a kill does. In standard play the player comes
 * back at the checkpoint and the death count rises. In challenge play the death screen takes over
 * instead. That screen offers continue once, only when the network is reachable, and also offers
 * restart. Both tests share the Die helper, which must run after a level is loaded because it
 * reads Flow.player.
 */
using System.IO;
using UnityEngine;
using Xunit;
using GameSceneManager = Melderel.SceneManager;

namespace Game.Tests
{
    // J08 death and respawn, J09 the challenge death screen (T5), on the host's placeholder levels.
    public class DeathTests : GameTest
    {
        // Moves the player away from the checkpoint and kills it as a kill zone's trigger event would.
        internal static CALDAZACharacterController Die()
        {
            CALDAZACharacterController player = Flow.player;
            // x 10 is away from the checkpoint at x 0, so the asserts can tell a respawn (x back
            // near 0) from staying put (x still near 10).
            player.Teleport(new Vector3(10, 0, 0));
            // Two frames let the teleport settle before the kill is sent.
            EngineLoop.RunFrames(2);
            new GameObject("Spikes").AddComponent<KillCharacter>().Kill(player.trigger);
            // Three seconds cover either the respawn or the switch to the death screen.
            EngineLoop.RunSeconds(3);
            return player;
        }

        [Fact]
        public void AKillInStandardModeRespawnsThePlayerAtTheCheckpointAndCountsTheDeath()
        {
            Flow.Play(0);
            // Nine earlier deaths plus the one from Die give the total of 10 checked below, and
            // the achievement asserted at the end is expected once that count is reached.
            for (int i = 0; i < 9; i++) SaveManager.AddDeath();

            CALDAZACharacterController player = Die();

            Assert.Equal(0f, player.transform.position.x, 1);
            Assert.True(player.inputControled);
            Assert.Equal(1f, player.timeScale);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.Equal(10, SaveManager.data.stats.deaths);
            Assert.Contains("com.brarelia.melderel2.resurected", SaveManager.GetAchievements());
        }

        // A challenge death shows the death screen instead of respawning; continuing needs the internet
        // and is offered once; restart begins the first level again.
        [Fact]
        public void AChallengeDeathShowsTheDeathScreenWhereContinueIsOfferedOnceAndRestartBeginsAgain()
        {
            Flow.PlayChallenge();
            CALDAZACharacterController player = Die();
            Assert.Equal(CanvasSwitcher.DEATHSCREEN, Flow.top.screenID);
            Assert.Equal(10f, player.transform.position.x, 1);
            // Opening the death screen is expected to capture a screenshot.
            Assert.NotNull(Screenshot.texture);
            Assert.True(Flow.Button(CanvasSwitcher.DEATHSCREEN, "ContinueButton").activeSelf);
            Assert.True(Flow.Button(CanvasSwitcher.DEATHSCREEN, "GoPremiumButton").activeSelf);

            // Offline (the stand-in's default): continuing is refused with a dialog.
            Flow.Tap(CanvasSwitcher.DEATHSCREEN, "ContinueButton");
            EngineLoop.RunFrames(2);
            var dialog = Assert.IsType<DialogControl>(Flow.top);
            Assert.Equal(I2.Loc.ScriptLocalization.POPUP.NO_INTERNET_CONNECTION, dialog.textField.text);
            Flow.Click(dialog.okButton.gameObject);
            EngineLoop.RunFrames(2);
            Assert.Equal(CanvasSwitcher.DEATHSCREEN, Flow.top.screenID);
            Assert.False(GameSceneManager.continuedChallengeMode);

            // Reachability is on only around the tap and is reset right after it, so whether
            // continuing is allowed depends on the state at tap time, not later.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Flow.Tap(CanvasSwitcher.DEATHSCREEN, "ContinueButton");
            Application.internetReachability = NetworkReachability.NotReachable;
            EngineLoop.RunSeconds(1.5f);
            Assert.True(GameSceneManager.continuedChallengeMode);
            // Continuing is expected to leave a JPEG file in the persistent data folder.
            Assert.NotEmpty(Directory.GetFiles(Application.persistentDataPath, "*.jpg"));
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
            Assert.Equal(0f, Flow.player.transform.position.x, 1);

            Die();
            Assert.Equal(CanvasSwitcher.DEATHSCREEN, Flow.top.screenID);
            Assert.False(Flow.Button(CanvasSwitcher.DEATHSCREEN, "ContinueButton").activeSelf);

            // Keeping the old scene lets the test see that restart replaced it, because Unity's
            // overloaded == makes a destroyed object compare equal to null.
            GameSceneManager before = GameSceneManager.loadedScene;
            Flow.Tap(CanvasSwitcher.DEATHSCREEN, "RestartButton");
            EngineLoop.RunSeconds(4);
            Assert.True(before == null);
            Assert.Same(Flow.levels[0], GameSceneManager.loadedScene.level);
            Assert.Same(Flow.levels[0].checkpoints[0], GameSceneManager.respawnCheckpointAsset);  // its BEGINNING
            Assert.Equal(0f, Flow.player.transform.position.x, 1);
            // Restart keeps challenge mode but clears the continued flag, so continue can be
            // offered again in this new run.
            Assert.Equal(GameSceneManager.GameType.CHALLENGE, GameSceneManager.gameType);
            Assert.False(GameSceneManager.continuedChallengeMode);
            Assert.Equal(CanvasSwitcher.GAME, Flow.top.screenID);
        }
    }
}
