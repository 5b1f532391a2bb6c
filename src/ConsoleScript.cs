/*
 * Types queued lines into a TextMesh at charsPerSecond, keeps at most maxLines of them, and
 * appends a blinking underscore cursor. AddLineOfText queues a line, Update advances the typing
 * position from elapsed time and rebuilds the text, and Done reports when nothing remains to type.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsoleScript : MonoBehaviour
{
	public TextMesh textObject;
	public int charsPerSecond = 10; 
	public int cursorBlinkSpeed = 10; 
	public int maxLines = 10; 
	private float lastTime;
	private float lastBlink;
	private string currentText = "";
	private string textToDisplay;
	private int currentLine;
	private int curLinePos;
	private List<string> lineStack;
	
	void Awake()
	{
		lastTime = Time.time;
		lineStack = new List<string>();
	}

	public void AddLineOfText(string line)
	{
		// Dropping index 0 while it is being typed restarts typing on the line that moved into
		// slot 0. Otherwise currentLine shifts down so it keeps pointing at the same line.
		if (lineStack.Count >= maxLines)
		{
			lineStack.RemoveAt(0);
			if (currentLine < 1)
			{
				curLinePos = 0;
				lastTime = Time.time;
			}
			else
			{
				currentLine--;
			}
        }
        lineStack.Add(line);
    }
	
	public void Clear()
	{
		currentLine = 0;
		curLinePos = 0;
		lineStack.Clear();
		currentText = "";
	}
	
	public bool Done()
	{
		if (currentLine >= lineStack.Count)
		{
			return true;
		}
		return currentLine == lineStack.Count - 1 && curLinePos >= lineStack[currentLine].Length;
    }

	void Update()
	{
		float timeNow = Time.time;
		float secondsPerChar = 1.0f / charsPerSecond;
		float secondsPerBlink = 1.0f / cursorBlinkSpeed;
		
		// Characters due since the current line started: at 10 per second, after 0.35 s this is 3.
		// curLinePos jumps straight to it, capped at the line length.
		int charpos = (int)((timeNow-lastTime) / secondsPerChar);
        if (charpos > curLinePos)
        {
            if (lineStack.Count > currentLine)
            {
                // A finished line costs one more character interval before the next line starts
                // and the timer resets.
                if (curLinePos >= lineStack[currentLine].Length)
				{
					lastTime = timeNow;
					currentLine++;
					curLinePos = 0;
				}
				else
				{
					curLinePos = Mathf.Min(charpos, lineStack[currentLine].Length);
                    currentText = "";
					for (int i = 0; i < currentLine; i++)
					{
						currentText += lineStack[i] + "\n";
                    }
					currentText += (lineStack[currentLine]).Substring(0,curLinePos);
				}
			}
			else
			{
				// While idle, lastTime keeps pace, so a newly added line starts typing from its
				// first character.
				lastTime = timeNow;
			}
		}

		float timeSinceBlink = timeNow - lastBlink;
        // The cursor shows for the first half of each 1/cursorBlinkSpeed period.
        if (timeSinceBlink <= 0.5 * secondsPerBlink)
        {
            textObject.text = currentText + "_";
        }
        else
        {
            textObject.text = currentText;

            if (timeSinceBlink >= secondsPerBlink)
            {
                lastBlink = timeNow;
            }
        }
    }
}
