/*
 * Copies the Player component's state into the Animator every frame and makes the sprite blink
 * while the player is recovering. On the bike, only the flip flag goes to the animator; off the
 * bike, the crouch, ground, velocity, suspension and death parameters are set and the sprite is
 * flipped directly.
 */
using UnityEngine;

public class PlayerRenderer : MonoBehaviour
{
    [HideInInspector]
    public Animator animator;

    Player player;

    [HideInInspector]
    public SpriteRenderer spriteRenderer;

    public SpriteRenderer bikeWheelsRenderer;

    /// <summary>
    /// Local copy of the player's alive state, so that the DieT trigger fires only once on the
    /// first frame of death.
    /// </summary>
    bool playerIsAlive = true;
    float timeBetweenBlinks = .1f;
    float timeForNextBlink;

    void Start()
    {
        animator = GetComponent<Animator>();
        player = GetComponent<Player>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (player.onBike)
        {
            animator.SetBool("Flip X", player.flipX);
        }
        else
        {
            animator.SetBool("Crouched", player.crouched);
            animator.SetBool("Grounded", player.grounded);
            // The cast truncates toward zero, so a speed of 0.9 or -0.9 is sent as 0.
            animator.SetInteger("Horizontal Velocity", (int)player.velocity.x);
            animator.SetBool("Suspended", player.suspended);
            animator.SetBool("Die", !player.isAlive);

            if (playerIsAlive && !player.isAlive)
            {
                playerIsAlive = false;
                animator.SetTrigger("DieT");
            }

            spriteRenderer.flipX = player.flipX;
        }

        if (player.recovering)
        {
            // The sprite and the bike wheels toggle every 0.1 s. Subtracting the interval, instead
            // of resetting the timer, carries any overshoot into the next blink.
            timeForNextBlink += Time.deltaTime;

            if (timeForNextBlink >= timeBetweenBlinks)
            {
                timeForNextBlink -= timeBetweenBlinks;
                spriteRenderer.enabled = !spriteRenderer.enabled;

                if (bikeWheelsRenderer)
                {
                    bikeWheelsRenderer.enabled = !bikeWheelsRenderer.enabled;
                }
            }
        }
        else
        {
            // When recovery ends, the sprite is forced visible and the timer is cleared, so the
            // next recovery starts with a full interval.
            if (!spriteRenderer.enabled)
            {
                spriteRenderer.enabled = true;

                if (bikeWheelsRenderer)
                {
                    bikeWheelsRenderer.enabled = true;
                }

                timeForNextBlink = 0f;
            }
        }
    }

    private void OnDestroy()
    {
        // The wheels object is removed together with this renderer.
        if (bikeWheelsRenderer && bikeWheelsRenderer.gameObject)
        {
            Destroy(bikeWheelsRenderer.gameObject);
        }
    }
}
