using UnityEngine;
using UnityEngine.EventSystems;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

namespace Game.Tests
{
    // The game as the host starts it (T5): splash scene, menu, the real screens, the host's placeholder levels.
    static class Flow
    {
        public static LevelAsset[] levels { get { return GameAsset.Instance.levels; } }
        public static CALDAZACharacterController player { get { return Melderel.SceneManager.GetPlayer(); } }
        public static LevelMenu menu { get { return Object.FindObjectOfType<LevelMenu>(); } }

        // Loads build index 0 (the splash scene, which loads the save) and runs until the main menu is up.
        public static void Start()
        {
            Scenes.Register();
            UnitySceneManager.LoadScene(0);
            EngineLoop.RunSeconds(1.5f);
        }

        // From the main menu: the level page's checkpoint button, then frames until the player has spawned.
        public static void Play(int level, int checkpoint = 0)
        {
            Start();
            Click(Page(level).checkpointButtons[checkpoint].button.gameObject);
            EngineLoop.RunSeconds(2.5f);
        }

        // From the main menu: the challenge slot's play button, then frames until the player has spawned.
        public static void PlayChallenge()
        {
            Start();
            Click(menu.levelScreens[0].play.gameObject);
            EngineLoop.RunSeconds(3);
        }

        // Shows a screen by name and returns its component T once it is up.
        public static T Open<T>(string screen) where T : Component
        {
            CanvasSwitcher.instance.showScreen(screen);
            EngineLoop.RunFrames(2);
            return Object.FindObjectOfType<T>();
        }

        public static LevelCheckpointsScreen Page(int level)
        {
            return (LevelCheckpointsScreen)menu.levelScreens[level + 1];
        }

        public static void Click(GameObject go)
        {
            PointerSimulator.Click(go);
            EngineLoop.Step();
        }

        // A named button of an open screen.
        public static GameObject Button(string screen, string name)
        {
            ScreenControl s = CanvasSwitcher.getActiveScreen(screen);
            Assert(s != null, screen + " is not open");
            foreach (Transform t in s.GetComponentsInChildren<Transform>(true))
                if (t.name == name) return t.gameObject;
            throw new System.ArgumentException(name);
        }

        public static void Tap(string screen, string name)
        {
            Click(Button(screen, name));
        }

        // A key pressed for one frame (Return is the Rewired Submit action).
        public static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            EngineLoop.Step();
            Input.SetKey(key, false);
            EngineLoop.Step();
        }

        // The Rewired Back action.
        public static void Back()
        {
            Press(KeyCode.Escape);
            EngineLoop.RunFrames(2);
        }

        public static ScreenControl top { get { return CanvasSwitcher.getCurrentScreen(); } }

        static void Assert(bool ok, string message)
        {
            if (!ok) throw new Xunit.Sdk.XunitException(message);
        }
    }
}
