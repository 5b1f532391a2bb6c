/*
 * Handles one input paddle: triggers record the Enemy currently overlapping it, and Update acts on
 * a press flagged by OnKey. On a press, a matching, unbounced enemy is bounced and scores by its
 * distance; with no enemy, the hit animation plays instead.
 */
using UnityEngine;

public class Paddle : MonoBehaviour
{
    const float KEY_DELAY = 0.1f;
    public string keyName;
    /// <summary>
    /// Cooldown in seconds. A press arriving during the cooldown stays pending in onKey and is
    /// handled once the cooldown runs out, 0.1 s after the previous one.
    /// </summary>
    public float keyDelay;

    public Animator cloneAnimator;

    private float timeEnterEnemy;
    private Animator animator;
    private Enemy currentEnemy;
    private bool onKey;

    public int paddleType;

    // Use this for initialization
    void Start ()
    {
        keyDelay = 0;
        animator = GetComponent<Animator>();
        timeEnterEnemy = -1f;
        onKey = false;
    }

    // Update is called once per frame
    void Update ()
    {
        // Start sets this to 0, which still passes the >= 0 test, so the first frame only counts
        // down into negative values and presses are handled from the next frame.
        if (keyDelay >= 0)
        {
            keyDelay -= Time.deltaTime;
        }
        else if (onKey)
        {
            onKey = false;
            keyDelay = KEY_DELAY;

            // There is no enemy for this paddle
            if (currentEnemy == null)
            {
                // Play the hit animation
                if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != Animator.StringToHash("PaddleHit"))
                {
                    animator.Play ("PaddleHit");
                }
            }
            else
            {
                // The bounced check keeps one enemy from scoring twice; a wrong-type enemy scores
                // nothing, but the clone animation below still plays.
                if (!currentEnemy.bounced && currentEnemy.enemyType == paddleType)
                {
                    currentEnemy.Bounce ();
                    var distance = Vector2.Distance (gameObject.transform.position, currentEnemy.transform.position);
                    GameManager.instance.AddScore (distance);
                }

                cloneAnimator.Play ("PaddleCorrectCollision");
            }
        }
    }

    public void OnKey ()
    {
        onKey = true;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            timeEnterEnemy = Time.timeSinceLevelLoad;
            currentEnemy = other.GetComponent<Enemy> ();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            timeEnterEnemy = -1f;
            // Any Enemy leaving the trigger clears the reference.
            currentEnemy = null;
        }
    }
}
