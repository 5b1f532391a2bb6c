// The jobs of shared/JOBS.md, played through the example's scenes and the scripts of src/ from the Menu, in fixed
// frames of a reset engine, with keys pressed through the stand-in's input; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The tests share static engine state: scenes, Input keys and singletons such as
/// GameManager.instance and AudioManager.instance. That is why the assembly attribute turns off
/// parallel runs and the constructor resets the engine before each test.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every helper advances time in frames of this length, so Run(1f) is about 60 frames and the
    /// timing assertions below hold only to within about one frame.
    /// </summary>
    const float Step = 1f / 60f;

    /// <summary>
    /// Pairs each paddle's object name with the arrow key that Play holds for it; the S and D test
    /// shows that once the core turns, a key can fire a different paddle.
    /// </summary>
    static readonly (string name, KeyCode key)[] Paddles =
        { ("PaddleNorth", KeyCode.UpArrow), ("PaddleSouth", KeyCode.DownArrow), ("PaddleEast", KeyCode.RightArrow), ("PaddleWest", KeyCode.LeftArrow) };

    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test and each
    /// one starts from a fresh engine.
    /// </summary>
    public GameTests() => Application.Reset();

    static void Run(float seconds, Func<bool> until = null)
    {
        // The until predicate is checked before each frame, so a condition that is already true
        // runs no frame at all, and a null predicate never stops early. The loop does not report
        // which limit ended it, so callers assert their condition afterwards.
        for (float t = 0f; t < seconds && !(until?.Invoke() ?? false); t += Step)
            Application.Frame(Step);
    }

    /// <summary>
    /// A press spans two frames, one with the key down and one with it released, so a check made
    /// once per frame sees both edges; each Tap costs two Steps of game time.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Input.SetKey(key, true);
        Application.Frame(Step);
        Input.SetKey(key, false);
        Application.Frame(Step);
    }

    /// <summary>
    /// There is no null check between Find and GetComponent, so if Find gives null this throws
    /// NullReferenceException instead of failing an assertion.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static string Shown(string name) => Get<Text>(name).text;
    static AudioSource Music => AudioManager.instance.musicSource;
    static long Beat => AudioManager.instance.ApproximateTimeToBeat();
    /// <summary>
    /// The Enemy-tagged objects are searched afresh on each read, so the result reflects every
    /// spawn and removal up to the last frame.
    /// </summary>
    static GameObject[] Bits => GameObject.FindGameObjectsWithTag("Enemy");
    /// <summary>
    /// Compares short-name hashes on layer 0 only, so the state must be given by its own name
    /// rather than a layer-qualified path.
    /// </summary>
    static bool InState(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(state);

    static void StartMenu(bool record = false, bool noWin = false)
    {
        // The record and noWin switches are passed to the scene setup before the Menu loads; after
        // the two frames that follow, the tests can find the menu's objects directly.
        Scenes.Register(record, noWin);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        Application.Frame(Step);
        Application.Frame(Step);
    }

    // Waits for the menu's buttons, then picks one through the event system.
    static void Choose(int level)
    {
        // Five seconds lets the command lines finish typing and unlock the buttons. One Down moves
        // the selection from level 0 to level 1, so any level other than 1 presses Return on the
        // first choice.
        Run(5f);
        if (level == 1)
            Tap(KeyCode.DownArrow);
        Tap(KeyCode.Return);
    }

    // From the Menu through the Intro (skipped with Enter) to the first frame of the music.
    static void ToGame(int level = 0, bool record = false, bool noWin = false)
    {
        StartMenu(record, noWin);
        Choose(level);
        // The second Enter skips the Intro, which otherwise takes 40 to 120 s. The wait then stops
        // at the first frame with music, well after the game's opening sequence, which takes about
        // 3.75 s (1.05 + 0.6 + 0.6 + 1 + 0.5 in the HUD test).
        Tap(KeyCode.Return);
        Run(10f, () => Music.isPlaying);
    }

    // Plays as a player would: holds a paddle's key while an unbounced bit of its colour is within reach of it.
    static void Play(float seconds, float reach, Func<bool> until)
    {
        // Each frame sets every paddle's key afresh: it is held if any unbounced bit of the
        // paddle's type lies within reach of the paddle, measured in 2D with z dropped by the
        // Vector2 conversion, and released otherwise. A larger reach presses earlier; the scoring
        // test uses 1.2 for Bad, 0.4 for Great and 0.2 for Perfect. Releasing every key at the end
        // keeps held keys from carrying into later steps.
        for (float t = 0f; t < seconds && !until(); t += Step)
        {
            foreach (var (name, key) in Paddles)
            {
                var paddle = GameObject.Find(name);
                Input.SetKey(key, Bits.Select(b => b.GetComponent<Enemy>()).Any(e => !e.bounced && e.enemyType == paddle.GetComponent<Paddle>().paddleType
                    && Vector2.Distance(e.transform.position, paddle.transform.position) <= reach));
            }
            Application.Frame(Step);
        }
        foreach (var (_, key) in Paddles)
            Input.SetKey(key, false);
    }

    [Fact]
    public void Menu_types_the_command_lines_and_unlocks_each_button_once_its_line_is_complete()
    {
        StartMenu();
        var easy = Get<Button>("EasyButton");
        var hard = Get<Button>("HardButton");
        Assert.Equal("initializing...", Shown("EasyText"));
        // Just after loading, the easy line shows its placeholder; after 1.2 s only the prompt has
        // been typed.
        Run(1.2f);
        Assert.Equal("~cflb$", Shown("EasyText"));

        // Clicking or pressing Enter before the button unlocks must not leave the menu, since
        // Click runs listeners only while the button is interactable.
        easy.Click();
        Tap(KeyCode.Return);
        Assert.NotNull(GameObject.Find("MenuManager"));

        Run(5f, () => easy.interactable);
        Assert.Equal("~cflb$ su start hack", Shown("EasyText"));
        Assert.Equal(Color.white, easy.GetComponent<Image>().color);
        Assert.False(hard.interactable);
        // The hard button unlocks only after the easy one, once its longer line ending in -hard is
        // complete.
        Run(5f, () => hard.interactable);
        Assert.Equal("~cflb$ su start hack -hard", Shown("HardText"));
    }

    [Fact]
    public void Clicking_a_level_stores_it_in_the_game_data_and_loads_the_intro()
    {
        StartMenu();
        Choose(1);
        Assert.Equal(1, GameData.instance.selectedLevel);
        Assert.NotNull(GameObject.Find("OutputScreen"));

        // Escape from the Intro returns to the menu, and choosing again must reuse the game data,
        // so exactly one GameData remains with the new level.
        Tap(KeyCode.Escape);
        Choose(0);
        Assert.Equal(0, GameData.instance.selectedLevel);
        Assert.NotNull(GameObject.Find("OutputScreen"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameData>());
    }

    [Fact]
    public void Escape_in_the_menu_quits()
    {
        StartMenu();
        Tap(KeyCode.Escape);
        Assert.False(Application.isPlaying);
    }

    [Fact]
    public void The_code_screen_types_its_listing_in_a_loop_beside_a_blinking_cursor()
    {
        StartMenu();
        var screen = Get<TextMesh>("CodeScreen");
        var cursor = GameObject.Find("Cursor");
        Run(2f);
        Assert.StartsWith("struct group_info init_groups", screen.text);

        // The flags latch over up to 300 s. The run stops once the closing line has appeared in
        // some frame while the current text contains init_groups, and the cursor must have been
        // seen both active and inactive.
        bool shown = false, hidden = false, ended = false;
        Run(300f, () =>
        {
            shown |= cursor.activeSelf;
            hidden |= !cursor.activeSelf;
            ended |= screen.text.Contains("\treturn i;");
            return ended && screen.text.Contains("init_groups");
        });
        Assert.True(ended && screen.text.Contains("init_groups"));
        Assert.True(shown && hidden);
    }

    [Fact]
    public void The_intro_types_its_story_with_sounds_waits_and_clears_then_loads_the_game()
    {
        StartMenu();
        Choose(0);
        var output = Get<TextMesh>("OutputScreen");
        var sounds = Get<ConsoleAutomator>("Main Camera").sfxPlayer;
        // After one second only the start of the first command is typed and sound 1 plays. When
        // CONNECTING appears, sound 2 has replaced it, and the screen has been cleared of the
        // telnet line before WELCOME.
        Run(1f);
        Assert.StartsWith(">telnet wor", output.text);
        Assert.DoesNotContain("1337", output.text);
        Assert.True(sounds[1].isPlaying);

        Run(10f, () => output.text.Contains("CONNECTING"));
        Assert.True(sounds[2].isPlaying && !sounds[1].isPlaying);
        Run(10f, () => output.text.Contains("WELCOME"));
        Assert.DoesNotContain("telnet", output.text);

        Tap(KeyCode.Escape);
        Assert.NotNull(GameObject.Find("MenuManager"));
        Choose(0);
        // Time.time is read after the second Choose, so the 40 to 120 s range measures the
        // unskipped Intro from the menu choice until the Player exists.
        float start = Time.time;
        Run(200f, () => GameObject.Find("Player") != null);
        Assert.NotNull(GameObject.Find("Player"));
        Assert.InRange(Time.time - start, 40f, 120f);
    }

    [Fact]
    public void The_console_is_done_only_once_every_queued_line_is_typed_and_a_clear_empties_the_screen()
    {
        // Builds a one-object scene on the spot so the console is tested without the menu. Done
        // serves as Run's stop condition, and a line added after Done turns it false again until
        // that line is typed.
        UnityEngine.SceneManagement.SceneManager.Register("Console", () =>
        {
            var screen = new GameObject("Console");
            screen.AddComponent<ConsoleScript>().textObject = screen.AddComponent<TextMesh>();
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Console");
        Application.Frame(Step);
        var console = Get<ConsoleScript>("Console");
        console.AddLineOfText("ab");
        Run(1f, console.Done);
        console.AddLineOfText("cd");
        Assert.False(console.Done());
        Run(1f, console.Done);
        Assert.StartsWith("ab\ncd", console.textObject.text);

        console.Clear();
        // One frame is allowed for Clear before the first line must be gone from the screen.
        Application.Frame(Step);
        Assert.DoesNotContain("ab", console.textObject.text);
    }

    [Fact]
    public void The_game_shows_health_progress_grid_and_begin_in_turn_then_starts_the_music()
    {
        StartMenu();
        Choose(0);
        Tap(KeyCode.Return);
        var health = Get<Text>("HealthText");
        var progress = Get<Text>("ScoreText");
        Assert.NotNull(GameManager.instance);
        Assert.False(health.enabled);

        // Cumulative timings after the Enter: health shows by 1.05 s while progress is still
        // hidden, progress by 1.65 s, the grid by 2.25 s, BEGIN by 3.25 s, and the music by 3.75
        // s, when the message background is gone.
        Run(1.05f);
        Assert.True(health.enabled && !progress.enabled);
        Run(0.6f);
        Assert.True(progress.enabled);
        Assert.Null(GameObject.Find("Grid(Clone)"));
        Run(0.6f);
        Assert.NotNull(GameObject.Find("Grid(Clone)"));
        Run(1f);
        Assert.Equal("BEGIN", Shown("MessageText"));
        Assert.False(Music.isPlaying);
        Run(0.5f);
        Assert.True(Music.isPlaying);
        Assert.Null(GameObject.Find("MessageBackground"));
    }

    [Fact]
    public void Each_beat_spawns_its_bit_from_its_side_aimed_at_the_core()
    {
        ToGame();
        // The first bit spawns at beat 12 in the north colour at y near 20. By beat 16 it has
        // dropped to y 3 with x still 0, about 17 units in four beats.
        Run(10f, () => Bits.Length > 0);
        Assert.Equal(12, Beat);
        var bit = Bits.Single();
        Assert.Equal(GameManager.instance.colorNorth, bit.GetComponent<SpriteRenderer>().color);
        Assert.Equal(20f, bit.transform.position.y, 0.5f);

        Run(3f, () => bit.transform.position.y <= 3f);
        Assert.Equal(16, Beat);
        Assert.Equal(0f, bit.transform.position.x, 0.01f);
    }

    [Fact]
    public void Plus_turns_the_spawner_ring_a_quarter_clockwise()
    {
        ToGame(1);
        var ring = Get<Rigidbody2D>("SpawnerRoot(Clone)");
        // On the hard level, a clean run to beat 73 leaves the ring at 0 degrees. About 0.2 s
        // after beat 74 it is at -90, and after beat 76 at -180; a negative Rigidbody2D rotation
        // is clockwise.
        Play(60f, 0.2f, () => Beat == 73);
        Assert.Equal(0f, ring.rotation);
        Play(1f, 0.2f, () => Beat == 74);
        Run(0.2f);
        Assert.Equal(-90f, ring.rotation);
        Play(1f, 0.2f, () => Beat == 76);
        Run(0.2f);
        Assert.Equal(-180f, ring.rotation);
        // A north-type bit below y -15 shows that after the half turn, north bits come from the
        // south side.
        var bit = Bits.Last();
        Assert.Equal(GameManager.NORTH, bit.GetComponent<Enemy>().enemyType);
        Assert.True(bit.transform.position.y < -15f);
    }

    [Fact]
    public void A_paddle_bounces_a_bit_of_its_colour_and_scores_with_a_hit_sound()
    {
        ToGame();
        // A reach of 0.2 lands a Perfect hit, worth 2.0% progress from 0; within 0.1 s the bounced
        // bit moves up, away from the core.
        Play(15f, 0.2f, () => Bits.Any(b => b.GetComponent<Enemy>().bounced));
        var bit = Bits.First(b => b.GetComponent<Enemy>().bounced).transform;
        Assert.EndsWith("Perfect</color>-", Shown("ConsoleText"));
        Assert.Equal("Hacking Progress / 2.0%", Shown("ScoreText"));
        Assert.True(AudioManager.instance.hitSFXPlayer.isPlaying);
        float y = bit.position.y;
        Run(0.1f);
        Assert.True(bit.position.y > y);
    }

    [Fact]
    public void Hits_score_by_distance_and_restore_health_before_scoring()
    {
        ToGame();
        // Bad, Great and Perfect hits in turn total 2.6%; since Perfect alone is 2.0%, Bad and
        // Great add 0.6% between them.
        Play(15f, 1.2f, () => Shown("ConsoleText").EndsWith("Bad</color>    -"));
        Play(5f, 0.4f, () => Shown("ConsoleText").EndsWith("log: Great  -"));
        Play(5f, 0.2f, () => Shown("ConsoleText").EndsWith("Perfect</color>-"));
        Assert.Equal("Hacking Progress / 2.6%", Shown("ScoreText"));

        Run(5f, () => Shown("HealthText") == "Connection Status 90%");
        // After a miss drops health to 90%, the next Perfect restores health to 100% while
        // progress stays at 2.6%, so that hit repairs health instead of scoring.
        Play(5f, 0.2f, () => Shown("ConsoleText").EndsWith("Restoring Connection</color>"));
        Assert.Equal("Connection Status 100%", Shown("HealthText"));
        Assert.Equal("Hacking Progress / 2.6%", Shown("ScoreText"));
    }

    [Fact]
    public void S_and_D_turn_the_core_and_the_arrow_keys_follow_its_facing()
    {
        ToGame();
        var core = Get<Rigidbody2D>("Player");
        var west = Get<Paddle>("PaddleWest");
        // D turns the core to -90 degrees (clockwise), which moves the west paddle from (-3, 0) to
        // y 3, the north spot, so Up now fires PaddleWest and not PaddleNorth.
        Tap(KeyCode.D);
        Run(0.3f);
        Assert.Equal(-90f, core.rotation);
        Assert.Equal(3f, west.transform.position.y, 0.01f);

        Tap(KeyCode.UpArrow);
        Run(0.1f);
        Assert.True(InState(west.GetComponent<Animator>(), "PaddleHit"));
        Assert.False(InState(Get<Animator>("PaddleNorth"), "PaddleHit"));

        // A yellow bit meets the blue paddle now facing north: the paddle fires but the bit passes.
        Run(15f, () => Bits.Any(b => Vector2.Distance(b.transform.position, west.transform.position) < 0.2f));
        Tap(KeyCode.UpArrow);
        Assert.True(InState(west.cloneAnimator, "PaddleCorrectCollision"));
        Assert.False(Bits.First().GetComponent<Enemy>().bounced);

        Tap(KeyCode.S);
        // From -90, S together with Triggers held at 1 for half a second leaves the core at +90. A
        // counter-clockwise quarter turn moves east to north, so Up fires PaddleEast.
        Input.SetAxis("Triggers", 1f);
        Run(0.5f);
        Input.SetAxis("Triggers", 0f);
        Assert.Equal(90f, core.rotation);
        Tap(KeyCode.UpArrow);
        Run(0.1f);
        Assert.True(InState(Get<Animator>("PaddleEast"), "PaddleHit"));
    }

    [Fact]
    public void Bits_reaching_the_core_cost_health_until_the_hack_fails()
    {
        ToGame();
        // With no keys held, the first bit to reach the core drops health to 90%, logs SYSTEM
        // ERROR, plays the miss sound and puts the camera in its damage state.
        Run(20f, () => Shown("HealthText") == "Connection Status 90%");
        Assert.EndsWith("SYSTEM ERROR</color>", Shown("ConsoleText"));
        Assert.True(AudioManager.instance.missSFXPlayer.isPlaying);
        Assert.True(InState(Get<Animator>("Main Camera"), "CameraDamage"));

        // At game over, health reads 0%, every bit is gone and the Player shows gameover. About
        // 1.1 s later HACKING FAILED appears, and the music pitch, already below 1, keeps falling.
        Run(60f, () => GameManager.instance.isGameOver);
        Assert.Equal("Connection Status 0%", Shown("HealthText"));
        Assert.Empty(Bits);
        Assert.True(InState(Get<Animator>("Player"), "gameover"));
        Run(1.1f);
        Assert.Equal("HACKING FAILED", Shown("MessageText"));
        float pitch = Music.pitch;
        Run(1f);
        Assert.True(Music.pitch < pitch && pitch < 1f);
    }

    [Fact]
    public void Reaching_the_target_completes_the_hack_and_bounces_every_bit_in_flight()
    {
        ToGame();
        // Without noWin, clean play reaches isWin within 120 s. At that point every bit still in
        // flight is bounced and progress shows 100.0%, with no slash in the text.
        Play(120f, 0.2f, () => GameManager.instance.isWin);
        Assert.True(GameManager.instance.isWin);
        Assert.NotEmpty(Bits);
        Assert.All(Bits, b => Assert.True(b.GetComponent<Enemy>().bounced));
        Assert.True(InState(Get<Animator>("Player"), "win"));
        Assert.True(InState(Get<Animator>("Spawner(Clone)"), "win"));
        Run(1.1f);
        Assert.Equal("HACKING COMPLETE", Shown("MessageText"));
        Assert.Equal("Hacking Progress 100.0%", Shown("ScoreText"));
    }

    [Fact]
    public void The_HUD_shows_connection_in_colour_bands_and_the_last_three_log_lines()
    {
        ToGame();
        var health = Get<Text>("HealthText");
        // Health colour by level as asserted: green at 100%, white at 90%, yellow at 50% and red
        // at 20%. By then the log holds exactly three SYSTEM ERROR lines joined by newlines.
        Assert.Equal(Color.green, health.color);
        Assert.Equal("Hacking Progress / 0.0%", Shown("ScoreText"));
        Run(20f, () => health.text == "Connection Status 90%");
        Assert.Equal(Color.white, health.color);
        Run(20f, () => health.text == "Connection Status 50%");
        Assert.Equal(Color.yellow, health.color);
        Run(20f, () => health.text == "Connection Status 20%");
        Assert.Equal(Color.red, health.color);
        Assert.Equal(string.Join("\n", Enumerable.Repeat("<color=\"red\">SYSTEM ERROR</color>", 3)), Shown("ConsoleText"));
    }

    [Fact]
    public void Escape_or_Enter_after_the_end_returns_to_the_menu_and_the_next_game_starts_clean()
    {
        ToGame();
        var first = GameManager.instance;
        Run(60f, () => GameManager.instance.isGameOver);
        // Three seconds let the end sequence finish before Escape. The next game must have a new
        // GameManager, music back at pitch 1 after the falling pitch, full health and a single
        // AudioManager.
        Run(3f);
        Tap(KeyCode.Escape);
        Assert.NotNull(GameObject.Find("MenuManager"));

        Choose(0);
        Tap(KeyCode.Return);
        Run(10f, () => Music.isPlaying);
        Assert.NotSame(first, GameManager.instance);
        Assert.Equal(1f, Music.pitch);
        Assert.Equal("Connection Status 100%", Shown("HealthText"));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioManager>());

        Run(60f, () => GameManager.instance.isGameOver);
        Run(1.1f);
        // Enter also returns to the menu after an end, and the music has stopped there.
        Tap(KeyCode.Return);
        Assert.NotNull(GameObject.Find("MenuManager"));
        Assert.False(Music.isPlaying);
    }

    [Fact]
    public void Recording_writes_each_press_at_its_beat_to_recording_txt()
    {
        // Removing any earlier file lets the existence check below see only this run's writes;
        // recording mode plays the music at half pitch.
        File.Delete("recording.txt");
        ToGame(record: true);
        Assert.Equal(0.5f, Music.pitch);
        Run(5f, () => Beat == 2);
        Tap(KeyCode.UpArrow);
        Run(10f, () => Beat == 6);
        Tap(KeyCode.UpArrow);
        Run(10f, () => Beat == 9);
        Tap(KeyCode.RightArrow);
        Tap(KeyCode.O);
        // Pressing O before P leaves no file. After P stops the music, O writes 259
        // comma-separated entries, all empty except a north one at index 2 and an east one at
        // index 5.
        Assert.False(File.Exists("recording.txt"));
        Tap(KeyCode.P);
        Assert.False(Music.isPlaying);
        Tap(KeyCode.O);
        var entries = File.ReadAllText("recording.txt").Split(", ");
        Assert.Equal(259, entries.Length);
        Assert.Equal("\"N\"", entries[2]);
        Assert.Equal("\"E\"", entries[5]);
        Assert.Equal(257, entries.Count(e => e == "\"\""));

        // Playback spawns what was recorded and records nothing.
        Tap(KeyCode.T);
        Tap(KeyCode.P);
        Run(10f, () => Bits.Length > 0);
        // The first playback bit appears at beat 2, the index of the recorded north entry.
        Assert.Equal(2, Beat);
        Run(10f, () => Beat == 8);
        Tap(KeyCode.LeftArrow);
        Tap(KeyCode.P);

        // X removes the cursor's beat, shifting the rest up; quitting saves the change.
        Tap(KeyCode.X);
        // Afterwards both recorded entries sit one index earlier (2 to 1, 5 to 4), and the count
        // of empty entries is still 257.
        Application.Quit();
        entries = File.ReadAllText("recording.txt").Split(", ");
        Assert.Equal("\"N\"", entries[1]);
        Assert.Equal("\"E\"", entries[4]);
        Assert.Equal(257, entries.Count(e => e == "\"\""));
    }

    [Fact]
    public void Without_a_win_the_song_plays_through_past_the_end_of_its_script()
    {
        ToGame(noWin: true);
        // With noWin, clean play lasts until the music stops. isWin stays false although progress
        // reads 100.0%, and health is still full because no bit got through.
        Play(120f, 0.2f, () => !Music.isPlaying);
        Assert.False(GameManager.instance.isWin);
        Assert.Equal("Hacking Progress 100.0%", Shown("ScoreText"));
        Assert.Equal("Connection Status 100%", Shown("HealthText"));
    }
}
