/*
 * Moves the transform by its velocity, applying gravity in half-steps before and after each
 * translate. It is destroyed once it is more than 8 units below the camera's tracked position.
 * Public helpers replace or mirror the velocity.
 */
using UnityEngine;

public class FallingObject : MonoBehaviour

{
    
    /// <summary>
    /// Static, so a change affects every falling object at once.
    /// </summary>
    public static float gravity = -50;
    
    public Vector3 velocity;

    public bool destroyIfOutOfSight = true;

    public virtual void Update()
    
    {
        velocity.y += gravity * Time.deltaTime / 2.0f;
        
        transform.Translate(velocity * Time.deltaTime);
        
        velocity.y += gravity * Time.deltaTime / 2.0f;

        if (destroyIfOutOfSight && transform.position.y < CameraFollow.cameraPosition.y - 8)
        
        {
            Destroy(gameObject);
        }
    }
    
    public void SetVelocity(Vector3 m_velocity)
    
    {
        velocity = m_velocity;
    }
    
    public void InvertVelocityX()
    
    {
        velocity.x = -velocity.x;
    }
    
    public void InvertVelocityY()
    
    {
        velocity.y = -velocity.y;
    }
}
