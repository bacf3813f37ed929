// Stand-in for InControl's PlayerActionSet, PlayerAction and PlayerTwoAxisAction and the binding
// enums CharacterActions names. An action is down while any of its bindings is down; WasPressed and
// WasReleased compare with the state recorded at the end of the frame before (on Engine.tick).
// Keys and mouse buttons are read from UnityEngine.Input; no gamepad is attached here, so
// InputControlType bindings are never down.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        Space,
        W,
        A,
        S,
        D,
        R,
        F,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public enum Mouse
    {
        LeftButton,
        PositiveScrollWheel,
        NegativeScrollWheel
    }

    public enum InputControlType
    {
        Action1,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight
    }

    /// <summary>A set of named actions; CharacterActions makes its actions in its constructor.</summary>
    public abstract class PlayerActionSet
    {
        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction(name);
        }
    }

    public class PlayerAction
    {
        private static readonly List<PlayerAction> _all = new List<PlayerAction>();

        private readonly List<Func<bool>> _bindings = new List<Func<bool>>();
        private bool _wasDown;

        internal readonly string name;

        static PlayerAction()
        {
            Engine.tick += RecordFrame;
        }

        internal PlayerAction(string name)
        {
            this.name = name;
            _all.Add(this);
        }

        public void AddDefaultBinding(Key key)
        {
            KeyCode code = ToKeyCode(key);
            _bindings.Add(() => Input.GetKey(code));
        }

        public void AddDefaultBinding(Mouse control)
        {
            switch (control)
            {
                case Mouse.LeftButton:
                    _bindings.Add(() => Input.GetMouseButton(0));
                    break;
                case Mouse.PositiveScrollWheel:
                    _bindings.Add(() => Input.mouseScrollDelta.y > 0f);
                    break;
                case Mouse.NegativeScrollWheel:
                    _bindings.Add(() => Input.mouseScrollDelta.y < 0f);
                    break;
            }
        }

        /// <summary>A gamepad control: there are no gamepads, so it is never down.</summary>
        public void AddDefaultBinding(InputControlType control)
        {
            _bindings.Add(() => false);
        }

        public bool IsPressed
        {
            get
            {
                foreach (Func<bool> binding in _bindings)
                {
                    if (binding()) return true;
                }
                return false;
            }
        }

        public bool WasPressed { get { return IsPressed && !_wasDown; } }

        public bool WasReleased { get { return !IsPressed && _wasDown; } }

        /// <summary>End of frame: what each action is now becomes the previous frame's state.</summary>
        private static void RecordFrame()
        {
            foreach (PlayerAction action in _all) action._wasDown = action.IsPressed;
        }

        private static KeyCode ToKeyCode(Key key)
        {
            switch (key)
            {
                case Key.Space: return KeyCode.Space;
                case Key.W: return KeyCode.W;
                case Key.A: return KeyCode.A;
                case Key.S: return KeyCode.S;
                case Key.D: return KeyCode.D;
                case Key.R: return KeyCode.R;
                case Key.F: return KeyCode.F;
                case Key.UpArrow: return KeyCode.UpArrow;
                case Key.DownArrow: return KeyCode.DownArrow;
                case Key.LeftArrow: return KeyCode.LeftArrow;
                default: return KeyCode.RightArrow;
            }
        }
    }

    /// <summary>A two-axis action; CharacterActions declares one but never creates or binds it.</summary>
    public class PlayerTwoAxisAction
    {
    }
}
