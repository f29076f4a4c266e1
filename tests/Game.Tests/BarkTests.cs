/*
 * Drives barks at the player in a loaded level and checks what they do to the camera, the
 * BarkEffect and the character, advancing time with EngineLoop. Barks arrive through a
 * BarkTrigger, through the static barkDelegate called directly, or through a Cutscene, and the
 * tests watch the pulse tween, the deformed view, the bark animation, the character's state,
 * facing and input, and the raycaster being switched off and back on. The second test also covers
 * a bark dropped while a pulse plays, the effect-free bark that only raises its event, and
 * unsubscribing when BarkEffect is disabled.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J16: barking at objects (BarkTrigger's delegates -> BarkEffect -> CameraController.BarkEffect -> the character's bark state).
    public class BarkTests : GameTest
    {
        // A loaded level (T6's LevelScene) whose camera carries the 2D touch raycaster.
        static CameraController Level(out CALDAZACharacterController c)
        {
            var scene = LevelScene.Load();
            // The camera holds this raycaster so the tests can see it disabled during a bark and
            // enabled again once the bark is over.
            scene.camera.raycaster = scene.camera.gameObject.AddComponent<UnityEngine.EventSystems.Physics2DRaycaster>();
            c = scene.player;
            return scene.camera;
        }

        [Fact]
        public void BarkPulsesTheViewPlaysTheBarkFacingTheTargetAndSuspendsInput()
        {
            CALDAZACharacterController c;
            var camera = Level(out c);
            var effect = c.GetComponentInChildren<BarkEffect>();
            int barks = 0;
            effect.onBark.AddListener(() => barks++);
            var target = new GameObject("Cat").AddComponent<BarkTrigger>();
            // The target sits at x = -3, so facing it is seen as a flipped skeleton (FlipX true).
            target.transform.position = new Vector3(-3, 0, 0);

            target.Bark();
            Assert.Equal(1, barks);
            Assert.True(camera.barkEffectTween.isPlaying);
            // A few frames pass so the animator and the character's state machine can enter the
            // bark before they are checked.
            EngineLoop.RunFrames(3);
            Assert.True(effect.barkEffectAnimation.GetCurrentAnimatorStateInfo(0).IsName("Bark"));
            Assert.True(Hero.InState(c, "bark"));
            Assert.True(c.caldazaAnimationController.skeletonAnimator.skeleton.FlipX);
            Assert.False(c.inputControled);
            Assert.False(camera.raycaster.enabled);
            Assert.True(camera.deformViewController.progress > 0f);

            // After 1.5 s the pulse has ended, and the character must be idle again with input,
            // raycasting and non-cinematic mode restored.
            EngineLoop.RunSeconds(1.5f);
            Assert.False(camera.barkEffectTween.isPlaying);
            Assert.True(Hero.InState(c, "idle"));
            Assert.True(c.inputControled);
            Assert.True(camera.raycaster.enabled);
            Assert.False(c.caldazaAnimationController.cinematic);
        }

        [Fact]
        public void BarkDuringThePulseIsDroppedBarkWithoutEffectOnlyRaisesItsEventAndCutscenesBarkToo()
        {
            CALDAZACharacterController c;
            var camera = Level(out c);
            var effect = c.GetComponentInChildren<BarkEffect>();
            int plain = 0;
            effect.onBarkWithoutEffect.AddListener(() => plain++);

            // An effect-free bark raises only onBarkWithoutEffect: no pulse starts and the
            // character stays idle.
            new GameObject("Tap").AddComponent<BarkTrigger>().BarkWithoutEffect();
            EngineLoop.RunFrames(3);
            Assert.Equal(1, plain);
            Assert.False(camera.barkEffectTween.isPlaying);
            Assert.True(Hero.InState(c, "idle"));

            // Calling the static delegate with null barks just as a trigger would, starting a
            // pulse and putting the character into its bark state.
            BarkTrigger.barkDelegate(null);
            EngineLoop.RunFrames(3);
            Assert.True(Hero.InState(c, "bark"));
            // cinematic is cleared first, so a bark that did reach the character during the pulse
            // would show up by setting it again.
            c.caldazaAnimationController.cinematic = false;
            BarkTrigger.barkDelegate(null);
            EngineLoop.Step();
            Assert.False(c.caldazaAnimationController.cinematic, "a bark while the pulse plays does not reach the character");

            // A cutscene barks through the character's BarkEffect.
            int barks = 0;
            effect.onBark.AddListener(() => barks++);
            var cutscene = new GameObject("Cutscene").AddComponent<Cutscene>();
            cutscene.character = c;
            cutscene.BarkCharacter();
            Assert.Equal(1, barks);

            // A disabled BarkEffect no longer listens.
            effect.enabled = false;
            // The delegate becomes null once the disabled effect unsubscribes, so BarkEffect was
            // its only listener here.
            Assert.Null(BarkTrigger.barkDelegate);
        }
    }
}
