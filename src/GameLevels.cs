/*
 * Holds two beat-by-beat enemy scripts and their target scores, and fills them in only when
 * InitGameLevels is called. GameManager.InitGame calls it and then picks one script and one score
 * by the selected level. Each array entry is read for one beat of the song. "N", "S", "E" and "W"
 * make the matching spawner launch an enemy, "+" and "-" turn the spawner ring a quarter turn
 * clockwise or counterclockwise, and an empty string leaves that beat idle.
 */
using UnityEngine;
using System;

public class GameLevels : MonoBehaviour
{

	[HideInInspector]
	public int hardTargetScore;
	[HideInInspector]
	public string[] hardLevel;
	[HideInInspector]
	public int easyTargetScore;
	[HideInInspector]
	public string[] easyLevel;

	/// <summary>
	/// Must run before any field here is read, because the arrays stay null until then; each call
	/// replaces them with new arrays.
	/// </summary>
	public void InitGameLevels() {

		easyTargetScore = 150000;
		// The index is the beat number from the audio clock, so the twelve leading empty entries
		// give twelve quiet beats before the first enemy at beat 12.
		easyLevel = new String[] {
			"", "", "", "", "", "", "", "", "", "", "", "", "N", "", "", "", "N", "", "", "", "N", "", "", "", "N", "", "", "", "N", "", "N", "", "N", "", "N", "", "N", "", "N", "", "N", "", "N", "N", "",
			"E", "", "E", "", "E", "W", "E", "", "E", "", "E", "", "E", "W", "E", "", "E", "", "W", "", "E", "", "W", "", "E", "", "W", "", "E", "W", "E", "",
			"S", "S", "S", "", "S", "S", "S", "", "N", "N", "N", "", "N", "N", "N", "",
			"S", "", "S", "", "E", "", "E", "", "W", "", "W", "", "N", "", "N", "N", "", "", "", "W", "", "", "", "S", "", "", "", "E", "", "", "", "N", "",
			"N", "", "N", "", "N", "", "N", "", "N", "", "N", "", "N", "", "N", "N", "", "N", "", "E", "", "N", "", "E", "", "W", "", "S", "", "W", "", "S", "", "N", "",
			"E", "", "W", "", "S", "", "N", "", "N", "", "N", "N", "N", "", "S", "", "S", "", "W", "", "W", "", "E", "", "E", "", "N", "", "N", "", "S", "",
			"W", "", "E", "", "N", "", "S", "", "W", "", "E", "", "N", "", "S", "", "S", "", "N", "", "N", "", "S", "", "S", "", "W", "", "W", "", "S", "",
			"S", "", "E", "", "E", "", "S", "", "S", "", "S", "", "", "", "N", "N", "N", "", "S", "S", "S", "", "N", "N", "N", "", "S", "S", "S", "",
			"", "", "", ""
		};

		hardTargetScore = 200000;
		// This script mixes ring turns with spawns, and the spawners turn with the ring. A
		// direction letter that follows a "+" or "-" therefore launches from a spawner that now
		// sits at a different side of the screen.
		hardLevel = new String[] {
			"", "", "", "", "", "", "", "", "", "", "", "", "N", "N", "N", "", "N", "N", "N", "", "S", "S", "S", "", "S", "S", "S", "", "S", "N", "N", "S", "N", "S", "N", "N", "N", "S", "S", "N", "N", "S", "N", "N",
			"", "E", "", "W", "", "E", "W", "E", "", "N", "", "S", "", "S", "N", "S", "", "W", "", "E", "", "N", "", "S", "W", "E", "N", "S", "W", "E",
			"+", "+", "N", "E", "N", "E", "W", "S", "W", "S", "N", "S", "N", "S", "N", "E", "W", "E", "N", "N", "S", "S", "N", "N", "S", "S", "W", "W", "E", "E", "W", "W", "E", "E", 
			"+", "N", "", "N", "+", "N", "", "N", "+", "N", "", "N", "+", "N", "", "N", "+", "N", "+", "N", "+", "N", "+", "N", "+", "N", "+", "N", "+", "N", "+", "N", 
			"S", "N", "W", "E", "W", "E", "N", "S", "N", "S", "E", "W", "E", "W", "N", "N", "N", "N", "S", "S", "S", "S", "N", "S", "N", "S", "N", "S", "W", "E", "", "E", "", "N", "", 
			"", "", "W", "S", "", "E", "N", "", "W", "E", "S", "N", "", "", "", "", "", "", "W", "E", "S", "N", "W", "E", "N", "W", "+"
			, "", "S", "", "N", "W", "E", "", "+", "W", "N", "W", "E", "+", "", "", "N", "N", "W", "E", "+", "", "S", "S", "S", "N", "W", "E", "+", "W", "N", "+", "W", "-", 
			"", "", "", "-", "N", "-", "E", "-", "S", "-", "W", "-", "+", "-", "+", "S", "S", "", "", ""
		};
	}
}
