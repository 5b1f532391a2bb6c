using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    private float delayInput;

    private Button easyButton;
    private Text easyText;
    private int easyTextIdx;
    private string easyFinalText = "~cflb$ su start hack";

    private Button hardButton;
    private Text hardText;
    private int hardTextIdx;
    private string hardFinalText = "~cflb$ su start hack -hard";

    // Use this for initialization
    void Start ()
    {
        easyButton = GameObject.Find("EasyButton").GetComponent<Button>();
        easyText = GameObject.Find("EasyText").GetComponent<Text>();
        // Index 6 starts by showing the first six characters in one go, then types the rest one at
        // a time.
        easyTextIdx = 6;
        easyText.text = "initializing...";

        hardButton = GameObject.Find ("HardButton").GetComponent<Button> ();
        hardText = GameObject.Find ("HardText").GetComponent<Text> ();
        hardTextIdx = 6;
        hardText.text = string.Empty;

        // "initializing..." stays for this first second before typing begins.
        delayInput = 1;
    }

    // Update is called once per frame
    void Update ()
    {
        // Programmatically close the app with 'esc'
        if (Input.GetButton("Cancel"))
            Application.Quit();

        delayInput -= Time.deltaTime;
        if (delayInput <= 0)
        {
            // Make a delay between typing characters
            if (easyTextIdx == 6)
            {
                delayInput = 0.3f;
            }
            else
            {
                delayInput = 0.05f;
            }

            // Display the easy level text
            if (easyTextIdx <= easyFinalText.Length)
            {
                // The index runs to Length inclusive, so the full string shows. It ends at Length
                // + 1, which is what enables the button below.
                easyText.text = easyFinalText.Substring(0, easyTextIdx++);
            }

            // Display the hard level text
            if (hardTextIdx <= hardFinalText.Length)
            {
                // Both texts share one timer. The hard text is 26 chars, so its button unlocks six
                // ticks after the easy one.
                hardText.text = hardFinalText.Substring(0, hardTextIdx++);
            }

            // Enable EASY button if text is complete
            if (easyTextIdx > easyFinalText.Length && !easyButton.interactable)
            {
                easyButton.interactable = true;
                // Opaque white tint as the button turns clickable.
                easyButton.GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
            }

            // Enable HARD button if text is complete
            if (hardTextIdx > hardFinalText.Length && !hardButton.interactable)
            {
                hardButton.interactable = true;
                hardButton.GetComponent<Image>().color = new Color (1f, 1f, 1f, 1f);
            }
        }
    }

    // Triggered by button
    public void OnButtonEasy ()
    {
        // 0 selects easy and 1 selects hard. GameData.instance must already exist here.
        GameData.instance.selectedLevel = 0;
        Application.LoadLevel ("Intro");
    }

    // Triggered by button
    public void OnButtonHard()
    {
        GameData.instance.selectedLevel = 1;
        Application.LoadLevel ("Intro");
    }
}
