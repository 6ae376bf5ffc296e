/*
 * Builds scene objects in code, laid out the way a scene file would hold them: named GameObjects
 * under parents, with components, positions and active state set through chainable helpers. Fill
 * walks a built hierarchy and uses reflection to give each empty serialized engine-type field of
 * the game's scripts a child object of that type, so those scripts see non-null references. It
 * only touches fields that are still empty, so it belongs after the explicit wiring. FillAll runs
 * it over every scene root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Small helpers for the scene builders: objects as a scene file holds them.</summary>
public static class B
{
    /// <summary>A new object under a parent (or a root), with these components.</summary>
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        // SetParent with worldPositionStays false keeps the child's local position, rotation and
        // scale as set; with true the child would keep its world placement instead.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The null-conditional lets a null GameObject parent fall through to a root object.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent, params Type[] components) { return Obj(name, parent?.transform, components); }

    /// <summary>A new object holding one component, which is returned.</summary>
    public static T Add<T>(string name, Transform parent = null) where T : Component { return Obj(name, parent).AddComponent<T>(); }
    public static T Add<T>(string name, GameObject parent) where T : Component { return Add<T>(name, parent?.transform); }

    public static T At<T>(this T c, float x, float y) where T : Component { c.transform.localPosition = new Vector3(x, y, 0); return c; }
    public static GameObject At(this GameObject go, float x, float y) { go.transform.localPosition = new Vector3(x, y, 0); return go; }
    public static GameObject Inactive(this GameObject go) { go.SetActive(false); return go; }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        var b = Add<Button>(name, parent);
        // A Button added this way has no graphic of its own; this Image becomes it, so code that
        // swaps a button's sprite through .image finds one.
        b.image = b.gameObject.AddComponent<Image>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>Fills each still-empty engine-type field (Text, Image, Button, GameObject, Transform, ...) of the
    /// project's components under root with a child object of that type, as a scene holds one.</summary>
    public static void Fill(GameObject root)
    {
        // Passing true includes inactive objects, so hidden panels and prefabs get filled too; the
        // array is fixed before the loop starts adding children under root.
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).ToArray())
        {
            // Engine components are skipped; only the game's own scripts get their references
            // filled.
            if (c.GetType().Assembly == typeof(Engine).Assembly) continue;
            // Walks up the class chain as far as MonoBehaviour, with DeclaredOnly at each level,
            // so private fields of base classes are each seen exactly once.
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Matches Unity's serialization rule: the field is public or has
                    // [SerializeField], and it does not have [NonSerialized].
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    var type = f.FieldType;
                    // Skips fields already wired by the builders, and fields of non-engine types
                    // such as arrays or strings.
                    if (!IsEngineType(type) || f.GetValue(c) as UnityEngine.Object) continue;
                    var child = Obj(f.Name, c.transform);
                    if (type == typeof(GameObject)) f.SetValue(c, child);
                    else if (typeof(Transform).IsAssignableFrom(type)) f.SetValue(c, child.transform);
                    else
                    {
                        var added = child.AddComponent(type);
                        // A Selectable such as a Button or Slider gets an Image as its graphic, as
                        // B.Button gives one.
                        if (added is Selectable s && s.image == null) s.image = child.AddComponent<Image>();
                        f.SetValue(c, added);
                    }
                }
        }
    }

    static bool IsEngineType(Type t)
    {
        // Only concrete components from the engine's UnityEngine namespaces count; abstract types
        // are excluded because AddComponent cannot create them.
        return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Assembly == typeof(Engine).Assembly
            && t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
    }

    /// <summary>Fills every scene object built so far.</summary>
    public static void FillAll()
    {
        foreach (var root in Engine.SceneRoots()) Fill(root);
    }

    /// <summary>
    /// Builds an array of n items from their index: Sprites(3, f) gives f(0), f(1), f(2).
    /// </summary>
    public static T[] Sprites<T>(int n, Func<int, T> make) { return Enumerable.Range(0, n).Select(make).ToArray(); }
}
