/*
 * Moves each frame along speed at speedMagnitude units per second. Bounce reverses the direction,
 * sets bounced, plays Death and destroys the object 10 s later.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public Vector3 speed;
	public float speedMagnitude;
	
	public bool bounced;

	private Animator animator;
	public int enemyType;

	private void Awake()
	{
		animator = GetComponent<Animator>();
		bounced = false;
    }
	
    private void Update()
    {
		float delta = speedMagnitude * Time.deltaTime;
		transform.position += speed * delta;
    }

	public void Bounce()
	{
		bounced = true;
		speed *= -1;
		animator.Play("Death");
		Destroy(gameObject, 10.0f);
    }
}
