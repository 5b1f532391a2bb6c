/*
 * Runs a scripted console intro on the ConsoleAutomator attached to the same GameObject, then
 * moves on to another scene. Awake pins the outputScreen text to the top-left corner of the
 * camera's view, queues every console line with its timing arguments and sound index, and calls
 * Play last. Update then checks input every frame: Cancel returns to the Menu scene, while Submit
 * or the end of playback loads the Game scene. The automator field is the only state the two
 * methods share, and Unity runs Awake before the first Update, so it is already assigned when
 * Update reads it.
 */
using UnityEngine;

public class IntroCamera : MonoBehaviour
{
    // Speed constants
    private const int SERVER_TYPE_SPEED = 100;
    /// <summary>
    /// These values go in DefineLine's third argument; some calls below also pass them as the
    /// second argument, where their plain numeric value is what is used.
    /// </summary>
    private const int COMPUTER_TYPE_SPEED = 200;
    private const int LOADING_SPEED = 5;
    private const int HACKER_TYPE_SPEED = 15;

    // Sound index constants
    private const int SERVER_SFX = 0;
    /// <summary>
    /// Sound indexes go in DefineLine's fourth argument; ConsoleAutomator decides which clip each
    /// index selects.
    /// </summary>
    private const int HACKER_TYPE_SFX = 1;
    private const int PROCESSING_TYPE_SFX = 2;

    // Output screen
    public TextMesh outputScreen;

    /// <summary>
    /// Fetched with GetComponent in Awake, so a ConsoleAutomator must sit on this same GameObject,
    /// or the first DefineLine call and every Update call will dereference null.
    /// </summary>
    private ConsoleAutomator automator;

