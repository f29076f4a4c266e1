/*
 * Drives CameraController's static effect calls in a loaded level and checks the parts the
 * controller owns: the circle mask, the letterbox bars, the blur overlay quad, the render textures
 * and the active behaviour's offset. The constructor turns postprocessing on before loading, so
 * each test starts with the camera rendering into a texture. The blur and quality tests then
 * switch postprocessing off partway through to check the disabled paths. Each animated effect is
 * sampled partway through, at its end (callback fired once, same mesh object) and after it is
 * reversed.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J33: screen transitions and post-processing driven through CameraController's static API.
    public class CameraEffectsTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each fact gets its own loaded level and
        /// these references.
        /// </summary>
        readonly CameraController controller;
        readonly Transform player;

        public CameraEffectsTests()
        {
            // Set before LevelScene.Load so the camera is built with postprocessing on; the blur
            // test relies on this when it expects a targetTexture after one step.
            QualitySettingsManager.postprocess = true;
            var scene = LevelScene.Load();
            controller = scene.camera;
            player = scene.player.transform;
        }

        [Fact]
        public void IrisClosesOnTheTargetInPausedTimeThenOpensAgain()
        {
            // BlackCam starts visible; starting the iris hides it, so the mask takes over the
            // black cover.
            BlackCam.Create();
            Assert.True(BlackCam.visible);
            // With scaled time frozen, the radius still shrinks over the next 0.25 s, which shows
            // the iris runs on unscaled time.
            Time.timeScale = 0;
            var closed = 0;
            CameraController.ShowTransition(true, 0.5f, player, () => closed++, TransitionType.DEATH);
            Assert.False(BlackCam.visible);
            var mask = controller.circleMaskController;
            // The mask and the blur overlay quad are both expected on layer 30.
            Assert.Equal(30, mask.gameObject.layer);
            var fullRadius = mask.radius;
            Assert.True(fullRadius > 1f);

            EngineLoop.RunSeconds(0.25f);
            Assert.True(mask.gameObject.activeSelf);
            // At 0.25 s of a 0.5 s close the radius must be strictly inside the range, at least
            // 0.01 from both 0 and the full radius.
            Assert.InRange(mask.radius, 0.01f, fullRadius - 0.01f);
            var mesh = mask.GetComponent<MeshFilter>().sharedMesh;
            EngineLoop.RunSeconds(0.35f);
            Assert.Equal(0f, mask.radius, 3);
            // The same Mesh instance at the end means the mask rewrites its mesh in place instead
            // of assigning a new one.
            Assert.Same(mesh, mask.GetComponent<MeshFilter>().sharedMesh);
            Assert.Equal(1, closed);
            Assert.True(mask.gameObject.activeSelf);
            var vertices = mask.GetComponent<MeshFilter>().sharedMesh.vertices;
            // The iris closes on the target, so the first vertex sits at the player's x, which is
            // 0 in the loaded level.
            Assert.Equal(0f, vertices[0].x, 3);

            // Reopening takes no callback; 0.6 s outlasts the 0.5 s duration, so the radius is
            // back to full and the mask is switched off.
            CameraController.ShowTransition(false, 0.5f, player);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(fullRadius, mask.radius, 3);
            Assert.False(mask.gameObject.activeSelf);
            BlackCam.Destroy();
            Assert.False(BlackCam.visible);
        }

        [Fact]
        public void LetterboxSlidesInAndOut()
        {
            var shown = 0;
            // Progress runs from 0 to 1 over the duration; like the iris, the bars are checked
            // halfway, at the end and after reversing.
            CameraController.ShowCinematic(true, 0.5f, () => shown++);
            var bars = controller.cinemaMaskController;
            Assert.Equal(0f, bars.progress);

            EngineLoop.RunSeconds(0.25f);
            Assert.InRange(bars.progress, 0.1f, 0.9f);
            var mesh = bars.GetComponent<MeshFilter>().sharedMesh;
            EngineLoop.RunSeconds(0.35f);
            Assert.Equal(1f, bars.progress);
            Assert.Same(mesh, bars.GetComponent<MeshFilter>().sharedMesh);
            Assert.True(bars.gameObject.activeSelf);
            Assert.Equal(1, shown);

            // Reversing brings progress back to 0 and deactivates the bars.
            CameraController.ShowCinematic(false, 0.5f);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(0f, bars.progress);
            Assert.False(bars.gameObject.activeSelf);
        }

        [Fact]
        public void BlurDrawsTheSceneTextureThroughTheTintedMenuMaterialOnlyWithPostprocessing()
        {
            var deform = controller.deformViewController;
            // The overlay camera's first child holds the quad that shows the scene texture.
            var quad = deform.overlayCamera.transform.GetChild(0).GetComponent<MeshRenderer>();
            Assert.Equal(30, quad.gameObject.layer);
            // One step after load, the quad uses the plain Unlit/Texture shader.
            EngineLoop.Step();
            Assert.Equal("Unlit/Texture", quad.sharedMaterial.shader.name);
            Assert.NotNull(controller.camera.targetTexture);

            var done = 0;
            // A 0.5 s blur ends with blurRadius 1 and one callback, and the quad switches to the
            // menu shader.
            CameraController.BlurEffect(true, 0.5f, () => done++);
            EngineLoop.RunSeconds(0.6f);
            Assert.Equal(1f, deform.blurRadius);
            Assert.Equal(1, done);
            Assert.Equal("Melderel/Menu", quad.sharedMaterial.shader.name);
            // DoPostprocess writes blurColor into the menu material's _Color.
            controller.DoPostprocess();
            Assert.Equal(deform.blurColor, deform.menuMaterial.GetColor("_Color"));

            // A zero duration applies at once: the radius is 0 and the callback has run before any
            // frame is stepped.
            CameraController.BlurEffect(false, 0, () => done++);
            Assert.Equal(0f, deform.blurRadius);
            Assert.Equal(2, done);

            // With postprocessing off, a blur request does nothing: the radius stays 0 and the
            // callback never runs, so done stays 2.
            QualitySettingsManager.postprocess = false;
            CameraController.BlurEffect(true, 0, () => done++);
            Assert.Equal(0f, deform.blurRadius);
            Assert.Equal(2, done);
        }

        [Fact]
        public void QualityChangesHandListenersTheRebuiltTexturesAndNullsWithoutPostprocessing()
        {
            var textures = controller.cameraRenderTexture;
            // Stepping after this change lets the textures settle before the listener is attached,
            // so only later rebuilds are seen.
            QualitySettingsManager.reflections = 2;
            EngineLoop.Step();
            RenderTexture main = null, small = null;
            CameraRenderTexture.OnRenderTextureCreated += (m, s) => { main = m; small = s; };
            // The rebuild is synchronous: the event fires inside the setter and passes the
            // controller's new renderTexture.
            QualitySettingsManager.antialiasing = 2;
            Assert.NotNull(main);
            Assert.Same(textures.renderTexture, main);
            // A reflections change also rebuilds and passes the new downsampledRenderTexture.
            QualitySettingsManager.reflections = 1;
            Assert.NotNull(small);
            Assert.Same(textures.downsampledRenderTexture, small);

            // With postprocessing off, the next quality change raises the event with both textures
            // null and clears the downsampled texture.
            QualitySettingsManager.postprocess = false;
            QualitySettingsManager.antialiasing = 1;
            Assert.Null(main);
            Assert.Null(small);
            Assert.Null(textures.downsampledRenderTexture);
        }

        [Fact]
        public void CameraShakeJittersTheBehaviourOffsetThenResetsIt()
        {
            // A standalone trigger reaches the camera through the controller's active behaviour.
            var shake = new GameObject("Shake").AddComponent<CameraShakeTrigger>();
            shake.intensity = 0.5f;
            shake.ShakeCamera();
            EngineLoop.RunSeconds(0.2f);
            var offset = controller.activeBehavior.offset;
            Assert.NotEqual(Vector2.zero, offset);
            // The jitter never exceeds the 0.5 intensity, with a 1e-4 tolerance.
            Assert.True(offset.magnitude <= 0.5f + 1e-4f);

            EngineLoop.RunSeconds(0.4f);
            // After 0.6 s in all, the shake is over and the offset is back to zero.
            Assert.Equal(Vector2.zero, controller.activeBehavior.offset);
        }
    }
}
