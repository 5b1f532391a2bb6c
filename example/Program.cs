// The example that starts the game. It does Unity's part and no more: it builds the scenes and prefabs in code,
// in place of Unity's scene and prefab files, with their Inspector values; it holds the input settings and the
// event system; and it runs the main loop, drawing a coarse picture of the screen in the terminal. Art and sound
// are blank placeholders: plain colours and silent clips. The scripts in src/ do the game's work.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the prefabs and the three scenes in code, and holds the input settings, before the first
/// scene is loaded.
/// </summary>
public static class Scenes
{
    // Registers the scenes Menu, Intro and Game; the two switches are the GameManager prefab's Inspector values.
    public static void Register(bool recordingMode = false, bool noWin = false)
    {
        // Input settings
        Input.buttons["Submit"] = KeyCode.Return;
        Input.buttons["Cancel"] = KeyCode.Escape;
        Input.buttons["PaddleNorth"] = KeyCode.UpArrow;
        Input.buttons["PaddleSouth"] = KeyCode.DownArrow;
        Input.buttons["PaddleEast"] = KeyCode.RightArrow;
        Input.buttons["PaddleWest"] = KeyCode.LeftArrow;
        Input.buttons["RotateCounterClockwise"] = KeyCode.S;
        Input.buttons["RotateClockwise"] = KeyCode.D;
        // The "Rotation" axis reads the device axis "Triggers". Main only ever calls Input.SetKey
        // and never Input.SetAxis, so in the terminal this axis reads 0.
        Input.axes["Rotation"] = "Triggers";

        // Prefabs
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        // The enemy's radius of 0.5 against a paddle's radius of 1 makes them overlap below a
        // distance of 1.5. Against the centre sphere's 0.5, they overlap below 1.
        Trigger(enemy, 0.5f);
        enemy.AddComponent<Enemy>();

        var spawner = new GameObject("Spawner");
        spawner.AddComponent<SpriteRenderer>();
        spawner.AddComponent<Animator>();
        var enemySpawner = spawner.AddComponent<EnemySpawner>();
        enemySpawner.enemy = enemy;
        enemySpawner.distanceInBeats = 4;

        var spawnerRoot = new GameObject("SpawnerRoot");
        spawnerRoot.AddComponent<Rigidbody2D>();

        var manager = new GameObject("GameManager");
        manager.AddComponent<GameLevels>();
        var gameManager = manager.AddComponent<GameManager>();
        gameManager.spawnerObject = spawner;
        gameManager.spawnerRoot = spawnerRoot;
        // Grid is made here too, so it is a prefab object outside every scene and GameObject.Find
        // cannot reach it.
        gameManager.grid = new GameObject("Grid");
        gameManager.recordingMode = recordingMode;
        gameManager.DEBUG_NO_WIN = noWin;

        SceneManager.Register("Menu", Menu);
        SceneManager.Register("Intro", Intro);
        // The lambda captures the one manager prefab, so every load of Game hands that same object
        // to the Loader.
        SceneManager.Register("Game", () => Game(manager));
    }

    static void Menu()
    {
        new GameObject("GameData").AddComponent<GameData>();
        var menu = new GameObject("MenuManager").AddComponent<MenuManager>();

        // Draw prints this TextMesh's text on its own line. The draw is unconditional, because
        // Draw checks no enabled flag for a TextMesh.
        var codeScreen = new GameObject("CodeScreen");
        var console = codeScreen.AddComponent<ConsoleScript>();
        console.textObject = codeScreen.AddComponent<TextMesh>();
        console.charsPerSecond = 60;
        codeScreen.AddComponent<ConsoleAutomator>();
        codeScreen.AddComponent<CodeScreenScript>();
        var cursor = new GameObject("Cursor");
        cursor.AddComponent<TextMesh>().text = "_";
        var blinking = new GameObject("CursorBlink").AddComponent<BlinkingScript>();
        blinking.targetObject = cursor;
        blinking.frequency = 2;

        // Scene objects are found in creation order, so EasyButton is listed before HardButton and
        // is the one the EventSystem selects first.
        MenuButton("EasyButton", "EasyText", menu.OnButtonEasy);
        MenuButton("HardButton", "HardText", menu.OnButtonHard);
        // Up, Down and Submit do nothing in Menu without this object. It is also where Draw reads
        // the selection for its ">" marker.
        new GameObject("EventSystem").AddComponent<EventSystem>();
    }

