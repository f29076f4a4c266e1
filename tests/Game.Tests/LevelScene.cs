using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Tests
{
    // A loaded level as the host builds it (Scenes.Level, level 001_tutorial by default): its root is
    // built inactive, the test's own objects are added under it, then the root is activated, StartGame
    // runs and frames run until the player has spawned.
    public class LevelScene
    {
        public GameObject root;
        public Melderel.SceneManager manager { get { return root.GetComponent<Melderel.SceneManager>(); } }
        public CameraController camera { get { return root.GetComponentInChildren<CameraController>(); } }
        public Checkpoint checkpoint { get { return root.GetComponentInChildren<Checkpoint>(); } }

        public CALDAZACharacterController player { get { return Melderel.SceneManager.GetPlayer(); } }

        // addChildren adds the test's own objects under the (still inactive) root before it is activated.
        public static LevelScene Load(Action<Transform> addChildren = null, string level = "Levels/001_tutorial")
        {
            var scene = new LevelScene { root = Scenes.Level(Resources.Load<LevelAsset>(level)) };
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
}
