// Stand-in for the Unity engine, not Unity: the objects, components and assets that the scripts call.
using System.Collections;
using System.Reflection;
namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    /// <summary>
    /// Removes the object at once, where Unity destroys it at the end of the frame; a component
    /// passed here is not removed, unlike in Unity.
    /// </summary>
    public static void Destroy(Object obj) => (obj as GameObject)?.Remove();
    public static void DestroyImmediate(Object obj) => Destroy(obj);
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

    // References to the original's own components point at the copies.
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
    {
        var source = ((Component)(Object)original).gameObject;
        var clone = new GameObject(source.name) { tag = source.tag };
        var copies = new Dictionary<Component, Component> { [source.transform] = clone.transform };
        // Only the source object's own components are copied, not its children, where Unity clones
        // the whole hierarchy; the clone also keeps the plain name, without Unity's "(Clone)"
        // suffix.
        foreach (var component in source.components.Skip(1))
        {
            var copy = copies[component] = (Component)component.MemberwiseClone();
            copy.gameObject = clone;
            clone.components.Add(copy);
        }
        foreach (var copy in clone.components.Skip(1))
            foreach (var field in copy.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.GetValue(copy) is Component reference && copies.TryGetValue(reference, out var replacement))
                    field.SetValue(copy, replacement);
        clone.transform.parent = parent;
        clone.transform.position = position;
        Engine.Wake([clone]);
        return (T)(Object)copies[(Component)(Object)original];
    }
}

public class GameObject : Object
{
    /// <summary>
    /// Any string is accepted here, where Unity throws for a tag that is not defined.
    /// </summary>
    public string tag = "Untagged";
    internal bool keep, gone;
    internal readonly List<Component> components = [];

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        components.Add(new Transform { gameObject = this });
        Engine.scene.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    /// <summary>
    /// Awake is not sent here until the engine next wakes the scene, where Unity calls it inside
    /// AddComponent on an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() { var component = new T { gameObject = this }; components.Add(component); return component; }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal void Remove()
    {
        foreach (var child in transform.children.ToList()) child.gameObject.Remove();
        transform.parent = null;
        gone = true;
        Engine.scene.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

// 2D: rotation is the z angle; scale does not reach children.
public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = [];
    public Vector3 localPosition, localEulerAngles, localScale = new(1, 1, 1);

    public Transform parent
    {
        get => parentTransform;
        set
        {
            var (worldPosition, worldAngles) = (position, eulerAngles);
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            (position, eulerAngles) = (worldPosition, worldAngles);
        }
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    float ParentAngle => parent == null ? 0 : parent.eulerAngles.z;
    public Vector3 eulerAngles { get => new(0, 0, localEulerAngles.z + ParentAngle); set => localEulerAngles = new(0, 0, value.z - ParentAngle); }
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + Turn(localPosition, ParentAngle);
        set => localPosition = parent == null ? value : Turn(value - parent.position, -ParentAngle);
    }
    public Vector3 up => Turn(new(0, 1, 0), eulerAngles.z);

    static Vector3 Turn(Vector3 v, float degrees)
    {
        var (sin, cos) = MathF.SinCos(degrees * MathF.PI / 180);
        return new(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { owner = this, routine = routine };
        Engine.coroutines.Add(coroutine);
        coroutine.Step();
        return coroutine;
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal float resumeAt;

    internal void Step()
    {
        if (routine.MoveNext()) resumeAt = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        else Engine.coroutines.Remove(this);
    }
}

public class WaitForSeconds(float seconds) { internal float seconds = seconds; }

public class ScriptableObject : Object { }
public class Sprite : Object { }
public class Texture2D : Object { }
public class AudioClip : Object { }

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color;
    public Vector2 size;
    public int sortingOrder;
}

public class Collider2D : Component { }
public class BoxCollider2D : Collider2D { public Vector2 size = new(1, 1); }
public enum RigidbodySleepMode2D { NeverSleep }
public class Rigidbody2D : Component { public RigidbodySleepMode2D sleepMode; }

public class AudioSource : Component
{
    public AudioClip clip;
    public float volume = 1, pitch = 1, spatialBlend;
    public bool loop, playOnAwake = true;
    public bool isPlaying { get; private set; }
    /// <summary>
    /// playOnAwake is ignored, and isPlaying stays true until Stop; Unity plays on awake and clears
    /// isPlaying when the clip ends.
    /// </summary>
    public void Play() { isPlaying = true; Engine.soundsStarted.Add(clip); }
    public void Stop() => isPlaying = false;
}

public class Animator : Component
{
    public readonly Dictionary<string, bool> bools = [];
    public readonly List<string> triggers = [];
    public void SetBool(string name, bool value) => bools[name] = value;
    public void SetTrigger(string name) => triggers.Add(name);
}

public class ParticleSystem : Component
{
    public int particleCount { get; private set; }
    public void Emit(int count) => particleCount += count;
}

// Orthographic: 48 pixels a world unit, the camera at the middle of a 640 x 480 screen.
public class Camera : Component
{
    static readonly Vector3 middle = new(320, 240, 0);
    /// <summary>
    /// Takes the first camera in the scene, tagged or not, where Unity needs the MainCamera tag.
    /// </summary>
    public static Camera main => Engine.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + (p - middle) * (1 / 48f);
    public Vector3 WorldToScreenPoint(Vector3 p) => (p - transform.position) * 48 + middle;
}

public static class PlayerPrefs
{
    public static string path = Path.Combine(Path.GetTempPath(), "unity-stand-in.playerprefs");
    static Dictionary<string, float> values;
    static Dictionary<string, float> Values => values ??= !File.Exists(path) ? [] :
        File.ReadAllLines(path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => float.Parse(p[1]));
    public static float GetFloat(string key, float defaultValue = 0) => Values.GetValueOrDefault(key, defaultValue);
    public static void SetFloat(string key, float value) => Values[key] = value;
    public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
    internal static void Reload() => values = null;
}

public static class Resources
{
    static readonly Dictionary<string, Object[]> imported = [];
    public static void Import(string path, params Object[] assets) => imported[path] = assets;
    public static T[] LoadAll<T>(string path) where T : Object => imported.GetValueOrDefault(path, []).OfType<T>().ToArray();
}
