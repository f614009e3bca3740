// A stand-in for the Unity engine, not the engine: only the members that the game's scripts, the
// example and the tests call, done plainly. Engine.Step() plays one frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Only a null check; in Unity a destroyed object also converts to false.
    /// </summary>
    public static implicit operator bool(Object obj) => obj is not null;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Copy(original, null);
        copy.name += "(Clone)";
        copy.transform.position = position;
        return copy;
    }

    static GameObject Copy(GameObject original, Transform parent)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.transform.parent = parent;
        copy.transform.localPosition = original.transform.localPosition;
        foreach (var component in original.components.Skip(1))
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        original.transform.children.ForEach(child => Copy(child.gameObject, copy.transform));
        return copy;
    }

    public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.Scene.Add(this);
    }

    public Transform transform => (Transform)components[0];

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    /// <summary>
    /// A tag that is not defined gives null here, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene.FirstOrDefault(o => o.CompareTag(tag));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public bool CompareTag(string tag) => gameObject.CompareTag(tag);

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();

    public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() where T : Component =>
        transform.Below().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
}

public class Transform : Component
{
    Transform _parent;
    internal Vector3 localPosition;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent
    {
        get => _parent;
        set
        {
            _parent?.children.Remove(this);
            _parent = value;
            _parent?.children.Add(this);
        }
    }

    public Vector3 position
    {
        // Parent offsets only add up; Unity also applies the parents' rotation and scale.
        get => _parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = _parent == null ? value : value - _parent.position;
    }

    public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    internal IEnumerable<Transform> Below() => children.SelectMany(c => c.Below()).Prepend(this);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : default;
    internal float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Color
{
    public float r, g, b, a;

    public static Color red => new Color { r = 1, a = 1 };

    public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}

public class Material
{
    public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
}

public class Renderer : Component
{
    public Material material = new Material();
}

/// <summary>
/// Each collider here is a box of this size around the object's position, never rotated; Unity's
/// Collider base class has no size.
/// </summary>
public class Collider : Component
{
    public bool isTrigger;
    public Vector3 size = new Vector3(1, 1, 1);
    internal Vector3 min => transform.position - size * 0.5f;
    internal Vector3 max => transform.position + size * 0.5f;

    internal bool Overlaps(Collider other) => Enumerable.Range(0, 3).All(i => min[i] < other.max[i] && other.min[i] < max[i]);
}

public enum ForceMode
{
    Impulse
}

public class Rigidbody : Component
{
    public bool isKinematic;
    public float mass = 1;
    public Vector3 velocity;

    /// <summary>
    /// Changes velocity even of a kinematic body, which Unity leaves unmoved by forces.
    /// </summary>
    public void AddForce(Vector3 force, ForceMode mode) => velocity += force * (1 / mass);
}

public class Animator : Behaviour
{
    readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

    public void SetFloat(string name, float value) => _floats[name] = value;

    public float GetFloat(string name) => _floats.GetValueOrDefault(name);
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;
}

public class Camera : Behaviour
{
    /// <summary>
    /// The first enabled camera in scene order; Unity picks the one tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.Live<Camera>().FirstOrDefault();

    // Looks straight down.
    public Ray ScreenPointToRay(Vector3 position) =>
        new Ray { origin = transform.position + new Vector3(position.x, 0, position.y), direction = new Vector3(0, -1, 0) };
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Vector3 point;
    public float distance;
    public Collider collider;
}

public static class Physics
{
    // The nearest box that the ray meets, triggers too: where it is inside the box's slab on every axis.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo)
    {
        hitInfo = default;
        foreach (var box in Engine.Live<Collider>())
        {
            var slabs = Enumerable.Range(0, 3).Select(i => ((box.min[i] - ray.origin[i]) / ray.direction[i], (box.max[i] - ray.origin[i]) / ray.direction[i]));
            // Clamping entry to 0 makes a ray that starts inside a box hit it at distance 0;
            // Unity's raycasts miss colliders they start inside.
            var enter = Math.Max(0, slabs.Max(t => Math.Min(t.Item1, t.Item2)));
            if (enter <= slabs.Min(t => Math.Max(t.Item1, t.Item2)) && (hitInfo.collider == null || enter < hitInfo.distance))
            {
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, distance = enter, collider = box };
            }
        }
        return hitInfo.collider != null;
    }
}

public enum KeyCode
{
    Alpha1,
    Alpha2,
    Alpha3
}

public static class Input
{
    internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    public static Vector3 mousePosition;

    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

    // Called by the host: the key is down during the next frame.
    public static void PressKey(KeyCode key) => pressed.Add(key);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Time
{
    /// <summary>
    /// Fixed and settable; Unity's deltaTime is read-only and measured each frame.
    /// </summary>
    public static float deltaTime = 0.02f, time;
}

// The frame loop that the engine runs; the host lays out Scene and calls Step once a frame.
public static class Engine
{
    public static readonly List<GameObject> Scene = new List<GameObject>();
    internal static readonly List<GameObject> destroyed = new List<GameObject>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static void Reset()
    {
        Scene.Clear();
        started.Clear();
        touching.Clear();
        Time.time = 0;
    }

    internal static List<T> Live<T>() where T : Component =>
        Scene.SelectMany(o => o.components.OfType<T>()).Where(c => c is not Behaviour b || b.enabled).ToList();

    public static void Step()
    {
        var scripts = Live<MonoBehaviour>();
        scripts.Where(started.Add).ToList().ForEach(script => Send(script, "Start"));
        foreach (var script in scripts.Where(s => s.enabled))
        {
            Send(script, "Update");
        }
        Live<AI.NavMeshAgent>().ForEach(agent => agent.Walk());
        // A kinematic body moves with its parent and has no velocity of its own.
        Live<Rigidbody>().Where(body => !body.isKinematic).ToList().ForEach(body => body.transform.position += body.velocity * Time.deltaTime);
        // Each overlap is held both ways round: each side is told of the other.
        var boxes = Live<Collider>();
        // Trigger messages here need no Rigidbody on either side, unlike Unity, which needs one.
        var now = boxes.SelectMany(a => boxes.Where(b => a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b)).Select(b => (a, b))).ToHashSet();
        now.Except(touching).ToList().ForEach(pair => Tell(pair, "OnTriggerEnter"));
        touching.Except(now).ToList().ForEach(pair => Tell(pair, "OnTriggerExit"));
        touching = now;
        destroyed.SelectMany(o => o.transform.Below()).ToList().ForEach(gone => Scene.Remove(gone.gameObject));
        destroyed.Clear();
        Input.pressed.Clear();
        Time.time += Time.deltaTime;
    }

    static void Tell((Collider, Collider) pair, string message) =>
        pair.Item1.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(script => Send(script, message, pair.Item2));

    static void Send(MonoBehaviour script, string message, params object[] args) =>
        script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
}
