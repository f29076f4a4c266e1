using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // J13: moving and jumping with the on-screen touch buttons (MelderelTouchUI, CALDAZATouchInput, CALDAZAInputButton).
    public class TouchInputTests : GameTest
    {
        MelderelTouchUI ui;

        // The phone controls as the GAME screen holds them, built by hand: three buttons and the MelderelTouchUI.
        void TouchUI()
        {
            var canvas = Hero.Canvas();
            var go = new GameObject("Touch UI");
            go.SetActive(false);
            go.transform.SetParent(canvas, false);
            ui = go.AddComponent<MelderelTouchUI>();
            ui.moveLeftButton = Hero.UI<CALDAZAInputButton>(canvas, "Left");
            ui.moveRightButton = Hero.UI<CALDAZAInputButton>(canvas, "Right");
            ui.jumpButton = Hero.UI<CALDAZAInputButton>(canvas, "Jump");
            go.SetActive(true);
        }

        // As the game starts a level: the GAME screen is up before the character is spawned.
        CALDAZACharacterController StartLevel()
        {
            Hero.Floor();
            TouchUI();
            return Hero.SpawnOnly();
        }

        [Fact]
        public void HoldingTheGameScreensTouchButtonsWalksAndJumpsTheCharacter()
        {
            // As a level starts: the scene spawns the player, then the GAME screen comes up with its phone controls.
            var scene = LevelScene.Load();
            scene.camera.audioListener = scene.camera.gameObject.AddComponent<AudioListener>();
            var c = scene.player;
            ui = Flow.Open<MelderelTouchUI>(CanvasSwitcher.GAME);
            Assert.Same(ui.moveRightButton, c.GetInput<CALDAZATouchInput>().moveRightButton);
            float x0 = c.transform.position.x;

            PointerSimulator.PointerDown(ui.moveRightButton.gameObject);
            EngineLoop.RunFrames(30);
            float x = c.transform.position.x;
            Assert.True(x > x0 + 0.5f);
            PointerSimulator.PointerUp(ui.moveRightButton.gameObject);
            EngineLoop.RunFrames(30);
            Assert.True(c.transform.position.x - x < 0.3f);
            Assert.Equal(0f, c.velocity.x);

            PointerSimulator.PointerDown(ui.moveLeftButton.gameObject, 1);
            EngineLoop.RunFrames(30);
            Assert.True(c.transform.position.x < x);
            PointerSimulator.PointerUp(ui.moveLeftButton.gameObject, 1);

            PointerSimulator.Click(ui.jumpButton.gameObject);
            EngineLoop.RunFrames(10);
            Assert.True(c.jumped);
            Assert.True(c.transform.position.y > 0.5f);
        }

        [Fact]
        public void EachButtonIsInteractableOnlyWithItsTutorialFlagAndShowControls()
        {
            var c = StartLevel();
            EngineLoop.Step();
            Assert.True(ui.moveLeftButton.interactable && ui.moveRightButton.interactable && ui.jumpButton.interactable);

            TutorialTrigger.showMoveRightButton = false;
            TutorialTrigger.showJumpButtonButton = false;
            EngineLoop.Step();
            Assert.True(ui.moveLeftButton.interactable);
            Assert.False(ui.moveRightButton.interactable);
            Assert.False(ui.jumpButton.interactable);

            PointerSimulator.PointerDown(ui.moveRightButton.gameObject);
            PointerSimulator.Click(ui.jumpButton.gameObject, 2);
            EngineLoop.RunFrames(20);
            Assert.Equal(0f, c.transform.position.x, 3);
            Assert.False(c.jumped);
            PointerSimulator.PointerUp(ui.moveRightButton.gameObject);

            // A held button that a tutorial turns off stops the walk at once.
            PointerSimulator.PointerDown(ui.moveLeftButton.gameObject);
            EngineLoop.RunFrames(10);
            Assert.True(c.transform.position.x < 0);
            TutorialTrigger.ShowControls(false);
            EngineLoop.RunFrames(20);
            Assert.False(ui.moveLeftButton.interactable);
            Assert.Equal(0f, c.velocity.x);
        }

        [Fact]
        public void ButtonsFollowTheTouchInputOnlyWhileItIsActive()
        {
            // A touch UI made after the player hooks its buttons up in Awake.
            var c = Hero.Spawn();
            TouchUI();
            var touch = c.GetInput<CALDAZATouchInput>();
            Assert.Same(ui.moveRightButton, touch.moveRightButton);
            PointerSimulator.PointerDown(ui.moveRightButton.gameObject);
            EngineLoop.RunFrames(10);
            PointerSimulator.PointerUp(ui.moveRightButton.gameObject);
            Assert.True(c.transform.position.x > 0);

            // Deactivated: buttons taken away, presses ignored.
            touch.Deactivate();
            Assert.Null(touch.moveRightButton);
            EngineLoop.RunFrames(30);
            float x = c.transform.position.x;
            PointerSimulator.PointerDown(ui.moveRightButton.gameObject);
            EngineLoop.RunFrames(10);
            Assert.Equal(x, c.transform.position.x, 3);
            PointerSimulator.PointerUp(ui.moveRightButton.gameObject);

            // Another input type activating gets no buttons; the touch input activating again gets them.
            var pad = c.GetInput<CALDAZAGamePadInput>();
            pad.characterController = c;
            pad.Activate();
            Assert.Null(touch.moveRightButton);
            pad.Deactivate();
            touch.Activate();
            Assert.Same(ui.jumpButton, touch.jumpButton);

            // The destroyed UI no longer listens.
            Object.Destroy(ui.gameObject);
            EngineLoop.Step();
            touch.Deactivate();
            Assert.Same(ui.jumpButton, touch.jumpButton);
        }
    }
}
