using System;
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
            SaveManager.Load();
            var scene = new LevelScene();
            scene.root = new GameObject("Level");
            scene.root.SetActive(false);
            scene.manager = scene.root.AddComponent<Melderel.SceneManager>();
            scene.manager.level = Resources.Load<LevelAsset>(level);

            var cam = Child(scene.root.transform, "Main Camera", new Vector3(0, 0, -10));
            cam.tag = "MainCamera";
            var camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5;
            cam.AddComponent<CameraTrajectoryFollow>();
            cam.AddComponent<CameraObjectFollow>();
            scene.camera = cam.AddComponent<CameraController>();
            scene.camera.paralaxCameraNear = Child(cam.transform, "Near", Vector3.zero).AddComponent<Camera>();
            scene.camera.paralaxCameraFar = Child(cam.transform, "Far", Vector3.zero).AddComponent<Camera>();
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
    }
}
