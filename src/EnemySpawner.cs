/*
 * Spawns enemy prefabs that head toward the object tagged Player, at a speed timed to the music.
 * Awake finds the nearest of the player's four paddles and derives the speed needed to cover that
 * distance in distanceInBeats beats at the AudioManager BPM. SpawnEnemy applies that speed along
 * with the color and type, and the two animation methods set animator triggers.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {

    public GameObject enemy;
	public int distanceInBeats = 2;
	private Transform target;
	private Player player;
	private Transform targetPaddle;
	private float enemySpeedMagnitude;
	public Color enemyColor;
	private Animator animator;
	public int enemyType;

	private void Awake()
	{
		// Requires an object tagged Player that has a Player component, and AudioManager.instance
		// must already be set when this runs.
		GameObject go = GameObject.FindGameObjectWithTag("Player");
		target = go.transform;
		player = go.GetComponent<Player>();
		animator = GetComponent<Animator>();
		// Picks the nearest paddle by squared distance; on a tie, the paddle checked first keeps
		// its place, starting with north.
		float minSqrDist = (transform.position - player.paddleNorth.transform.position).sqrMagnitude;
		targetPaddle = player.paddleNorth.transform;
		if ((transform.position - player.paddleSouth.transform.position).sqrMagnitude < minSqrDist)
		{
			minSqrDist = (transform.position - player.paddleSouth.transform.position).sqrMagnitude;
			targetPaddle = player.paddleSouth.transform;
		}
		if ((transform.position - player.paddleEast.transform.position).sqrMagnitude < minSqrDist)
		{
			minSqrDist = (transform.position - player.paddleEast.transform.position).sqrMagnitude;
			targetPaddle = player.paddleEast.transform;
		}
		if ((transform.position - player.paddleWest.transform.position).sqrMagnitude < minSqrDist)
		{
			minSqrDist = (transform.position - player.paddleWest.transform.position).sqrMagnitude;
			targetPaddle = player.paddleWest.transform;
		}
		// At 140 BPM this is 60/140 = 0.43 s.
		float secondsPerBeat = 60.0f / AudioManager.instance.BPM;
		minSqrDist = Mathf.Sqrt(minSqrDist);
		// For example, with the nearest paddle 3 units away, 140 BPM and 2 beats, the speed is 3 /
		// (0.4286 * 2), or about 3.5 units/s.
		enemySpeedMagnitude = minSqrDist / (secondsPerBeat * distanceInBeats);
    }

    public void SpawnEnemy(float speedMultiplier = 1.0f)
    {
        // Instantiate enemy at our position and orientation
        GameObject go = Instantiate(enemy, transform.position, Quaternion.identity) as GameObject;
		go.GetComponent<SpriteRenderer>().color = enemyColor;
        Enemy e = go.GetComponent<Enemy>();
		e.enemyType = enemyType;
		Vector3 d = target.position - transform.position;
		// The direction aims at the player's position rather than the paddle, and it is
		// normalized, so speedMagnitude alone sets units per second; a multiplier of 2 halves the
		// travel time.
		d.Normalize();
		e.speed = d;
		e.speedMagnitude = speedMultiplier * enemySpeedMagnitude;
    }

	public void PlayAnimationWin()
	{
		animator.SetTrigger("win");
	}

	public void PlayAnimationGameOver()
	{
		animator.SetTrigger("gameover");
	}
}
