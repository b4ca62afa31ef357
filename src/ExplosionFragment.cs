/*
 * Launches a fragment with a set or random velocity and moves it through Controller2D. Gravity is
 * applied in two half-steps around each move. A wall hit reverses x and a ground hit reverses y at
 * half strength. Every hit adds to hitCount, and once it exceeds maxHitCount the fragment is
 * destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class ExplosionFragment : MonoBehaviour 
{
    private Controller2D controller;

    private float gravity;

    private int hitCount;

    /// <summary>
    /// With 1, the first hit only bounces and the second hit, making the count 2, destroys the
    /// fragment.
    /// </summary>
    private int maxHitCount = 1;

    public Vector3 velocity = new Vector3(0.0f, 0.0f, 0.0f);
	
    private void Start () 
    {
        controller = this.GetComponent<Controller2D>();

        gravity = -50;

        if (velocity == Vector3.zero)
        {
            // Random launch: sideways up to 7.5 either way, and always upward between 5 and 20.
            velocity = new Vector3(Random.Range(-7.5f, 7.5f), Random.Range(5.0f, 20.0f), 0);
        }
    }
	
	void Update () 
    {
        // Vertical movement.
        MoveVertically();

        controller.Move(velocity * Time.deltaTime, false);

        // Vertical movement.
        MoveVertically();

        // Collided with something.
        if (controller.collisions.left || controller.collisions.right)
        {
            // Check hit count and destroy if exceeded.
            hitCount++;

            if (hitCount > maxHitCount)
            {
                Destroy(this.gameObject);
            }

            velocity.x = -velocity.x;
        }

        // Collided with the ground.
        if (controller.collisions.below)
        {
            // Check hit count and destroy if exceeded.
            hitCount++;

            if (hitCount > maxHitCount)
            {
                Destroy(this.gameObject);
            }

            // Bounce up.
            velocity.y = -velocity.y / 2;
        }
    }
    
    private void MoveVertically()
    {
        // Calculate movement.
        velocity.y += gravity * Time.deltaTime / 2.0f;
    }
}
