/*
 * Entry mover for Enemy08. It travels at 8 units per second toward a point 24 units right of the
 * camera and 4 above it, then spawns enemy08Prefab there and destroys itself. The spawned Enemy08
 * then resets its own height to 5 above the camera and starts its sweep.
 */
using UnityEngine;

public class Enemy08Aproach : MonoBehaviour
{
    public GameObject enemy08Prefab;
    private float moveSpeed = 8f;
    private Vector2 direction = Vector2.right;
    private Vector3 targetPosition;

    void Start()
    {
        if(CameraFollow.instance)
        {
            // Only the height is fixed here; x is recomputed every frame from the camera, and z is
            // 0.
            targetPosition = new Vector3(0f, CameraFollow.instance.transform.position.y + 4, 0f);
        }
        else
        {
            targetPosition = new Vector2(20f, transform.position.y);
        }
    }

    void Update()
    {
        if (direction == Vector2.left)
        {
            if (CameraFollow.instance)
            {
                targetPosition.x = CameraFollow.instance.transform.position.x - 24f;
            }
            else
            {
                targetPosition.x = -20f;
            }
        }
        else if (direction == Vector2.right)
        {
            if (CameraFollow.instance)
            {
                targetPosition.x = CameraFollow.instance.transform.position.x + 24f;
            }
            else
            {
                targetPosition.x = 20f;
            }
        }
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
        // Arrival is checked after the move, so spawning and self-destruction happen in the same
        // frame it lands.
        if (transform.position == targetPosition)
        {
            if(enemy08Prefab)
            {
                Instantiate(enemy08Prefab, targetPosition, Quaternion.identity);
            }
            Destroy(gameObject);
        }
    }
}
