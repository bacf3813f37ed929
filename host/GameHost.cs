// The host's commands: each plays what the engine would do for a player's input, then runs at
// least one frame of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns one typed line at a time into the input a player would give, then advances the game by
/// frames. Execute strips everything after a '#' and dispatches on the first word. The handlers set
/// the mouse position and button, keys or UIToggle values, drive a drag, or call a game method by
/// reflection. Components are picked as the Nth active instance of a type from this game's
/// assembly, and screen points come from tiles or objects projected through a camera. Start must
/// run first, since it sets the scene builder and loads the first scene.
/// </summary>
public class GameHost
{
    /// <summary>
    /// FindType searches only the types of this assembly.
    /// </summary>
    private static readonly Assembly _game = typeof(Welbevio).Assembly;

    /// <summary>Registers the scene builder and loads the Start scene as the player does on launch.</summary>
    public void Start()
    {
        Engine.sceneBuilder = Scenes.Build;
        Engine.LoadNow(Welbevio.startScene, LoadSceneMode.Single);
        Engine.Frame();
    }

    public void Frames(int count)
    {
        // Stops early once a quit is requested. A count of zero or less runs no frame.
        for (int i = 0; i < count && !Engine.quitRequested; i++) Engine.Frame();
    }

    public void Execute(string line)
    {
        int hash = line.IndexOf('#');
        // A '#' inside a quoted press argument also cuts the line there.
        if (hash >= 0) line = line.Substring(0, hash);
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Keeps the original spacing after the command word, so press can find quoted arguments in
        // it.
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                // Converts seconds to frames, rounding, with at least one frame. If frameTime is
                // 1/60, "wait 0.5" runs 30 frames and "wait 0" runs one. It returns without the
                // extra frame below.
                Frames(Math.Max(1, (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.frameTime)));
                return;
            case "press": Press(rest); break;
            case "toggle": Toggle(words); break;
            case "dragdrop": DragDrop(words); break;
            case "mouse":
                // Any second word other than down or up only moves the pointer.
                Input.mousePosition = Target(words.Skip(2).ToArray());
                if (words[1] == "down") Input.SetMouseButton(0, true);
                else if (words[1] == "up") Input.SetMouseButton(0, false);
                break;
            case "click":
                Input.mousePosition = Target(words.Skip(1).ToArray());
                // The button is held for one frame, and the frame at the end of Execute then shows
                // the release, so a click takes two frames.
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                break;
            case "key":
                // Key names match KeyCode members, ignoring case.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Input.SetKey(key, true);
                Frames(1);
                Input.SetKey(key, false);
                break;
            case "show": Console.Write(Show.Screen()); return;
            case "quit": Engine.quitRequested = true; return;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
        // Every command that breaks out of the switch gets one frame, so the game reacts before
        // the next line is read.
        Frames(1);
    }

