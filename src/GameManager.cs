/*
 * Runs one rhythm session: a single GameManager plays a timed intro, starts the music, and each
 * time OnBeat is called while music plays it reads the level-script entry for the current beat.
 * That entry either spawns an enemy from one of four colored spawners or turns the spawner ring by
 * ninety degrees. Other components report outcomes through AddScore and ReceiveDamage, which
 * change score and health, push lines onto a three-line console and end the run in a win or game
 * over. SyncGUIText redraws the HUD from that shared state. Update drives one state machine for
 * the intro and one for the end screen. A recording mode replays the song from a cursor beat at a
 * slower pitch, writes player actions onto beats, offers key-driven script edits and saves the
 * result to recording.txt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;     //Allows us to use Lists. 
using UnityEngine.SceneManagement;
using System.Linq;

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Enemy type codes handed to each spawner; WEST is 4, not 3, so the four codes are not
    /// consecutive.
    /// </summary>
    public const int NORTH = 0;
    public const int SOUTH = 1;
    public const int EAST = 2;
    public const int WEST = 4;
    /// <summary>
    /// AddScore checks these distance bands with &lt;=, so 0.15 is perfect, 0.3 is good and 0.5
    /// earns BAD_SCORE.
    /// </summary>
    public const float PERFECT_MAX_DIST = 0.2f;
    public const float GOOD_MAX_DIST = 0.4f;

    public const int PERFECT_SCORE = 5000;
    public const int GOOD_SCORE = 1000;
    public const int BAD_SCORE = 500;
    /// <summary>
    /// Each miss removes this much health, and each hit below full health restores the same amount.
    /// Starting from 100, ten misses in a row end the run.
    /// </summary>
    public const int DAMAGEHIT = 10;

    public static GameManager instance = null;
    /// <summary>
    /// stateIntro steps from STATE_INIT up to STATE_GAME during the intro. stateGame stays
    /// STATE_GAME while playing and becomes STATE_WIN or STATE_GAMEOVER, which starts
    /// UpdateEndGame.
    /// </summary>
    const int STATE_INIT = 0;
    const int STATE_TEXTHEALTH = 1;
    const int STATE_TEXTPROGRESS = 2;
    const int STATE_GRID = 3;
    const int STATE_MESSAGE = 4;
    const int STATE_GAME = 5;
    const int STATE_WIN = 6;
    const int STATE_GAMEOVER = 7;

    public bool DEBUG_NO_WIN;

    //Singleton bits.
    //Awake is always called before any Start functions
    void Awake()
    {
        //Check if instance already exists
        if (instance == null)

            //if not, set instance to this
            instance = this;

        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a GameManager.
            DestroyImmediate(gameObject);
            // Returning here skips InitGame, so a duplicate neither spawns a second set of
            // spawners nor rebinds the HUD.
            return;
        }

        //Call the InitGame function to initialize the first level 
        InitGame();
    }

    /// <summary>
    /// InitGame sets this value; SyncGUIText divides by it for the progress percent, and AddScore
    /// compares the score against it to detect a win.
    /// </summary>
    private int targetScore = 200000;
    /// <summary>
    /// Degrees per second used by SmoothRotation, so a quarter turn takes 0.125 s.
    /// </summary>
    private float rotationSpeedMagnitude = 720f;
    [HideInInspector]
    public Color colorNorth;
    [HideInInspector]
    public Color colorSouth;
    [HideInInspector]
    public Color colorEast;
    [HideInInspector]
    public Color colorWest;
    [HideInInspector]
    public bool isGameOver;
    [HideInInspector]
    public bool isWin;

    public GameObject spawnerObject;
    public GameObject spawnerRoot;
    public GameObject grid;

    private Player player;
    private int score;
    private int health;
    private EnemySpawner northSpawner;
    private EnemySpawner southSpawner;
    private EnemySpawner eastSpawner;
    private EnemySpawner westSpawner;
    /// <summary>
    /// Goal angle of the spawner ring; each turn adds or subtracts 90, and the value is never
    /// wrapped into 0-360.
    /// </summary>
    private float targetAngle;

    /// <summary>
    /// Spinner frames drawn in front of the progress percent; loadingCharIndex picks which frame is
    /// shown.
    /// </summary>
    private string[] loadingChar = new string[] { "/", "-", "\\", "|" };
    /// <summary>
    /// Sign of the turn in progress: +1 for counterclockwise, -1 for clockwise. SmoothRotation
    /// reads it.
    /// </summary>
    private float direction;
    private GameObject spawnerRootInstance;

    //Text fields
    private Text scoreText;
    private Text healthText;
    private Text messageText;
    private Image messageBg;
    private Text consoleText;
    private int loadingCharIndex;
    /// <summary>
    /// Console lines with the newest at index 0; AddTextToConsole shifts them down and drops the
    /// oldest.
    /// </summary>
    private string[] console = new string[] { "", "", "" };

    private int stateIntro = STATE_INIT;                 //Stores current game state
    /// <summary>
    /// Seconds left before the next intro step; UpdateIntro resets it at every step.
    /// </summary>
    private float delayStateIntro = 1f;                         //Time to wait before starting level, in seconds.

    //Game section
    private int stateGame = STATE_GAME;                	// 100% Game state
    private float delayEndGame = 1f;					// Time to wait before starting level, in seconds.
    string[] enemyScript;

    // ---- Recording Mode
    // Press "U" to clear the entry at the cursor
    // Press "X" to remove entry and shifting UP script from selecting position
    // Press "I" to insert empty call and shifting DOWN script from selecting position
    // Press "O" save session
    // Press "Y" to copy the enemy script into the recording script
    // Press "E" to clear all after the cursor
    // Press "P" to play from position & stop
    // Press "T" to toggle recording and playback

    public bool recordingMode = false;
    public int recordingCursor = 0;
    public float recordingRate = 0.5f;
    /// <summary>
    /// Subtracted from the beat of a player action, so a press at beat 20 writes its instruction at
    /// beat 16.
    /// </summary>
    public long enemyRecordingOffset = 4;	// 4 beats delay before enemy depart, as recorded at 120 BPM
    /// <summary>
    /// One entry per song beat, created in Update on the first frame of recording mode. Entries
    /// stay null until written, and a null entry matches no case in OnBeat.
    /// </summary>
    private string[] rec_script;
    private bool recPlayBack = false;
    /// <summary>
    /// False whenever the recording has changed since the last save, so saveRecordedSession writes
    /// only when there is something new.
    /// </summary>
    private bool recSessionSaved = false;
    //-----

    private void saveScriptToFile(string[] script, string filename) {
        if (script == null) {
            return;
        }
        // Writes each entry quoted and comma-separated, in the same form as the arrays in
        // GameLevels. A null entry comes out as "" because string concatenation treats null as
        // empty.
        System.IO.File.WriteAllText(filename, string.Join(", ", script.Select(entry => "\"" + entry + "\"")));
    }

    public void OnPlayerAction(string action) {
        // Record player action into the recording script.
        long currentTime = AudioManager.instance.ApproximateTimeToBeat() - enemyRecordingOffset;
        if (recordingMode && AudioManager.instance.musicSource.isPlaying && !recPlayBack) {
            bool success = setBeatInstruction(currentTime, action);
            if (success) {
                Debug.Log("Adding instruction " + action + " at beat " + currentTime);
            }
        }
    }

    /// <summary>
    /// Quitting while recording saves any unsaved edits.
    /// </summary>
    void OnApplicationQuit() {
        if (recordingMode) {
            saveRecordedSession();
        }
    }

    private void saveRecordedSession() {
        if (recordingMode && !recSessionSaved) {
            Debug.Log("Saving ...");
            saveScriptToFile(rec_script, "recording.txt");
            recSessionSaved = true;
        }
    }

    private string getBeatInstruction(long beat) {
        // Reads the recording script once it exists in recording mode and the level script
        // otherwise. Any beat outside the array yields an empty string, which OnBeat treats as no
        // action.
        string[] currentScript = (recordingMode && rec_script != null) ? rec_script : enemyScript;
        if (beat >= 0L && beat < currentScript.Length) {
            return (currentScript[beat]);
        }

        return (string.Empty);
    }

    private bool setBeatInstruction(long beat, string instruction) {
        // Writes into the same script that getBeatInstruction reads. An out-of-range beat returns
        // false and changes nothing.
        string[] currentScript = (recordingMode && rec_script != null) ? rec_script : enemyScript;
        if (beat >= 0L && beat < currentScript.Length) {
            currentScript[beat] = instruction;
            recSessionSaved = false;
            return (true);
        }

        return (false);
    }

    void Update()
    {
        if ((recordingMode) && (rec_script == null)) {
            // Sized to the song length reported by AudioManager, which is the range every edit key
            // below loops over.
            rec_script = new string[AudioManager.instance.SongTotalBeats()];
        }

        // The recording keys act only after the intro has finished.
        if (recordingMode && (stateIntro == STATE_GAME)) {
            if (Input.GetKeyDown(KeyCode.P)) {
                if (AudioManager.instance.musicSource.isPlaying) {
                    Debug.Log("Recording stopped at beat " + AudioManager.instance.ApproximateTimeToBeat());
                    AudioManager.instance.musicSource.Stop();
                } else {
                    if (recPlayBack) {
                        Debug.Log("Playing back from beat " + recordingCursor);
                    } else {
                        Debug.Log("Recording from beat " + recordingCursor);
                    }

                    startRecording();
                }
            } else {
                // The edit keys act only while the music is stopped, and only the first key in
                // this chain counts on a given frame.
                if (!AudioManager.instance.musicSource.isPlaying) {
                    int songBeats = AudioManager.instance.SongTotalBeats();
                    if (Input.GetKeyDown(KeyCode.T)) {
                        Debug.Log("Toggling to " + (recPlayBack ? "RECORDING" : "PLAYBACK") + " Mode");
                        recPlayBack = !recPlayBack;
                    } else if (Input.GetKeyDown(KeyCode.U)) {
                        Debug.Log("Clearing beat " + recordingCursor);
                        setBeatInstruction(recordingCursor, "");
                    } else if (Input.GetKeyDown(KeyCode.X)) {
                        Debug.Log("Removing (and shifting instructions up) at beat " + recordingCursor);
                        // Shift up: beat i takes the value of beat i+1. The last beat reads index
                        // songBeats, which is out of range, so it becomes empty. With A,B,C,D and
                        // cursor 1 the result is A,C,D,"".
                        for (long i = recordingCursor; i < songBeats; ++i) {
                            setBeatInstruction(i, getBeatInstruction(i + 1));
                        }
                    } else if (Input.GetKeyDown(KeyCode.I)) {
                        Debug.Log("Inserting empty beat at " + recordingCursor);
                        // Copies from the end downward so no value is overwritten before it is
                        // moved. With A,B,C,D and cursor 1 the result is A,"",B,C and D falls off.
                        for (long i = songBeats - 1; i > recordingCursor; --i) {
                            setBeatInstruction(i, getBeatInstruction(i - 1));
                        }
                        setBeatInstruction(recordingCursor, "");
                    } else if (Input.GetKeyDown(KeyCode.O)) {
                        saveRecordedSession();
                    } else if (Input.GetKeyDown(KeyCode.Y)) {
                        Debug.Log("Copying enemy script into recording script from position " + recordingCursor);
                        // Copies the whole level script starting at beat 0 and pads with empty
                        // strings when the song is longer than the script.
                        for (int i = 0; i < songBeats; ++i) {
                            rec_script[i] = (i < enemyScript.Length) ? enemyScript[i] : "";
                        }
                        recSessionSaved = false;
                    } else if (Input.GetKeyDown(KeyCode.E)) {
                        Debug.Log("Erasing all the script from position " + recordingCursor);
                        for (int i = recordingCursor; i < songBeats; ++i) {
                            setBeatInstruction(i, "");
                        }
                    }
                }
            }
        }

        // Cancel works at any time: it saves a pending recording, stops the music and returns to
        // the menu.
        if (Input.GetButton("Cancel"))
        {
            if (recordingMode) {
                saveRecordedSession();
            }
            AudioManager.instance.musicSource.Stop();
            Application.LoadLevel("Menu");
        }

        // UpdateIntro runs until the intro reaches STATE_GAME; UpdateEndGame runs only after a win
        // or a game over has changed stateGame.
        if (stateIntro != STATE_GAME)
            UpdateIntro();

        if (stateGame != STATE_GAME)
            UpdateEndGame();
    }

    // Section before song is started
    void UpdateIntro()
    {
        // Each step waits out the current delay, shows one more part of the HUD and sets the next
        // wait. The waits are 1, 0.6, 0.6, 1 and 0.5 s, so the music starts about 3.7 s after
        // InitGame.
        delayStateIntro -= Time.deltaTime;

        if (delayStateIntro <= 0f)
        {
            if (stateIntro == STATE_INIT)
            {
                delayStateIntro = 0.6f;
                stateIntro = STATE_TEXTHEALTH;
                healthText.enabled = true;
            }
            else if (stateIntro == STATE_TEXTHEALTH)
            {
                delayStateIntro = 0.6f;
                stateIntro = STATE_TEXTPROGRESS;
                scoreText.enabled = true;
            }
            else if (stateIntro == STATE_TEXTPROGRESS)
            {
                delayStateIntro = 1f;
                stateIntro = STATE_GRID;
                Instantiate(grid, new Vector3(-2.70655f, 1.52689f, -38.46f), Quaternion.identity);
            }
            else if (stateIntro == STATE_GRID)
            {
                delayStateIntro = 0.5f;
                stateIntro = STATE_MESSAGE;
                messageText.text = "BEGIN";
            }
            else if (stateIntro == STATE_MESSAGE)
            {
                // Setting STATE_GAME stops further UpdateIntro calls without resetting the delay.
                // In recording mode the song starts at recordingCursor at the recording pitch.
                messageBg.gameObject.SetActive(false);
                stateIntro = STATE_GAME;

                if (recordingMode) {
                    startRecording();
                } else {
                    AudioManager.instance.musicSource.pitch = 1f;
                    AudioManager.instance.musicSource.Play();
                }
            }
        }
    }

    /// <summary>
    /// Seeks the song to the cursor beat before playing, so both recording and playback resume from
    /// there.
    /// </summary>
    private void startRecording() {
        AudioManager.instance.ForwardSongToBeat(recordingCursor);
        AudioManager.instance.musicSource.pitch = recordingRate;
        AudioManager.instance.musicSource.Play();
    }

    void UpdateEndGame()
    {
        // Waits delayEndGame seconds after the run ends, then rewrites the banner every frame and
        // polls for Submit.
        delayEndGame -= Time.deltaTime;

        if (delayEndGame <= 0f)
        {
            if (stateGame == STATE_WIN)
            {
                messageBg.color = new Color(0f, 36f / 255f, 0f, 222f / 255f);
                messageText.text = "HACKING COMPLETE";
            }
            else
            {
            	messageBg.color = new Color(99f / 255f, 0f, 0f, 222f / 255f);
                messageText.text = "HACKING FAILED";
                // Lerping toward 0 by deltaTime on every frame makes the music slow down gradually
                // after a failure.
                AudioManager.instance.musicSource.pitch = Mathf.Lerp(AudioManager.instance.musicSource.pitch, 0f, Time.deltaTime);
            }

            if (!messageBg.gameObject.activeSelf)
				messageBg.gameObject.SetActive(true);

            if (Input.GetButton("Submit")) {
                // Resets the pitch to 1 before returning to the menu, undoing the failure slowdown
                // or the recording rate.
                AudioManager.instance.musicSource.pitch = 1f;
                AudioManager.instance.musicSource.Stop();
                Application.LoadLevel("Menu");
            }
        }
    }

    //Initializes the game for each level.
    void InitGame()
    {
        // Requires a GameLevels component on the same GameObject.
        GameLevels level = GetComponent<GameLevels>();
        level.InitGameLevels();

        // Level 0 selects easy; any other value selects hard.
        if (GameData.instance.selectedLevel == 0) {
            enemyScript = level.easyLevel;
            targetScore = level.easyTargetScore;
        } else {
            enemyScript = level.hardLevel;
            targetScore = level.hardTargetScore;
        }

        colorNorth = new Color(1f, 1f, 0f);
        colorSouth = new Color(0f, 1f, 0.3529412f);
        colorEast = new Color(1f, 0.2509804f, 0.53333336f);
        colorWest = new Color(0f, 0.69803923f, 0.99607843f);

        targetScore = 250000;
        score = 0;
        health = 100;
        isWin = false;
        isGameOver = false;

        // Fetch texts in the scene to update the log
        scoreText = GameObject.Find ("ScoreText").GetComponent<Text>();
        healthText = GameObject.Find ("HealthText").GetComponent<Text>();
        messageText = GameObject.Find ("MessageText").GetComponent<Text>();
        messageBg = GameObject.Find ("MessageBackground").GetComponent<Image>();
		consoleText = GameObject.Find ("ConsoleText").GetComponent<Text>();

		// Create the color spawners with their targets
		spawnerRootInstance = Instantiate(spawnerRoot, Vector3.zero, Quaternion.identity) as GameObject;

		stateIntro = STATE_INIT;
        delayStateIntro = 1f;
        stateGame = STATE_GAME;
        delayEndGame = 1f;

        // Each spawner sits 20 units from the center on one axis and is rotated to the angle of
        // its position: east 0, north 90, west 180 and south 270.
        GameObject spawnerObj = (Instantiate(spawnerObject, new Vector3(00f, +20f, 0f), Quaternion.identity)) as GameObject;
        spawnerObj.transform.SetParent(spawnerRootInstance.transform);
        spawnerObj.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        spawnerObj.GetComponent<SpriteRenderer>().color = colorNorth;
        northSpawner = spawnerObj.GetComponent<EnemySpawner>();
        northSpawner.enemyColor = colorNorth;
        northSpawner.enemyType = NORTH;

        spawnerObj = (Instantiate(spawnerObject, new Vector3(+20f, 00f, 0f), Quaternion.identity)) as GameObject;
        spawnerObj.transform.SetParent(spawnerRootInstance.transform);
        spawnerObj.GetComponent<SpriteRenderer>().color = colorEast;
        eastSpawner = spawnerObj.GetComponent<EnemySpawner>();
        eastSpawner.enemyColor = colorEast;
        eastSpawner.enemyType = EAST;

        spawnerObj = (Instantiate(spawnerObject, new Vector3(00f, -20f, 0f), Quaternion.identity)) as GameObject;
        spawnerObj.transform.SetParent(spawnerRootInstance.transform);
        spawnerObj.transform.eulerAngles = new Vector3(0f, 0f, 270f);
        spawnerObj.GetComponent<SpriteRenderer>().color = colorSouth;
        southSpawner = spawnerObj.GetComponent<EnemySpawner>();
        southSpawner.enemyColor = colorSouth;
        southSpawner.enemyType = SOUTH;

        spawnerObj = (Instantiate(spawnerObject, new Vector3(-20f, 0f, 0f), Quaternion.identity)) as GameObject;
        spawnerObj.transform.SetParent(spawnerRootInstance.transform);
        spawnerObj.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        spawnerObj.GetComponent<SpriteRenderer>().color = colorWest;
        westSpawner = spawnerObj.GetComponent<EnemySpawner>();
        westSpawner.enemyColor = colorWest;
        westSpawner.enemyType = WEST;

        // Get the player script
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        player = playerObject.GetComponent<Player>();

        SyncGUIText();
    }

    public void ReceiveDamage() {
        // The sound plays before the end check, so misses after a win or game over still make a
        // sound but change nothing else.
        AudioManager.instance.MissSFX();

        if (isGameOver || isWin)
            return;

		health -= DAMAGEHIT;

		// In recording mode health can fall below 0 without ending the run; SyncGUIText clamps the
		// displayed value to 0.
		if (health <= 0 && !recordingMode)
		{
			isGameOver = true;
            stateGame = STATE_GAMEOVER;

			player.PlayAnimationGameOver();

			northSpawner.PlayAnimationGameOver();
			southSpawner.PlayAnimationGameOver();
			eastSpawner.PlayAnimationGameOver();
			westSpawner.PlayAnimationGameOver();

			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			foreach (GameObject enemy in enemies)
			{
				Destroy(enemy);
			}
		}

        AddTextToConsole("<color=\"red\">SYSTEM ERROR</color>");

        SyncGUIText();
    }

    private void AddTextToConsole(string consoleMsg) {
        console[2] = console[1];
        console[1] = console[0];
        console[0] = consoleMsg;
    }

    public void AddScore(float distance)
    {
		AudioManager.instance.HitSFX();

		if (isGameOver || isWin)
            return;

		// A hit below full health only restores health and adds no score. For example, a perfect
		// hit at 90 brings health to 100 and leaves the score unchanged.
		if (health < 100) {
	        health += DAMAGEHIT;
	        health = Mathf.Min(100, health);

            AddTextToConsole("<color=\"yellow\">Restoring Connection</color>");
		} else {
            string logText = string.Empty;
            // Example: distance 0.3 fails the perfect band, passes the good band and earns 1000.
            if (distance <= PERFECT_MAX_DIST) {
                score += PERFECT_SCORE;
                logText = "log: <color=\"green\">Perfect</color>-";
            } else if (distance <= GOOD_MAX_DIST) {
                score += GOOD_SCORE;
                logText = "log: Great  -";
            } else {
                score += BAD_SCORE;
                logText = "log: <color=\"grey\">Bad</color>    -";
            }

            AddTextToConsole(logText);
        }

		// With the target of 250000 that InitGame sets, this takes 50 perfect hits made at full
		// health.
		if (score >= targetScore && !recordingMode && !DEBUG_NO_WIN)
		{
			isWin = true;

			player.PlayAnimationWin();

			northSpawner.PlayAnimationWin();
			southSpawner.PlayAnimationWin();
			eastSpawner.PlayAnimationWin();
			westSpawner.PlayAnimationWin();

	        stateGame = STATE_WIN;

			GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
			foreach (GameObject enemyObj in enemies)
			{
				Enemy enemyScript = enemyObj.GetComponent<Enemy>();
				// Only enemies that have not bounced yet get Bounce, so none is bounced twice.
				if (!enemyScript.bounced)
				{
					enemyScript.Bounce();
				}
			}
		}

        SyncGUIText();
    }

    public void SyncGUIText() {
        // Color bands: exactly 100 is green, 60-99 white, 30-59 yellow and below 30 red.
        int healthPc = Mathf.Clamp(health, 0, 100);

        healthText.text = "Connection Status " + healthPc + "%";
        if (healthPc == 100) {
            healthText.color = Color.green;
        } else if (healthPc >= 60) {
            healthText.color = Color.white;
        } else if (healthPc >= 30) {
            healthText.color = Color.yellow;
        } else {
            healthText.color = Color.red;
        }

        // Float division avoids integer truncation, so a score of 125000 out of 250000 shows
        // 50.0%. The clamp holds any overshoot at 100.
        float scorePc = Mathf.Clamp(100f * score / targetScore, 0f, 100f);  
        // The spinner frame appears only while progress is below 100%.
        if (scorePc < 100f) {       
            scoreText.text = "Hacking Progress " + loadingChar[loadingCharIndex] + " " + scorePc.ToString("0.0") + "%";
        } else {
            scoreText.text = "Hacking Progress " + scorePc.ToString("0.0") + "%";
        }

        // The oldest line is drawn on top and the newest at the bottom.
        consoleText.text = console[2] + "\n" + console[1] + "\n" + console[0];
    }

    public void OnBeat()
    {
        // Once the run has ended, beats trigger no spawns or HUD refreshes.
        if (isGameOver || isWin)
            return;

        SyncGUIText();

        // Based on the music beat, play the script
        if (AudioManager.instance.musicSource.isPlaying) {
			string instruction = getBeatInstruction(AudioManager.instance.ApproximateTimeToBeat());
            // The current pitch is passed as the speed multiplier, so at a recording rate of 0.5
            // each spawn gets half the factor it gets at normal speed.
            float speedMultiplier = AudioManager.instance.musicSource.pitch;

			// An empty, null or unknown instruction matches no case and does nothing.
			switch (instruction) {
				case "+": RotateClockwise();        break;
				case "-": RotateCounterClockwise(); break;
				
	            case "N": 
	            	northSpawner.SpawnEnemy(speedMultiplier);
	            	break;
	            
	            case "S": 
	            	southSpawner.SpawnEnemy(speedMultiplier);
	            	break;

                case "E": 
	            	eastSpawner.SpawnEnemy(speedMultiplier);
	            	break;

                case "W": 
	            	westSpawner.SpawnEnemy(speedMultiplier);
	            	break;
			}
        }
    }
        
	private void RotateCounterClockwise() 
    {
		// targetAngle moves at once, so the coroutine steers toward the new goal even if the ring
		// has not finished the previous turn.
		targetAngle += 90f;
		direction = 1f;
		StartCoroutine(SmoothRotation());
	}

	private void RotateClockwise()
    {
		targetAngle -= 90f;
		direction = -1f;
		StartCoroutine(SmoothRotation());
	}
	
	/// <summary>
	/// Turns the ring each frame at 720 degrees per second toward targetAngle and snaps to the
	/// target on the frame that would overshoot it. At 60 fps each step is 12 degrees, so a quarter
	/// turn takes seven steps and then a snap.
	/// </summary>
	protected IEnumerator SmoothRotation()
    {
        Rigidbody2D rb2d = spawnerRootInstance.GetComponent<Rigidbody2D>();
        // If the ring is already at or past the target, the loop never runs.
        bool check = (direction > 0f && rb2d.rotation < targetAngle) || (direction < 0f && rb2d.rotation > targetAngle);
		while (check) {

			float newRotation = rb2d.rotation + rotationSpeedMagnitude * direction * Time.deltaTime;
            check = (direction > 0f && newRotation < targetAngle) || (direction < 0f && newRotation > targetAngle);

			if (check) {
				rb2d.MoveRotation(newRotation);
			}
            else
            {
				rb2d.MoveRotation(targetAngle);
			}

			yield return null;
		}
	}

}
