// Stand-in for Rewired's ReInput, Player, controllers and joysticks: one player whose actions read the engine stand-in's Input keys.
//
// Action -> keys (positive / negative side of an axis):
//   Move Horizontal    RightArrow, D   /  LeftArrow, A
//   Jump               Space
//   Cursor Horizontal  L               /  J
//   Cursor Vertical    I               /  K
//   Cursor Click       O
//   Cursor Mode        C
//   Menu               M
//   Back               Escape, Backspace
//   Submit             Return, KeypadEnter
//   Select Horizontal  RightArrow      /  LeftArrow
//   Select Vertical    UpArrow         /  DownArrow
// A game pad is connected as one is plugged into the phone (ConnectJoystick, the host's `pad` command):
// it is listed in every player's controllers.Joysticks. Until then none is, as on a phone without one.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Joystick }

    public static class ReInput
    {
        static PlayerHelper _players;

        public static PlayerHelper players
        {
            get
            {
                if (_players == null)
                    _players = new PlayerHelper();
                return _players;
            }
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> _list = new List<Player> { new Player() };

            public IList<Player> Players { get { return _list; } }
        }

        public static void ConnectJoystick()
        {
            foreach (Player player in players.Players)
                player.controllers.Joysticks.Add(new Joystick { isConnected = true });
        }
    }

    public class Joystick
    {
        public ControllerType type { get { return ControllerType.Joystick; } }
        public bool isConnected { get; internal set; }
    }

    public class Player
    {
        sealed class ActionKeys
        {
            public KeyCode[] positive;
            public KeyCode[] negative;

            public ActionKeys(KeyCode[] positive, KeyCode[] negative)
            {
                this.positive = positive;
                this.negative = negative;
            }
        }

        static readonly Dictionary<string, ActionKeys> Map = new Dictionary<string, ActionKeys>
        {
            { "Move Horizontal", new ActionKeys(new[] { KeyCode.RightArrow, KeyCode.D }, new[] { KeyCode.LeftArrow, KeyCode.A }) },
            { "Jump", new ActionKeys(new[] { KeyCode.Space }, new KeyCode[0]) },
            { "Cursor Horizontal", new ActionKeys(new[] { KeyCode.L }, new[] { KeyCode.J }) },
            { "Cursor Vertical", new ActionKeys(new[] { KeyCode.I }, new[] { KeyCode.K }) },
            { "Cursor Click", new ActionKeys(new[] { KeyCode.O }, new KeyCode[0]) },
            { "Cursor Mode", new ActionKeys(new[] { KeyCode.C }, new KeyCode[0]) },
            { "Menu", new ActionKeys(new[] { KeyCode.M }, new KeyCode[0]) },
            { "Back", new ActionKeys(new[] { KeyCode.Escape, KeyCode.Backspace }, new KeyCode[0]) },
            { "Submit", new ActionKeys(new[] { KeyCode.Return, KeyCode.KeypadEnter }, new KeyCode[0]) },
            { "Select Horizontal", new ActionKeys(new[] { KeyCode.RightArrow }, new[] { KeyCode.LeftArrow }) },
            { "Select Vertical", new ActionKeys(new[] { KeyCode.UpArrow }, new[] { KeyCode.DownArrow }) },
        };

        readonly ControllerHelper _controllers = new ControllerHelper();

        public ControllerHelper controllers { get { return _controllers; } }

        static ActionKeys Keys(string action)
        {
            ActionKeys keys;
            if (action == null || !Map.TryGetValue(action, out keys))
            {
                Debug.LogError("Rewired: unknown action " + action);
                return new ActionKeys(new KeyCode[0], new KeyCode[0]);
            }
            return keys;
        }

        static bool Any(KeyCode[] keys)
        {
            foreach (KeyCode k in keys)
            {
                if (Input.GetKey(k))
                    return true;
            }
            return false;
        }

        static bool AnyDown(KeyCode[] keys)
        {
            bool down = false;
            foreach (KeyCode k in keys)
            {
                if (Input.GetKeyDown(k))
                    down = true;
                else if (Input.GetKey(k))
                    return false;
            }
            return down;
        }

        /// <summary>
        /// Reads only keyboard keys, so a connected Joystick never drives an action, unlike
        /// Rewired, which maps pad input to actions.
        /// </summary>
        public float GetAxis(string action)
        {
            ActionKeys keys = Keys(action);
            return (Any(keys.positive) ? 1f : 0f) - (Any(keys.negative) ? 1f : 0f);
        }

        public Vector2 GetAxis2D(string xAction, string yAction)
        {
            return new Vector2(GetAxis(xAction), GetAxis(yAction));
        }

        public bool GetButton(string action)
        {
            return Any(Keys(action).positive);
        }

        public bool GetButtonDown(string action)
        {
            return AnyDown(Keys(action).positive);
        }

        public bool GetNegativeButton(string action)
        {
            return Any(Keys(action).negative);
        }

        public bool GetNegativeButtonDown(string action)
        {
            return AnyDown(Keys(action).negative);
        }

        public sealed class ControllerHelper
        {
            readonly List<Joystick> _joysticks = new List<Joystick>();

            public IList<Joystick> Joysticks { get { return _joysticks; } }

            public int joystickCount { get { return _joysticks.Count; } }
        }
    }
}