    static void MenuButton(string name, string textName, UnityAction onClick)
    {
        var buttonObject = new GameObject(name);
        buttonObject.AddComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
        var button = buttonObject.AddComponent<Button>();
        button.interactable = false;
        button.onClick.AddListener(onClick);
        // The text is a child of the button so that Draw can find the button through
        // text.transform.parent. Draw then colours the text with the button's Image colour.
        Child(textName, buttonObject, 0f, 0f).AddComponent<Text>();
    }

    static void Intro()
    {
        var outputScreen = new GameObject("OutputScreen").AddComponent<TextMesh>();
        var camera = new GameObject("Main Camera");
        // At z = -10, ViewportToWorldPoint with a depth of 10 lands on the z = 0 plane. For
        // example, (1, 1, 10) gives (5.77 × 16/9, 5.77, 0), since 10 × tan 30° ≈ 5.77.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        var console = camera.AddComponent<ConsoleScript>();
        console.textObject = outputScreen;
        console.maxLines = 20;
        // Three separate silent 5-second sources, each with its own clock. AudioSource.Advance
        // stops each one 5 seconds after it is played, at pitch 1.
        camera.AddComponent<ConsoleAutomator>().sfxPlayer = new[] { Sound(camera, 5f), Sound(camera, 5f), Sound(camera, 5f) };
        camera.AddComponent<IntroCamera>().outputScreen = outputScreen;
    }

    static void Game(GameObject gameManager)
    {
        var camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        var cameraAnimator = camera.AddComponent<Animator>();

        // Draw prints only enabled Text, so these two stay hidden until something sets enabled to
        // true.
        new GameObject("HealthText").AddComponent<Text>().enabled = false;
        new GameObject("ScoreText").AddComponent<Text>().enabled = false;
        var messageBackground = new GameObject("MessageBackground");
        messageBackground.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.87f);
        Child("MessageText", messageBackground, 0f, 0f).AddComponent<Text>();
        new GameObject("ConsoleText").AddComponent<Text>();

        var audio = new GameObject("AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        // A silent 111-second clip. At pitch 1 the music source stops by itself once its time
        // reaches 111 s.
        audioManager.musicSource = Sound(audio, 111f);
        audioManager.hitSFXPlayer = Sound(audio, 0.2f);
        audioManager.missSFXPlayer = Sound(audio, 0.2f);
        audioManager.BPM = 140;

        var playerObject = new GameObject("Player") { tag = "Player" };
        playerObject.AddComponent<Rigidbody2D>();
        playerObject.AddComponent<Animator>();
        var player = playerObject.AddComponent<Player>();
        player.rotationSpeedMagnitude = 720f;
        player.paddleNorth = Paddle("PaddleNorth", playerObject, 0f, 3f);
        player.paddleSouth = Paddle("PaddleSouth", playerObject, 0f, -3f);
        player.paddleEast = Paddle("PaddleEast", playerObject, 3f, 0f);
        player.paddleWest = Paddle("PaddleWest", playerObject, -3f, 0f);
        // The indicators sit halfway out, at 1.5 units, and the paddles at 3. Both are placed at
        // world positions around the player at the origin.
        player.rendererNorth = Child("IndicatorNorth", playerObject, 0f, 1.5f).AddComponent<SpriteRenderer>();
        player.rendererSouth = Child("IndicatorSouth", playerObject, 0f, -1.5f).AddComponent<SpriteRenderer>();
        player.rendererEast = Child("IndicatorEast", playerObject, 1.5f, 0f).AddComponent<SpriteRenderer>();
        player.rendererWest = Child("IndicatorWest", playerObject, -1.5f, 0f).AddComponent<SpriteRenderer>();
        var centerSphere = Child("CenterSphere", playerObject, 0f, 0f);
        centerSphere.AddComponent<PlayerDamage>().cameraAnimator = cameraAnimator;
        centerSphere.AddComponent<Animator>();
        // The centre sphere sits at distance 3 from each paddle, and the sum of their radii is
        // 1.5. So the player's own colliders never trigger each other.
        Trigger(centerSphere, 0.5f);

        // Loader receives the manager prefab rather than a scene object.
        new GameObject("Loader").AddComponent<Loader>().gameManager = gameManager;
    }

