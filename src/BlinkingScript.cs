/*
 * Shows targetObject for the first half of each 1000/frequency ms period, counted from Awake; a
 * frequency of 10 gives 50 ms on and 50 ms off.
 */
using UnityEngine;

public class BlinkingScript : MonoBehaviour
{
	public int frequency = 10; 
	private long startTime;
	public GameObject targetObject;
	
	void Awake()
	{
		startTime = (long)(1000.0f * Time.time);
	}

	void Update()
    {
        long mspb = 1000 / frequency;
        long currentmilli = (long)(1000.0f * Time.time);
		targetObject.SetActive((currentmilli - startTime) % mspb < mspb/2);
    }
}
