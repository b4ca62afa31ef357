/*
 * Moves through Controller2D with gravity applied in half-steps and clamped to maxFallSpeed. It
 * can ease its x speed toward a target and spin while airborne. On landing it resets rotation and
 * may destroy itself while spawning an object at an offset. If x speed is not changing, it instead
 * bounces or stops. Leaving an Activator trigger also destroys it.
 */
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class FallingObjectRaycast : MonoBehaviour 
{
    private Controller2D controller;

    public float gravity;

    /// <summary>
    /// A negative limit compared directly against velocity.y.
    /// </summary>
    public float maxFallSpeed;

    public Vector2 velocity;

    public bool destroyOnCollide = true;

    public float rotateSpeed;
    public Transform transformToRotate;

    public bool changeXSpeed;
    public float targetXSpeed;
    public float changeXSpeedStep;
    
    public bool revertYVelocityOnCollide;

    public GameObject objectToInstantiateOnDestroy;
    public Vector2 instantiatePositionOffset;

    private void Start()
    {
        controller = this.GetComponent<Controller2D>();
    }

    private void Update()
    {
        // Change X speed.
        if (changeXSpeed)
        {
            // MoveTowards never overshoots. E.g. with a step of 8 at 0.1 s, x moves 0.8 per frame
            // toward the target.
            velocity.x = Mathf.MoveTowards(velocity.x, targetXSpeed, changeXSpeedStep * Time.deltaTime);
        }

        // Vertical movement.
        MoveVertically();

        controller.Move(velocity * Time.deltaTime, false);

        // Vertical movement.
        MoveVertically();

        // Collided with the ground.
        if (controller.collisions.below)
        {
            // Reset rotation.
            if (rotateSpeed != 0)
            {
                // transformToRotate must be assigned whenever rotateSpeed is non-zero.
                transformToRotate.rotation = Quaternion.identity;
            }

            // Destroy if it should.
            if (destroyOnCollide)
            {
                // Destroy takes effect at the end of the frame, so the spawn and velocity code
                // below still run.
                Destroy(this.gameObject);

                // Instantiate.
                if (objectToInstantiateOnDestroy)
                {
                    Instantiate(objectToInstantiateOnDestroy, transform.position + (Vector3)instantiatePositionOffset, Quaternion.identity);
                }
            }

            // Simple fall.
            if (!changeXSpeed)
            {
                // Bounce up.
                if (revertYVelocityOnCollide)
                {
                    // A full reversal with no damping, so the bounce keeps its speed.
                    velocity.y = -velocity.y;
                }            
                
                // Don't bounce up.
                else
                {
                    velocity = Vector2.zero;
                }
            }
        }

        // Rotate the gameObject.
        else if (rotateSpeed != 0)
        {
            transformToRotate.Rotate(Vector3.forward, rotateSpeed * Time.deltaTime);
        }
    }
    
    private void MoveVertically()
    {
        // The clamp applies on the call after a limit is crossed. E.g. with a limit of -20,
        // gravity -50 and dt 0.016, -19.8 becomes -20.2 here, and the next call sets it to -20.
        if (velocity.y > maxFallSpeed)
        {
            // Calculate movement.
            velocity.y += gravity * Time.deltaTime / 2.0f;
        }
        
        else
        {
            velocity.y = maxFallSpeed;
        }
    }
    
	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.CompareTag("Activator"))
		{
            Destroy(gameObject);
		}
	}
}
