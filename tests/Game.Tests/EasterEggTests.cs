/*
 * Checks the easter egg controller in a loaded level: how its meter follows the player's distance,
 * how revealing the egg runs a cutscene and unlocks achievements, and when its trigger collider is
 * on. The Egg helper wires every reference the controller uses before activating the object,
 * because the controller's enable code reads them. Tests then drive it through ShowEggButton,
 * ShowEasterEgg and Return key presses.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J60: the easter egg in level 001_tutorial, found by the MainCharacter prefab.
    public class EasterEggTests : GameTest
    {
        // The egg at x 20: trigger collider, hidden target, an egg button moving along a short spline,
        // next and share buttons, and a cutscene that waits until it is continued.
        static EasterEggController Egg()
        {
            var go = new GameObject("Easter Egg");
            // Built inactive so that all fields are set before the controller's enable code runs.
            go.SetActive(false);
            go.transform.position = new Vector3(20, 0, 0);
            var egg = go.AddComponent<EasterEggController>();
            egg.collider = go.AddComponent<BoxCollider2D>();
            egg.collider.isTrigger = true;
            egg.target = LevelScene.Child(go.transform, "Target", go.transform.position);
            egg.target.AddComponent<Animator>();

            var button = LevelScene.Child(go.transform, "Egg Button", Vector3.zero);
            egg.eggButton = button.AddComponent<MovingObject>();
            // The button travels once along a three-unit straight spline, without looping.
            egg.eggButton.spline = T2.Line(Vector3.zero, Vector3.up * 3, BaseSpline.SplineWrapMode.Once);
            egg.eggButton.targetTransform = button.transform;

            egg.nextButton = LevelScene.Child(go.transform, "Next", Vector3.zero);
            egg.nextButton.AddComponent<BoxCollider2D>();
            egg.nextButtonAnimator = egg.nextButton.AddComponent<Animator>();
            egg.shareButton = LevelScene.Child(go.transform, "Share", Vector3.zero);
            egg.shareButton.AddComponent<BoxCollider2D>();
            egg.shareButtonAnimator = egg.shareButton.AddComponent<Animator>();
            // A single wait-forever step keeps the cutscene running until the egg is closed.
            egg.cutscene = LevelScene.Cutscene(new[] { 0f }, new[] { CutsceneType.WAIT_FOREVER });
            go.SetActive(true);
            return egg;
        }

        [Fact]
        public void PlayerNearingTheEggFillsTheMeterAndSubmitRevealsItWithTheLevelsAchievement()
        {
            var scene = LevelScene.Load();
            OwnPremium();
            var egg = Egg();
            // Enabled by hand so this test does not depend on whether today falls at Easter.
            egg.collider.enabled = true;

            // 20 of 50 units away: round(6 * 0.6) = 4.
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(4, egg.displayValue);
            scene.player.Teleport(new Vector3(19, 0, 0));
            EngineLoop.RunSeconds(1.1f);
            // At one unit away the meter reads its full 6.
            Assert.Equal(6, egg.displayValue);

            egg.ShowEggButton();
            Assert.True(Cutscene.inCutscene);
            Assert.True(egg.eggButton.gameObject.activeSelf);
            // Return submits the egg button. That reveals the target, shows the share button and
            // unlocks this level's achievement, but not the one for all eggs.
            Flow.Press(KeyCode.Return);
            Assert.Equal(EasterEggController.EasterEggState.PLAY_ANIMATION, egg.state);
            Assert.True(egg.target.activeSelf);
            Assert.True(egg.shareButton.activeSelf);
            Assert.True(AchievementManager.GetUnlockedAchievement("com.brarelia.melderel2.eastereggforest"));
            Assert.False(AchievementManager.GetUnlockedAchievement("com.brarelia.melderel2.alleastereggs"));

            // Next (selected first) closes it and the cutscene ends.
            Flow.Press(KeyCode.Return);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(EasterEggController.EasterEggState.NONE, egg.state);
            Assert.False(egg.target.activeSelf);
            Assert.False(Cutscene.inCutscene);
        }

        // The trigger is on for premium players at Easter: Good Friday to Easter Monday.
        [Fact]
        public void EggCanOnlyBeTriggeredByPremiumPlayersAtEasterAndTheLastEggFoundUnlocksAllEggs()
        {
            var scene = LevelScene.Load();
            var egg = Egg();
            // Without premium the trigger collider stays off.
            Assert.False(egg.collider.enabled);

            OwnPremium();
            // Toggling the object reruns the enable check after premium is granted; the collider
            // then follows isEaster for today.
            egg.gameObject.SetActive(false);
            egg.gameObject.SetActive(true);
            Assert.Equal(SaveManager.isEaster(System.DateTime.Today), egg.collider.enabled);
            Assert.False(SaveManager.isEaster(new System.DateTime(2024, 3, 28)));
            Assert.True(SaveManager.isEaster(new System.DateTime(2024, 3, 29)));
            Assert.True(SaveManager.isEaster(new System.DateTime(2024, 4, 1)));
            Assert.False(SaveManager.isEaster(new System.DateTime(2024, 4, 2)));
            Assert.True(SaveManager.isEaster(new System.DateTime(2038, 4, 25)));
            Assert.False(SaveManager.isEaster(new System.DateTime(2038, 3, 28)));

            // Reporting the other four levels' eggs first makes this egg the last one found, so
            // showing it unlocks the all-eggs achievement.
            foreach (var level in new[] { "ocean", "fairytale", "electricity", "castle" })
                AchievementManager.ReportAchievement("com.brarelia.melderel2.easteregg" + level);
            egg.ShowEggButton();
            egg.ShowEasterEgg();
            Assert.True(AchievementManager.GetUnlockedAchievement("com.brarelia.melderel2.alleastereggs"));
        }
    }
}
