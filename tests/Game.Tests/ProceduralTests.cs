/*
 * Tests for the procedural mesh components: a line strip, an animated rope, a physics-driven rope
 * and a water surface. Each test configures a component on an inactive GameObject, activates it
 * and advances the engine loop with EngineLoop.Step or RunFrames. It then reads back the generated
 * mesh vertices, triangles, UVs and colours, or the colliders and material textures. Several tests
 * move handles, bodies or the camera between frames to check that the output follows those
 * changes.
 */
using SVGImporter.Rendering;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // J34: procedural lines, ropes and water.
    public class ProceduralTests : GameTest
    {
        [Fact]
        public void LineRendererBuildsAStripAlongItsPointsEachFrame()
        {
            // Points and sizes are set while the object is inactive, so the strip is first built
            // after activation and a step.
            var go = new GameObject("Line");
            go.SetActive(false);
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            var line = go.AddComponent<global::LineRenderer>();
            var end = LevelScene.Child(null, "b", new Vector3(2, 0, 0)).transform;
            line.points = new[]
            {
                new LineRendererPoint { point = LevelScene.Child(null, "a", Vector3.zero).transform, size = 1f, color = Color.red },
                new LineRendererPoint { point = end, size = 2f },
            };
            go.SetActive(true);
            EngineLoop.Step();

            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            // Each point gives a pair of vertices half its size away from it, perpendicular to the
            // strip. With the direction (1,0), point a of size 1 gives y of +0.5 then -0.5, and
            // point b of size 2 gives y of +1 then -1.
            Assert.Equal(new[] { new Vector3(0, 0.5f, 0), new Vector3(0, -0.5f, 0), new Vector3(2, 1, 0), new Vector3(2, -1, 0) }, mesh.vertices);
            // Two points form one quad, which is two triangles, so there are six indices.
            Assert.Equal(6, mesh.triangles.Length);
            Assert.Equal(1f, mesh.uv[3].y);
            Assert.Equal((Color32)Color.red, mesh.colors32[0]);

            end.position = new Vector3(0, 3, 0);
            EngineLoop.Step();
            // With the end moved to (0,3), the direction is (0,1) and the first vertex of each
            // pair lies on its counter-clockwise side (-1,0). b's first vertex is (0-1, 3, 0). The
            // strip is rebuilt on the next step with no explicit dirty call.
            Assert.Equal(new Vector3(-1, 3, 0), go.GetComponent<MeshFilter>().sharedMesh.vertices[2]);
        }

        [Fact]
        public void AnimatedRopeRebuildsMeshAndColliderWhenAHandleMoves()
        {
            var go = new GameObject("Rope");
            go.SetActive(false);
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            var rope = go.AddComponent<AnimatedRope>();
            rope.colliders = true;
            rope.lineSmoothness = 10;
            var a = LevelScene.Child(null, "a", Vector3.zero).AddComponent<AnimatedRopeHandle>();
            var b = LevelScene.Child(null, "b", new Vector3(4, 0, 0)).AddComponent<AnimatedRopeHandle>();
            rope._handles = new[] { a, b };
            go.SetActive(true);
            // Two frames are run before each check so the rope, its mesh and its collider have
            // caught up with the handles.
            EngineLoop.RunFrames(2);

            // The handles are 4 units apart on x, so the measured length is 4. After b moves to
            // (0,6) it is 6.
            Assert.Equal(4f, rope.ropeLength, 3);
            Assert.NotNull(go.GetComponent<MeshFilter>().sharedMesh);
            Assert.True(go.GetComponent<MeshFilter>().sharedMesh.vertices.Length > 4);
            var last = rope.fullPositions[rope.fullPositions.Length - 1];
            Assert.Equal(4f, last.x, 3);
            Assert.True(go.GetComponent<PolygonCollider2D>().points.Length > 2);

            b.transform.position = new Vector3(0, 6, 0);
            EngineLoop.RunFrames(2);
            Assert.Equal(6f, rope.ropeLength, 3);
            last = rope.fullPositions[rope.fullPositions.Length - 1];
            Assert.Equal(0f, last.x, 3);
            Assert.Equal(6f, last.y, 3);

            // With only one handle left, the rope clears its mesh instead of keeping the old one.
            rope._handles = new[] { a };
            EngineLoop.Step();
            Assert.Null(go.GetComponent<MeshFilter>().sharedMesh);
        }

        [Fact]
        public void AnimatedRopeCapsJoinTheRowEdgesAndAClosedLineHasNoCaps()
        {
            var go = new GameObject("Rope");
            go.SetActive(false);
            var rope = go.AddComponent<AnimatedRope>();
            // Tessellation 2 gives rows of four vertices, which the index arithmetic below relies
            // on.
            rope.tessellation = 2;
            rope.head = rope.tail = true;
            rope._handles = new[] { LevelScene.Child(null, "a", Vector3.zero).AddComponent<AnimatedRopeHandle>(),
                LevelScene.Child(null, "b", new Vector3(4, 0, 0)).AddComponent<AnimatedRopeHandle>() };
            go.SetActive(true);
            EngineLoop.Step();

            // Rows of four vertices, then the tail's four, then the head's four.
            var v = go.GetComponent<MeshFilter>().sharedMesh.vertices;
            int n = v.Length;
            // The tail cap's first and second vertices match the first and last vertex of the
            // final row. The head cap's matching vertices are v[0] and v[3] of the first row.
            Assert.Equal(v[n - 12], v[n - 8]);
            Assert.Equal(v[n - 9], v[n - 7]);
            Assert.Equal(v[0], v[n - 4]);
            Assert.Equal(v[3], v[n - 3]);

            rope.closeLine = true;
            // closeLine alone is not asserted to rebuild; SetDirty forces the regeneration.
            rope.SetDirty();
            EngineLoop.Step();
            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            // Closing the line drops both caps' four vertices each (8 in total), and the mesh has
            // a single submesh.
            Assert.Equal(n - 8, mesh.vertexCount);
            Assert.Equal(1, mesh.subMeshCount);
        }

        [Fact]
        public void DynamicRopeDestroysTheMeshOfTheFrameBefore()
        {
            var go = new GameObject("Rope");
            go.SetActive(false);
            var rope = go.AddComponent<DynamicRope>();
            rope.startHandle = new DynamicRopeHandle { worldspace = true, kinematic = true };
            rope.endHandle = new DynamicRopeHandle { point = new Vector2(3, 0), worldspace = true, kinematic = true };
            go.SetActive(true);
            EngineLoop.Step();
            var first = go.GetComponent<MeshFilter>().sharedMesh;
            Assert.NotNull(first);

            EngineLoop.Step();
            // Unity's overloaded == reports a destroyed object as null, while Assert.Null checks
            // the plain reference, which is still set.
            Assert.True(first == null);
            Assert.NotNull(go.GetComponent<MeshFilter>().sharedMesh);
        }

        [Fact]
        public void WaterWiderThanWholeSegmentsEndsAtItsColliderEdges()
        {
            LevelScene.Load();
            var go = new GameObject("Water");
            go.SetActive(false);
            var water = go.AddComponent<WaterAnimator>();
            water.size = new Vector2(3, 1);
            // 3 / 0.7 is about 4.29, so the width is not a whole number of segments.
            water.segmentSize = new Vector2(0.7f, 0.5f);
            water.uvTransform = new SVGTransform2D();
            go.SetActive(true);
            EngineLoop.RunFrames(2);

            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            var v = mesh.vertices;
            // The surface spans -size.x/2 to +size.x/2, so the last vertex ends at 1.5 and its UV
            // x reaches 1 rather than stopping at a segment multiple.
            Assert.Equal(-1.5f, v[0].x, 3);
            Assert.Equal(1.5f, v[v.Length - 1].x, 3);
            Assert.Equal(1f, mesh.uv[v.Length - 1].x, 3);
        }

        [Fact]
        public void WaterRipplesUnderAFallingBodyBindsReflectionsOnlyWithPostprocessAndSleepsOutOfView()
        {
            QualitySettingsManager.postprocess = true;
            var camera = LevelScene.Load().camera;
            var go = new GameObject("Water");
            go.SetActive(false);
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider2D>();
            var water = go.AddComponent<WaterAnimator>();
            water.size = new Vector2(4, 1);
            // Zero wave scales keep the resting surface flat, so every vertex has one of three y
            // values.
            water.waveScaleA = water.waveScaleB = 0;
            water.uvTransform = new SVGTransform2D();
            go.SetActive(true);
            EngineLoop.RunFrames(2);

            var mesh = go.GetComponent<MeshFilter>().sharedMesh;
            // 27 vertices are nine columns of three, at y 0, -0.2 and -1.
            Assert.Equal(27, mesh.vertices.Length);
            Assert.All(mesh.vertices, v => Assert.True(v.y == 0 || v.y == -0.2f || v.y == -1f));
            Assert.True(go.GetComponent<BoxCollider2D>().enabled);

            var stone = new GameObject("Stone");
            // The kinematic stone sits just under the surface and moves down, so it overlaps the
            // water's collider while the frames run.
            stone.transform.position = new Vector3(0.3f, -0.2f, 0);
            var body = stone.AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.velocity = new Vector2(0, -10);
            stone.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
            EngineLoop.RunFrames(3);
            Object.Destroy(stone);
            EngineLoop.RunFrames(2);
            var surface = go.GetComponent<MeshFilter>().sharedMesh.vertices;
            var lowest = 0f;
            // Stepping by three reads the first vertex of each column, which the check treats as
            // the surface vertex. A dip below -0.01 shows a ripple that remains after the stone is
            // destroyed.
            for (int i = 0; i < surface.Length; i += 3)
                lowest = Mathf.Min(lowest, surface[i].y);
            Assert.True(lowest < -0.01f);

            var material = new Material();
            material.SetTexture("_Reflection", null);
            go.GetComponent<MeshRenderer>().sharedMaterial = material;
            // The reflection texture changes as soon as the quality settings change, without an
            // engine step. It is bound only while postprocess is on and reflections is 1, and
            // clearing either removes it.
            QualitySettingsManager.reflections = 1;
            Assert.NotNull(material.GetTexture("_Reflection"));
            Assert.Same(camera.cameraRenderTexture.downsampledRenderTexture, material.GetTexture("_Reflection"));
            QualitySettingsManager.postprocess = false;
            Assert.Null(material.GetTexture("_Reflection"));
            QualitySettingsManager.postprocess = true;
            QualitySettingsManager.reflections = 0;
            Assert.Null(material.GetTexture("_Reflection"));

            // The camera moves 100 units away and its active behaviour is deactivated before the
            // frames run. Once the water is out of view, its collider is disabled.
            camera.transform.position = new Vector3(100, 0, -10);
            camera.activeBehavior.Deactivate();
            EngineLoop.RunFrames(2);
            Assert.False(go.GetComponent<BoxCollider2D>().enabled);
        }
    }
}
