/*
 * Moves a box under gravity through Controller2D, lets conveyor belts carry it sideways while it
 * is grounded, and spawns a child object from gameObjectPrefab. The container destroys itself once
 * that child no longer exists.
 */
using UnityEngine;

[RequireComponent(typeof(Controller2D))]
public class RigidbodyContainer : MonoBehaviour
{
    public float gravity = -9.81f;
    public float conveyorBeltSpeed = 2f;

    bool onConveyorBelt;
    Controller2D controller;

    public GameObject gameObjectPrefab;
    GameObject gameObjectInstance;
    public Vector2 gameObjectSpawnPositionOffset;

    Vector2 velocity;
    Vector2 conveyorBeltVelocity;

    public Vector2 boxColliderSize;

    void Start()
    {
        controller = GetComponent<Controller2D>();

        if (controller)
        {
            // The controller's collider size is replaced by boxColliderSize before the first move.
            controller.boxCollider2d.size = boxColliderSize;
        }


        if (gameObjectPrefab)
        {
            gameObjectInstance = Instantiate(gameObjectPrefab, transform.position + (Vector3)gameObjectSpawnPositionOffset, Quaternion.identity, transform);
        }
    }

    void Update()
    {
        // Gravity is applied in two half steps around the move, and vertical speed is cleared on
        // landing so that it does not build up while the box rests.
        MoveVertically();

        // Belts push only while the box is standing on something.
        if (onConveyorBelt && controller.collisions.below)
        {
            conveyorBeltVelocity.x = conveyorBeltSpeed;
            controller.Move((velocity + conveyorBeltVelocity) * Time.deltaTime, false);
        }
        else
        {
            controller.Move(velocity * Time.deltaTime, false);
        }

        MoveVertically();

        if (controller.collisions.below)
        {
            velocity.y = 0;
        }

        // If no prefab is assigned, there is never a child, so the container removes itself on its
        // first Update.
        if (!gameObjectInstance)
        {
            Destroy(gameObject);
        }
    }

    void MoveVertically()
    {
        velocity.y += gravity * Time.deltaTime / 2;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor Belt"))
        {
            // Only the first belt entered sets the direction; overlapping a second belt does not
            // change it. Leaving any belt clears the flag, even while another belt is still
            // touching.
            if (!onConveyorBelt)
            {
                onConveyorBelt = true;
                conveyorBeltSpeed = Mathf.Abs(conveyorBeltSpeed);
            }
        }
        else if (collision.CompareTag("Conveyor Belt Reversed"))
        {
            if (!onConveyorBelt)
            {
                onConveyorBelt = true;
                conveyorBeltSpeed = -Mathf.Abs(conveyorBeltSpeed);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor Belt") || collision.CompareTag("Conveyor Belt Reversed"))
        {
            onConveyorBelt = false;
        }
    }
}
