/*
 * A singleton that persists across scene loads and holds selectedLevel. The first instance sets it
 * to 0 and keeps itself, and later copies destroy themselves immediately.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
	[HideInInspector] 
	public static GameData instance;
	
	[HideInInspector]
	public int selectedLevel;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			instance.selectedLevel = 0;
        }
        else if (instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }
}
