// Stand-in of the Unity engine for running the game's scripts without Unity:
// Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    static int lastId;
    readonly int id = ++lastId;
    internal bool destroyed;
    public virtual string name { get; set; }

    public int GetInstanceID() => id;
    public override int GetHashCode() => id;
    public override bool Equals(object other) => (other is Object || other == null) && this == other as Object;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // As in Unity, a destroyed object compares equal to null and converts to false.
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) =>
        ReferenceEquals(a, null) ? !b : ReferenceEquals(b, null) ? a.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static Object Instantiate(Object original) => World.Clone(original, null, null);
    public static T Instantiate<T>(T original) where T : Object => (T)World.Clone(original, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)World.Clone(original, null, (position, rotation));
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        (T)World.Clone(original, parent, (position, rotation));

    public static void Destroy(Object obj) => World.Destroy(obj);
    public static void DontDestroyOnLoad(Object target) =>
        World.Root((target as GameObject) ?? ((Component)target).gameObject).scene = World.Kept;
    public static T[] FindObjectsOfType<T>() where T : Object =>
        World.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
        World.objects.Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy)).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool active = true, prefab;
    internal int scene;
    public Transform transform { get; private set; }
    public GameObject gameObject => this;
    /// <summary>
    /// Any string is accepted here, whereas Unity throws when the tag is not defined in the
    /// project.
    /// </summary>
    public string tag { get; set; } = "Untagged";

    public GameObject(string name) : this(name, false) { }
    internal GameObject(string name, bool rect)
    {
        this.name = name;
        Attach(transform = rect ? new RectTransform() : new Transform());
        scene = World.active.handle;
        World.objects.Add(this);
    }

    internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (active == value) return;
        bool was = activeInHierarchy;
        active = value;
        World.ActiveChanged(this, was);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type componentType)
    {
        if (typeof(Transform).IsAssignableFrom(componentType))
        {
            if (componentType == typeof(RectTransform)) MakeRect();
            return transform;
        }
        var c = (Component)Activator.CreateInstance(componentType, true);
        if (c is UI.Graphic || c is UI.Selectable || c is Canvas) MakeRect(); // UI objects have a RectTransform
        Attach(c);
        if (c is MonoBehaviour m && !prefab) { World.behaviours.Add(m); World.Wake(m); }
        return c;
    }

    // Unity swaps the Transform for a RectTransform when a UI component is added.
    void MakeRect()
    {
        if (transform is RectTransform) return;
        var old = transform;
        var r = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
        r.gameObject = this;
        components[0] = transform = r;
        r.parentT = old.parentT;
        if (r.parentT is not null) r.parentT.children[r.parentT.children.IndexOf(old)] = r;
        foreach (var ch in old.children) { ch.parentT = r; r.children.Add(ch); }
        old.destroyed = true;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    // By default only active objects are searched, as in Unity.
    public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().ToArray();
    IEnumerable<Component> Tree(bool includeInactive) => !includeInactive && !activeInHierarchy ? Enumerable.Empty<Component>()
        : components.Concat(transform.children.SelectMany(ch => ch.gameObject.Tree(includeInactive)));
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t is not null; t = t.parentT)
            if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
        return default;
    }

    /// <summary>
    /// A name with '/' is matched literally here, whereas Unity's Find treats it as a hierarchy
    /// path.
    /// </summary>
    public static GameObject Find(string name)
    {
        foreach (var g in World.objects)
            if (!g.destroyed && g.name == name && g.activeInHierarchy) return g;
        return null;
    }

    public static GameObject CreatePrimitive(PrimitiveType type)
    {
        var g = new GameObject(type.ToString());
        g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
        g.AddComponent<MeshRenderer>();
        // Every primitive gets a BoxCollider here, whereas Unity gives a sphere a SphereCollider
        // and a capsule a CapsuleCollider.
        g.AddComponent<BoxCollider>();
        return g;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine) => World.StartRoutine(this, routine, null);
    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
    public Coroutine StartCoroutine(string methodName, object value)
    {
        var m = World.Method(GetType(), methodName);
        if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
        var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
        return World.StartRoutine(this, routine, methodName);
    }
    public void StopCoroutine(string methodName)
    {
        foreach (var r in World.routines) if (r.owner == this && r.method == methodName) r.done = true;
    }
    public static void print(object message) => Debug.Log(message);
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal string method;
    internal bool done;
    internal int frame;     // earliest frame to resume in
    internal double time;   // earliest scaled time to resume at
    internal Coroutine waitFor;
    internal Coroutine() { }
}

[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
