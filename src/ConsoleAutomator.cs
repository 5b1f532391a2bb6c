/*
 * Plays a queued script of entries into the ConsoleScript on the same GameObject. DefineLine and
 * AddClearMessage append entries, and Play restarts from the first entry. Update sends at most one
 * entry per frame, and only after the console has finished typing and the entry's delay has
 * passed. An entry may also change the typing speed and start one sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsoleAutomator : MonoBehaviour
{
	/// <summary>
	/// One queued entry. A null txt with typespeed below 1 clears the console, a typespeed above 0
	/// replaces the console's speed, and optionalAudio indexes sfxPlayer, with -1 meaning no sound.
	/// </summary>
	private class MessageDefinition
	{
		public string txt;
		public int delay;
		public int typespeed;
		public int optionalAudio;
		
		public MessageDefinition(string str, int delayMs, int typingSpeed, int audioClip = -1)
		{
			txt = str;
			delay = delayMs;
			typespeed = typingSpeed;
			optionalAudio = audioClip;
		}
	};
	
	private ConsoleScript outputScript;
	private List<MessageDefinition> messages;
	private int currentMsg;
	private long lastEventTimer;
	
	private bool playing;

	public AudioSource[] sfxPlayer;
	
	void Awake()
	{
		outputScript = GetComponent<ConsoleScript>();
		messages = new List<MessageDefinition>();
	}

	public void Play()
	{
		if (!outputScript)
		{
			return;
		}
		
		// Uses milliseconds since level load, the same clock that Update reads.
		lastEventTimer = (long)(1000 * Time.timeSinceLevelLoad);
		currentMsg = 0;
		playing = true;
	}
	
	public void Stop()
	{
		playing = false;
	}
	
	public bool IsPlaying()
	{
		return playing;
	}
	
	public void DefineLine(string text, int delay = 0, int typeSpeed = -1, int audioClip = -1)
	{
		messages.Add(new MessageDefinition(text, delay, typeSpeed, audioClip));
	}
	
	public void AddClearMessage(int delay)
	{
		messages.Add(new MessageDefinition(null, delay, 0));
	}

	void StopAllPlayers()
	{
		if (sfxPlayer == null)
		{
			return;
		}
		for (int i = 0; i < sfxPlayer.Length; i++)
		{
			sfxPlayer[i].Stop();
		}
    }
	
	void Update()
	{
		long currentmilli = (long)(1000 * Time.timeSinceLevelLoad);

		if (playing)
		{
			if (currentMsg < messages.Count)
			{
				// Stops every sound on each frame the console is idle, so a line's clip lasts only
				// while that line is typed.
				if (outputScript.Done())
				{
					StopAllPlayers();
				}
				
				// While the console is typing, the timer keeps moving, so the delay counts from
				// the moment typing finished; a delay of 500 sends the entry 500 ms after the
				// previous line completes.
				if (!outputScript.Done())
				{
					lastEventTimer = currentmilli;
				}
				else if (currentmilli - lastEventTimer >= messages[currentMsg].delay)
				{
					if (messages[currentMsg].typespeed > 0)
					{
						outputScript.charsPerSecond = messages[currentMsg].typespeed;
					}

					StopAllPlayers();
					if (sfxPlayer != null && messages[currentMsg].optionalAudio >= 0 && messages[currentMsg].optionalAudio < sfxPlayer.Length)
					{
						sfxPlayer[messages[currentMsg].optionalAudio].Play();
					}
					
					// DefineLine with null text and the default typeSpeed of -1 also reaches this
					// clear branch.
					if (messages[currentMsg].txt == null && messages[currentMsg].typespeed < 1)
					{
						outputScript.Clear();
					}
					else
					{
						outputScript.AddLineOfText(messages[currentMsg].txt);
					}
					lastEventTimer = currentmilli;
					currentMsg++;
				}
			}
			else
			{
				// After the last entry is sent, playing goes false on the next frame. The sounds
				// are stopped only if the console is already done at that moment.
				if (outputScript.Done())
				{
					StopAllPlayers();
				}
				playing = false;
			}
		}
	}
}
