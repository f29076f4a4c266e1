/*
 * Spawns the MainCharacter prefab with Hero.Spawn and checks what its animation controller shows
 * and plays. That covers walk, jump and idle states, facing, random and requested idles, edge
 * balancing, the piss trigger, renderer rotation easing and the ground shadow. Hero.InState looks
 * up the animator state by name, and each sound is checked through its AudioSource's isPlaying.
 * Some tests set simulate to false so that Teleport or a set rotation holds without physics moving
 * the body.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J15: character animation, idles, shadow and sounds, on the MainCharacter prefab.
    public class CharacterTests : GameTest
    {
        [Fact]
        public void WalkJumpAndStandingStillDriveAnimatorFlipSoundAndRandomIdle()
        {
            var c = Hero.Spawn();
            var anim = c.caldazaAnimationController;

            Hero.Walk(c, -1, 30);
            Assert.True(c.transform.position.x < -0.5f);
            // horizontalSpeed is positive while walking left, so it carries the speed's size, not
            // its direction; FlipX gives the direction.
            Assert.True(anim.animator.GetInteger("horizontalSpeed") > 0);
            Assert.True(Hero.InState(c, "walk"));
            Assert.True(anim.skeletonAnimator.skeleton.FlipX);

            c.Jump();
            // Three frames are enough for the jump state and its sound to start.
            EngineLoop.RunFrames(3);
            Assert.True(Hero.InState(c, "jump"));
            Assert.True(anim.jumpAudioSource.GetComponent<AudioSource>().isPlaying);

            EngineLoop.RunSeconds(1.5f);
            // After 1.5 s the character has landed and is idle.
            Assert.True(c.collisionState.below);
            Assert.True(Hero.InState(c, "idle"));
            Assert.True(anim.skeletonAnimator.skeleton.FlipX, "keeps facing the last walk direction");

            EngineLoop.RunSeconds(3f);
            Assert.True(Hero.InState(c, "idle"), "no idle before 4 s standing still");
            EngineLoop.RunSeconds(1.5f);
            // The random idle is one of sit, sniff or howl.
            Assert.True(Hero.InState(c, "sit") || Hero.InState(c, "sniff") || Hero.InState(c, "howl"));
        }

        [Fact]
        public void IdleAndWakeUpStatesPlayTheirSounds()
        {
            var c = Hero.Spawn();
            var anim = c.caldazaAnimationController;

            // A requested idle is used up: after two frames the state is howl and idleType is back
            // to DEFAULT.
            anim.Idle(IDLE_TYPE.HOWL);
            EngineLoop.RunFrames(2);
            Assert.True(Hero.InState(c, "howl"));
            Assert.True(anim.howlAudioSource.GetComponent<AudioSource>().isPlaying);
            Assert.Equal(IDLE_TYPE.DEFAULT, anim.idleType);

            // Waits 2.5 s for the howl to finish before asking for a sniff.
            EngineLoop.RunSeconds(2.5f);
            anim.Idle(IDLE_TYPE.SNIFF);
            EngineLoop.RunFrames(2);
            Assert.True(Hero.InState(c, "sniff"));
            Assert.True(anim.sniffingAudioSource.GetComponent<AudioSource>().isPlaying);

            // cinematic is set before WakeUp and is cleared once the wake-up ends in idle.
            anim.cinematic = true;
            anim.WakeUp();
            EngineLoop.RunFrames(2);
            Assert.True(Hero.InState(c, "wake up"));
            Assert.True(anim.wakeUpAudioSource.GetComponent<AudioSource>().isPlaying);
            EngineLoop.RunSeconds(1.5f);
            Assert.True(Hero.InState(c, "idle"));
            Assert.False(anim.cinematic);
        }

        [Fact]
        public void OnAnEdgeTheCharacterBalancesFacesInwardAndGetsNoRandomIdle()
        {
            // At x 20.15 the character stands on a ledge where only the left-side flag is set.
            var c = Hero.Spawn(20.15f);
            EngineLoop.RunSeconds(0.5f);
            var anim = c.caldazaAnimationController;

            Assert.True(c.collisionState.below);
            Assert.True(c.collisionState.standindOnLeftSide && !c.collisionState.standindOnRightSide);
            Assert.True(anim.animator.GetBool("standingOnEdgeLeft"));
            Assert.True(Hero.InState(c, "edge"));
            Assert.True(anim.edgeAudioSource.GetComponent<AudioSource>().isPlaying);
            Assert.False(anim.skeletonAnimator.skeleton.FlipX, "faces +x, away from the drop on its left foot");

            // Five seconds is longer than the 4 s wait for a random idle, yet idleType stays
            // DEFAULT and the state stays edge.
            EngineLoop.RunSeconds(5f);
            Assert.Equal(IDLE_TYPE.DEFAULT, anim.idleType);
            Assert.True(Hero.InState(c, "edge"));
        }

        [Fact]
        public void PissTriggerPlaysPissOnlyForAStandingCharacter()
        {
            var c = Hero.Spawn();
            var anim = c.caldazaAnimationController;

            var zone = new GameObject("Piss Zone").AddComponent<PissTrigger>();
            // A null collider and a collider with no character on it are both ignored, so idleType
            // stays DEFAULT.
            zone.Piss(null);
            var noBody = new GameObject("No body").AddComponent<CircleCollider2D>();
            noBody.isTrigger = true;
            zone.Piss(noBody);
            Assert.Equal(IDLE_TYPE.DEFAULT, anim.idleType);

            // While walking the request is dropped; standing still it plays at once.
            c.MoveHorizontal(1);
            // Asked while moving, the request is dropped and not queued: a second of standing
            // afterwards still shows no piss.
            zone.Piss(c.GetComponent<BoxCollider2D>());
            Hero.Walk(c, 1, 10);
            Assert.False(Hero.InState(c, "piss"));
            EngineLoop.RunSeconds(1f);
            Assert.False(Hero.InState(c, "piss"));

            zone.Piss(c.GetComponent<BoxCollider2D>());
            // Standing still, the request sets idleType at once; the state changes within two
            // frames and idleType resets.
            Assert.Equal(IDLE_TYPE.PISS, anim.idleType);
            EngineLoop.RunFrames(2);
            Assert.True(Hero.InState(c, "piss"));
            Assert.Equal(IDLE_TYPE.DEFAULT, anim.idleType);
        }

        [Fact]
        public void RendererRotationEasesTowardTheBodyRotation()
        {
            var c = Hero.Spawn();
            // Simulation is off so the body's rotation stays at 30 degrees.
            c.simulate = false;
            c.rigidBody2D.rotation = 30f;
            EngineLoop.Step();
            float first = c.caldazaRenderer.transform.eulerAngles.z;
            // One step moves the renderer only 3 to 8 of the 30 degrees, so it eases instead of
            // snapping.
            Assert.InRange(first, 3f, 8f);
            EngineLoop.RunSeconds(1f);
            // Within a second the renderer has caught up to 30.
            Assert.Equal(30f, c.caldazaRenderer.transform.eulerAngles.z, 1);
        }

        [Fact]
        public void ShadowShrinksWithHeightAndHidesWithNoGroundBelow()
        {
            var c = Hero.Spawn();
            var shadow = c.GetComponentInChildren<CALDAZAShadowCaster>().GetComponentInChildren<SpriteRenderer>();
            Assert.True(shadow.enabled);
            // Simulation is off so the teleported height of 0.25 holds.
            c.simulate = false;
            c.Teleport(new Vector3(0, 0.25f, 0));
            EngineLoop.Step();
            // At height 0.25 the shadow's scale and alpha are both 0.75, and it stays at ground
            // level, y 0.
            Assert.Equal(0.75f, shadow.transform.localScale.x, 3);
            Assert.Equal(0.75f, shadow.color.a, 3);
            Assert.Equal(0f, shadow.transform.position.y, 3);

            c.Teleport(new Vector3(0, 2f, 0));
            EngineLoop.Step();
            // At height 2 the shadow is switched off.
            Assert.False(shadow.enabled);
        }
    }
}
