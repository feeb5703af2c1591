using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds scene objects as the editor would have placed them: a tree is built inactive, its
/// serialized fields are set, and only then is it activated, so Awake sees a wired object.
/// Wire fills each empty serialized field that holds a scene object with a child named after the
/// field (okButton gives a child "OkButton" holding a UIButton), the way a designer would.
/// </summary>
public static class SceneKit
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();

    public static GameObject Node(string name, Transform parent)
    {
        // The parts of a prefab stay outside the scene with it.
        var go = parent != null && prefabs.Contains(parent.root.gameObject) ? EngineHost.NewPrefab(name) : new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        T component = go.AddComponent<T>();
        Wire(component, 0);
        return component;
    }

    public static T Child<T>(string name, Transform parent) where T : Component
    {
        return Add<T>(Node(name, parent));
    }

    /// <summary>A prefab: an asset outside the scene whose copies run the messages.</summary>
    public static T Prefab<T>(string name) where T : Component
    {
        return Add<T>(NewPrefab(name));
    }

    public static GameObject NewPrefab(string name)
    {
        GameObject go = EngineHost.NewPrefab(name);
        prefabs.Add(go);
        return go;
    }

    /// <summary>An Animation on the object with clips given as name, length, name, length ...</summary>
    public static Animation Clips(GameObject go, params object[] nameLength)
    {
        var animation = go.AddComponent<Animation>();
        animation.clips = new AnimationClip[nameLength.Length / 2];
        for (int i = 0; i < animation.clips.Length; i++)
        {
            animation.clips[i] = new AnimationClip { name = (string)nameLength[2 * i], length = (float)nameLength[2 * i + 1] };
        }
        return animation;
    }

    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null)
            {
                return (T)f.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static void Wire(object target, int depth)
    {
        var component = target as Component;
        Transform parent = component != null ? component.transform : null;
        var popup = target as AnimatedPopup;
        if (popup != null)
        {
            // An animated popup's parts sit in its view, which shows only while the popup does.
            if (popup.view == null)
            {
                popup.view = Node("View", parent);
            }
            popup.view.SetActive(false);
            parent = popup.view.transform;
        }
        WireFields(target, parent, depth);
    }

    private static void WireFields(object target, Transform parent, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                if (f.IsInitOnly || f.IsLiteral || f.GetCustomAttribute<NonSerializedAttribute>() != null || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                {
                    continue;
                }
                object value = f.GetValue(target);
                Type type = f.FieldType;
                if (type.IsClass && !type.IsArray && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetCustomAttribute<SerializableAttribute>() != null && depth < 4)
                {
                    if (value == null && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        value = Activator.CreateInstance(type);
                        f.SetValue(target, value);
                    }
                    if (value != null)
                    {
                        WireFields(value, parent, depth + 1);
                    }
                    continue;
                }
                if (parent == null || depth > 4 || value != null)
                {
                    continue;
                }
                object made = Make(type, PascalCase(f.Name), parent, depth);
                if (made != null)
                {
                    f.SetValue(target, made);
                }
            }
        }
    }

    private static object Make(Type type, string name, Transform parent, int depth)
    {
        if (type == typeof(GameObject))
        {
            return Node(name, parent);
        }
        if (type == typeof(Transform))
        {
            return Node(name, parent).transform;
        }
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(BaseSingleton).IsAssignableFrom(type) || typeof(Camera).IsAssignableFrom(type))
        {
            return null;
        }
        Component made = Node(name, parent).AddComponent(type);
        Wire(made, depth + 1);
        return made;
    }

    private static string PascalCase(string field)
    {
        string name = field.TrimStart('_');
        return name.Length == 0 ? field : char.ToUpperInvariant(name[0]) + name.Substring(1);
    }

    /// <summary>The first active object of that name that fits (any, when no test is given), or any of that name when none does.</summary>
    public static GameObject Find(string name, Predicate<GameObject> fits = null)
    {
        GameObject any = null;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.name == name)
            {
                if (t.gameObject.activeInHierarchy && (fits == null || fits(t.gameObject)))
                {
                    return t.gameObject;
                }
                any = any ?? t.gameObject;
            }
        }
        return any;
    }
}
