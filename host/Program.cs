// The start: plays Unity's part. Registers the scenes (built in code, not written), loads the first,
// runs the frame loop and hands in the commands typed on standard input, one a line.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;

/// <summary>
/// Builds the game's scenes in code for the host: Register gives each scene a build function, and
/// Level assembles one playable level from a LevelAsset, using Child and Box to place objects and
/// colliders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The layer the ground strip is put on, so a layer mask can pick it out as a platform.
    /// </summary>
    public const int PlatformLayer = 8;

    // Build index 0 is the splash scene, as in the game's build settings.
    public static void Register()
    {
        // Registration order sets the build indices: the splash scene first, so LoadScene(0) in
        // Main opens it, then the menu, then each level in the order GameAsset lists them.
        UnitySceneManager.RegisterScene("splash", () => new GameObject("SplashScreenManager").AddComponent<SplashScreenManager>());
        UnitySceneManager.RegisterScene("menu", () =>
        {
            var go = new GameObject("Menu");
            go.AddComponent<MenuStarter>();
            go.AddComponent<AutoSave>();
        });
        // Each foreach iteration has its own level variable, so every registered lambda builds its
        // own level and not the last one.
        foreach (LevelAsset level in GameAsset.Instance.levels)
            UnitySceneManager.RegisterScene(level.levelSceneName, () => Level(level).SetActive(true));
    }

    // One blank placeholder level: a camera, the BEGINNING checkpoint on a strip of ground, the level end 24 units right.
    // The root is built inactive and activated last, so Melderel.SceneManager.Awake finds every Checkpoint.
    public static GameObject Level(LevelAsset level)
    {
        var root = new GameObject(level.levelSceneName);
        root.SetActive(false);
        // Set while the root is still inactive, so the level is already in place when that
        // component's Awake runs on activation.
        root.AddComponent<Melderel.SceneManager>().level = level;

        GameObject cam = Child(root, "Main Camera", new Vector3(0, 2, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        cam.AddComponent<CameraTrajectoryFollow>();
        cam.AddComponent<CameraObjectFollow>();
        // A mask of -1 has every bit set, so the raycast covers all layers.
        cam.AddComponent<CameraRaycast>().raycastMask = -1;
        var controller = cam.AddComponent<CameraController>();
        // The movement type is a non-public instance field, so it is set through reflection. If
        // the field is renamed, GetField returns null and this line throws.
        typeof(CameraController).GetField("_activeMovementType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(controller, CameraMovementTypes.trajectory);
        controller.raycaster = cam.AddComponent<Physics2DRaycaster>();
        controller.audioListener = cam.AddComponent<AudioListener>();
        // Both parallax cameras sit at zero local offset, so they move with the main camera.
        controller.paralaxCameraNear = Child(cam, "Paralax Near", Vector3.zero).AddComponent<Camera>();
        controller.paralaxCameraFar = Child(cam, "Paralax Far", Vector3.zero).AddComponent<Camera>();

        GameObject checkpoint = Child(root, "Checkpoint", new Vector3(0, 1, 0));
        // This is the level's first checkpoint asset; a level with an empty checkpoint list throws
        // here when its scene is built.
        checkpoint.AddComponent<Checkpoint>().checkpointAsset = level.checkpoints[0];
        // The 1 by 2 trigger is centred at y 1, so it spans y 0 to 2 and stands on the ground's
        // top edge.
        Box(checkpoint, new Vector2(1, 2), true);

        // Centred at x 12 and 40 wide, the ground spans x -8 to 32, under both the checkpoint at 0
        // and the end at 24. Being 1 high at y -0.5, its top is at y 0.
        GameObject ground = Child(root, "Ground", new Vector3(12, -0.5f, 0));
        ground.layer = PlatformLayer;
        Box(ground, new Vector2(40, 1), false);

        GameObject end = Child(root, "Level End", new Vector3(24, 1, 0));
        Box(end, new Vector2(1, 4), true);
        var load = end.AddComponent<LoadLevelTrigger>();
        var trigger = end.AddComponent<CollisionTrigger>();
        // Only colliders tagged Player set the trigger off.
        trigger.approveTags = new[] { "Player" };
        trigger.disableTriggerOnEnter = true;
        // The collider argument is ignored; any approved entry loads the next level.
        trigger.onTriggerEnter.AddListener(c => load.Load());
        return root;
    }

    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, the local position set next is relative to the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static void Box(GameObject go, Vector2 size, bool isTrigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = isTrigger;
    }
}

public static class Program
{
    // Rewired actions, by the key that drives their positive side (stubs/Plugins/Rewired/ReInput.cs).
    static readonly Dictionary<string, KeyCode> Actions = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
    {
        ["Move Horizontal"] = KeyCode.RightArrow, ["Jump"] = KeyCode.Space, ["Cursor Click"] = KeyCode.O, ["Cursor Mode"] = KeyCode.C,
        ["Menu"] = KeyCode.M, ["Back"] = KeyCode.Escape, ["Submit"] = KeyCode.Return,
    };

    const string Help = "commands: run N | hold KEY|ACTION [N] | press KEY|ACTION | tap X Y | tap OBJECT | touch OBJECT|X Y N | pad | quit";

    /// <summary>
    /// Empty lines and lines starting with # are skipped without an echo. Every other line is
    /// echoed, run and followed by one status line. An ArgumentException, as thrown by Key and
    /// Named, prints only its message, and any other exception prints in full; either way the loop
    /// goes on.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        UnitySceneManager.LoadScene(0);
        Console.WriteLine(Help);
        string line;
        // The loop ends at the end of input or once EngineLoop reports a quit request.
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine(e is ArgumentException ? e.Message : e.ToString()); }
            Status();
        }
        EngineLoop.SendApplicationQuit();
    }

    // The last word may be a frame count; the rest is a key, an action, an object or a screen point.
    static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0].ToLowerInvariant();
        int frames, last = words.Length;
        // A trailing integer counts as frames except after tap, whose Y must stay part of the
        // point. For example, "hold right 30" gives 30 frames and "right", and "touch 100 200 5"
        // gives 5 frames and "100 200".
        if (verb != "tap" && words.Length > 1 && int.TryParse(words[^1], out frames)) last--;
        else frames = 1;
        // Joins the words from index 1 up to the frame count, if there is one.
        string arg = string.Join(" ", words, 1, last - 1);
        switch (verb)
        {
            case "run": EngineLoop.RunFrames(frames); break;
            case "quit": Application.Quit(); break;
            case "pad": Rewired.ReInput.ConnectJoystick(); break;
            case "press":
            case "hold":
                KeyCode key = Key(arg);
                Input.SetKey(key, true);
                EngineLoop.RunFrames(frames);
                Input.SetKey(key, false);
                // One more frame after the release, so the game sees the key go up.
                EngineLoop.Step();
                break;
            case "tap":
                if (Point(arg, out Vector2 p)) PointerSimulator.Click(p);
                else PointerSimulator.Click(Named(arg));
                EngineLoop.Step();
                break;
            case "touch":
                // The pointer stays down for the given number of frames and is then released at
                // the same point or object.
                if (Point(arg, out Vector2 at)) { PointerSimulator.PointerDown(at); EngineLoop.RunFrames(frames); PointerSimulator.PointerUp(at); }
                else { GameObject go = Named(arg); PointerSimulator.PointerDown(go); EngineLoop.RunFrames(frames); PointerSimulator.PointerUp(go); }
                EngineLoop.Step();
                break;
            default: Console.WriteLine(Help); break;
        }
    }

    // Nothing is drawn, so after each command one line tells what a player would see.
    static void Status()
    {
        string[] screens = Array.ConvertAll(UnityEngine.Object.FindObjectsOfType<ScreenControl>(), c => c.screenID);
        Melderel.SceneManager level = Melderel.SceneManager.loadedScene;
        CALDAZACharacterController player = Melderel.SceneManager.GetPlayer();
        Console.WriteLine("[frame " + Time.frameCount + "] scene " + UnitySceneManager.GetActiveScene().name
            + (level != null ? " + " + level.level.levelSceneName + " (respawn at " + Melderel.SceneManager.respawnCheckpointAsset?.name + ")" : "")
            + ", screens: " + string.Join(" ", screens) + (player != null ? ", player at " + player.transform.position : ""));
    }

    static KeyCode Key(string name)
    {
        // Action names are tried first, then KeyCode names, then the name with "Arrow" added, so
        // "left" gives LeftArrow. All three lookups ignore case.
        if (Actions.TryGetValue(name, out KeyCode key)) return key;
        if (Enum.TryParse(name, true, out key) || Enum.TryParse(name + "Arrow", true, out key)) return key;
        throw new ArgumentException("no key or action '" + name + "'");
    }

    static bool Point(string arg, out Vector2 p)
    {
        string[] xy = arg.Split(' ');
        p = default;
        // Needs exactly two words that both parse as numbers; otherwise the argument is treated as
        // an object name.
        if (xy.Length != 2 || !float.TryParse(xy[0], out float x) || !float.TryParse(xy[1], out float y)) return false;
        p = new Vector2(x, y);
        return true;
    }

    // The first active object whose hierarchy path ends with the given name or path, a UI object first.
    static GameObject Named(string path)
    {
        GameObject found = null;
        // Matching compares the end of the full path after a "/". For example, "Menu/Play" matches
        // "/Canvas/Menu/Play", but "Play" does not match "/PlayButton". A matching RectTransform
        // object returns at once; otherwise the first match found is kept.
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (!PathOf(go.transform).EndsWith("/" + path)) continue;
            if (go.transform is RectTransform) return go;
            if (found == null) found = go;
        }
        if (found == null) throw new ArgumentException("no active object '" + path + "'");
        return found;
    }

    /// <summary>
    /// Builds paths such as "/Root/Child": each level adds "/" and its name, and a root object
    /// gives "/Root".
    /// </summary>
    static string PathOf(Transform t) => (t.parent == null ? "" : PathOf(t.parent)) + "/" + t.name;
}