    static GameObject Paddle(string name, GameObject player, float x, float y)
    {
        var paddle = Child(name, player, x, y);
        paddle.AddComponent<SpriteRenderer>();
        paddle.AddComponent<Animator>();
        Trigger(paddle, 1f);
        // The clone is given the paddle's own world position, so it sits exactly on its paddle and
        // turns with it.
        paddle.AddComponent<Paddle>().cloneAnimator = Child(name + "Clone", paddle, x, y).AddComponent<Animator>();
        return paddle;
    }

    static GameObject Child(string name, GameObject parent, float x, float y)
    {
        var child = new GameObject(name);
        // Because SetParent keeps the world position, x and y are world coordinates, not offsets
        // from the parent.
        child.transform.position = new Vector3(x, y, 0f);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static void Trigger(GameObject gameObject, float radius)
    {
        var collider = gameObject.AddComponent<Collider2D>();
        collider.radius = radius;
        // SceneManager.Triggers only reports a pair when at least one of its colliders is a
        // trigger.
        collider.isTrigger = true;
    }

    // A silent clip of that length.
    static AudioSource Sound(GameObject gameObject, float seconds)
    {
        var source = gameObject.AddComponent<AudioSource>();
        // Mono audio at 44100 samples per second, so the clip length is seconds × 44100 / 44100.
        // For example, 0.2 s gives 8820 samples.
        source.clip = AudioClip.Create("silence", (int)(seconds * 44100), 1, 44100, false);
        return source;
    }
}

// Unity's event system: Up and Down move the selection between the scene's buttons, Submit clicks the selected one.
public class EventSystem : MonoBehaviour
{
    public Button selected;

    void Update()
    {
        // The button list is rebuilt every frame in scene order, so a destroyed or deactivated
        // button simply drops out of it.
        var buttons = FindObjectsOfType<Button>();
        // IndexOf gives -1 when nothing, or a button no longer in the list, is selected. The
        // selection then falls back to the first button.
        int index = Math.Max(0, Array.IndexOf(buttons, selected));
        if (Input.GetKeyDown(KeyCode.DownArrow))
            index = Math.Min(index + 1, buttons.Length - 1);
        if (Input.GetKeyDown(KeyCode.UpArrow))
            index = Math.Max(index - 1, 0);
        selected = buttons[index];
        if (Input.GetButtonDown("Submit"))
            selected.Click();
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // "--record" and "--no-win" become the GameManager prefab's recordingMode and
        // DEBUG_NO_WIN.
        Scenes.Register(args.Contains("--record"), args.Contains("--no-win"));
        // This only marks Menu as pending. The first Frame call builds it at its end, so that
        // frame finds no scripts to run.
        SceneManager.LoadScene("Menu");
        // Debug.Log goes to the player log, as in a Unity build.
        Console.SetError(new StreamWriter("player.log") { AutoFlush = true });
        // Ctrl+C then arrives as a key press, which ends the loop through Application.Quit.
        // OnApplicationQuit is sent to the scripts, and the terminal is restored afterwards.
        Console.TreatControlCAsInput = true;
        Console.CursorVisible = false;
        Console.Write("\x1b[2J");

        var clock = Stopwatch.StartNew();
        // Starting drawn at -1 makes the first pass draw at once.
        double last = 0, drawn = -1;
        // The terminal reports key presses but no releases. Each key is held for exactly one
        // frame: it is pressed here, seen as held by the next Frame, and let go at the start of
        // the following pass. A key kept down repeats as new presses.
        var pressed = new List<KeyCode>();
        while (Application.isPlaying)
        {
            foreach (var key in pressed)
                Input.SetKey(key, false);
            pressed.Clear();
            while (Console.KeyAvailable)
            {
                var info = Console.ReadKey(true);
                if (info.Key == ConsoleKey.C && info.Modifiers == ConsoleModifiers.Control)
                    Application.Quit();
                else if (Key(info.Key) is KeyCode key)
                {
                    Input.SetKey(key, true);
                    pressed.Add(key);
                }
            }
            // Each frame's length is the real time since the previous one, so the sleep does not
            // change game speed. The first frame includes all the time since the clock started.
            double now = clock.Elapsed.TotalSeconds;
            Application.Frame((float)(now - last));
            last = now;
            // The terminal is redrawn at most five times a second, while frames run about every 16
            // ms plus their own work.
            if (now - drawn >= 0.2)
            {
                Draw();
                drawn = now;
            }
            Thread.Sleep(16);
        }
        Console.Write("\x1b[0m\n");
        Console.CursorVisible = true;
    }

