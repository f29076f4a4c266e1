using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Tests
{
    // The player character and the pieces around it, for the character, input, hint, skin and share tests (T4).
    static class Hero
    {
        // A static floor whose top is at y = 0, on the default layer (in the character's platformMask).
        public static GameObject Floor(float width = 40f)
        {
            var go = new GameObject("Floor");
            go.transform.position = new Vector3(0, -0.5f, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, 1f);
            return go;
        }

        // The MainCharacter prefab spawned as Melderel.SceneManager does (instantiated, inactive while
        // InitCharacter picks its input, then placed and activated), standing on a floor at x; SpawnOnly
        // places it at (x, y) with no floor.
        public static CALDAZACharacterController Spawn(float x = 0f)
        {
            Floor();
            return SpawnOnly(x);
        }

        public static CALDAZACharacterController SpawnOnly(float x = 0f, float y = 0.05f)
        {
            var character = Object.Instantiate(Resources.Load<CALDAZACharacterController>("MainCharacter"));
            Melderel.SceneManager.AddPlayer(character);
            character.gameObject.SetActive(false);
            character.InitCharacter();
            character.Teleport(new Vector3(x, y, 0));
            character.gameObject.SetActive(true);
            EngineLoop.RunFrames(5);
            return character;
        }

        public static bool InState(CALDAZACharacterController c, string state)
        {
            return c.caldazaAnimationController.animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        // Holds the walk input for the given frames.
        public static void Walk(CALDAZACharacterController c, float direction, int frames)
        {
            for (int i = 0; i < frames; i++) { c.MoveHorizontal(direction); EngineLoop.Step(); }
        }

        // A UI object under a screen-space canvas.
        public static T UI<T>(Transform canvas, string name) where T : Component
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(canvas, false);
            return go.AddComponent<T>();
        }

        public static Transform Canvas()
        {
            var go = new GameObject("Canvas");
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            go.AddComponent<UnityEngine.UI.GraphicRaycaster>();
            if (EventSystem.current == null)
                new GameObject("EventSystem").AddComponent<EventSystem>();
            return go.transform;
        }
    }
}
