// The host: does the engine's part that no script does. It builds the three scenes in code (objects,
// prefabs and inspector values), steps the frame loop and takes typed commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;

// The title scene is loaded before any input is read. Commands then run one per input line until
// end of input, when ReadLine returns null and the program ends.
Game.Start(0);
for (string line; (line = Console.ReadLine()) != null;)
    Game.Command(line);

public static class Game
{
    public static void Start(int scene)
    {
        // The title and instructions scenes are each a camera plus one object carrying that
        // scene's script. Start registers the builders again on every call and clears all input
        // before loading, so a restart begins with no key, button or axis held.
        SceneManager.builders[0] = ("title", () => { MainCamera(); Make("Title").AddComponent<TitleScript>(); });
        SceneManager.builders[1] = ("instructions", () => { MainCamera(); Make("Instructions").AddComponent<InstructScript>(); });
        SceneManager.builders[2] = ("game", BuildGame);
        Input.Reset();
        SceneManager.Load(scene);
    }

    /// <summary>One command: wait, press, hold, release, mouse, click, axis or show.</summary>
    public static void Command(string line)
    {
        // RemoveEmptyEntries stops runs of spaces from making empty words. A blank line gives no
        // words at all and falls into the empty case, which does nothing.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w.Length == 0 ? "" : w[0])
            {
                case "":
                    break;
                case "wait":
                    // The seconds are turned into 0.02 s frames, the same step Engine.Step takes
                    // by default. For example, "wait 1" steps 50 frames. "wait 0.03" gives 1.5,
                    // which MathF.Round takes to the even 2, while "wait 0.01" gives 0.5, which
                    // rounds to 0 and steps nothing. A negative time also steps nothing.
                    for (int frames = (int)MathF.Round(Number(w[1]) / 0.02f); frames > 0; frames--)
                        Engine.Step();
                    break;
                case "press":
                    // The key name is parsed ignoring case, so "space" and "Space" both work. An
                    // unknown name throws ArgumentException, which the catch below reports.
                    Press(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "hold":
                    // No frame is stepped here, so the key first reads as down in the next stepped
                    // frame. held is a set, so holding a key twice changes nothing.
                    Input.held.Add(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "release":
                    Input.held.Remove(Enum.Parse<KeyCode>(w[1], true));
                    break;
                case "click":
                    Press(Button(w[1]));
                    break;
                // A third word other than "down" or "up" matches neither guard and reaches
                // default. A missing third word throws IndexOutOfRangeException. Both end as
                // "cannot read".
                case "mouse" when w[2] == "down":
                    Input.held.Add(Button(w[1]));
                    break;
                case "mouse" when w[2] == "up":
                    Input.held.Remove(Button(w[1]));
                    break;
                case "axis":
                    // Every word between the first and the last forms the axis name, so an axis
                    // name can contain spaces. For example, "axis Mouse X 0.5" sets axes["Mouse
                    // X"] to 0.5.
                    Input.axes[string.Join(" ", w[1..^1])] = Number(w[^1]);
                    break;
                case "show":
                    // With no word given, every live object is listed, since every name contains
                    // the empty string.
                    Show(w.Length > 1 ? w[1] : "");
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
        {
            // Only these four exception types are caught, whether they come from parsing or from a
            // script running inside a stepped frame. Any other exception type ends the program.
            Console.WriteLine("cannot read: " + line);
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// Only 0 and 1 are accepted. For example, "1" gives Mouse0 + 1, which is Mouse1. "2" throws
    /// FormatException, and so does a word that is not a number at all.
    /// </summary>
    static KeyCode Button(string word) => int.Parse(word) is int b && b >= 0 && b <= 1 ? KeyCode.Mouse0 + b : throw new FormatException();

    // Down for one frame, then up for one.
    static void Press(KeyCode key)
    {
        // The frame between adding and removing is the one where GetKeyDown or GetMouseButtonDown
        // is true. The second frame is the one where GetMouseButtonUp is true. A press therefore
        // always advances game time by 0.04 s.
        Input.held.Add(key);
        Engine.Step();
        Input.held.Remove(key);
        Engine.Step();
    }

    /// <summary>The stand-in's screen: each live object whose name holds the word, with its components' public fields.</summary>
    static void Show(string word)
    {
        // Only live scene objects are searched, so prefabs are never listed. Objects come out in
        // scene order.
        foreach (var g in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name.Contains(word)))
        {
            Console.WriteLine($"{g.name} [{g.tag}] at {g.transform.position} scale {g.transform.localScale}");
            // Transform is skipped because position and scale are already printed on the line
            // above. Only public instance fields are shown, so properties such as
            // AudioSource.isPlaying never appear.
            foreach (var c in g.GetComponents<Component>().Where(c => !(c is Transform)))
                Console.WriteLine($"  {c.GetType().Name}: " + string.Join(", ",
                    c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Format(f.GetValue(c)))));
        }
    }

    /// <summary>
    /// Collections print as a bracketed list separated by spaces. A string is excluded because it
    /// is itself an enumerable of characters. For example, the gun's bulletSlots prints as "[Slot
    /// Slot Slot Slot]", because each object prints its name.
    /// </summary>
    static string Format(object value) => value is System.Collections.IEnumerable items && !(value is string)
        ? "[" + string.Join(" ", items.Cast<object>()) + "]"
        : Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>
    /// The parent is set without keeping the world position, and localPosition is assigned
    /// afterwards. x, y and z are therefore relative to the parent, or to the world when parent is
    /// null.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// The MainCamera tag is what lets Camera.main find this camera.
    /// </summary>
    static void MainCamera() => Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();

    /// <summary>
    /// A clip here is only a name and a length in seconds, with 1 as the default.
    /// </summary>
    static AudioClip Clip(string name, float length = 1) => new AudioClip(name, length);

    /// <summary>The floor's top is at y -5, where a creature's slam stops; creatures and the player stand on it.</summary>
    static void BuildGame()
    {
        // The collider is 1 unit tall and centred at y -5.5, so its top lies at -5.
        Make("Ground", y: -5.5f, tag: "ground").AddComponent<Collider>().size = new Vector3(100, 1, 100);

        // Made before GameManager so that it updates first in each frame, as a script execution order
        // would set it: a wave's first creature is counted before the wave-end check.
        var spawner = Make("SpawnManager").AddComponent<SpawnManager>();
        spawner.timer = 1;
        spawner.timerOG = 3;
        // These are prefabs, so no creature exists in the scene until one is instantiated.
        spawner.enemies = new[] { Creature("Old"), Creature("Mid"), Creature("Young") };
        spawner.spawnCries = new[] { Clip("cry1"), Clip("cry2") };
        // Each spawn point sits at y -4.5, half a unit above the floor's top.
        Make("Spawn", -7, -4.5f, 7, tag: "Spawns");
        Make("Spawn", 0, -4.5f, 10, tag: "Spawns");
        Make("Spawn", 7, -4.5f, 7, tag: "Spawns");

        var player = Make("Player", y: -4.5f, tag: "Player");
        player.AddComponent<Collider>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<AudioSource>();
        var playerScript = player.AddComponent<PlayerScript>();
        // The player gets two AudioSources. breathingSource is set to the second one explicitly,
        // because GetComponent<AudioSource> returns the first.
        playerScript.breathingSource = player.AddComponent<AudioSource>();
        playerScript.hurtSpeed = 2;
        playerScript.hitSFX = new[] { Clip("hurt1"), Clip("hurt2") };
        playerScript.jumps = new[] { Clip("jump1"), Clip("jump2") };
        playerScript.breathing = Clip("breathing", 2);
        playerScript.powerUPPPPPPPP = Clip("powerup");
        // Behaviours on one object update in the order they were added, so PlayerScript updates
        // before this controller.
        player.AddComponent<RigidbodyFirstPersonController>();

        // BuildGame does not call MainCamera, so this child camera, 0.4 above the player, is the
        // one Camera.main returns in the game scene.
        var view = Make("Main Camera", y: 0.4f, parent: player.transform, tag: "MainCamera");
        view.AddComponent<Camera>();
        view.AddComponent<VignetteAndChromaticAberration>().chromaticAberration = 0.2f;
        view.AddComponent<ClippingPlaneEffect>().zoomSpeed = 50;

        // As a child of the view, the gun moves and turns with the camera. It sits right of, below
        // and in front of the camera.
        var gun = Make("Gun", 0.35f, -0.35f, 0.5f, view.transform).AddComponent<Guncontrol>();
        gun.player = player;
        gun.tipOfGun = Make("Tip", z: 0.5f, parent: gun.transform);
        // The four slots form a cross 0.15 from the gun's centre line, half a unit in front of the
        // gun.
        foreach (var (x, y) in new[] { (0f, 0.15f), (0.15f, 0f), (0f, -0.15f), (-0.15f, 0f) })
            gun.bulletSlots.Add(Make("Slot", x, y, 0.5f, gun.transform));
        gun.laserPointer = Make("Laser", z: 5, parent: gun.transform);
        gun.laserPointer.AddComponent<MeshRenderer>().enabled = false;
        gun.gunSFX = new[] { Clip("gun-shot"), Clip("gun-suck", 2), Clip("gun-release"), Clip("gun-load") };
        for (int i = 0; i < 3; i++)
            gun.gameObject.AddComponent<AudioSource>();
        // A value of -1 has every bit set, so the mask covers every layer.
        gun.rayCastMask = new LayerMask { value = -1 };
        gun.blowPower = 2000;
        gun.pickupSmooth = 5;
        gun.rayLength = 20;
        gun.shrinkAmount = new Vector3(0.125f, 0.125f, 0.125f);
        gun.rotationSpeedOG = 90;
        gun.rotateDamper = 0.01f;

        var fountain = Make("BallRefillFountain", 0, -4, 5);
        var sway = fountain.AddComponent<SwayToSpray>();
        sway.angle = 20;
        sway.period = 0.5f;

        var manager = Make("GameManager").AddComponent<GameManager>();
        manager.waveUpTune = manager.gameObject.AddComponent<AudioSource>();
        manager.waveUpClips = new[] { Clip("tune1", 3), Clip("tune2", 3) };
        manager.spawnRate = 3;
        // The chained assignment gives both fields the value 5.
        manager.timerDelay = manager.timerDelayOG = 5;
        manager.ballFountain = fountain;
        // Each ball prefab is tagged with its colour word, for example "blue".
        manager.ballPrefabs = new[] { Ball("blue", Color.blue), Ball("yellow", Color.yellow), Ball("white", Color.white), Ball("black", Color.black), Ball("red", Color.red) };
        // The manager and the PUSpawner share this one Ticket prefab object.
        manager.Pup = Ticket();
        manager.spawnPoint = Make("TicketPoint", -3, -4, 0);

        var powerUps = Make("PUSpawner").AddComponent<PUSpawner>();
        powerUps.Pup = manager.Pup;
        powerUps.spawnPoint = Make("PUSpawnPoint", 3, -4, 0);

        // Text and Image fade through a CanvasRenderer on their own object. That renderer is
        // looked up only when a fade runs, so adding it after the graphic is enough.
        var canvas = Make("WaveCanvas");
        canvas.AddComponent<Canvas>();
        var screen = canvas.AddComponent<canvasController>();
        screen.planeDist = 1000;
        screen.effectSpeed = 400;
        foreach (var name in new[] { "WaveText", "StoryText" })
        {
            var text = Make(name, parent: canvas.transform);
            text.AddComponent<Text>();
            text.AddComponent<CanvasRenderer>();
        }
        var background = Make("Background", parent: canvas.transform);
        background.AddComponent<Image>();
        background.AddComponent<CanvasRenderer>();
    }

    /// <summary>
    /// Prefab keeps the lambda as a recipe. Each Instantiate runs it again, so every creature gets
    /// fresh components, children and clips. It is tagged with its age word, such as "Old".
    /// </summary>
    static GameObject Creature(string age) => GameObject.Prefab(age, () =>
    {
        var g = Make(age + " creature", tag: age);
        g.AddComponent<Collider>();
        g.AddComponent<AudioSource>();
        var e = g.AddComponent<EneMove>();
        e.rayLength = 1.5f;
        e.dmg = 1;
        e.statueSpeed = 5;
        e.slamAmount = new Vector3(0, 2, 0);
        e.timerAnim = e.timerAnimOG = 2;
        e.angle = 10;
        e.screams = new[] { Clip("scream-young"), Clip("scream-mid"), Clip("scream-old") };
        e.squish = Clip("squish");
        e.goodbye = Clip("goodbye");
        e.statueSFX = Clip("statue");
        // The creature's colour is applied through these two child renderers, a body and a head
        // 0.4 above it.
        e.colorTheseMeshes = new[] { Make("Body", parent: g.transform).AddComponent<MeshRenderer>(), Make("Head", y: 0.4f, parent: g.transform).AddComponent<MeshRenderer>() };
        return g;
    });

    static GameObject Ball(string colour, Color color) => GameObject.Prefab(colour, () =>
    {
        var g = Make(colour + " ball", tag: colour);
        // Balls are half the default size.
        g.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        g.AddComponent<pickMeUp>();
        g.AddComponent<Rigidbody>();
        g.AddComponent<Collider>();
        g.AddComponent<LaunchMe>().launchForce = 300;
        // The colour is stored under "_Color", and only a read using the same property name gets
        // it back.
        g.AddComponent<MeshRenderer>().material.SetColor("_Color", color);
        return g;
    });

    static GameObject Ticket() => GameObject.Prefab("Ticket", () =>
    {
        var g = Make("Ticket", tag: "Ticket");
        g.AddComponent<healthRefill>().timer = 1;
        g.AddComponent<Rigidbody>();
        g.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        return g;
    });
}
