// Stand-in for the Unity engine, not Unity: the host's side. Loads a scene, runs frames, passes the mouse on. No renderer.
using System.Reflection;
namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> scene = [];
    internal static readonly List<Coroutine> coroutines = [];
    public static readonly List<AudioClip> soundsStarted = [];
    static HashSet<(BoxCollider2D body, BoxCollider2D other)> touching = [];
    const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static GameObject pressed;
    static Dictionary<FieldInfo, object> initialStatics;

    // As entering play mode: no objects, time 0, the scripts' static fields as at first load.
    public static void EnterPlayMode()
    {
        var scripts = Assembly.Load("Assembly-CSharp");
        initialStatics ??= scripts.GetTypes().Concat(scripts.GetTypes().Select(t => t.BaseType).Where(b => b?.Assembly == scripts))
            .Where(t => !t.ContainsGenericParameters).Distinct()
            .SelectMany(t => t.GetFields(BindingFlags.Static | Declared))
            .Where(f => !f.IsLiteral).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        scene.Clear(); coroutines.Clear(); soundsStarted.Clear(); touching.Clear();
        pressed = null;
        Time.time = 0;
        PlayerPrefs.Reload();
    }

    // Drops the previous scene's objects but those kept by DontDestroyOnLoad.
    public static void LoadScene(Action build)
    {
        foreach (var g in scene.Where(g => !g.keep && g.transform.parent == null).ToList()) g.Remove();
        build();
        Wake(scene);
    }

    internal static void Wake(IEnumerable<GameObject> objects)
    {
        foreach (var script in Scripts(objects))
            if (!script.awoken && Live(script)) { script.awoken = true; Send(script, "Awake"); }
    }

    public static void Frame()
    {
        // Every frame here is a fixed 0.02 s, where Unity's deltaTime is the measured length of
        // the last frame.
        Time.deltaTime = .02f;
        Time.time += .02f;
        var due = coroutines.ToList();
        Wake(scene);
        foreach (var script in Scripts(scene))
            if (script.awoken && !script.started && Live(script)) { script.started = true; Send(script, "Start"); }
        Triggers();
        foreach (var script in Scripts(scene))
            if (script.started && Live(script)) Send(script, "Update");
        foreach (var coroutine in due.Where(c => coroutines.Contains(c) && Time.time >= c.resumeAt))
            if (Live(coroutine.owner)) coroutine.Step(); else coroutines.Remove(coroutine);
    }

    public static void Run(float seconds)
    {
        for (int i = (int)MathF.Round(seconds / .02f); i > 0; i--) Frame();
    }

    public static void MouseMove(Vector3 screenPoint) => Input.mousePosition = screenPoint;

    public static void MouseDown(Vector3 screenPoint)
    {
        MouseMove(screenPoint);
        var point = Camera.main.ScreenToWorldPoint(screenPoint);
        pressed = Boxes().LastOrDefault(box => Overlap(box.transform.position, box.size, point, default))?.gameObject;
        if (pressed != null) Send(pressed, "OnMouseDown");
    }

    public static void MouseUp()
    {
        if (pressed != null) Send(pressed, "OnMouseUp");
        pressed = null;
    }

    static List<BoxCollider2D> Boxes() => scene.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider2D>()).Where(b => b != null).ToList();

    static bool Overlap(Vector2 a, Vector2 sizeA, Vector2 b, Vector2 sizeB) =>
        MathF.Abs(a.x - b.x) * 2 < sizeA.x + sizeB.x && MathF.Abs(a.y - b.y) * 2 < sizeA.y + sizeB.y;

    static void Triggers()
    {
        var boxes = Boxes();
        var now = boxes.Where(b => b.GetComponent<Rigidbody2D>() != null)
            .SelectMany(body => boxes.Where(other => other != body && Overlap(body.transform.position, body.size, other.transform.position, other.size))
            .Select(other => (body, other))).ToHashSet();
        // Only the object with the Rigidbody2D gets the trigger messages, for any active box it
        // overlaps; Unity also sends them to the other collider's object and needs one of the two
        // to be a trigger.
        foreach (var pair in now) Send(pair.body.gameObject, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.other);
        foreach (var pair in touching.Except(now)) Send(pair.body.gameObject, "OnTriggerExit2D", pair.other);
        touching = now;
    }

    static List<MonoBehaviour> Scripts(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
    static bool Live(MonoBehaviour script) => !script.gameObject.gone && script.gameObject.activeInHierarchy;

    static void Send(GameObject target, string message, object argument = null)
    {
        foreach (var script in Scripts([target])) if (Live(script)) Send(script, message, argument);
    }

    // Found by name on the script's class or its base classes, private ones too.
    static void Send(MonoBehaviour script, string message, object argument = null)
    {
        for (var type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            var method = type.GetMethod(message, BindingFlags.Instance | Declared);
            if (method == null) continue;
            method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : [argument], null);
            return;
        }
    }
}
