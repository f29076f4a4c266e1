/*
 * Exercises the game's audio components by putting each AudioSource on an inactive GameObject
 * through the Clip and Source helpers, adding and configuring the component under test, activating
 * the object and then advancing simulated time with EngineLoop. Most assertions read only the
 * source's volume, pitch, clip and isPlaying, so the tests pin down observable timing and fading
 * rather than how the components schedule it. The tests cover the ambient controller's fade-in and
 * its cross-fades through triggers, shuffled and timed one-shot playback, back-to-back loops,
 * volume that follows movement or rotation, and delayed playback with pausing on mute.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J37: ambient and object audio.
    public class AudioTests : GameTest
    {
        /// <summary>
        /// Only name and length are set; tests identify the playing clip by its name, and length
        /// matters where playback is timed, as with the 0.5 s clips of the multi-loop test.
        /// </summary>
        static AudioClip Clip(string name, float length = 1f)
        {
            return new AudioClip { name = name, length = length };
        }

        /// <summary>
        /// playOnAwake is off so nothing sounds until the component under test starts the source,
        /// and the clip is named after the object; one-shot tests pass loop false.
        /// </summary>
        static AudioSource Source(string name, bool loop = true)
        {
            var go = new GameObject(name);
            // The object stays inactive so components can be added and configured, for example a
            // fadeoutCurve or audioClips, before activation runs their start-up code.
            go.SetActive(false);
            var source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = loop;
            source.clip = Clip(name);
            return source;
        }

        /// <summary>
        /// The linear curve maps fade progress straight to volume: about 0.5 after 1 s and exactly
        /// 1 after 2.1 s, which fits a fade of about two seconds, and the same holds for each later
        /// cross-fade.
        /// </summary>
        [Fact]
        public void AmbientFadesInThenCrossFadesToACustomAmbientAndBack()
        {
            var main = Source("default");
            var controller = main.gameObject.AddComponent<AudioAmbientController>();
            controller.fadeoutCurve = AnimationCurve.Linear(0, 0, 1, 1);
            main.gameObject.SetActive(true);
            var cave = Source("cave");
            var trigger = cave.gameObject.AddComponent<AudioAmbientTrigger>();
            cave.gameObject.SetActive(true);
            // Activating the controller's object registers it as the static instance that the
            // triggers use.
            Assert.Same(controller, AudioAmbientController.instance);

            EngineLoop.RunSeconds(1f);
            Assert.InRange(main.volume, 0.45f, 0.55f);
            Assert.True(main.isPlaying);
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(1f, main.volume);

            trigger.ActivateCustomAmbient();
            EngineLoop.RunSeconds(1f);
            Assert.InRange(cave.volume, 0.45f, 0.55f);
            // In the middle of a cross-fade the two volumes mirror each other, so they sum to 1
            // (about 0.5 plus 0.5 here).
            Assert.InRange(main.volume + cave.volume, 0.99f, 1.01f);
            Assert.True(cave.isPlaying);
            EngineLoop.RunSeconds(1.1f);
            Assert.Equal(1f, cave.volume);
            // Once the cross-fade ends, the default ambient must be stopped, not just left playing
            // at zero volume.
            Assert.Equal(0f, main.volume);
            Assert.False(main.isPlaying);

            // Returning to the default runs the reverse cross-fade over the same two seconds and
            // stops the custom source.
            trigger.DeactivateToDefaultAmbient();
            EngineLoop.RunSeconds(2.1f);
            Assert.Equal(1f, main.volume);
            Assert.True(main.isPlaying);
            Assert.False(cave.isPlaying);
        }

        /// <summary>
        /// The cave starts 0.5 s into the default's fade-in and the wind starts 1 s into the cave's
        /// cross-fade; after 2.1 s more only the wind may be playing, at full volume.
        /// </summary>
        [Fact]
        public void AmbientsActivatedDuringTheFadeInAndACrossFadeLeaveOnlyTheLastPlaying()
        {
            var main = Source("default");
            main.gameObject.AddComponent<AudioAmbientController>().fadeoutCurve = AnimationCurve.Linear(0, 0, 1, 1);
            main.gameObject.SetActive(true);
            var cave = Source("cave");
            var caveTrigger = cave.gameObject.AddComponent<AudioAmbientTrigger>();
            cave.gameObject.SetActive(true);
            var wind = Source("wind");
            var windTrigger = wind.gameObject.AddComponent<AudioAmbientTrigger>();
            wind.gameObject.SetActive(true);

            EngineLoop.RunSeconds(0.5f);
            caveTrigger.ActivateCustomAmbient();
            EngineLoop.RunSeconds(1f);
            windTrigger.ActivateCustomAmbient();
            EngineLoop.RunSeconds(2.1f);
            Assert.Equal(1f, wind.volume);
            Assert.False(main.isPlaying);
            Assert.False(cave.isPlaying);
        }

        [Fact]
        public void PlayRandomPlaysEveryClipOncePerRoundWithoutRepeatingAcrossRounds()
        {
            // The fixed seed makes the shuffle order repeat on every run, so a failure can be
            // reproduced.
            Random.InitState(7);
            var source = Source("random", false);
            var player = source.gameObject.AddComponent<AudioPlayRandom>();
            var clips = new[] { Clip("a"), Clip("b"), Clip("c") };
            player.audioClips = new List<AudioClip>(clips);
            source.gameObject.SetActive(true);

            var played = new List<AudioClip>();
            for (int i = 0; i < 30; i++)
            {
                player.PlayRandom();
                Assert.True(source.isPlaying);
                played.Add(source.clip);
            }

            // Thirty plays make ten rounds of three, and each window (plays 0 to 2, 3 to 5, and so
            // on) must hold all three distinct clips.
            for (int round = 0; round < 10; round++)
                Assert.Equal(3, played.Skip(round * 3).Take(3).Distinct().Count());
            // Neighbours must differ across round boundaries too, for example play 2 against play
            // 3, so a new shuffle may not start with the clip that ended the last one.
            for (int i = 1; i < played.Count; i++)
                Assert.NotSame(played[i - 1], played[i]);
        }

        [Fact]
        public void RandomTimerPlaysAClipBetweenMinAndMaxTime()
        {
            // Source gives the clip the name "timer", so reading "a" later proves that the player
            // assigned its own clip.
            var source = Source("timer", false);
            var player = source.gameObject.AddComponent<AudioPlayRandom>();
            player.audioClips = new List<AudioClip> { Clip("a", 0.1f) };
            player.useRandomTime = true;
            player.minTime = 1f;
            player.maxTime = 2f;
            source.gameObject.SetActive(true);

            // With minTime 1, nothing may play before 0.95 s; by 2.05 s the 2 s maxTime has
            // passed.
            EngineLoop.RunSeconds(0.95f);
            Assert.False(source.isPlaying);
            EngineLoop.RunSeconds(1.1f);
            // The check reads the clip name rather than isPlaying because the 0.1 s clip may
            // already have finished by then.
            Assert.Equal("a", source.clip.name);
        }

        [Fact]
        public void MultiLoopPlaysShuffledClipsBackToBackUntilStopped()
        {
            var source = Source("loop", false);
            var loop = source.gameObject.AddComponent<AudioPlayMultiLoop>();
            loop.audioClips = new List<AudioClip> { Clip("a", 0.5f), Clip("b", 0.5f), Clip("c", 0.5f) };
            source.gameObject.SetActive(true);

            // Each pass steps one frame so playback has begun, records the clip, then waits the
            // 0.5 s clip length so the next clip takes over.
            loop.StartLoop();
            var pass = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Step();
                Assert.True(source.isPlaying);
                pass.Add(source.clip.name);
                EngineLoop.RunSeconds(0.5f);
            }
            // Sorting the names makes the check hold for any shuffle order while still requiring
            // each clip exactly once in the first pass.
            Assert.Equal(new[] { "a", "b", "c" }, pass.OrderBy(n => n));
            // After a full pass the loop goes on with another clip instead of stopping.
            EngineLoop.Step();
            Assert.True(source.isPlaying);

            // StopLoop must silence the source at once, and nothing may restart it a second later.
            loop.StopLoop();
            Assert.False(source.isPlaying);
            EngineLoop.RunSeconds(1f);
            Assert.False(source.isPlaying);
        }

        [Fact]
        public void MovingSourceVolumeAndPitchFollowSpeed()
        {
            // Volume starts at 0, and two frames without movement must leave it there.
            var source = Source("cart");
            source.volume = 0;
            source.gameObject.AddComponent<AudioSourceMoving>();
            source.gameObject.SetActive(true);
            EngineLoop.RunFrames(2);
            Assert.Equal(0f, source.volume);

            // The source moves 2/60 units per step, 2 units over the 60 steps, which must drive
            // volume to about 1 with pitch equal to volume to four decimals.
            for (int i = 0; i < 60; i++)
            {
                source.transform.position += new Vector3(2f / 60f, 0, 0);
                EngineLoop.Step();
            }
            Assert.InRange(source.volume, 0.99f, 1f);
            Assert.Equal(source.volume, source.pitch, 4);
            Assert.True(source.isPlaying);

            // After a second at rest the volume must fall back to near 0, with pitch still
            // matching it.
            EngineLoop.RunSeconds(1f);
            Assert.InRange(source.volume, 0f, 0.01f);
            Assert.Equal(source.volume, source.pitch, 4);
        }

        [Fact]
        public void RotatingSourceVolumeFollowsAngularSpeed()
        {
            // The source turns 1 degree about z per step for 60 steps, and fadeout is set to 10
            // before activation.
            var source = Source("wheel");
            source.volume = 0;
            var rotating = source.gameObject.AddComponent<AudioSourceRotating>();
            rotating.fadeout = 10f;
            source.gameObject.SetActive(true);

            for (int i = 0; i < 60; i++)
            {
                source.transform.rotation = Quaternion.Euler(0, 0, i * 1f);
                EngineLoop.Step();
            }
            Assert.InRange(source.volume, 0.99f, 1f);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void AudioPlaysAfterItsDelayAndMutedSourcesPause()
        {
            // Activation must move the source to z = -5 while keeping x and y, which the position
            // check asserts.
            var source = Source("delayed", false);
            source.transform.position = new Vector3(1, 2, 0);
            var audio = source.gameObject.AddComponent<Audio>();
            source.gameObject.SetActive(true);
            Assert.Equal(new Vector3(1, 2, -5), source.transform.position);

            // With a 0.5 s delay the source is still silent at 0.4 s and playing by 0.6 s.
            audio.PlayDelayed(0.5f);
            EngineLoop.RunSeconds(0.4f);
            Assert.False(source.isPlaying);
            EngineLoop.RunSeconds(0.2f);
            Assert.True(source.isPlaying);

            // CheckMuted pauses a source whose volume is 0 and resumes it once the volume is
            // non-zero again.
            source.volume = 0;
            Audio.CheckMuted(source);
            Assert.False(source.isPlaying);
            source.volume = 0.5f;
            Audio.CheckMuted(source);
            Assert.True(source.isPlaying);
        }
    }
}
