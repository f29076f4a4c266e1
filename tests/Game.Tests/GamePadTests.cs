/*
 * Drives the character through the game-pad and remote input components and checks the movement,
 * jumping and on-screen cursor each one produces. SpawnWithPad connects a joystick before
 * spawning, so the character comes up on pad input with touch input off. UseRemote instead swaps
 * touch input for a remote component on a loaded level. The tests press keys for a counted run of
 * frames through the engine loop, then read back the character's transform, its jumped flag and
 * the static PlayerCursor state.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J14: playing with a game pad (Rewired actions on keys) or the Apple TV remote, with the virtual cursor.
    public class GamePadTests : GameTest
    {
        // A game pad plugged into the phone before the character is spawned: its own InitCharacter picks the pad.
        static CALDAZAGamePadInput SpawnWithPad(out CALDAZACharacterController c)
        {
            // The joystick has to be connected before Spawn. The assertion after it confirms that
            // touch input was switched off in favour of the pad.
            Rewired.ReInput.ConnectJoystick();
            c = Hero.Spawn();
            Assert.False(c.GetInput<CALDAZATouchInput>().enabled);
            return c.GetInput<CALDAZAGamePadInput>();
        }

        [Fact]
        public void GamePadWalksJumpsAndMovesTheCursorBySensitivity()
        {
            CALDAZACharacterController c;
            var pad = SpawnWithPad(out c);
            Assert.True(pad.enabled);
            Assert.Equal(CALDAZAInputType.GAME_PAD, pad.type);
            // The pad turns the shared cursor on and places it at the screen centre, e.g. (400,
            // 300) on an 800 × 600 screen.
            Assert.True(PlayerCursor.active);
            Assert.Equal(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), PlayerCursor.position);

            // Thirty frames of the right arrow must carry the character more than half a unit
            // along x from where it spawned.
            Input.SetKey(KeyCode.RightArrow, true);
            EngineLoop.RunFrames(30);
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.True(c.transform.position.x > 0.5f);

            // Space is held for ten frames. The jump is checked both by the flag and by the
            // character having risen above half a unit.
            Input.SetKey(KeyCode.Space, true);
            EngineLoop.RunFrames(10);
            Input.SetKey(KeyCode.Space, false);
            Assert.True(c.jumped);
            Assert.True(c.transform.position.y > 0.5f);

            // Two idle seconds let the cursor fade before the sensitivity check. The later alpha
            // check then shows that using the cursor brings it back.
            EngineLoop.RunSeconds(2f);
            Assert.True(PlayerCursor.alpha < 0.1f, "the idle pointer fades out");
            // With sensitivity 7 and L held for three frames, the cursor must move 7 × 3 = 21
            // pixels right of where it started, compared to three decimals.
            SaveManager.data.settings.cursorSensitivity = 7;
            Vector2 start = PlayerCursor.position;
            Input.SetKey(KeyCode.L, true);
            EngineLoop.RunFrames(3);
            Input.SetKey(KeyCode.L, false);
            Assert.Equal(start.x + 21, PlayerCursor.position.x, 3);
            Assert.True(PlayerCursor.alpha > 0.3f, "and fades in on use");
            // Holding K for sixty frames drives the cursor down until it stops exactly at y = 0,
            // the bottom edge, rather than going past it.
            Input.SetKey(KeyCode.K, true);
            EngineLoop.RunFrames(60);
            Input.SetKey(KeyCode.K, false);
            Assert.Equal(0f, PlayerCursor.position.y);

            // Deactivating the pad must also switch the shared cursor off.
            pad.Deactivate();
            Assert.False(PlayerCursor.active);
        }

        [Fact]
        public void GamePadInputStopsWhileNotMoveable()
        {
            CALDAZACharacterController c;
            var pad = SpawnWithPad(out c);
            // With moveable cleared, twenty frames of left arrow and Space held together must
            // leave x at zero and record no jump.
            pad.moveable = false;
            Input.SetKey(KeyCode.LeftArrow, true);
            Input.SetKey(KeyCode.Space, true);
            EngineLoop.RunFrames(20);
            Assert.Equal(0f, c.transform.position.x, 3);
            Assert.False(c.jumped);
        }

        // A loaded level with the Apple TV remote as the player's input.
        static CALDAZAAppleTVInput UseRemote(out CALDAZACharacterController c)
        {
            var scene = LevelScene.Load();
            // The level camera carries the in-game AudioListener that showing GAME switches to.
            scene.camera.audioListener = scene.camera.gameObject.AddComponent<AudioListener>();
            // The touch input the player starts with is deactivated first, so the remote added
            // next is the player's only active input.
            c = scene.player;
            c.GetInput<CALDAZATouchInput>().Deactivate();
            var remote = c.gameObject.AddComponent<CALDAZAAppleTVInput>();
            remote.characterController = c;
            remote.Activate();
            return remote;
        }

        [Fact]
        public void AppleTVRemotePlaysOnlyInGameAndItsCursorSnapsToAVisibleTouchCollider()
        {
            CALDAZACharacterController c;
            var remote = UseRemote(out c);
            Assert.Equal(CALDAZAInputType.APPLE_TV, remote.type);

            // No GAME screen: the remote does nothing and hides the cursor.
            Input.SetKey(KeyCode.RightArrow, true);
            // Until the GAME screen is shown, twenty frames of right arrow must leave the
            // character in place and the cursor off.
            EngineLoop.RunFrames(20);
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.Equal(0f, c.transform.position.x, 2);
            Assert.False(PlayerCursor.active);

            // Three frames let the switch to GAME settle before isGame is checked and the walk is
            // tried again.
            CanvasSwitcher.instance.showScreen(CanvasSwitcher.GAME);
            EngineLoop.RunFrames(3);
            Assert.True(CanvasSwitcher.isGame);
            Input.SetKey(KeyCode.RightArrow, true);
            EngineLoop.RunFrames(20);
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.True(c.transform.position.x > 0.3f);

            // The tap target is a trigger circle on the TouchColliders layer, two units ahead of
            // the character and three up. One Step lets physics register it before the cursor
            // looks for colliders.
            var target = new GameObject("Tap Target") { layer = LayerMask.NameToLayer("TouchColliders") };
            target.transform.position = new Vector3(c.transform.position.x + 2f, 3f, 0);
            target.AddComponent<CircleCollider2D>().isTrigger = true;
            EngineLoop.Step();

            // A one-frame press of C enters cursor mode, which must select the target's collider
            // as the snap target.
            Input.SetKey(KeyCode.C, true);
            EngineLoop.Step();
            Input.SetKey(KeyCode.C, false);
            Assert.True(PlayerCursor.active);
            Assert.Same(target.GetComponent<Collider2D>(), remote.selectedCollider);
            // After one second the cursor should have eased onto the target. Its position must lie
            // within two pixels of the target's world position projected to the screen.
            EngineLoop.RunSeconds(1f);
            Vector3 onScreen = CameraController.instance.camera.WorldToScreenPoint(target.transform.position);
            Assert.True(Vector2.Distance(PlayerCursor.position, onScreen) < 2f);
            Assert.False(PlayerCursor.dotted);
            Assert.True(c.caldazaRenderer.sharedMaterial.color.a < 0.5f, "the character fades while the cursor shows");

            // In cursor mode the walk keys no longer move the character.
            float x = c.transform.position.x;
            // Walking is tried again from the recorded x. Twenty frames of right arrow must leave
            // x unchanged to two decimals.
            Input.SetKey(KeyCode.RightArrow, true);
            EngineLoop.RunFrames(20);
            Input.SetKey(KeyCode.RightArrow, false);
            Assert.Equal(x, c.transform.position.x, 2);
        }

        // A PlayerCursorTarget in local mode without a target puts the cursor at its offset from the collider.
        [Fact]
        public void AppleTVCursorSnapsToTheLocalOffsetOfACursorTarget()
        {
            CALDAZACharacterController c;
            UseRemote(out c);
            // The GAME screen is shown straight away here, so the remote is live before the target
            // exists.
            CanvasSwitcher.instance.showScreen(CanvasSwitcher.GAME);
            var target = new GameObject("Tap Target") { layer = LayerMask.NameToLayer("TouchColliders") };
            target.transform.position = new Vector3(c.transform.position.x + 2f, 3f, 0);
            target.AddComponent<CircleCollider2D>().isTrigger = true;
            // With localTransform set and offset (0, -1), the snap point is one unit below the
            // target's centre. That is why the expected screen point uses position + Vector3.down.
            var snap = target.AddComponent<PlayerCursorTarget>();
            snap.localTransform = true;
            snap.offset = new Vector2(0, -1);
            EngineLoop.RunFrames(3);

            Input.SetKey(KeyCode.C, true);
            EngineLoop.Step();
            Input.SetKey(KeyCode.C, false);
            EngineLoop.RunSeconds(1f);
            Vector3 onScreen = CameraController.instance.camera.WorldToScreenPoint(target.transform.position + Vector3.down);
            Assert.True(Vector2.Distance(PlayerCursor.position, onScreen) < 2f);
        }
    }
}
