/*
 * Builds each decoration component on a bare GameObject and steps the engine loop to check its
 * motion. The components are eye tracking and blinking, levitation, swaying, cloud puffs, UV
 * scrolling, procedural terrain decoration and sparks. A hero or a terrain path is added only
 * where the component needs one. Most tests create the object inactive, fill its fields and only
 * then activate it, so the component's start-up code already sees those fields. Timing checks use
 * ranges or a few decimals of tolerance.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J35: ambient decoration animation.
    public class DecorationTests : GameTest
    {
        [Fact]
        public void EyePupilTracksThePlayerAndTheEyeBlinks()
        {
            // The eye needs a spawned hero to look at; with the hero to its right at x 1.5, the
            // pupil is expected at local x 0.125, y 0.
            var player = Hero.Spawn().transform;
            player.position = new Vector3(1.5f, 0, 0);

            var go = new GameObject("Eye");
            go.SetActive(false);
            var eye = go.AddComponent<EyeController>();
            eye.eyeGraphics = LevelScene.Child(go.transform, "eye", Vector3.zero).transform;
            eye.blinkGraphics = LevelScene.Child(go.transform, "blink", Vector3.zero).transform;
            eye.pupilGraphics = LevelScene.Child(go.transform, "pupil", Vector3.zero).transform;
            go.SetActive(true);
            EngineLoop.RunFrames(2);

            Assert.Equal(0.125f, eye.pupilGraphics.localPosition.x, 3);
            Assert.Equal(0f, eye.pupilGraphics.localPosition.y, 3);
            Assert.True(eye.eyeGraphics.gameObject.activeSelf);
            Assert.False(eye.blinkGraphics.gameObject.activeSelf);

            // With the hero ten units straight below, the pupil is expected to drop to local y
            // -0.25.
            player.position = new Vector3(0, -10, 0);
            EngineLoop.Step();
            Assert.Equal(-0.25f, eye.pupilGraphics.localPosition.y, 3);

            // Blink may take a few frames to show the blink graphic, so the loop steps at most 8
            // times until it appears; meanwhile the pupil is hidden.
            eye.Blink();
            for (int i = 0; i < 8 && !eye.blinkGraphics.gameObject.activeSelf; i++)
                EngineLoop.Step();
            Assert.True(eye.blinkGraphics.gameObject.activeSelf);
            Assert.False(eye.pupilGraphics.gameObject.activeSelf);
            // Within 0.2 seconds the blink is expected to be over, with the eye graphic back on.
            EngineLoop.RunSeconds(0.2f);
            Assert.True(eye.eyeGraphics.gameObject.activeSelf);
            Assert.False(eye.blinkGraphics.gameObject.activeSelf);

            // With eyeOpen false the eye stays shut after a single step: blink graphic on, eye
            // graphic off.
            eye.eyeOpen = false;
            EngineLoop.Step();
            Assert.True(eye.blinkGraphics.gameObject.activeSelf);
            Assert.False(eye.eyeGraphics.gameObject.activeSelf);
        }

        [Fact]
        public void LevitationPingPongsTargetsBetweenTheirOffsets()
        {
            var go = new GameObject("Levitation");
            go.SetActive(false);
            var lev = go.AddComponent<Levitation>();
            var target = LevelScene.Child(go.transform, "stone", Vector3.zero).transform;
            // The target starts at local (1, 1); with end offset (0, 2) and linear curves it goes
            // from y 1 to 3 over one second, so 0.5 s gives about 2 and a rotation of about 45 of
            // 90 degrees.
            target.localPosition = new Vector3(1, 1, 0);
            lev.targets = new[] { target };
            lev.animationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            lev.rotationCurve = AnimationCurve.Linear(0, 0, 1, 1);
            lev.localEndOffset = new Vector3(0, 2, 0);
            lev.localEndRotation = 90f;
            go.SetActive(true);

            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(target.localPosition.y, 1.9f, 2.1f);
            Assert.InRange(target.localRotation.eulerAngles.z, 40f, 50f);
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(target.localPosition.y, 2.9f, 3f);
            // Half a second after reaching 3 it is back near 2, so the motion reverses rather than
            // jumping to the start; x stays 1 throughout.
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(target.localPosition.y, 1.9f, 2.1f);
            Assert.Equal(1f, target.localPosition.x);
        }

        [Fact]
        public void SwayingStaysBetweenItsAnglesStartingAtTheGivenPhase()
        {
            var go = new GameObject("Grass");
            go.SetActive(false);
            var sway = go.AddComponent<SwayingAnimation>();
            sway.minAngle = -10;
            sway.maxAngle = 20;
            sway.randomOffset = false;
            // offset 0.25 starts the sway at its maximum, so the first step reads about 20
            // degrees.
            sway.offset = 0.25f;
            go.SetActive(true);
            EngineLoop.Step();
            Assert.InRange(Mathf.DeltaAngle(0, go.transform.localRotation.eulerAngles.z), 19.9f, 20f);

            // DeltaAngle turns the 0..360 euler value into a signed angle; each of 400 steps must
            // stay within -10..20, plus a small tolerance.
            for (int i = 0; i < 400; i++)
            {
                EngineLoop.Step();
                Assert.InRange(Mathf.DeltaAngle(0, go.transform.localRotation.eulerAngles.z), -10.01f, 20.01f);
            }
        }

        [Fact]
        public void CloudPartsCircleAroundTheirStartAndPulse()
        {
            var go = new GameObject("Cloud");
            go.SetActive(false);
            var cloud = go.AddComponent<AnimatedCloud>();
            var part = LevelScene.Child(go.transform, "puff", Vector3.zero).transform;
            part.localPosition = new Vector3(2, 3, 0);
            cloud.cloudParts = new List<AnimatedCloudPart> { new AnimatedCloudPart { transform = part, movementSize = 0.5f, scaleSize = 0.2f } };
            go.SetActive(true);

            for (int i = 0; i < 5; i++)
            {
                EngineLoop.RunSeconds(0.3f);
                // Each puff stays exactly movementSize 0.5 from its start point (2, 3) while it
                // circles. Its scale stays uniform and within 1 ± scaleSize 0.2.
                Assert.Equal(0.5f, Vector3.Distance(new Vector3(2, 3, 0), part.localPosition), 3);
                Assert.Equal(part.localScale.x, part.localScale.y, 4);
                Assert.InRange(part.localScale.x, 0.8f, 1.2f);
            }
        }

        [Fact]
        public void MeshUVAnimatorScrollsTheSharedMaterialOffset()
        {
            var go = new GameObject("River");
            go.SetActive(false);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            go.AddComponent<MeshUVAnimator>().speed = 0.5f;
            go.SetActive(true);
            var material = go.GetComponent<MeshRenderer>().sharedMaterial;

            // At speed 0.5, one second scrolls the offset to 0.5; 2.2 seconds in total give 1.1,
            // which is expected to wrap to 0.1.
            EngineLoop.RunSeconds(1f);
            Assert.InRange(material.GetTextureOffset("_MainTex").x, 0.49f, 0.51f);
            EngineLoop.RunSeconds(1.2f);
            Assert.InRange(material.GetTextureOffset("_MainTex").x, 0.09f, 0.11f);
        }

        [Fact]
        public void ProceduralDecoratorSpreadsEachSidesShareOverThatSide()
        {
            var ground = new GameObject("Ground");
            // A 4 by 1 rectangle: its top edge runs from (0, 0) to (4, 0) and its bottom edge from
            // (4, -1) to (0, -1).
            ground.AddComponent<Ferr2D_Path>().pathVerts = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, -1), new Vector2(0, -1) };
            var go = new GameObject("Decorator");
            var decorator = go.AddComponent<Ferr2D_ProceduralDecorator>();
            decorator.terrain = ground.AddComponent<Ferr2DT_PathTerrain>();
            // One spawn per side and no scatter make the positions exact.
            decorator.spawnTop = decorator.spawnBottom = 1;
            decorator.positionScatter = 0;
            for (int i = 0; i < 5; i++)
                LevelScene.Child(go.transform, "grass", Vector3.zero);
            decorator.Regenerate();

            // Children 1 and 2 share the top; 3 and 4 the bottom, drawn from (4, -1) to (0, -1).
            Assert.Equal(new Vector3(2, 0, 0), go.transform.GetChild(1).position);
            Assert.Equal(new Vector3(2, -1, 0), go.transform.GetChild(3).position);
            Assert.Equal(new Vector3(0, -1, 0), go.transform.GetChild(4).position);

            // Ferr's JSON takes a field left null.
            Assert.NotNull(Ferr_JSON.MakeShallow(new LineRendererPoint()));
        }

        [Fact]
        public void SparksFlashEmitAndRepeatAfterTheirDelay()
        {
            var go = new GameObject("Sparks");
            go.SetActive(false);
            var sparks = go.AddComponent<Sparks>();
            sparks.sparkParticles = new GameObject("particles").AddComponent<ParticleSystem>();
            sparks.sparkIgnite = new GameObject("flash").AddComponent<SpriteRenderer>();
            sparks.sparkIgniteAlphaCurve = AnimationCurve.Constant(0, 1, 1);
            sparks.sparkIgniteSizeCurve = AnimationCurve.Constant(0, 1, 1);
            // Particles live 0.5 s and bursts come exactly 1 s apart, so at 0.7 s all are gone and
            // by 1.1 s a new burst of 5 to 30 is out.
            sparks.sparkParticles.startLifetime = 0.5f;
            sparks.delayMin = sparks.delayMax = 1f;
            go.SetActive(true);
            EngineLoop.Step();

            Assert.InRange(sparks.sparkParticles.particleCount, 5, 30);
            var size = sparks.sparkIgnite.transform.localScale.x;
            Assert.InRange(size, 0.5f, 1.5f);
            Assert.InRange(sparks.sparkIgnite.color.a, 0.25f, 0.5f);

            EngineLoop.RunSeconds(0.7f);
            Assert.Equal(0, sparks.sparkParticles.particleCount);
            EngineLoop.RunSeconds(0.4f);
            Assert.InRange(sparks.sparkParticles.particleCount, 5, 30);

            // Once the object is deactivated no burst follows: after 1.7 s, longer than the delay
            // plus the lifetime, the count is zero.
            go.SetActive(false);
            EngineLoop.RunSeconds(1.7f);
            Assert.Equal(0, sparks.sparkParticles.particleCount);
        }
    }
}
