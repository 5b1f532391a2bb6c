/*
 * A singleton that persists across scene loads, plays the hit and miss sounds, and converts
 * musicSource playback time into beat numbers at a fixed BPM. While the music plays, Update calls
 * GameManager.instance.OnBeat on each frame where the beat number differs from the last one seen.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;

	public AudioSource hitSFXPlayer;
	public AudioSource missSFXPlayer;

	public AudioSource musicSource;
	public int BPM = 140;
	private long lastBeat;

	private void Awake()
    {
		if (instance == null)
		{
            instance = this;
        }
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

	public void HitSFX()
	{
		hitSFXPlayer.Play();
	}

	public void MissSFX()
	{
		missSFXPlayer.Play();
	}

	public void ForwardSongToBeat(int beat)
	{
		// The milliseconds per beat are an integer. At 140 BPM, 60000/140 gives 428, so beat 10
		// seeks to 4.28 s. A BPM of 0 throws DivideByZeroException.
		long mspb = 60000 / BPM;
		musicSource.time = beat * mspb / 1000.0f;
    }

	public int SongTotalBeats()
	{
		return Mathf.CeilToInt(BPM * musicSource.clip.length / 60.0f);
    }

	public long ApproximateTimeToBeat()
   	{
		long mspb = 60000 / BPM;
        long currentmilli = (long)(1000.0 * musicSource.time);
        return (currentmilli / mspb);
   	}

    public void Update()
    {
		if (musicSource.isPlaying)
		{
            long mspb = 60000 / BPM;
            long currentmilli = (long)(1000.0 * musicSource.time);
			long beat = currentmilli / mspb;
			// lastBeat starts at 0, so a song played from its start first fires at beat 1. A frame
			// that skips beats fires only once.
			if (beat != lastBeat)
			{
                lastBeat = beat;
                GameManager.instance.OnBeat();
			}
        }
    }
}
