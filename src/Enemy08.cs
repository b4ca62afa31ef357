/*
 * Flyer that sweeps across the camera view at a fixed height, turning around at a point 20 units
 * to either side of the camera's current x. Start pins its height to 5 units above the camera;
 * Update moves it toward the target at moveSpeed, then flips its direction and sprite when it
 * arrives.
 */
using UnityEngine;

public class Enemy08 : Enemy
{
    private Vector3 targetPosition;
    public float moveSpeed = 16f;
    public Vector2 direction = Vector2.left;

    public override void Start()
    {
        base.Start();
        if (CameraFollow.instance)
        {
            transform.position = new Vector3(transform.position.x, CameraFollow.instance.transform.position.y + 5, transform.position.z);
            targetPosition = transform.position;
        }
        else
        {
            // Without a camera the target becomes (0, 5, 0), and the body itself is not moved.
            targetPosition = new Vector3(0f, 5f, 0f);
        }
    }

    private void Update()
    {
        if (!Globals.fading && isAlive)
        {
            // Only an exact left or right direction moves the target; any other value leaves
            // targetPosition.x where it was.
            if (direction == Vector2.left)
            {
                if (CameraFollow.instance)
                {
                    targetPosition.x = CameraFollow.instance.transform.position.x - 20f;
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
                    targetPosition.x = CameraFollow.instance.transform.position.x + 20f;
                }
                else
                {
                    targetPosition.x = 20f;
                }
            }
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * Time.deltaTime);
            // The target follows the camera, so a moving camera can delay arrival; MoveTowards
            // lands exactly on the target, so the equality holds once it is reached.
            if (transform.position == targetPosition)
            {
                direction.x = -direction.x;
                // Scale x takes the new direction: reaching the left end gives direction (1, 0)
                // and scale x 1.
                transform.localScale = new Vector3(direction.x, transform.localScale.y, transform.localScale.z);
            }
        }
    }
}
