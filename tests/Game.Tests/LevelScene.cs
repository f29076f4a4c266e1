using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests
{
    // A small loaded level, built as a scene load would: an inactive root with Melderel.SceneManager
    // (level 001_tutorial), a main camera with its controller and follow behaviours, a BEGINNING
    // checkpoint at the origin on ground (a 40 x 1 box whose top is y = 0); then the root is
    // activated, StartGame runs and frames run until the player has spawned.
    public class LevelScene
    {
        public GameObject root;
        public Melderel.SceneManager manager;
        public CameraController camera;
        public Checkpoint checkpoint;

        public CALDAZACharacterController player { get { return Melderel.SceneManager.GetPlayer(); } }

        // addChildren adds the test's own objects under the (still inactive) root before it is activated.
        public static LevelScene Load(Action<Transform> addChildren = null, string level = "Levels/001_tutorial")
        {
            var scene = new LevelScene();
            scene.root = new GameObject("Level");
            scene.root.SetActive(false);
            scene.manager = scene.root.AddComponent<Melderel.SceneManager>();
            scene.manager.level = Resources.Load<LevelAsset>(level);

            scene.camera = MainCamera(scene.root.transform);
            T2.Set(scene.camera, "_activeMovementType", CameraMovementTypes.trajectory);

            var cp = Child(scene.root.transform, "Checkpoint", new Vector3(0, 0.5f, 0));
            var trigger = cp.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            scene.checkpoint = cp.AddComponent<Checkpoint>();
            scene.checkpoint.checkpointAsset = scene.manager.level.checkpoints[0];

            Child(scene.root.transform, "Ground", new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider2D>().size = new Vector2(40, 1);

            if (addChildren != null)
                addChildren(scene.root.transform);

            scene.root.SetActive(true);
            Melderel.SceneManager.StartGame();
            EngineLoop.RunSeconds(1.5f);
            return scene;
        }

        public static GameObject Child(Transform parent, string name, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.position = position;
            return go;
        }

        // The main camera (orthographic size 5 at z -10) with its controller, both follow behaviours and
        // the parallax cameras; parent is inactive until the scene is set up.
        public static CameraController MainCamera(Transform parent)
        {
            var go = Child(parent, "Main Camera", new Vector3(0, 0, -10));
            go.tag = "MainCamera";
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 5;
            go.AddComponent<CameraTrajectoryFollow>();
            go.AddComponent<CameraObjectFollow>();
            var controller = go.AddComponent<CameraController>();
            controller.paralaxCameraNear = Child(go.transform, "Near", Vector3.zero).AddComponent<Camera>();
            controller.paralaxCameraFar = Child(go.transform, "Far", Vector3.zero).AddComponent<Camera>();
            return controller;
        }

        // A player registered with the scene manager but never activated (no prefab, no input).
        public static CALDAZACharacterController StandInPlayer()
        {
            var go = new GameObject("Player");
            go.SetActive(false);
            var character = go.AddComponent<CALDAZACharacterController>();
            character.trigger = go.AddComponent<CircleCollider2D>();
            Melderel.SceneManager.AddPlayer(character);
            return character;
        }

        // Only the level scene's root, as a level scene has it: Melderel.SceneManager with its level.
        public static void Root(LevelAsset level)
        {
            var root = new GameObject("Level");
            root.SetActive(false);
            root.AddComponent<Melderel.SceneManager>().level = level;
            root.SetActive(true);
        }

        public static Collectible Collectible(GUIDAsset asset)
        {
            var go = new GameObject("Collectible");
            go.SetActive(false);
            var c = go.AddComponent<Collectible>();
            c.collectibleAsset = asset;
            c.audioSource = go.AddComponent<AudioSource>();
            c.collectSound = Resources.Load<AudioClip>("Placeholders/Blank Audio");
            go.SetActive(true);
            return c;
        }

        // A cutscene whose checkpoints each run the given steps, as a scene would hold it (each step's
        // parent set); checkpoint i stands at x = xs[i].
        public static Cutscene Cutscene(float[] xs, params CutsceneType[][] steps)
        {
            var go = new GameObject("Cutscene");
            go.SetActive(false);
            var cutscene = go.AddComponent<Cutscene>();
            for (int i = 0; i < steps.Length; i++)
            {
                var cp = Child(go.transform, "Step " + i, new Vector3(xs[i], 0, 0)).AddComponent<CutsceneCheckpoint>();
                cp.cutsceneData = new List<CutsceneData>();
                foreach (var type in steps[i])
                    cp.cutsceneData.Add(new CutsceneData { type = type, parent = cp });
                cutscene.checkpoints.Add(cp);
            }
            go.SetActive(true);
            return cutscene;
        }
    }

    // The level's main camera without a level, following a stand-in player that is registered with
    // the scene manager but never activated.
    static class CameraRig
    {
        public static CameraController Make(out Transform player)
        {
            QualitySettingsManager.postprocess = true;
            player = LevelScene.StandInPlayer().transform;

            var rig = new GameObject("Rig");
            rig.SetActive(false);
            var controller = LevelScene.MainCamera(rig.transform);
            controller.GetComponent<CameraObjectFollow>().target = player;
            rig.SetActive(true);
            EngineLoop.Step();
            return controller;
        }
    }
}
