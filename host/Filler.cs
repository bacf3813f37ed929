// Fills a scene object's empty serialized references the way the scene file would: a reference to
// a component becomes a child object holding it (or the object's own component for the fields
// that name it), "...Prefab" references become prefabs outside the scene, sprites and textures
// become blank named placeholders. The scenes set by hand whatever the game needs beyond that.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Filler
{
    private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Fields that name the object's own component rather than a child's.</summary>
    private static readonly HashSet<string> _own = new HashSet<string> { "_panel", "_transform", "_col", "_uiToggle", "_button", "_uiButton", "_widget", "_parentWidget" };

    /// <summary>Shared objects found in the scene rather than made again.</summary>
    private static readonly Type[] _shared = { typeof(AbstractUI), typeof(UI_Overall), typeof(UICamera) };

    public static Sprite Sprite(string name, int width = 100, int height = 100)
    {
        var tex = new Texture2D(width, height) { name = name };
        return UnityEngine.Sprite.Create(tex, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
    }

    /// <summary>A child object holding T, its references filled unless the caller sets some first.</summary>
    public static T Child<T>(Transform parent, string name, bool fill = true) where T : Component
    {
        var go = new GameObject(name);
        go.layer = parent.gameObject.layer;
        go.transform.SetParent(parent, false);
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (fill) Fill(c);
        return c;
    }

    public static T Prefab<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        Fill(c);
        Engine.MakePrefab(go);
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        FieldOf(target.GetType(), field).SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return FieldOf(target.GetType(), field).GetValue(target);
    }

    private static FieldInfo FieldOf(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Flags);
            if (f != null) return f;
        }
        throw new ArgumentException("no field " + field + " on " + type.Name);
    }

    /// <summary>Fills the empty serialized references of the game's own component (NGUI's start with "UI").</summary>
    public static void Fill(Component c)
    {
        for (Type t = c.GetType(); t != null && t.Namespace == null && !IsStub(t); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Flags))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                object value = f.GetValue(c);
                Type ft = f.FieldType;
                if (ft == typeof(Sprite) && value == null) f.SetValue(c, Sprite(Name(f)));
                else if (ft == typeof(Texture2D) && value == null) f.SetValue(c, new Texture2D(100, 100) { name = Name(f) });
                else if ((typeof(Component).IsAssignableFrom(ft) || ft == typeof(GameObject)) && (value == null || (Object)value == null))
                {
                    Object made = Make(c, f, ft);
                    if (made != null) f.SetValue(c, made);
                }
            }
        }
    }

    private static bool IsStub(Type t)
    {
        return t == typeof(MonoBehaviour) || (t.Name.StartsWith("UI") && !t.Name.StartsWith("UI_") && t != typeof(UIManager));
    }

    private static string Name(FieldInfo f) { return f.Name.TrimStart('_'); }

    private static Object Make(Component owner, FieldInfo f, Type type)
    {
        if (type == typeof(GameObject)) return Child<Transform>(owner.transform, Name(f)).gameObject;
        if (f.Name == "_transform") return owner.transform;
        if (type == typeof(Collider2D)) type = typeof(BoxCollider2D);
        if (type.IsAbstract) return null;
        if (_shared.Any(s => s.IsAssignableFrom(type)))
        {
            Object found = Object.FindObjectOfType(type);
            if (found != null) return found;
        }
        if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            var go = new GameObject(Name(f));
            Component made = go.GetComponent(type) ?? go.AddComponent(type);
            Fill(made);
            Engine.MakePrefab(go);
            return made;
        }
        GameObject holder = owner.gameObject;
        if (!_own.Contains(f.Name))
        {
            holder = new GameObject(Name(f)) { layer = owner.gameObject.layer };
            holder.transform.SetParent(owner.transform, false);
        }
        Component comp = holder.GetComponent(type);
        if (comp != null) return comp;
        comp = holder.AddComponent(type);
        Fill(comp);
        return comp;
    }
}
