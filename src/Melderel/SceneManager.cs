/*
 * Tracks the level scenes loaded additively, along with their players and checkpoints, in static
 * state, and drives loading, unloading, spawning and respawning. Each scene's SceneManager
 * registers itself in Awake, becomes the loaded scene, collects the Checkpoint objects and
 * deactivates its own object. StartGame later runs a coroutine that picks or creates the
 * character, reactivates the scene and spawns the character at the respawn checkpoint. The load
 * methods store the respawn checkpoint asset before unloading the last registered scene, so the
 * respawnCheckpoint lookup in the next scene uses that asset. The shared _spawning flag makes
 * Spawn, Respawn and RespawnAllCharacters ignore calls while it is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Melderel
{
    public class SceneManager : MonoBehaviour
    {
        public static OnInputDelegate OnInputEnabled;
        public static OnInputDelegate OnInputDisabled;
        public static OnSpawnDelegate OnFirstSpawn;
        /// <summary>
        /// Set back to STANDARD by ContinueAsPremium once its transition completes.
        /// </summary>
        public static GameType gameType = GameType.STANDARD;
        /// <summary>
        /// Reset to false by every SceneManager's Awake, so it only lasts until the next scene
        /// wakes.
        /// </summary>
        public static bool continuedChallengeMode = false;

        /// <summary>
        /// Created lazily by AddPlayer and null until then. GetPlayer treats index 0 as the main
        /// player.
        /// </summary>
        protected static List<CALDAZACharacterController> _players;
        /// <summary>
        /// Set by Spawn, Respawn, RespawnAllCharacters and StartGameInternal. Cleared at the start
        /// of RespawnInternal and in the transition callbacks.
        /// </summary>
        protected static bool _spawning;
        /// <summary>
        /// Set by StartGameInternal and cleared whenever any SceneManager is destroyed.
        /// </summary>
        protected static bool _inGame;
        /// <summary>
        /// Holds scenes in Awake order. The parameterless UnloadScene takes the last entry.
        /// </summary>
        protected static List<SceneManager> _scenes;
        protected static CheckpointAsset _respawnCheckpointAsset;
        protected static string _lastLoadedSceneUID;
        /// <summary>
        /// Points to the most recently awakened scene. It is cleared when that scene is unloaded
        /// through UnloadScene(SceneManager) or destroyed.
        /// </summary>
        protected static SceneManager _loadedScene;

        /// <summary>
        /// Matched against GameAsset.Instance.levels and by GetScene. Its levelSceneName is the
        /// name used to unload this scene.
        /// </summary>
        public LevelAsset level;
        /// <summary>
        /// When set, StartGameInternal uses this character instead of instantiating one from
        /// Resources.
        /// </summary>
        public CALDAZACharacterController characterController;
        public static AddSceneDelegate OnAddSceneHandler;
        public static RemoveSceneDelegate OnRemoveSceneHandler;
        public bool debugGame;
        /// <summary>
        /// Filled once in Awake and searched by respawnCheckpoint and GetCheckpoint.
        /// </summary>
        protected Checkpoint[] _checkpoints;
        public static bool inGame
        {
            get { return _inGame; }
        }

        /// <summary>
        /// Ignores null and duplicates, so the first player added stays the one GetPlayer returns.
        /// </summary>
        public static void AddPlayer(CALDAZACharacterController player)
        {
            if (player == null)
                return;

            if (_players == null)
                _players = new List<CALDAZACharacterController>() { player };
            else
            {
                if (_players.Contains(player))
                    return;

                _players.Add(player);
            }
        }

        /// <summary>
        /// Removes the player from the list and, unless it is already being destroyed, passes the
        /// controller component itself to Destroy.
        /// </summary>
        public static void RemovePlayer(CALDAZACharacterController player)
        {
            if (_players == null || _players.Count == 0 || player == null)
                return;

            _players.Remove(player);
            if (!player.beingDestroyed)
                Destroy(player);
        }

        /// <summary>
        /// Destroys each player's whole GameObject unless it is already being destroyed, nulls the
        /// slot, then empties the list.
        /// </summary>
        public static void ClearAllPlayers()
        {
            if (_players == null || _players.Count == 0)
                return;

            for (var i = 0; i < _players.Count; i++)
            {
                if (_players[i] == null)
                    continue;

                if (!_players[i].beingDestroyed)
                    Destroy(_players[i].gameObject);

                _players[i] = null;
            }

            _players.Clear();
        }

        /// <summary>
        /// Left null by the load calls when no checkpoint is given, which makes respawnCheckpoint
        /// choose the BEGINNING checkpoint.
        /// </summary>
        public static CheckpointAsset respawnCheckpointAsset
        {
            get { return _respawnCheckpointAsset; }
            set { _respawnCheckpointAsset = value; }
        }
        public static void ResetLastLoadedScene()
        {
            _lastLoadedSceneUID = null;
        }

        public static string lastLoadedSceneUID
        {
            get { return _lastLoadedSceneUID; }
        }

        public static SceneManager loadedScene
        {
            get { return _loadedScene; }
        }

        /// <summary>
        /// Logs an error and returns null when no scene is loaded or it has no checkpoints.
        /// Example: given checkpoints [A (asset X), B (BEGINNING)], no asset yields B, and asset Y
        /// yields A with a warning.
        /// </summary>
        public static Checkpoint respawnCheckpoint
        {
            get
            {
                if (_loadedScene == null)
                {
                    Debug.LogError("Loaded Scene cannot be null!");
                    return null;
                }

                var checkpoints = _loadedScene._checkpoints;
                if (checkpoints == null || checkpoints.Length == 0)
                {
                    Debug.LogError("No Checkpoint in scene!");
                    return null;
                }

                // Without a chosen asset, the first BEGINNING checkpoint wins, then checkpoints[0]. With
                // an asset, the match is by reference, with checkpoints[0] as the fallback.
                if (_respawnCheckpointAsset == null)
                {
                    for (var i = 0; i < checkpoints.Length; i++)
                    {
                        if (checkpoints[i] == null || checkpoints[i].checkpointAsset == null || checkpoints[i].checkpointAsset.type != CheckpointType.BEGINNING)
                            continue;

                        return checkpoints[i];
                    }

                    Debug.LogWarning("No Checkpoint is set as beginning, taking first");
                    return checkpoints[0];
                }

                for (var i = 0; i < checkpoints.Length; i++)
                {
                    if (checkpoints[i] == null || checkpoints[i].checkpointAsset == null || checkpoints[i].checkpointAsset != _respawnCheckpointAsset)
                        continue;

                    return checkpoints[i];
                }

                Debug.LogWarning("Checkpoint not found, taking first");
                return checkpoints[0];
            }
        }

        /// <summary>
        /// Duplicates are not checked, but Awake is the only caller, once per instance.
        /// </summary>
        protected static void AddScene(SceneManager scene)
        {
            if (_scenes == null)
                _scenes = new List<SceneManager>();

            _scenes.Add(scene);
        }

        protected static void RemoveScene(SceneManager scene)
        {
            if (_scenes == null)
                return;

            _scenes.Remove(scene);
        }

        /// <summary>
        /// Resets the cutscene, tutorial and challenge flags each time a level scene wakes.
        /// </summary>
        void Awake()
        {
            SceneManager.continuedChallengeMode = false;
            Cutscene.SetInCutScene (false);
            TutorialTrigger.showContols = true;
            TutorialTrigger.showJumpButtonButton = true;
            TutorialTrigger.showMoveLeftButton = true;
            TutorialTrigger.showMoveRightButton = true;
            TutorialTrigger.tutorialMode = false;
            _loadedScene = this;
            AddScene(this);
            // Must run before the deactivation below, because FindObjectsOfType returns only
            // active objects and checkpoints under this object would otherwise be missed.
            _checkpoints = FindObjectsOfType<Checkpoint>();
            if (OnAddSceneHandler != null)
                OnAddSceneHandler(this);

            // Deactivates this object and its children so the level stays dormant until
            // StartGameInternal activates it.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The _scenes list is non-null here because Awake already added this instance.
        /// </summary>
        void OnDestroy()
        {
            _inGame = false;
            if (OnRemoveSceneHandler != null)
                OnRemoveSceneHandler(this);

            _scenes.Remove(this);
            if (_loadedScene == this)
                _loadedScene = null;
        }

        /// <summary>
        /// Returns without doing anything when the scene name is null. Otherwise the checkpoint
        /// asset is stored before the previous scene is unloaded so the new scene's respawn lookup
        /// sees it.
        /// </summary>
        public static void LoadScene(LevelAsset levelAsset, CheckpointAsset checkpointAsset = null)
        {
            var name = levelAsset.levelSceneName;
            if (name == null)
                return;

            _respawnCheckpointAsset = checkpointAsset;
            UnloadScene();
            Debug.Log("Load Scene: " + name);
            _lastLoadedSceneUID = levelAsset.guid;
            // Additive mode keeps the other open scenes loaded, so only the unloaded level is
            // replaced. The new scene's SceneManager then registers itself in Awake.
            UnityEngine.SceneManagement.SceneManager.LoadScene(name, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Same steps as LoadScene, but it returns the async operation, or null when the scene name
        /// is null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(LevelAsset levelAsset, CheckpointAsset checkpointAsset = null)
        {
            var name = levelAsset.levelSceneName;
            if (name == null)
                return null;

            _respawnCheckpointAsset = checkpointAsset;
            UnloadScene();
            _lastLoadedSceneUID = levelAsset.guid;
            return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Finds the loaded level's index in GameAsset.Instance.levels and takes the next level, or
        /// the main menu after the last one. Example: with levels [L0, L1, L2], loaded L1 gives L2
        /// and loaded L2 gives mainMenu. If no scene is loaded or the level is not in the list, it
        /// returns null without unloading anything.
        /// </summary>
        public static AsyncOperation LoadNextSceneAsync()
        {
            LevelAsset nextLevel = null;
            var levels = GameAsset.Instance.levels;
            if (loadedScene != null && loadedScene.level != null)
                for (var i = 0; i < levels.Length; i++)
                    if (levels[i] == loadedScene.level)
                    {
                        if (i < levels.Length - 1)
                            nextLevel = levels[i + 1];
                        else nextLevel = GameAsset.Instance.mainMenu;
                        break;
                    }

            if (nextLevel == null)
                return null;
            // If the next level has no checkpoints, the previously stored checkpoint asset is
            // kept.
            if(nextLevel.checkpoints != null && nextLevel.checkpoints.Length > 0)
                _respawnCheckpointAsset = nextLevel.checkpoints[0];

            UnloadScene();
            // A hidden level is swapped for the main menu outside debug mode, and the checkpoint
            // asset chosen above stays as it is.
            if (nextLevel.hidden && !SaveManager.debugMode)
                nextLevel = GameAsset.Instance.mainMenu;
            Debug.Log("Load Scene Async: " + nextLevel.levelSceneName + ", CheckpointAsset: " + (_respawnCheckpointAsset != null ? _respawnCheckpointAsset.name : "none"));
            _lastLoadedSceneUID = nextLevel.guid;
            return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextLevel.levelSceneName, LoadSceneMode.Additive);
        }

        /// <summary>
        /// Logs a warning and does nothing when no scene is registered.
        /// </summary>
        public static void UnloadScene()
        {
            if (_scenes == null || _scenes.Count == 0)
            {
                Debug.LogWarning("No Scene was loaded, cannot unload!");
                return;
            }

            UnloadScene(_scenes[_scenes.Count-1]);
        }

        /// <summary>
        /// The scene stays in _scenes until its OnDestroy removes it. The unused-asset pass follows
        /// every unload.
        /// </summary>
        public static void UnloadScene(SceneManager scene)
        {
            if (scene == null)
            {
                Debug.LogWarning("Unload Scene cannot be null!");
                return;
            }

            Debug.Log("Unload Scene: " + scene.name);
            if (_loadedScene == scene)
                _loadedScene = null;
            UnityEngine.SceneManagement.SceneManager.UnloadScene(scene.level.levelSceneName);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Looks the scene up by level. Unlike the SceneManager overload, it leaves _loadedScene to
        /// be cleared by OnDestroy.
        /// </summary>
        public static void UnloadScene(LevelAsset levelAsset)
        {
            var name = levelAsset.levelSceneName;
            if (name == null)
                return;

            var scene = GetScene(levelAsset);
            if (scene == null)
            {
                Debug.LogWarning("Unload Scene: " + name + ", scene not found!");
                return;
            }

            Debug.Log("Unload Scene: " + name);
            UnityEngine.SceneManagement.SceneManager.UnloadScene(scene.level.levelSceneName);
            Resources.UnloadUnusedAssets();
        }

        public static CALDAZACharacterController GetPlayer()
        {
            if (_players == null || _players.Count == 0)
                return null;

            return _players[0];
        }

        /// <summary>
        /// Returns the live list, which is null before any player is added.
        /// </summary>
        public static List<CALDAZACharacterController> GetPlayers()
        {
            return _players;
        }

        /// <summary>
        /// Prunes entries that compare equal to null (destroyed objects) while scanning. The i--
        /// keeps the index on the element shifted into the removed slot. Returns the first match or
        /// null.
        /// </summary>
        public static SceneManager GetScene(LevelAsset levelAsset)
        {
            SceneManager scene = null;
            for (var i = 0; i < _scenes.Count; i++)
            {
                if (_scenes[i] == null)
                {
                    _scenes.RemoveAt(i);
                    i--;
                    continue;
                }

                if (_scenes[i].level == levelAsset)
                {
                    scene = _scenes[i];
                    break;
                }
            }

            return scene;
        }

        /// <summary>
        /// Matches the asset by reference in the loaded scene only. Unlike respawnCheckpoint, it
        /// has no fallback and logs nothing, returning null on any miss.
        /// </summary>
        public static Checkpoint GetCheckpoint(CheckpointAsset checkpointAsset)
        {
            if (_loadedScene == null)
                return null;

            var checkpoints = _loadedScene._checkpoints;
            if (checkpointAsset == null || checkpoints == null || checkpoints.Length == 0)
                return null;

            for (var i = 0; i < checkpoints.Length; i++)
            {
                if (checkpoints[i] == null || checkpoints[i].checkpointAsset == null || checkpoints[i].checkpointAsset != checkpointAsset)
                    continue;

                return checkpoints[i];
            }

            return null;
        }

        /// <summary>
        /// Respawns at once, bypassing the _spawning guard, the time freeze and the transition.
        /// </summary>
        public static void RespawnImmediate(CALDAZACharacterController character)
        {
            RespawnInternal(character);
        }
        public static void RespawnImmediate()
        {
            RespawnInternal(GetPlayer());
        }
        /// <summary>
        /// The flag is cleared before the null check, so a null character still releases the spawn
        /// guard.
        /// </summary>
        internal static void RespawnInternal(CALDAZACharacterController character)
        {
            _spawning = false;
            if (character == null)
            {
                Debug.LogWarning("Character is null! Cannot respawn!");
                return;
            }

			// Triggers are disabled before the character state is reset and re-enabled only after
			// the teleport.
			character.DisableAllTriggers ();
            character.ResetJump();
            character.ResetVelocity();
            character.ResetRotation();
            var checkpoint = respawnCheckpoint;
            if (checkpoint == null)
                return;

            // A spawn point takes precedence. Otherwise a ray is cast down 5 units from 0.25 above
            // the checkpoint against platformMask. Example: a checkpoint at (3, 2) over ground at
            // y = 0 casts from (3, 2.25) and lands at (3, 0). With no hit, the checkpoint position
            // itself is used.
            if (checkpoint.spawnPoint != null)
                character.Teleport(checkpoint.spawnPoint.position);
            else
            {
                var origin = (Vector2)checkpoint.transform.position + Vector2.up * 0.25f;
                var hit = Physics2D.Raycast(origin, -Vector2.up, 5, character.platformMask);
                if (hit)
                    character.Teleport(hit.point);
                else character.Teleport(checkpoint.transform.position);
            }
            

            character.RespawnTime();
            character.caldazaAnimationController.WakeUp();
			character.EnableAllTriggers ();
            // The checkpoint's respawn event fires last, after the character is placed and its
            // triggers are back on.
            checkpoint.onRespawn.Invoke(checkpoint);
        }

        /// <summary>
        /// If a spawn is in progress, it waits a single frame, not until the spawn ends. The camera
        /// is disabled until CoroutineSpawn enables it again.
        /// </summary>
        protected static IEnumerator StartGameInternal()
        {
            _inGame = true;
            if (_spawning)
                yield return null;
            AnalyticsManager.ClearDeaths();
            AnalyticsManager.WriteCheckpointTime();
            _spawning = true;
            if(CameraController.instance != null)
                CameraController.instance.camera.enabled = false;

            CALDAZACharacterController character;
            if (_loadedScene.characterController != null)
                character = _loadedScene.characterController;
            else
            {
                // Parenting under the scene object places the character in this level's hierarchy,
                // so it is destroyed along with it.
                character = (CALDAZACharacterController)Instantiate(Resources.Load<CALDAZACharacterController>("MainCharacter"));
                character.transform.SetParent(_loadedScene.transform);
            }
            AddPlayer(character);
            // The character is kept inactive through InitCharacter and is activated by
            // CoroutineSpawn only after it has been positioned.
            character.gameObject.SetActive(false);
            character.InitCharacter();
            _loadedScene.gameObject.SetActive(true);
            Coroutiner.Add(CoroutineSpawn(character, true));

        }

        /// <summary>
        /// Freezes time during the respawn. The transition callback restores the scale captured
        /// beforehand (for example 1 → 0 → 1) and clears the flag.
        /// </summary>
        public static void Spawn(CALDAZACharacterController character)
        {
            if (_spawning)
                return;

            _spawning = true;

            var previousTimeScale = Time.timeScale;
            Time.timeScale = 0;
            RespawnInternal(character);

            CameraController.ForceUpdate ();
            CameraController.ShowTransition(false, 0.5f, character.trigger.transform, delegate()
                {
                    Time.timeScale = previousTimeScale;
                    _spawning = false;
                }, TransitionType.DEFAULT);
        }

        /// <summary>
        /// WaitForEndOfFrame is unaffected by the zero time scale, so this coroutine keeps
        /// advancing while the game is frozen.
        /// </summary>
        protected static IEnumerator CoroutineSpawn(CALDAZACharacterController character, bool firstSpawn = false)
        {
            yield return new WaitForEndOfFrame();

            var previousTimeScale = Time.timeScale;
            Time.timeScale = 0;
            // Positions the character while it is still inactive, then activates it.
            RespawnInternal(character);
            character.gameObject.SetActive(true);

            CameraController.ForceUpdate ();

            // The camera is re-enabled only after the frame in which it was force-updated to the
            // spawn position.
            yield return new WaitForEndOfFrame ();

            if(CameraController.instance != null)
                CameraController.instance.camera.enabled = true;

            CameraController.ShowTransition(false, 0.5f, character.trigger.transform, delegate()
                {

					Time.timeScale = previousTimeScale;
                    _spawning = false;
                    // The checkpoint passed to OnFirstSpawn is resolved again at callback time.
                    if (firstSpawn && OnFirstSpawn != null)
                        OnFirstSpawn(character, respawnCheckpoint);
                }, TransitionType.DEFAULT);


            character.caldazaAnimationController.WakeUp();
        }

        /// <summary>
        /// Only sets the guard and plays the death animation. Nothing shown here respawns the
        /// character or clears the flag afterwards.
        /// </summary>
        public static void Respawn(CALDAZACharacterController character, DEATH_TYPE type = DEATH_TYPE.DEFAULT)
        {
            if (_spawning)
                return;

            _spawning = true;
            character.caldazaAnimationController.Die(type);
        }

        /// <summary>
        /// Respawns every active controller in the loaded scenes, including ones not registered as
        /// players, and clears the flag at the end.
        /// </summary>
        public static void RespawnAllCharacters()
        {
            if (_spawning)
                return;

            _spawning = true;
            var characters = FindObjectsOfType<CALDAZACharacterController>();
            for (var i = 0; i < characters.Length; i++)
            {
                if (characters[i] == null)
                    continue;

                RespawnInternal(characters[i]);
            }

            _spawning = false;
        }

        /// <summary>
        /// The checkpoint time is written even when the call then bails out because no scene is
        /// loaded.
        /// </summary>
        public static void StartGame()
        {
            AnalyticsManager.WriteCheckpointTime();


            if (_loadedScene == null)
            {
                Debug.LogWarning("Cannot start game before scene was properly loaded!");
                return;
            }

            Coroutiner.Add(StartGameInternal());
        }

        public static void PuzzleCompleted()
        {
            
            var player = GetPlayer ();
            if (player == null)
                return;

			player.caldazaAnimationController.Idle(IDLE_TYPE.BACKFLIP);
        }

        /// <summary>
        /// Saves, blocks pausing and input, and makes the player cinematic. The transition callback
        /// then re-allows pausing, shows BlackCam and loads the first level with no checkpoint
        /// asset.
        /// </summary>
        public static void RestartChallenge()

        {
            SaveManager.Save();
            ScreenControl.CanPauseGame = false;
            var player = SceneManager.GetPlayer();
            player.EnablePlayerInput(false);
            TutorialTrigger.ShowControls(false);
            player.caldazaAnimationController.cinematic = true;
            CameraController.ShowTransition (true, 1, GetPlayer ().transform, delegate {
                ScreenControl.CanPauseGame = true;
                BlackCam.visible = true;
                CanvasSwitcher.instance.loadLevel(GameAsset.Instance.levels[0], null);
            }, TransitionType.DEFAULT);

        }

        /// <summary>
        /// Follows the same steps as RestartChallenge, but switches to STANDARD and reloads the
        /// respawn checkpoint's level at that checkpoint. With no stored asset, nothing is loaded
        /// after the transition.
        /// </summary>
        public static void ContinueAsPremium()
        {
            ScreenControl.CanPauseGame = false;
            var player = SceneManager.GetPlayer();
            player.EnablePlayerInput(false);
            TutorialTrigger.ShowControls(false);
            player.caldazaAnimationController.cinematic = true;
            CameraController.ShowTransition (true, 1, GetPlayer ().transform, delegate {
				ScreenControl.CanPauseGame = true;
                BlackCam.visible = true;
                gameType = GameType.STANDARD;
                if (respawnCheckpointAsset != null)
                    CanvasSwitcher.instance.loadLevel(respawnCheckpointAsset.level, respawnCheckpointAsset);
            }, TransitionType.DEFAULT);
        }

        /// <summary>
        /// The explicit values keep the numeric form of each member fixed.
        /// </summary>
        public enum GameType
        {
            STANDARD = 0,
            CHALLENGE = 1
        }

        public delegate void RemoveSceneDelegate(SceneManager sceneManager);
        public delegate void AddSceneDelegate(SceneManager sceneManager);
        public delegate void OnInputDelegate(CALDAZACharacterController character, CALDAZAInput input);
        public delegate void OnSpawnDelegate(CALDAZACharacterController character, Checkpoint checkpoint);
    }
}
