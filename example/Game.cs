/*
 * Builds the game's scene the way a loaded Unity scene would look, then plays text commands on it
 * and reports what a player would see. Load resets the engine and runs Build as the scene's
 * builder, so every object exists before any Awake is sent. It then runs one frame, so Start and a
 * first Update have also run. Build makes plain objects with Make, fills the scripts' public
 * fields and keeps the references that Do and Status use later. Do turns a command into frames,
 * mouse events or toggles and answers with Status, which also empties the engine's list of started
 * sounds.
 */
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

// The game's scene, built as Unity would load it, and the player's commands played on it.
public class Game
{
    public GameController controller;
    public Switch lightSwitch;
    public WaterPot pot;
    public Logo title;
    /// <summary>
    /// Every BitmapText that Label makes, in order of creation; Status quotes only those whose
    /// objects are active in the hierarchy.
    /// </summary>
    public readonly List<BitmapText> labels = [];
    /// <summary>
    /// Set in Build before the first Label call, because Label hands it to each BitmapText as its
    /// letter prefab.
    /// </summary>
    BitmapLetter letterPrefab;

    public static Game Load()
    {
        var game = new Game();
        Engine.EnterPlayMode();
        Engine.LoadScene(game.Build);
        // LoadScene has only sent Awake; this frame sends Start and one Update, so a fresh game
        // reports time 0.02 s.
        Engine.Frame();
        return game;
    }

    /// <summary>
    /// The parent is set before the position, so x and y are world coordinates even for a child:
    /// the parent setter keeps the world point, and the position setter then turns it into a local
    /// one.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static T Add<T>(GameObject to) where T : Component, new() => to.AddComponent<T>();
    static AudioClip Clip(string name) => new() { name = name };
    static Sprite Blank(string name = "blank") => new() { name = name };

    GameObject Label(string text, GameObject parent)
    {
        var label = Add<BitmapText>(Make(text, parent.transform.position.x, parent.transform.position.y, parent.transform));
        (label.charPrefab, label.charContainer, label.defaultText, label.alignment) = (letterPrefab, label.transform, text, BitmapText.Alignment.center);
        labels.Add(label);
        // Returns the parent, not the label, so the caller keeps the object the label sits on; the
        // title gets its Logo this way.
        return parent;
    }

    static Indicator Indicator(string name, float x)
    {
        // The bar and its three bands all start at (x, -4), with the bands as children of the bar.
        var indicator = Add<Indicator>(Make(name, x, -4));
        Transform Band(string band) => Make(band, x, -4, indicator.transform).transform;
        (indicator.indicator, indicator.danger, indicator.ok) = (Band("indicator"), Band("danger"), Band("ok"));
        return indicator;
    }