    /// <summary>
    /// Letters map by name, so ConsoleKey.S becomes KeyCode.S. Unmapped keys give null and are
    /// ignored.
    /// </summary>
    static KeyCode? Key(ConsoleKey key) => key switch
    {
        ConsoleKey.Enter => KeyCode.Return,
        ConsoleKey.Escape => KeyCode.Escape,
        ConsoleKey.UpArrow => KeyCode.UpArrow,
        ConsoleKey.DownArrow => KeyCode.DownArrow,
        ConsoleKey.LeftArrow => KeyCode.LeftArrow,
        ConsoleKey.RightArrow => KeyCode.RightArrow,
        >= ConsoleKey.A and <= ConsoleKey.Z => Enum.Parse<KeyCode>(key.ToString()),
        _ => null
    };

    // The active sprites of the play field (±20 units) as coloured blocks, then the texts; > marks the selected button.
    static void Draw()
    {
        // Drawing starts from the top-left corner and overwrites the previous picture instead of
        // clearing the screen first.
        var screen = new StringBuilder("\x1b[H");
        var sprites = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>();
        if (sprites.Length > 0)
        {
            var map = new string[21, 81];
            foreach (var sprite in sprites)
            {
                var position = sprite.transform.position;
                // A row spans 2 units of y and a column spans half a unit of x, so ±20 fits in 21
                // × 81 cells. For example, PaddleNorth at (0, 3) goes to row 10 − Round(1.5) = 8,
                // column 40. A later sprite in the same cell replaces an earlier one.
                int row = 10 - (int)MathF.Round(position.y / 2f), column = 40 + (int)MathF.Round(position.x * 2f);
                if (row >= 0 && row < 21 && column >= 0 && column < 81)
                    map[row, column] = Paint(sprite.color, "█");
            }
            for (int row = 0; row < 21; row++)
            {
                for (int column = 0; column < 81; column++)
                    screen.Append(map[row, column] ?? " ");
                screen.Append('\n');
            }
        }
        // Outside Menu there is no EventSystem, so selected is null and no line gets ">".
        var selected = UnityEngine.Object.FindObjectsOfType<EventSystem>().FirstOrDefault()?.selected;
        foreach (var component in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            if (component is Text text && text.enabled)
            {
                var button = text.transform.parent?.GetComponent<Button>();
                // Button texts take the button's Image colour; other texts take their own colour.
                var color = button?.GetComponent<Image>().color ?? text.color;
                screen.Append((button != null && ReferenceEquals(button, selected) ? "> " : "  ") + Paint(color, text.text));
            }
            else if (component is TextMesh mesh)
                screen.Append(mesh.text);
            else
                continue;
            // Only printed components end a line. Every other component was skipped by the
            // continue.
            screen.Append('\n');
        }
        // Each line ends with an erase-to-end-of-line code, and the frame ends with an erase-below
        // code. Longer text from the last picture is therefore wiped away. Tabs become four
        // spaces.
        Console.Write(screen.Replace("\t", "    ").Replace("\n", "\x1b[K\n").Append("\x1b[J"));
    }

    // Rich text tags are dropped; the colour is the terminal's.
    static string Paint(Color color, string text) =>
        $"\x1b[38;2;{(int)(color.r * 255)};{(int)(color.g * 255)};{(int)(color.b * 255)}m{Regex.Replace(text, "<[^>]*>", "")}\x1b[0m";
}
