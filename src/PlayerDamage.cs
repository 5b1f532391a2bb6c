/*
 * When an object tagged "Enemy" enters this trigger, the enemy is destroyed, hit animations play,
 * and GameManager records damage.
 */
using UnityEngine;

public class PlayerDamage : MonoBehaviour
{
    public Animator cameraAnimator;

    Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            Destroy(other.gameObject);

            // Either animator may be absent and is then skipped.
            if (cameraAnimator)
            {
                cameraAnimator.Play("CameraDamage");
            }

            if (animator)
            {
                animator.Play("CenterSphereHit");
            }

            GameManager.instance.ReceiveDamage();
        }
    }
}
