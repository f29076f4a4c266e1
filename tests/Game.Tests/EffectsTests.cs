/*
 * Exercises the designer-facing effect components one at a time on bare GameObjects. These cover
 * scale, visibility, wiggle and wobble triggers, animation playback and parameter triggers, color
 * states, particle triggers and controllers, and a viewport mover. The Inactive helper lets fields
 * be filled before activation runs each component's start-up code. MakeAnimator supplies an
 * animator whose controller knows a looping Idle state and a two-second looping Walk state. Each
 * test calls the effect's public methods, steps EngineLoop, then reads transforms, colors,
 * animator state or particle counts.
 */
using System.Collections.Generic;
using SVGImporter;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J36: designer-triggered effects (scale, fade, wiggle, animations, particles).
    public class EffectsTests : GameTest
    {
        /// <summary>
        /// Returns the component with its object still inactive; the caller activates it after
        /// setting fields.
        /// </summary>
        static T Inactive<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void ScaleTriggerGrowsAndShrinksItsTargetOverTheDuration()
        {
            var target = new GameObject("Target").transform;
            var scale = Inactive<ScaleTrigger>("Scale");
            scale.target = target;
            // scaleOnAwake false leaves the target at scale one until Grow is called.
            scale.scaleOnAwake = false;
            scale.easing = AnimationCurve.Linear(0, 0, 1, 1);
            scale.gameObject.SetActive(true);
            Assert.Equal(Vector3.one, target.localScale);

            scale.Grow();
            // With the linear curve, half of the one-second growth gives x about 1.5, while z
            // stays 1.
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(target.localScale.x, 1.4f, 1.6f);
            Assert.Equal(1f, target.localScale.z);
            // A second Grow mid-way does not delay the end: 0.6 s more finishes exactly at (2, 2,
            // 1).
            scale.Grow();
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(new Vector3(2, 2, 1), target.localScale);

            scale.Shrink();
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(Vector3.one, target.localScale);
        }

        [Fact]
        public void VisibilityTriggerFadesAlphaTogglesRootAndBlockingCollider()
        {
            var root = new GameObject("Root");
            var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            var visibility = Inactive<VisibilityTrigger>("Visibility");
            visibility.visibleOnAwake = false;
            visibility.easing = AnimationCurve.Linear(0, 0, 1, 1);
            visibility.target = new VisibilityTriggerTarget { root = root, spritesRenderers = new[] { sprite } };
            visibility.blockingCollider = new GameObject("Wall").AddComponent<BoxCollider2D>();
            visibility.gameObject.SetActive(true);
            EngineLoop.Step();
            Assert.False(root.activeSelf);
            Assert.Equal(0f, sprite.color.a);
            Assert.False(visibility.blockingCollider.enabled);

            // The blocking collider switches at once on Show and Hide, while the root and the
            // alpha follow the fade.
            visibility.Show();
            Assert.True(visibility.blockingCollider.enabled);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(root.activeSelf);
            Assert.InRange(sprite.color.a, 0.4f, 0.6f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(1f, sprite.color.a);

            visibility.Hide();
            Assert.False(visibility.blockingCollider.enabled);
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(0f, sprite.color.a);
            Assert.False(root.activeSelf);

            // ForceShow and ForceHide apply the end state at once, without stepping the loop.
            visibility.ForceShow();
            Assert.Equal(1f, sprite.color.a);
            Assert.True(root.activeSelf);
            visibility.ForceHide();
            Assert.Equal(0f, sprite.color.a);
            Assert.False(root.activeSelf);
        }

        [Fact]
        public void WiggleTurnsFromItsStartAngleEachTime()
        {
            var wiggle = Inactive<WiggleTrigger>("Wiggle");
            // Starting from 10 degrees, each wiggle settles at 55. The loop runs twice to show
            // that a second wiggle again turns from the start angle, not from 55.
            wiggle.transform.rotation = Quaternion.Euler(0, 0, 10);
            wiggle.gameObject.SetActive(true);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(10f, wiggle.transform.eulerAngles.z, 3);

            for (int i = 0; i < 2; i++)
            {
                wiggle.Wiggle();
                EngineLoop.RunSeconds(0.6f);
                Assert.Equal(55f, wiggle.transform.eulerAngles.z, 3);
            }
        }

        // A finger on a world object in the host's level: the camera's CameraRaycast finds it and it wobbles.
        [Fact]
        public void WobbleOnTapTurnsTheTappedObjectInALevel()
        {
            Flow.Play(0);
            var sign = new GameObject("Sign");
            sign.transform.position = new Vector3(3, 2, 0);
            sign.AddComponent<BoxCollider2D>();
            sign.AddComponent<WobbleOnTapEffect>();
            // The tap point is the sign's screen position through the main camera, held for 0.3 s
            // before release.
            Vector2 at = Camera.main.WorldToScreenPoint(sign.transform.position);
            UnityEngine.EventSystems.PointerSimulator.PointerDown(at);
            EngineLoop.RunSeconds(0.3f);
            UnityEngine.EventSystems.PointerSimulator.PointerUp(at);
            Assert.InRange(sign.transform.eulerAngles.z, 1f, 45f);
        }

        static Animator MakeAnimator()
        {
            // Idle is the default looping state and Walk lasts two seconds, matching the clip that
            // PlayAnimation names.
            var controller = new RuntimeAnimatorController { defaultState = "Idle" };
            controller.states.Add(new AnimatorStateDefinition { name = "Idle", loop = true });
            controller.states.Add(new AnimatorStateDefinition { name = "Walk", length = 2f, loop = true });
            var animator = new GameObject("Animated").AddComponent<Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        [Fact]
        public void PlayAnimationPlaysItsClipAfterTheDelayAndSeekAndStopFreezesIt()
        {
            var animator = MakeAnimator();
            var play = Inactive<PlayAnimation>("Play");
            play.target = animator;
            play.animationClip = new AnimationClip { name = "Walk", length = 2f };
            play.playDelay = 0.5f;
            play.speed = 2f;
            // Nothing plays during the 0.5 s delay. Walk then begins at awakeOffset 1 of its 2
            // seconds, which is normalized 0.5. At speed 2 the extra 0.1 s adds about 0.1, inside
            // the checked range.
            play.awakeOffset = 1f;
            play.gameObject.SetActive(true);

            EngineLoop.RunSeconds(0.4f);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            EngineLoop.RunSeconds(0.2f);
            var info = animator.GetCurrentAnimatorStateInfo(0);
            Assert.True(info.IsName("Walk"));
            Assert.InRange(info.normalizedTime, 0.5f, 0.7f);
            Assert.Equal(2f, animator.speed);

            // SeekAndStop freezes the animator by setting its speed to 0 and leaves it in Walk.
            play.SeekAndStop(0f);
            EngineLoop.Step();
            Assert.Equal(0f, animator.speed);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        }

        [Fact]
        public void AnimatorTriggerAndColorStatesSetTheirValues()
        {
            var animator = MakeAnimator();
            var trigger = new GameObject("Trigger").AddComponent<AnimatorTrigger>();
            trigger.target = animator;
            // valueName picks the animator parameter that SetBool and SetFloat write.
            trigger.valueName = "open";
            trigger.SetBool(true);
            Assert.True(animator.GetBool("open"));
            trigger.valueName = "speed";
            trigger.SetFloat(0.5f);
            Assert.Equal(0.5f, animator.GetFloat("speed"));

            var go = new GameObject("Colors");
            go.SetActive(false);
            var svg = go.AddComponent<VrSVGRenderer>();
            var states = go.AddComponent<ColorStates>();
            states.colors = new List<Color> { Color.red, Color.green };
            go.SetActive(true);
            Assert.Equal(Color.red, svg.color);
            states.SetColorState(1);
            Assert.Equal(Color.green, svg.color);
            // An index past the end of colors leaves the current color in place.
            states.SetColorState(5);
            Assert.Equal(Color.green, svg.color);
        }

        [Fact]
        public void KufrCrossFadesOnceOnFirstEntryAndMovementEmitsParticles()
        {
            var animator = MakeAnimator();
            var zone = Inactive<KufrTrigger>("Kufr");
            zone.animator = animator;
            zone.clip = new AnimationClip { name = "Walk" };
            zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            zone.gameObject.SetActive(true);
            var dog = new GameObject("Dog");
            // The dog starts at x 10, outside the zone, and its half second at rest emits nothing.
            dog.transform.position = new Vector3(10, 0, 0);
            dog.AddComponent<Rigidbody2D>().isKinematic = true;
            dog.AddComponent<BoxCollider2D>();
            var dust = dog.AddComponent<ParticleSystem>();
            var emit = dog.AddComponent<EmitParticlesOnMovement>();
            emit.pSystem = dust;
            emit.rate = 3;
            EngineLoop.RunSeconds(0.5f);
            Assert.Equal(0, dust.particleCount);
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));

            // Twelve one-unit steps left move both the transform and the kinematic body through
            // the zone at the origin. Entering the zone cross-fades the animator to Walk, and at
            // rate 3 the movement is expected to emit 6 particles.
            for (int i = 0; i < 12; i++)
            {
                dog.transform.position += new Vector3(-1, 0, 0);
                dog.GetComponent<Rigidbody2D>().position = dog.transform.position;
                EngineLoop.Step();
            }
            Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
            Assert.Equal(6, dust.particleCount);
        }

        [Fact]
        public void ParticleTriggerPlaysOnlyItsNamedSystemAndControllerSwitchesEmission()
        {
            var smoke = new GameObject("Smoke").AddComponent<ParticleSystem>();
            smoke.playOnAwake = false;
            smoke.Stop();
            var trigger = new GameObject("Trigger").AddComponent<ParticleTrigger>();
            trigger.particleName = "smoke";
            trigger.particleSystem = smoke;
            // Only a name equal to particleName plays the system.
            trigger.PlayParticles("sparks");
            Assert.False(smoke.isPlaying);
            trigger.PlayParticles("smoke");
            Assert.True(smoke.isPlaying);

            smoke.startLifetime = 3f;
            var controller = Inactive<ParticlesController>("Controller");
            controller.particleSystems = new List<ParticleSystem> { smoke, null };
            // deactivateOnAwake turns emission off at activation, and playbackSpeed 2 is applied
            // at the same time.
            controller.deactivateOnAwake = true;
            controller.playbackSpeed = 2f;
            controller.gameObject.SetActive(true);
            Assert.False(smoke.enableEmission);
            Assert.Equal(2f, smoke.playbackSpeed);

            controller.Activate();
            Assert.True(smoke.enableEmission);
            // With the lifetime of 3 set before activation, 0.5 is expected to give 2. At 0.5 with
            // maxPlaybackSpeed 3, the speed is expected to be 2.
            controller.SetLifeTimePercent(0.5f);
            Assert.Equal(2f, smoke.startLifetime);
            controller.maxPlaybackSpeed = 3f;
            controller.SetSpeedPercent(0.5f);
            Assert.Equal(2f, smoke.playbackSpeed);

            // An unassigned entry ahead of the system keeps the recorded lifetimes in step.
            var second = Inactive<ParticlesController>("Second");
            second.particleSystems = new List<ParticleSystem> { null, smoke };
            second.gameObject.SetActive(true);
            second.SetLifeTimePercent(0.5f);
            Assert.Equal(1.5f, smoke.startLifetime);
        }

        [Fact]
        public void MoveToViewportPositionSlidesToTheScreenPointThenReports()
        {
            // T2.Camera provides the camera that maps the viewport point; under it, (0.5, 1) lands
            // at world (0, 5).
            T2.Camera();
            var move = Inactive<MoveToViewportPosition>("Coin");
            move.position = new Vector2(0.5f, 1f);
            move.gameObject.SetActive(true);
            var done = 0;
            move.onComplete.AddListener(() => done++);

            // Partway through, y is between 1.5 and 3.5. After about 1.1 s the coin sits exactly
            // at (0, 5) and onComplete has fired once.
            move.Play();
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(move.transform.position.y, 1.5f, 3.5f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(0f, move.transform.position.x, 3);
            Assert.Equal(5f, move.transform.position.y, 3);
            Assert.Equal(1, done);
        }
    }
}
