/*
 * Declares the player's input actions as an InControl action set and supplies their default
 * bindings. The constructor registers seven named button actions, and CreateBindings builds a new
 * set and gives each of them gamepad, keyboard or mouse defaults. A set made with the bare
 * constructor has the actions but no bindings.
 */
using UnityEngine;
using InControl;

public class CharacterActions : PlayerActionSet
{
    public PlayerAction Action;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction In;
    public PlayerAction Out;
    public PlayerTwoAxisAction Move;

    public CharacterActions()
    {
        // Each action is registered under its string name inside this set; the fields only keep
        // references to what was registered.
        Action = CreatePlayerAction("Action");
        Up = CreatePlayerAction("Up");
        Down = CreatePlayerAction("Down");
        Left = CreatePlayerAction("Left");
        Right = CreatePlayerAction("Right");
        In = CreatePlayerAction("In");
        Out = CreatePlayerAction("Out");
    }

    public static CharacterActions CreateBindings()
    {
        var actions = new CharacterActions();

        // Action answers to the first face button, a left mouse click or Space; each direction
        // below takes its D-pad direction, left stick direction, a WASD key and an arrow key.
        actions.Action.AddDefaultBinding(InputControlType.Action1);
        actions.Action.AddDefaultBinding(Mouse.LeftButton);
        actions.Action.AddDefaultBinding(Key.Space);

        actions.Up.AddDefaultBinding(InputControlType.DPadUp);
        actions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.Up.AddDefaultBinding(Key.W);
        actions.Up.AddDefaultBinding(Key.UpArrow);

        actions.Down.AddDefaultBinding(InputControlType.DPadDown);
        actions.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        actions.Down.AddDefaultBinding(Key.S);
        actions.Down.AddDefaultBinding(Key.DownArrow);

        actions.Left.AddDefaultBinding(InputControlType.DPadLeft);
        actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.Left.AddDefaultBinding(Key.A);
        actions.Left.AddDefaultBinding(Key.LeftArrow);

        actions.Right.AddDefaultBinding(InputControlType.DPadRight);
        actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.Right.AddDefaultBinding(Key.D);
        actions.Right.AddDefaultBinding(Key.RightArrow);

        // In and Out mirror each other on opposite scroll directions, with R and F as keyboard
        // equivalents.
        actions.In.AddDefaultBinding(Mouse.PositiveScrollWheel);
        actions.In.AddDefaultBinding(Key.R);

        actions.Out.AddDefaultBinding(Mouse.NegativeScrollWheel);
        actions.Out.AddDefaultBinding(Key.F);

        return actions;
    }
}