    void Build()
    {
        Add<Camera>(Make("Main Camera"));
        // 96 blank sprites named by the single characters with codes 32 to 127; Text reads a label
        // back through these sprite names.
        Resources.Import("nfo-font_6x8", Enumerable.Range(32, 96).Select(c => Blank(((char)c).ToString())).ToArray());
        var prefabs = Make("prefabs");
        // The holder is inactive, so the letter prefab under it is not live and the engine sends
        // it no Awake, Start or Update.
        prefabs.SetActive(false);
        letterPrefab = Add<BitmapLetter>(Make("letter", parent: prefabs.transform));
        letterPrefab.SpriteRenderer = Add<SpriteRenderer>(letterPrefab.gameObject);

        var flowers = JsonConvert.DeserializeObject<Flower[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "flowers.json")));
        // No images are loaded, so stem1, stem2 and flower of each entry get blank sprites.
        foreach (var flower in flowers) (flower.stem1, flower.stem2, flower.flower) = (Blank(), Blank(), Blank());
        Add<BoxCollider2D>(Make("flower pot", 0, -3, tag: "Pot")).size = new Vector2(1.5f, 1);
        Add<CreateFlower>(Make("flower", 0, -2.5f));
        var sfx = Add<SfxController>(Make("sfx"));
        // Sets the private instance field MAXNUMBEROFSOUNDS to 8 by reflection; the sound test
        // expects Play to hand out eight sources in turn.
        typeof(SfxController).GetField("MAXNUMBEROFSOUNDS", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sfx, 8);
        var particles = Add<ParticleSystemController>(Make("particles", 0, -2));
        particles.particleSystem = Add<ParticleSystem>(particles.gameObject);

        controller = Add<GameController>(Make("game"));
        controller.flowers = flowers;
        controller.waterIndicator = Indicator("water indicator", -5.5f);
        controller.lightIndicator = Indicator("light indicator", -4.5f);
        controller.deadPlant = Make("dead plant", 0, -2.5f);
        controller.gameoverLogo = Make("game over", 0, 1);
        Add<GameOver>(controller.gameoverLogo).speed = 4;
        // Four pieces one unit apart: x = -1.5, -0.5, 0.5 and 1.5.
        for (int i = 0; i < 4; i++) Make("piece", i - 1.5f, 1, controller.gameoverLogo.transform);
        controller.startButton = Make("start button", 0, -0.5f);
        var button = Add<PixelButton>(controller.startButton);
        button.fillRendere = Add<SpriteRenderer>(Make("fill", 0, -0.5f, button.transform));
        button.fillRendere.size = new Vector2(2, 0.5f);
        button.borderRendere = Add<SpriteRenderer>(Make("border", 0, -0.5f, button.transform));
        button.boxCollider = Add<BoxCollider2D>(controller.startButton);
        Label("START", controller.startButton);
        controller.nextLevelOverLay = Label("NEXT LEVEL", Make("next level overlay"));
        controller.wonOverlay = Label("YOU WON", Make("won overlay"));
        (controller.sfxGrow, controller.sfxNextLevel, controller.sfxYouWon, controller.sfxGameOver) = (Clip("grow"), Clip("next level"), Clip("you won"), Clip("game over"));

        lightSwitch = Add<Switch>(Make("light switch", -4, 3));
        (lightSwitch.overlay, lightSwitch.sfxSwitching) = (Make("darkness"), Clip("switching"));
        lightSwitch.overlay.SetActive(false);
        var pipe = Add<WaterPipe>(Make("water pipe", 4, 2));
        (pipe.animator, pipe.audioSource) = (Add<Animator>(pipe.gameObject), Add<AudioSource>(pipe.gameObject));
        pipe.audioSource.clip = Clip("running water");

        // The 3 x 1 floor box at (4, -4.5) overlaps the pot's default 1 x 1 box at (4, -4), since
        // |dy| * 2 = 1 < 1 + 1, so the pot touches the floor from the first frame.
        Add<BoxCollider2D>(Make("floor", 4, -4.5f, tag: "Floor")).size = new Vector2(3, 1);
        pot = Add<WaterPot>(Make("watering pot", 4, -4));
        // The Rigidbody2D makes the pot the body in the engine's trigger pass, so the pot gets the
        // trigger messages for the boxes it overlaps.
        Add<Rigidbody2D>(pot.gameObject);
        Add<BoxCollider2D>(pot.gameObject);
        (pot.floorPosition, pot.potWaterLevelIndicator) = (Make("floor position", 4, -4).transform, Make("pot water level", 4, -4, pot.transform).transform);
        pot.audioSource = Add<AudioSource>(pot.gameObject);
        pot.audioSource.clip = Clip("pouring");

        // Label returns the title object, so the Logo goes on that object and not on the label.
        title = Add<Logo>(Label("FLOWER", Make("title", 0, 3.5f)));
    }

    // One command; returns what the player sees after it, or one line saying why the command was not taken.
    public string Do(string line)
    {
        // An empty or all-space line gives no words, so the switch sees null and takes the default
        // case.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that is not a number becomes NaN, which Numbers rejects, just as it rejects a
        // wrong count: both "drag 1" and "wait x" fail.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        bool Numbers(int count) => numbers.Length == count && numbers.All(float.IsFinite);
        switch (words.FirstOrDefault())
        {
            // Engine.Run rounds to whole 0.02 s frames: "wait 0.5" runs 25 frames.
            case "wait" when Numbers(1): Engine.Run(numbers[0]); break;
            case "drag" when Numbers(2): Drag(new Vector3(numbers[0], numbers[1], 0)); break;
            case "light" when Numbers(0): lightSwitch.Toggle(); break;
            case "tap" when Numbers(0): WaterPipe.Instance.Toggle(); break;
            // Taken only while the start button is active in the hierarchy; otherwise the next
            // case answers.
            case "start" when Numbers(0) && controller.startButton.activeInHierarchy: controller.Restart(); break;
            case "start": return "the start button is not shown";
            case "wait" or "drag": return "needs numbers: wait S, drag X Y";
            default: return "unknown command; commands: wait S, light, tap, drag X Y, start";
        }
        // Only taken commands reach Status, so after a refused one the started sounds wait for the
        // next report.
        return Status();
    }

    // Presses the mouse on the pot, moves it to the world point over a few frames and releases it there.
    void Drag(Vector3 to)
    {
        // The press lands on the pot's own position; the floor box covers that point too, but the
        // pick takes the last box in scene order, and the pot was made after the floor.
        var from = pot.transform.position;
        Engine.MouseDown(Camera.main.WorldToScreenPoint(from));
        // Ten steps of a tenth each reach the target, and the eleventh clamps at 1 and holds it
        // one more frame before release. From (4, -4) to (0, -3), step 5 is at (2, -3.5).
        for (int i = 1; i <= 11; i++)
        {
            Engine.MouseMove(Camera.main.WorldToScreenPoint(from + (to - from) * Math.Min(i / 10f, 1)));
            Engine.Frame();
        }
        Engine.MouseUp();
    }

    public static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild);
    /// <summary>
    /// Joins the sprite names of the container's children in child order.
    /// </summary>
    public static string Text(BitmapText label) => string.Concat(Children(label.charContainer).Select(c => c.GetComponent<SpriteRenderer>().sprite.name));

    public string Status()
    {
        var (flower, parts, sounds) = (controller.flowers[controller.level], CreateFlower.Instance.transform, string.Join(", ", Engine.soundsStarted.Select(c => c.name)));
        // Counts only direct children of the flower maker that have exactly this name.
        int Count(string name) => Children(parts).Count(c => c.gameObject.name == name);
        string On(bool on, string yes = "on", string no = "off") => on ? yes : no;
        string Shown(GameObject shown) => On(shown.activeSelf, "shown", "hidden");
        Engine.soundsStarted.Clear();
        // Invariant formatting keeps decimal points on any culture; the pot counts as pouring
        // whenever its angle is anything but exactly 0.
        return FormattableString.Invariant($"""
            time {Time.time:0.00} s | level {controller.level}, iteration {controller.flowerIteration} | light {GameController.flowerLightLevel:0.00} in {flower.minLight}-{flower.maxLight} | water {GameController.flowerWaterLevel:0.00} in {flower.minWater}-{flower.maxWater}
            pot: water {GameController.potWaterLevel:0.00} at {pot.transform.position}, {On(WaterPot.onFloor)} the floor, {On(pot.transform.eulerAngles.z == 0, "not ", "")}pouring | switch {On(Switch.on)} | tap {On(WaterPipe.on)}
            flower: {Count("Stem")} stems, {Count("Flower")} flowers | particles {ParticleSystemController.Instance.particleSystem.particleCount} | sounds: {sounds}
            labels: {string.Join(" ", labels.Where(l => l.gameObject.activeInHierarchy).Select(l => $"\"{Text(l).Trim()}\""))} | dead plant {Shown(controller.deadPlant)} | game over {Shown(controller.gameoverLogo)}
            """);
    }
}