    private void Awake ()
    {
        //
        // Some initial configuration
        //

        // Get viewport corners world positions
        var mainCamera = GetComponent<Camera>();
        // The camera's z is negated to get a viewport depth that reaches the world z = 0 plane;
        // for example, a camera at z = -10 gives depth 10, so the corners are computed on z = 0.
        var cameraPos = mainCamera.transform.position;
        // Viewport (0, 1) is the top-left of the screen, and this corner becomes the anchor for
        // outputScreen below.
        Vector3 topLeftCorner = mainCamera.ViewportToWorldPoint(new Vector3(0 , 1, -cameraPos.z));
        Vector3 bottomRightCorner = mainCamera.ViewportToWorldPoint(new Vector3 (1, 0, -cameraPos.z));

        // Set the output screen position
        outputScreen.transform.position = topLeftCorner;

        //
        // Sequence definition
        //
        automator = GetComponent<ConsoleAutomator> ();

        // Begin hack
        automator.DefineLine (">telnet worldsecurity.org:1337", 0, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
        automator.DefineLine (" CONNECTING...", 600, SERVER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        // The argument to AddClearMessage differs per call (3000, 2000, 2500, 12000); the largest,
        // 12000, follows the control instructions, just before the last entry.
        automator.AddClearMessage (3000);

        automator.DefineLine ("================================================================",
                              0, SERVER_TYPE_SPEED, SERVER_SFX);
        // Calls with only the text rely on whatever DefineLine does when its other arguments are
        // omitted; an empty string here adds a blank row.
        automator.DefineLine (string.Empty);
        automator.DefineLine (" wwwww    wwwww     WELCOME TO WORLD SECURITY ORG. INTRANET",
                              0, SERVER_TYPE_SPEED);
        automator.DefineLine ("   ww      ww       DATE: 1982-03-01");
        automator.DefineLine ("    ww ww ww        ");
        automator.DefineLine ("\t ww ww          IP: 133.7.13.37");
        automator.DefineLine (string.Empty);
        automator.DefineLine ("================================================================");

        // Get root access
        automator.DefineLine ("?req root access /-<pass=w^^OVERRIDE>!", 1000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
        automator.DefineLine ("................", 800, LOADING_SPEED);
        automator.DefineLine (string.Empty, 600);
        automator.DefineLine ("< ROOT ACCESS GRANTED >", 0, SERVER_TYPE_SPEED, SERVER_SFX);
        automator.DefineLine (string.Empty);

        // This was used on many movies
        automator.DefineLine (">FORMAT C:", 2000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
        automator.DefineLine ("................", 800, LOADING_SPEED);
        automator.DefineLine (string.Empty);

        // Ooops
        automator.DefineLine("   ================================================", COMPUTER_TYPE_SPEED, COMPUTER_TYPE_SPEED, SERVER_SFX);
        automator.DefineLine("   [!] ERROR. HACKING ATTEMPT DETECTED. CLOSING ALL");
        automator.DefineLine("       COMMUNICATION CHANNELS");
        automator.DefineLine("   ================================================");
        automator.AddClearMessage (2000);
        automator.DefineLine (string.Empty);

        // Try many furguraation techniques to undetect
        automator.DefineLine ("C:\\CONVENTIONAL_TOOLS\\USEALL.BAT", 300, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);

        automator.DefineLine ("SNEAKY.EXE        ............ FAILED", 1200, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        // From this line on, each tool line gets SERVER_TYPE_SPEED, which is 100, as its second
        // argument; the first tool line uses the literal 1200 instead.
        automator.DefineLine ("HELLO.EXE         ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("KNOCK.SCR         ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("OPENGATES.CMD     ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("PANDORA.BOX       ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("OPENSESAME.EXE    ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("BUSTER.CMD        ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("LEMMINGS.BAT      ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("BRUTEFORCE.EXE    ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("HASTALAVISTA.EXE  ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("DESTROYER.EXE     ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("ASKNICELY.EXE     ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("LETMEINPLEASE.EXE ............ FAILED", SERVER_TYPE_SPEED, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine (string.Empty);

        // Tell the user that traditional tools failed
        automator.DefineLine ("[!] ALL CONVENTIONAL TOOLS FAILED", 1200, COMPUTER_TYPE_SPEED, SERVER_SFX);

        // And now for the BIG gun: BITBOX
        automator.DefineLine (">CD ..\\UNCONVENTIONAL_TOOLS", 2000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
        automator.DefineLine (">LETSDOIT.BAT", 1000, HACKER_TYPE_SPEED, HACKER_TYPE_SFX);
        automator.AddClearMessage (2500);
        automator.DefineLine ("INITIALIZING LAST-RESORT \"BITBOX\"-CLASS HACKING TOOL", COMPUTER_TYPE_SPEED, COMPUTER_TYPE_SPEED, SERVER_SFX);
        automator.DefineLine ("BT-23302 02 210", 0, COMPUTER_TYPE_SPEED, SERVER_SFX);
        automator.DefineLine (string.Empty);

        automator.DefineLine ("CHECKING RHYTHM-INTERFACE CONNECTION ......... OK ", 1000, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine (string.Empty);
        automator.DefineLine (string.Empty);
        automator.DefineLine (string.Empty);

        // Tell the user how to hack
        automator.DefineLine ("================================================", 0, COMPUTER_TYPE_SPEED, SERVER_SFX);
        automator.DefineLine ("USE THE ARROW KEYS TO DECRYPT INCOMING BITS OF", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("MATCHING COLOR BY HITTING THEM THE MOMENT THEY", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("ARRIVE.");
        automator.DefineLine (string.Empty);
        automator.DefineLine ("ROTATE YOUR DECRYPTION CORE WITH 'S' AND 'D'", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine (string.Empty);
        automator.DefineLine ("YOU CAN ALSO USE AN XBOX 360 CONTROLLER:", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("  - USE A, B, X, Y TO DECRYPT INCOMING BITS", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("  - ROTATE YOUR DECRYPTION CORE WITH 'LT' AND 'RT'", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);
        automator.DefineLine ("================================================", 0, COMPUTER_TYPE_SPEED, PROCESSING_TYPE_SFX);

        automator.AddClearMessage (12000);
        automator.DefineLine (string.Empty);

        // Play is called once, after every entry has been queued; from here on, Update's IsPlaying
        // check decides when the intro ends.
        automator.Play ();
    }

    void Update ()
    {
        // Cancel is tested first, so if Cancel and Submit come in the same frame, the Menu scene
        // wins. Cancel is read with GetButton, so holding the key counts, while Submit needs a
        // fresh press from GetButtonDown.
        if (Input.GetButton ("Cancel"))
            Application.LoadLevel( "Menu" );
        else if (Input.GetButtonDown ("Submit") || !automator.IsPlaying())
            Application.LoadLevel ("Game");
    }
}
