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
    public readonly List<BitmapText> labels = [];
    BitmapLetter letterPrefab;

    public static Game Load()
    {
        var game = new Game();
        Engine.EnterPlayMode();
        Engine.LoadScene(game.Build);
        Engine.Frame();
        return game;
    }

    static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y, 0);
        return made;
    }

    static T Add<T>(string name, float x, float y, Transform parent = null) where T : Component, new() => Make(name, x, y, parent).AddComponent<T>();

    static AudioClip Clip(string name) => new() { name = name };

    static Sprite Blank(string name = "blank") => new() { name = name };

    BitmapText Label(string text, Transform parent, float x, float y)
    {
        var label = Add<BitmapText>(text, x, y, parent);
        label.charPrefab = letterPrefab;
        label.charContainer = label.transform;
        label.defaultText = text;
        label.alignment = BitmapText.Alignment.center;
        labels.Add(label);
        return label;
    }

    static Indicator Indicator(string name, float x)
    {
        var indicator = Add<Indicator>(name, x, -4);
        indicator.indicator = Make("indicator", x, -4, indicator.transform).transform;
        indicator.danger = Make("danger", x, -4, indicator.transform).transform;
        indicator.ok = Make("ok", x, -4, indicator.transform).transform;
        return indicator;
    }

    void Build()
    {
        Add<Camera>("Main Camera", 0, 0).gameObject.tag = "MainCamera";
        Resources.Import("nfo-font_6x8", Enumerable.Range(32, 96).Select(c => (UnityEngine.Object)Blank(((char)c).ToString())).ToArray());
        var prefabs = Make("prefabs", 0, 0);
        prefabs.SetActive(false);
        letterPrefab = Add<BitmapLetter>("letter", 0, 0, prefabs.transform);
        letterPrefab.SpriteRenderer = letterPrefab.gameObject.AddComponent<SpriteRenderer>();

        var flowers = JsonConvert.DeserializeObject<Flower[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "flowers.json")));
        foreach (var flower in flowers) (flower.stem1, flower.stem2, flower.flower) = (Blank(), Blank(), Blank());
        Make("flower pot", 0, -3, tag: "Pot").AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1);
        Add<CreateFlower>("flower", 0, -2.5f);

        var sfx = Add<SfxController>("sfx", 0, 0);
        typeof(SfxController).GetField("MAXNUMBEROFSOUNDS", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sfx, 8);
        var particles = Add<ParticleSystemController>("particles", 0, -2);
        particles.particleSystem = particles.gameObject.AddComponent<ParticleSystem>();

        controller = Add<GameController>("game", 0, 0);
        controller.flowers = flowers;
        controller.waterIndicator = Indicator("water indicator", -5.5f);
        controller.lightIndicator = Indicator("light indicator", -4.5f);
        controller.deadPlant = Make("dead plant", 0, -2.5f);
        var gameOver = Add<GameOver>("game over", 0, 1);
        gameOver.speed = 4;
        for (int i = 0; i < 4; i++) Make("piece", i - 1.5f, 1, gameOver.transform);
        controller.gameoverLogo = gameOver.gameObject;
        var button = Add<PixelButton>("start button", 0, -0.5f);
        button.fillRendere = Add<SpriteRenderer>("fill", 0, -0.5f, button.transform);
        button.fillRendere.size = new Vector2(2, 0.5f);
        button.borderRendere = Add<SpriteRenderer>("border", 0, -0.5f, button.transform);
        button.boxCollider = button.gameObject.AddComponent<BoxCollider2D>();
        Label("START", button.transform, 0, -0.5f);
        controller.startButton = button.gameObject;
        controller.nextLevelOverLay = Label("NEXT LEVEL", Make("next level overlay", 0, 0).transform, 0, 0).transform.parent.gameObject;
        controller.wonOverlay = Label("YOU WON", Make("won overlay", 0, 0).transform, 0, 0).transform.parent.gameObject;
        (controller.sfxGrow, controller.sfxNextLevel, controller.sfxYouWon, controller.sfxGameOver) = (Clip("grow"), Clip("next level"), Clip("you won"), Clip("game over"));

        lightSwitch = Add<Switch>("light switch", -4, 3);
        lightSwitch.overlay = Make("darkness", 0, 0);
        lightSwitch.overlay.SetActive(false);
        lightSwitch.sfxSwitching = Clip("switching");
        var pipe = Add<WaterPipe>("water pipe", 4, 2);
        pipe.animator = pipe.gameObject.AddComponent<Animator>();
        pipe.audioSource = pipe.gameObject.AddComponent<AudioSource>();
        pipe.audioSource.clip = Clip("running water");

        Make("floor", 4, -4.5f, tag: "Floor").AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
        pot = Add<WaterPot>("watering pot", 4, -4);
        pot.gameObject.AddComponent<Rigidbody2D>();
        pot.gameObject.AddComponent<BoxCollider2D>();
        pot.floorPosition = Make("floor position", 4, -4).transform;
        pot.potWaterLevelIndicator = Make("pot water level", 4, -4, pot.transform).transform;
        pot.audioSource = pot.gameObject.AddComponent<AudioSource>();
        pot.audioSource.clip = Clip("pouring");

        title = Add<Logo>("title", 0, 3.5f);
        Label("FLOWER", title.transform, 0, 3.5f);
    }

    // One command; returns what the player sees after it, or one line saying why the command was not taken.
    public string Do(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = words.Skip(1).Select(w => float.TryParse(w, CultureInfo.InvariantCulture, out var n) && float.IsFinite(n) ? n : float.NaN).ToArray();
        bool Numbers(int count) => numbers.Length == count && numbers.All(float.IsFinite);
        switch (words.FirstOrDefault())
        {
            case "wait" when Numbers(1): Engine.Run(numbers[0]); break;
            case "drag" when Numbers(2): Drag(new Vector3(numbers[0], numbers[1], 0)); break;
            case "light" when Numbers(0): lightSwitch.Toggle(); break;
            case "tap" when Numbers(0): WaterPipe.Instance.Toggle(); break;
            case "start" when Numbers(0):
                if (!controller.startButton.activeInHierarchy) return "the start button is not shown";
                controller.Restart();
                break;
            case "wait" or "drag": return "needs numbers: wait S, drag X Y";
            default: return "unknown command: " + line + " (commands: wait S, light, tap, drag X Y, start)";
        }
        return Status();
    }

    // Presses the mouse on the pot, moves it to the world point over a few frames and releases it there.
    void Drag(Vector3 to)
    {
        var from = pot.transform.position;
        Engine.MouseDown(Camera.main.WorldToScreenPoint(from));
        for (int i = 1; i <= 10; i++)
        {
            Engine.MouseMove(Camera.main.WorldToScreenPoint(from + (to - from) * (i / 10f)));
            Engine.Frame();
        }
        Engine.Frame();
        Engine.MouseUp();
    }

    public static string Text(BitmapText label) =>
        string.Concat(Enumerable.Range(0, label.charContainer.childCount).Select(i => label.charContainer.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));

    public string Status()
    {
        var flower = controller.flowers[controller.level];
        var parts = CreateFlower.Instance.transform;
        int Count(string name) => Enumerable.Range(0, parts.childCount).Count(i => parts.GetChild(i).gameObject.name == name);
        string Shown(GameObject shown) => shown.activeInHierarchy ? "shown" : "hidden";
        var sounds = string.Join(", ", Engine.soundsStarted.Select(clip => clip.name));
        Engine.soundsStarted.Clear();
        return FormattableString.Invariant($"""
            time {Time.time:0.00} s | level {controller.level}, iteration {controller.flowerIteration} | light {GameController.flowerLightLevel:0.00} in {flower.minLight}-{flower.maxLight} | water {GameController.flowerWaterLevel:0.00} in {flower.minWater}-{flower.maxWater}
            pot: water {GameController.potWaterLevel:0.00} at {(Vector2)pot.transform.position}, {(WaterPot.onFloor ? "on the floor" : "off the floor")}, {(pot.transform.eulerAngles.z != 0 ? "pouring" : "not pouring")} | switch {(Switch.on ? "on" : "off")} | tap {(WaterPipe.on ? "on" : "off")}
            flower: {Count("Stem")} stems, {Count("Flower")} flowers | particles {ParticleSystemController.Instance.particleSystem.particleCount} | sounds: {sounds}
            labels: {string.Join(" ", labels.Where(l => l.gameObject.activeInHierarchy).Select(l => $"\"{Text(l).Trim()}\""))} | dead plant {Shown(controller.deadPlant)} | game over {Shown(controller.gameoverLogo)}
            """);
    }
}