    /// <summary>The Nth (from 1) active component of the named type, as "Type@N".</summary>
    public static Component Find(string spec)
    {
        string[] parts = spec.Split('@');
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        Type type = FindType(parts[0]);
        Component c = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Component>())
            .Where(type.IsInstanceOfType).Skip(n - 1).FirstOrDefault();
        if (c == null) throw new ArgumentException("no active " + spec);
        return c;
    }

    public static Type FindType(string name)
    {
        // If two types share a simple name, the first in GetTypes order wins.
        Type type = _game.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
        if (type == null) throw new ArgumentException("no type " + name);
        return type;
    }

    private static string Spec(string[] words, ref int i)
    {
        string spec = words[i++];
        // Accepts "Type @2" as two words; "Type@2" already arrives as one word.
        if (i < words.Length && words[i].StartsWith("@")) spec += words[i++];
        return spec;
    }

    /// <summary>press TYPE.METHOD [ARGS...] [@N]: what a bound button, toggle, slider or trigger does.</summary>
    private void Press(string rest)
    {
        string[] words = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Only a separate trailing "@N" word selects the instance. It is cut from rest so it is
        // not passed as an argument.
        string index = words.Length > 1 && words[words.Length - 1].StartsWith("@") ? words[words.Length - 1] : "";
        if (index != "") rest = rest.Substring(0, rest.LastIndexOf('@')).Trim();
        // Everything before the last dot is the type, so a full type name with dots still works.
        int dot = words[0].LastIndexOf('.');
        string typeName = words[0].Substring(0, dot), method = words[0].Substring(dot + 1);
        Component target = Find(typeName + index);
        string argText = rest.Substring(words[0].Length).Trim();
        // "quoted words" pass as one argument
        string[] args = System.Text.RegularExpressions.Regex.Matches(argText, "\"([^\"]*)\"|\\S+").Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Value).ToArray();
        MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(x => x.Name == method).OrderBy(x => Math.Abs(x.GetParameters().Length - args.Length)).FirstOrDefault();
        if (m == null) throw new ArgumentException("no method " + method + " on " + typeName);
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            bool last = i == ps.Length - 1;
            // A final string parameter takes every remaining argument joined by spaces. For
            // example, "press Note.Say hi there" passes "hi there" to Say(string). Parameters with
            // no argument get null, and Convert turns that into a default.
            string text = last && ps[i].ParameterType == typeof(string) ? string.Join(" ", args.Skip(i)) : i < args.Length ? args[i] : null;
            values[i] = Convert(text, ps[i].ParameterType, target.GetType());
        }
        try
        {
            m.Invoke(target, values);
        }
        catch (TargetInvocationException e)
        {
            // An exception inside the game method is logged rather than thrown, so the command
            // still ends with its frame.
            Debug.LogException(e.InnerException);
        }
    }

    private static object Convert(string text, Type type, Type owner)
    {
        // A missing argument becomes 0, false or null.
        if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        if (type == typeof(string)) return text;
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text);
        if (type == typeof(float)) return float.Parse(text, CultureInfo.InvariantCulture);
        if (type.IsEnum) return Enum.Parse(type, text, true);
        // For a parameter typed Enum, the value is taken from the first enum nested in the
        // target's type that defines the name, matching case. If none does, First throws
        // InvalidOperationException, which Program reports.
        if (type == typeof(Enum)) return owner.GetNestedTypes().Where(t => t.IsEnum && Enum.IsDefined(t, text)).Select(t => Enum.Parse(t, text)).First();
        if (type == typeof(Vector2) || type == typeof(Vector3))
        {
            float[] f = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            // "1.5,2" gives (1.5, 2, 0).
            var v = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
            return type == typeof(Vector2) ? (object)(Vector2)v : v;
        }
        if (type == typeof(UILabel))
        {
            // Matches the exact text of the first such label in Engine.objects, whether active or
            // not.
            UILabel label = Engine.objects.SelectMany(g => g.GetComponents<UILabel>()).FirstOrDefault(l => l.text == text);
            if (label == null) throw new ArgumentException("no label " + text);
            return label;
        }
        throw new ArgumentException("cannot pass " + type.Name);
    }

    /// <summary>toggle TYPE [@N] on|off: sets the UIToggle on that component's object.</summary>
    private void Toggle(string[] words)
    {
        int i = 1;
        Component c = Find(Spec(words, ref i));
        UIToggle toggle = c.GetComponent<UIToggle>();
        if (toggle == null) throw new ArgumentException("no toggle on " + c.name);
        // Any word but "on" turns the toggle off.
        toggle.value = words[i] == "on";
    }

    /// <summary>dragdrop TYPE [@N] TYPE2 [@M]: drags the item and releases it over the second object.</summary>
    private void DragDrop(string[] words)
    {
        int i = 1;
        Component item = Find(Spec(words, ref i));
        Component surface = Find(Spec(words, ref i));
        UIDragDropItem drag = item.GetComponent<UIDragDropItem>();
        if (drag == null) throw new ArgumentException("no drag item on " + item.name);
        Collider2D col = item.GetComponent<Collider2D>();
        // An item with a disabled collider is refused; an item with no Collider2D at all can still
        // be dragged.
        if (col != null && !col.enabled) throw new ArgumentException(item.name + " cannot be picked up");
        drag.StartDragging();
        // The item is held for one frame before it is dropped over the second object's GameObject.
        Frames(1);
        drag.StopDragging(surface.gameObject);
    }

    /// <summary>A screen point: "X Y", "tile X Y", "object NAME[@N]" or "ui NAME[@N]".</summary>
    private static Vector3 Target(string[] words)
    {
        CultureInfo inv = CultureInfo.InvariantCulture;
        switch (words[0])
        {
            case "tile":
                Tile tile = WorldManager.instance.currentWorld.GetTileAt(new Vector2(float.Parse(words[1], inv), float.Parse(words[2], inv)));
                if (tile == null) throw new ArgumentException("no tile there");
                // A dig-site stack is clicked at its top tile.
                if (tile is Tile_Stack_DigSite stack) tile = stack.topTile;
                return Camera.main.WorldToScreenPoint(Visible(tile));
            case "object":
            case "ui":
                // the name is the rest of the line: object names may hold spaces
                string[] parts = string.Join(" ", words.Skip(1)).Split('@');
                int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                GameObject go = Engine.objects.Where(g => g.activeInHierarchy && g.name == parts[0]).Skip(n - 1).FirstOrDefault();
                if (go == null) throw new ArgumentException("no active object " + parts[0]);
                // UI objects are projected through the UI camera, everything else through the main
                // camera.
                Camera cam = words[0] == "ui" ? UIManager.instance.uiCamera.cachedCamera : Camera.main;
                return cam.WorldToScreenPoint(Centre(go));
            default:
                // Plain numbers are screen pixels, with z set to 0.
                return new Vector3(float.Parse(words[0], inv), float.Parse(words[1], inv), 0);
        }
    }

    /// <summary>
    /// The point of the tile's top face a player would click: its centre, or where a taller block
    /// in front or a character covers that, the nearest point of the face that shows; the find
    /// lying on it when it has one.
    /// </summary>
    private static Vector3 Visible(Tile tile)
    {
        Collider2D col = tile.col;
        Vector3 centre = tile.transform.TransformPoint(col.offset);
        if (!col.enabled)
        {
            // a revealed find takes the clicks of the block it lies on
            Placeable_Specimen find = UnityEngine.Object.FindObjectsOfType<Placeable_Specimen>().FirstOrDefault(f => f.revealed && f.col.enabled && f.attachedTile == tile);
            // With no matching find, the centre is returned even though its collider is off.
            return find != null ? Centre(find.gameObject) : centre;
        }
        Bounds b = col.bounds;
        int mask = GameManager.instance.clickLayerMask;
        // A raycast with a zero direction tests only the point itself. If the tile is topmost at
        // its centre, the centre is used.
        if (Physics2D.Raycast(centre, Vector2.zero, Mathf.Infinity, mask).collider == col) return centre;
        var shown = new List<Vector2>();
        for (int i = -8; i <= 8; i++)
            for (int j = -8; j <= 8; j++)
            {
                // A 17 by 17 grid reaching 8/9 of the extents each way. With x extents of 0.45,
                // samples lie 0.05 apart out to ±0.4, keeping off the edge.
                Vector2 p = (Vector2)centre + new Vector2(i * b.extents.x, j * b.extents.y) / 9f;
                if (Physics2D.Raycast(p, Vector2.zero, Mathf.Infinity, mask).collider == col) shown.Add(p);
            }
        // When no sample shows the tile, the covered centre is returned.
        if (shown.Count == 0) return centre;
        // the shown point nearest the middle of the shown part, away from its edges
        Vector2 middle = shown.Aggregate(Vector2.zero, (sum, p) => sum + p) / shown.Count;
        // Averaging the samples and taking the one nearest that average gives a point inside the
        // shown area.
        return shown.OrderBy(p => Vector2.Distance(p, middle)).First();
    }

    /// <summary>The centre of an object's collider, or its position.</summary>
    private static Vector3 Centre(GameObject go)
    {
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        // Only a BoxCollider2D's offset counts; other colliders fall back to the position.
        return box != null ? go.transform.TransformPoint(box.offset) : go.transform.position;
    }
}
