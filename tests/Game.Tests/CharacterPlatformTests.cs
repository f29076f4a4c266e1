/*
 * Builds trampolines and weight-reactive platforms in a loaded level through LevelScene.Load's
 * setup callback. It then drops the player onto them and checks platform height, tilt, water
 * level, bounce power and one achievement stat. The helpers place marker transforms for limits,
 * reset the player to a point at rest, and measure a bounce's power from its takeoff speed. Run
 * times are long enough for platforms to reach their markers, so most checks compare against
 * marker heights to three decimals.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J46 trampolines and J47 weight-reactive platforms, ridden by the MainCharacter prefab in a loaded level.
    public class CharacterPlatformTests : GameTest
    {
        /// <summary>
        /// Markers are empty children whose positions serve as limits and levels.
        /// </summary>
        static Transform Marker(Transform root, string name, float x, float y)
        {
            return LevelScene.Child(root, name, new Vector3(x, y, 0)).transform;
        }

        // Runs frames until the character is sent up again; returns that jump's power (1 = a normal jump).
        static float NextBouncePower(CALDAZACharacterController p)
        {
            float last = p.velocity.y;
            // Gives up after 600 frames and returns NaN when there is no new takeoff.
            for (int i = 0; i < 600; i++)
            {
                EngineLoop.Step();
                float vy = p.velocity.y;
                // A takeoff is the first frame where vertical speed turns from zero or falling to
                // rising.
                if (last <= 0 && vy > 0)
                    return vy * vy / (2 * p.jumpHeight * -p.gravity);
                last = vy;
            }
            return float.NaN;
        }

        static void Drop(CALDAZACharacterController p, float x, float y)
        {
            // ResetVelocity after Teleport makes every drop start from rest, so earlier motion
            // does not affect the landing.
            p.Teleport(new Vector3(x, y, 0));
            p.ResetVelocity();
        }

        [Fact]
        public void CharacterLandingOnTrampolineIsBouncedUpAndOnJumpFires()
        {
            BouncePlatform bounce = null;
            var scene = LevelScene.Load(root =>
            {
                // A 2 x 0.5 platform centred at (10, 1), so its top is at 1.25.
                bounce = T2.Platform<BouncePlatform>(new Vector2(10, 1), new Vector2(2, 0.5f), true, root);
                bounce.bounceLevel = Marker(root, "Bounce Level", 10, 1);
            });
            int jumps = 0;
            bounce.onJump.AddListener(() => jumps++);

            Drop(scene.player, 10, 2);
            // Half a second covers the fall from 2 and the rebound, and onJump fires exactly once.
            EngineLoop.RunSeconds(0.5f);

            Assert.Equal(1, jumps);
            // Sent up a normal jump's height (1.5) above the platform top (1.25).
            Assert.True(scene.player.position.y > 2.2f, "y " + scene.player.position.y);
        }

        [Fact]
        public void TrampolinePowerBuildsUpOverQuickBouncesUpToMaxAndDecaysWhileIdle()
        {
            BouncePlatform bounce = null;
            var scene = LevelScene.Load(root =>
            {
                bounce = T2.Platform<BouncePlatform>(new Vector2(10, 1), new Vector2(2, 0.5f), true, root);
                bounce.bounceLevel = Marker(root, "Bounce Level", 10, 1);
                // The power starts at 1, gains 1 per landing, loses 0.2 at the jumpDecreaseSpeed
                // rate and is capped at 2.
                bounce.floatingPlatform = false;
                bounce.minJumpPower = 1;
                bounce.maxJumpPower = 2;
                bounce.jumpInscreasePower = 1;
                bounce.jumpDecreaseSpeed = 0.2f;
            });
            var p = scene.player;

            Drop(p, 10, 2);
            // Three takeoffs in a row, measured in order on one continuous bounce.
            float first = NextBouncePower(p), second = NextBouncePower(p), third = NextBouncePower(p);
            Assert.InRange(first, 0.9f, 1.1f);
            // +1 per landing, less what decayed during the flight, capped at maxJumpPower.
            Assert.InRange(second, 1.6f, 2.05f);
            Assert.InRange(third, 1.8f, 2.05f);

            // Off the trampoline for 6 s the power falls back to the minimum.
            Drop(p, 0, 0.1f);
            EngineLoop.RunSeconds(6);
            Drop(p, 10, 2);
            // After six idle seconds the first bounce is back near 1.
            Assert.InRange(NextBouncePower(p), 0.9f, 1.1f);
        }

        [Fact]
        public void DecreasingPlatformSinksToBottomWhileRiddenAndRisesToTopWhenLeft()
        {
            DecreasingPlatform platform = null;
            var scene = LevelScene.Load(root =>
            {
                platform = T2.Platform<DecreasingPlatform>(new Vector2(10, 3), new Vector2(2, 0.5f), true, root);
                // Top 3 and bottom 2 give the platform one unit of travel.
                platform.topLimit = Marker(root, "Top", 10, 3);
                platform.bottomLimit = Marker(root, "Bottom", 10, 2);
            });

            Drop(scene.player, 10, 3.3f);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(platform.occupied);
            // After 0.5 s it is partway down, between 2.3 and 2.8.
            Assert.InRange(platform.transform.position.y, 2.3f, 2.8f);
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(2f, platform.transform.position.y, 3);
            // The rider went down with it.
            Assert.Equal(2.25f, scene.player.position.y, 1);

            Drop(scene.player, 0, 0.1f);
            EngineLoop.RunSeconds(1.5f);
            // Once the rider is gone, occupied clears and the platform is back at the top within
            // 1.5 s.
            Assert.False(platform.occupied);
            Assert.Equal(3f, platform.transform.position.y, 3);
        }

        [Fact]
        public void TiltPlatformTiltsTowardTheRidersSideAndLevelsAfterTheRiderLeaves()
        {
            TiltPlatform platform = null;
            var scene = LevelScene.Load(root =>
            {
                platform = T2.Platform<TiltPlatform>(new Vector2(10, 3), new Vector2(2, 0.5f), true, root);
                // The collider is widened to 4, so riders at x 9 and 11 stand well inside it, one
                // unit either side of the centre.
                platform.GetComponent<BoxCollider2D>().size = new Vector2(4, 0.5f);
                platform.limitMinAngle = true;
                platform.minAngle = -20;
                platform.maxAngle = 20;
            });
            var p = scene.player;

            Drop(p, 9, 3.3f);
            EngineLoop.RunSeconds(0.5f);
            // A rider left of centre gives a positive rotation; one on the right gives a negative
            // rotation.
            Assert.True(platform.rotation > 1, "left rider: " + platform.rotation);

            Drop(p, 0, 0.1f);
            EngineLoop.RunSeconds(3);
            // Three seconds after the rider leaves, the platform is within half a degree of level.
            Assert.InRange(platform.rotation, -0.5f, 0.5f);

            Drop(p, 11, 3.6f);
            EngineLoop.RunSeconds(0.5f);
            Assert.True(platform.rotation < -1, "right rider: " + platform.rotation);
            EngineLoop.RunSeconds(3);
            // limitMinAngle keeps the rotation at or above -20.
            Assert.True(platform.rotation >= -20.001f);
        }

        [Fact]
        public void TiltPlatformKeepsOnlyTheAngleLimitThatIsOn()
        {
            // Two platforms, each with one limit switched on, to show that a limit applies only
            // when its flag is set.
            TiltPlatform minOnly = null, maxOnly = null;
            var scene = LevelScene.Load(root =>
            {
                minOnly = T2.Platform<TiltPlatform>(new Vector2(10, 3), new Vector2(4, 0.5f), true, root);
                minOnly.limitMinAngle = true;
                minOnly.minAngle = -20;
                maxOnly = T2.Platform<TiltPlatform>(new Vector2(20, 3), new Vector2(4, 0.5f), true, root);
                maxOnly.limitMaxAngle = true;
                maxOnly.maxAngle = 1;
            });

            Drop(scene.player, 9, 3.3f);
            EngineLoop.RunSeconds(0.5f);
            // The rider is on the left and only the min limit is on, so nothing holds the positive
            // tilt back.
            Assert.True(minOnly.rotation > 1, "min limit only: " + minOnly.rotation);

            Drop(scene.player, 19, 3.3f);
            EngineLoop.RunSeconds(0.5f);
            // With only the max limit on, the same left-side tilt stops at maxAngle 1.
            Assert.InRange(maxOnly.rotation, 0.5f, 1.001f);
        }

        [Fact]
        public void WaterPlatformLowersTheWaterWhileRiddenAndRefillsWhenLeft()
        {
            WaterPlatform platform = null;
            Transform water = null;
            var scene = LevelScene.Load(root =>
            {
                platform = T2.Platform<WaterPlatform>(new Vector2(10, 3), new Vector2(2, 0.5f), true, root);
                // Tilting is off, so the water level is the only thing that reacts to the rider.
                platform.tiltPlatform = false;
                water = Marker(root, "Water", 10, 3);
                platform.waterLevel = water;
                platform.topLimit = Marker(root, "Top", 10, 3);
                platform.bottomLimit = Marker(root, "Bottom", 10, 2);
            });

            Drop(scene.player, 10, 3.5f);
            EngineLoop.RunSeconds(2);
            Assert.True(platform.occupied);
            // The water marker is lowered to the bottom limit of 2 while the platform is ridden.
            Assert.Equal(2f, water.position.y, 3);

            Drop(scene.player, 0, 0.1f);
            EngineLoop.RunSeconds(2);
            // When the rider leaves, it refills to the top limit of 3.
            Assert.Equal(3f, water.position.y, 3);
        }

        [Fact]
        public void FloatingPlatformDipsUnderALandingAndFloatsBackToTheWaterLevel()
        {
            FloatingPlatform platform = null;
            var scene = LevelScene.Load(root =>
            {
                platform = T2.Platform<FloatingPlatform>(new Vector2(10, 3), new Vector2(2, 0.5f), true, root);
                platform.waterLevel = Marker(root, "Water", 10, 3);
            });
            // The rest height is measured after a second of settling instead of assumed.
            EngineLoop.RunSeconds(1);
            float rest = platform.transform.position.y;

            // Dropping from 6 gives a fast landing; the lowest height over the next 60 frames
            // shows the dip.
            Drop(scene.player, 10, 6);
            float lowest = rest;
            for (int i = 0; i < 60; i++)
            {
                EngineLoop.Step();
                lowest = Mathf.Min(lowest, platform.transform.position.y);
            }
            // The platform must dip more than 0.05 below its rest height.
            Assert.True(lowest < rest - 0.05f, rest + " -> " + lowest);

            EngineLoop.RunSeconds(8);
            // Eight seconds later it is back within 0.1 of its rest height.
            Assert.InRange(platform.transform.position.y, rest - 0.1f, rest + 0.1f);
        }

        [Fact]
        public void RiderAchievementCountsOnlyDistanceRiddenAndReportsAtTwenty()
        {
            DecreasingPlatform platform = null;
            var scene = LevelScene.Load(root =>
            {
                platform = T2.Platform<DecreasingPlatform>(new Vector2(10, 3), new Vector2(2, 0.5f), true, root);
                platform.topLimit = Marker(root, "Top", 10, 3);
                platform.bottomLimit = Marker(root, "Bottom", 10, 2);
                // Reverted, the platform sinks when empty and rises when ridden.
                platform.revertedIncreasingPlatform = true;
                platform.gameObject.AddComponent<RiderAchievementTrigger>();
            });
            const string rider = "com.brarelia.melderel2.humanrider";
            // Starting at 19.5 means half a unit of riding crosses 20.
            SaveManager.data.stats.cloudDistance = 19.5f;

            // Empty, the platform sinks 1 unit without counting it.
            EngineLoop.RunSeconds(1.5f);
            Assert.Equal(2f, platform.transform.position.y, 3);
            // The unit sunk while empty adds nothing to the stat.
            Assert.Equal(19.5f, SaveManager.data.stats.cloudDistance, 3);
            Assert.False(AchievementManager.GetUnlockedAchievement(rider));

            // Ridden, it rises 1 unit: 20.5 in all.
            Drop(scene.player, 10, 2.3f);
            EngineLoop.RunSeconds(1.5f);
            // 19.5 plus about one unit ridden, allowing 20.2 to 20.6.
            Assert.InRange(SaveManager.data.stats.cloudDistance, 20.2f, 20.6f);
            Assert.True(AchievementManager.GetUnlockedAchievement(rider));
        }
    }
}
