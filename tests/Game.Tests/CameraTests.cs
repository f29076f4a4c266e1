/*
 * Checks how the level camera follows things: it tracks the walking player with look-ahead and
 * zoom, follows a target object, applies behaviour offsets, culls out-of-view objects and drives a
 * parallax rig. Most tests move the player with Hero.Walk or Teleport, then run EngineLoop for
 * several seconds so the easing settles. After that they compare camera positions to one or two
 * decimals. The 17.8 x 10 view in the header comment is what decides when the culling target is in
 * or out of view.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J32: the level camera following the MainCharacter prefab (orthographic size 5 at 16:9: 17.8 x 10 units).
    public class CameraTests : GameTest
    {
        [Fact]
        public void CameraFollowsTheWalkingPlayerLookingAheadInItsDirection()
        {
            var scene = LevelScene.Load();
            // The 2-unit x offset is the look-ahead; walking right, the camera ends between 0.05
            // and 2 units ahead of the player.
            scene.camera.GetComponent<CameraTrajectoryFollow>().cameraOffset = new Vector3(2, 0, 0);
            var cam = scene.camera.transform;
            Assert.Equal(0f, cam.position.x, 2);

            // Walks the player right.
            Hero.Walk(scene.player, 1, 180);
            EngineLoop.RunSeconds(1);
            float x = scene.player.position.x;
            // Past x 5 after a second, so the camera has really had to move to keep up.
            Assert.True(x > 5);
            Assert.InRange(cam.position.x, x + 0.05f, x + 2);
            Assert.Equal(0f, cam.position.y, 1);
            // Following changes x and y only; z stays at -10.
            Assert.Equal(-10f, cam.position.z);

            // Walking left reverses the look-ahead, so the camera ends more than 0.05 units
            // behind, to the player's left.
            Hero.Walk(scene.player, -1, 240);
            EngineLoop.RunSeconds(1);
            Assert.True(cam.position.x < scene.player.position.x - 0.05f);
        }

        [Fact]
        public void ZoomSetsTheOrthographicSizeAndTheParallaxCamerasFieldOfView()
        {
            var scene = LevelScene.Load();
            var follow = scene.camera.GetComponent<CameraTrajectoryFollow>();

            // The orthographic size is 5 / zoom: 2.5 at zoom 2 and 20 at zoom 0.25. The parallax
            // cameras' field of view scales the same way and is 30 degrees here.
            follow.zoom = 2;
            // Two seconds let the zoom ease finish.
            EngineLoop.RunSeconds(2);
            Assert.Equal(2.5f, scene.camera.camera.orthographicSize, 2);
            Assert.Equal(30f, scene.camera.paralaxCameraNear.fieldOfView, 0);
            Assert.Equal(30f, scene.camera.paralaxCameraFar.fieldOfView, 0);

            // Zoomed out 4x the view would need 240 degrees: clamped to 100.
            follow.zoom = 0.25f;
            EngineLoop.RunSeconds(3);
            Assert.Equal(20f, scene.camera.camera.orthographicSize, 1);
            Assert.Equal(100f, scene.camera.paralaxCameraFar.fieldOfView, 0);
        }

        [Fact]
        public void CullingSwitchesTargetsOffOutsideTheViewAndBackOnWhenTheCameraArrives()
        {
            var scene = LevelScene.Load();
            // Both the root and the target are at x 24, and a view centred on x 0 only reaches
            // 8.9, so the first step turns the target off.
            var culled = LevelScene.Child(null, "Culled", new Vector3(24, 0, 0));
            var target = LevelScene.Child(culled.transform, "Decoration", new Vector3(24, 0, 0));
            culled.AddComponent<GameObjectCulling>().targets = new[] { target };
            EngineLoop.Step();
            Assert.False(target.activeSelf);

            // With the player at 18, the camera's view reaches about 26.9, which takes in x 24.
            scene.player.Teleport(new Vector3(18, 0, 0));
            EngineLoop.RunSeconds(3);
            Assert.True(target.activeSelf);

            // At x -5 the view ends near 3.9, so the target goes off again.
            scene.player.Teleport(new Vector3(-5, 0, 0));
            EngineLoop.RunSeconds(3);
            Assert.False(target.activeSelf);
        }

        [Fact]
        public void CameraSwitchesToAnObjectAndBackToThePlayerAndLockedAxesFollowTheTrajectory()
        {
            var scene = LevelScene.Load();
            var cam = scene.camera.transform;
            var follow = scene.camera.GetComponent<CameraTrajectoryFollow>();
            // A horizontal line at height 3 from x -20 to 20, played once; with moveAlongY off,
            // the camera's y comes from this line.
            follow.trajectory = T2.Line(new Vector3(-20, 3, 0), new Vector3(20, 3, 0), BaseSpline.SplineWrapMode.Once);
            follow.moveAlongY = false;

            var sign = LevelScene.Child(null, "Sign", new Vector3(8, 6, 0));
            // SetTarget alone does not switch modes; setting activeMovementType to target does,
            // and that disables the trajectory follow.
            scene.camera.GetComponent<CameraObjectFollow>().SetTarget(sign.transform);
            scene.camera.activeMovementType = CameraMovementTypes.target;
            EngineLoop.RunSeconds(2);
            Assert.Equal(8f, cam.position.x, 1);
            Assert.Equal(6f, cam.position.y, 1);
            Assert.False(follow.enabled);

            // The default behaviour is the trajectory follow, which is enabled again.
            scene.camera.ActivateDefaultBehaviour();
            EngineLoop.RunSeconds(4);
            Assert.Equal(CameraMovementTypes.trajectory, scene.camera.activeMovementType);
            // x follows the player, y the trajectory's height.
            Assert.Equal(0f, cam.position.x, 1);
            // Allows 0.2 either side of the line's height of 3.
            Assert.InRange(cam.position.y, 2.8f, 3.2f);
        }

        [Fact]
        public void TheBehaviourOffsetShiftsTheCameraByItsSizeAndAShakeLeavesALockedAxisWhereItWas()
        {
            var scene = LevelScene.Load();
            var cam = scene.camera.transform;
            // Locks y before the shake, so the shake can be checked against a locked axis.
            scene.camera.GetComponent<CameraTrajectoryFollow>().moveAlongY = false;
            float y = cam.position.y;
            var shake = new GameObject("Shake").AddComponent<CameraShakeTrigger>();
            shake.intensity = 0.5f;
            shake.ShakeCamera();
            EngineLoop.RunSeconds(1);
            // A second of shaking leaves the locked y exactly where it was.
            Assert.Equal(y, cam.position.y, 3);

            var sign = LevelScene.Child(null, "Sign", new Vector3(8, 6, 0));
            scene.camera.GetComponent<CameraObjectFollow>().SetTarget(sign.transform);
            scene.camera.activeMovementType = CameraMovementTypes.target;
            // A (1, 0) offset moves the camera one unit right of the target: 8 + 1 = 9.
            scene.camera.activeBehavior.offset = new Vector2(1, 0);
            EngineLoop.RunSeconds(3);
            Assert.Equal(9f, cam.position.x, 1);
            Assert.Equal(6f, cam.position.y, 1);
        }

        [Fact]
        public void ParallaxLayersScrollWithTheMasterLayerByTheirSpeed()
        {
            LevelScene.Load();
            var go = new GameObject("Paralax");
            // The root stays inactive until masterLayer and layers are set, so the component
            // starts up with them assigned.
            go.SetActive(false);
            var master = LevelScene.Child(go.transform, "Master", Vector3.zero).transform;
            var far = LevelScene.Child(go.transform, "Far", new Vector3(1, 2, 0)).transform;
            var paralax = go.AddComponent<Paralax>();
            paralax.masterLayer = master;
            paralax.layers = new[] { new ParalaxLayer { layer = far, speed = 0.5f } };
            go.SetActive(true);

            // The master moves 4 units; a speed of 0.5 moves Far by 2, from (1, 2) to (3, 2).
            master.localPosition = new Vector3(4, 0, 0);
            EngineLoop.Step();
            Assert.Equal(new Vector3(3, 2, 0), far.localPosition);
        }
    }
}
